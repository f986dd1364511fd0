// Stand-in for uSequencer's USequencerFriendlyNameAttribute: names an event for display; a plain attribute.
namespace WellFired
{
    public class USequencerFriendlyNameAttribute : System.Attribute
    {
        public USequencerFriendlyNameAttribute(string friendlyName) { }
    }
}

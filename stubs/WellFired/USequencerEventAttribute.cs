// Stand-in for uSequencer's USequencerEventAttribute: names an event's menu path; a plain attribute.
namespace WellFired
{
    public class USequencerEventAttribute : System.Attribute
    {
        public USequencerEventAttribute(string eventPath) { }
    }
}

// Stand-in for SharpConfig's Setting: one key = value of an INI text, read and written as bool, int or float in the invariant culture.
using System;
using System.Globalization;

namespace SharpConfig
{
    public class Setting
    {
        internal Setting(string name) { Name = name; StringValue = string.Empty; }

        internal string Name { get; }
        internal string StringValue { get; set; }

        public bool BoolValue
        {
            // bool.Parse accepts only "true" or "false" in any case, while SharpConfig also reads
            // forms such as "yes", "no", "1" and "0".
            get { return Cast(s => bool.Parse(s)); }
            set { StringValue = value.ToString(); }
        }

        public int IntValue
        {
            get { return Cast(s => int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture)); }
            set { StringValue = value.ToString(CultureInfo.InvariantCulture); }
        }

        public float FloatValue
        {
            get { return Cast(s => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture)); }
            set { StringValue = value.ToString(CultureInfo.InvariantCulture); }
        }

        T Cast<T>(Func<string, T> parse)
        {
            try { return parse(StringValue); }
            catch (FormatException e) { throw new SettingValueCastException(StringValue, typeof(T), e); }
            catch (OverflowException e) { throw new SettingValueCastException(StringValue, typeof(T), e); }
        }
    }
}

// Stand-in for SharpConfig's Section: a named group of settings of an INI text.
using System.Collections.Generic;

namespace SharpConfig
{
    public class Section
    {
        internal readonly List<Setting> Settings = new List<Setting>();

        internal Section(string name) { Name = name; }

        /// <summary>
        /// Name is internal in this stub, while SharpConfig's Section exposes it publicly.
        /// </summary>
        internal string Name { get; }

        public bool Contains(string name) { return Settings.Exists(s => s.Name == name); }

        public Setting this[string name]
        {
            get
            {
                Setting setting = Settings.Find(s => s.Name == name);
                if (setting == null)
                {
                    setting = new Setting(name);
                    Settings.Add(setting);
                }
                return setting;
            }
        }
    }
}

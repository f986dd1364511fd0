// Stand-in for SharpConfig's Configuration: the sections of an INI text ([section], key = value, ';' or '#' comments), read from and written to a file.
using System.Collections.Generic;
using System.IO;

namespace SharpConfig
{
    public class Configuration
    {
        readonly List<Section> sections = new List<Section>();

        public int SectionCount { get { return sections.Count; } }

        public bool Contains(string name) { return sections.Exists(s => s.Name == name); }

        public Section this[string name]
        {
            get
            {
                Section section = sections.Find(s => s.Name == name);
                if (section == null)
                {
                    section = new Section(name);
                    sections.Add(section);
                }
                return section;
            }
        }

        public static Configuration LoadFromFile(string filename)
        {
            Configuration cfg = new Configuration();
            Section section = null;
            string[] lines = File.ReadAllLines(filename);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = StripComment(lines[i]);
                if (line.Length == 0)
                    continue;
                if (line[0] == '[')
                {
                    if (line[line.Length - 1] != ']')
                        throw new ParserException("closing bracket missing.", i + 1);
                    section = cfg[line.Substring(1, line.Length - 2).Trim()];
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq <= 0)
                    throw new ParserException("setting without a key = value form.", i + 1);
                // A setting before any [section] line throws here, while SharpConfig puts such
                // settings into its default section.
                if (section == null)
                    throw new ParserException("setting outside a section.", i + 1);
                section[line.Substring(0, eq).Trim()].StringValue = line.Substring(eq + 1).Trim();
            }
            return cfg;
        }

        static string StripComment(string line)
        {
            int c = line.IndexOfAny(new[] { ';', '#' });
            return (c < 0 ? line : line.Substring(0, c)).Trim();
        }

        public void SaveToFile(string filename)
        {
            using (StreamWriter w = new StreamWriter(filename))
            {
                foreach (Section section in sections)
                {
                    w.WriteLine("[" + section.Name + "]");
                    foreach (Setting setting in section.Settings)
                        w.WriteLine(setting.Name + " = " + setting.StringValue);
                    w.WriteLine();
                }
            }
        }
    }
}

// BepInEx stand-in: BepInEx.Configuration.ConfigFile, reading and writing [Section] and Key = Value lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration
{
    public sealed class ConfigFile
    {
        private readonly string _path;
        private readonly Dictionary<string, string> _loaded = new Dictionary<string, string>();
        private readonly List<Tuple<string, string, string, Func<object>>> _entries = new List<Tuple<string, string, string, Func<object>>>();

        public ConfigFile(string path)
        {
            _path = path;
            var section = "";
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path).Select(text => text.Trim()) : new string[0])
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                }
                else if (!line.StartsWith("#") && line.Contains("="))
                {
                    var split = line.IndexOf('=');
                    _loaded[section + "." + line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }
        }

        /// <summary>
        /// Each call makes a new entry and appends it, even for a key already bound, and nothing is
        /// written to disk; BepInEx returns the existing entry for a bound key and saves by
        /// default.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = new ConfigEntry<T>(defaultValue);
            if (_loaded.TryGetValue(section + "." + key, out var text))
            {
                entry.Value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            _entries.Add(Tuple.Create(section, key, description, (Func<object>)(() => entry.Value)));
            return entry;
        }

        public void Save()
        {
            var builder = new StringBuilder();
            foreach (var section in _entries.GroupBy(entry => entry.Item1))
            {
                builder.AppendLine("[" + section.Key + "]").AppendLine();
                foreach (var entry in section)
                {
                    builder.AppendLine("## " + entry.Item3).AppendLine(entry.Item2 + " = " + Convert.ToString(entry.Item4(), CultureInfo.InvariantCulture)).AppendLine();
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, builder.ToString());
        }
    }
}

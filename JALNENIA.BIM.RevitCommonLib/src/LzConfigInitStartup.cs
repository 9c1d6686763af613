using System;
using System.IO;
using System.Reflection;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// Reads the settings file LzConfig.ini shipped beside the assembly ([section] then key=value lines).
    /// </summary>
    public static class LzConfigInitStartup
    {
        private static readonly string ConfigPath =
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "LzConfig.ini");

        /// <summary>
        /// The value of key in section, or an empty string when the file, the section or the key is missing.
        /// </summary>
        public static string GetValue(string section, string key)
        {
            if (!File.Exists(ConfigPath))
            {
                return string.Empty;
            }
            string current = null;
            foreach (string raw in File.ReadAllLines(ConfigPath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int index = line.IndexOf('=');
                if (index > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, index).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(index + 1).Trim();
                }
            }
            return string.Empty;
        }
    }
}

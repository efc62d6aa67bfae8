using System.Collections.Generic;
using System.IO;

namespace DocDown3_net40
{
    /// <summary>
    /// Reads and writes "key=value" lines under "[section]" headers of an INI file.
    /// </summary>
    public static class INIOperationClass
    {
        /// <summary>
        /// The key's value, or defaultValue ("" where that is null) when the file or key is missing.
        /// </summary>
        public static string INIGetStringValue(string file, string section, string key, string defaultValue)
        {
            List<string> lines = ReadLines(file);
            int index = FindKey(lines, section, key);
            if (index < 0 || lines[index].TrimStart().StartsWith("["))
                return defaultValue ?? "";
            return lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Sets the key, adding the section or key where missing; other lines stay as they are.
        /// </summary>
        public static void INIWriteValue(string file, string section, string key, string value)
        {
            List<string> lines = ReadLines(file);
            int index = FindKey(lines, section, key);
            if (index < 0)
                lines.AddRange(new[] { "[" + section + "]", key + "=" + value });
            else if (lines[index].TrimStart().StartsWith("["))
                lines.Insert(index + 1, key + "=" + value);
            else
                lines[index] = key + "=" + value;
            File.WriteAllLines(file, lines.ToArray(), Global._FILE_ENCODING.CN);
        }

        private static List<string> ReadLines(string file)
        {
            return File.Exists(file) ? new List<string>(File.ReadAllLines(file, Global._FILE_ENCODING.CN)) : new List<string>();
        }

        /// <summary>
        /// The key's line, else the section's header line, else -1.
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key)
        {
            int header = lines.FindIndex(l => l.Trim() == "[" + section + "]");
            if (header < 0)
                return -1;
            for (int i = header + 1; i < lines.Count && !lines[i].Trim().StartsWith("["); i++)
            {
                string[] pair = lines[i].Split('=');
                if (pair.Length > 1 && pair[0].Trim() == key)
                    return i;
            }
            return header;
        }
    }
}

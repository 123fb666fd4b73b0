/*
 * Reads settings from VspdDTU.ini in the application base directory, and reads the whole file
 * again on every lookup. Read scans line by line and remembers the latest "[name]" header. Inside
 * the wanted section, it returns the trimmed text after the first '=' of the first line whose
 * trimmed key matches, or null if there is none. The instance GetValue reads from the section
 * given to the constructor. The static GetValue can read from any section.
 */
using System;
using System.Globalization;
using System.IO;

namespace VspdDTU
{
    /// <summary>
    /// 读取程序目录下的配置文件 VspdDTU.ini
    /// </summary>
    public class IniFile
    {
        private string section;

        public IniFile(string section)
        {
            this.section = section;
        }

        /// <summary>
        /// 读取本节的数值，没有该项时返回默认值
        /// </summary>
        public double GetValue(string key, double defaultValue)
        {
            string value = Read(this.section, key);
            // A missing key gives defaultValue. The invariant culture makes "2.5" parse as 2.5
            // whatever the system locale, and malformed text throws.
            return value == null ? defaultValue : double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 读取指定节的开关值
        /// </summary>
        public static bool GetValue(string section, string key)
        {
            // A missing key (null) or any text other than true/false, in any case, makes
            // bool.Parse throw.
            return bool.Parse(Read(section, key));
        }

        private static string Read(string section, string key)
        {
            string current = null;
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VspdDTU.ini")))
            {
                string text = line.Trim();
                int equal = text.IndexOf('=');
                // Section and key names are compared case-sensitively. Lines before the first
                // header never match, because current is still null there.
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    current = text.Substring(1, text.Length - 2);
                }
                else if (current == section && equal > 0 && text.Substring(0, equal).Trim() == key)
                {
                    return text.Substring(equal + 1).Trim();
                }
            }
            return null;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalbeVex.Public
{
    /// <summary>
    /// Int and string settings by section and key. A set value holds for this run; when asked,
    /// all of them are saved to the data folder, from which the next start reads them back.
    /// </summary>
    public class AY_Data
    {
        public const string STR_SYS = "sys";

        private static string dataFn = "ay_data";
        private static Dictionary<string, string> values = ReadData();

        public static int GetInt(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(section, key, null), out value) ? value : defaultValue;
        }

        public static string GetString(string section, string key, string defaultValue)
        {
            string value;
            return values.TryGetValue(section + "\t" + key, out value) ? value : defaultValue;
        }

        public static void SetInt(string section, string key, int value, bool save = false)
        {
            values[section + "\t" + key] = value.ToString();
            if (save) {
                string text = string.Join("\n", values.Select(pair => pair.Key + "\t" + pair.Value));
                AY_File.WriteToFile(dataFn, Application.persistentDataPath, text, false);
            }
        }

        // One line a value: section, key and value, split by tabs.
        private static Dictionary<string, string> ReadData()
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            foreach (string line in AY_File.ReadFromFile(dataFn, Application.persistentDataPath).Split('\n')) {
                int tab = line.LastIndexOf('\t');
                if (tab > 0) {
                    data[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
            }
            return data;
        }
    }
}

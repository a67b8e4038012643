// Stand-in for UnityEngine.PlayerPrefs (Unity engine). Not the real library: written from the
// game's calls. Values live in memory; Save() writes "key<TAB>type<TAB>value" lines to a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GamePlayerPrefs");
        static Dictionary<string, object> values;

        // Host/test-facing: where the file is kept; setting it drops the values in memory.
        public static string Folder
        {
            get { return folder; }
            set
            {
                folder = value;
                values = null;
            }
        }

        static string FilePath
        {
            get { return Path.Combine(folder, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            if (parts[1] == "int")
                            {
                                values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                            }
                            else if (parts[1] == "float")
                            {
                                values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        /// <summary>
        /// Nothing reaches the file except through this call, unlike Unity, which also writes the
        /// preferences when the application quits.
        /// </summary>
        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "int" : "float";
                string value = pair.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
                text.Append(pair.Key).Append('\t').Append(type).Append('\t').Append(value).Append('\n');
            }
            Directory.CreateDirectory(folder);
            File.WriteAllText(FilePath, text.ToString());
        }
    }
}

// Stand-in for Polyglot.Localization
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Polyglot
{
    /// <summary>The key-to-text table (StreamingAssets/Localization.csv: key, then a column per Language) and the selected language.</summary>
    public class Localization : UnityEngine.ScriptableObject
    {
        private const string SelectedLanguageKey = "Polyglot.SelectedLanguage";
        private static Localization instance;
        private Dictionary<string, List<string>> table;
        private Language selectedLanguage;

        static Localization()
        {
            Engine.OnReset += () => instance = null;
        }

        /// <summary>Made on first use, as Unity loads the settings asset.</summary>
        public static Localization Instance
        {
            // Creates a blank Localization here, while Polyglot loads its Localization settings
            // asset from Resources.
            get
            {
                if (instance == null)
                    instance = CreateInstance<Localization>();
                return instance;
            }
        }

        /// <summary>Kept in PlayerPrefs; every enabled LocalizedText refreshes.</summary>
        public Language SelectedLanguage
        {
            get { return selectedLanguage; }
            // This class never reads the saved value back, so a new instance starts in English
            // until this setter runs, whereas Polyglot restores the stored choice.
            set
            {
                selectedLanguage = value;
                PlayerPrefs.SetInt(SelectedLanguageKey, (int)value);
                OnLanguageChanged?.Invoke();
            }
        }

        internal event Action OnLanguageChanged;

        /// <summary>The text in the selected language, else the English one; an unknown key comes back as it is.</summary>
        public static string Get(string key)
        {
            if (!Instance.Table.TryGetValue(key, out List<string> texts))
                return key;
            int column = (int)Instance.selectedLanguage;
            string text = column < texts.Count ? texts[column] : "";
            if (text.Length == 0)
                text = texts[0];
            return text.Length == 0 ? key : text;
        }

        public Language ConvertSystemLanguage(SystemLanguage selectedLanguage)
        {
            string name = selectedLanguage.ToString();
            return Enum.IsDefined(typeof(Language), name) ? (Language)Enum.Parse(typeof(Language), name) : Language.English;
        }

        private Dictionary<string, List<string>> Table
        {
            get
            {
                if (table == null)
                    table = ReadTable(System.IO.Path.Combine(Application.streamingAssetsPath, "Localization.csv"));
                return table;
            }
        }

        /// <summary>Reads the sheet; the first row names the columns. No file gives an empty table.</summary>
        private static Dictionary<string, List<string>> ReadTable(string path)
        {
            var result = new Dictionary<string, List<string>>();
            if (!System.IO.File.Exists(path))
                return result;
            List<List<string>> rows = ReadCsv(System.IO.File.ReadAllText(path));
            for (int i = 1; i < rows.Count; i++)
            {
                if (rows[i][0].Length > 0)
                    result[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1);
            }
            return result;
        }

        /// <summary>Comma-separated fields; quoted fields may hold commas, line breaks and doubled quotes.</summary>
        private static List<List<string>> ReadCsv(string csv)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new System.Text.StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++)
            {
                char c = csv[i];
                if (quoted)
                {
                    if (c != '"')
                        field.Append(c);
                    else if (i + 1 < csv.Length && csv[i + 1] == '"')
                        field.Append(csv[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',' || c == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    if (c == '\n')
                    {
                        rows.Add(row);
                        row = new List<string>();
                    }
                }
                else if (c != '\r')
                    field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}

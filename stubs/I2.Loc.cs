// Stand-in for I2 Localization: one language source read from Resources.Root/I2Languages.txt
// (tab-separated: Key, Type, Desc, then a column a language) through Import_CSV.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode { Replace }

    public class TermData
    {
        public string Term;
        public string Type = "Text";
        public string Description = "";
        /// <summary>One text a language, in the order of the source's mLanguages.</summary>
        public string[] Languages = new string[0];
    }

    public class LanguageData
    {
        public string Name;
        public string Code;
    }

    public class LanguageSourceData
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();

        public bool ContainsTerm(string term) => GetTermData(term) != null;

        public TermData GetTermData(string term) => mTerms.Find(t => t.Term == term);

        /// <summary>Returns the term, added with empty texts when missing.</summary>
        public TermData AddTerm(string term)
        {
            var data = GetTermData(term);
            if (data == null)
            {
                data = new TermData { Term = term, Languages = new string[mLanguages.Count] };
                mTerms.Add(data);
            }
            return data;
        }

        public int GetLanguageIndex(string name) =>
            mLanguages.FindIndex(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(l.Code, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Replaces every language and term with the CSV's. The first column is the key, columns
        /// named Type and Desc describe it, the others are languages ("English" or "English [en]").
        /// Returns "" on success, else the error.
        /// </summary>
        public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode = eSpreadsheetUpdateMode.Replace, char Separator = ',')
        {
            var rows = LocalizationReader.ReadCSV(CSVstring, Separator);
            if (rows.Count == 0 || rows[0].Length < 2)
                return "Bad CSV: no header";
            var header = rows[0];
            int typeCol = Array.FindIndex(header, h => h.Trim() == "Type");
            int descCol = Array.FindIndex(header, h => h.Trim() == "Desc" || h.Trim() == "Description");
            var langCols = new List<int>();
            mLanguages.Clear();
            mTerms.Clear();
            for (int c = 1; c < header.Length; c++)
            {
                if (c == typeCol || c == descCol)
                    continue;
                var name = header[c].Trim();
                int bracket = name.IndexOf('[');
                var code = bracket >= 0 ? name.Substring(bracket + 1).TrimEnd(']', ' ') : "";
                mLanguages.Add(new LanguageData { Name = bracket >= 0 ? name.Substring(0, bracket).Trim() : name, Code = code });
                langCols.Add(c);
            }
            for (int r = 1; r < rows.Count; r++)
            {
                var row = rows[r];
                if (row[0].Trim() == "")
                    continue;
                var term = AddTerm(string.IsNullOrEmpty(Category) ? row[0].Trim() : Category + "/" + row[0].Trim());
                string Cell(int c) => c >= 0 && c < row.Length ? row[c] : "";
                term.Type = Cell(typeCol) == "" ? "Text" : Cell(typeCol);
                term.Description = Cell(descCol);
                for (int i = 0; i < langCols.Count; i++)
                    term.Languages[i] = Cell(langCols[i]);
            }
            return "";
        }
    }

    public static class LocalizationReader
    {
        public static string ReadCSVfile(string Path, Encoding encoding) =>
            File.ReadAllText(Path, encoding).Replace("\r\n", "\n").Replace('\r', '\n');

        /// <summary>Rows of cells; a cell may be quoted ("a""b" for a"b), holding separators and line breaks.</summary>
        internal static List<string[]> ReadCSV(string text, char separator)
        {
            var rows = new List<string[]>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch != '"')
                        cell.Append(ch);
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                        cell.Append(text[++i]);
                    else
                        quoted = false;
                }
                else if (ch == '"' && cell.Length == 0)
                    quoted = true;
                else if (ch == separator)
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    row.Add(cell.ToString());
                    cell.Clear();
                    rows.Add(row.ToArray());
                    row.Clear();
                }
                else
                    cell.Append(ch);
            }
            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row.ToArray());
            }
            rows.RemoveAll(r => r.Length == 1 && r[0].Trim() == "");
            return rows;
        }
    }

    public static class LocalizationManager
    {
        static List<LanguageSourceData> sources;
        static string currentLanguage;

        /// <summary>Loaded on first use from the terms file; one source, empty when the file is missing.</summary>
        public static List<LanguageSourceData> Sources
        {
            get
            {
                if (sources == null)
                {
                    var source = new LanguageSourceData();
                    var root = UnityEngine.Resources.Root;
                    var path = root == null ? null : Path.Combine(root, "I2Languages.txt");
                    if (path != null && File.Exists(path))
                        source.Import_CSV(string.Empty, LocalizationReader.ReadCSVfile(path, Encoding.UTF8), eSpreadsheetUpdateMode.Replace, '\t');
                    sources = new List<LanguageSourceData> { source };
                }
                return sources;
            }
        }

        /// <summary>Setting a name no source knows (by name or code) selects the first language.</summary>
        public static string CurrentLanguage
        {
            get
            {
                var languages = Sources[0].mLanguages;
                if (currentLanguage == null && languages.Count > 0)
                    currentLanguage = languages[0].Name;
                return currentLanguage ?? "";
            }
            set
            {
                foreach (var source in Sources)
                {
                    int index = source.GetLanguageIndex(value);
                    if (index >= 0)
                    {
                        currentLanguage = source.mLanguages[index].Name;
                        return;
                    }
                }
                currentLanguage = Sources[0].mLanguages.Count > 0 ? Sources[0].mLanguages[0].Name : null;
            }
        }

        /// <summary>
        /// The current language's text of the term, or the first language's when that one is empty;
        /// null for a term no source holds.
        /// </summary>
        public static string GetTranslation(string Term)
        {
            var language = CurrentLanguage;
            foreach (var source in Sources)
            {
                var data = source.GetTermData(Term);
                if (data == null)
                    continue;
                int index = source.GetLanguageIndex(language);
                var text = index >= 0 && index < data.Languages.Length ? data.Languages[index] : null;
                if (string.IsNullOrEmpty(text) && data.Languages.Length > 0)
                    text = data.Languages[0];
                return text ?? "";
            }
            return null;
        }

        public static string GetTermTranslation(string Term) => GetTranslation(Term);

        /// <summary>No Localize components exist in this game, so there is nothing to refresh.</summary>
        public static void LocalizeAll(bool Force = false)
        {
        }

        public static void UpdateSources()
        {
            _ = Sources;
        }

        /// <summary>Drops the loaded sources and language, so the next use reads the terms file again.</summary>
        internal static void Clear()
        {
            sources = null;
            currentLanguage = null;
        }
    }
}

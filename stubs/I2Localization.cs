// Replacement of the I2 Localization asset, written for this project: a LocalizedString gives its
// term's translation in LocalizationManager.CurrentLanguage, read from the game's Resources/I2Languages.csv.
using System;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public struct LocalizedString
    {
        public string Term;

        public LocalizedString(string term) => Term = term;

        public static implicit operator string(LocalizedString localized) => LocalizationManager.GetTranslation(localized.Term);
    }

    public static class LocalizationManager
    {
        // The header row names the languages: Key,English,Spanish; each later row is a term.
        static readonly string[][] rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"))
            .Select(line => line.Split(',')).ToArray();
        static string currentLanguage;

        /// <summary>The first language until one is set.</summary>
        public static string CurrentLanguage
        {
            get => currentLanguage ?? rows[0][1];
            set => currentLanguage = value;
        }

        public static string GetTranslation(string term) => rows.First(row => row[0] == term)[Array.IndexOf(rows[0], CurrentLanguage)];
    }
}

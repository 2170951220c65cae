using System;
using System.Collections.Generic;
using System.Linq;


namespace ConsoleApp5
{
    /// <summary>
    /// One entry: a term and its translations. Translations starts as an empty list, so a new or
    /// deserialised word without translations never has a null list.
    /// </summary>
    public class Word
    {
        public string Term { get; set; }
        public List<string> Translations { get; set; } = new List<string>();

        /// <summary>
        /// The parameterless constructor lets the JSON deserialiser create words.
        /// </summary>
        public Word() { }

        public Word(string term)
        {
            Term = term;
        }

        /// <summary>
        /// The check is exact, case-sensitive string equality; a repeated translation is skipped
        /// without notice.
        /// </summary>
        public void AddTranslation(string translation)
        {
            if (!Translations.Contains(translation))
            {
                Translations.Add(translation);
            }
        }
    }
}

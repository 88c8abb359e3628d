/*
 * Loads the language list from an embedded text resource, one language per line with
 * comma-separated fields, and exposes it as Language objects. Each read of Languages parses the
 * resource again and returns a new list.
 */
using WelviTia.Models;
using WelviTia.Properties;
using System;
using System.Collections.Generic;

namespace WelviTia.Utils
{
    public static class LanguagesUtils
    {
        public static List<Language> Languages { get { return GetLanguages(); } }

        /// <summary>
        /// Get languages list from dll resources
        /// </summary>
        /// <returns></returns>
        private static List<Language> GetLanguages()
        {
            try
            {
                List<Language> result = new List<Language>();

                string[] parsedLanguages = WelviTia.Properties.Resources.Languages.Split(new[] { Environment.NewLine },
                                    StringSplitOptions.RemoveEmptyEntries);

                foreach (var languageItem in parsedLanguages)
                {
                    // A line without a comma, or a missing resource, throws inside the try block.
                    // The catch then returns null for the whole list instead of a partial one.
                    string[] language = languageItem.Split(',');
                    result.Add(new Language(language[0], language[1]));
                }

                return result;
            }
            catch
            {
                return null;
            }
        }
    }
}

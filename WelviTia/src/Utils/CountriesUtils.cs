/*
 * Loads the country list from an embedded text resource and looks up a country's short name from
 * its long name. The resource is split into lines and each line into comma-separated fields, and
 * the first two fields build a CountryItem.
 */
using WelviTia.Models;
using WelviTia.Properties;
using System;
using System.Collections.Generic;

namespace WelviTia.Utils
{
    public static class CountriesUtils
    {
        /// <summary>
        /// Every read of Countries parses the resource again and returns a new list. Callers that
        /// read it repeatedly, as FindCountryShortName does, repeat the parse on each read.
        /// </summary>
        public static List<CountryItem> Countries { get { return GetCountries(); } }

        /// <summary>
        /// Get countries list from dll resources
        /// </summary>
        /// <returns></returns>
        private static List<CountryItem> GetCountries()
        {
            List<CountryItem> result = new List<CountryItem>();

            try
            {
                string[] parsedCountries = WelviTia.Properties.Resources.countries.Split(new[] { Environment.NewLine },
                      StringSplitOptions.RemoveEmptyEntries);

                foreach (var countryItem in parsedCountries)
                {
                    var cntry = countryItem.Split(',');
                    // A line with no comma makes cntry[1] throw. The catch then returns null for
                    // the whole list rather than a partial one.
                    result.Add(new CountryItem(cntry[0], cntry[1]));
                }

                return result;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Find country short name by long name
        /// </summary>
        /// <param name="countryLongName"></param>
        /// <returns></returns>
        public static string FindCountryShortName(string countryLongName)
        {
            // Compares LongName with an exact, case-sensitive match and returns the first hit. A
            // name not in the list is returned unchanged.
            for (int i = 0; i < Countries.Count; i++)
            {
                if (Countries[i].LongName == countryLongName)
                    return Countries[i].ShortName;
            }

            // if country not found return original country name
            return countryLongName;
        }
    }
}

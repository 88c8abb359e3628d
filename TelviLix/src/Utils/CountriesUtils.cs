using TelviLix.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelviLix.Utils
{
    public class CountryItem
    {
        public string ShortName { get; set; }

        public string LongName { get; set; }

        public CountryItem(string shortName, string longName)
        {
            this.ShortName = shortName;
            this.LongName = longName;
        }

        public override string ToString()
        {
            return $"{this.ShortName} - {this.LongName}";
        }
    }

    public static class CountriesUtils
    {
        public static List<CountryItem> Countries => CountriesUtils.GetCountries();

        /// <summary>
        /// Parse all countries from resources
        /// </summary>
        /// <returns>parsed countries from resources</returns>
        private static List<CountryItem> GetCountries()
        {
            List<CountryItem> countries = new List<CountryItem>();

            try
            {
                string[] lines = Resources.countries.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string item in lines)
                {
                    string[] aux = item.Split(',');

                    countries.Add(new CountryItem(aux[0], aux[1]));
                }

                return countries;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Find countries short name based on long country name
        /// </summary>
        /// <param name="countryLongName">long country name</param>
        /// <returns>country short name</returns>
        public static string FindCountryShortName(string countryLongName)
        {
            foreach (CountryItem item in CountriesUtils.Countries.Where(c => c.LongName == countryLongName))
            {
                return item.ShortName;
            }

            return countryLongName;
        }

        /// <summary>
        /// Find countrie index in resources countries based on short country name
        /// </summary>
        /// <param name="countryShortName">short country anme</param>
        /// <returns>country index</returns>
        public static int FindCountryIndex(string countryShortName)
        {
            int ret = CountriesUtils.Countries.FindIndex(c => c.ShortName == countryShortName);

            return ret >= 0 ? ret : 0;
        }

        /// <summary>
        /// Repair wrongCode based on resources countries item
        /// </summary>
        /// <param name="wrongCode"></param>
        /// <returns></returns>
        public static string RepairCountryCode(string wrongCode)
        {
            if (CountriesUtils.Countries.Any(x => x.ShortName == wrongCode))
            {
                return wrongCode;
            }

            return wrongCode;
        }
    }
}

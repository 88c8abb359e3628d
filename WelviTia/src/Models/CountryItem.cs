/*
 * Pairs a country's short code with its display name; ValidateCountry matches input against
 * ShortName.
 */
namespace WelviTia.Models
{
    public class CountryItem
    {
        public CountryItem(string shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
        }

        public string ShortName { get; set; }
        public string LongName { get; set; }
    }
}

/*
 * Pairs a language's short code with its display name; ValidateInvoiceLanguage matches input
 * against ShortName.
 */
namespace WelviTia.Models
{
    public class Language
    {
        public Language(string shortName, string longName)
        {
            LongName = longName;
            ShortName = shortName;
        }

        public string LongName { get; set; }
        public string ShortName { get; set; }
    }
}

/*
 * Checks that the static lists in the utils classes are filled from the data resources in file
 * order, each entry split into a short and a long name. Because the tests assert fixed positions
 * and a fixed count, reordering or adding resource lines breaks them.
 */
using System.Linq;
using WelviTia.Utils;
using Xunit;

namespace WelviTia.Tests
{
    // The lists that the screens offer come from the data resources, one "short,long" line each.
    public class UtilsTests
    {
        [Fact]
        public void CountriesAreReadAsShortAndLongNames()
        {
            var countries = CountriesUtils.Countries;
            // Exactly 25 countries are expected, with Slovakia first.
            Assert.Equal(25, countries.Count);
            Assert.Equal("SK", countries[0].ShortName);
            Assert.Equal("Slovakia", countries[0].LongName);
        }

        [Fact]
        public void LanguagesAreReadAsShortAndLongNames()
        {
            var languages = LanguagesUtils.Languages;
            Assert.Equal(new[] { "en", "de", "fr", "cs", "sk" }, languages.Select(l => l.ShortName));
            Assert.Equal("English", languages[0].LongName);
        }

        [Fact]
        public void PaymentTypesHoldTheCodesTheOrderComparesWith()
        {
            var types = PaymentTypesUtils.PaymentTypes;
            Assert.Equal("card", types[0].ShortName);
            // Positions 0 and 3 are pinned, so the order of payment types in the resource is part
            // of what the test relies on.
            Assert.Equal("invoice", types[3].ShortName);
        }
    }
}

/*
 * Exercises the certificate-holder steps that come before the chooser window.
 * CertHolderUtils.ParseCertHoldersFromBase64String decodes a Base64, UTF-8 XML answer into
 * CertHolder objects. DialogHelper's non-public FilterCertHolders, reached by reflection, turns
 * that list into CertHolderModel entries. Answer and Holder build the exact XML the parser reads,
 * so each test controls which elements appear and what they hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using BradaTix.Models;
using BradaTix.Utils;
using Xunit;

namespace BradaTix.Tests
{
    // The steps of ChooseCertHolderDialog in front of its WPF window (which Mono cannot show).
    public class CertHolderTests
    {
        /// <summary>
        /// Wraps the holder fragments in the envelope the parser reads and Base64-encodes the UTF-8
        /// bytes. With no arguments the OK element is empty, which the parser answers with null.
        /// </summary>
        private static string Answer(params string[] holders) => Convert.ToBase64String(Encoding.UTF8.GetBytes(
            "<DORTELOR><Answer><Body><OK>" + string.Concat(holders) + "</OK></Body></Answer></DORTELOR>"));

        /// <summary>
        /// All holders share surname and trailing title, so a test varies only name, city, country
        /// and the second document's value. Passing an empty string keeps the element but leaves it
        /// empty.
        /// </summary>
        private static string Holder(string name, string city, string country = "CZ", string document2 = "456") =>
            "<CertHolder><Name>" + name + "</Name><Surname>Novák</Surname><TitleBehind>Ph.D.</TitleBehind>" +
            "<Address><City>" + city + "</City><Country>" + country + "</Country></Address>" +
            "<Document type=\"op\" country=\"CZ\">123</Document><Document2 type=\"pas\">" + document2 + "</Document2></CertHolder>";

        /// <summary>
        /// The lookup needs Instance|NonPublic because FilterCertHolders is an instance method that
        /// is not public. If it is renamed, GetMethod returns null and the Invoke call throws.
        /// </summary>
        private static List<CertHolderModel> Filter(List<CertHolder> holders) =>
            (List<CertHolderModel>)typeof(DialogHelper).GetMethod("FilterCertHolders", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new DialogHelper(), new object[] { holders });

        [Fact]
        public void ASingleHolderIsReadWithItsDocuments()
        {
            // Single also asserts that exactly one holder came back.
            CertHolder holder = CertHolderUtils.ParseCertHoldersFromBase64String(Answer(Holder("Jan", "Praha"))).Single();
            Assert.Equal("Ph.D.", holder.TitleAfter);
            Assert.Equal("Praha", holder.Address.City);
            Assert.Equal(new[] { "op", "CZ", "123" }, new[] { holder.Document.Type, holder.Document.Country, holder.Document.Value });
            // The secondary document is Document2's type upper-cased, a dash, then its value:
            // "pas" and "456" give "PAS-456".
            Assert.Equal("PAS-456", new CertHolderModel(holder).SecondaryDocument);
        }

        [Fact]
        public void AnAnswerWithoutOkHoldsNoHolders()
        {
            // An Error body with no OK element parses to null rather than an empty list, and so
            // does an empty OK, so callers must check for null.
            string error = Convert.ToBase64String(Encoding.UTF8.GetBytes("<DORTELOR><Answer><Body><Error>1</Error></Body></Answer></DORTELOR>"));
            Assert.Null(CertHolderUtils.ParseCertHoldersFromBase64String(error));
            Assert.Null(CertHolderUtils.ParseCertHoldersFromBase64String(Answer()));
        }

        [Fact]
        public void IncompleteAndRepeatedHoldersAreLeftOut()
        {
            // In order: valid, empty name, empty city, empty country, an exact repeat of the
            // first, a valid second holder, and one differing only in Document2.
            var parsed = CertHolderUtils.ParseCertHoldersFromBase64String(Answer(
                Holder("Jan", "Praha"), Holder("", "Brno"), Holder("Eva", ""), Holder("Eva", "Brno", ""),
                Holder("Jan", "Praha"), Holder("Eva", "Brno"), Holder("Eva", "Brno", document2: "789")));
            // The parser keeps all seven; dropping incomplete and repeated holders is left to the
            // filter.
            Assert.Equal(7, parsed.Count);
            // The last Eva differs only in her second document: she is another holder.
            Assert.Equal(new[] { "Jan Novák, Ph.D.", "Eva Novák, Ph.D.", "Eva Novák, Ph.D." }, Filter(parsed).Select(m => m.FullName));
        }
    }
}

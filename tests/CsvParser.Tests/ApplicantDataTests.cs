// The window and its view model need WPF, which Mono lacks; these tests run the models that the view
// model parses each line with and writes the chosen applicant through, and the settings it reads.
using System;
using System.IO;
using System.Linq;
using CsvParser.Models;
using Xunit;

namespace CsvParser.Tests
{
    /// <summary>
    /// ApplicantDataModel accepts 28- and 31-column lines, and ApplicantDataModelV2 accepts
    /// 35-column lines. ToFormatedString writes one field per line, separated by
    /// Environment.NewLine.
    /// </summary>
    public class ApplicantDataTests
    {
        // A data line of the given column count: column i holds "c<i>", the named columns hold the values given.
        private static string[] Line(int columns, params (int Index, string Value)[] values)
        {
            // The default "c<i>" text lets the output tests see which column ended up on which
            // output line.
            var line = Enumerable.Range(0, columns).Select(i => "c" + i).ToArray();
            foreach (var (index, value) in values)
            {
                line[index] = value;
            }
            return line;
        }

        /// <summary>
        /// Splits on the separator ToFormatedString uses. The exact counts asserted below show
        /// there is no trailing separator.
        /// </summary>
        private static string[] Lines(string text) => text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

        [Fact]
        public void V1ReadsColumnsByPositionAndEkuFlagsOnlyFrom31Columns()
        {
            // In 28 columns the address flag is column 27, the last one. Flags are lower-cased,
            // and the EKU properties stay null because their columns do not exist.
            var v1 = new ApplicantDataModel(Line(28, (0, "7"), (1, "12.05.1985"), (3, "Jan"), (4, "Novák"), (24, "123456"), (26, "other"), (27, "Yes")));
            Assert.Equal(new[] { "7", "12.05.1985", "Jan", "Novák", "123456", "other" },
                new[] { v1.Id, v1.Birthdate_PersonalId, v1.FirstName, v1.LastName, v1.PrimaryDocumentSerialNumber, v1.OtherDocuments });
            Assert.Equal("yes", v1.InsertAdressIntoRequest);
            Assert.Null(v1.EkuMsSmartCardlogon);

            // Columns 28 to 30 carry the three EKU flags. Case is normalized, and an empty flag
            // stays empty.
            var v11 = new ApplicantDataModel(Line(31, (27, "YES"), (28, "No"), (29, "yes"), (30, "")));
            Assert.Equal(new[] { "yes", "no", "yes", "" }, new[] { v11.InsertAdressIntoRequest, v11.EkuTlsWebClientAuth, v11.EkuEmailProtection, v11.EkuMsSmartCardlogon });
        }

        [Fact]
        public void V2ReadsItsDocumentColumns()
        {
            // V2 moves the flags to column 31 onward: address at 31, the first EKU at 32. The
            // document columns 24 to 29 sit before them.
            var v2 = new ApplicantDataModelV2(Line(35, (0, "8"), (24, "CZ"), (25, "123456"), (26, "PAS"), (27, "SK"), (28, "AB1"), (29, "second"), (31, "Yes"), (32, "YES")));
            Assert.Equal(new[] { "8", "CZ", "123456", "PAS", "SK", "AB1", "second", "yes", "yes" },
                new[] { v2.Id, v2.PrimaryDocumentCountry, v2.PrimaryDocumentSerialNumber, v2.SecondaryDocumentType, v2.SecondaryDocumentCountry,
                    v2.SecondaryDocumentSerialNumber, v2.SecondaryDocument, v2.InsertAdressIntoRequest, v2.EkuTlsWebClientAuth });
        }

        [Fact]
        public void LinesOfAnotherLengthAreRejected()
        {
            // The view model skips or stops on exactly this exception, as IgnoreInvalidData says.
            Assert.Throws<ArgumentException>(() => new ApplicantDataModel(Line(35)));
            // V2 refuses 31 columns even though V1 accepts that length.
            Assert.Throws<ArgumentException>(() => new ApplicantDataModelV2(Line(31)));
        }

        [Fact]
        public void V1OutputHasNoIdAndWritesFlagsAsOneOrZero()
        {
            var lines = Lines(new ApplicantDataModel(Line(31, (0, "7"), (2, ""), (27, "yes"), (28, "no"), (29, ""), (30, "YES"))).ToFormatedString());

            // Column 0, the Id, is not written, so 31 columns give 30 lines and line i holds
            // column i+1. The empty column 2 comes out as ";;;".
            Assert.Equal(30, lines.Length);
            Assert.Equal("c1", lines[0]);
            Assert.Equal(";;;", lines[1]);
            Assert.Equal("c26", lines[25]);
            // A yes in any casing becomes 1 and no becomes 0, but an empty EKU flag is written as
            // ";;;".
            Assert.Equal(new[] { "1", "0", ";;;", "1" }, lines.Skip(26));

            // A 28-column row has the address flag alone: each EKU flag is written as 0.
            Assert.Equal(new[] { "1", "0", "0", "0" }, Lines(new ApplicantDataModel(Line(28, (27, "yes"))).ToFormatedString()).Skip(26));
        }

        [Fact]
        public void V2OutputHasIdAllDocumentsAndWritesFlagsAsOneOrZero()
        {
            // Column 2 holds a single space, and the output shows it is treated as empty too.
            var lines = Lines(new ApplicantDataModelV2(Line(35, (0, "8"), (2, " "), (31, "Yes"), (32, "yes"), (33, "no"), (34, ""))).ToFormatedString());

            // V2 keeps the Id, so 35 columns give 35 lines in column order.
            Assert.Equal(35, lines.Length);
            Assert.Equal("8", lines[0]);
            Assert.Equal(";;;", lines[2]);
            // The seven document columns 24 to 30 pass through unchanged.
            Assert.Equal(Enumerable.Range(24, 7).Select(i => "c" + i), lines.Skip(24).Take(7));
            // Unlike V1, V2 writes an empty flag as 0 rather than ";;;".
            Assert.Equal(new[] { "1", "1", "0", "0" }, lines.Skip(31));
        }

        [Fact]
        public void SettingsAreReadFromSettingsXml()
        {
            var path = Path.Combine(Path.GetTempPath(), "CsvParser.Tests." + Guid.NewGuid() + ".xml");
            try
            {
                File.WriteAllText(path, "<Settings><IgnoreInvalidData>True</IgnoreInvalidData><Locale>sk</Locale></Settings>");
                // SettingsModel is static, so Load sets process-wide values that the rest of the
                // test run also sees.
                SettingsModel.Load(path);
                Assert.True(SettingsModel.IgnoreInvalidData);
                Assert.Equal("sk", SettingsModel.Locale);

                File.Delete(path);
                // Setting the flag first proves that a missing file resets it to false instead of
                // keeping the old value. The locale then falls back to an empty string.
                SettingsModel.IgnoreInvalidData = true;
                SettingsModel.Load(path);
                Assert.False(SettingsModel.IgnoreInvalidData);
                Assert.Equal("", SettingsModel.Locale);
            }
            finally
            {
                // File.Delete does not throw for a file that is already gone, so this cleanup is
                // harmless after the delete above.
                File.Delete(path);
            }
        }
    }
}

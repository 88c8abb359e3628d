/*
 * Maps one split line of the 35-column input layout onto applicant properties and writes those
 * values back out as text, one value per line. The constructor checks the column count and copies
 * each column by position, lowercasing the last four flag columns. ToFormatedString emits the
 * fields in the same positional order, turns each flag into 1 or 0, and passes every value through
 * AppendValue. AppendValue substitutes EMPTY_ROW_VAL for blank values and leaves the final value
 * without a line break.
 */
using System;

namespace CsvParser.Models
{
    internal class ApplicantDataModelV2: ApplicantDataModel
    {
        //version 2 of input file
        public const int LINE_V2_LENGTH = 35;

        /// <summary>
        /// Expects a line already split into columns. It rejects null or any count other than
        /// LINE_V2_LENGTH before indexing, so indexes 0 to 34 below are always in range.
        /// </summary>
        public ApplicantDataModelV2(string[] splitedLineFromFile)
        {
            if(splitedLineFromFile == null || splitedLineFromFile.Length != LINE_V2_LENGTH)
            {
                throw new ArgumentException("Splitted line has invalid length");
            }

            // The column index alone fixes what each value means. Inserting or removing a column
            // shifts every later property, and ToFormatedString must keep this same order.
            Id = splitedLineFromFile[0];
            Birthdate_PersonalId = splitedLineFromFile[1];
            TitleBefore = splitedLineFromFile[2];
            FirstName = splitedLineFromFile[3];
            LastName = splitedLineFromFile[4];
            TitleAfter = splitedLineFromFile[5];
            Street = splitedLineFromFile[6];
            DescriptiveNumber = splitedLineFromFile[7];
            City = splitedLineFromFile[8];
            PostalCode = splitedLineFromFile[9];
            Country = splitedLineFromFile[10];
            JobTitle = splitedLineFromFile[11];
            JobTitle2 = splitedLineFromFile[12];
            JobTitle3 = splitedLineFromFile[13];
            OrganizationName = splitedLineFromFile[14];
            OrganizationUnitName = splitedLineFromFile[15];
            OrganizationUnitName2 = splitedLineFromFile[16];
            OrganizationUnitName3 = splitedLineFromFile[17];
            CompanyIdentificationNumber = splitedLineFromFile[18];
            VAT = splitedLineFromFile[19];
            VAT2 = splitedLineFromFile[20];
            Email = splitedLineFromFile[21];
            RevocationPassword = splitedLineFromFile[22];
            PrimaryDocumentType = splitedLineFromFile[23];
            PrimaryDocumentCountry = splitedLineFromFile[24];
            PrimaryDocumentSerialNumber = splitedLineFromFile[25];
            SecondaryDocumentType = splitedLineFromFile[26];
            SecondaryDocumentCountry = splitedLineFromFile[27];
            SecondaryDocumentSerialNumber = splitedLineFromFile[28];
            SecondaryDocument = splitedLineFromFile[29];
            OtherDocuments = splitedLineFromFile[30];
            // The four flag columns are lowercased so that ToFormatedString can compare them with
            // "yes" whatever their case; for example, "YES" becomes "yes" and is written as 1.
            InsertAdressIntoRequest = splitedLineFromFile[31].ToLower();
            EkuTlsWebClientAuth = splitedLineFromFile[32].ToLower();
            EkuEmailProtection = splitedLineFromFile[33].ToLower();
            EkuMsSmartCardlogon = splitedLineFromFile[34].ToLower();
        }

        /// <summary>
        /// These four are declared in this class itself, while every other property assigned in the
        /// constructor is inherited from ApplicantDataModel.
        /// </summary>
        public string PrimaryDocumentCountry { get; set; }
        public string SecondaryDocumentType { get; set; }
        public string SecondaryDocumentCountry { get; set; }
        public string SecondaryDocumentSerialNumber { get; set; }

        public override string ToFormatedString()
        {
            System.Text.StringBuilder sb = new();
            AppendValue(sb, Id);
            AppendValue(sb, Birthdate_PersonalId);
            AppendValue(sb, TitleBefore);
            AppendValue(sb, FirstName);
            AppendValue(sb, LastName);
            AppendValue(sb, TitleAfter);
            AppendValue(sb, Street);
            AppendValue(sb, DescriptiveNumber);
            AppendValue(sb, City);
            AppendValue(sb, PostalCode);
            AppendValue(sb, Country);
            AppendValue(sb, JobTitle);
            AppendValue(sb, JobTitle2);
            AppendValue(sb, JobTitle3);
            AppendValue(sb, OrganizationName);
            AppendValue(sb, OrganizationUnitName);
            AppendValue(sb, OrganizationUnitName2);
            AppendValue(sb, OrganizationUnitName3);
            AppendValue(sb, CompanyIdentificationNumber);
            AppendValue(sb, VAT);
            AppendValue(sb, VAT2);
            AppendValue(sb, Email);
            AppendValue(sb, RevocationPassword);
            AppendValue(sb, PrimaryDocumentType);
            AppendValue(sb, PrimaryDocumentCountry);
            AppendValue(sb, PrimaryDocumentSerialNumber);
            AppendValue(sb, SecondaryDocumentType);
            AppendValue(sb, SecondaryDocumentCountry);
            AppendValue(sb, SecondaryDocumentSerialNumber);
            AppendValue(sb, SecondaryDocument);
            AppendValue(sb, OtherDocuments);
            // Any flag other than exactly "yes" after lowercasing, including "no", "y", or an
            // empty value, is written as 0, so these four positions never hold EMPTY_ROW_VAL.
            AppendValue(sb, InsertAdressIntoRequest == "yes" ? "1" : "0");
            AppendValue(sb, EkuTlsWebClientAuth == "yes" ? "1" : "0");
            AppendValue(sb, EkuEmailProtection == "yes" ? "1" : "0");
            // Passing true for the final field suppresses its line break, so the result has 35
            // lines with no trailing newline.
            AppendValue(sb, EkuMsSmartCardlogon == "yes" ? "1" : "0", true);
            return sb.ToString();
        }

        /// <summary>
        /// Writes one value followed by a line break, or without one when last is true. A null,
        /// empty or whitespace-only value is replaced by EMPTY_ROW_VAL, so every field still takes
        /// exactly one line and positions stay aligned.
        /// </summary>
        private void AppendValue(System.Text.StringBuilder sb, string value, bool last = false)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                if(last)
                {
                    sb.Append(EMPTY_ROW_VAL);
                }
                else
                {
                    sb.AppendLine(EMPTY_ROW_VAL);
                }
            }
            else
            {
                if (last)
                {
                    sb.Append(value);
                }
                else
                {
                    sb.AppendLine(value);
                }
            }
        }
    }
}

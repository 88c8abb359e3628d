/*
 * Holds one applicant row from a v1 input file and renders it as the text written to the output
 * file. The constructor maps fixed column positions, the address flag too, onto string properties
 * and reads three EKU yes/no flags only from 31-column lines. It rejects any other column count with
 * ArgumentException, so the caller can skip the line or abort. ToFormatedString writes every field
 * except Id on its own line, replacing empty fields with a placeholder and flags with 1 or 0.
 */
using System;
using System.Linq;

namespace CsvParser.Models
{
#nullable disable
    /// <summary>
    /// Nullable annotations are off for this type, so its string properties raise no null warnings
    /// although the constructors can leave them null.
    /// </summary>
    internal class ApplicantDataModel
    {
        /// <summary>
        /// Leaves every property null; ToFormatedString then yields empty lines for the text fields
        /// and 0 for each flag.
        /// </summary>
        public ApplicantDataModel() { }

        /// <summary>
        /// Create ApplicantDataModel instance from a splited line of input file
        /// </summary>
        /// <param name="splitedLineFromFile"> Splited line read from input file </param>
        /// <exception cref="ArgumentException"></exception>
        public ApplicantDataModel(string[] splitedLineFromFile) 
        {
            // Checked again although the caller already matched the length, so direct use of the
            // constructor is held to the same rule.
            if (splitedLineFromFile.Length != LINE_V1_LENGTH && splitedLineFromFile.Length != LINE_V11_LENGTH)
            {
                throw new ArgumentException("Splited line has invalid length");
            }

            // Columns are read by position only, column 0 being Id; a header line would be mapped
            // like data, which is why the caller starts at the second line.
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
            PrimaryDocumentSerialNumber = splitedLineFromFile[24];
            SecondaryDocument = splitedLineFromFile[25];
            OtherDocuments = splitedLineFromFile[26];
            // Lower-cased so "YES" or "Yes" later matches "yes" in ToFormatedString.
            InsertAdressIntoRequest = splitedLineFromFile[27].ToLower();
            // In a 28-column line the three EKU flags stay null.
            if (splitedLineFromFile.Length == LINE_V11_LENGTH)
            {
                // LINE_V1_LENGTH serves here as index 28, the column right after
                // InsertAdressIntoRequest.
                EkuTlsWebClientAuth = (splitedLineFromFile[LINE_V1_LENGTH]).ToLower();
                EkuEmailProtection = (splitedLineFromFile[29]).ToLower();
                EkuMsSmartCardlogon = (splitedLineFromFile[30]).ToLower();
            }
        }

        public string Id { get; set; }
        public string Birthdate_PersonalId { get; set; }
        public string TitleBefore { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string TitleAfter { get; set; }

        public string Street { get; set; }
        public string DescriptiveNumber { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }

        public string JobTitle { get; set; }
        public string JobTitle2 { get; set; }
        public string JobTitle3 { get; set; }
        public string OrganizationName { get; set; }
        public string OrganizationUnitName { get; set; }
        public string OrganizationUnitName2 { get; set; }
        public string OrganizationUnitName3 { get; set; }
        public string CompanyIdentificationNumber { get; set; }

        public string VAT { get; set; }
        public string VAT2 { get; set; }

        public string Email { get; set; }
        public string RevocationPassword { get; set; }

        public string PrimaryDocumentType { get; set; }
        public string PrimaryDocumentSerialNumber { get; set; }
        public string SecondaryDocument { get; set; }
        public string OtherDocuments { get; set; }

        // v1.1 properities doesn't have to be specified
        public string InsertAdressIntoRequest { get; set; }
        public string EkuTlsWebClientAuth { get; set; }
        public string EkuEmailProtection { get; set; }
        public string EkuMsSmartCardlogon { get; set; }

        #region CONSTS
        /// <summary>
        /// The constructor accepts only these counts; a 31-column line adds three columns after the
        /// 28 of v1.
        /// </summary>
        public const int LINE_V1_LENGTH = 28;
        public const int LINE_V11_LENGTH = 31;

        /// <summary>
        /// Written in place of an empty field so that line still carries text and every field keeps
        /// its own line in the output.
        /// </summary>
        public const string EMPTY_ROW_VAL = ";;;";
        #endregion


        /// <summary>
        /// Returns string that conatins all attributes of model with format
        /// {Birthdate_PersonalId}
        /// {TitleBefore}
        /// {FirstName}
        /// {LastName}
        /// {TitleAfter}
        /// {Street}
        /// {DescriptiveNumber}
        /// {City}
        /// {PostalCode}
        /// {Country}
        /// {JobTitle}
        /// {JobTitle2}
        /// {JobTitle3}
        /// {OrganizationName}
        /// {OrganizationUnitName}
        /// {OrganizationUnitName2}
        /// {OrganizationUnitName3}
        /// {CompanyIdentificationNumber}
        /// {VAT}
        /// {VAT2}
        /// {Email}
        /// {RevocationPassword}
        /// {PrimaryDocumentType}
        /// {PrimaryDocumentSerialNumber}
        /// {SecondaryDocument}
        /// {OtherDocuments}
        /// {InsertAdressIntoRequest}
        /// {EkuTlsWebClientAuth}
        /// {EkuEmailProtection}
        /// {EkuMsSmartCardlogon}
        /// </summary>
        /// <returns></returns>
        public virtual string ToFormatedString()
        {
            // Produces 30 lines joined by Environment.NewLine, with no trailing newline and no Id.
            // An empty string becomes ";;;", but null is not equal to "" and interpolates as an
            // empty line. For the flags, "" gives ";;;", "yes" gives 1, and anything else, null
            // included, gives 0, so a 28-column row ends with four lines of 0. Only the
            // constructor lower-cases flags, so "Yes" assigned through a setter gives 0.
            string NEWLINE = Environment.NewLine;
            // Each field is tested against "" alone, so a whitespace-only value counts as present
            // and is written unchanged.
            return $"{(Birthdate_PersonalId == "" ? EMPTY_ROW_VAL : Birthdate_PersonalId)}{NEWLINE}" +
               $"{(TitleBefore == "" ? EMPTY_ROW_VAL : TitleBefore)}{NEWLINE}" +
               $"{(FirstName == "" ? EMPTY_ROW_VAL : FirstName)}{NEWLINE}" +
               $"{(LastName == "" ? EMPTY_ROW_VAL : LastName)}{NEWLINE}" +
               $"{(TitleAfter == "" ? EMPTY_ROW_VAL : TitleAfter)}{NEWLINE}" +

               $"{(Street == "" ? EMPTY_ROW_VAL : Street)}{NEWLINE}" +
               $"{(DescriptiveNumber == "" ? EMPTY_ROW_VAL : DescriptiveNumber)}{NEWLINE}" +
               $"{(City == "" ? EMPTY_ROW_VAL : City)}{NEWLINE}" +
               $"{(PostalCode == "" ? EMPTY_ROW_VAL : PostalCode)}{NEWLINE}" +
               $"{(Country == "" ? EMPTY_ROW_VAL : Country)}{NEWLINE}" +

               $"{(JobTitle == "" ? EMPTY_ROW_VAL : JobTitle)}{NEWLINE}" +
               $"{(JobTitle2 == "" ? EMPTY_ROW_VAL : JobTitle2)}{NEWLINE}" +
               $"{(JobTitle3== "" ? EMPTY_ROW_VAL : JobTitle3)}{NEWLINE}" +
               $"{(OrganizationName == "" ? EMPTY_ROW_VAL : OrganizationName)}{NEWLINE}" +
               $"{(OrganizationUnitName == "" ? EMPTY_ROW_VAL : OrganizationUnitName)}{NEWLINE}" +
               $"{(OrganizationUnitName2 == "" ? EMPTY_ROW_VAL : OrganizationUnitName2)}{NEWLINE}" +
               $"{(OrganizationUnitName3 == "" ? EMPTY_ROW_VAL : OrganizationUnitName3)}{NEWLINE}" +
               $"{(CompanyIdentificationNumber == "" ? EMPTY_ROW_VAL : CompanyIdentificationNumber)}{NEWLINE}" +

               $"{(VAT == "" ? EMPTY_ROW_VAL : VAT)}{NEWLINE}" +
               $"{(VAT2 == "" ? EMPTY_ROW_VAL : VAT2)}{NEWLINE}" +

               $"{(Email == "" ? EMPTY_ROW_VAL : Email)}{NEWLINE}" +
               $"{(RevocationPassword == "" ? EMPTY_ROW_VAL : RevocationPassword)}{NEWLINE}" +

               $"{(PrimaryDocumentType == "" ? EMPTY_ROW_VAL : PrimaryDocumentType)}{NEWLINE}" +
               $"{(PrimaryDocumentSerialNumber == "" ? EMPTY_ROW_VAL : PrimaryDocumentSerialNumber)}{NEWLINE}" +
               $"{(SecondaryDocument == "" ? EMPTY_ROW_VAL : SecondaryDocument)}{NEWLINE}" +
               $"{(OtherDocuments == "" ? EMPTY_ROW_VAL : OtherDocuments)}{NEWLINE}" +

               $"{(InsertAdressIntoRequest == "" ? EMPTY_ROW_VAL : ((InsertAdressIntoRequest == "yes") ? "1" : "0"))}{NEWLINE}" +
               $"{(EkuTlsWebClientAuth == "" ? EMPTY_ROW_VAL : ((EkuTlsWebClientAuth == "yes") ? "1" : "0"))}{NEWLINE}" +
               $"{(EkuEmailProtection == "" ? EMPTY_ROW_VAL : ((EkuEmailProtection == "yes") ? "1" : "0"))}{NEWLINE}" +
               $"{(EkuMsSmartCardlogon == "" ? EMPTY_ROW_VAL : ((EkuMsSmartCardlogon == "yes") ? "1" : "0"))}"
               ;
        }

    }
}

/*
 * A property bag for an applicant's personal, document and organisation details, exposed to COM.
 * The dialogs read it to pre-fill their fields and write the entered values back into it. Nothing
 * is validated here, and any property may be null.
 */
using System.Runtime.InteropServices;

namespace TelviLix
{
    /// <summary>
    /// The fixed Guid gives the COM class a stable identity. ClassInterfaceType.None means COM
    /// clients reach it only through IPersonalData and not through a generated class interface.
    /// </summary>
    [Guid("0D2E7C1B-5F3A-4E86-9B21-7A4C6E0F3D58")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class PersonalData : IPersonalData
    {
        public string TitleBefore { get; set; }
        public string TitleAfter { get; set; }
        public string GivenName { get; set; }
        public string Surname { get; set; }
        public string BirthNumber { get; set; }
        public string BirthDate { get; set; }
        public string Country { get; set; }
        public string Street { get; set; }
        public string StreetNumber { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public DocumentType DocumentType { get; set; }
        public string DocumentNumber { get; set; }
        public string DocumentName { get; set; }
        public string CompanyId { get; set; }
        public string OrganizationName { get; set; }
        /// <summary>
        /// The seal page reads at most the first two entries and stores only non-blank units, so
        /// the array it writes may be empty.
        /// </summary>
        public string[] OrganizationUnits { get; set; }
        public string OrganizationIdentifier { get; set; }
        public string CompanyMail { get; set; }
        /// <summary>State or province of the organization (seal requests)</summary>
        public string StateOrProvinceName { get; set; }
    }
}

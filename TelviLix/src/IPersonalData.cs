/*
 * Describes, for COM, the personal, address, contact, identity document and organization data of
 * an applicant. Every member is a read-write property.
 */
using System;
using System.Runtime.InteropServices;

namespace TelviLix
{
    [Guid("6718A6AF-E05D-4651-8C3A-8F8091A4A4C6")]
    [ComVisible(true)]
    public interface IPersonalData
    {
        string TitleBefore { get; set; }
        string TitleAfter { get; set; }
        string GivenName { get; set; }
        string Surname { get; set; }
        string BirthNumber { get; set; }
        /// <summary>
        /// The birth date is held as a string, so its format is not checked by the type.
        /// </summary>
        string BirthDate { get; set; }
        string Country { get; set; }
        string Street { get; set; }
        string StreetNumber { get; set; }
        string City { get; set; }
        string ZipCode { get; set; }
        string Email { get; set; }
        string PhoneNumber { get; set; }
        /// <summary>
        /// Uses the DocumentType enumeration, while the number and name of the document are free
        /// strings.
        /// </summary>
        DocumentType DocumentType { get; set; }
        string DocumentNumber { get; set; }
        string DocumentName { get; set; }
        string CompanyId { get; set; }
        string OrganizationName { get; set; }
        /// <summary>
        /// Organization units are an array, so one person can belong to several units.
        /// </summary>
        string[] OrganizationUnits { get; set; }
        string OrganizationIdentifier { get; set; }
        string CompanyMail { get; set; }
    }
}

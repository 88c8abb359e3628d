/*
 * Carries a buyer's billing details as a plain mutable object: a personal name, address, country
 * and email, a flag for buying on a company, and a second address block for that company with
 * registration and tax identifiers. The constructor copies each argument straight into the
 * matching property without checks, so null or over-long values are kept as given. Both countries
 * are CountryItem objects rather than bare codes.
 */
namespace WelviTia.Models
{
    public class BillingInformation
    {
        /// <summary>
        /// Takes eighteen arguments in a fixed order: personal fields, then email, the company flag
        /// and the company fields. Callers passing positional arguments must keep this order,
        /// because most are strings and a swapped pair would still compile.
        /// </summary>
        public BillingInformation(string firstName, string lastName, string street, string streetNumber, string city, string zipCode, CountryItem country, string email, bool buyOnCompany, string companyName, string companyStreet, string companyStreetNumber, string companyCity, string companyZipCode, CountryItem companyCountry, string companyRegistrationNumber, string companyVat, string companyRnVat)
        {
            this.FirstName = firstName;
            this.LastName = lastName;
            this.Street = street;
            this.StreetNumber = streetNumber;
            this.City = city;
            this.ZipCode = zipCode;
            this.Country = country;

            this.Email = email;

            this.BuyOnCompany = buyOnCompany;
            this.CompanyName = companyName;
            this.CompanyStreet = companyStreet;
            this.CompanyStreetNumber = companyStreetNumber;
            this.CompanyCity = companyCity;
            this.CompanyZipCode = companyZipCode;
            this.CompanyCountry = companyCountry;
            this.CompanyRegistrationNumber = companyRegistrationNumber;
            this.CompanyVat = companyVat;
            this.CompanyRnVat = companyRnVat;
        }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Street { get; set; }
        public string StreetNumber { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public CountryItem Country { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// Company fields are stored whatever this flag holds; nothing here clears them when it is
        /// false.
        /// </summary>
        public bool BuyOnCompany { get; set; }
        public string CompanyName { get; set; }
        public string CompanyStreet { get; set; }
        public string CompanyStreetNumber { get; set; }
        public string CompanyCity { get; set; }
        public string CompanyZipCode { get; set; }
        public CountryItem CompanyCountry { get; set; }
        public string CompanyRegistrationNumber { get; set; }
        public string CompanyVat { get; set; }
        public string CompanyRnVat { get; set; }
    }
}

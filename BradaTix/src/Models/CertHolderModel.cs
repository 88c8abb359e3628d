/*
 * Display model that wraps one CertHolder and precomputes the text the selection window shows: the
 * full name with titles, a street line, a city line and the document strings. Each text has a
 * Visibility property that collapses when the text or the underlying field is blank, so empty rows
 * can be hidden. The composed strings are built once in the constructor and do not follow later
 * changes to the holder. Equality delegates to the wrapped CertHolder, which DialogHelper uses to
 * drop duplicates.
 */
using BradaTix.Views;
using System;
using System.Linq;
using System.Text;
using System.Windows;

namespace BradaTix.Models
{
    public class CertHolderModel
    {
        public CertHolder CertHolder { get; }

        public string FullName { get; set; }

        /// <summary>
        /// This depends only on whether an address object exists, not on its contents; the per-line
        /// properties check the individual texts.
        /// </summary>
        public Visibility AddressIsVisible
        {
            get
            {
                if (CertHolder?.Address == null)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }
        public string StreetWithNumber { get; set; }
        public Visibility StreetIsVisible
        {
            get
            {
                if (string.IsNullOrWhiteSpace(StreetWithNumber))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public string CityWithZipCode { get; set; }

        public Visibility CityIsVisible
        {
            get
            {
                if (string.IsNullOrWhiteSpace(CityWithZipCode))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// Country, birth number, birth date and other documents are read live from the holder
        /// rather than from composed strings.
        /// </summary>
        public Visibility CountryIsVisible
        {
            get
            {
                if (string.IsNullOrWhiteSpace(CertHolder?.Address?.Country))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }


        public Visibility BirthNumberIsVisible
        {
            get
            {
                if (string.IsNullOrWhiteSpace(CertHolder?.BirthNumber))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public Visibility BirthDateIsVisible
        {
            get
            {
                if (string.IsNullOrWhiteSpace(CertHolder?.BirthDate))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public string PrimaryDocument { get; set; }

        public Visibility PrimaryDocumentIsVisible
        {
            get
            {
                if (string.IsNullOrWhiteSpace(PrimaryDocument))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public string SecondaryDocument { get; set; }

        public Visibility SecondaryDocumentIsVisible
        {
            get
            {
                if (string.IsNullOrWhiteSpace(SecondaryDocument))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public Visibility OtherDocumentIsVisible
        {
            get
            {
                if (string.IsNullOrWhiteSpace(CertHolder?.DocumentOther))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// certHolder must not be null, since Init reads its Name and Surname directly.
        /// </summary>
        public CertHolderModel(CertHolder certHolder)
        {
            CertHolder = certHolder;
            Init();
        }

        private void Init()
        {
            // Name and Surname are always joined, and titles are added only when non-blank; for
            // example, Name A, Surname B, TitleBefore X and TitleAfter Y give "X A B, Y".
            FullName = this.CertHolder.Name + " " + this.CertHolder.Surname;

            if (!string.IsNullOrWhiteSpace(this.CertHolder.TitleBefore))
            {
                FullName = this.CertHolder.TitleBefore + " " + FullName;
            }
            if (!string.IsNullOrWhiteSpace(this.CertHolder?.TitleAfter))
            {
                FullName += ", " + this.CertHolder.TitleAfter;
            }

            // The street line exists only when Street is set, so a number alone is not shown;
            // Street S with number 5 gives "S 5".
            if (!string.IsNullOrWhiteSpace(this.CertHolder?.Address?.Street))
            {

                this.StreetWithNumber = this.CertHolder.Address.Street;

                if (!string.IsNullOrWhiteSpace(this.CertHolder?.Address?.StreetNumber))
                {
                    StreetWithNumber += " " + this.CertHolder.Address.StreetNumber;
                }
            }
            // The city line appears when either the city or the zip code is set, and a missing
            // city shows as a dash. Only zip 12345 gives "-, 12345", while city C with zip 12345
            // gives "C, 12345".
            if (!string.IsNullOrWhiteSpace(this.CertHolder?.Address?.City) ||
                !string.IsNullOrWhiteSpace(this.CertHolder?.Address?.ZipCode))
            {
                CityWithZipCode = !string.IsNullOrWhiteSpace(this.CertHolder?.Address?.City) ? this.CertHolder?.Address?.City : "-";

                if (!string.IsNullOrWhiteSpace(this.CertHolder?.Address?.ZipCode))
                {
                    CityWithZipCode += ", " + this.CertHolder.Address.ZipCode;
                }
            }

            if (this.CertHolder.Document != null)
            {
                PrimaryDocument = DocumentToString(this.CertHolder.Document);
            }
            if (this.CertHolder.Document2 != null)
            {
                SecondaryDocument = DocumentToString(this.CertHolder.Document2);
            }
        }

        /// <summary>
        /// Two models are equal when their CertHolder objects match field by field, so separate
        /// instances with identical data count as duplicates.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is CertHolderModel other))
            {
                return false;
            }
            return this.CertHolder.Equals(other?.CertHolder);
        }

        /// <summary>
        /// Builds the upper-cased Type, then Country with no separator, then a dash and Value if
        /// anything came before it. Type ab, Country XY and Value 123 give "ABXY-123", and Value
        /// alone gives "123". An all-blank document gives an empty string, which hides its row.
        /// Callers pass only non-null documents.
        /// </summary>
        private string DocumentToString(IPrimaryDocument document)
        {
            StringBuilder sb = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(document.Type))
            {
                sb.Append(document.Type.ToUpper());
            }
            if (!string.IsNullOrWhiteSpace(document.Country))
            {
                sb.Append(document.Country);
            }
            if (!string.IsNullOrWhiteSpace(document.Value))
            {
                if (sb.Length > 0)
                {
                    sb.Append("-");
                }
                sb.Append(document.Value);
            }

            return sb.ToString();
        }
    }
}

/*
 * Certificate holder record that Json.NET fills from JSON built out of the XML answer, and that
 * the selection dialog hands back to the COM host as ICertHolder. The interface-typed address and
 * documents arrive through the constructor. Equals compares every field, including the nested
 * address and both documents, so DialogHelper can drop identical holders before display.
 * TitleAfter is read from the JSON name TitleBehind.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace BradaTix
{
    [Guid("b9bc383e-8c2d-4f76-8c5e-139d3528d846")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CertHolder : ICertHolder
    {
        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Surname
        /// </summary>
        [JsonProperty("Surname")]
        public string Surname { get; set; }

        /// <summary>
        /// TitleBefore
        /// </summary>
        [JsonProperty("TitleBefore")]
        public string TitleBefore { get; set; }

        /// <summary>
        /// TitleBehind
        /// </summary>
        [JsonProperty("TitleBehind")]
        public string TitleAfter { get; set; }

        /// <summary>
        /// Address
        /// </summary>
        [JsonProperty("Address")]
        public IAddress Address { get; set; }

        /// <summary>
        /// BirthNumber
        /// </summary>
        [JsonProperty("BirthNumber")]
        public string BirthNumber { get; set; }

        /// <summary>
        /// Birth date
        /// </summary>
        [JsonProperty("BirthDate")]
        public string BirthDate { get; set; }

        /// <summary>
        /// Document
        /// </summary>
        [JsonProperty("Document")]
        public IPrimaryDocument Document { get; set; }

        /// <summary>
        /// Document2
        /// </summary>
        [JsonProperty("Document2")]
        public IPrimaryDocument Document2 { get; set; }

        /// <summary>
        /// Other documents
        /// </summary>
        [JsonProperty("DocumentOther")]
        public string DocumentOther { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="address"></param>
        /// <param name="document"></param>
        /// <param name="document2"></param>
        [JsonConstructor]
        public CertHolder(Address address, PrimaryDocument document, PrimaryDocument document2)
        {
            // Json.NET cannot create interface types itself, so the marked constructor takes the
            // concrete Address and PrimaryDocument. They are matched by parameter name to the
            // Address, Document and Document2 values, and any of them may be null when the value
            // is missing.
            Address = address;
            Document = document;
            Document2 = document2;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is CertHolder other))
            {
                return false;
            }
            if (other == null)
            {
                return false;
            }
            // Scalar fields use ordinal string comparison, so null and empty differ, and a change
            // in whitespace or casing makes two holders distinct.
            if (Name != other.Name)
                return false;

            if (Surname != other.Surname)
                return false;

            if (TitleBefore != other.TitleBefore)
                return false;

            if (TitleAfter != other.TitleAfter)
                return false;

            if (BirthNumber != other.BirthNumber)
                return false;

            if (BirthDate != other.BirthDate)
                return false;

            if (DocumentOther != other.DocumentOther)
                return false;

            // For nested objects, a null on this side requires a null on the other side. Otherwise
            // the nested Equals decides, and it also returns false when the other side is null or
            // a different IAddress implementation.
            if (Address != null)
            {
                if (!Address.Equals(other.Address))
                {
                    return false;
                }
            }
            else if (other.Address != null)
            {
                return false;
            }

            // Both documents follow the same null rule. Document2 is matched only against
            // Document2, so two holders with swapped documents count as different.
            if (Document != null)
            {
                if (!Document.Equals(other.Document))
                {
                    return false;
                }
            }
            else if (other.Document != null)
            {
                return false;
            }

            if (Document2 != null)
            {
                if (!Document2.Equals(other.Document2))
                {
                    return false;
                }
            }
            else if (other.Document2 != null)
            {
                return false;
            }

            return true;
        }
    }
}

/*
 * Address record exposed to COM through IAddress. Equals compares all five string fields, and
 * CertHolder.Equals relies on it to compare nested addresses when duplicate holders are detected.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace BradaTix
{
    [Guid("d0629535-bef7-4a2b-ba08-c26060daf0de")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class Address : IAddress
    {
        /// <summary>
        /// Street
        /// </summary>
        public string Street { get; set; }

        /// <summary>
        /// StreetNumber
        /// </summary>
        public string StreetNumber { get; set; }

        /// <summary>
        /// City
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// ZipCode
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// Country
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Equality is field by field with ordinal string comparison, so two nulls match but null
        /// and an empty string do not, and casing or surrounding spaces make addresses differ. An
        /// argument of any other type, including another IAddress implementation or null, is
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Address other))
            {
                return false;
            }
            if (other == null)
            {
                return false;
            }
            if (Street != other.Street)
                return false;
            if (StreetNumber != other.StreetNumber)
                return false;
            if (City != other.City)
                return false;
            if (ZipCode != other.ZipCode)
                return false;
            if (Country != other.Country)
                return false;
            return true;
        }
    }
}

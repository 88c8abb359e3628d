/*
 * Identity document record with a type, value and country, exposed to COM through IPrimaryDocument
 * and compared by value.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace BradaTix
{
    [Guid("9c8a333f-a068-4e1a-aa36-c250377398d2")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class PrimaryDocument : IPrimaryDocument
    {
        /// <summary>
        /// Type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Country
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// All three strings must match ordinally, so null and empty differ, and any argument that
        /// is not a PrimaryDocument, including null, is unequal. CertHolder.Equals uses this for
        /// both documents.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is PrimaryDocument other))
            {
                return false;
            }

            if (obj == null)
            {
                return false;
            }

            if (Type != other.Type)
                return false;

            if (Value != other.Value)
                return false;

            if (Country != other.Country)
                return false;

            return true;
        }
    }
}

/*
 * Maps DocumentType values to short string codes and back through one dictionary built once in the
 * static constructor, so both directions share the same five pairs.
 */
using TelviLix.Model;
using System.Collections.Generic;
using System.Linq;

namespace TelviLix.Utils
{
    public static class Converter
    {
        #region Private Static Variables
        private static readonly Dictionary<DocumentType, string> DocumentTypeDictionary;
        #endregion Private Static Variables

        #region Constructor
        static Converter()
        {
            DocumentTypeDictionary = new Dictionary<DocumentType, string>
            {
                {DocumentType.IdentityCard, "idc"},
                {DocumentType.Passport, "pas"},
                {DocumentType.PermanentResidencePermit, "prp"},
                {DocumentType.VisaSticker, "vs"},
                {DocumentType.BridgingVisaSticker, "brl"}
            };
        }
        #endregion Constructor

        #region Public Static Functions
        /// <summary>
        /// Return string presentation of DocumentType eg: "idc" for IdentityCard.
        /// </summary>
        public static string DocumentTypeToString(DocumentType documentType)
        {
            // The indexer throws KeyNotFoundException for any DocumentType without an entry.
            return DocumentTypeDictionary[documentType];
        }

        /// <summary>
        /// Return DocumentType from string eg: "idc" -> IdentityCard. 
        /// </summary>
        public static DocumentType StringToDocumentType(string documentType)
        {
            // Does a linear search on the values with an exact, case-sensitive match, so "vs"
            // gives VisaSticker; First throws InvalidOperationException when no code matches,
            // including for null.
            return DocumentTypeDictionary.First(x => x.Value == documentType).Key;
        }
        #endregion Public Static Functions
    }
}

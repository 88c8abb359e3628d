/*
 * XML-serialisable holder data used to search for certificates: name, birth data and one identity
 * document. XmlRoot names the root element UserData, and the public properties serialise as child
 * elements named after them.
 */
using System.Xml.Serialization;

namespace TelviLix.Services.Ca.Operations
{
    /// <summary>
    /// Datos del titular para la búsqueda de certificados.
    /// </summary>
    [XmlRoot("UserData")]
    public class CaUserData
    {
        public string Name { get; set; }

        public string Surname { get; set; }

        public string BirthDate { get; set; }

        public string BirthNumber { get; set; }

        public CaDocument Document { get; set; }
    }

    /// <summary>
    /// Documento de identidad del titular.
    /// </summary>
    public class CaDocument
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances when it
        /// deserialises.
        /// </summary>
        public CaDocument()
        {
        }

        /// <summary>
        /// Sets all three document properties in one step.
        /// </summary>
        public CaDocument(DocumentType type, string number, string name)
        {
            Type = type;
            Number = number;
            Name = name;
        }

        public DocumentType Type { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }
    }
}

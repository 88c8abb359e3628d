/*
 * Holds a card's reader name and card number, fixed at construction, plus a certificate collection
 * that can be set later, as GetCardsWithCertsAsync does after reading the card.
 */
using System.Security.Cryptography.X509Certificates;

namespace TelviLix.Model
{
    /// <summary>
    /// DTO for card information
    /// </summary>
    public sealed class SmartCardModel
    {
        public SmartCardModel(string reader, string cardNumber)
        {
            Reader = reader;
            CardNumber = cardNumber;
        }

        public SmartCardModel(string reader, string cardNumber, X509Certificate2Collection certificates)
            : this(reader, cardNumber)
        {
            Certificates = certificates;
        }

        public string Reader { get; }
        public string CardNumber { get; }

        public X509Certificate2Collection Certificates { get; set; }
    }
}

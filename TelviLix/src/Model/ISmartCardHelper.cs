/*
 * Describes async smart card access that lists readers, reads the card in a reader and returns its
 * certificates. It can also search one card or every card for a given certificate.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace TelviLix.Model
{
    public interface ISmartCardHelper
    {
        Task<bool> FindCertificateOnCardAsync(X509Certificate2 cert, SmartCardModel card);
        /// <summary>
        /// Returns a tuple with the found flag and the card that matched.
        /// </summary>
        Task<(bool found, SmartCardModel card)> FindCertificateOnAnyCardAsync(X509Certificate2 authcert);
        Task<List<SmartCardModel>> GetCardsWithCertsAsync();
        Task<SmartCardModel> GetCardInReaderAsync(string reader);
        Task<X509Certificate2Collection> GetCertificatesOnCardAsync(SmartCardModel card);
        Task<List<SmartCardModel>> GetCardsAsync(string[] readers);
        /// <summary>
        /// This is the only synchronous member and returns the reader names as an array.
        /// </summary>
        string[] GetReaders();
    }
}

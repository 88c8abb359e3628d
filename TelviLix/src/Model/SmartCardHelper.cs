/*
 * Finds smart card readers, the card number in each reader and the certificates stored on cards,
 * and checks whether a given certificate sits on a card. Readers are listed through WinSCard,
 * which opens a context for each listing and releases it afterwards, while card and certificate
 * reads go through the injected ISCardCrypto. That crypto object is shared state: each call that
 * reads a card either sets its ReaderName first or relies on its caller having done so, so it acts
 * on whichever reader was set last. Higher-level calls chain GetReaders, GetCardInReaderAsync and
 * the certificate lookups, and differ in whether failures are rethrown, logged and skipped, or
 * turned into a null or false result.
 */
using log4net;
using Newtonsoft.Json;
using TelviLix.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using DalneVo;
using DalneVo.WinSmartCard;

namespace TelviLix.Model
{
    public class SmartCardHelper: ISmartCardHelper
    {
        private readonly ISCardCrypto _sCardCrypto;
        private readonly WinSCard _winSCard = new WinSCard();
        private readonly ILog _log = LogManager.GetLogger(typeof(SmartCardHelper));
        public SmartCardHelper(ISCardCrypto sCardCrypto)
        {
            // A missing crypto dependency fails at construction instead of at the first card call.
            _sCardCrypto = sCardCrypto ?? throw new ArgumentNullException(nameof(sCardCrypto));
        }
        
       
        public string[] GetReaders()
        {
            _log.Info("GetReaders()");
            try
            {
                _log.Info("Establishing WinSCard Context");
                // The context is opened for this listing only and released before returning, both
                // on success and on failure.
                _winSCard.EstablishContext();
                _log.Info("WinSCard Context Established");
                _log.Info("WinSCard listing readers");
                var readers = _winSCard.ListReaders();
                _log.Info($"Found '{readers.Length}' reader(s)");

                if (_log.IsDebugEnabled)
                    foreach (var reader in readers)
                        _log.Debug("Found reader: '" + reader + "'");

                _log.Info("Releasing WinSCard Context");
                _winSCard.ReleaseContext();
                _log.Info("WinSCard Context Released");
                _log.Info("GetReaders() - Ok");
                return readers;
            }
            catch (Exception ex)
            {
                _log.Error("GetReaders() - FAILED: "+ex.Message);
                // Release is also attempted in the failure path, with its own errors ignored,
                // before the original exception is rethrown.
                try { _winSCard.ReleaseContext(); } catch { }
                throw;
            }
        }


        public async Task<SmartCardModel> GetCardInReaderAsync(string reader)
        {
            _log.Info("GetCardInReaderAsync(string)");
            _log.Debug("Reader is '"+reader+"'");
            try
            {
                // Setting ReaderName before the read points the shared crypto object at this
                // reader.
                _sCardCrypto.ReaderName = reader;
                _log.Info("Getting card number from reader");
                var cardnumber = await _sCardCrypto.GetCardNumberAsync();

                // A null card number means no card; this returns null here, as does any exception
                // in the catch below, so callers get null in both cases.
                if (cardnumber == null)
                {
                    _log.Error("No card was found in reader");
                    return null;
                }

                _log.Info("Card number obtained");
                _log.Debug("Card number '"+cardnumber+"'");
                var card = new SmartCardModel(reader, cardnumber);

                _log.Info("GetCardInReaderAsync(string) - Ok");
                return card;
            }
            catch (Exception ex)
            {
                _log.Error("GetCardInReaderAsync(string) - FAILED: "+ex.Message,ex);
                _log.Error(JsonConvert.SerializeObject(ex));
                _log.Error("Reader is probably empty");
                return null;
            }
        }

        /// <summary>
        /// Method that returns true if certificate is present on a given card
        /// </summary>
        public async Task<bool> FindCertificateOnCardAsync(X509Certificate2 cert, SmartCardModel card)
        {
            _log.Info("FindCertificateOnCard(X509Certificate2,SmartCardModel)");
            // These checks run before the try, so null arguments throw ArgumentNullException
            // without the failure logging below.
            if (cert == null) throw new ArgumentNullException(nameof(cert));
            if (card == null) throw new ArgumentNullException(nameof(card));

            try
            {
                _log.Info("Reader: '"+card.Reader+"', Card: '"+card.CardNumber+"'");
                _sCardCrypto.ReaderName = card.Reader;
                // A null container result becomes an empty list, so a card without containers
                // reports no certificates instead of throwing.
                var certs = GetCerts((await GetCertsFromCardASync())?.ToList() ?? new List<IList<X509Certificate2>>());
                
                if (certs.Count == 0)
                {
                    _log.Error("Card has no certificates");
                    return false;
                }

                _log.Info($"Card has {certs.Count} certificates");

                foreach (var x509Certificate2 in certs)
                {
                    // Certificates are matched by thumbprint, and the first match returns true.
                    if (x509Certificate2.Thumbprint == cert.Thumbprint)
                    {
                        _log.Info("Certificate found on card '"+card.CardNumber+"'");
                        return true;
                    }
                }

                _log.Info("Certificate was NOT found on card '"+card.CardNumber+"'");
                return false;
            }
            catch (Exception ex)
            {
                _log.Error("FindCertificateOnCard(X509Certificate2,SmartCardModel) - FAILED");
                _log.Error(ex.Message);
                _log.Error(ex.StackTrace);
                // Unlike the card lookup, failures here are rethrown after logging.
                throw;
            }
        }

        public async Task<(bool found, SmartCardModel card)> FindCertificateOnAnyCardAsync(X509Certificate2 authcert)
        {
            _log.Info("FindCertificateOnAnyCardAsync(X509Certificate2)"); // for auth cert
            try
            {
                _log.Info("Getting all readers");
                // Any failure in listing readers or searching cards, including a rethrow from
                // FindCertificateOnCardAsync, ends in the catch below and returns (false, null).
                var readers = GetReaders();
                _log.Info("Getting all cards");
                var cards = await GetCardsAsync(readers);
                
                if (cards.Count == 0)
                {
                    _log.Error("No cards found");
                    return (false, null);
                }
                _log.Info($"Got '{cards.Count}' card(s)");
                _log.Info("Searching card(s) for AuthCert");
                // Cards are searched in reader order, and the first card holding the certificate
                // is returned.
                var cardfound = await FindCertOnCardsAsync(cards, authcert);

                _log.Info($"Cert found: '{cardfound.found}'");
                _log.Info("FindCertificateOnAnyCardAsync(X509Certificate2) - Ok");
                return cardfound;
            }
            catch (Exception ex)
            {
                _log.Error("FindCertificateOnAnyCardAsync(X509Certificate2) - FAILED: "+ex.Message);
                return (false, null);
            }
        }

        public async Task<X509Certificate2Collection> GetCertificatesOnCardAsync(SmartCardModel card)
        {
            _log.Info("GetCertificatesOnCard(SmartCardModel card)");
            // There is no null check, so card must not be null; a null result from the crypto
            // object becomes an empty collection.
            _sCardCrypto.ReaderName = card.Reader;
            var certs = await _sCardCrypto.GetCertificatesAsync();
            _log.Info("GetCertificatesOnCard(SmartCardModel card) - OK");
            return certs ?? (new X509Certificate2Collection());
        }


        public async Task<List<SmartCardModel>> GetCardsWithCertsAsync()
        {
            _log.Info("GetCardsWithCertsAsync()");
            // Reader listing sits outside the per-reader try, so a failure there propagates to the
            // caller.
            var readers = GetReaders();
            var cards = new List<SmartCardModel>();
            _log.Info("Getting cards and certs");
            foreach (var reader in readers)
            {
                try
                {
                    var card = await GetCardInReaderAsync(reader);
                    if (card == null) continue;
                
                    var certs = await GetCertificatesOnCardAsync(card);
                    // Cards with no number or no certificates are left out, and an error on one
                    // reader is logged and skipped, so the list holds only cards that have
                    // certificates.
                    if (certs.Count == 0) continue;
                
                    card.Certificates = certs;
                    cards.Add(card);
                }
                catch (Exception ex)
                {
                    _log.Error("Some error occured while getting cards with certs, ignoring it and continuing with next card: "+ex.Message);
                }
            }
            _log.Info("GetCardsWithCertsAsync() - OK");
            return cards;
        }
        /// <summary>
        /// Reads the readers one after another and keeps only those where GetCardInReaderAsync
        /// found a card; an empty array gives an empty list.
        /// </summary>
        public async Task<List<SmartCardModel>> GetCardsAsync(string[] readers)
        {
            var cards = new List<SmartCardModel>();
            _log.Info("Getting cards in readers");
            foreach (var reader in readers)
            {
                var crd = await GetCardInReaderAsync(reader);
                if (crd!=null)
                    cards.Add(crd);
            }

            return cards;
        }
        /// <summary>
        /// Flattens the per-container lists into one list, skipping null lists; a container that
        /// returns an empty list adds nothing.
        /// </summary>
        private static List<X509Certificate2> GetCerts(List<IList<X509Certificate2>> res)
        {
            var certs = new List<X509Certificate2>();
            foreach (var list in res)
            {
                if (list != null)
                {
                    foreach (var cert in list)
                    {
                        certs.Add(cert);
                    }
                }
            }

            return certs;
        }
        /// <summary>
        /// Requests certificates for all containers at once and awaits them together, giving one
        /// list per container in container order, or null when the card reports no containers. If
        /// any request fails, the awaited WhenAll throws.
        /// </summary>
        private async Task<IList<X509Certificate2>[]> GetCertsFromCardASync()
        {
            _log.Info("GetCertsFromCard()");
            _log.Info("Getting containers from card async");
            var containers = await _sCardCrypto.GetKeyContainersAsync();
            if (containers == null)
            {
                _log.Error("Card has no containers");
                return null;
            }
            _log.Info($"'{containers.Count}' container(s) found");
            var tasks = new List<Task<IList<X509Certificate2>>>();
            foreach (var container in containers)
            {
                tasks.Add(_sCardCrypto.GetKeyContainersCertificatesAsync(container));
            }
            return await Task.WhenAll(tasks);
        }
        /// <summary>
        /// Checks cards one at a time and stops at the first match; an exception from checking a
        /// card ends the search and propagates.
        /// </summary>
        private async Task<(bool found, SmartCardModel card)> FindCertOnCardsAsync(
            List<SmartCardModel> cards,
            X509Certificate2 authCert)
        {
            foreach (var card in cards)
            {
                if (await FindCertificateOnCardAsync(authCert, card))
                {
                    return (true, card);
                }
            }
            return (false, null);
        }
    }
}

/*
 * Chooses the smart card crypto implementation from whichever supported provider is detected.
 * SecureStoreCsp is checked before Minidriver, so it wins when both are available.
 */
using DalneVo.Exceptions;
using DalneVo.Minidriver;
using DalneVo.SecureStoreCsp;


namespace DalneVo
{
    public class ISCardCryptoFactory
    {



        public static ISCardCrypto GetInstance(ProviderType? providerType, string readerName = null)
        {
            ISCardCrypto iSCardCrypto = null;

            if (SecureStoreCrypto.IsSecureStoreCsp())
            {
                // providerType is required only on the SecureStoreCsp path. The Minidriver path
                // never reads it, so null is accepted there.
                if (!providerType.HasValue)
                    throw new System.ArgumentNullException("providerType", "Founded provider is SecureStoreCsp... providerType is required");

                iSCardCrypto = new SecureStoreCrypto(providerType.Value, readerName);
            }
            else if ( MinidriverCrypto.IsMinidriver() )
            {
                iSCardCrypto = new MinidriverCrypto(readerName);
            }
            else
                throw new NoProviderFoundException("No supported provider found when creating instance of ISCardCrypto");

            return iSCardCrypto;

        }


    }
}

/*
 * Holds payment proof details as settable properties with no logic. Prices, currency and VAT
 * figures are strings, the proof itself is a byte array, and the empty constructor leaves every
 * value null.
 */
namespace WelviTia.Models
{
    public class ProofOfPayment
    {
        public ProofOfPayment()
        {

        }

        public string PriceCurrency { get; set; }
        public string PriceSign { get; set; }
        public string PriceWithOrWithoutVat { get; set; }
        public string PriceWithoutVat { get; set; }
        public string PriceWithVat { get; set; }
        public string VatCountry { get; set; }
        public string VatValue { get; set; }
        public string ProofType { get; set; }
        public byte[] ProofValue { get; set; }
        public string Vs { get; set; }
    }
}

namespace WelviTia.Models
{
    /// <summary>
    /// Billing data of a pay parent, as the DORRAVIA server sends it with the consignment stock.
    /// </summary>
    public class PayParentBillingData
    {
        public string FirmName { get; set; }
        public string FirmNameComplement { get; set; }
        public string Ic { get; set; }
        public string Dic { get; set; }
        public string IcDph { get; set; }
        public string AddressStreet { get; set; }
        public string AddressStreetNumber { get; set; }
        public string AddressCity { get; set; }
        public string AddressCountry { get; set; }
        public string AddressZipCode { get; set; }
    }
}

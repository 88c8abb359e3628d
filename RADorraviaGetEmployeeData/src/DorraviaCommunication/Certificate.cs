/*
 * Plain property bag with no logic; the properties default to null or false.
 */
namespace RADorraviaGetEmployeeData.DorraviaCommunication
{
    public class Certificate
    {
        public string BillingType { get; set; }
        public bool IsOnCard { get; set; }
        public string Description { get; set; }
    }
}

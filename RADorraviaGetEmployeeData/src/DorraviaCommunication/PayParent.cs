/*
 * Plain data holder for one pay parent's id and name.
 */
namespace RADorraviaGetEmployeeData.DorraviaCommunication
{
    public class PayParent
    {
        public PayParent()
        {
        }

        public string Id { get; set; }

        public string Name { get; set; }
    }
}

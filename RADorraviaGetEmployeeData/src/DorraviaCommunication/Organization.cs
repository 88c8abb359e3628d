/*
 * One organization entry of an employee; MainWinVM.Finish copies all five values of the selected
 * entry into EmployeeData.
 */
namespace RADorraviaGetEmployeeData.DorraviaCommunication
{
    public class Organization
    {
        public string Name { get; set; }
        public string Unit { get; set; }
        public string Identifier { get; set; }
        public string Title { get; set; }
        public string EmployeeId { get; set; }
    }
}

/*
 * Reduces an Employee to the four values shown in a grid row. Id is kept so that
 * SelectEmployeeVM.Continue can find the full Employee again.
 */
using RADorraviaGetEmployeeData.DorraviaCommunication;

namespace RADorraviaGetEmployeeData.Models
{
    /// <summary>
    /// Row of the employees grid
    /// </summary>
    public class EmployeeModel
    {
        public EmployeeModel(Employee employee)
        {
            Id = employee.Id;
            Name = employee.Name;
            Surname = employee.Surname;
            Email = employee.Email;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Email { get; set; }
    }
}

/*
 * Three stages numbered 1 to 3: choose pay parent, choose employee, finish.
 */
namespace RADorraviaGetEmployeeData.ViewModels
{
    public enum Steps
    {
        ChoosePayParent = 1,
        ChooseEmployee = 2,
        Finish = 3
    }
}

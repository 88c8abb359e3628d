/*
 * Flattens the wizard's final choice into one record that is handed back through the main window.
 * It holds the pay parent id, the employee's own fields, the selected organization's fields, and
 * the selected certificate's billing type and on-card flag. MainWinVM.Finish fills every property
 * in a single object initializer. The class is COM-visible with ClassInterfaceType.None, so COM
 * callers see it only through IEmployeeData.
 */
using System.Runtime.InteropServices;

namespace RADorraviaGetEmployeeData
{
    /// <summary>
    /// Data of chosen employee entry
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class EmployeeData : IEmployeeData
    {
        public string PayParentId { get; set; }
        public string EmployeeId { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string TitleBefore { get; set; }
        public string TitleAfter { get; set; }
        public string Email { get; set; }
        public EkuElementsPosibilities SanUpn { get; set; }
        public EkuElementsPosibilities EkuClientAuth { get; set; }
        public EkuElementsPosibilities EkuEmailProtection { get; set; }
        public EkuElementsPosibilities EkuMsDocumentSigning { get; set; }
        public EkuElementsPosibilities EkuMsSmartCardLogon { get; set; }
        public string SanIkMpsv { get; set; }
        public string OrganizationName { get; set; }
        public string OrganizationUnit { get; set; }
        public string OrganizationIdentifier { get; set; }
        public string OrganizationTitle { get; set; }
        public string OrganizationEmployeeId { get; set; }
        public string CertificateBillingType { get; set; }
        public bool IsOnCard { get; set; }
    }
}

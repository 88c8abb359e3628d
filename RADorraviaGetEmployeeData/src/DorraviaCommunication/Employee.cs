/*
 * Carries one employee of a pay parent as parsed from the service response: identity, name and
 * titles, e-mail, the San and Eku values, and the lists of organizations and certificates.
 * SelectEmployeeVM keeps these records whole, and MainWinVM.Finish copies fields from the selected
 * one.
 */
using System.Collections.Generic;

namespace RADorraviaGetEmployeeData.DorraviaCommunication
{
    public class Employee
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string TitleBefore { get; set; }
        public string TitleAfter { get; set; }
        public string Email { get; set; }
        public EkuElementsPosibilities SanUpn { get; set; }
        public string SanIkMpsv { get; set; }
        public EkuElementsPosibilities EkuClientAuth { get; set; }
        public EkuElementsPosibilities EkuEmailProtection { get; set; }
        public EkuElementsPosibilities EkuMsDocumentSigning { get; set; }
        public EkuElementsPosibilities EkuMsSmartCardLogon { get; set; }
        public List<Organization> Organizations { get; set; }
        public List<Certificate> Certificates { get; set; }
    }
}

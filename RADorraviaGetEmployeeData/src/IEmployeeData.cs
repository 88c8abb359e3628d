using System.Runtime.InteropServices;

namespace RADorraviaGetEmployeeData
{
    /// <summary>
    /// Data of chosen employee entry
    /// </summary>
    [Guid("0809683C-E2E8-4ED3-B901-04768668366B")]
    [ComVisible(true)]
    public interface IEmployeeData
    {
        /// <summary>
        /// Pay parent id
        /// </summary>
        string PayParentId { get; set; }
        /// <summary>
        /// Employee id
        /// </summary>
        string EmployeeId { get; set; }

        /// <summary>
        /// Employee name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Employee surname
        /// </summary>
        string Surname { get; set; }

        /// <summary>
        /// Title written before name
        /// </summary>
        string TitleBefore { get; set; }

        /// <summary>
        /// Title written after name
        /// </summary>
        string TitleAfter { get; set; }

        /// <summary>
        /// E-mail
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// Ekus rules
        /// </summary>
        EkuElementsPosibilities SanUpn { get; set; }

        /// <summary>
        /// Ekus rules
        /// </summary>
        EkuElementsPosibilities EkuClientAuth { get; set; }

        /// <summary>
        /// Ekus rules
        /// </summary>
        EkuElementsPosibilities EkuEmailProtection { get; set; }

        /// <summary>
        /// Ekus rules
        /// </summary>
        EkuElementsPosibilities EkuMsDocumentSigning { get; set; }

        /// <summary>
        /// Eku rules
        /// </summary>
        EkuElementsPosibilities EkuMsSmartCardLogon { get; set; }

        /// <summary>
        /// SAN IkMPSV Identifikator OID 1.3.6.1.4.1.27290.1.1 OI
        /// </summary>
        string SanIkMpsv { get; set; }

        /// <summary>
        /// Organization name,  OID 2.5.4.10 O
        /// </summary>
        string OrganizationName { get; set; }

        /// <summary>
        /// Organisation Unit, OID 2.5.4.11 OU
        /// </summary>
        string OrganizationUnit { get; set; }

        /// <summary>
        /// Organisation Identifier, OID 2.5.4.97 2.5.4.97 NTRCZ,ICAS
        /// </summary>
        string OrganizationIdentifier { get; set; }

        /// <summary>
        /// Organization title
        /// </summary>
        string OrganizationTitle { get; set; }

        /// <summary>
        /// Organization employee id
        /// </summary>
        string OrganizationEmployeeId { get; set; }

        /// <summary>
        /// Name of the certificate's billing type
        /// </summary>
        string CertificateBillingType { get; set; }

        /// <summary>
        /// State if the certificate needs to be issued on card
        /// </summary>
        bool IsOnCard { get; set; }
    }
}

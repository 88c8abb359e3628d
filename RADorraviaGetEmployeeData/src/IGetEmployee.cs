using System;
using System.Runtime.InteropServices;
using System.Windows;
using RADorraviaGetEmployeeData.ViewModels;

namespace RADorraviaGetEmployeeData
{
    /// <summary>
    /// Interafce for the GetEmployeeData com object, so the class can be registered to com
    /// </summary>
    [Guid("8215A901-E919-4A2E-A704-3D578E13EF2A")]
    [ComVisible(true)]
    public interface IGetEmployee
    {
        /// <summary>
        /// Holds the chosen user's data
        /// </summary>
        EmployeeData SelectedEmployeeData { get; set; }

        /// <summary>
        /// Initializes the class so it can then communicate with dorravia server
        /// </summary>
        /// <param name="dorraviaUrl">Url to dorraviaServer</param>
        /// <param name="clientInfo">Name of the calling application</param>
        /// <param name="raCode">RA Client code within dorravia which shall serve the request</param>
        /// <param name="language">Language</param>
        void Init(string dorraviaUrl, string clientInfo, string raCode, string language, string certPem, string logFileName, int enableDebugLogging);

        /// <summary>
        /// Triggers the logic of choosing right payparent and employee entries and creates class for entries chosen by user
        /// </summary>
        /// <param name="parentWindowHandle">Handle of the window which shall become parent of all windows created by the method</param>
        void GetEmployeData(IntPtr parentWindowHandle);

        /// <summary>
        /// If there is plan to enrol certificate on smart card, not all employee can be chosen - only one with employeeData that allow enrolment (it is usually restricted)
        /// </summary>
        void SetDisplayOnlyOnCardCertTypes(bool value);

        /// <summary>
        /// determines which certificate request types should be presented to the user
        /// </summary>
        /// <param name="reqTypes">List of comma - se parated values, defining the certificate request types, that should be displayed to the user</param>
        void SetAllowedReqTypes(string reqTypes);
    }
}

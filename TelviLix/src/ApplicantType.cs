/*
 * Names the kinds of applicant, employee, physical person or either, for COM clients.
 */
using System;
using System.Runtime.InteropServices;

namespace TelviLix
{
    [Guid("e3d74313-f5c9-4c82-a97d-8f6f7582bc18")]
    [ComVisible(true)]
    public enum ApplicantType
    {
        Employee,
        PhysicalPerson,
        EmployeeOrPerson,
    }
}

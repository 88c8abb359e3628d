using System.Runtime.InteropServices;

namespace RADorraviaGetEmployeeData
{
    /// <summary>
    /// Types of how to propose specific ekus to users
    /// </summary>
    [Guid("8895232C-AB3B-4FEA-BA26-96835793D679")]
    [ComVisible(true)]
    public enum EkuElementsPosibilities
    {
        /// <summary>
        /// User can decide whether to fulfil this value
        /// </summary>
        UserSpecify = 0,

        /// <summary>
        /// Fullfilling Eku value is forbidden
        /// </summary>
        Forbidden = 1,

        /// <summary>
        /// Fullfilling Eku value is required
        /// </summary>
        Required = 2
    }
}

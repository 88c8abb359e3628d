using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace BradaTix
{
    /// <summary>
    /// Application language
    /// </summary>
    [Guid("f7e2cf23-a53e-409b-9360-af6dd885f830")]
    [ComVisible(true)]
    public enum AppLanguage
    {
        /// <summary>
        /// CZ
        /// </summary>
        CZ,

        /// <summary>
        /// EN
        /// </summary>
        EN
    }




}

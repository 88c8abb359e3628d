using System;
using System.Runtime.InteropServices;

namespace CaltaNor
{
    /// <summary>
    /// Zoznam jazykov podporovaných CaltaNor pre texty informačných správ.
    /// </summary>
    [Guid("24f6fce5-a0a8-4229-8c14-851a9fddc338")]
    [ComVisible(true)]
    public enum Lang
    {
        Czech = 0,
        Slovak = 1,
        English = 2
    }
}

/*
 * Lists the service profiles offered to COM callers. Each profile carries a display name through
 * its Display attribute, and the display text can differ from the member name.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel.DataAnnotations;

namespace TelviLix
{
    [Guid("fa575c83-cc46-4377-8af7-64bb83d07653")]
    [ComVisible(true)]
    public enum ServiceProviders
    {
        [Display(Name = "ČSOB")]
        Csob,
        [Display(Name = "OBELISK Signing Portal Sefira")]
        Obelisk,
        [Display(Name = "T-Mobile")]
        TalvoZo,
        [Display(Name = "Zřízení účtu pro RemoteSign Windows")]
        Desktop,
        [Display(Name = "Obecný profil RemoteSign")]
        General,
    }
}

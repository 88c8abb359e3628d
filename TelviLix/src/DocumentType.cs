/*
 * Lists the identity documents a person can present, exposed through COM. Each member carries a
 * Czech display name that can be read through its Display attribute.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel.DataAnnotations;

namespace TelviLix
{
    [Guid("AE6B7C7A-2EAE-4C56-8088-2C7BF369402A")]
    [ComVisible(true)]
    public enum DocumentType
    {
        /// <summary>
        /// Members have no explicit values, so reordering them changes the numbers that COM callers
        /// see.
        /// </summary>
        [Display(Name = "Občanský průkaz")]
        IdentityCard,
        [Display(Name = "Cestovní pas")]
        Passport,
        [Display(Name = "Povolení k trvalému pobytu")]
        PermanentResidencePermit,
        [Display(Name = "Vízový štítek")]
        VisaSticker,
        [Display(Name = "Překlenovací vízový štítek")]
        BridgingVisaSticker,
    }
}

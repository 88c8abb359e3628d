/*
 * Czech texts for the certificate holder selection window; DialogHelper hands an instance to the
 * view when the requested language is CZ.
 */
namespace BradaTix.Models
{
    public class CzResources : IResources
    {
        /// <summary>
        /// Each property returns a constant string, so an instance holds no state.
        /// </summary>
        public string BtnCancel => "Zrušit";

        public string BtnOk => "Použít";

        public string Description => "Vyberte nejúplnější osobní údaje držitele certifikátu.";

        public string Warning => "Osobní údaje žadatele důkladně ověřte podle předložených dokladů.";

        public string BirthNumber => "Rodné číslo";

        public string BirthDate => "Datum narození";

        public string PrimaryDoc => "Primární doklad";

        public string SecondaryDoc => "Sekundární doklad";

        public string OtherDoc => "Ostatní doklady";

        public string StreetAndNumber => "Ulice a ČP";

        public string City => "Město";

        public string Country => " Stát";

    }
}

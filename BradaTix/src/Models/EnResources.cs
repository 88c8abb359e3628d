/*
 * English texts implementing the same IResources members as CzResources; DialogHelper uses this
 * class for EN and for every language value other than CZ.
 */
namespace BradaTix.Models
{
    public class EnResources : IResources
    {
        /// <summary>
        /// Expression-bodied properties return constant strings, so the instance holds no state.
        /// </summary>
        public string BtnCancel => "Cancel";

        public string BtnOk => "Select";

        public string Description => "Select the most complete personal data of the certificate holder.";

        public string Warning => "Thoroughly verify the applicant's personal data according to the submitted documents.";

        public string BirthNumber => "Personal id number";

        public string BirthDate => "Birth date";

        public string PrimaryDoc => "Primary document";

        public string SecondaryDoc => "Secondary document";

        public string OtherDoc => "Other documents";

        public string StreetAndNumber => "Street and number";

        public string City => "City";

        public string Country => "Country";

    }
}

using System.Linq;

namespace BradaTix.Models
{
    /// <summary>
    /// Interface, which gets the localized values from outside of the assembly
    /// </summary>
    public interface IResources
    {
        //Buttons
        string BtnCancel { get; }
        string BtnOk { get; }
        //Property names
        string Description { get; }
        string Warning { get; }
        string BirthNumber { get; }
        string BirthDate { get; }
        string PrimaryDoc { get; }
        string SecondaryDoc { get; }
        string OtherDoc { get; }
        string StreetAndNumber { get; }
        string City { get; }
        string Country { get; }
    }
}

/*
 * Plain settable pair of a check flag and an item name for IMultiSelectComboboxSourceModel.
 */
namespace ValleTra.CustomControls
{
    public class BasicMultiSelectComboBoxSourceModel : IMultiSelectComboboxSourceModel
    {
        public bool IsChecked { get; set; }
        public string ItemName { get; set; }
    }
}

namespace ValleTra.CustomControls
{
    /// <summary>An item of <see cref="MultiSelectComboBox"/>: its shown name and whether it is ticked.</summary>
    public interface IMultiSelectComboboxSourceModel
    {
        bool IsChecked { get; set; }
        string ItemName { get; }
    }
}

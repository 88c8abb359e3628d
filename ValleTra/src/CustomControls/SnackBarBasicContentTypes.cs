namespace ValleTra.CustomControls;

/// <summary>Which button <see cref="SnackBarBasicContent"/> shows beside its text.</summary>
public enum SnackBarBasicContentTypes
{
    OnlyText,
    TextAndAction,
    TextAndClose
}

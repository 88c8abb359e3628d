/*
 * Defines string key constants, grouped by a prefix naming the dialog, processing step or view
 * they belong to. Each is set with nameof, so its value is exactly its own identifier; for
 * example, WindowTitle holds "WindowTitle".
 */
namespace CsvParser.Resources.Texts
{
    public static class StrKeys
    {
        /// <summary>
        /// Because each value comes from nameof, renaming a constant also changes the string it
        /// carries. Anything that matches on the old text must change with it, since the
        /// identifier's exact spelling is the key.
        /// </summary>
        public const string OpenFileDialog_Filter = nameof(OpenFileDialog_Filter);
        public const string OpenFileDialog_Title = nameof(OpenFileDialog_Title);

        public const string ProcessFile_LineLenghtIsInvalid = nameof(ProcessFile_LineLenghtIsInvalid);

        public const string SelectApplicantView_CloseButtonText = nameof(SelectApplicantView_CloseButtonText);
        public const string SelectApplicantView_DatagriBirthDateOrPIdHeaderText = nameof (SelectApplicantView_DatagriBirthDateOrPIdHeaderText);
        public const string SelectApplicantView_DatagridCityHeaderText = nameof (SelectApplicantView_DatagridCityHeaderText);
        public const string SelectApplicantView_DatagridDescriptiveNumberHeaderText = nameof(SelectApplicantView_DatagridDescriptiveNumberHeaderText);
        public const string SelectApplicantView_DatagridFirstNameHeaderText = nameof(SelectApplicantView_DatagridFirstNameHeaderText);
        public const string SelectApplicantView_DatagridIdHeaderText = nameof(SelectApplicantView_DatagridIdHeaderText);
        public const string SelectApplicantView_DatagridLastNameHeaderText = nameof(SelectApplicantView_DatagridLastNameHeaderText);
        public const string SelectApplicantView_DatagridStreetHeaderText = nameof(SelectApplicantView_DatagridStreetHeaderText);
        public const string SelectApplicantView_FilterByLabelText = nameof(SelectApplicantView_FilterByLabelText);
        public const string SelectApplicantView_InputFileLabelText = nameof(SelectApplicantView_InputFileLabelText);
        public const string SelectApplicantView_SelectFileButtonText = nameof(SelectApplicantView_SelectFileButtonText);
        public const string SelectApplicantView_UseSelectedApplicantButtonText = nameof(SelectApplicantView_UseSelectedApplicantButtonText);

        public const string WindowTitle = nameof(WindowTitle);
    }
}

/*
 * Drives the applicant window: the user picks a semicolon-separated file, each data line is parsed
 * into an applicant model, and the rows are shown and filtered until one is chosen. Parsed rows go
 * into two collections holding the same instances: a complete one, and the bound one that
 * filtering rebuilds whenever SearchText changes. Writing the chosen row to
 * SettingsModel.OutputFile needs a selected row and ends by closing the window with exit code 0.
 * Close records the code in SettingsModel before closing, so the view's Closing handler can hand
 * it to the process.
 */
using CsvParser.Models;
using Texts = CsvParser.Resources.Texts.Resources;
using CsvParser.Utils;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Input;

namespace CsvParser.ViewModels
{
    internal class SelectApplicantViewModel: BaseViewModel
    {
        private log4net.ILog _log = LogManager.GetLogger(typeof(SelectApplicantViewModel));
        private Window? _mainWindow;

        #region CollectionProperties
        /// <summary>
        /// Every row parsed from the current file, never filtered; FilterByText reads from it to
        /// rebuild ApplicantDataCollection.
        /// </summary>
        private ObservableCollection<ApplicantDataModel> _applicantDataCollectionOriginal = new ObservableCollection<ApplicantDataModel>();

        private ObservableCollection<ApplicantDataModel> _applicantDataCollection = new ObservableCollection<ApplicantDataModel>();
        public ObservableCollection<ApplicantDataModel> ApplicantDataCollection
        {
            get { return _applicantDataCollection; }
            set
            {
                _applicantDataCollection = value;
                OnPropertyChanged(nameof(ApplicantDataCollection));
            }
        }

        #endregion // CollectionProperties

        #region Single_Properties

        private string? _selectedFile;
        public string? SelectedFile
        {
            get { return _selectedFile; }
            set
            {
                _selectedFile = value;
                OnPropertyChanged(nameof(SelectedFile));
            }
        }

        private ApplicantDataModel? _selectedData;
        public ApplicantDataModel? SelectedData
        {
            get { return _selectedData; }
            set
            {
                _selectedData = value;
                OnPropertyChanged(nameof(SelectedData));
            }
        }

        private string? _searchText;

        /// <summary>
        /// Every assignment immediately rebuilds ApplicantDataCollection from the full list.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set 
            { 
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                FilterByText();
            }
        }

        /// <summary>
        /// Labels shown through InputFileFormat; only the first data line decides which one is set.
        /// </summary>
        private const string FORMAT_V1 = "(v1)";
        private const string FORMAT_V2 = "(v2)";
        private string? _inputFileFormat;

        public string? InputFileFormat
        {
            get { return _inputFileFormat; }
            set
            {
                _inputFileFormat = value;
                OnPropertyChanged(nameof(InputFileFormat));
            }
        }
        #endregion // Single_Properties

        #region CommandProperties
        public ICommand SelectFileCommand { get; set; }
        public ICommand WriteSelectedDataToFileCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        #endregion // CommandProperties

        /// <summary>
        /// The window is kept so Close can shut it; the write command runs only while
        /// CanExecute_WriteToFile returns true.
        /// </summary>
        public SelectApplicantViewModel(Window mainWindow)
        {
            SelectFileCommand = new GenericCommand(SelectInputFile);
            WriteSelectedDataToFileCommand = new GenericCommand(WriteSelectedApplicantDataToOutputFile, CanExecute_WriteToFile);
            CloseCommand = new GenericCommand(Close);

            _mainWindow = mainWindow;
        }


        private void SelectInputFile()
        {
            _log?.Info("Opening OpenFileDialog to select input file");

            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Filter = Texts.OpenFileDialog_Filter,
                CheckFileExists = true,
                Title = Texts.OpenFileDialog_Title
            };
            openFileDialog.ShowDialog();
            // The dialog result isn't checked: a cancelled dialog leaves FileName empty, which
            // clears SelectedFile but keeps the rows already loaded.
            if (string.IsNullOrEmpty(openFileDialog.FileName))
            {
                _log?.Info("No input file selected");
                SelectedFile = "";
                return;
            }
            _log?.Info($"Selected file {openFileDialog.FileName}");
            SelectedFile = openFileDialog.FileName;

            ProcessSelectedFile();
        }

        private void ProcessSelectedFile()
        {
            _log?.Info("Starting to process the file");

            // Both lists are emptied first so a new file replaces the old one; if reading then
            // fails, they stay empty.
            ApplicantDataCollection.Clear();
            _applicantDataCollectionOriginal.Clear();

            string[] fileLines;
            try
            {
                fileLines = File.ReadAllLines(SelectedFile!);
            }
            catch (Exception ex)
            {
                _log?.Error(ex.Message);
                _log?.Error(ex.StackTrace);
                MessageBox.Show($"{Texts.ProcessFile_ReadAllError} {SelectedFile}{Environment.NewLine}{Environment.NewLine}{ex.Message}", Texts.TitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Skip header line (i=0)
            for (int i = 1; i < fileLines?.Length; i++)
            {
                // Plain split with no quoting, so a field can't itself contain a semicolon; an
                // empty line yields one field and counts as invalid.
                string[] splitedLine = fileLines[i].Split(';');

                try
                {
                    // Input format v1
                    if (splitedLine.Length == ApplicantDataModel.LINE_V1_LENGTH || splitedLine.Length == ApplicantDataModel.LINE_V11_LENGTH)
                    {
                        // Only the first data line sets the label; if that line is invalid and
                        // skipped, the label keeps its previous value even when later lines parse.
                        if (i == 1)
                        {
                            InputFileFormat = FORMAT_V1;
                        }
                        ApplicantDataModel applicantData = new ApplicantDataModel(splitedLine);
                        ApplicantDataCollection.Add(applicantData);
                        _applicantDataCollectionOriginal.Add(applicantData);
                    }
                    // Input format v2
                    else if (splitedLine.Length == 35)
                    {
                        if (i == 1)
                        {
                            InputFileFormat = FORMAT_V2;
                        }
                        ApplicantDataModelV2 applicantData = new ApplicantDataModelV2(splitedLine);
                        ApplicantDataCollection.Add(applicantData);
                        _applicantDataCollectionOriginal.Add(applicantData);
                    }
                    // Length of splited line matches neither v1 nor v2, so file is probably crippled and unusable
                    else
                    {
                        throw new ArgumentException($"Invalid line length {splitedLine.Length}");
                    }
                } 
                catch (ArgumentException ex)
                {
                    _log?.Error(ex.Message);
                    _log?.Error(ex.StackTrace);
                    if (SettingsModel.IgnoreInvalidData)
                    {
                        _log?.Info($"IgnoreInvalidData is True, ignoring the invalid line, line index {i}");
                        continue;
                    }
                    else
                    {
                        // Stopping keeps the rows parsed before line i in both collections.
                        _log?.Info($"IgnoreInvalidData is False, cancel processing of the file. Invalid line index {i}");
                        // i counts the header line as 0, so the first data line is reported as 1.
                        MessageBox.Show(string.Format(Texts.ProcessFile_LineLenghtIsInvalid, i), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        if (!string.IsNullOrEmpty(SearchText))
                        {
                            FilterByText();
                        }
                        return;
                    }
                }
            }
            if (!string.IsNullOrEmpty(SearchText))
            {
                FilterByText();
            }
            _log?.Info("File processed successfuly");
        }

        private void WriteSelectedApplicantDataToOutputFile()
        {
            // Write data to file
            try
            {
                _log?.Info($"Writing output data to {SettingsModel.OutputFile}");
                // Overwrites the output file with the selected row's text; ToFormatedString is
                // virtual, so a v2 row uses whatever its runtime type provides.
                File.WriteAllText(SettingsModel.OutputFile!, SelectedData!.ToFormatedString());
                _log?.Info($"Writing was successful");
            }
            catch (Exception e)
            {
                _log?.Error(e.Message);
                _log?.Error(e.StackTrace);
                // Rethrowing skips Close(0), so after a failed write the window stays open and no
                // exit code is recorded.
                throw;
            }
            // Write succesful, now closeup
            Close(0);
        }

        // Next command should be call only if SelectedData != null, so at the DataGrid lease one row has to be selected
        private bool CanExecute_WriteToFile()
        {
            return SelectedData != null;
        }

        /// <summary>
        /// The parameter arrives as an object, from a command binding or from code, and is parsed
        /// through its text, so 0 and "0" both become 0; non-numeric text throws FormatException
        /// before the window closes. Setting ExitCode first lets Window_Closing see a non-null code
        /// and keep it.
        /// </summary>
        public void Close(object exitCode)
        {
            SettingsModel.ExitCode = int.Parse(exitCode.ToString()!);
            _mainWindow!.Close();
        }

        private void FilterByText()
        {
            // _applicantDataCollectionOriginal contains allways complete and unfilterd collection
            // Filter searches in _applicantDataCollectionOriginal and result is saved into
            //  _applicantDataCollection, because of databinding and possible futher filters
            if (SearchText == "")
            {
                // Clearing the bound list and re-adding each row raises one change notification
                // per row, in the original file order.
                ApplicantDataModel[] arrApplicantData = new ApplicantDataModel[_applicantDataCollectionOriginal.Count];
                _applicantDataCollectionOriginal.CopyTo(arrApplicantData, 0);
                ApplicantDataCollection.Clear();
                foreach (var item in arrApplicantData)
                {
                    ApplicantDataCollection.Add(item);
                }
            }
            else
            {
                // Substring match on Id or Birthdate_PersonalId, ordinal and case-sensitive, so
                // "1985" keeps a row whose Birthdate_PersonalId is "12.05.1985". The query is lazy
                // and reads only the original list, so clearing the bound list before enumeration
                // doesn't affect it.
                var converteredCollection = _applicantDataCollectionOriginal.Where(x => x.Id!.Contains(SearchText) || x.Birthdate_PersonalId!.Contains(SearchText));
                ApplicantDataCollection.Clear();
                foreach (var item in converteredCollection)
                {
                    ApplicantDataCollection.Add(item);
                }
            }
        }
    }
}

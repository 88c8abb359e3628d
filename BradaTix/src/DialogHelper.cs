/*
 * COM-visible helper that lets a native host show common file and folder dialogs and a WPF window
 * for picking one certificate holder. Each public method reports cancellation by throwing
 * BradaTixException with UserCancelled and wraps any other failure as InternallError, so a COM
 * caller receives a mapped HResult instead of an empty result. ChooseCertHolderDialog decodes the
 * Base64 XML answer into CertHolder objects and keeps only valid, distinct ones as
 * CertHolderModel. It then shows the view and stores the pick in SelectedCertHolder, which the
 * host reads after the call returns. A static constructor lets dependent assemblies load from
 * embedded resources.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BradaTix.Exceptions;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using BradaTix.Views;
using System.Windows;
using BradaTix.Models;
using System.Reflection;
using System.Text;
using BradaTix.Utils;

namespace BradaTix
{
    [Guid("a2f6c4e9-c682-4bb8-bbd0-ced6d0d6ed85")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class DialogHelper : IDialogHelper
    {
        /// <summary>
        /// Selected CertHolder
        /// </summary>
        public ICertHolder SelectedCertHolder { get; set; }

        /// <summary>
        /// Constructor: static, so the assembly resolver is added once however many helpers a host creates
        /// </summary>
        static DialogHelper()
        {
            // For a request such as "Foo, Version=..." the handler looks for the first manifest
            // resource name ending in "Foo.dll". The resource is read into memory and loaded from
            // bytes, so the file never has to exist on disk.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                // extract the filename and extension from the requested assembly name
                string resName = new AssemblyName(e.Name).Name + ".dll";

                // get the resource name, which has the global .dlls namespace prepended
                var name = Array.Find(typeof(DialogHelper).Assembly.GetManifestResourceNames(), element => element.EndsWith(resName));

                // Returning null tells the runtime this handler cannot supply the assembly, which
                // leaves the load to other handlers or to fail.
                if (name == null)
                {
                    return null;
                }

                // read the file from our assemblies resources
                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
                {
                    // The buffer is sized from the stream length so the whole embedded file lands
                    // in one byte array for Assembly.Load.
                    var bts = new byte[stream.Length];
                    stream.Read(bts, 0, bts.Length);

                    return Assembly.Load(bts);
                }
            };

        }
        /// <summary>
        /// Choose Folder Dialog
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="description"></param>
        /// <param name="enableNewFolderButton"></param>
        /// <param name="rootFolder"></param>
        /// <returns>Selected folder</returns>
        public string ShowFolderBrowserDialog(IntPtr hwnd, string description, bool enableNewFolderButton, string rootFolder = null)
        {
            try
            {
                // browser for folder
                using (CommonOpenFileDialog dialog = new CommonOpenFileDialog())
                {
                    dialog.Multiselect = false;
                    // rootFolder serves as both the initial and the default directory; null leaves
                    // the choice to the dialog.
                    dialog.InitialDirectory = rootFolder;
                    // A blank description falls back to a fixed Czech title.
                    dialog.Title = string.IsNullOrWhiteSpace(description) ? "Vyberte adresář" : description;
                    dialog.DefaultDirectory = rootFolder;
                    dialog.IsFolderPicker = true;
                    // A zero handle shows the picker without an owner. Otherwise the host window
                    // owns the modal picker.
                    var result = hwnd == IntPtr.Zero ? dialog.ShowDialog() : dialog.ShowDialog(hwnd);
                    if (result == CommonFileDialogResult.Ok)
                    {
                        // FileName holds the single chosen folder path because Multiselect is off.
                        return dialog.FileName;
                    }
                    else
                    {
                        // Any result other than Ok ends here, so callers never get an empty path
                        // and must handle the UserCancelled error instead.
                        throw new BradaTixException(BradaTixException.ErrorCode.UserCancelled);
                    }

                }
            }
            catch (Exception ex)
            {
                // BradaTixException passes through unchanged so its code, such as UserCancelled,
                // survives. Anything else is wrapped as InternallError with the original kept as
                // the inner exception.
                if (ex is BradaTixException)
                    throw;
                else
                    throw new BradaTixException(ex.Message, ex, BradaTixException.ErrorCode.InternallError);
            }
        }

        /// <summary>
        /// Open File Dialog window
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="title">Title of window</param>
        /// <param name="multiselect">Allows multifile selection</param>
        /// <param name="filter">Filter</param>
        /// <param name="initialDirectory">Initial directory</param>
        /// <returns></returns>
        public string ShowOpenFileDialog(IntPtr hwnd, string title, bool multiselect, string filter, string initialDirectory = null)
        {
            {
                try
                {
                    // compose open file dialog
                    using (OpenFileDialog openFileDialog = new OpenFileDialog()
                    {
                        AutoUpgradeEnabled = true,
                        CheckFileExists = true,
                        Filter = filter,
                        InitialDirectory = initialDirectory,
                        Multiselect = multiselect,
                        Title = title
                    })
                    {
                        // show open file dialog
                        if (openFileDialog.ShowDialog(Utils.WindowUtils.GetIWin32Window(hwnd)) == DialogResult.OK)
                        {
                            // Selected paths come back as one string with one path per line,
                            // because the COM signature returns a single string even when
                            // multiselect is on.
                            return GetFileNamesString(openFileDialog.FileNames);
                        }
                        else
                        {
                            throw new BradaTixException(BradaTixException.ErrorCode.UserCancelled);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (ex is BradaTixException)
                        throw;
                    else
                        throw new BradaTixException(ex.Message, ex, BradaTixException.ErrorCode.InternallError);
                }
            }
        }

        /// <summary>
        /// Save File Dialog Helper
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="title">Window Title</param>
        /// <param name="filter">Filter</param>
        /// <param name="overwritePromt">Overwrite file prompt</param>
        /// <param name="fileName">File name</param>
        /// <param name="initialDirectory">InitialDirectory</param>
        /// <returns></returns>
        public string ShowSaveFileDialog(IntPtr hwnd, string title, string filter, bool overwritePromt, string fileName = null, string initialDirectory = null)
        {
            try
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog()
                {
                    Title = title,
                    AutoUpgradeEnabled = true,
                    CheckPathExists = true,
                    OverwritePrompt = overwritePromt,
                    FileName = fileName,
                    Filter = filter,
                    InitialDirectory = initialDirectory,
                    ValidateNames = true
                })
                {
                    // GetIWin32Window gives null for a zero handle, so the dialog then gets no
                    // explicit owner.
                    if (saveFileDialog.ShowDialog(Utils.WindowUtils.GetIWin32Window(hwnd)) == DialogResult.OK)
                    {
                        return saveFileDialog.FileName;
                    }
                    else
                    {
                        throw new BradaTixException(BradaTixException.ErrorCode.UserCancelled);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is BradaTixException)
                    throw;
                else
                    throw new BradaTixException(ex.Message, ex, BradaTixException.ErrorCode.InternallError);
            }
        }

        /// <summary>
        /// Choose ONE certHolder from list
        /// </summary>
        /// <param name="hwnd">Window handle</param>
        /// <param name="title">Window Titile</param>
        /// <param name="certHolderRespBase64">CertHolder response data by LoginWIthEIDApp in Base64 String</param>
        /// <param name="language">Application language</param>
        /// <exception cref="BradaTixException"></exception>
        public void ChooseCertHolderDialog(IntPtr hwnd, AppLanguage language, string title, string certHolderRespBase64)
        {
            try
            {
                // Parse failures such as invalid Base64 or malformed XML throw non-BradaTix
                // exceptions, which the catch below turns into InternallError.
                List<CertHolder> certHolders = CertHolderUtils.ParseCertHoldersFromBase64String(certHolderRespBase64);

                // A missing OK node or an empty list from the parser means the answer had nothing
                // to choose from.
                if (certHolders == null || certHolders?.Count <= 0)
                {
                    throw new BradaTixException("CertHolders xml contain no data", BradaTixException.ErrorCode.NoData);
                }

                // Filtering can empty the list even when parsing found holders, for example when
                // every holder lacks a city, and that case is reported as NoData with its own
                // message.
                List<CertHolderModel> filteredCertHolders = FilterCertHolders(certHolders);

                if (filteredCertHolders == null || filteredCertHolders?.Count <= 0)
                {
                    throw new BradaTixException("FilteredCertHolders is empty", BradaTixException.ErrorCode.NoData);
                }
                IResources resources = null;
                // Only CZ selects Czech texts; EN and any other value fall back to English.
                if (language == AppLanguage.CZ)
                {
                    resources = new CzResources();
                }
                else
                {
                    resources = new EnResources();
                }

                ChooseCertHolderView chooseCertHolderView = new ChooseCertHolderView(title, filteredCertHolders, resources);

                // WindowInteropHelper attaches the WPF window to the host's native window so that
                // CenterOwner can centre on it. Without a handle, the window centres on the screen
                // instead.
                if (hwnd != IntPtr.Zero)
                {
                    var windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(chooseCertHolderView);
                    windowInteropHelper.Owner = hwnd;
                    chooseCertHolderView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    chooseCertHolderView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }

                // ShowDialog returns true only after the view model sets DialogResult in its Ok
                // handler, and any other outcome is treated as cancellation. The chosen holder is
                // kept on this object for the host to read.
                if (chooseCertHolderView.ShowDialog() == true)
                {
                    this.SelectedCertHolder = chooseCertHolderView.SelectedCertHolder;

                }
                else
                {
                    throw new BradaTixException("User cancelled operation", BradaTixException.ErrorCode.UserCancelled);
                }
            }
            catch (Exception ex)
            {
                if (ex is BradaTixException)
                    throw;
                else
                    throw new BradaTixException(ex.Message, ex, BradaTixException.ErrorCode.InternallError);
            }
        }

        /// <summary>
        /// Convert file names to string
        /// </summary>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        private string GetFileNamesString(string[] fileNames)
        {
            // Null input gives null, while an array holding only blank names gives an empty
            // string.
            if (fileNames == null)
            {
                return null;
            }
            StringBuilder stringBuilder = new StringBuilder();
            foreach (string fileName in fileNames)
            {
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    // Entries are separated by Environment.NewLine with none after the last one;
                    // for example, paths a and b become a, a line break, then b.
                    if (fileNames.Last() == fileName)
                    {
                        stringBuilder.Append(fileName);
                    }
                    else
                    {
                        stringBuilder.AppendLine(fileName);
                    }
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Filter only valid cert holders
        /// </summary>
        /// <param name="certHolders">CertHolders to filter</param>
        /// <returns></returns>
        private List<CertHolderModel> FilterCertHolders(List<CertHolder> certHolders)
        {
            List<CertHolderModel> cert = new List<CertHolderModel>();
            foreach (CertHolder certHolder in certHolders)
            {
                if (IsValid(certHolder))
                {
                    var certModel = new CertHolderModel(certHolder);
                    // Duplicates are detected with CertHolderModel.Equals, which compares the
                    // underlying CertHolder field by field. The first of several equal holders is
                    // kept, and input order is preserved.
                    if (!cert.Any(x => x.Equals(certModel)))
                        cert.Add(certModel);
                }
            }
            return cert;
        }

        private bool IsValid(CertHolder certHolder)
        {
            // A holder is shown only if it has a non-blank name and surname and an address with a
            // non-blank country and city. Street, zip code, birth data and documents are optional.
            if (string.IsNullOrWhiteSpace(certHolder.Name) || string.IsNullOrWhiteSpace(certHolder.Surname))
            {
                return false;
            }
            if (certHolder.Address == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(certHolder.Address?.Country))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(certHolder.Address?.City))
            {
                return false;
            }
            return true;
        }
    }
}

using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace BradaTix
{
    [Guid("830dab2b-d49a-4374-bec7-e2f59c2c6550")]
    [ComVisible(true)]
    public interface IAddress
    {
        /// <summary>
        /// Street
        /// </summary>
        [JsonProperty("Street")]
        string Street { get; set; }

        /// <summary>
        /// StreetNumber
        /// </summary>
        [JsonProperty("StreetNumber")]
        string StreetNumber { get; set; }

        /// <summary>
        /// City
        /// </summary>
        [JsonProperty("City")]
        string City { get; set; }

        /// <summary>
        /// ZipCode
        /// </summary>
        [JsonProperty("ZipCode")]
        string ZipCode { get; set; }

        /// <summary>
        /// Country
        /// </summary>
        [JsonProperty("Country")]
        string Country { get; set; }
    }

    /// <summary>
    /// Interface for CertHolder  
    /// </summary>
    [Guid("849a65c9-d81f-4454-bf47-8b2b90f34051")]
    [ComVisible(true)]
    public interface ICertHolder
    {
        /// <summary>
        /// Name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Surname
        /// </summary>
        string Surname { get; set; }

        /// <summary>
        /// TitleBefore
        /// </summary>
        string TitleBefore { get; set; }

        /// <summary>
        /// TitleBehind
        /// </summary>
        string TitleAfter { get; set; }

        /// <summary>
        /// Address
        /// </summary>
        IAddress Address { get; set; }

        /// <summary>
        /// BirthNumber
        /// </summary>
        string BirthNumber { get; set; }

        /// <summary>
        /// Birth date
        /// </summary>
        string BirthDate { get; set; }

        /// <summary>
        /// Document
        /// </summary>
        IPrimaryDocument Document { get; set; }

        /// <summary>
        /// Document2
        /// </summary>
        IPrimaryDocument Document2 { get; set; }

        /// <summary>
        /// Other documents
        /// </summary>
        string DocumentOther { get; set; }
    }

    /// <summary>
    /// IDialogHelper interface
    /// </summary>
    [Guid("4f070217-1eda-450d-9949-ed367c113ff9")]
    [ComVisible(true)]
    public interface IDialogHelper
    {
        /// <summary>
        /// Selected CertHolder
        /// </summary>
        ICertHolder SelectedCertHolder { get; set; }
        string ShowFolderBrowserDialog(IntPtr hwnd, string description, bool enableNewFolderButton, string rootFolder = null);

        string ShowOpenFileDialog(IntPtr hwnd, string title, bool multiselect, string filter, string initialDirectory = null);

        string ShowSaveFileDialog(IntPtr hwnd, string title, string filter, bool overwritePromt,
            string fileName = null, string initialDirectory = null);

        void ChooseCertHolderDialog(IntPtr hwnd, AppLanguage language, string title, string certHolderRespBase64);
    }

}

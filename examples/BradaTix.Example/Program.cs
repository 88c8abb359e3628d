// Does the host's part for the dialog helper: runs one of its dialogs and prints the answer or the error.
// Usage: BradaTix.Example.exe folder [root-folder]
//        BradaTix.Example.exe open [filter] [initial-folder]      (multiselect)
//        BradaTix.Example.exe save [filter] [file-name] [initial-folder]
//        BradaTix.Example.exe certholder answer-file [CZ|EN]      (answer-file holds the base64 answer)
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BradaTix;
using BradaTix.Exceptions;
using BradaTix.Models;
using BradaTix.Utils;

static class Program
{
    /// <summary>
    /// Gives null for a missing position, so optional arguments fall back to the ?? defaults or
    /// reach the dialog as null; e.g. open alone uses the filter All files|*.* and no initial
    /// folder.
    /// </summary>
    static string Arg(string[] args, int i) => args.Length > i ? args[i] : null;

    /// <summary>
    /// Runs the dialog with no owner window and the given answer, then prints the holder it
    /// selected; ?. lets a holder without an address print an empty city and country.
    /// </summary>
    static void ChooseCertHolder(DialogHelper helper, AppLanguage language, string answer)
    {
        helper.ChooseCertHolderDialog(IntPtr.Zero, language, "Cert holder", answer);
        var h = helper.SelectedCertHolder;
        Console.WriteLine("Selected: " + h.Name + " " + h.Surname + ", " + h.Address?.City + ", " + h.Address?.Country);
    }

    /// <summary>
    /// The Windows dialogs need a single-threaded apartment on the main thread.
    /// </summary>
    [STAThread]
    static int Main(string[] args)
    {
        var helper = new DialogHelper();
        try
        {
            switch (Arg(args, 0))
            {
                case "folder":
                    Console.WriteLine("Folder: " + helper.ShowFolderBrowserDialog(IntPtr.Zero, null, true, Arg(args, 1)));
                    break;
                case "open":
                    Console.WriteLine("Files:\n" + helper.ShowOpenFileDialog(IntPtr.Zero, "Open", true, Arg(args, 1) ?? "All files|*.*", Arg(args, 2)));
                    break;
                case "save":
                    Console.WriteLine("Save to: " + helper.ShowSaveFileDialog(IntPtr.Zero, "Save", Arg(args, 1) ?? "All files|*.*", true, Arg(args, 2), Arg(args, 3)));
                    break;
                case "certholder":
                    // The answer file is required: it is read through args[1] directly, and
                    // surrounding whitespace is trimmed from the base64 text.
                    string answer = File.ReadAllText(args[1]).Trim();
                    // Only a missing PresentationFramework assembly is handled here; a
                    // BradaTixException reaches the outer handler.
                    try
                    {
                        // Only the exact text EN selects English; anything else, or no argument,
                        // gives Czech.
                        ChooseCertHolder(helper, Arg(args, 2) == "EN" ? AppLanguage.EN : AppLanguage.CZ, answer);
                    }
                    catch (FileNotFoundException ex) when (ex.FileName.StartsWith("PresentationFramework"))
                    {
                        // Mono has no WPF: show what the window would list, through the dialog's own parse and filter.
                        Console.WriteLine("No WPF here (" + ex.FileName.Split(',')[0] + "); the holders the window would list:");
                        // Takes the dialog's non-public instance FilterCertHolders by reflection,
                        // so the printed list goes through the same filter as the window.
                        var filter = typeof(DialogHelper).GetMethod("FilterCertHolders", BindingFlags.Instance | BindingFlags.NonPublic);
                        var parsed = CertHolderUtils.ParseCertHoldersFromBase64String(answer);
                        Console.WriteLine("  parsed " + (parsed?.Count ?? 0) + " holder(s)");
                        // A null parse result is replaced with an empty list before filtering, and
                        // the result is cast back to List<CertHolderModel>.
                        var listed = (List<CertHolderModel>)filter.Invoke(helper, new object[] { parsed ?? new List<CertHolder>() });
                        foreach (var m in listed)
                            Console.WriteLine("  " + m.FullName + " | " + m.StreetWithNumber + " | " + m.CityWithZipCode + " | " + m.PrimaryDocument);
                        if (listed.Count == 0)
                            Console.WriteLine("  none: the dialog answers NoData");
                    }
                    break;
                default:
                    Console.WriteLine("usage: BradaTix.Example.exe folder|open|save|certholder ...");
                    return 2;
            }
            return 0;
        }
        catch (BradaTixException ex)
        {
            // HResult prints as eight hex digits, e.g. -1 as 0xFFFFFFFF; of an inner exception
            // only its type name is shown.
            Console.WriteLine("BradaTixException 0x" + ex.HResult.ToString("X8") + ": " + ex.Message
                + (ex.InnerException != null ? " (" + ex.InnerException.GetType().Name + ")" : ""));
            return 1;
        }
    }
}

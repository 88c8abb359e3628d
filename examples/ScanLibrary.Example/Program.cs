// Does the host's part: sets the language and a preferred scanner, checks for a scanner, asks for two
// documents (a one-sided passport page and a two-sided ID card) and scans them in the scan window,
// then prints what came back. The scan window is WPF, so this runs on Windows only.
// Usage: ScanLibrary.Example.exe [SCANNER_ID] [Czech|Slovak|English]
using System;
using ScanLibrary;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        var modul = new ScanModul();
        modul.SetLanguage(args.Length > 1 ? (Lang)Enum.Parse(typeof(Lang), args[1]) : Lang.English);
        // A host that reuses the module clears the last batch's scanners and requests first.
        modul.ClearPreferredScanners();
        modul.AddPreferredScanner("Virtual Scanner");
        Console.WriteLine("DetectScanner: " + modul.DetectScanner());

        var passport = new ScanRequest();
        passport.SetProperties("Passport", 1, ColorType.Color, 300, 500, 125, 88, 85);
        var idCard = new ScanRequest();
        idCard.SetProperties("ID card", 2, ColorType.GrayScale, 300, 200, 85, 54, 80);
        modul.ClearRequestList();
        modul.AddRequest(passport);
        modul.AddRequest(idCard);

        try
        {
            ScanResult[] results = modul.ScanDocuments(args.Length > 0 ? args[0] : "", 0);
            Console.WriteLine("Scanner used: " + modul.ScannerID);
            if (results == null)
            {
                Console.WriteLine("The scan window was closed before the end.");
                return 1;
            }
            for (int i = 0; i < results.Length; i++)
                Console.WriteLine($"Document {i + 1}: front {results[i].FrontSide?.Length ?? 0} B, back {results[i].BackSide?.Length ?? 0} B, ReadAbility {results[i].ReadAbility}");
            return 0;
        }
        catch (ScanLibraryException e)
        {
            Console.WriteLine($"ScanLibraryException {e.Message}: {modul.LastErrorMessage}");
            return 2;
        }
    }
}

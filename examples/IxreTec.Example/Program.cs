// Does the host's part for the PDF viewer: sets the language, shows a PDF file (or, for "-", the bytes read
// from standard input) and prints the viewer's answer.
// Usage: IxreTec.Example.exe file.pdf|- [Czech|Slovak|English] [confirm] [Normal|Minimized|Maximized]
using System;
using System.IO;
using IxreTec;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: IxreTec.Example.exe file.pdf|- [Czech|Slovak|English] [confirm] [Normal|Minimized|Maximized]");
            return 2;
        }
        var viewer = new VelmeVik();
        try
        {
            viewer.SetLanguage(args.Length > 1 ? (Lang)Enum.Parse(typeof(Lang), args[1]) : Lang.English);
            bool confirm = args.Length > 2 && args[2] == "confirm";
            var state = args.Length > 3 ? (WindowState)Enum.Parse(typeof(WindowState), args[3]) : WindowState.Normal;
            DialogResult result;
            if (args[0] == "-")
            {
                var content = new MemoryStream();
                Console.OpenStandardInput().CopyTo(content);
                result = viewer.ShowDocumentMemory(content.ToArray(), 0, confirm, state);
            }
            else
            {
                result = viewer.ShowDocumentFile(args[0], 0, confirm, state);
            }
            Console.WriteLine("Viewer answered " + result);
            return 0;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.GetType().Name + ": " + ex.Message);
            return 1;
        }
    }
}

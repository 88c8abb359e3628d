// Does the host's part for the image viewer: sets the language and shows an image file, printing the answer.
// Usage: CaltaNor.Example.exe image-file [Czech|Slovak|English] [confirm]
using System;
using CaltaNor;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: CaltaNor.Example.exe image-file [Czech|Slovak|English] [confirm]");
            return 2;
        }
        var viewer = new TeldaTor();
        try
        {
            viewer.SetLanguage(args.Length > 1 ? (Lang)Enum.Parse(typeof(Lang), args[1]) : Lang.English);
            bool confirm = args.Length > 2 && args[2] == "confirm";
            bool accepted = viewer.ShowImageFile(args[0], 0, confirm);
            Console.WriteLine("ShowImageFile returned " + accepted);
            return 0;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.GetType().Name + ": " + ex.Message);
            return 1;
        }
    }
}

namespace TelviLix
{
    // Interim only: the class TelviLix is in TelviLix.cs, which joins the build with the dialogs (parts 2 and 3
    // of 008). Until then Http/HttpClient.cs names its logger after this empty class. Delete this file then.
    public class TelviLix
    {
    }
}

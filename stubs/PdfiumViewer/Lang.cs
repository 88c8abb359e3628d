// Stand-in for PdfiumViewer.Lang (PdfiumViewer package, not served): the viewer's language, in IxreTec.Lang's order.
namespace PdfiumViewer
{
    public enum Lang
    {
        Czech,
        Slovak,
        English
    }
}

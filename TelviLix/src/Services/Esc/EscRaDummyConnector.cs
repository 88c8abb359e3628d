/*
 * IEscRaConnector implementation that makes no network calls. PostAddCertRequest lets the user
 * pick a file and returns its text as the PKCS#10 request. PostAddAccountState waits four seconds,
 * and the other two calls return freshly constructed empty responses. None of the methods reads
 * its arguments.
 */
using log4net;
using TelviLix.Properties;
using TelviLix.Services.Esc.Operations;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace TelviLix.Services.Esc
{
    public class EscRaDummyConnector : IEscRaConnector
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EscRaDummyConnector));

        public EscAddCertRequestResp PostAddCertRequest(string accountId, EscAddCertRequestReq certRequestReq)
        {
            Log.Debug("ESC dummy connector: PostAddCertRequest");

            // OpenFileDialog must run on a thread that can show Windows Forms dialogs (STA). The
            // using block disposes the dialog after the response is built.
            using (var openFileDialog = new OpenFileDialog())
            {
                EscAddCertRequestResp output = new EscAddCertRequestResp();

                openFileDialog.Title = Resources.EscRaDummyConnector_OpenCertRequestDlgTitle;
                openFileDialog.InitialDirectory = "c:\\";
                openFileDialog.Filter = Resources.EscRaDummyConnector_OpenCertRequestDlgFilter;
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;

                // If the user cancels, the response is returned without Pkcs10 being set.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    using (StreamReader reader = new StreamReader(openFileDialog.OpenFile()))
                    {
                        // The whole file is read as text using StreamReader's default UTF-8 and
                        // BOM detection, and its content is not checked.
                        output.Pkcs10 = reader.ReadToEnd();
                    }
                }

                return output;
            }         
        }

        public EscAddCertResp PostAddCert(string accountId, EscAddCertReq certReq)
        {
            Log.Debug("ESC dummy connector: PostAddCert");
            return new EscAddCertResp();
        }

        public EscAddAccountStateResp PostAddAccountState(string accountId, EscAddAccountStateReq accountReq)
        {
            Log.Debug("ESC dummy connector: PostAddAccountState");
            // Blocks the calling thread for 4 seconds before answering.
            Thread.Sleep(4000);
            return new EscAddAccountStateResp();
        }

        public EscGetExtCertDetailResp GetExtCertDetail(string certSerialNumberDec)
        {
            Log.Debug("ESC dummy connector: GetExtCertDetail");
            return new EscGetExtCertDetailResp();
        }

    }
}

// Plain stand-in for the mail client (a host program that Windows reaches through Simple MAPI): it gathers the
// attachments and recipients of the message and opens no mail client window.
using System.Collections.Generic;
using System.IO;
using WelviTia.Properties;

namespace WelviTia.Utils
{
    public class MAPI
    {
        private readonly List<string> _attachments = new List<string>();
        private readonly List<string> _recipientsTo = new List<string>();

        public void AddAttachment(string filePath)
        {
            _attachments.Add(filePath);
        }

        public void AddRecipientTo(string email)
        {
            _recipientsTo.Add(email);
        }

        public void SendMailPopup(string subject, string body)
        {
            foreach (string attachment in _attachments)
            {
                if (!File.Exists(attachment))
                {
                    throw new FileNotFoundException(Resources.SendEmail_CantOpenEmailClient, attachment);
                }
            }
        }
    }
}

using System;
using System.IO;
using WelviTia.Utils;
using Xunit;

namespace WelviTia.Tests
{
    // The invoice goes to the mail client through Simple MAPI; here the client is the stand-in, whose outbox is read.
    public class MapiTests
    {
        [Fact]
        public void SendMailPopupHandsSubjectRecipientAttachmentAndBodyToTheMailClient()
        {
            string outbox = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string pdf = Path.Combine(outbox, "1234.pdf");
            Directory.CreateDirectory(outbox);
            // The attachment only has to exist; its four bytes are not checked.
            File.WriteAllBytes(pdf, new byte[] { 0x25, 0x50, 0x44, 0x46 });
            Environment.SetEnvironmentVariable("MAPI_STANDIN_OUTBOX", outbox);
            try {
                var mapi = new MAPI();
                mapi.AddAttachment(pdf);
                mapi.AddRecipientTo("buyer@example.com");
                mapi.SendMailPopup("Send billing info to 1234", "Hi,\nthe invoice is attached.");

                string mail = File.ReadAllText(Path.Combine(outbox, "mail1.txt"));
                // Lines end in \n, and a blank line separates headers from body.
                Assert.Equal("Subject: Send billing info to 1234\n" +
                             "Recipient: 1 buyer@example.com <SMTP:buyer@example.com>\n" +
                             "Attachment: " + pdf + "\n" +
                             "Flags: 9\n\nHi,\nthe invoice is attached.\n", mail);
            } finally {
                // Cleared so later tests don't write into the deleted folder.
                Environment.SetEnvironmentVariable("MAPI_STANDIN_OUTBOX", null);
                Directory.Delete(outbox, true);
            }
        }
    }
}

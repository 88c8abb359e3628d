/*
 * Collects recipients and attachments in two lists, then SendMailPopup copies them into unmanaged
 * arrays and passes them to MAPISendMail with the logon UI and dialog flags. The arrays are freed
 * in a finally block. The lists are never cleared, so a second SendMailPopup on the same instance
 * reuses every recipient and attachment added before it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using WelviTia.Properties;

namespace WelviTia.Utils
{
    // Simple MAPI: hands a message to the user's mail client (mapi32.dll MAPISendMail), which shows it for sending.
    public class MAPI
    {
        private const uint MAPI_LOGON_UI = 0x00000001;
        private const uint MAPI_DIALOG = 0x00000008;
        private const uint MAPI_TO = 1;
        /// <summary>
        /// This result counts as the user cancelling and is not raised as an error.
        /// </summary>
        private const uint MAPI_USER_ABORT = 1;

        private readonly List<MapiFileDesc> _attachments = new List<MapiFileDesc>();
        private readonly List<MapiRecipDesc> _recipients = new List<MapiRecipDesc>();

        public void AddAttachment(string filePath)
        {
            // A position of -1 asks Simple MAPI not to place the attachment inside the body text.
            // The display file name is left null.
            _attachments.Add(new MapiFileDesc { Position = -1, PathName = filePath });
        }

        public void AddRecipientTo(string email)
        {
            _recipients.Add(new MapiRecipDesc { RecipClass = MAPI_TO, Name = email, Address = "SMTP:" + email });
        }

        public void SendMailPopup(string subject, string body)
        {
            var message = new MapiMessage {
                Subject = subject, NoteText = body,
                RecipCount = (uint)_recipients.Count, Recips = ToArray(_recipients),
                FileCount = (uint)_attachments.Count, Files = ToArray(_attachments)
            };
            try {
                uint result = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
                // Zero is success and a user abort is ignored. Any other code throws with the
                // resource message, and the numeric code is not kept.
                if (result != 0 && result != MAPI_USER_ABORT) {
                    throw new Exception(Resources.SendEmail_CantOpenEmailClient);
                }
            } finally {
                // The counts passed to Free come from the same lists used to build the arrays.
                // This holds because nothing changes the lists between the two steps.
                Free<MapiRecipDesc>(message.Recips, _recipients.Count);
                Free<MapiFileDesc>(message.Files, _attachments.Count);
            }
        }

        private static IntPtr ToArray<T>(List<T> items)
        {
            // An empty list gives a null pointer with a count of 0, and Free skips a null pointer.
            if (items.Count == 0) return IntPtr.Zero;
            int size = Marshal.SizeOf<T>();
            // One contiguous block holds all the items: three items of size S take 3*S bytes, with
            // item i at offset i*S.
            IntPtr array = Marshal.AllocHGlobal(size * items.Count);
            for (int i = 0; i < items.Count; i++) Marshal.StructureToPtr(items[i], array + i * size, false);
            return array;
        }

        private static void Free<T>(IntPtr array, int count)
        {
            if (array == IntPtr.Zero) return;
            // DestroyStructure releases the strings that StructureToPtr allocated for each
            // element, and then the block itself is freed.
            for (int i = 0; i < count; i++) Marshal.DestroyStructure<T>(array + i * Marshal.SizeOf<T>());
            Marshal.FreeHGlobal(array);
        }

        [DllImport("mapi32.dll", CharSet = CharSet.Ansi)]
        private static extern uint MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, uint flags, uint reserved);

        /// <summary>
        /// MapiMessage is a class, so passing it by value in the P/Invoke signature marshals it as
        /// a pointer to the structure. Its field order must match the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public uint Reserved;
            public string Subject;
            public string NoteText;
            public string MessageType;
            public string DateReceived;
            public string ConversationID;
            public uint Flags;
            public IntPtr Originator;
            public uint RecipCount;
            public IntPtr Recips;
            public uint FileCount;
            public IntPtr Files;
        }

        /// <summary>
        /// This struct and MapiFileDesc are written into unmanaged arrays by ToArray, so their
        /// field order and sizes must match the native records.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public uint Reserved;
            public uint RecipClass;
            public string Name;
            public string Address;
            public uint EIDSize;
            public IntPtr EntryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public uint Reserved;
            public uint Flags;
            public int Position;
            public string PathName;
            public string FileName;
            public IntPtr FileType;
        }
    }
}

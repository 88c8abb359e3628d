/*
 * Wraps the WinSCard API around one context handle stored in _hContext. EstablishContext must run
 * before listing readers or cards, polling card presence or showing the reader dialog, because all
 * of these pass that handle to native calls. ReleaseContext frees the handle and resets it. A
 * nonzero native result throws WinSCardException, except where a method returns null instead.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DalneVo.WinSmartCard
{
    public sealed class WinSCard
    {




        public WinSCard()
        {
            // A zero handle means no context is held, and ReleaseContext treats it as nothing to
            // release.
            _hContext = IntPtr.Zero;

        }

        public void EstablishContext()
        {
            // The parameterless overload always uses user scope.
            EstablishContext(SCARD_SCOPE.User);
        }

        public void EstablishContext(SCARD_SCOPE dwScope)
        {
            // On success the new handle replaces _hContext, and every later call uses it.
            int lRetVal = WinSCardPInvoke.SCardEstablishContext((uint)dwScope, IntPtr.Zero, IntPtr.Zero, out _hContext);
            if (0 != lRetVal)
            {
                throw new WinSCardException("EstablishContext", lRetVal);
            }
        }

        public void ReleaseContext()
        {
            if (_hContext == IntPtr.Zero)
                return;

            int lRetVal = WinSCardPInvoke.SCardReleaseContext(_hContext);
            // The handle is cleared before the result is checked. A failed release therefore still
            // leaves the object with no context and is not retried.
            _hContext = IntPtr.Zero;
            if (0 != lRetVal)
            {
                throw new WinSCardException("ReleaseContext", lRetVal);
            }
        }


        /// <summary>
        /// Returns an array of reader(s)
        /// </summary>        
        public string[] ListReaders()
        {
            int readers_len = 0;
            // The first call passes no buffer, so it only reports the needed byte length in
            // readers_len.
            int lRetVal = WinSCardPInvoke.SCardListReaders(_hContext, null, null, ref readers_len);
            if (0 != lRetVal)
            {
                throw new WinSCardException("ListReaders", lRetVal);
            }


            byte[] mszReaders = new byte[readers_len];
            lRetVal = WinSCardPInvoke.SCardListReaders(_hContext, null, mszReaders, ref readers_len);

            // Returns null when the second call fails or the list holds only its terminators. It
            // does not throw in that case.
            if ((0 == lRetVal) && (readers_len > 2))
            {
                // The buffer holds NUL-separated names ending in two NULs. Trimming the last two
                // bytes before splitting removes them. For example, "A\0B\0\0" has length 5, is
                // cut to "A\0B", and splits into ["A","B"].
                string[] sReaders = Encoding.ASCII.GetString(mszReaders).Substring(0, readers_len - 2).Split('\0');
                return sReaders;
            }

            return null;
        }



        /// <summary>
        /// Returns a list of all cards in that ATR (without card reader to be present)
        /// </summary>  
        /// <param name="cardAtr">Cardy ATR</param>
        public string[] ListCards(byte[] cardAtr)
        {
            int readers_len = 0;
            // Uses the same two-call length-then-fill pattern as ListReaders, filtered by the
            // given ATR.
            int lRetVal = WinSCardPInvoke.SCardListCards(_hContext, cardAtr, IntPtr.Zero, 0, null, ref readers_len);
            if (0 != lRetVal)
            {
                throw new WinSCardException("ListCards", lRetVal);
            }


            byte[] mszCards = new byte[readers_len];
            lRetVal = WinSCardPInvoke.SCardListCards(_hContext, cardAtr, IntPtr.Zero, 0, mszCards, ref readers_len);

            if ((0 == lRetVal) && (readers_len > 2))
            {
                string[] sCards = Encoding.ASCII.GetString(mszCards).Substring(0, readers_len - 2).Split('\0');
                return sCards;
            }

            return null;
        }



        /// <summary>
        /// Does the detection of cards in the reader.
        /// </summary>        
        /// <param name="readerName">Reader name</param>
        public bool GetCardPresentState(string readerName, out byte[] cardAtr)
        {

            SCARD_READERSTATE[] readerState = new SCARD_READERSTATE[1];
            readerState[0].m_szReader = readerName;
            readerState[0].m_dwEventState = 0;
            // A current state of zero tells SCardGetStatusChange the caller knows nothing about
            // the reader. It then reports the actual state instead of waiting for a change, and
            // the 100 ms timeout bounds the call.
            readerState[0].m_dwCurrentState = 0;



            int lRetVal = WinSCardPInvoke.SCardGetStatusChange(_hContext, 100, readerState, 1);
            if (0 != lRetVal)
                throw new WinSCardException("GetCardPresentState", lRetVal);

            cardAtr = readerState[0].m_rgbAtr;

            // Bit 0x20 is SCARD_STATE_PRESENT. cardAtr is set from the state whether or not a card
            // is present.
            return (readerState[0].m_dwEventState & 0x00000020) == 0x00000020;
        }


        /// <summary>
        /// Presents a dialog to the user to select a card.
        /// </summary>
        public string SelectCardReaderUsingDialog()
        {

            OpenCardName_exw openCardName = new OpenCardName_exw
            {
                hSCardContext = _hContext,
                hwndOwner = IntPtr.Zero,
                dwFlags = 0x00000004, //dwFlags
                lpstrTitle = null,
                lpstrSearchDesc = null,
                hIcon = IntPtr.Zero,
                pOpenCardSearchCriteria = IntPtr.Zero,
                lpfnConnect = IntPtr.Zero,
                pvUserData = IntPtr.Zero,
                dwShareMode = 0,
                dwPreferredProtocols = 0,
                lpstrRdr = Marshal.AllocHGlobal(512), //(sReaderName).
                nMaxRdr = 256,
                lpstrCard = Marshal.AllocHGlobal(512),
                nMaxCard = 256,
                dwActiveProtocol = 0,
                hCardHandle = IntPtr.Zero,
                dwStructSize = 0
            };

            // The size can only be known from the marshaled layout, so it is filled in after
            // construction. The struct is then copied to unmanaged memory because the native call
            // takes a pointer.
            int len = Marshal.SizeOf(typeof(OpenCardName_exw));
            openCardName.dwStructSize = Convert.ToUInt32(len);

            IntPtr pOpenCardName = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(openCardName, pOpenCardName, false);

            int lReturn = WinSCardPInvoke.SCardUIDlgSelectCardW(pOpenCardName);
            string sReader = null;
            if (0 == lReturn)
                sReader = Marshal.PtrToStringUni(openCardName.lpstrRdr);

            // All three blocks are freed whatever the result, and any nonzero return, such as a
            // cancelled dialog, yields null.
            Marshal.FreeHGlobal(openCardName.lpstrRdr);
            Marshal.FreeHGlobal(openCardName.lpstrCard);
            Marshal.FreeHGlobal(pOpenCardName);

            return sReader;
        }




        private IntPtr _hContext; //security context handle






    }
}

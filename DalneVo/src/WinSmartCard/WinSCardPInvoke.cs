/*
 * The winscard.dll and scarddlg.dll imports in the shapes WinSCard calls. The reader and card
 * lists come back as ANSI multi-strings, so the ANSI entry points are used.
 */
using System;
using System.Runtime.InteropServices;

namespace DalneVo.WinSmartCard
{
    internal static class WinSCardPInvoke
    {
        [DllImport("winscard.dll")]
        internal static extern int SCardEstablishContext(uint dwScope, IntPtr pvReserved1, IntPtr pvReserved2, out IntPtr phContext);

        [DllImport("winscard.dll")]
        internal static extern int SCardReleaseContext(IntPtr hContext);

        [DllImport("winscard.dll", EntryPoint = "SCardListReadersA", CharSet = CharSet.Ansi)]
        internal static extern int SCardListReaders(IntPtr hContext, string mszGroups, byte[] mszReaders, ref int pcchReaders);

        [DllImport("winscard.dll", EntryPoint = "SCardListCardsA", CharSet = CharSet.Ansi)]
        internal static extern int SCardListCards(IntPtr hContext, byte[] pbAtr, IntPtr rgquidInterfaces, int cguidInterfaceCount, byte[] mszCards, ref int pcchCards);

        [DllImport("winscard.dll", EntryPoint = "SCardGetStatusChangeA", CharSet = CharSet.Ansi)]
        internal static extern int SCardGetStatusChange(IntPtr hContext, int dwTimeout, [In, Out] SCARD_READERSTATE[] rgReaderStates, int cReaders);

        [DllImport("scarddlg.dll")]
        internal static extern int SCardUIDlgSelectCardW(IntPtr pOpenCardName);
    }
}

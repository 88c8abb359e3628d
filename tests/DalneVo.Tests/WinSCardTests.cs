/*
 * Drives WinSCard against the card.txt of a StandInCard. It checks the reader list, card presence
 * and ATR, card names, and the reader-selection dialog. It also checks the failure when card.txt
 * has no reader line.
 */
using System.Linq;
using DalneVo.WinSmartCard;
using Xunit;

namespace DalneVo.Tests
{
    public class WinSCardTests
    {
        [Fact]
        public void Readers_CardState_CardsAndDialog()
        {
            using (new StandInCard())
            {
                var winSCard = new WinSCard();
                winSCard.EstablishContext();
                try
                {
                    Assert.Equal(new[] { "Reader A", "Reader B" }, winSCard.ListReaders());
                    // Only Reader B is named by the card= line, so Reader A reports no card.
                    Assert.False(winSCard.GetCardPresentState("Reader A", out _));
                    Assert.True(winSCard.GetCardPresentState("Reader B", out var atr));
                    // Only the first four bytes are compared; they are the bytes given by atr= in
                    // card.txt.
                    Assert.Equal(new byte[] { 0x3B, 0x8F, 0x80, 0x01 }, atr.Take(4));
                    Assert.Equal(new[] { "Test card" }, winSCard.ListCards(atr));
                    Assert.Equal("Reader B", winSCard.SelectCardReaderUsingDialog());
                }
                finally
                {
                    // In finally so the context is released even when an assertion above fails.
                    winSCard.ReleaseContext();
                }
            }
        }

        [Fact]
        public void NoReader_ListReadersThrows_AndTheDialogIsCancelled()
        {
            using (new StandInCard("ksp=Microsoft Smart Card Key Storage Provider\n"))
            {
                var winSCard = new WinSCard();
                winSCard.EstablishContext();
                var error = Assert.Throws<WinSCardException>(() => winSCard.ListReaders());
                // The exact HResult is compared, not just the exception type.
                Assert.Equal(unchecked((int)0x8010002E), error.HResult);
                Assert.Null(winSCard.SelectCardReaderUsingDialog());
                winSCard.ReleaseContext();
            }
        }
    }
}

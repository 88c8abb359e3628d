/*
 * Checks ScanModul's request validation by calling its private CheckInput through reflection,
 * along with scanner detection and language switching. The "WIA" collection makes these tests and
 * ScanningTests run one after another, because both set the process-wide WIA_VIRTUAL_SCANNERS
 * variable.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using ScanLibrary;
using Xunit;

namespace ScanLibrary.Tests
{
    // The WPF scan window cannot run under Mono (ScanDocuments does not even compile to code there), so the
    // request checks that ScanDocuments runs first are called directly; the scanner is the WIA stand-in's.
    [Collection("WIA")]
    public class ScanModulTests
    {
        private static void CheckInput(ScanModul modul, params ScanRequest[] requests)
        {
            // Looked up by name as a non-public instance method, so renaming it or changing its
            // parameter breaks this helper at run time, not at compile time.
            var check = typeof(ScanModul).GetMethod("CheckInput", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                check.Invoke(modul, new object[] { requests });
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the inner exception so that Assert.Throws sees ScanLibraryException
                // rather than the reflection wrapper.
                throw e.InnerException;
            }
        }

        private static ScanRequest Request(string name, int pages, int dpi, int maxSize)
        {
            var request = new ScanRequest();
            // Only the name, page count, dpi and maximum size vary between requests; the colour
            // type and the three trailing numbers are the same in every one.
            request.SetProperties(name, pages, ColorType.GrayScale, dpi, maxSize, 85, 54, 80);
            return request;
        }

        [Fact]
        public void EmptyRequestListIsBadParam()
        {
            var modul = new ScanModul();
            var e = Assert.Throws<ScanLibraryException>(() => CheckInput(modul));
            Assert.Equal((int)ScanLibraryException.HResultCodes.BAD_PARAM, e.HResult);
            Assert.Equal("Input is empty..", modul.LastErrorMessage);
        }

        /// <summary>
        /// Each row breaks one limit just beyond what RequestsAtTheLimitsPass accepts: a blank
        /// name, 0 or 3 pages, 99 or 651 dpi, or size 49.
        /// </summary>
        [Theory]
        [InlineData(" ", 1, 300, 100)]
        [InlineData("ID card", 0, 300, 100)]
        [InlineData("ID card", 3, 300, 100)]
        [InlineData("ID card", 2, 99, 100)]
        [InlineData("ID card", 2, 651, 100)]
        [InlineData("ID card", 2, 300, 49)]
        public void RequestOutOfRangeIsBadParam(string name, int pages, int dpi, int maxSize)
        {
            var modul = new ScanModul();
            // A valid request goes first, so each failing case shows that the check looks past the
            // first entry.
            var e = Assert.Throws<ScanLibraryException>(() => CheckInput(modul, Request("Passport", 1, 300, 100), Request(name, pages, dpi, maxSize)));
            Assert.Equal((int)ScanLibraryException.HResultCodes.BAD_PARAM, e.HResult);
            Assert.Equal("Request (list of scanned documents) is not valid.. ", modul.LastErrorMessage);
        }

        [Fact]
        public void RequestsAtTheLimitsPass()
        {
            // Accepted bounds: 1 to 2 pages, 100 to 650 dpi, and a size of 50 or more.
            CheckInput(new ScanModul(), Request("Passport", 1, 100, 50), Request("ID card", 2, 650, 50));
        }

        [Fact]
        public void DetectScannerFindsTheVirtualScanner()
        {
            Assert.True(new ScanModul().DetectScanner());
        }

        [Fact]
        public void DetectScannerWithoutScanners()
        {
            // ";" names no scanner; resetting to null in finally restores the default, under which
            // DetectScannerFindsTheVirtualScanner finds one.
            Environment.SetEnvironmentVariable("WIA_VIRTUAL_SCANNERS", ";");
            try
            {
                Assert.False(new ScanModul().DetectScanner());
            }
            finally
            {
                Environment.SetEnvironmentVariable("WIA_VIRTUAL_SCANNERS", null);
            }
        }

        [Fact]
        public void SetLanguageSwitchesTheTexts()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            var modul = new ScanModul();
            try
            {
                modul.SetLanguage(Lang.English);
                Assert.Equal("Next", Properties.Resources.Next);
                modul.SetLanguage(Lang.Slovak);
                Assert.Equal("Ďalej", Properties.Resources.Next);
                modul.SetLanguage(Lang.Czech);
                Assert.Equal("Další", Properties.Resources.Next);
            }
            finally
            {
                // SetLanguage changes the thread's cultures, so they are set back for the tests
                // that run later on this thread.
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;
            }
        }
    }
}

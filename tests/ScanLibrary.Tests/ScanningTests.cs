/*
 * Exercises Scanning with two scanners named through WIA_VIRTUAL_SCANNERS, which the constructor
 * sets and Dispose clears around each test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using ScanLibrary;
using Xunit;

namespace ScanLibrary.Tests
{
    // The scan window's scanner half without the window: choosing the scanner and scanning on the background.
    [Collection("WIA")]
    public class ScanningTests : IDisposable
    {
        public ScanningTests() => Environment.SetEnvironmentVariable("WIA_VIRTUAL_SCANNERS", "Flatbed A;Flatbed B");

        public void Dispose() => Environment.SetEnvironmentVariable("WIA_VIRTUAL_SCANNERS", null);

        [Fact]
        public void SelectsTheScannerByNameOrFallsBackToTheFirst()
        {
            var modul = new ScanModul();
            var scanning = new Scanning();
            Assert.Equal(2, scanning.GetCountOfScanners());

            scanning.SelectDeviceByID("Flatbed B");
            Assert.Equal("Flatbed B", scanning.ScannerName);
            // A separately made ScanModul sees the chosen scanner, so the selection is not held
            // only inside this Scanning.
            Assert.Equal("Flatbed B", modul.ScannerID);

            scanning.SelectDeviceByID("Missing");
            // An unknown name falls back to the first listed scanner instead of leaving no scanner
            // selected.
            Assert.Equal("Flatbed A", scanning.ScannerName);
            Assert.NotNull(scanning.ScanDevice);
        }

        [Fact]
        public void ScanCustomScansAPageAtTheRequestedResolution()
        {
            var modul = new ScanModul();
            var scanning = new Scanning();
            scanning.ScanCustom(2, 100);
            // Without a selected scanner, ScanCustom scans nothing and only records this message.
            Assert.Equal("Scanning without selected scanner..", modul.LastErrorMessage);

            scanning.SelectDeviceByID("Flatbed A");
            // The scan runs in the background; the test waits up to 30 seconds for
            // AsyncWorkCompleted.
            var done = new ManualResetEventSlim();
            scanning.AsyncWorkCompleted += done.Set;
            scanning.ScanCustom(2, 100);
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));

            var jpeg = (byte[])scanning.ImgResult.FileData.BinaryData;
            // FF D8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpeg[0], jpeg[1] });
            using (var image = Image.FromStream(new MemoryStream(jpeg)))
            {
                Assert.Equal(840, image.Width);
                Assert.Equal(1166, image.Height);
            }
        }
    }
}

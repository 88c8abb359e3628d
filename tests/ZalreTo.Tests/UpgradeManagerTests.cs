/*
 * Drives UpgradeManager against an in-process UpdateServer on a free loopback port. XDG_DATA_HOME
 * points at a fresh temp folder, so the files the manager writes land under that folder's
 * ZalreTo.Tests directory. Most tests publish a version, build a manager from this assembly, and
 * call CheckUpdate and then MakeUpdate. They read results from manager properties, the
 * UpgradeChanged event, files on disk, the shared log sink, and the code and message of the thrown
 * ZalreToException.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using DORTELOR.NET.Logging.Interface;
using DORTELOR.NET.Logging.MicrosoftExtensionsLogging;
using Microsoft.Extensions.Logging;
using Xunit;

namespace ZalreTo.Tests
{
    // Runs against the upgrade module stand-in and an in-process update server; the app is this test assembly
    // (product ZalreTo.Tests, file version 1.2.3.4). Needs MONO_IOMAP=all for the code's backslash paths.
    public class UpgradeManagerTests : IDisposable
    {
        /// <summary>
        /// Acts as both factory and logger: every category gets this same instance, and each record
        /// is queued as "Level:message" so asserts can match the level prefix too.
        /// </summary>
        private sealed class ListLoggerFactory : ILoggerFactory, ILogger
        {
            public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
            public ILogger CreateLogger(string categoryName) => this;
            public void AddProvider(ILoggerProvider provider) { }
            public void Dispose() { }
            public IDisposable BeginScope<TState>(TState state) => null;
            public bool IsEnabled(LogLevel logLevel) => true;
            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
                => Lines.Enqueue(logLevel + ":" + formatter(state, exception));
        }

        // The module keeps the logger record for the whole process, so the record lives as long.
        private static readonly ListLoggerFactory Sink = new ListLoggerFactory();
        /// <summary>
        /// Because these fields are static, all tests share the sink. Lines from earlier tests stay
        /// in Sink.Lines, which is why the asserts use Contains.
        /// </summary>
        private static readonly UnmanagedLoggerFactory Loggers = new UnmanagedLoggerFactory(Sink);
        private static readonly DORTELOR_LogInterface Logger = Loggers.CreateLogger("upgrade");

        private readonly Assembly _app = typeof(UpgradeManagerTests).Assembly;
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own GUID-named folder
        /// and sees no other test's files.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), "zalreto-" + Guid.NewGuid().ToString("N"));
        private readonly UpdateServer.UpdateServer _server;
        private readonly byte[] _msi = { 0xD0, 0xCF, 0x11, 0xE0, 1, 2, 3 };

        public UpgradeManagerTests()
        {
            Directory.CreateDirectory(_home);
            // Set before the server or any manager starts, so the download folder resolves under
            // _home.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);
            _server = new UpdateServer.UpdateServer(FreePort());
            _server.Start();
        }

        public void Dispose()
        {
            _server.Dispose();
            Directory.Delete(_home, true);
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free port, which is read back and released before the
            // server binds it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private string Download(string name) => Path.Combine(_home, "ZalreTo.Tests", "UpdateDownload", name);

        [Fact]
        public void CreateLoadsConfigurationFromTheAppsFileVersionInfo()
        {
            var manager = new UpgradeManager(_app, _server.UpgradeUrl, Logger, "DIST-1");

            // The same configuration line must appear in the module's own log, read through
            // TryGetUpgradeWrapperLog, and in the logger sink at Information level.
            const string line = "Configuration loaded: ZalreTo.Tests 1.2.3.4, distribution DIST-1, server ";
            Assert.Contains(line + _server.UpgradeUrl, manager.TryGetUpgradeWrapperLog());
            Assert.Contains("Information:" + line + _server.UpgradeUrl, Sink.Lines);
            Assert.True(Directory.Exists(Path.Combine(_home, "ZalreTo.Tests", "UpdateDownload")));
        }

        [Fact]
        public async Task CheckUpdateFindsNewerVersionAndRaisesUpgradeChanged()
        {
            _server.Publish("ZalreTo.Tests", "1.3.0.0", _msi);
            var manager = new UpgradeManager(_app, _server.UpgradeUrl, Logger);
            var raised = 0;
            manager.UpgradeChanged += () => raised++;

            await manager.CheckUpdate();

            Assert.True(manager.IsUpgradeAvailable);
            Assert.Equal("1.3.0.0", manager.NewVersionNumber);
            Assert.Equal(1, raised);
            // The check leaves a url file in the update folder pointing at the per-product
            // versions.xml on the server.
            Assert.EndsWith("/updates/ZalreTo.Tests/versions.xml", File.ReadAllText(Download("update/._DORTELOR_UPGRADE_url")).Trim());
        }

        [Fact]
        public async Task CheckUpdateWithoutNewerVersionLeavesNothingToUpdate()
        {
            _server.Publish("ZalreTo.Tests", "1.2.3.4", _msi);
            var manager = new UpgradeManager(_app, _server.UpgradeUrl, Logger);
            var raised = 0;
            manager.UpgradeChanged += () => raised++;

            await manager.CheckUpdate();

            Assert.False(manager.IsUpgradeAvailable);
            Assert.Null(manager.NewVersionNumber);
            Assert.Equal(0, raised);
            // With no newer version, MakeUpdate returns NoUpdateAvailable instead of throwing.
            Assert.Equal(UpdateResults.NoUpdateAvailable, await manager.MakeUpdate());
        }

        [Fact]
        public async Task MakeUpdateDownloadsTheMsiAndRunsTheInstaller()
        {
            _server.Publish("ZalreTo.Tests", "1.3.0.0", _msi);
            var manager = new UpgradeManager(_app, _server.UpgradeUrl, Logger);
            await manager.CheckUpdate();

            Assert.Equal(UpdateResults.Ok, await manager.MakeUpdate());

            var msi = Download("update/ZalreTo.Tests.msi");
            Assert.Equal(_msi, File.ReadAllBytes(msi));
            // %LocalAppData% in the MSI parameters is expanded and the MSI log's folder made.
            var run = File.ReadAllText(Download("installer_runs.txt"));
            // The recorded command must show the downloaded MSI path, the quiet and no-restart
            // flags, and a verbose log whose %LocalAppData% part became _home, joined with
            // backslashes as the code writes it.
            Assert.Contains($"timeout=42: msiexec /i \"{msi}\" /qn /norestart /l*v \"{_home}\\ZalreTo.Tests\\Logs\\update.log\"", run);
            Assert.True(Directory.Exists(Path.Combine(_home, "ZalreTo.Tests", "Logs")));
        }

        [Fact]
        public async Task MakeUpdateFailsWhenTheServerNoLongerOffersTheUpdate()
        {
            _server.Publish("ZalreTo.Tests", "1.3.0.0", _msi);
            var manager = new UpgradeManager(_app, _server.UpgradeUrl, Logger);
            await manager.CheckUpdate();
            // Publishing an older version after the check stops the server offering the update, so
            // the download inside MakeUpdate fails with the module's step text in the message.
            _server.Publish("ZalreTo.Tests", "1.2.0.0", _msi);

            var e = await Assert.ThrowsAsync<ZalreToException>(() => manager.MakeUpdate());

            Assert.Equal(ZalreToErrorCodes.DownloadUpgradeFilesFailed, e.ErrorCode);
            Assert.Contains("1. Download files - HRes: ERR_DOWNLOAD_UPDATES_FAILED", e.Message);
        }

        [Fact]
        public async Task CheckUpdateWithoutServerThrowsWithTheModuleLogAndWritesTheEventLog()
        {
            var eventLog = Path.Combine(_home, "eventlog");
            // Routes the event log into a local folder so the entry can be read as a file; the
            // finally block clears the variable again.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventLog);
            try
            {
                // FreePort returns a port that nothing listens on, so the server never answers; no
                // logger is passed here.
                var manager = new UpgradeManager(_app, $"http://127.0.0.1:{FreePort()}/cgi-bin/upgradeapp.cgi");

                var e = await Assert.ThrowsAsync<ZalreToException>(() => manager.CheckUpdate());

                Assert.Equal(ZalreToErrorCodes.CheckUpdateAvailableFailed, e.ErrorCode);
                Assert.Contains("--- BEGIN dortelor_update_klient log ---", e.Message);
                Assert.Contains("[ERROR] Upgrade server did not answer", e.Message);
                var entry = File.ReadAllText(Directory.GetFiles(Path.Combine(eventLog, "Application"))[0]);
                Assert.Contains("InstanceID: 4", entry);
                Assert.Contains("Upgrade server did not answer", entry);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
            }
        }

        [Fact]
        public void CreateWithoutUpgradeUrlFailsLoadConfig()
        {
            // An empty upgrade URL already fails in the constructor.
            var e = Assert.Throws<ZalreToException>(() => new UpgradeManager(_app, "", Logger));

            Assert.Equal(ZalreToErrorCodes.DortelorUpgradeLoadConfig, e.ErrorCode);
        }

        [Fact]
        public void AppVersionParsesComparesAndPrints()
        {
            var v = new AppVersion("1.10.2.3");

            Assert.Equal("1.10.2.3", v.ToString());
            Assert.True(v == new AppVersion(1, 10, 2, 3));
            Assert.True(v > new AppVersion("1.9.99.99"));
            Assert.True(v < new AppVersion("1.10.2.4"));
            Assert.True(v >= new AppVersion("1.10.2.3") && v <= new AppVersion("2.0.0.0"));
            Assert.False(v < new AppVersion("1.10.2.3"));
        }
    }
}

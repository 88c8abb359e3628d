using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using DORTELOR.NET.Logging.Interface;
using X64 = DORTELOR.NET.Upgrade.dortelor_upgrade_klient.x64.Native;
using X86 = DORTELOR.NET.Upgrade.dortelor_upgrade_klient.x86.Native;

namespace ZalreTo.Core
{
    /// <summary>
    /// Managed wrapper of the dortelor_upgrade_klient module; calls the x64 or x86 build after the process.
    /// </summary>
    public class DORTELORUpgrade
    {
        // DORTELOR_LOGLEVELS
        private const int LOG_LEVEL_INFO = 4;
        private const int LOG_LEVEL_DEBUG = 5;

        private static readonly bool Is64 = Environment.Is64BitProcess;

        // The module keeps the logger record's function pointers, so the record must stay alive with this wrapper.
        private readonly DORTELOR_LogInterface _logger;

        public DORTELORUpgrade(DORTELOR_LogInterface logger, Config config)
        {
            _logger = logger;
            if (logger != null && (Is64 ? X64.dortelor_upgrade_klient_InitializeLogging(logger.Handle, true)
                                        : X86.dortelor_upgrade_klient_InitializeLogging(logger.Handle, true)) == 0)
                throw new DortelorUpgradeCoreNetException(DORTELORUpgradeResult.ERR_INIT_LOGGING_FAILED, "dortelor_upgrade_klient_InitializeLogging");

            Check(Is64 ? X64.ICAUPGR_Init() : X86.ICAUPGR_Init(), "ICAUPGR_Init");
            var level = config.DebugLog ? LOG_LEVEL_DEBUG : LOG_LEVEL_INFO;
            Check(Is64 ? X64.ICAUPGR_SetLogLevel(level) : X86.ICAUPGR_SetLogLevel(level), "ICAUPGR_SetLogLevel");
            Check(config.Load(st => Is64 ? X64.ICAUPGR_LoadConfiguration_C(st) : X86.ICAUPGR_LoadConfiguration_C(st)), "ICAUPGR_LoadConfiguration_C");
        }

        private static void Check(DORTELORUpgradeResult result, string function)
        {
            if (result != DORTELORUpgradeResult.OK)
                throw new DortelorUpgradeCoreNetException(result, function);
        }

        /// <summary>
        /// Asks the upgrade server for a newer version; returns whether there is one and its number. The number is text:
        /// Mono crashes after unloading an AppDomain in which a task of a tuple holding this assembly's Version faulted.
        /// </summary>
        public Task<(bool needToUpdate, string remoteVersion)> CheckUpdateAvailableAsync() => Task.Run(() =>
        {
            var needToUpdate = false;
            var remoteVersion = new Version();
            DORTELORUpgradeResult res;
            unsafe
            {
                res = Is64 ? X64.ICAUPGR_CheckUpdates_C(&remoteVersion, ref needToUpdate)
                           : X86.ICAUPGR_CheckUpdates_C(&remoteVersion, ref needToUpdate);
            }
            Check(res, "ICAUPGR_CheckUpdates_C");
            return (needToUpdate, remoteVersion.ToString());
        });

        /// <summary>
        /// Downloads the available update; returns the module's result.
        /// </summary>
        public Task<DORTELORUpgradeResult> DownloadUpdateAsync()
            => Task.Run(() => Is64 ? X64.ICAUPGR_DownloadUpdates_C() : X86.ICAUPGR_DownloadUpdates_C());

        public DORTELORUpgradeResult RunExternalInstallerUsingIM(InstallerParams installerParams)
            => Is64 ? X64.ICAUPGR_RunExternalInstallerUsingIM((int)installerParams.Environment, installerParams.InstallerFile,
                                                              installerParams.MsiMethod, installerParams.MsiParameters, installerParams.TimeoutSec)
                    : X86.ICAUPGR_RunExternalInstallerUsingIM((int)installerParams.Environment, installerParams.InstallerFile,
                                                              installerParams.MsiMethod, installerParams.MsiParameters, installerParams.TimeoutSec);

        /// <summary>
        /// Returns the module's log buffer.
        /// </summary>
        public string GetLog()
        {
            var buffer = IntPtr.Zero;
            Check(Is64 ? X64.ICAUPGR_GetLog_C(ref buffer, false) : X86.ICAUPGR_GetLog_C(ref buffer, false), "ICAUPGR_GetLog_C");
            try
            {
                return Marshal.PtrToStringAnsi(buffer);
            }
            finally
            {
                if (Is64) X64.ICAUPGR_FreeLogBuffer(buffer); else X86.ICAUPGR_FreeLogBuffer(buffer);
            }
        }
    }
}

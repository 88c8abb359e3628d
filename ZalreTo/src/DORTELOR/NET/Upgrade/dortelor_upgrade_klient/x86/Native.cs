using System;
using System.Runtime.InteropServices;
using ZalreTo.Core;

namespace DORTELOR.NET.Upgrade.dortelor_upgrade_klient.x86
{
    internal class Native   // for upgrade
    {
        const string DLL_NAME = @"dortelor_upgrade_klient\x86\dortelor_upgrade_klient.dll";
        
        // Uspesne: BYTES_COPIED
        // Chyba: 0
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern byte dortelor_upgrade_klient_InitializeLogging(IntPtr pfn, bool initSupportLibs);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DORTELORUpgradeResult dortelor_upgrade_klient_UnInitializeLogging();

        // Description: Uspesne: BYTES_COPIED
        // Chyba: 0
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern byte dortelor_upgrade_klient_GetVersionString_C(ref IntPtr version);

        //
        // Initializes the DORTELOR Upgrade Management.
        //
        //Parameters:
        // - initXmlParser - true by default.
        // 
        // Return value: DORTELOR_UPGRADE_OK - Success.
        //
        // Description: Does not support logging interface configuration. If initXmlParser is true parser will be initialized in-place otherwise function call ICAUPGR_InitializeXmlParser() is required. 
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DORTELORUpgradeResult ICAUPGR_Init(bool initXmlParser = true);
        
        // Frees a string allocated by the DLL. It is allocated in function dortelor_upgrade_klient_GetVersionString. 
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DORTELORUpgradeResult dortelor_upgrade_klient_FreeString(IntPtr str);

        // 
        // Loads the configuration of the Upgrade.
        // 
        // Parameters:
        //  - config - Config of Upgrade.
        //
        // Return value: DORTELOR_UPGRADE_OK - Success.
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DORTELORUpgradeResult ICAUPGR_LoadConfiguration_C(ConfigSt config);

        //
        // Function verifies whether the new version is available.
        //
        // Parameters: 
        //  - remoteVerion - Pointer to the new version. Required and copied only if new version is available (needToUpdate is true). Is optional and can be NULL pointer.
        //  - needToUpdate - Is new version available (true => yes)
        //
        // Return value: DORTELOR_UPGRADE_OK - Success.
        //
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe DORTELORUpgradeResult ICAUPGR_CheckUpdates_C(ZalreTo.Core.Version* remoteVersion, ref bool needToUpdate);

        // Downloads the available updates
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DORTELORUpgradeResult ICAUPGR_DownloadUpdates_C();

        //
        // Executes a msi command with specified parameters
        //      e.g.
        //      msiexec /i <FileName> /ac /qn /norestart /l*v <LogFile>
        // 
        // ARGUMENTS:
        //  - environment    - the environment 
        //  - installer_file - path to the installer file
        //  - msi_method     - MSI installation method
        //  - msi_parameters - the MSI command with parameters, e.g. /quiet
        //  - msitimeout     - the timeout in seconds
        // 
        // RETURN VALUE:
        //  - result of the external installer start
        // 
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DORTELORUpgradeResult ICAUPGR_RunExternalInstallerUsingIM(int environment, 
                                                                                    [MarshalAs(UnmanagedType.LPWStr)] string installer_file,
                                                                                    [MarshalAs(UnmanagedType.LPWStr)] string msi_method,
                                                                                    [MarshalAs(UnmanagedType.LPWStr)] string msi_parameters, 
                                                                                    int msitimeout);

        //
        // Closes wrapper external DORTELOR_Upgrade reference.
        // NOTE: must be called when updater application is closed
        //
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DORTELORUpgradeResult ICAUPGR_Close();

        /*
    * Returns the content of the current log buffer as an allocated string.
    * ARGUMENTS:
    *  - Pointer to buffer. Please, Note that the memory for the buffer is allocated and
    *  - the client should free it via a library call.
    *  - clearAfterRead - If true the log buffer is cleared in memory after
    * SECTION: DORTELOR Upgrade Client module API
    */
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DORTELORUpgradeResult ICAUPGR_GetLog_C(ref IntPtr pOutBuffer, bool clearAfterRead);

        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DORTELORUpgradeResult ICAUPGR_FreeLogBuffer(IntPtr buffer);

        //
        // Sets the level of the log messages (DORTELOR_LOGLEVELS)
        // 
        // SECTION: DORTELOR Upgrade Client module API
        //Global helper functions
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DORTELORUpgradeResult ICAUPGR_SetLogLevel(int level);
    }
}

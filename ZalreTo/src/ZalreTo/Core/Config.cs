/*
 * Holds the settings for the native upgrade module. Config keeps ten managed strings plus the
 * version, language and debug flag. Its Load method turns the strings into UTF-16 unmanaged
 * pointers, packs everything into the blittable ConfigSt, passes that to the supplied call and
 * frees the pointers afterwards. Version mirrors a native four-uint record, and InstallerParams
 * bundles the arguments for running an external installer.
 */
using System;
using System.Runtime.InteropServices;

namespace ZalreTo.Core
{
    /// <summary>
    /// Sequential layout of four uints; the field order must match the native record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Version
    {
        public uint Major;
        public uint Minor;
        public uint Build;
        public uint Revision;

        public Version(uint major, uint minor, uint build, uint revision)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
        }

        public override string ToString() => $"{Major}.{Minor}.{Build}.{Revision}";
    }

    /// <summary>
    /// The configuration as ICAUPGR_LoadConfiguration_C takes it by value. The strings are UTF-16 in unmanaged memory,
    /// which keeps the struct blittable: Mono copies a non-blittable by-value struct over 80 bytes with managed code
    /// after the call has entered its GC-safe state, and a collection requested then aborts the process.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ConfigSt
    {
        /// <summary>
        /// Each pointer field is either IntPtr.Zero or a UTF-16 string; the field order must match
        /// the native struct.
        /// </summary>
        public IntPtr ApplicationName;
        public IntPtr DistribId;
        public IntPtr UpgradeUrl;
        public IntPtr UpgradeDirectory;
        public IntPtr LibPath;
        public IntPtr UpgradeLogPath;
        public IntPtr DownloadPath;
        public IntPtr UpgradeLogFile;
        public IntPtr AppDir;
        public IntPtr XmlModelPath;
        public Version AppVersion;
        public Language Language;
        /// <summary>
        /// An int instead of bool keeps the struct blittable; Load writes 1 or 0.
        /// </summary>
        public int DebugLog;
    }

    public class Config
    {
        /// <summary>
        /// The array order is the order Load maps to p[0]..p[9], so a new string must be added at
        /// the same index in both places.
        /// </summary>
        private readonly string[] _strings;

        public Version AppVersion { get; }
        public Language Language { get; }
        public bool DebugLog { get; }

        public Config(string applicationName, string distribId, string upgradeUrl, string upgradeDirectory, string libPath,
                      string upgradeLogPath, string downloadPath, string upgradeLogFile, string appDir, string xmlModelPath,
                      Version appVersion, Language language, bool debugLog)
        {
            _strings = new[] { applicationName, distribId, upgradeUrl, upgradeDirectory, libPath,
                               upgradeLogPath, downloadPath, upgradeLogFile, appDir, xmlModelPath };
            AppVersion = appVersion;
            Language = language;
            DebugLog = debugLog;
        }

        /// <summary>
        /// Calls <paramref name="load"/> with the settings; their strings stay allocated for that call only.
        /// </summary>
        public DORTELORUpgradeResult Load(Func<ConfigSt, DORTELORUpgradeResult> load)
        {
            // A null string becomes IntPtr.Zero, and every other string gets its own allocation.
            var p = Array.ConvertAll(_strings, s => s == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(s));
            try
            {
                return load(new ConfigSt
                {
                    ApplicationName = p[0], DistribId = p[1], UpgradeUrl = p[2], UpgradeDirectory = p[3], LibPath = p[4],
                    UpgradeLogPath = p[5], DownloadPath = p[6], UpgradeLogFile = p[7], AppDir = p[8], XmlModelPath = p[9],
                    AppVersion = AppVersion,
                    Language = Language,
                    DebugLog = DebugLog ? 1 : 0,
                });
            }
            finally
            {
                // Runs even when load throws. FreeHGlobal does nothing for IntPtr.Zero, so null
                // entries need no special case.
                Array.ForEach(p, Marshal.FreeHGlobal);
            }
        }
    }

    /// <summary>
    /// Read-only values set once in the constructor; Environment is cast to int when passed to the
    /// native call.
    /// </summary>
    public class InstallerParams
    {
        public DORTELORUpgrEnvironment Environment { get; }
        public string InstallerFile { get; }
        public string MsiMethod { get; }
        public string MsiParameters { get; }
        public int TimeoutSec { get; }

        public InstallerParams(DORTELORUpgrEnvironment environment, string installerFile, string msiMethod, string msiParameters, int timeoutSec)
        {
            Environment = environment;
            InstallerFile = installerFile;
            MsiMethod = msiMethod;
            MsiParameters = msiParameters;
            TimeoutSec = timeoutSec;
        }
    }
}

using System.Runtime.InteropServices;

namespace ZalreTo.Core
{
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
    /// The configuration as ICAUPGR_LoadConfiguration_C takes it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ConfigSt
    {
        public string ApplicationName;
        public string DistribId;
        public string UpgradeUrl;
        public string UpgradeDirectory;
        public string LibPath;
        public string UpgradeLogPath;
        public string DownloadPath;
        public string UpgradeLogFile;
        public string AppDir;
        public string XmlModelPath;
        public Version AppVersion;
        public Language Language;
        public bool DebugLog;
    }

    public class Config
    {
        public ConfigSt Settings { get; }

        public Config(string applicationName, string distribId, string upgradeUrl, string upgradeDirectory, string libPath,
                      string upgradeLogPath, string downloadPath, string upgradeLogFile, string appDir, string xmlModelPath,
                      Version appVersion, Language language, bool debugLog)
        {
            Settings = new ConfigSt
            {
                ApplicationName = applicationName,
                DistribId = distribId,
                UpgradeUrl = upgradeUrl,
                UpgradeDirectory = upgradeDirectory,
                LibPath = libPath,
                UpgradeLogPath = upgradeLogPath,
                DownloadPath = downloadPath,
                UpgradeLogFile = upgradeLogFile,
                AppDir = appDir,
                XmlModelPath = xmlModelPath,
                AppVersion = appVersion,
                Language = language,
                DebugLog = debugLog,
            };
        }
    }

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

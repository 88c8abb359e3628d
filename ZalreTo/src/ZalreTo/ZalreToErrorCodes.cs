/*
 * Codes carried by ZalreToException to name the failed upgrade step, and the UpdateResults
 * outcomes the service reports.
 */
namespace ZalreTo
{
    public enum ZalreToErrorCodes
    {
        /// <summary>
        /// Implicit values run from 0 here to 9 at DownloadUpdateMsiFileFailed; UpdateFailed writes
        /// them as event ids.
        /// </summary>
        Undefined,
        DortelorUpgradeSetLogLevel,
        DortelorUpgradeLoadConfig,
        DortelorUpgradeInit,
        CheckUpdateAvailableFailed,
        DownloadUpgradeFilesFailed,
        FileWithVersionUrlNotFound,
        DownloadVersionXmlFileFailed,
        MsiFileDownloadedButNotSaved,
        DownloadUpdateMsiFileFailed,
    }

    public enum UpdateResults
    {
        NoUpdateAvailable,
        Ok,
        Failed,
        AppShutdownNeeded,
    }

    public delegate void UpgrateChangedEventHandler();
}

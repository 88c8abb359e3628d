/*
 * Drives an application self-update through the dortelor_upgrade_klient wrapper. Construction
 * reads product name and file version from the given assembly, derives the download and MSI paths
 * and creates the wrapper. IsUpgradeAvailable asks the wrapper whether an update exists and, if
 * so, downloads the update files and parses versions.xml. DownloadAndInstall downloads again, also
 * saves the MSI, runs the installer through the wrapper and maps its result to UpdateResults.
 * Failures go through UpdateFailed, which may write the wrapper log to the Application event log
 * and then throws a ZalreToException. versionXml is set by the download paths and read by
 * NewVersion and InstallMSI.
 */
using DORTELOR.NET.Logging.Interface;
using ZalreTo.Core;
using ZalreTo.Utils;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace ZalreTo
{
    internal class UpgradeService
    {
        private const int ICAUPGR_OK = 0;
        private const int ICAUPGR_ERR_BASE = 8000;
        private const int ICAUPGR_TERMINATE_APP = 7999;
        private const int ICAUPGR_ERR_RUN_UPDATE_PROCCESS_FAILED = 8033;
        private const int timeout_sec = 42;

        /// <summary>
        /// Null until a download path builds it from the URL file; NewVersion and InstallMSI read
        /// its values.
        /// </summary>
        private VersionXml versionXml;
        /// <summary>
        /// Both are set once in InitUpgradeWrapper: downloadPath is the UpdateDownload folder with
        /// a trailing separator, and msiPath is the MSI file inside its update subfolder.
        /// </summary>
        private string downloadPath;
        private string msiPath;

        private DORTELORUpgrade _upgradeWrapper;

        /// <summary>
        /// True only when the log-interface constructor got a null interface; then UpdateFailed
        /// also writes the wrapper log to the Windows event log.
        /// </summary>
        bool writeEventLog;

        /// <summary>
        /// The (string)null cast picks the string-distroId overload, so distroId is null here
        /// rather than DISTRIB_DEFAULT, and no log interface is passed.
        /// </summary>
        public UpgradeService(Assembly appAssembly, string upgradeServerUrl)
            : this(appAssembly, upgradeServerUrl, (string)null)
        {
        }

        public UpgradeService(Assembly appAssembly, string upgradeServerUrl, string distroId = UpgradeManager.DISTRIB_DEFAULT)
        {
            writeEventLog = false;
            InitUpgradeWrapper(appAssembly, upgradeServerUrl, null, distroId);
        }

        public UpgradeService(Assembly appAssembly, string upgradeServerUrl,
                                    DORTELOR_LogInterface dortelorLogInterface, string distroId = UpgradeManager.DISTRIB_DEFAULT)
        {
            writeEventLog = (dortelorLogInterface is null);
            InitUpgradeWrapper(appAssembly, upgradeServerUrl, dortelorLogInterface, distroId);
        }

        #region Public properties    
        public string NewVersion
        {
            get { return versionXml?.NewVersion ?? null; }
        }
        #endregion

        #region Private methods
        private void InitUpgradeWrapper(Assembly appAssembly, string upgradeServerUrl, 
                                         DORTELOR_LogInterface dortelorLogInterface, string distroId = UpgradeManager.DISTRIB_DEFAULT)
        {
            var version = FileVersionInfo.GetVersionInfo(appAssembly.Location);
            var urlupgrade = upgradeServerUrl;
            var updateClientDirPath = DirectoryUtils.GetAssemblyDirectory(appAssembly);
            var upgradeDirectory = "DORTELOR_UPGRADE";
            var applicationName = version.ProductName;
            var distribId = distroId;
            var libPath = updateClientDirPath;

            var updatedir = DirectoryUtils.GetAppWorkingDirectory(appAssembly) + "UpdateDownload\\";
            Directory.CreateDirectory(updatedir);

            downloadPath = updatedir;
            msiPath = updatedir + $@"update\{version.ProductName}.msi";

            var upgradelogfile = version.ProductName + ".log";
            var upgradelogpath = updateClientDirPath;
            var xmlModelPath = updateClientDirPath + "dortelor_upgrade_klient\\RelaxNG";
            var language = Language.cz;
            var appDir = DirectoryUtils.GetExecutePath(appAssembly);
        
            var appver = new Core.Version((uint)version.FileMajorPart,
                                          (uint)version.FileMinorPart,
                                          (uint)version.FileBuildPart, 
                                          (uint)version.FilePrivatePart);
                    
            var config = new Config(applicationName, distribId, urlupgrade, upgradeDirectory, libPath, upgradelogpath,
                                    downloadPath, upgradelogfile, appDir, xmlModelPath, appver, language, false);

            try
            {
                _upgradeWrapper = new DORTELORUpgrade(dortelorLogInterface, config);
            }
            catch (DortelorUpgradeCoreNetException e)
            {
                // Bad log level maps to DortelorUpgradeSetLogLevel, missing or bad config to
                // DortelorUpgradeLoadConfig, and anything else, e.g. ERR_NOT_INITIALIZED (8004),
                // to DortelorUpgradeInit.
                var errCode = e.ErrorCode switch
                {
                    DORTELORUpgradeResult.ERR_BAD_LOG_LEVEL => ZalreToErrorCodes.DortelorUpgradeSetLogLevel,
                    DORTELORUpgradeResult.ERR_NO_CONFIG or DORTELORUpgradeResult.ERR_BAD_CONFIG => ZalreToErrorCodes.DortelorUpgradeLoadConfig,
                    _ => ZalreToErrorCodes.DortelorUpgradeInit,
                };
                // Only the message, which names the native function and code, is carried over; the
                // original exception is not attached as inner.
                throw new ZalreToException(errCode, e.Message);
            }
        }

        //return true if it donwload OK, false if error occured
        private async Task<bool> DownloadAsync()
        {
            // Download update files
            //Main call to download updates. After it update MSI is stored in <downloadPath>\update folder
            var res = await _upgradeWrapper.DownloadUpdateAsync();
            // Any non-zero result stops here: UpdateFailed throws in every path, carrying the
            // wrapper log.
            if (res != ICAUPGR_OK)
            {
                UpdateFailed(ZalreToErrorCodes.DownloadUpgradeFilesFailed,
                        $"1. Download files - HRes: {res}.");
                return false;
            }

            //Load URL from "file:\\"
            //Must be stored in DORTELOR_UPGRADE_url file for further processing
            var dortelorUpgradeFile = downloadPath + @"update\._DORTELOR_UPGRADE_url";
            // The URL of versions.xml is taken from this file in the update folder; without it the
            // later steps have nothing to fetch.
            if (!File.Exists(dortelorUpgradeFile))
            {
                UpdateFailed(ZalreToErrorCodes.FileWithVersionUrlNotFound,
                        $"2. Get URL of versions.xml - File not exist: {dortelorUpgradeFile}.");
                return false;
            }

            var url = File.ReadAllText(dortelorUpgradeFile)?.Trim();

            // Iniitalize VersionXml object
            versionXml = new VersionXml(url);

            // Download and parse versions.xml
            try
            {
                await versionXml.DownloadXmlAndParse();
            }
            catch (Exception e)
            {
                // Any failure to fetch or parse versions.xml becomes DownloadVersionXmlFileFailed
                // with the cause as inner exception; this path skips UpdateFailed, so no event log
                // entry is written.
                throw new ZalreToException(ZalreToErrorCodes.DownloadVersionXmlFileFailed,
                        $"3. Download versions.xml - FAILED.", e);
            }

            // Download Msi (new version of app) to a path (destination)
            try
            {
                // A false result means the MSI was not saved at msiPath; the ZalreToException
                // thrown here passes the filter below unwrapped and keeps its own code.
                if (!(await versionXml.DownloadMsiAsync(msiPath)))
                {
                    throw new ZalreToException(ZalreToErrorCodes.MsiFileDownloadedButNotSaved,
                        $"MSI update file was not saved on storage");
                }
            }
            catch (Exception e) when (!(e is ZalreToException))
            {
                throw new ZalreToException(ZalreToErrorCodes.DownloadUpdateMsiFileFailed,
                        $"4. Download MSI to file - FAILED.", e);
            }
            return true;
        }

        /// <summary>
        /// Expands %LocalAppData% in the MSI parameters and makes sure the log directory they name
        /// exists. Example: with local app data C:\L, /l*v "%LocalAppData%\Foo\i.log" becomes /l*v
        /// "C:\L\Foo\i.log", and C:\L\Foo is created if missing.
        /// </summary>
        private string TransformMsiParamPath(string msiParams)
        {
            if (string.IsNullOrEmpty(msiParams))
            {
                return "";
            }

            string msiParamsTransf = msiParams;
            // Matched with case-sensitive Contains and Replace, so %localappdata% is left as is;
            // parameters without the token are returned unchanged.
            const string localAppDataVar = "%LocalAppData%";
            var localAppDataDir = DirectoryUtils.GetAppDataLocal();

            // fix log path
            if (msiParams.Contains(localAppDataVar))
            {
                // fix of MSI parameters, closing directories in MSI LOG path
                msiParamsTransf = msiParams.Replace(localAppDataVar, localAppDataDir);

                // fix to avoid MSI install failures, when product name contains dots '.' in its name
                try
                {
                    // GetMsiLoggingDirectory gives null when no /l or -l option with a path is
                    // found or the path has no directory part; then nothing is created, and any
                    // error here is swallowed.
                    string path = DirectoryUtils.GetMsiLoggingDirectory(msiParamsTransf);
                    if (!string.IsNullOrWhiteSpace(path) && 
                        !Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                catch(Exception) { }
            }
            return msiParamsTransf;
        }

        private UpdateResults InstallMSI()
        {
            string msiParamsTransf = TransformMsiParamPath(versionXml.MsiParameters);

            // The MSI path comes from versionXml.MsiFilePath, not from the msiPath field; the
            // environment is always Prod.
            var msiParams = new InstallerParams(DORTELORUpgrEnvironment.Prod, versionXml.MsiFilePath, versionXml.MsiMethod, msiParamsTransf, timeout_sec);
            var res = _upgradeWrapper.RunExternalInstallerUsingIM(msiParams);

            // TERMINATE_APP (7999) becomes AppShutdownNeeded, OK becomes Ok, and any other code,
            // e.g. ERR_RUN_UPDATE_PROCCESS_FAILED (8033), becomes Failed.
            if (res == DORTELORUpgradeResult.TERMINATE_APP)
            {
                return UpdateResults.AppShutdownNeeded;
            }
            else if (res != DORTELORUpgradeResult.OK)
            {
                return UpdateResults.Failed;
            }
            else
            {
                return UpdateResults.Ok;
            }
        }

        private void UpdateFailed(ZalreToErrorCodes errorCode, string msg)
        {
            if (writeEventLog)
            {
                using (EventLog eventLog = new EventLog("Application"))
                {
                    eventLog.Source = "Application";
                    // The event id is the ZalreTo code, e.g. 5 for DownloadUpgradeFilesFailed, and
                    // the category is 8000; if the wrapper has no log, a placeholder text is
                    // written.
                    eventLog.WriteEntry(_upgradeWrapper.GetLog() ?? "COULD NOT GET LOG", EventLogEntryType.Error, (int)errorCode, ICAUPGR_ERR_BASE);
                }
            }
            ThrowOnUpdateFailed(errorCode, msg);
        }

        private void ThrowOnUpdateFailed(ZalreToErrorCodes errorCode, string msg)
        {
            string wrapperLog;
            try
            {
                wrapperLog = _upgradeWrapper.GetLog();
            }
            catch(Exception e)
            {
                // If reading the log fails, the message says so and the read error becomes the
                // inner exception.
                throw new ZalreToException(errorCode, $"Message: {msg} {Environment.NewLine}Could not get more information from upgrade wrapper log (Exception occured while getting log)", e);
            }
            // A non-empty log is embedded after msg between BEGIN and END marker lines.
            if (!string.IsNullOrEmpty(wrapperLog))
            {
                throw new ZalreToException(errorCode, $"Message: {msg} {Environment.NewLine}dortelor_update_klient log: " +
                                                            $"{Environment.NewLine}{Environment.NewLine}--- BEGIN dortelor_update_klient log ---{Environment.NewLine}" +
                                                            $"{wrapperLog}" +
                                                            $"--- END dortelor_update_klient log ---{Environment.NewLine}");
            }
            else
            {
                // With a null or empty log only the code is carried; msg is not part of this
                // exception.
                throw new ZalreToException(errorCode);
            }
        }
        #endregion

        #region Public methods        
        /// <summary>
        /// Checks if upgrade is available for user and if so it is downloaded to default update path
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsUpgradeAvailable()
        {
            //Check MSI if exist if so delete it
            if (File.Exists(msiPath))
            {
                File.Delete(msiPath);
            }

            //checks if update is available
            var needToUpdate = false;
            // Only the availability flag of the returned tuple is used; a wrapper exception
            // becomes CheckUpdateAvailableFailed through UpdateFailed, which throws.
            try
            {
                (needToUpdate, _) = await _upgradeWrapper.CheckUpdateAvailableAsync();
            }
            catch (DortelorUpgradeCoreNetException e)
            {
                UpdateFailed(ZalreToErrorCodes.CheckUpdateAvailableFailed, e.Message);
            }

            // When an update is available, the files are downloaded and versions.xml is parsed so
            // that NewVersion can be read; the MSI itself is fetched only by DownloadAndInstall.
            if (needToUpdate)
            {
                //downloads update to machine if update is available
                try
                {
                    await _upgradeWrapper.DownloadUpdateAsync();
                }
                catch (DortelorUpgradeCoreNetException e)
                {

                    UpdateFailed(ZalreToErrorCodes.DownloadUpgradeFilesFailed, e.Message);
                }            

                //Load URL from "file:\\"
                //Must be stored in DORTELOR_UPGRADE_url file for further processing
                var dortelorUpgradeFile = downloadPath + @"update\._DORTELOR_UPGRADE_url";
                if (!File.Exists(dortelorUpgradeFile))
                {
                    UpdateFailed(ZalreToErrorCodes.FileWithVersionUrlNotFound,
                            $"2. Get URL of versions.xml - File not exist: {dortelorUpgradeFile}.");
                    return false;
                }

                var url = File.ReadAllText(dortelorUpgradeFile)?.Trim();

                // Iniitalize VersionXml object
                versionXml = new VersionXml(url);

                // Download and parse versions.xml
                try
                {
                    await versionXml.DownloadXmlAndParse();
                }
                catch (Exception e)
                {
                    // Unlike DownloadAsync, a versions.xml failure here goes through UpdateFailed,
                    // so it may reach the event log, and only the cause's message is kept.
                    UpdateFailed(ZalreToErrorCodes.DownloadVersionXmlFileFailed,
                            e.Message);
                }
            }

            return needToUpdate;
        }

        /// <summary>
        /// Downloads new version and tries to install it to machine.
        /// </summary>
        /// <returns></returns>
        public async Task<UpdateResults> DownloadAndInstall()
        {
            // DownloadAsync throws on its failures, so InstallMSI runs only after a complete
            // download and decides between Ok, Failed and AppShutdownNeeded.
            var result = await DownloadAsync() ? InstallMSI() : UpdateResults.Failed;

            return result;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Tries to get the last uprate log from update wrapper
        /// </summary>
        /// <returns>Content of the update wrapper log or null</returns>
        public string TryGetDortelorUpgradeLog()
        {
            try
            {
                if (_upgradeWrapper != null)
                    return _upgradeWrapper.GetLog();
                else
                    return null;
            }
            catch (Exception)
            {

                return null;
            }
        }
        #endregion
    }
}

/*
 * Wraps an UpgradeService in a two-step upgrade flow. CheckUpdate asks the service whether a newer
 * version exists and caches the answer, and MakeUpdate downloads and installs only when that
 * cached answer is true. Callers must therefore await CheckUpdate before MakeUpdate, or MakeUpdate
 * returns NoUpdateAvailable without contacting the service. The service is created once in the
 * constructor and is shared by every method and property.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using DORTELOR.NET.Logging.Interface;

namespace ZalreTo
{
    public class UpgradeManager
    {
        /// <summary>
        /// These are the upgrade endpoints for the dev, test and production environments; the
        /// constructors accept any URL, so callers are not limited to these three.
        /// </summary>
        public const string UrlUpgrade_Dev = "http://dev.updates.example:5557/cgi-bin/upgradeapp.cgi";
        public const string UrlUpgrade_Test = "http://tests.updates.example/cgi-bin/upgradeapp.cgi";
        public const string UrlUpgrade_Prod = "http://update.updates.example/cgi-bin/upgradeapp.cgi";

        public const string DISTRIB_DEFAULT = "DEFAULT";

        readonly Assembly _appAssembly;
        readonly UpgradeService _upgradeService;
        readonly DORTELOR_LogInterface _dortelorLogger;

        /// <summary>
        /// Both public constructors lead here, passing the URL and the assembly in swapped order;
        /// the overload without a logger passes null for it.
        /// </summary>
        private UpgradeManager(string upgradeUrl, Assembly appAssembly, DORTELOR_LogInterface dortelorLogger, string distID)
        {
            _appAssembly = appAssembly;
            _dortelorLogger = dortelorLogger;

            _upgradeService = new UpgradeService(_appAssembly, upgradeUrl, dortelorLogger, distID);
        }

        public UpgradeManager(Assembly appAssembly, string upgradeUrl, string distID = DISTRIB_DEFAULT) : this(upgradeUrl, appAssembly, null, distID)
        {
        }

        public UpgradeManager(Assembly appAssembly, string upgradeUrl, DORTELOR_LogInterface dortelorLogger, string distID = DISTRIB_DEFAULT) : this(upgradeUrl, appAssembly, dortelorLogger, distID)
        {
        }

        #region Public properties    
        /// <summary>
        /// True if there is new version available
        /// </summary>
        public bool IsUpgradeAvailable
        {
            get; private set;
        }

        /// <summary>
        /// Return new version number if new version is available, otherwise null
        /// </summary>
        public string NewVersionNumber
        {
            get
            {
                return _upgradeService?.NewVersion ?? null;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Checks new version of application.
        /// </summary>
        /// <returns></returns>
        public async Task CheckUpdate()
        {
            // The flag keeps the result of the latest check, so a later check that finds nothing
            // sets it back to false and makes MakeUpdate skip again; UpgradeChanged fires only on
            // a true result.
            IsUpgradeAvailable = await _upgradeService.IsUpgradeAvailable();

            if (IsUpgradeAvailable)
                OnUpgradeChanged();
        }

        /// <summary>
        /// Downloads and and install new version.
        /// </summary>
        /// <returns></returns>
        public async Task<UpdateResults> MakeUpdate()
        {
            // This depends on the flag from CheckUpdate, which is not reset here, so calling this
            // again after an install calls DownloadAndInstall again.
            if (IsUpgradeAvailable)
                return await _upgradeService.DownloadAndInstall();

            return UpdateResults.NoUpdateAvailable;

        }

        /// <summary>
        /// Tries to get DORTELOR_Upgrade Wrapper log.
        /// </summary>
        /// <returns></returns>
        public string TryGetUpgradeWrapperLog()
        {
            return _upgradeService?.TryGetDortelorUpgradeLog();
        }
        #endregion

        #region Events
        //Events
        public event UpgrateChangedEventHandler UpgradeChanged;
        protected void OnUpgradeChanged()
        {
            UpgradeChanged?.Invoke();
        }
        #endregion
    }
}

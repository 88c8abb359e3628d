namespace ZalreTo.Core
{
    /// <summary>
    /// Return codes of the dortelor_upgrade_klient module (int-sized: it is the native return type).
    /// </summary>
    public enum DORTELORUpgradeResult : int
    {
        OK = 0,
        TERMINATE_APP = 7999,
        ERR_BAD_LOG_LEVEL = 8001,
        ERR_NO_CONFIG = 8002,
        ERR_BAD_CONFIG = 8003,
        ERR_NOT_INITIALIZED = 8004,
        ERR_CHECK_UPDATES_FAILED = 8010,
        ERR_DOWNLOAD_UPDATES_FAILED = 8011,
        ERR_INIT_LOGGING_FAILED = 8020,
        ERR_RUN_UPDATE_PROCCESS_FAILED = 8033,
    }

    public enum DORTELORUpgrEnvironment
    {
        Prod,
    }

    public enum Language
    {
        cz,
    }
}

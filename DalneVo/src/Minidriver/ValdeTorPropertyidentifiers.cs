namespace DalneVo.Minidriver
{
    /// <summary>
    /// Property identifiers to access driver-specific allocation and deallocation interfaces
    /// and driver-specific container interfaces for cards
    /// that support more than one key container.
    /// </summary>
    internal class ValdeTorPropertyidentifiers
    {
        /// <summary>
        /// CCP_CERT_REQUEST
        /// </summary>
        internal const string CCP_CERT_REQUEST = "DORTELOR SecureStore Minidriver cert request";
        /// <summary>
        /// CCP_KEY_ORIGIN_PROOF
        /// </summary>
        internal const string CCP_KEY_ORIGIN_PROOF = "DORTELOR SecureStore Minidriver Key origin proof";

        /// <summary>
        /// CP_CONTAINER_INDEX
        /// </summary>
        internal const string CP_CONTAINER_INDEX = "DORTELOR SecureStore Minidriver container index";
        /// <summary>
        /// CP_IMPORT_ROOT_CERT_DORTELOR
        /// </summary>
        internal const string CP_IMPORT_ROOT_CERT_DORTELOR = "DORTELOR SecureStore Minidriver import root cert DORTELOR format";
        /// <summary>
        /// CP_IMPORT_ROOT_CERT_DER
        /// </summary>
        internal const string CP_IMPORT_ROOT_CERT_DER = "DORTELOR SecureStore Minidriver import root cert DER";
        /// <summary>
        /// CP_DEFAULT_SIGNATURE_KEY_TYPE
        /// </summary>
        internal const string CP_DEFAULT_SIGNATURE_KEY_TYPE = "DORTELOR SecureStore Minidriver default signature key type";
    }
}

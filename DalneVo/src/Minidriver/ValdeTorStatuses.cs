namespace DalneVo.Minidriver
{
    /// <summary>
    /// Minidriver statuses
    /// </summary>
    internal class ValdeTorStatuses
    {
        /// <summary>
        /// NO_ERROR.
        /// </summary>
        internal const uint NO_ERROR = 0;
        /// <summary>
        /// SCARD_E_INSUFFICIENT_BUFFER.
        /// </summary>
        internal const uint SCARD_E_INSUFFICIENT_BUFFER = 0x80100008;
        /// <summary>
        /// ISSUER_CERT_NOT_FOUND.
        /// </summary>
        internal const uint ISSUER_CERT_NOT_FOUND = 0x00000490;
    }
}

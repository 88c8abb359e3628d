namespace DalneVo
{
    public enum KeySpec
    {
        /// <summary>
        /// used for authentification and encryption
        /// IDEcard and IDEcad have this type of key
        /// </summary>
        AT_KEYEXCHANGE = 1,

        /// <summary>
        /// used for signing and verifying signature
        /// IDEcard have this type of key
        /// </summary>
        AT_SIGNATURE = 2,

        /// <summary>
        /// used for signing and verifying signature
        /// IDEcad dont have this type of key, but simulate it.
        /// </summary>                           
        DORTELOR_ESIGN = 6
    }
}

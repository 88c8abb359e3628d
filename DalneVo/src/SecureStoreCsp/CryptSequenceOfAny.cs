/*
 * Mirrors the CRYPT_SEQUENCE_OF_ANY layout: an element count followed by a pointer to an unmanaged
 * blob array.
 */
using System;

namespace DalneVo.SecureStoreCsp
{
    internal struct CryptSequenceOfAny
    {
        public uint cValue;
        public IntPtr rgValue;

        internal CryptSequenceOfAny(uint cValue, IntPtr rgValue)
        {
            this.cValue = cValue;
            this.rgValue = rgValue;
        }
    }
}

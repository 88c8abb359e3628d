/*
 * Splits a raw St30 key proof into version, card number and cryptogram at fixed offsets, and
 * refuses buffers shorter than 58 bytes.
 */
namespace DalneVo.CardsQscdInfo
{
    using DalneVo.Utils;
    using System;

    internal struct St30CardInfoQscd
    {
        internal byte[] version, cardNumber, cryptogram;

        internal St30CardInfoQscd(byte[] keyProofRaw)
        {
            // A length of 58 ensures index 57, the highest index passed below, exists in the
            // buffer.
            if (keyProofRaw.Length < 58)
                throw new ArgumentOutOfRangeException($"keyProofRaw is smaller than excepted. Exptected size is min 58");
            
            version = ArrayHelper.GetSubArray(keyProofRaw, 0, 1);
            cardNumber = ArrayHelper.GetSubArray(keyProofRaw, 2, 17);
            cryptogram = ArrayHelper.GetSubArray(keyProofRaw, 18, 57);
        }
    }
}

/*
 * Splits a St35 or St37 card-info buffer at fixed offsets into version, name characters, an
 * application byte, card number and cryptogram.
 */
namespace DalneVo.CardsQscdInfo
{
    using DalneVo.Utils;

    internal struct St35And37CardInfoQscd
    {
        internal byte[] version, cardNumber, cryptogram;
        internal char[] cardName;
        internal byte cardApplication;

        internal St35And37CardInfoQscd(byte[] dataBuffer)
        {
            version = ArrayHelper.GetSubArray(dataBuffer, 0, 1);
            cardName = ArrayHelper.ByteArrToCharArr(ArrayHelper.GetSubArray(dataBuffer, 2, 25));
            cardApplication = dataBuffer[26];
            cardNumber = ArrayHelper.GetSubArray(dataBuffer, 27, 42);
            // The cryptogram runs to the buffer's last index, so its size follows the input
            // length.
            cryptogram = ArrayHelper.GetSubArray(dataBuffer, 43, dataBuffer.Length - 1);
        }
    }
}

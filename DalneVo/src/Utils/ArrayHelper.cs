/*
 * Byte and char array helpers for fixed-size native buffers: slicing, widening each byte to a
 * char, reading a NUL-terminated string and testing for an all-zero array.
 */
using System.Collections.Generic;
using System.Text;

namespace DalneVo.Utils
{
    internal static class ArrayHelper
    {

        internal static byte[] GetSubArray(byte[] dataBuffer, int startIndex, int endIndex)
        {
            List<byte> arr = new List<byte>();
            // endIndex is inclusive, so (buf, 2, 4) returns 3 bytes. Indexes outside the buffer
            // throw.
            for (int i = startIndex; i <= endIndex; i++)
                arr.Add(dataBuffer[i]);

            return arr.ToArray();
        }


        internal static char[] ByteArrToCharArr(byte[] byteArr)
        {
            List<char> chArr = new List<char>();
            foreach (byte item in byteArr)
                chArr.Add((char)item);

            return chArr.ToArray();
        }





        internal static string CharArrayToString(char[] arr)
        {
            StringBuilder sb = new StringBuilder();

            foreach (char ch in arr)
            {
                // Stops at the first NUL. A leading NUL gives an empty string.
                if (ch == 0x00)   //Fin de la cadena
                    break;

                sb.Append(ch);
            }

            return sb.ToString();
        }


        internal static bool ArrayIsEmpty(byte[] arr)
        {

            // A zero-length array counts as empty, and so does one holding only zero bytes.
            bool isEmpty = true;

            foreach (var item in arr)
            {
                if (item != 0)
                {
                    isEmpty = false;
                    break;
                }
            }

            return isEmpty;
        }




    }




}

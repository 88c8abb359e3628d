/*
 * Exception thrown toward COM callers with a fixed set of HRESULT codes. Its Message is the code's
 * enum name and its HResult property is set to the code, so a COM client receives that failing
 * HRESULT.
 */
using System;
using System.Runtime.InteropServices;

namespace ScanLibrary
{
    [ComVisible(false)]
    public class ScanLibraryException : Exception
    {

        #region Legacy

        /// <summary>
        /// Each code is 0x80040700 plus a small offset, following the constants below: severity bit
        /// 1, facility 4, and codes from 0x700 upward.
        /// </summary>
        public enum HResultCodes
        {
            INITIAL_CODE = unchecked((int)0x80040700),

            SCANNERS_NOT_DETECTED = unchecked((int)0x80040701),
            THIS_SCANNER_NOT_FOUND = unchecked((int)0x80040702),
            SCANNER_NOT_SELECTED = unchecked((int)0x80040703),
            SCANNER_IS_BUSY = unchecked((int)0x80040704),
            ERROR_DEVICE_COMMUNICATION = unchecked((int)0x80040705),
            WIA_EXCEPTION_IN_DRIVER = unchecked((int)0x80040706),
            WIA_GENERAL_ERROR = unchecked((int)0x80040707),
            WIA_NO_DEVICE_AVAIABLE = unchecked((int)0x80040708),
            OPERATION_CANCELLED = unchecked((int)0x80040709),
            BAD_PARAM = unchecked((int)0x8004070A),
            CONVERSION_FAILED = unchecked((int)0x8004070B),
            UNEXPECTED_ERROR = unchecked((int)0x8004070C),
            INTERNAL_ERROR = unchecked((int)0x8004070D),

        }

        #endregion

        public const int HRES_SEVERITY_SUCCESS = 0;
        public const int HRES_SEVERITY_ERROR = 1;

        public const int HRES_FACILITY_ITF = 4;
        public const int HRES_COM_RANGE_START = 0x700;

        public ScanLibraryException(HResultCodes hresult) : base(GetErrorDescription(hresult)) { HResult = (int)hresult; }


        /// <summary>
        /// Enum.ToString gives the member name, for example BAD_PARAM; if that call fails, the
        /// catch returns a fixed text instead.
        /// </summary>
        public static string GetErrorDescription(HResultCodes hResult)
        {
            try
            {
                return hResult.ToString();
            }
            catch
            {
                return "ERROR_DESCRIPTION_NOT_FOUND";
            }
        }
    }
}

/*
 * Stand-in for PInvoke.NCrypt: the NCrypt calls DalneVo makes, in the package's shapes. The
 * friendly overloads throw SecurityStatusException on a failed status, as the package does.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PInvoke
{
    public static class NCrypt
    {
        private const string NCryptDll = "ncrypt.dll";

        public enum NCryptGetPropertyFlags
        {
            None = 0,
            NCRYPT_SILENT_FLAG = 0x40,
        }

        public enum NCryptEnumStorageProvidersFlags
        {
            None = 0,
        }

        public enum LegacyKeySpec
        {
            None = 0,
            AT_KEYEXCHANGE = 1,
            AT_SIGNATURE = 2,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NCryptProviderName
        {
            public IntPtr pszName;
            public IntPtr pszComment;

            public string Name => Marshal.PtrToStringUni(pszName);
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NCryptKeyName
        {
            public IntPtr pszName;
            public IntPtr pszAlgid;
            public LegacyKeySpec dwLegacyKeySpec;
            public int dwFlags;

            public string Name => Marshal.PtrToStringUni(pszName);
        }

        public class SafeObjectHandle : SafeHandle
        {
            public SafeObjectHandle() : base(IntPtr.Zero, true)
            {
            }

            public override bool IsInvalid => handle == IntPtr.Zero;

            protected override bool ReleaseHandle() => NCryptFreeObject(handle) == 0;
        }

        public static SafeObjectHandle NCryptOpenStorageProvider(string pszProviderName)
        {
            Check(NCryptOpenStorageProvider(out var provider, pszProviderName, 0));
            return provider;
        }

        public static SafeObjectHandle NCryptOpenKey(SafeHandle hProvider, string pszKeyName, LegacyKeySpec dwLegacyKeySpec, int dwFlags)
        {
            Check(NCryptOpenKey(hProvider, out var key, pszKeyName, dwLegacyKeySpec, dwFlags));
            return key;
        }

        public static byte[] NCryptGetProperty(SafeHandle hObject, string pszProperty, NCryptGetPropertyFlags dwFlags)
        {
            Check(NCryptGetProperty(hObject, pszProperty, null, 0, out var size, dwFlags));
            var value = new byte[size];
            Check(NCryptGetProperty(hObject, pszProperty, value, size, out size, dwFlags));
            return value;
        }

        public static void NCryptSetProperty(SafeHandle hObject, string pszProperty, string value)
        {
            var bytes = Encoding.Unicode.GetBytes(value + "\0");
            Check(NCryptSetProperty(hObject, pszProperty, bytes, bytes.Length, 0));
        }

        [DllImport(NCryptDll)]
        public static extern int NCryptEnumStorageProviders(out int pdwProviderCount, out IntPtr ppProviderList, NCryptEnumStorageProvidersFlags dwFlags);

        [DllImport(NCryptDll, CharSet = CharSet.Unicode)]
        public static extern int NCryptEnumKeys(SafeHandle hProvider, string pszScope, out IntPtr ppKeyName, ref IntPtr ppEnumState, int dwFlags);

        [DllImport(NCryptDll)]
        public static extern int NCryptFreeBuffer(IntPtr pvInput);

        [DllImport(NCryptDll)]
        private static extern int NCryptFreeObject(IntPtr hObject);

        [DllImport(NCryptDll, CharSet = CharSet.Unicode)]
        private static extern int NCryptOpenStorageProvider(out SafeObjectHandle phProvider, string pszProviderName, int dwFlags);

        [DllImport(NCryptDll, CharSet = CharSet.Unicode)]
        private static extern int NCryptOpenKey(SafeHandle hProvider, out SafeObjectHandle phKey, string pszKeyName, LegacyKeySpec dwLegacyKeySpec, int dwFlags);

        [DllImport(NCryptDll, CharSet = CharSet.Unicode)]
        private static extern int NCryptGetProperty(SafeHandle hObject, string pszProperty, byte[] pbOutput, int cbOutput, out int pcbResult, NCryptGetPropertyFlags dwFlags);

        [DllImport(NCryptDll, CharSet = CharSet.Unicode)]
        private static extern int NCryptSetProperty(SafeHandle hObject, string pszProperty, byte[] pbInput, int cbInput, int dwFlags);

        private static void Check(int status)
        {
            if (status != 0)
                throw new SecurityStatusException(status);
        }
    }

    /// <summary>A failed SECURITY_STATUS.</summary>
    public class SecurityStatusException : Exception
    {
        public SecurityStatusException(int status) : base($"NCrypt failed with 0x{status:X8}")
        {
            NativeErrorCode = status;
            HResult = status;
        }

        public int NativeErrorCode { get; }
    }

    /// <summary>A Win32 error, as the package's own subclass of System.ComponentModel.Win32Exception.</summary>
    public class Win32Exception : System.ComponentModel.Win32Exception
    {
        public Win32Exception(int error) : base(error)
        {
        }
    }
}

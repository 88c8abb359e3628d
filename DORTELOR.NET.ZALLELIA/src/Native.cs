/*
 * Declares the entry points of the native ZALLELIA library through P/Invoke, all using the cdecl
 * convention and each returning an int status that the managed wrapper treats as success only when
 * it is zero. Functions that produce text write a native pointer into a ref IntPtr argument, which
 * the caller converts to a string and then passes to ZALLELIA_Free.
 */
using DORTELOR.NET.ZALLELIA.Enums;

using System;
using System.Runtime.InteropServices;

namespace DORTELOR.NET.ZALLELIA;

internal class Native
{
    /// <summary>
    /// The runtime's native loader resolves this base name, adding the platform's own prefix and
    /// extension.
    /// </summary>
    const string DLL_NAME = "ZALLELIA";

    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_Initialize(GuiOptions guidOptions = GuiOptions.cptGuiDefault, InitOptions initOptions = InitOptions.cptInitDefault);

    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_Uninitialize();

    /// <summary>
    /// initSupportLibs is a byte flag, so the wrapper passes 1 for true and 0 for false.
    /// </summary>
    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_InitializeLogging(IntPtr pfn, byte initSupportLibs = 0x01);

    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_UnInitializeLogging();

    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_GetVersionString(ref IntPtr version);

    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_SetProfile(Profile profile = Profile.cptDefaultProfile);

    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_SetLanguage(string lang);

    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_SetCodePage(string cp);

    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_GetError(ref IntPtr cp);

    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_SetSilent(byte silent = 0x00);

    /// <summary>
    /// The input is marshalled as UTF-8, while the other string parameters use the default Ansi
    /// marshalling.
    /// </summary>
    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_ProcessJSON([MarshalAs(UnmanagedType.LPUTF8Str)] string jsonIn, ref IntPtr jsonOut);

    [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
    public static extern int ZALLELIA_Free(IntPtr data);
}

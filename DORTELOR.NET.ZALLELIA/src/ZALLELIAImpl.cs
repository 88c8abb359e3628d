/*
 * Implements the ZALLELIA API by calling the native functions one at a time, logging each entry
 * and success, and turning a nonzero status into an exception through
 * ThrowHelper.ThrowOnZALLELIAError, which fetches the native error text via GetError. Calls that
 * return text receive a native pointer, copy it into a managed string with PtrToStringAnsi, and
 * then hand the pointer back through Free, so the copy must happen before the free. GetError
 * reports its own failure with a direct throw, because routing it through ThrowHelper would call
 * GetError again.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Exceptions;
using Microsoft.Extensions.Logging;

using System;
using System.Runtime.InteropServices;

namespace DORTELOR.NET.ZALLELIA;

internal class ZALLELIAImpl : ZALLELIA
{
    readonly ILogger<ZALLELIA> _logger;
    bool _x64;

    public ZALLELIAImpl(ILogger<ZALLELIA> logger)
    {
        _logger = logger;
        _x64 = Environment.Is64BitProcess;
    }

    /// <summary>
    /// Reads the native library's last error text. The status from ZALLELIA_GetError is checked
    /// first, and only a zero status leads to the pointer being read and freed.
    /// </summary>
    public override string GetError()
    {
        _logger.LogInformation("GetError()");
        IntPtr errorPtr = IntPtr.Zero;
        var result = Native.ZALLELIA_GetError(ref errorPtr);
        if (result != 0)
        {
            _logger.LogError("GetError() - FAILED. ErrorCode: {c}", result);
            throw new ZALLELIAException("Error while getting error message from ZALLELIA", string.Empty, result);
        }

        // Copies the native text into a managed string before Free releases it. PtrToStringAnsi
        // gives null for a zero pointer, and the ! on the return only silences the nullable
        // warning.
        var retVal = Marshal.PtrToStringAnsi(errorPtr);

        // Free only logs a nonzero status, so a failed release never loses the error text already
        // copied.
        Free(errorPtr);
        _logger.LogInformation("GetError() - OK");
        return retVal!;
    }

    public override string GetVersionString()
    {
        _logger.LogInformation("GetVersionString()");
        IntPtr data = IntPtr.Zero;
        var res = Native.ZALLELIA_GetVersionString(ref data);
        ThrowHelper.ThrowOnZALLELIAError(_logger, res, GetError(), this);

        var version = Marshal.PtrToStringAnsi(data);
        Free(data);

        _logger.LogInformation("GetVersionString() - OK");
        return version!;
    }

    public override void InitializeLogging(IntPtr pfn, bool initSupportLibs = true)
    {
        _logger.LogInformation("InitializeLogging(nint pfn, bool initSupportLibs = true)");
        _logger.LogDebug("Pfn: {p}, initSupportLibs: {i}", pfn, initSupportLibs);
        // The native parameter is a byte, so true becomes 1 and false becomes 0.
        var res = Native.ZALLELIA_InitializeLogging(pfn, (byte)(initSupportLibs ? 0x1 : 0x0));
        ThrowHelper.ThrowOnZALLELIAError(_logger, res, GetError(), this);

        _logger.LogInformation("InitializeLogging(nint pfn, bool initSupportLibs = true) - OK");
    }

    public override string ProcessJson(string jsonIn)
    {
        _logger.LogInformation("ProcessJson(string jsonIn)");
        _logger.LogDebug("JsonIn: {j}", jsonIn);

        IntPtr data = IntPtr.Zero;
        var res = Native.ZALLELIA_ProcessJSON(jsonIn, ref data);
        // A null message makes ThrowOnZALLELIAError use the native error text both as the
        // exception message and as its error field.
        ThrowHelper.ThrowOnZALLELIAError(_logger, res, null, this);

        // The request went out as UTF-8, but the reply is decoded with the ANSI conversion.
        var json = Marshal.PtrToStringAnsi(data);
        Free(data);

        _logger.LogDebug("ProcessJson returned: \n{j}", json);
        _logger.LogInformation("ProcessJson(string jsonIn) - OK");
        return json!;
    }

    public override void SetCodePage(string cp)
    {
        _logger.LogInformation("SetCodePage(string cp)");
        _logger.LogDebug("CodePage: {c}", cp);
        var res = Native.ZALLELIA_SetCodePage(cp);
        ThrowHelper.ThrowOnZALLELIAError(_logger, res, null, this);

        _logger.LogInformation("SetCodePage(string cp) - OK");
    }

    public override void SetLanguage(string lang)
    {
        _logger.LogInformation("SetLanguage(string lang)");
        _logger.LogDebug("Lang: {l}", lang);
        var res = Native.ZALLELIA_SetLanguage(lang);
        ThrowHelper.ThrowOnZALLELIAError(_logger, res, null, this);

        _logger.LogInformation("SetLanguage(string lang) - OK");
    }

    public override void SetProfile(Profile profile)
    {
        _logger.LogInformation("SetProfile(DefaultProfiles profile)");
        _logger.LogDebug("Profile: {p}", profile);
        var res = Native.ZALLELIA_SetProfile(profile);
        ThrowHelper.ThrowOnZALLELIAError(_logger, res, null, this);

        _logger.LogInformation("SetProfile(DefaultProfiles profile) - OK");
    }

    public override void SetSilent(bool silent = false)
    {
        _logger.LogInformation("SetSilent(bool silent = false)");
        _logger.LogDebug("Silent: {s}", silent);
        var res = Native.ZALLELIA_SetSilent((byte)(silent ? 0x1 : 0x0));
        ThrowHelper.ThrowOnZALLELIAError(_logger, res, null, this);

        _logger.LogInformation("SetSilent(bool silent = false) - OK");
    }

    public override void UninitializeLogging()
    {
        _logger.LogInformation("UninitializeLogging()");
        var res = Native.ZALLELIA_UnInitializeLogging();
        ThrowHelper.ThrowOnZALLELIAError(_logger, res, "Error while unitializing ZALLELIA logging.", this);

        _logger.LogInformation("UninitializeLogging() - OK");
    }

    /// <summary>
    /// Releases a pointer returned by the native library. A failure is logged but never thrown, so
    /// callers always reach their own return.
    /// </summary>
    protected override void Free(IntPtr data)
    {
        _logger.LogDebug("Free(nint data)");

        var res = Native.ZALLELIA_Free(data);

        if (res != 0)
        {
            _logger.LogError("Free(nint data) - FAILED");
            _logger.LogError("ErrorCode returned by Free(): {c}", res);
        }
        else
            _logger.LogDebug("Free(nint data) - OK");
    }

    protected override void Initialize(GuiOptions guidOptions = GuiOptions.cptGuiDefault, InitOptions initOptions = InitOptions.cptInitDefault)
    {
        _logger.LogInformation("Initialize(GuiOptions guidOptions = GuiOptions.cptGuiDefault, InitOptions initOptions = InitOptions.cptInitDefault, bool initializeLogging = true)");
        var res = Native.ZALLELIA_Initialize(guidOptions, initOptions);
        // The fixed text becomes the exception message, while the native error text fetched by the
        // helper is still passed as the error field.
        ThrowHelper.ThrowOnZALLELIAError(_logger, res, "Error while initializing ZALLELIA.", this);

        _logger.LogInformation("Initialize(GuiOptions guidOptions = GuiOptions.cptGuiDefault, InitOptions initOptions = InitOptions.cptInitDefault, bool initializeLogging = true) - OK");
    }

    protected override void Uninitialize()
    {
        _logger.LogInformation("Uninitialize()");
        var res = Native.ZALLELIA_Uninitialize();
        ThrowHelper.ThrowOnZALLELIAError(_logger, res, "Error while uninitializing ZALLELIA.", this);

        _logger.LogInformation("Uninitialize() - OK");
    }
}

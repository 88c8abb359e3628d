namespace DalneVo.Minidriver
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// https://docs.microsoft.com/en-us/windows-hardware/drivers/smartcard/minidriver-specification
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CardData
    {
        //
        // Size (and version) of this structure
        //
        public uint dwVersion;

        //
        // Points to the associated card's ATR information
        //
        public nint pbAtr;

        //
        // The size of the ATR
        //
        public uint cbAtr;

        //
        // The name by which the card is known by smart cards resource manager
        //
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszCardName;

        //
        // Provides an allocation method for card minidriver
        //
        public nint pfnCspAlloc;

        public nint pfnCspReAlloc;

        public nint pfnCspFree;
        //
        // Cache entry points for this minidriver
        //
        public nint pfnCspCacheAddFile;
        public nint pfnCspCacheLookupFile;
        public nint pfnCspCacheDeleteFile;
        public nint pvCacheContext;
        //
        // Padding Entry Points
        //
        public nint pfnCspPadData;

        //
        // Reference communication with the card
        //
        public nint hSCardCtx;

        public nint hScard;

        //
        // Vendor-specific data, hook for storing context per card
        //
        public nint pvVendorSpecific;

        public nint pfnCardDeleteContext;

        public nint pfnCardQueryCapabilities;

        public nint pfnCardDeleteContainer;

        public nint pfnCardCreateContainer;

        public nint pfnCardGetContainerInfo;

        public nint pfnCardAuthenticatePin;

        public nint pfnCardGetChallenge;

        public nint pfnCardAuthenticateChallenge;

        public nint pfnCardUnblockPin;

        public nint pfnCardChangeAuthenticator;

        public nint pfnCardDeauthenticate;

        public nint pfnCardCreateDirectory;

        public nint pfnCardDeleteDirectory;

        //
        // Unused (future) entry points
        //
        public nint pvUnused3;

        public nint pvUnused4;

        // ***************************************************************
        //  Entry Points which encode APDUs for file system operations.
        //  All of these function pointers must be non-NULL.
        // ***************************************************************
        public nint pfnCardCreateFile;

        public nint pfnCardReadFile;

        public nint pfnCardWriteFile;

        public nint pfnCardDeleteFile;

        public nint pfnCardEnumFiles;

        public nint pfnCardGetFileInfo;

        public nint pfnCardQueryFreeSpace;

        // ***************************************************************
        //  Crypto Entry Points. Used for signing, decryption, and DH
        //  computation.
        //  All of these function pointers must be non-NULL.
        // ***************************************************************
        public nint pfnCardQueryKeySizes;

        public nint pfnCardSignData;

        public nint pfnCardRSADecrypt;

        public nint pfnCardConstructDHAgreement;

        public nint pfnCardDeriveKey;

        public nint pfnCardDestroyDHAgreement;

        public nint pfnCspGetDHAgreement;

        // ***************************************************************
        //  The following entry points for minidriver may support usage of
        //  Smart Cards for Windows cache APIs for accessing, modifying
        //  caching Microsoft Base Smart Card Cryptographic Service Provider
        // ***************************************************************

        public nint pfnCardGetChallengeEx;

        public nint pfnCardAuthenticateEx;

        public nint pfnCardChangeAuthenticatorEx;

        public nint pfnCardDeauthenticateEx;

        public nint pfnCardGetContainerProperty;

        public nint pfnCardSetContainerProperty;

        public nint pfnCardGetProperty;

        public nint pfnCardSetProperty;

        public nint pfnCspUnpadData;

        public nint pfnMDImportSessionKey;

        public nint pfnMDEncryptData;

        // ************************************
        // minidriver entry points introduced for Windows 7
        // ************************************
        public nint pfnCardImportSessionKey;

        public nint pfnCardGetSharedKeyHandle;

        public nint pfnCardGetAlgorithmProperty;

        public nint pfnCardGetKeyProperty;

        public nint pfnCardSetKeyProperty;

        public nint pfnCardDestroyKey;

        public nint pfnCardProcessEncryptedData;

        // ************************************
        // minidriver entry point introduced for Windows 8.0
        // ************************************
        public nint pfnCardCreateContainerEx;

    }
}

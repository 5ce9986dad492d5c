/*
 * Declares the native values and layout used when calling the Windows WinVerifyTrust API: result
 * codes, the kind of object to check, revocation, state and UI options, and a union holding the
 * pointer to that object. The enum values must match the native constants exactly, because they
 * cross the interop boundary as raw integers.
 */
using System;
using System.Runtime.InteropServices;

namespace Valbelia.Security.Win32
{
    /// <summary>
    /// Backed by uint because the failure codes have the high bit set: 0x800B0100, for example,
    /// exceeds int.MaxValue and would not fit in an int. Success is zero.
    /// </summary>
    internal enum WinVerifyTrustCode: uint
    {
        Success = 0,
        TrustSystemError = 0x80096001,
        TrustNoSignerCert = 0x80096002,
        TrustCounterSigner = 0x80096003,
        TrustCertSignature = 0x80096004,
        TrustTimeStamp = 0x80096005,
        TrustBadDigest = 0x80096010,
        TrustBasicConstraints = 0x80096019,
        TrustFinancialCriteria = 0x8009601E,
        TrustProviderUnknown = 0x800B0001,
        TrustActionUnknown = 0x800B0002,
        TrustSubjectFormUnknown = 0x800B0003,
        TrustSubjectNotTrusted = 0x800B0004,
        TrustNosignature = 0x800B0100,
        CertExpired = 0x800B0101,
        CertValidityperiodnesting = 0x800B0102,
        CertRole = 0x800B0103,
        CertPathlenconst = 0x800B0104,
        CertCritical = 0x800B0105,
        CertPurpose = 0x800B0106,
        CertIssuerchaining = 0x800B0107,
        CertMalformed = 0x800B0108,
        CertUntrustedroot = 0x800B0109,
        CertChaining = 0x800B010A,
        TrustFail = 0x800B010B,
        CertRevoked = 0x800B010C,
        CertUntrustedtestroot = 0x800B010D,
        CertRevocationFailure = 0x800B010E,
        CertCnNoMatch = 0x800B010F,
        CertWrongUsage = 0x800B0110,
        TrustExplicitDistrust = 0x800B0111,
        CertUntrustedca = 0x800B0112,
        CertInvalidPolicy = 0x800B0113,
        CertInvalidName = 0x800B0114,
        NotCryptMsg = 0x8009200D
    }

    /// <summary>
    /// Selects which pointer in WinTrustChoice is meaningful, so File = 1 goes with pFile.
    /// </summary>
    internal enum WinTrustDataChoice : int
    {
        File = 1,
        Catalog = 2,
        Blob = 3,
        Signer = 4,
        Certificate = 5
    }

    internal enum WinTrustDataRevocationChecks : int
    {
        None = 0,
        WholeChain = 1
    }

    /// <summary>
    /// In WinVerifyTrust, Verify keeps state that a matching Close call releases.
    /// </summary>
    internal enum WinTrustDataStateAction : int
    {
        Ignore = 0,
        Verify = 1,
        Close = 2,
        AutoCache = 3,
        AutoCacheFlush = 4
    }

    internal enum WinTrustDataUiChoice : int
    {
        All = 1,
        NoUi = 2,
        NoBad = 3,
        NoGood = 4
    }

    internal enum WinTrustDataUiContext : int
    {
        Execute = 0,
        Install = 1
    }

    /// <summary>
    /// Every field sits at offset 0, which makes this a union: all five names share one
    /// pointer-sized slot, so writing one field overwrites the others.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct WinTrustChoice
    {
        [FieldOffset(0)]
        internal nint pFile;
        [FieldOffset(0)]
        internal nint pCatalog;
        [FieldOffset(0)]
        internal nint pBlob;
        [FieldOffset(0)]
        internal nint pSgnr;
        [FieldOffset(0)]
        internal nint pCert;
    }
}

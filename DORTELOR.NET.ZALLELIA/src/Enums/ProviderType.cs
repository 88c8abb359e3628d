namespace DORTELOR.NET.ZALLELIA.Enums;

/// <summary>
/// Kind of a crypto provider: a CAPI (CAPICOM) provider or a CNG key storage provider
/// </summary>
public enum ProviderType
{
    cptProvCAPICOM = 1,
    cptProvCNG = 2
}

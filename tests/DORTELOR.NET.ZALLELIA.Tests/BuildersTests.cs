/*
 * Checks the validation in the request builders: how property flags combine, and which missing or
 * empty fields make Build throw ZALLELIAExceptionFromNet, with the exact message where it is
 * asserted. The first test keeps adding to one builder, so earlier flags carry into later builds;
 * every other test uses fresh builders.
 */
using DORTELOR.NET.ZALLELIA.Builders.Get;
using DORTELOR.NET.ZALLELIA.Builders.Other;
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Exceptions;
using Xunit;

namespace DORTELOR.NET.ZALLELIA.Tests;

public class BuildersTests
{
    [Fact]
    public void AddProperty_ors_flags_while_All_and_None_override()
    {
        var b = new GetCertDataBuilder().AddProperty(CertProperties.DN).AddProperty(CertProperties.SN_HEX);
        Assert.Equal(CertProperties.DN | CertProperties.SN_HEX, b.Build().Properties);
        // The builder still holds DN and SN_HEX, yet an All anywhere in the arguments makes the
        // result All rather than an OR of the flags.
        Assert.Equal(CertProperties.All, b.AddProperty(CertProperties.KEY_SPEC, CertProperties.None, CertProperties.All).Build().Properties);
        // A None in the arguments clears everything, including the All left by the previous call.
        Assert.Equal(CertProperties.None, b.AddProperty(CertProperties.DN, CertProperties.None).Build().Properties);
    }

    [Fact]
    public void GetCertVal_needs_a_certificate_and_some_property()
    {
        var e = Assert.Throws<ZALLELIAExceptionFromNet>(() => new GetCertValDataBuilder().AddProperty(CertProperties.DN).Build());
        Assert.Equal("X509Pem is null or empty!", e.Message);
        // A certificate with no property requested is refused too.
        Assert.Throws<ZALLELIAExceptionFromNet>(() => new GetCertValDataBuilder().SetX509Pem("pem").Build());
    }

    [Fact]
    public void GetContainer_takes_index_zero_but_not_a_missing_index()
    {
        // Zero counts as a set index; only an index that was never given is reported as null.
        Assert.Equal(0, new GetContainerDataBuilder().SetIndex(0).SetProviderName("p").Build().Index);
        var e = Assert.Throws<ZALLELIAExceptionFromNet>(() => new GetContainerDataBuilder().SetProviderName("p").Build());
        Assert.Equal("Index is null!", e.Message);
    }

    [Fact]
    public void InstallCert_needs_a_provider_only_for_the_system_store()
    {
        // Outside the system store a missing provider name is allowed and simply stays null.
        Assert.Null(new InstallCertDataBuilder().SetX509Pem("pem").Build().ProviderName);
        var e = Assert.Throws<ZALLELIAExceptionFromNet>(() => new InstallCertDataBuilder().SetX509Pem("pem").SetInstallToSysStore(true).Build());
        Assert.Equal("ProviderName is null if ToSysStore is true!", e.Message);
    }

    [Fact]
    public void Required_names_are_checked_in_order()
    {
        // With nothing set, the provider name is reported first; only once it is given does the
        // missing PKCS#10 PEM show up.
        Assert.Equal("ProviderName is null or empty!", Assert.Throws<ZALLELIAExceptionFromNet>(() => new InstallRequestDataBuilder().Build()).Message);
        Assert.Equal("Pkcs10Pem is null or empty!", Assert.Throws<ZALLELIAExceptionFromNet>(() => new InstallRequestDataBuilder().SetProviderName("p").Build()).Message);
        Assert.Equal("ContainerName is null or empty!", Assert.Throws<ZALLELIAExceptionFromNet>(() => new GetPubKeyHashContainerDataBuilder().SetProviderName("p").Build()).Message);
        Assert.Throws<ZALLELIAExceptionFromNet>(() => new GetPresentCardDataBuilder().SetReaderName("r").Build());
    }

    [Fact]
    public void Extension_builders_refuse_an_empty_list()
    {
        Assert.Equal("Collection _keyUsageValues cannot be null or empty!", Assert.Throws<ZALLELIAExceptionFromNet>(() => new KeyUsageBuilder().Build()).Message);
        Assert.Throws<ZALLELIAExceptionFromNet>(() => new ExtendedKeyUsageBuilder().SetCritical(true).Build());
        Assert.Throws<ZALLELIAExceptionFromNet>(() => new Builders.Other.SubjectAlternativeNameBuilder().Build());
    }
}

using System;
using System.Security.Cryptography.X509Certificates;
using Cyledex.AX.Security.Azure.KeyVault;
using Cyledex.Stubs.KeyVault;
using Xunit;

namespace Cyledex.AX.Tests.Storage;

/// <summary>
/// Secrets and certificates from the Key Vault replacement on loopback (HTTPS), which also signs the
/// application in (the Entra ID sign-in host is the setting CYLEDEX_AX_ENTRA_AUTHORITY_HOST).
/// </summary>
[Collection("Azure")]
public class KeyVaultTests : LoopbackTest
{
    private const string TenantId = "8f1c2d3e-4b5a-4c6d-9e8f-0a1b2c3d4e5f";
    private readonly KeyVaultServer _vault;
    private readonly X509Certificate2 _certificate = LoopbackCertificate();

    public KeyVaultTests()
    {
        _vault = new KeyVaultServer(_certificate, TenantId, Setting("CYLEDEX_TEST_KEYVAULT_HOST", "vault.localhost"));
        _vault.RegisterApplication("ax-app", "app-secret");
        Environment.SetEnvironmentVariable("CYLEDEX_AX_ENTRA_AUTHORITY_HOST", _vault.Uri.ToString());
    }

    public override void Dispose()
    {
        _vault.Dispose();
        Environment.SetEnvironmentVariable("CYLEDEX_AX_ENTRA_AUTHORITY_HOST", null);
        base.Dispose();
    }

    [Fact]
    public void A_secret_is_read_in_its_latest_or_a_given_version()
    {
        string first = _vault.SetSecret("smtp-password", "first");
        _vault.SetSecret("smtp-password", "second");

        Assert.Equal("second", Secret.GetSecret("ax-app", "app-secret", _vault.Uri + "secrets/smtp-password"));
        Assert.Equal("first", Secret.GetSecret("ax-app", "app-secret", _vault.Uri + "secrets/smtp-password/" + first));

        _vault.SetSecret("smtp-password", "rotated");
        Assert.Equal("rotated", Secret.GetSecret("ax-app", "app-secret", _vault.Uri + "secrets/smtp-password"));
    }

    [Fact]
    public void A_certificate_is_read_with_its_private_key()
    {
        _vault.ImportCertificate("signing", _certificate);

        X509Certificate2 certificate = Certificate.GetCertificate("ax-app", "app-secret", _vault.Uri + "secrets/signing");

        Assert.Equal(_certificate.Thumbprint, certificate.Thumbprint);
        Assert.True(certificate.HasPrivateKey);
        Assert.Throws<Exception>(() => Certificate.GetCertificate("ax-app", "wrong", _vault.Uri + "secrets/signing"));
    }

    [Fact]
    public void An_unknown_secret_and_a_wrong_application_secret_after_a_correct_read_are_reported()
    {
        var unknown = Assert.Throws<Exception>(() => Secret.GetSecret("ax-app", "app-secret", _vault.Uri + "secrets/none"));
        Assert.Contains("A secret with (name/id) none was not found", unknown.Message);

        _vault.SetSecret("smtp-password", "first");
        Assert.Equal("first", Secret.GetSecret("ax-app", "app-secret", _vault.Uri + "secrets/smtp-password"));
        var refused = Assert.Throws<Exception>(() => Secret.GetSecret("ax-app", "wrong", _vault.Uri + "secrets/smtp-password"));
        Assert.Contains("ClientSecretCredential authentication failed", refused.Message);
    }
}

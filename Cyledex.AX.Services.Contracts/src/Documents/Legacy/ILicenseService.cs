/*
 * Singleton contract that parses a license XML payload and returns its data as a LicenseDataDto.
 */
using Cyledex.AX.Services.Contracts.Licensing;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy;

[ServiceContract(ServiceLifetime.Singleton)]
internal interface ILicenseService
{
    LicenseDataDto ParseLicense(BinaryPayload licenseXml);
}

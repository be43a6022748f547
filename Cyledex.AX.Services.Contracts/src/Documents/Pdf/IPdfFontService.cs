/*
 * Singleton contract exposing a single font reload operation.
 */
using Cyledex.IsolatedServices;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

[ServiceContract(ServiceLifetime.Singleton)]
internal interface IPdfFontService
{
    void ReloadFonts();
}

/*
 * Singleton contract for reloading fonts, reporting the loaded ones, checking a font payload and
 * reading the font load elapsed time.
 */
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy.Fonts;

[ServiceContract(ServiceLifetime.Singleton)]
internal interface IFontService
{
    void ReloadFonts();
    string GetLoadedFontsReport();
    bool IsValidFont(BinaryPayload font);
    long GetFontsLoadElapsedTime();
}

namespace Cyledex.AX.Services.Contracts.Fonts;

/// <summary>
/// Supplies the host's custom fonts; handed across domains by reference.
/// </summary>
internal interface IFontSourceProvider
{
    FontSourceDto[] GetCustomBlobStorageFonts(string argument);
    FontSourceDto[] GetAotResourceFonts(string argument);
}

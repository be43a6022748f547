/*
 * Contract whose single method returns fonts as a FontDto array.
 */
namespace Cyledex.AX.Services.Contracts.Documents;

internal interface IPdfSharpFontProvider
{
    FontDto[] GetFonts();
}

/*
 * Exposes font lists across an isolation boundary by calling a named static method through
 * reflection. The method is chosen by name for either blob storage or AOT resource fonts, and
 * receives one string argument. Each returned font source is turned into a FontSourceDto and then
 * disposed.
 */
using Cyledex.AX.Fonts;
using Cyledex.AX.Framework.Utilities;
using Cyledex.AX.ResourceFiles;
using Cyledex.AX.Services.Contracts.Fonts;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using System.Collections;

internal sealed class FontSourceProvider : InfiniteMarshalByRefObject, IFontSourceProvider
{
    public FontSourceDto[] GetCustomBlobStorageFonts(string argument)
    {
        return GetFonts("getCustomBlobStorageFonts", argument);
    }

    public FontSourceDto[] GetAotResourceFonts(string argument)
    {
        return GetFonts("getAotResourceFonts", argument);
    }

    private static FontSourceDto[] GetFonts(string methodName, string argument)
    {
        // The result is cast to ArrayList, and a null or empty list yields an empty array.
        ArrayList fontSources = (ArrayList)ReflectionHelper.InvokeStaticMethod("Dynamics.AX.Application.DocReportingSetupHelper, Dynamics.AX.CyledexAX", methodName, new object[] { argument });
        if (fontSources == null || fontSources.Count == 0)
        {
            return System.Array.Empty<FontSourceDto>();
        }

        FontSourceDto[] res = new FontSourceDto[fontSources.Count];
        for (int i = 0; i < fontSources.Count; i++)
        {
            // Each element must be a DocMemoryFontSource. Its Bytes and Name are read into the DTO
            // before the using block disposes it.
            using (DocMemoryFontSource font = (DocMemoryFontSource)fontSources[i])
            {
                res[i] = new FontSourceDto(font.Bytes, font.Name);
            }
        }

        return res;
    }
}

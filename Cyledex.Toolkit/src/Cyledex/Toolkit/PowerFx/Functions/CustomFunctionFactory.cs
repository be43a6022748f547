/*
 * Builds the set of custom functions to register with a Power Fx engine, creating new instances on
 * each call. Classes with numbered names are overloads of one formula name and differ only in how
 * many arguments they take.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.PowerFx;

namespace Cyledex.Toolkit.PowerFx.Functions
{
    [ComVisible(true)]
    public static class CustomFunctionFactory
    {
        public static IEnumerable<ReflectionFunction> GetAllCustomFunctions()
        {
            // Registers twenty functions: two Gs1Element overloads, ten Gs1Data overloads taking
            // one to ten elements, two overloads each for DownloadFile and DownloadText, and four
            // Base64 conversions.
            return new ReadOnlyList<ReflectionFunction>(new ReflectionFunction[]
            {
                new Gs1ElementFunction1(),
                new Gs1ElementFunction2(),
                new Gs1DataFunction1(),
                new Gs1DataFunction2(),
                new Gs1DataFunction3(),
                new Gs1DataFunction4(),
                new Gs1DataFunction5(),
                new Gs1DataFunction6(),
                new Gs1DataFunction7(),
                new Gs1DataFunction8(),
                new Gs1DataFunction9(),
                new Gs1DataFunction10(),
                new DownloadFileFunction1(),
                new DownloadFileFunction2(),
                new DownloadTextFunction1(),
                new DownloadTextFunction2(),
                new Base64ToStringFunction(),
                new StringToBase64Function(),
                new Base64ToBinaryFunction(),
                new BinaryToBase64Function(),
            });
        }
    }
}

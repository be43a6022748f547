/*
 * Lets formulas fetch a URL as a Blob. The abstract base holds the download and the error
 * handling, and two subclasses give the one-argument and two-argument overloads under the same
 * function name.
 */
using Microsoft.PowerFx;
using Microsoft.PowerFx.Texl;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx.Functions
{
    internal abstract class DownloadFileFunction : ReflectionFunction
    {
        protected DownloadFileFunction(params FormulaType[] paramTypes) : base(Functions.DownloadFile, FormulaType.Blob, paramTypes)
        {
        }

        protected FormulaValue DownloadFile(StringValue url, BooleanValue suppressError)
        {
            // When the download fails, suppressError picks the result. True returns Blank so the
            // formula can go on, and false returns a Network error of Moderate severity that
            // carries the downloader's message.
            if (!Downloader.TryDownloadFileAsBytes(url.Value, out byte[] bytes, out string errorMessage))
            {
                return suppressError.Value
                    ? FormulaValue.NewBlank()
                    : FormulaValue.NewError(new ExpressionError {Kind = ErrorKind.Network, Message = errorMessage, Severity = ErrorSeverity.Moderate });
            }

            return FormulaValue.NewBlob(bytes);
        }
    }

    internal class DownloadFileFunction1 : DownloadFileFunction
    {
        internal DownloadFileFunction1() : base(FormulaType.String) { }

        public FormulaValue Execute(StringValue url)
        {
            // The flag defaults to false here, so a failed download is reported as an error.
            return DownloadFile(url, FormulaValue.New(false));
        }
    }

    internal class DownloadFileFunction2 : DownloadFileFunction
    {
        internal DownloadFileFunction2() : base(FormulaType.String, FormulaType.Boolean) { }

        public FormulaValue Execute(StringValue url, BooleanValue suppressError)
        {
            return DownloadFile(url, suppressError);
        }
    }
}

/*
 * Lets formulas fetch a URL as text, handling failures the same way as the file download. The base
 * class downloads and decodes the bytes, and two subclasses give the one-argument and two-argument
 * overloads.
 */
using System.Text;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Texl;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx.Functions
{
    internal class DownloadTextFunction : ReflectionFunction
    {
        protected DownloadTextFunction(params FormulaType[] paramTypes) : base(Functions.DownloadText, FormulaType.String, paramTypes)
        {
        }

        protected FormulaValue DownloadText(StringValue url, BooleanValue suppressError)
        {
            if (!Downloader.TryDownloadFileAsBytes(url.Value, out byte[] bytes, out string errorMessage))
            {
                // True returns Blank, while false returns a Moderate Network error that carries
                // the downloader's message.
                return suppressError.Value
                    ? FormulaValue.NewBlank()
                    : FormulaValue.NewError(new ExpressionError { Kind = ErrorKind.Network, Message = errorMessage, Severity = ErrorSeverity.Moderate });
            }

            // The bytes are always read as UTF-8, and invalid sequences become replacement
            // characters instead of throwing.
            return FormulaValue.New(Encoding.UTF8.GetString(bytes));
        }
    }

    internal class DownloadTextFunction1 : DownloadTextFunction
    {
        internal DownloadTextFunction1() : base(FormulaType.String) { }

        public FormulaValue Execute(StringValue url)
        {
            // Passing false means a failed download shows up as a Network error, not as Blank.
            return DownloadText(url, FormulaValue.New(false));
        }
    }

    internal class DownloadTextFunction2 : DownloadTextFunction
    {
        internal DownloadTextFunction2() : base(FormulaType.String, FormulaType.Boolean) { }

        public FormulaValue Execute(StringValue url, BooleanValue suppressError)
        {
            return DownloadText(url, suppressError);
        }
    }
}

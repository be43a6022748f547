using System;
using System.Text;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Texl;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx.Functions
{
    /// <summary>
    /// Decodes Base64 text into bytes and reads them as UTF-8.
    /// </summary>
    internal class Base64ToStringFunction : ReflectionFunction
    {
        internal Base64ToStringFunction() : base(Functions.Base64ToString, FormulaType.String, FormulaType.String)
        {
        }

        public FormulaValue Execute(StringValue text)
        {
            // Bytes that are not valid UTF-8 become replacement characters rather than failing;
            // malformed Base64 is reported to the formula as an error value.
            try
            {
                return FormulaValue.New(Encoding.UTF8.GetString(Convert.FromBase64String(text.Value)));
            }
            catch (FormatException ex)
            {
                return FormulaValue.NewError(new ExpressionError { Kind = ErrorKind.InvalidArgument, Message = ex.Message });
            }
        }
    }
}

/*
 * Lets formulas decode Base64 text into a Blob. The Power Fx reflection base gets the function
 * name, a Blob return type and one String parameter, and calls Execute with that string.
 */
using System;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Texl;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx.Functions
{
    internal class Base64ToBinaryFunction : ReflectionFunction
    {
        internal Base64ToBinaryFunction() : base(Functions.Base64ToBinary, FormulaType.Blob, FormulaType.String)
        {
        }

        public FormulaValue Execute(StringValue text)
        {
            // Malformed Base64 is reported to the formula as an error value.
            try
            {
                // For example, "AQID" decodes to the three bytes 1, 2 and 3.
                return FormulaValue.NewBlob(Convert.FromBase64String(text.Value));
            }
            catch (FormatException ex)
            {
                return FormulaValue.NewError(new ExpressionError { Kind = ErrorKind.InvalidArgument, Message = ex.Message });
            }
        }
    }
}

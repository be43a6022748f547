/*
 * Encodes formula text as Base64 over its UTF-8 bytes, which is the inverse of the Base64 to
 * string function.
 */
using System;
using System.Text;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Texl;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx.Functions
{
    internal class StringToBase64Function : ReflectionFunction
    {
        internal StringToBase64Function() : base(Functions.StringToBase64, FormulaType.String, FormulaType.String)
        {
        }

        public StringValue Execute(StringValue text)
        {
            // For example, "hi" gives the bytes 104 and 105, which encode to "aGk=".
            return FormulaValue.New(Convert.ToBase64String(Encoding.UTF8.GetBytes(text.Value)));
        }
    }
}

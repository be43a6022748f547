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

        public StringValue Execute(StringValue text)
        {
            // Bytes that are not valid UTF-8 become replacement characters rather than failing.
            return FormulaValue.New(Encoding.UTF8.GetString(Convert.FromBase64String(text.Value)));
        }
    }
}

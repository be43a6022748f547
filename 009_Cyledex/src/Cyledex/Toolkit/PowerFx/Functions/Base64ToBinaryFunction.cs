using System;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Texl;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx.Functions
{
    /// <summary>
    /// Exposed to formulas as Base64ToBinary, taking a string and returning a blob.
    /// </summary>
    internal class Base64ToBinaryFunction : ReflectionFunction
    {
        internal Base64ToBinaryFunction() : base(Functions.Base64ToBinary, FormulaType.Blob, FormulaType.String)
        {
        }

        public BlobValue Execute(StringValue text)
        {
            // Malformed Base64 throws FormatException instead of returning a formula error.
            return FormulaValue.NewBlob(Convert.FromBase64String(text.Value));
        }
    }
}

/*
 * Encodes a formula Blob as a Base64 string, which is the inverse of the Base64 to binary
 * function.
 */
using System.Threading;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Texl;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx.Functions
{
    internal class BinaryToBase64Function : ReflectionFunction
    {
        internal BinaryToBase64Function() : base(Functions.BinaryToBase64, FormulaType.String, FormulaType.Blob)
        {
        }

        public StringValue Execute(BlobValue blob)
        {
            // Blocks the calling thread on the async read, and the read cannot be cancelled.
            return FormulaValue.New(blob.GetAsBase64Async(CancellationToken.None).GetAwaiter().GetResult());
        }
    }
}

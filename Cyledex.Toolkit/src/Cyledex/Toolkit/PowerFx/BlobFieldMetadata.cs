/*
 * Field metadata subclass that also records a blob field's content type.
 */
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx
{
    internal sealed class BlobFieldMetadata : FieldMetadata
    {
        public BlobFieldMetadata() { }

        public BlobContentType ContentType { get; set; }
    }
}

/*
 * Field metadata subclass for collection fields that adds nothing to its base.
 */
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx
{
    internal sealed class CollectionFieldMetadata : FieldMetadata
    {
        public CollectionFieldMetadata() { }
    }
}

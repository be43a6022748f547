/*
 * Field metadata subclass for boolean fields that adds nothing to its base.
 */
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx
{
    internal sealed class BooleanFieldMetadata : FieldMetadata
    {
        public BooleanFieldMetadata() { }
    }
}

/*
 * Field metadata for record fields that adds nothing to its base.
 */
namespace Cyledex.Toolkit.PowerFx
{
  internal sealed class RecordFieldMetadata : FieldMetadata
  {
  }
}

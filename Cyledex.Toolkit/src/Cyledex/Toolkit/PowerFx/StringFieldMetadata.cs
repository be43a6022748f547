/*
 * Field metadata for string fields, adding a settable content type.
 */
namespace Cyledex.Toolkit.PowerFx
{
  internal sealed class StringFieldMetadata : FieldMetadata
  {
    internal StringContentType ContentType { get; set; }
  }
}

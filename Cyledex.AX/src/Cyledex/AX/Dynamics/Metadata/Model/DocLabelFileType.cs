/*
 * Storage kinds of a label file, binary or text.
 */
namespace Cyledex.AX.Dynamics.Metadata.Model
{
    public enum DocLabelFileType
    {
        Binary = 0,
        Text = 1
    }
}

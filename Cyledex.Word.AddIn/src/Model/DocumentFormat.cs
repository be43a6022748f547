/*
 * Names the two document formats, DOCX and RTF, numbered from 1.
 */
namespace Cyledex.Word.AddIn.Model
{
    public enum DocumentFormat
    {
        DocX = 1,
        Rtf = 2
    }
}

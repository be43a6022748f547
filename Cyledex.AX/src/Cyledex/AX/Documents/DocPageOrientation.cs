/*
 * Page orientation choice for documents, with Portrait as the zero default.
 */
namespace Cyledex.AX.Documents
{
    public enum DocPageOrientation
    {
        Portrait = 0,
        Landscape = 1
    }
}

namespace Cyledex.AX.Framework.Collections
{
    /// <summary>
    /// A list of byte arrays, such as the page images of a converted document.
    /// </summary>
    public class DocByteArrayList : DocList<byte[]>
    {
    }
}

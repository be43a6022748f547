/*
 * An internal SaveOptions subclass with no members, passed to Document.Render by
 * DocumentViewer.RenderDocument.
 */
using Cyledex.Documents.ObjectModel;
using System.Reflection;

namespace Cyledex.Word.AddIn
{
    [Obfuscation(Exclude = true)]
    internal class DocumentViewerSaveOptions : SaveOptions
    {
    }
}

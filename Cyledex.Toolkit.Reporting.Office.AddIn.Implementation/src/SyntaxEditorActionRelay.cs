using System.Drawing;
using Alternet.Editor.Wpf;
using Alternet.Syntax.CodeCompletion;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Lets a view model act on the script editor of its view: the view hands over its editor.
    /// </summary>
    public class SyntaxEditorActionRelay
    {
        public TextEditor Editor { get; set; }

        public void InsertTextAtCurrentPosition(string text) => Editor?.InsertCodeSnippet(new CodeSnippet { Code = text }, Editor.Position);

        public void MoveCursorPosition(int offset)
        {
            if (Editor != null)
                Editor.Position = new Point(Editor.Position.X + offset, Editor.Position.Y);
        }

        public void Focus() => Editor?.Focus();
    }
}

// Plain stand-in for the AlterNET WPF editor (not served): a text source that keeps the lines and hands them to its
// parser (prepare and reparse on each change), and the editor control showing a source.
using System;
using System.Linq;
using System.Windows.Controls;
using Alternet.Syntax;
using Alternet.Syntax.CodeCompletion;

namespace Alternet.Editor.Wpf
{
    [Flags]
    public enum SourceState { None = 0, Text = 0x1000, TextCursorMoved = 0x80000 }

    public class NotifyEventArgs : EventArgs
    {
        public NotifyEventArgs(SourceState state) { State = state; }
        public SourceState State { get; }
    }

    public class TextSource
    {
        private readonly StringList lines = new StringList();
        private SyntaxParser lexer;

        public event EventHandler<NotifyEventArgs> StateChanged;

        public IStringList Lines => lines;
        public bool HighlightReferences { get; set; }

        public SyntaxParser Lexer
        {
            get => lexer;
            set { lexer = value; Reparse(); }
        }

        public string Text
        {
            get => lines.Text;
            set
            {
                lines.Clear();
                lines.AddRange((value ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None));
                Reparse();
                StateChanged?.Invoke(this, new NotifyEventArgs(SourceState.Text));
            }
        }

        private void Reparse()
        {
            if (lexer == null)
                return;
            lexer.Prepare(null, lines, null, false);
            lexer.ReparseText();
        }
    }

    public class TextEditor : Control
    {
        private TextSource source;

        public TextEditor() { Source = new TextSource(); }

        public event EventHandler<NotifyEventArgs> SourceStateChanged;

        public TextSource Source
        {
            get => source;
            set
            {
                if (source != null)
                    source.StateChanged -= Source_StateChanged;
                source = value;
                source.StateChanged += Source_StateChanged;
            }
        }

        public string Text
        {
            get => Source.Text;
            set => Source.Text = value;
        }

        /// <summary>The caret: X is the column, Y the line.</summary>
        public System.Drawing.Point Position { get; set; }

        public void InsertCodeSnippet(CodeSnippet snippet, System.Drawing.Point position)
        {
            var offset = Source.Lines.Take(position.Y).Sum(l => l.Length + 2) + position.X;
            Text = Text.Insert(offset, snippet.Code);
            Position = new System.Drawing.Point(position.X + snippet.Code.Length, position.Y);
        }

        private void Source_StateChanged(object sender, NotifyEventArgs e) => SourceStateChanged?.Invoke(this, e);
    }
}

// Plain stand-in for the AlterNET syntax editor (not served): the syntax-parser base the Power Fx editor derives
// from (text lines, lexer styles, completion requests, errors, outlining), the completion lists, parameter tips and
// quick-info tips it fills, and the undo records its line formatter writes. Only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Alternet.Syntax.CodeCompletion;
using Alternet.Syntax.Lexer;

namespace Alternet.Common
{
    /// <summary>A list its owner keeps in order, searched with a comparer.</summary>
    public class SortList<T> : List<T>
    {
        public bool FindFirst(T item, out int index, IComparer<T> comparer)
        {
            index = BinarySearch(item, comparer);
            if (index < 0)
                return false;
            while (index > 0 && comparer.Compare(this[index - 1], item) == 0)
                index--;
            return true;
        }
    }

    public static class StringExtensions
    {
        /// <summary>Plain text as HTML for the tips: markup characters escaped, line breaks as &lt;br&gt;.</summary>
        public static string ToHtml(this string text) =>
            System.Net.WebUtility.HtmlEncode(text ?? string.Empty).Replace("\r\n", Alternet.Syntax.SyntaxConsts.DefaultBrTag).Replace("\n", Alternet.Syntax.SyntaxConsts.DefaultBrTag);
    }
}

namespace Alternet.Syntax.Lexer
{
    public enum TextStyle { None }

    /// <summary>The colouring of one character: Data holds the lexer style plus one (0 is unstyled).</summary>
    public struct StringItemInfo
    {
        public byte Data;
        public TextStyle TextStyle;
    }

    public interface ILexStyle
    {
        string Name { get; }
        Color ForeColor { get; set; }
    }

    public class LexStyle : ILexStyle
    {
        public LexStyle(string name, Color foreColor) { Name = name; ForeColor = foreColor; }
        public string Name { get; }
        public Color ForeColor { get; set; }
    }

    /// <summary>The styles in their style-number order.</summary>
    public class LexStyles : List<ILexStyle>
    {
        public ILexStyle FindLexStyle(string name) => Find(s => s.Name == name);
    }

    public class LexScheme
    {
        public LexStyles Styles { get; } = new LexStyles();
    }
}

namespace Alternet.Syntax
{
    [Flags]
    public enum SyntaxOptions { None = 0, Default = 1, FormatAfterEdit = 2, Trace = 4, OutlineAll = 8 }

    public enum PrepareReason { NewFile }

    /// <summary>The lines of a text; Text joins them with CR LF.</summary>
    public interface IStringList : IList<string>
    {
        string Text { get; }
    }

    public class StringList : List<string>, IStringList
    {
        public string Text => string.Join("\r\n", this);
    }

    public interface ISyntaxTree { }

    public interface IRange
    {
        Point StartPoint { get; set; }
        Point EndPoint { get; set; }
    }

    /// <summary>A stretch of text: X is the column, Y the line.</summary>
    public class Range : IRange
    {
        public Range(Point startPoint, Point endPoint) { StartPoint = startPoint; EndPoint = endPoint; }
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
    }

    public class OutlineRange : Range
    {
        public OutlineRange(Point startPoint, Point endPoint, int level, string text) : base(startPoint, endPoint) { Level = level; Text = text; }
        public int Level { get; }
        public string Text { get; }
    }

    public interface ISyntaxError
    {
        Point Position { get; }
        Range Range { get; }
        string ErrorType { get; }
        string Description { get; }
    }

    public class SyntaxError : ISyntaxError
    {
        public SyntaxError(Point position, string errorType, string description)
        {
            Range = new Range(position, position);
            ErrorType = errorType;
            Description = description;
        }

        public Point Position { get => Range.StartPoint; set => Range.StartPoint = value; }
        public Range Range { get; }
        public string ErrorType { get; }
        public string Description { get; }
    }

    /// <summary>One edit of a line: replace Length characters at Position with Text.</summary>
    public interface ITextUndo
    {
        int Position { get; }
        int Length { get; }
        string Text { get; }
    }

    public class TextUndo : ITextUndo
    {
        public TextUndo(int position, int length, string text, object data) { Position = position; Length = length; Text = text; }
        public int Position { get; }
        public int Length { get; }
        public string Text { get; }
    }

    public interface ITextUndoList : IList<ITextUndo> { }

    public class SyntaxParserEventArgs : EventArgs
    {
        public SyntaxParserEventArgs(bool reparsed, bool repaint) { Reparsed = reparsed; Repaint = repaint; }
        public bool Reparsed { get; }
        public bool Repaint { get; }
    }

    public static class SyntaxConsts
    {
        public const int DefaultCompletionDelay = 200;
        public const string DefaultBrTag = "<br>";
    }

    /// <summary>Names of the twelve styles every parser starts with, in style-number order.</summary>
    public static class StringConsts
    {
        public const string IdentifiersInternalName = "idents";
        public const string NumbersInternalName = "numbers";
        public const string ReswordsInternalName = "reswords";
        public const string CommentsInternalName = "comments";
        public const string XmlCommentsInternalName = "xmlcomments";
        public const string SymbolsInternalName = "symbols";
        public const string WhitespaceInternalName = "whitespace";
        public const string StringsInternalName = "strings";
        public const string DirectivesInternalName = "directives";
        public const string SyntaxErrorsInternalName = "syntaxerrors";
        public const string CodeSnippetsInternalName = "codesnippets";
        public const string UrlsInternalName = "urls";
    }

    /// <summary>
    /// Base of the language parsers: holds the text lines the editor prepares it with, the lexer styles and the
    /// completion repository; the editor calls ReparseText after Prepare and ParseText for each line it paints.
    /// </summary>
    public class SyntaxParser
    {
        private ICodeCompletionRepository repository;

        public SyntaxParser()
        {
            InitLexer();
            ResetCodeCompletionChars();
            ResetParseInterval();
        }

        public event EventHandler<SyntaxParserEventArgs> Notification;

        public SyntaxOptions Options { get; set; } = SyntaxOptions.Default;
        public IStringList Strings { get; private set; }
        public ISyntaxTree SyntaxTree { get; private set; }
        public virtual string FileName { get; set; }
        public LexScheme Scheme { get; private set; }
        public int ParseInterval { get; set; }
        public char[] CodeCompletionChars { get; set; }
        public ICodeCompletionRepository CompletionRepository => repository ??= CreateRepository();

        public virtual ICodeCompletionRepository CreateRepository() => null;

        public virtual void Prepare(string fileName, IStringList lines, ISyntaxTree syntaxTree, bool useThread, PrepareReason reason = PrepareReason.NewFile)
        {
            Strings = lines;
            SyntaxTree = syntaxTree;
            FileName = fileName;
        }

        public virtual void ReparseText() { }

        public virtual int ParseText(int state, int line, string str, ref StringItemInfo[] colorData) => state;

        public virtual void PositionChanged(int x, int y, int deltaX, int deltaY) { }

        public virtual int GetSyntaxErrors(IList<ISyntaxError> errors) => errors.Count;

        public virtual int SmartFormatLine(int index, string text, StringItemInfo[] textData, ITextUndoList operations, out bool actualPosition)
        {
            actualPosition = false;
            return GetSmartIndent(index, false);
        }

        public virtual int GetSmartIndent(int index, bool autoIndent) => 0;

        public virtual int Outline(IList<IRange> ranges) => ranges.Count;

        public virtual void ResetParseInterval() => ParseInterval = 0;

        public virtual void ResetCodeCompletionChars() => CodeCompletionChars = new char[0];

        public virtual void ResetOptions() => Options = SyntaxOptions.Default;

        public virtual bool ShouldSerializeCodeCompletionChars() => CodeCompletionChars.Length > 0;

        public virtual bool ShouldSerializeOptions() => Options != SyntaxOptions.Default;

        public virtual bool ShouldSerializeParseInterval() => ParseInterval != 0;

        public virtual CodeCompletionType GetCompletionType(char ch) => CodeCompletionType.None;

        /// <summary>The kind of completion the editor asked for with this request.</summary>
        protected CodeCompletionType GetCompletionType(CodeCompletionArgs e, StringItemInfo[] textData, Point position) => e.CompletionType;

        public virtual bool IsCodeCompletionChar(char ch, byte style, ref int interval) => Array.IndexOf(CodeCompletionChars, ch) >= 0;

        public virtual void CodeCompletion(string text, StringItemInfo[] textData, Point position, CodeCompletionArgs e) { }

        protected void Notify(SyntaxParserEventArgs e) => Notification?.Invoke(this, e);

        protected virtual void InitLexer() => Scheme = new LexScheme();

        protected virtual void InitDefaultStyles()
        {
            AddStyle(StringConsts.IdentifiersInternalName, Color.Black);
            AddStyle(StringConsts.NumbersInternalName, Color.Black);
            AddStyle(StringConsts.ReswordsInternalName, Color.Blue);
            AddStyle(StringConsts.CommentsInternalName, Color.Green);
            AddStyle(StringConsts.XmlCommentsInternalName, Color.Gray);
            AddStyle(StringConsts.SymbolsInternalName, Color.Gray);
            AddStyle(StringConsts.WhitespaceInternalName, Color.Black);
            AddStyle(StringConsts.StringsInternalName, Color.Maroon);
            AddStyle(StringConsts.DirectivesInternalName, Color.Blue);
            AddStyle(StringConsts.SyntaxErrorsInternalName, Color.Red);
            AddStyle(StringConsts.CodeSnippetsInternalName, Color.Black);
            AddStyle(StringConsts.UrlsInternalName, Color.Blue);
        }

        protected void AddStyle(string name, Color foreColor) => Scheme.Styles.Add(new LexStyle(name, foreColor));
    }
}

namespace Alternet.Syntax.CodeCompletion
{
    /// <summary>List and ListMembers are one request: a member list.</summary>
    public enum CodeCompletionType { None = 0, ListMembers = 1, List = ListMembers, ParameterInfo = 2, QuickInfo = 3, CompleteWord = 4, Tip = 5, Auto = 7 }

    /// <summary>One completion request of the editor and the parser's answer to it.</summary>
    public class CodeCompletionArgs
    {
        public CodeCompletionType CompletionType { get; set; }
        public Point StartPosition { get; set; }
        public Point EndPosition { get; set; }
        public string CompletionName { get; set; }
        public object Provider { get; set; }
        public bool ToolTip { get; set; }
        public bool NeedShow { get; set; }
        public int Interval { get; set; }
        public int SelIndex { get; set; }
    }

    public interface ICodeCompletionRepository { }

    public abstract class CodeCompletionRepository : ICodeCompletionRepository
    {
        protected CodeCompletionRepository(bool caseSensitive, ISyntaxTree syntaxTree) { }

        /// <summary>Loads an image strip from an assembly resource; set by the editor host, null where there are no images.</summary>
        public static Func<Assembly, string, IDisposable> LoadImagesFunc { get; set; }
        public static string ImagesResourceNameSuffix { get; set; } = string.Empty;

        public virtual IDisposable Images => null;
        public virtual IDisposable ImagesHighDpi => null;
        public IDisposable ScaledImages => Images;

        protected virtual void LoadImages() { }

        protected void AddMember(IListMembers members, IListMember member) => members.Add(member);
    }

    public class CodeCompletionCategory
    {
        public CodeCompletionCategory(string name, string caption, string description, int? imageIndex, object image)
        {
            Name = name;
            Caption = caption;
            Description = description;
            ImageIndex = imageIndex;
        }

        public string Name { get; }
        public string Caption { get; }
        public string Description { get; }
        public int? ImageIndex { get; }
    }

    public class ParameterMember
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }

    public class ParameterMembers : List<ParameterMember>
    {
        public ParameterMember AddParameterMember()
        {
            var member = new ParameterMember();
            Add(member);
            return member;
        }
    }

    public interface IListMember
    {
        string Name { get; set; }
        string Description { get; set; }
        int ImageIndex { get; set; }
        CodeCompletionCategory Category { get; set; }
        int CurrentParamIndex { get; set; }
        ParameterMembers Parameters { get; set; }
    }

    public class ListMember : IListMember
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int ImageIndex { get; set; }
        public CodeCompletionCategory Category { get; set; }
        public int CurrentParamIndex { get; set; }
        public ParameterMembers Parameters { get; set; }
    }

    public interface IListMembers : IList<IListMember> { }

    public class ListMembers : List<IListMember>, IListMembers
    {
        public IDisposable Images { get; set; }
    }

    public interface IParameterInfo : IListMembers
    {
        bool UseHtmlFormatting { get; }
        int SelIndex { get; set; }
        IListMember CreateListMember();
    }

    /// <summary>The parameter tip: one member per overload, SelIndex the shown one.</summary>
    public class ParameterInfo : ListMembers, IParameterInfo
    {
        public bool UseHtmlFormatting { get; set; }
        public int SelIndex { get; set; }
        public bool ShowParams { get; set; }
        public IListMember CreateListMember() => new ListMember();
    }

    public interface IQuickInfo
    {
        string Text { get; }
    }

    public class QuickInfo : IQuickInfo
    {
        public QuickInfo(int imageIndex) { ImageIndex = imageIndex; }
        public int ImageIndex { get; }
        public bool UseHtmlFormatting { get; set; }
        public string Text { get; set; }
        public string Symbol { get; set; }
        public IDisposable Images { get; set; }
    }

    /// <summary>A piece of code the editor inserts at the caret.</summary>
    public class CodeSnippet
    {
        public string Code { get; set; }
    }
}

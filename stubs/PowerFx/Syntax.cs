// Stand-in for Microsoft.PowerFx (not served): tokens, the lexer, syntax nodes and the parser (Microsoft.PowerFx.Syntax,
// Microsoft.PowerFx.Core.Parser). Covers names, dotted names, literals, operators, calls, records, tables and "As".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.PowerFx.Core.Utils;
using Microsoft.PowerFx.Syntax;

namespace Microsoft.PowerFx.Syntax
{
    public sealed class Span
    {
        public Span(int min, int lim) { Min = min; Lim = lim; }
        public int Min { get; }
        public int Lim { get; }
        public string GetFragment(string script) => script.Substring(Min, Lim - Min);
    }

    public enum TokKind
    {
        None, Eof, Error, Ident, NumLit, DecLit, StrLit, Comment, Whitespace,
        Add, Sub, Mul, Div, Caret, Ampersand, PercentSign, Equ, Lss, LssEqu, Grt, GrtEqu, LssGrt, Comma, Dot, Colon,
        Bang, BracketOpen, BracketClose, CurlyOpen, CurlyClose, ParenOpen, ParenClose, Semicolon, At, DoubleBarrel,
        True, False, And, Or, Not, KeyAnd, KeyOr, KeyNot, In, Exactin, As,
        StrInterpStart, StrInterpEnd, IslandStart, IslandEnd, DoubleBang,
    }

    public class Token
    {
        internal Token(TokKind kind, Span span) { Kind = kind; Span = span; }
        public TokKind Kind { get; }
        public Span Span { get; }
        public override string ToString() => Kind.ToString();
    }

    public sealed class IdentToken : Token
    {
        internal IdentToken(string name, Span span) : base(TokKind.Ident, span) { Name = new DName(name); }
        public DName Name { get; }
        public override string ToString() => Name.Value;
    }

    public sealed class StrLitToken : Token
    {
        internal StrLitToken(string value, Span span) : base(TokKind.StrLit, span) { Value = value; }
        public string Value { get; }
    }

    public sealed class NumLitToken : Token
    {
        internal NumLitToken(decimal value, Span span) : base(TokKind.NumLit, span) { Value = value; }
        public decimal Value { get; }
    }

    public sealed class Identifier
    {
        internal Identifier(IdentToken token) { Token = token; Name = token.Name; }
        public IdentToken Token { get; }
        public DName Name { get; }
        public Span Span => Token.Span;
        public override string ToString() => Name.Value;
    }

    public enum NodeKind { Blank, Error, FirstName, DottedName, Parent, Self, StrLit, NumLit, DecLit, BoolLit, BinaryOp, UnaryOp, UnaryOpLit = UnaryOp, VariadicOp, Call, List, Record, RecordNode = Record, Table, As, StrInterp, ParenExpr }

    public enum BinaryOp { Or, And, Concat, Add, Mul, Div, Power, Equal, NotEqual, Less, LessEqual, Greater, GreaterEqual, In, Exactin, Error }

    public enum UnaryOp { Not, Minus, Percent }

    public abstract class TexlNode
    {
        protected TexlNode(Token token) { Token = token; }
        public Token Token { get; }
        public TexlNode Parent { get; internal set; }
        public abstract NodeKind Kind { get; }
        public virtual IEnumerable<TexlNode> Children => Enumerable.Empty<TexlNode>();
        public Span GetTextSpan() => Token.Span;

        public Span GetCompleteSpan()
        {
            int min = Token.Span.Min, lim = Token.Span.Lim;
            foreach (var child in Children)
            {
                var span = child.GetCompleteSpan();
                min = Math.Min(min, span.Min);
                lim = Math.Max(lim, span.Lim);
            }
            if (this is CallNode call)
            {
                min = Math.Min(min, call.Head.Span.Min);
                if (call.ParenClose != null)
                    lim = Math.Max(lim, call.ParenClose.Span.Lim);
            }
            return new Span(min, lim);
        }

        internal string Script { get; set; }
        public override string ToString() => Script == null ? Kind.ToString() : GetCompleteSpan().GetFragment(Script);

        public CallNode AsCall() => this as CallNode;
        public ErrorNode AsError() => this as ErrorNode;
        public DottedNameNode AsDottedName() => this as DottedNameNode;
        public FirstNameNode AsFirstName() => this as FirstNameNode;
        public BinaryOpNode AsBinaryOp() => this as BinaryOpNode;
        public UnaryOpNode AsUnaryOpLit() => this as UnaryOpNode;
        public TableNode AsTable() => this as TableNode;
        public ListNode AsList() => this as ListNode;
        public RecordNode AsRecord() => this as RecordNode;
        public AsNode AsAsNode() => this as AsNode;
        public ParentNode AsParent() => this as ParentNode;
        public SelfNode AsSelf() => this as SelfNode;
    }

    public sealed class ErrorNode : TexlNode
    {
        internal ErrorNode(Token token, string message) : base(token) { Message = message; }
        public string Message { get; }
        public override NodeKind Kind => NodeKind.Error;
    }

    public sealed class FirstNameNode : TexlNode
    {
        internal FirstNameNode(Identifier ident) : base(ident.Token) { Ident = ident; }
        public Identifier Ident { get; }
        public override NodeKind Kind => NodeKind.FirstName;
    }

    public sealed class ParentNode : TexlNode
    {
        internal ParentNode(IdentToken token) : base(token) { }
        public override NodeKind Kind => NodeKind.Parent;
    }

    public sealed class SelfNode : TexlNode
    {
        internal SelfNode(IdentToken token) : base(token) { }
        public override NodeKind Kind => NodeKind.Self;
    }

    public sealed class DottedNameNode : TexlNode
    {
        internal DottedNameNode(Token dot, TexlNode left, Identifier right) : base(dot) { Left = left; Right = right; }
        public TexlNode Left { get; }
        public Identifier Right { get; }
        public override NodeKind Kind => NodeKind.DottedName;
        public override IEnumerable<TexlNode> Children => new[] { Left };
    }

    public sealed class StrLitNode : TexlNode
    {
        internal StrLitNode(StrLitToken token) : base(token) { Value = token.Value; }
        public string Value { get; }
        public override NodeKind Kind => NodeKind.StrLit;
    }

    public sealed class NumLitNode : TexlNode
    {
        internal NumLitNode(NumLitToken token) : base(token) { Value = token.Value; }
        public decimal Value { get; }
        public override NodeKind Kind => NodeKind.NumLit;
    }

    public sealed class BoolLitNode : TexlNode
    {
        internal BoolLitNode(Token token) : base(token) { }
        public bool Value => Token.Kind == TokKind.True;
        public override NodeKind Kind => NodeKind.BoolLit;
    }

    public sealed class BinaryOpNode : TexlNode
    {
        internal BinaryOpNode(Token token, BinaryOp op, TexlNode left, TexlNode right) : base(token) { Op = op; Left = left; Right = right; }
        public BinaryOp Op { get; }
        public TexlNode Left { get; }
        public TexlNode Right { get; }
        public override NodeKind Kind => NodeKind.BinaryOp;
        public override IEnumerable<TexlNode> Children => new[] { Left, Right };
    }

    public sealed class UnaryOpNode : TexlNode
    {
        internal UnaryOpNode(Token token, UnaryOp op, TexlNode child) : base(token) { Op = op; Child = child; }
        public UnaryOp Op { get; }
        public TexlNode Child { get; }
        public override NodeKind Kind => NodeKind.UnaryOpLit;
        public override IEnumerable<TexlNode> Children => new[] { Child };
    }

    public abstract class VariadicBase : TexlNode
    {
        protected VariadicBase(Token token, IEnumerable<TexlNode> children) : base(token) { ChildNodes = children.ToList(); }
        public IReadOnlyList<TexlNode> ChildNodes { get; }
        public override IEnumerable<TexlNode> Children => ChildNodes;
    }

    public sealed class ListNode : VariadicBase
    {
        internal ListNode(Token token, IEnumerable<TexlNode> children) : base(token, children) { }
        public override NodeKind Kind => NodeKind.List;
    }

    public sealed class TableNode : VariadicBase
    {
        internal TableNode(Token token, IEnumerable<TexlNode> children) : base(token, children) { }
        public override NodeKind Kind => NodeKind.Table;
    }

    public sealed class RecordNode : VariadicBase
    {
        internal RecordNode(Token token, IEnumerable<Identifier> ids, IEnumerable<TexlNode> children) : base(token, children) { Ids = ids.ToList(); }
        public IReadOnlyList<Identifier> Ids { get; }
        public override NodeKind Kind => NodeKind.Record;
    }

    public sealed class CallNode : TexlNode
    {
        internal CallNode(Token parenOpen, Identifier head, ListNode args, Token parenClose) : base(parenOpen) { Head = head; Args = args; ParenClose = parenClose; }
        public Identifier Head { get; }
        public ListNode Args { get; }
        public Token ParenClose { get; }
        public override NodeKind Kind => NodeKind.Call;
        public override IEnumerable<TexlNode> Children => new TexlNode[] { Args };
    }

    public sealed class AsNode : TexlNode
    {
        internal AsNode(Token token, TexlNode left, Identifier right) : base(token) { Left = left; Right = right; }
        public TexlNode Left { get; }
        public Identifier Right { get; }
        public override NodeKind Kind => NodeKind.As;
        public override IEnumerable<TexlNode> Children => new[] { Left };
    }

    /// <summary>The tokens of a formula, white space and comments included.</summary>
    public sealed class TexlLexer
    {
        public static TexlLexer InvariantLexer { get; } = new TexlLexer();
        public IReadOnlyList<Token> LexSource(string text) => Core.Parser.TexlParser.Tokenize(text);
    }

    public sealed class ParseResult
    {
        internal ParseResult(string text, TexlNode root, IReadOnlyList<Token> tokens, IReadOnlyList<ExpressionError> errors)
        { Text = text; Root = root; Tokens = tokens; Errors = errors; }
        public string Text { get; }
        public TexlNode Root { get; }
        public IReadOnlyList<Token> Tokens { get; }
        public IEnumerable<ExpressionError> Errors { get; }
    }
}

namespace Microsoft.PowerFx.Core.Parser
{
    /// <summary>Reads a formula into tokens and a syntax tree. Errors become <see cref="ErrorNode"/>s and <see cref="ExpressionError"/>s.</summary>
    public sealed class TexlParser
    {
        private readonly List<Token> _tokens;
        private readonly List<ExpressionError> _errors = new List<ExpressionError>();
        private int _pos;

        private TexlParser(List<Token> tokens) { _tokens = tokens; }

        public static ParseResult ParseScript(string script, CultureInfo loc = null)
        {
            script ??= string.Empty;
            var all = Tokenize(script);
            var parser = new TexlParser(all.Where(t => t.Kind != TokKind.Whitespace && t.Kind != TokKind.Comment).ToList());
            var root = parser.ParseExpr();
            if (parser.Peek.Kind != TokKind.Eof)
                root = parser.Error(parser.Peek, "Unexpected characters. The formula contains '" + parser.Peek + "' where 'Eof' is expected.");
            SetParents(root, null, script);
            return new ParseResult(script, root, all, parser._errors);
        }

        private static void SetParents(TexlNode node, TexlNode parent, string script)
        {
            node.Parent = parent;
            node.Script = script;
            foreach (var child in node.Children)
                SetParents(child, node, script);
        }

        private static readonly Dictionary<string, TokKind> Keywords = new Dictionary<string, TokKind>
        {
            ["true"] = TokKind.True, ["false"] = TokKind.False, ["And"] = TokKind.KeyAnd, ["Or"] = TokKind.KeyOr,
            ["Not"] = TokKind.KeyNot, ["in"] = TokKind.In, ["exactin"] = TokKind.Exactin, ["As"] = TokKind.As, ["as"] = TokKind.As,
        };

        private static readonly (string Text, TokKind Kind)[] Punctuators =
        {
            ("<=", TokKind.LssEqu), (">=", TokKind.GrtEqu), ("<>", TokKind.LssGrt), ("&&", TokKind.And), ("||", TokKind.Or),
            ("+", TokKind.Add), ("-", TokKind.Sub), ("*", TokKind.Mul), ("/", TokKind.Div), ("^", TokKind.Caret),
            ("&", TokKind.Ampersand), ("%", TokKind.PercentSign), ("=", TokKind.Equ), ("<", TokKind.Lss), (">", TokKind.Grt),
            (",", TokKind.Comma), (".", TokKind.Dot), (":", TokKind.Colon), ("!", TokKind.Bang), ("[", TokKind.BracketOpen),
            ("]", TokKind.BracketClose), ("{", TokKind.CurlyOpen), ("}", TokKind.CurlyClose), ("(", TokKind.ParenOpen),
            (")", TokKind.ParenClose), (";", TokKind.Semicolon), ("@", TokKind.At),
        };

        public static List<Token> Tokenize(string text)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < text.Length)
            {
                int start = i;
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                    tokens.Add(new Token(TokKind.Whitespace, new Span(start, i)));
                }
                else if (c == '/' && i + 1 < text.Length && (text[i + 1] == '/' || text[i + 1] == '*'))
                {
                    bool line = text[i + 1] == '/';
                    int end = line ? text.IndexOf('\n', i) : text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? text.Length : (line ? end : end + 2);
                    tokens.Add(new Token(TokKind.Comment, new Span(start, i)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.')) i++;
                    if (i < text.Length && (text[i] == 'e' || text[i] == 'E'))
                    {
                        i++;
                        if (i < text.Length && (text[i] == '+' || text[i] == '-')) i++;
                        while (i < text.Length && char.IsDigit(text[i])) i++;
                    }
                    var s = text.Substring(start, i - start);
                    tokens.Add(decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)
                        ? new NumLitToken(d, new Span(start, i))
                        : new Token(TokKind.Error, new Span(start, i)));
                }
                else if (c == '"')
                {
                    var sb = new StringBuilder();
                    i++;
                    bool closed = false;
                    while (i < text.Length)
                    {
                        if (text[i] == '"')
                        {
                            if (i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); i += 2; continue; }
                            i++; closed = true; break;
                        }
                        sb.Append(text[i++]);
                    }
                    tokens.Add(closed ? new StrLitToken(sb.ToString(), new Span(start, i)) : new Token(TokKind.Error, new Span(start, i)));
                }
                else if (c == '\'')
                {
                    int end = text.IndexOf('\'', i + 1);
                    i = end < 0 ? text.Length : end + 1;
                    tokens.Add(end < 0 ? new Token(TokKind.Error, new Span(start, i)) : new IdentToken(text.Substring(start + 1, end - start - 1), new Span(start, i)));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                    var word = text.Substring(start, i - start);
                    tokens.Add(Keywords.TryGetValue(word, out var kind) ? new Token(kind, new Span(start, i)) : new IdentToken(word, new Span(start, i)));
                }
                else
                {
                    var p = Punctuators.FirstOrDefault(x => string.CompareOrdinal(text, i, x.Text, 0, x.Text.Length) == 0);
                    i += p.Text?.Length ?? 1;
                    tokens.Add(new Token(p.Text == null ? TokKind.Error : p.Kind, new Span(start, i)));
                }
            }
            tokens.Add(new Token(TokKind.Eof, new Span(text.Length, text.Length)));
            return tokens;
        }

        private Token Peek => _tokens[Math.Min(_pos, _tokens.Count - 1)];
        private Token Next() => _tokens[Math.Min(_pos++, _tokens.Count - 1)];

        private ErrorNode Error(Token token, string message)
        {
            _errors.Add(new ExpressionError { Message = message, Span = token.Span, Kind = ErrorKind.Validation, Severity = ErrorSeverity.Severe });
            return new ErrorNode(token, message);
        }

        private Token Expect(TokKind kind)
        {
            if (Peek.Kind == kind)
                return Next();
            Error(Peek, $"Expected '{kind}'.");
            return null;
        }

        private TexlNode ParseExpr()
        {
            var node = ParseBinary(0);
            while (Peek.Kind == TokKind.As)
            {
                var token = Next();
                node = Peek is IdentToken id ? new AsNode(token, node, new Identifier((IdentToken)Next())) : (TexlNode)Error(Peek, "Expected an identifier.");
            }
            return node;
        }

        // Precedence levels, loosest first.
        private static readonly Dictionary<TokKind, BinaryOp>[] Levels =
        {
            new Dictionary<TokKind, BinaryOp> { [TokKind.Or] = BinaryOp.Or, [TokKind.KeyOr] = BinaryOp.Or },
            new Dictionary<TokKind, BinaryOp> { [TokKind.And] = BinaryOp.And, [TokKind.KeyAnd] = BinaryOp.And },
            new Dictionary<TokKind, BinaryOp> { [TokKind.Equ] = BinaryOp.Equal, [TokKind.LssGrt] = BinaryOp.NotEqual, [TokKind.Lss] = BinaryOp.Less,
                [TokKind.LssEqu] = BinaryOp.LessEqual, [TokKind.Grt] = BinaryOp.Greater, [TokKind.GrtEqu] = BinaryOp.GreaterEqual,
                [TokKind.In] = BinaryOp.In, [TokKind.Exactin] = BinaryOp.Exactin },
            new Dictionary<TokKind, BinaryOp> { [TokKind.Ampersand] = BinaryOp.Concat },
            new Dictionary<TokKind, BinaryOp> { [TokKind.Add] = BinaryOp.Add, [TokKind.Sub] = BinaryOp.Add },
            new Dictionary<TokKind, BinaryOp> { [TokKind.Mul] = BinaryOp.Mul, [TokKind.Div] = BinaryOp.Div },
            new Dictionary<TokKind, BinaryOp> { [TokKind.Caret] = BinaryOp.Power },
        };

        private TexlNode ParseBinary(int level)
        {
            if (level == Levels.Length)
                return ParseUnary();
            var left = ParseBinary(level + 1);
            while (Levels[level].TryGetValue(Peek.Kind, out var op))
            {
                var token = Next();
                var right = ParseBinary(level + 1);
                // a - b is read as a + (-b), as Power Fx does.
                if (token.Kind == TokKind.Sub)
                    right = new UnaryOpNode(token, UnaryOp.Minus, right);
                left = new BinaryOpNode(token, op, left, right);
            }
            return left;
        }

        private TexlNode ParseUnary()
        {
            if (Peek.Kind == TokKind.Sub)
            {
                var token = Next();
                return new UnaryOpNode(token, UnaryOp.Minus, ParseUnary());
            }
            if (Peek.Kind == TokKind.Bang || Peek.Kind == TokKind.KeyNot)
            {
                var token = Next();
                return new UnaryOpNode(token, UnaryOp.Not, ParseUnary());
            }
            var node = ParsePostfix();
            while (Peek.Kind == TokKind.PercentSign)
                node = new UnaryOpNode(Next(), UnaryOp.Percent, node);
            return node;
        }

        private TexlNode ParsePostfix()
        {
            var node = ParsePrimary();
            while (Peek.Kind == TokKind.Dot || Peek.Kind == TokKind.Bang)
            {
                var dot = Next();
                if (!(Peek is IdentToken))
                    return Error(Peek, "Expected an identifier after '.'.");
                node = new DottedNameNode(dot, node, new Identifier((IdentToken)Next()));
            }
            return node;
        }

        private List<TexlNode> ParseList(TokKind close)
        {
            var items = new List<TexlNode>();
            if (Peek.Kind == close)
                return items;
            items.Add(ParseExpr());
            while (Peek.Kind == TokKind.Comma)
            {
                Next();
                items.Add(ParseExpr());
            }
            return items;
        }

        private TexlNode ParsePrimary()
        {
            var token = Peek;
            switch (token.Kind)
            {
                case TokKind.NumLit:
                    return new NumLitNode((NumLitToken)Next());
                case TokKind.StrLit:
                    return new StrLitNode((StrLitToken)Next());
                case TokKind.True:
                case TokKind.False:
                    return new BoolLitNode(Next());
                case TokKind.ParenOpen:
                {
                    Next();
                    var inner = ParseExpr();
                    Expect(TokKind.ParenClose);
                    return inner;
                }
                case TokKind.CurlyOpen:
                {
                    Next();
                    var ids = new List<Identifier>();
                    var values = new List<TexlNode>();
                    while (Peek is IdentToken)
                    {
                        ids.Add(new Identifier((IdentToken)Next()));
                        Expect(TokKind.Colon);
                        values.Add(ParseExpr());
                        if (Peek.Kind != TokKind.Comma)
                            break;
                        Next();
                    }
                    Expect(TokKind.CurlyClose);
                    return new RecordNode(token, ids, values);
                }
                case TokKind.BracketOpen:
                {
                    Next();
                    var items = ParseList(TokKind.BracketClose);
                    Expect(TokKind.BracketClose);
                    return new TableNode(token, items);
                }
                case TokKind.Ident:
                {
                    var ident = (IdentToken)Next();
                    if (Peek.Kind == TokKind.ParenOpen)
                    {
                        var open = Next();
                        var args = ParseList(TokKind.ParenClose);
                        var close = Expect(TokKind.ParenClose);
                        return new CallNode(open, new Identifier(ident), new ListNode(open, args), close);
                    }
                    if (ident.Name.Value == "Parent")
                        return new ParentNode(ident);
                    if (ident.Name.Value == "Self")
                        return new SelfNode(ident);
                    return new FirstNameNode(new Identifier(ident));
                }
                default:
                    Next();
                    return Error(token, token.Kind == TokKind.Eof ? "Expected an operand." : $"Unexpected characters. Characters are used in the formula in an unexpected way.");
            }
        }
    }
}

namespace Microsoft.PowerFx.Syntax
{
    /// <summary>Finds the deepest node whose span holds a position.</summary>
    public static class FindNodeVisitor
    {
        public static TexlNode Run(TexlNode node, int cursorPosition)
        {
            if (node == null)
                return null;
            var span = node.GetCompleteSpan();
            if (cursorPosition < span.Min || cursorPosition > span.Lim)
                return null;
            foreach (var child in node.Children)
            {
                var found = Run(child, cursorPosition);
                if (found != null)
                    return found;
            }
            return node;
        }
    }
}

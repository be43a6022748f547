/*
 * Connects the Power Fx engine to a syntax-editor parser, supplying coloring, outlining, smart
 * indentation, syntax errors and code completion for Power Fx text. Globals flow from JSON or a
 * record into the evaluator, then into a symbol table and an editor scope; each link is rebuilt
 * lazily once its source changes, and the scope checks the text for errors. On each reparse the
 * nested Tokenizer lexes the whole text into per-line tokens, then walks the parsed tree to append
 * tokens for calls and option-set names, which ParseText later copies into each line's color data.
 * SpanResolver converts between absolute offsets and line/column points, and TokenList shifts
 * stored tokens during edits until the next reparse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.Json.Nodes;
using System.Linq;
using System.Globalization;
using System.Reflection;
using Alternet.Common;
using Alternet.Syntax;
using Alternet.Syntax.CodeCompletion;
using Alternet.Syntax.Lexer;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Core.Parser;
using Microsoft.PowerFx.Intellisense;
using Microsoft.PowerFx.Syntax;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor.PowerFx
{
    /// <summary>
    /// Editor parser for Power Fx text; the syntax root and span resolver are cached per text and
    /// cleared by Prepare, while globals, symbols and scope form a chain where replacing an earlier
    /// link nulls the later ones.
    /// </summary>
    public class PowerFxParser : SyntaxParser
    {
        // The snapshot of debug quick info for an environment.
        private string globalContextAsJson = String.Empty;
        private Microsoft.PowerFx.ParserOptions opts;
        /// <summary>
        /// Editor scope used for error checks; nulled whenever globals or symbols are replaced so
        /// the getter rebuilds it from the current symbols.
        /// </summary>
        private IPowerFxScope scope;
        /// <summary>
        /// Symbol table derived from the globals' record type; nulled when globals change so it is
        /// rebuilt on next read.
        /// </summary>
        private ReadOnlySymbolTable symbols;
        private RecordValue globals;
        /// <summary>
        /// Created once in the constructor and reused; a FileName change only clears its tokens.
        /// </summary>
        private Tokenizer tokenizer;
        private PowerFxEvaluator eval;
        /// <summary>
        /// Parsed tree of the whole text, cached until Prepare resets it.
        /// </summary>
        private TexlNode syntaxRoot;
        private SpanResolver resolver;
        /// <summary>
        /// Handed to the evaluator when Evaluator is first read.
        /// </summary>
        private RecalcEngine engine;

        /// <summary>
        /// Uses the static default options and an engine with a default configuration.
        /// </summary>
        public PowerFxParser()
        {
            Options = DefaultFxSyntaxOptions;

            tokenizer = CreateTokenizer();

            engine = new RecalcEngine(new PowerFxConfig());
        }

        /// <summary>
        /// Chains to the default constructor, so a default engine is built first and then replaced;
        /// this works because Evaluator reads the engine field only when it is first created.
        /// </summary>
        public PowerFxParser(PowerFxConfig config)
            : this()
        {
            engine = new RecalcEngine(config);
        }

        /// <summary>
        /// Same chaining as above; the supplied engine replaces the default one before the
        /// evaluator is built from it.
        /// </summary>
        public PowerFxParser(RecalcEngine engine)
            : this()
        {
            this.engine = engine;
        }

        /// <summary>
        /// The snapshot of debug quick info for an environment.
        /// </summary>
        [DefaultValue("")]
        public virtual string GlobalContextAsJson
        {
            get => globalContextAsJson;
            set
            {
                // Setting the same text again does nothing, so globals are not reparsed.
                if (globalContextAsJson == value)
                    return;

                globalContextAsJson = value;
                RecordValue recordValues = null;

                // An empty or null value is stored but leaves the current globals in place rather
                // than clearing them.
                if (!String.IsNullOrEmpty(value))
                {
                    // Any parse failure, or JSON that is not a record and so fails the cast, is
                    // swallowed; the new text is then kept while globals stay unchanged.
                    try
                    {
                        recordValues = (RecordValue)FormulaValueJSON.FromJson(value);
                        // A null result becomes an empty record, so the globals setter never
                        // receives null from here.
                        recordValues ??= RecordValue.Empty();
                        // Goes through the PowerFxGlobals setter, which updates the evaluator,
                        // drops symbols and scope and raises the change notification.
                        PowerFxGlobals = recordValues;
                    }
                    catch
                    {
                    }
                }
            }
        }

        [Browsable(false)]
        public virtual ReadOnlySymbolTable PowerFxSymbols
        {
            get
            {
                // Built on first read from the type of the globals record held at that moment.
                return symbols ??= ReadOnlySymbolTable.NewFromRecord(this.PowerFxGlobals.Type);
            }

            set
            {
                // Assigning the same instance is ignored and raises no notification.
                if (ReferenceEquals(symbols, value))
                    return;

                symbols = value;
                // Scope depends on the symbols, so it is dropped and recreated from the new table
                // on next access.
                scope = null;

                RaiseGlobalsChanged();
            }
        }

        [Browsable(false)]
        public virtual PowerFxEvaluator Evaluator
        {
            get
            {
                // Created on first access from the engine chosen by the constructor; the
                // PowerFxGlobals setter later pushes globals into it.
                return eval ??= new PowerFxEvaluator(engine);
            }
        }

        [Browsable(false), DefaultValue(false)]
        public bool EvaluateQuickInfo { get; set; }

        /// <summary>
        /// <see cref="Microsoft.PowerFx.ParserOptions" />
        /// </summary>
        [Browsable(false)]
        public virtual Microsoft.PowerFx.ParserOptions PowerFxOptions
        {
            get
            {
                // Invariant culture, matching the invariant parse in SyntaxRoot and the invariant
                // lexer the tokenizer uses.
                return opts ??= new Microsoft.PowerFx.ParserOptions(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// <see cref="Microsoft.PowerFx.Types.RecordValue" />
        /// </summary>
        [Browsable(false)]
        public virtual RecordValue PowerFxGlobals
        {
            get
            {
                // An empty record when nothing was set, so symbols built from it define no names.
                return globals ??= RecordValue.Empty();
            }

            set
            {
                // Same-instance assignments are ignored.
                if (ReferenceEquals(globals, value))
                    return;

                // The evaluator is updated before the cached symbols and scope are cleared; both
                // are rebuilt lazily from the new record's type.
                Evaluator.PowerFxGlobals = value;
                globals = value;
                symbols = null;
                scope = null;

                // Raises the same notification ReparseText uses when tracing is on.
                RaiseGlobalsChanged();
            }
        }


        /// <summary>
        /// Replaces symbols and scope directly from a record type, bypassing PowerFxGlobals, so
        /// globals and the evaluator keep their values and no notification is raised; a later
        /// globals assignment discards both.
        /// </summary>
        public void SetContextRecordType(RecordType recordType)
        {
            symbols = ReadOnlySymbolTable.NewFromRecord(recordType);
            scope = this.Evaluator.RecalcEngine.CreateEditorScope(this.PowerFxOptions, symbols);
        }


        [Browsable(false)]
        public virtual IPowerFxScope PowerFxScope
        {
            get
            {
                // Lazily created from the engine, the invariant parser options and the current
                // symbols, which may themselves be built during this read.
                return scope ??= Evaluator.RecalcEngine.CreateEditorScope(this.PowerFxOptions, this.PowerFxSymbols);
            }

            set
            {
                // Same-instance assignments are ignored; otherwise listeners are notified, while
                // symbols and globals are left as they are.
                if (ReferenceEquals(scope, value))
                    return;

                scope = value;
                RaiseGlobalsChanged();
            }
        }


        public virtual TexlNode SyntaxRoot
        {
            get
            {
                // Parses the whole text as a script with invariant culture; while Strings is null
                // the result is null and nothing is cached, so parsing is tried again on the next
                // read.
                return syntaxRoot ??= (Strings == null ? null : TexlParser.ParseScript(Strings.Text, CultureInfo.InvariantCulture)?.Root);
            }
        }

        public virtual SpanResolver Resolver
        {
            get
            {
                // Built from the current lines and cached until Prepare clears it, so its offsets
                // reflect the text as it was when first read.
                return resolver ??= (Strings != null ? new SpanResolver(Strings) : null);
            }
        }

        /// <summary>
        /// Static and settable: ResetOptions and ShouldSerializeOptions compare against its current
        /// value, so changing it affects every parser.
        /// </summary>
        public static SyntaxOptions DefaultFxSyntaxOptions { get; set; } = SyntaxOptions.Default | SyntaxOptions.FormatAfterEdit | SyntaxOptions.Trace | SyntaxOptions.OutlineAll;


        public override string FileName
        {
            get
            {
                return base.FileName;
            }

            set
            {
                // Tokens from the previous file are discarded; Initialized stays false until the
                // next reparse, and ParseText leaves color data untouched meanwhile.
                if (base.FileName != value)
                {
                    tokenizer.Clear();
                    base.FileName = value;
                }
            }
        }


        /// <summary>
        /// Checks the string is a valid JSON object code.
        /// </summary>
        /// <param name="s">The string to be checked.</param>
        /// <returns>A value indicating whether the string is a valid JSON object code.</returns>
        public static bool IsValidJson(string s)
        {
            // Returns true when System.Text.Json accepts the text and false on any exception; no
            // check is made on the kind of JSON value parsed.
            try
            {
                JsonValue.Parse(s);
                return true;
            }
            catch
            { // Prevents errors.
            }

            return false;
        }

        public virtual void RaiseGlobalsChanged()
        {
            // Both flags are true; ReparseText raises the same event when tracing is on.
            Notify(new SyntaxParserEventArgs(true, true));
        }

        /// <summary>
        /// Always returns the smart indent for the line; repository-driven reformatting is a side
        /// effect, skipped when any piece it needs is missing.
        /// </summary>
        public override int SmartFormatLine(int index, string text, StringItemInfo[] textData, ITextUndoList operations, out bool actualPosition)
        {
            actualPosition = false;
            // Computed first so every early return still reports the indent.
            var res = GetSmartIndent(index, false);

            if (((SyntaxOptions)Options & SyntaxOptions.FormatAfterEdit) == 0)
                return res;

            var root = this.SyntaxRoot;
            var resolver = this.Resolver;

            if (root == null || resolver == null)
                return res;

            var pos = resolver.GetPos(new Point(0, index));
            var node = FindNodeVisitor.Run(root, pos);
            if (node == null)
                return res;

            IList<TexlNode> nodes = new List<TexlNode>();
            // Gathers the nodes handed to the repository, starting from the node found at the line
            // start.
            PowerFxExtension.FindNodes(node, nodes, true);

            var repo = this.CompletionRepository as PowerFxRepository;
            if (repo == null)
                return res;

            // The repository edits through the undo list; the value returned is still the indent
            // computed before.
            repo.SmartFormatLine(index, text, textData, nodes, operations, resolver);
            return res;
        }

        /// <summary>
        /// Finds the innermost node at pos, then climbs parents until one whose complete span ends
        /// at or after pos, returning null when none does.
        /// </summary>
        internal static TexlNode FindNode(TexlNode root, int pos)
        {
            var node = FindNodeVisitor.Run(root, pos);

            while (node != null)
            {
                if (node.GetCompleteSpan().Lim >= pos)
                    break;
                node = node.Parent;
            }

            return node;
        }

        /// <summary>
        /// Counts list, record and table ancestors, excluding the node itself; e.g. a value inside
        /// a record inside a table gives 2, while a top-level table gives 0.
        /// </summary>
        internal static int GetIndent(TexlNode node)
        {
            var indent = 0;

            for (node = node?.Parent; node != null; node = node.Parent)
            {
                if (node.AsList() != null)
                    indent++;
                else if (node.AsRecord() != null)
                    indent++;
                else if (node.AsTable() != null)
                    indent++;
            }

            return indent;
        }


        /// <summary>
        /// Uses the tree only when text, root and resolver are all present and a node is found at
        /// the line start; otherwise the base indent applies.
        /// </summary>
        public override int GetSmartIndent(int index, bool autoIndent)
        {
            if (Strings != null && SyntaxRoot is TexlNode root && Resolver is SpanResolver resolver)
            {
                var pos = resolver.GetPos(new Point(0, index));
                var node = FindNode(root, pos);
                if (node != null)
                    return GetIndent(node);
            }

            return base.GetSmartIndent(index, autoIndent);
        }

        /// <summary>
        /// Recursive walk: a multi-line node the repository reports as collapsible becomes a range
        /// at the current level with its tag; only table, list and record children are visited,
        /// each one level deeper.
        /// </summary>
        protected virtual void Outline(IList<IRange> ranges, TexlNode node, SpanResolver resolver, int level)
        {
            var nodeSpan = node.GetCompleteSpan();
            var span = resolver.GetLineSpan(nodeSpan);
            var repo = this.CompletionRepository as PowerFxRepository;
            string tag;
            if (repo is { } && repo.IsCollapsible(node, out tag))
            {
                // Single-line nodes would give empty folds, so only spans whose end line is after
                // the start line are added.
                if (span.EndPoint.Y > span.StartPoint.Y)
                    ranges.Add(new OutlineRange(span.StartPoint, span.EndPoint, level, tag));
            }

            // Level grows even when no range was added for this node, so nesting depth follows the
            // tree rather than the folds.
            level++;

            if (node.AsTable() is { } table)
            {
                foreach (var child in table.ChildNodes)
                {
                    Outline(ranges, child, resolver, level);
                }
            }

            if (node.AsList() is { } list)
            {
                foreach (var child in list.ChildNodes)
                {
                    Outline(ranges, child, resolver, level);
                }
            }

            if (node.AsRecord() is { } record)
            {
                foreach (var child in record.ChildNodes)
                {
                    Outline(ranges, child, resolver, level);
                }
            }
        }

        /// <summary>
        /// Returns the total count of ranges, including any the caller's list already held.
        /// </summary>
        public override int Outline(IList<IRange> ranges)
        {
            if (SyntaxRoot is TexlNode root && Resolver is SpanResolver resolver)
            {
                Outline(ranges, root, resolver, 0);
            }

            return ranges.Count;
        }

        public override ICodeCompletionRepository CreateRepository()
        {
            // SmartFormatLine, Outline and CodeCompletion use this repository only when it is a
            // PowerFxRepository.
            return new PowerFxRepository(this, true, SyntaxTree);
        }

        public override void Prepare(string fileName, IStringList lines, ISyntaxTree syntaxTree, bool useThread, PrepareReason reason = PrepareReason.NewFile)
        {
            // Base preparation runs first, then the cached tree and resolver are cleared so the
            // next read parses the newly supplied lines.
            base.Prepare(fileName, lines, syntaxTree, useThread, reason);
            syntaxRoot = null;
            resolver = null;
        }

        /// <summary>
        /// The line state passes through unchanged; empty lines, and any line before the tokenizer
        /// holds tokens, keep their color data as given.
        /// </summary>
        public override int ParseText(int state, int line, string str, ref StringItemInfo[] colorData)
        {
            if (string.IsNullOrEmpty(str))
                return state;
            if (tokenizer.Initialized)
                tokenizer.ParseText(line, ref colorData);
            return state;
        }

        protected virtual Tokenizer CreateTokenizer()
        {
            return new Tokenizer(this);
        }

        /// <summary>
        /// Returns the character at column x of line y, or '\0' outside the text; the tokenizer
        /// never treats '\0' as a stop character.
        /// </summary>
        protected char GetCurrentChar(int x, int y)
        {
            if (Strings != null && y >= 0 && y < ((IList<string>)Strings).Count)
            {
                var s = ((IList<string>)Strings)[y];
                if (x >= 0 && x < s.Length)
                    return s[x];
            }

            return '\0';
        }

        public override void ResetParseInterval()
        {
            ParseInterval = ParserConsts.DefaultParseInterval;
        }

        public override void ResetCodeCompletionChars()
        {
            CodeCompletionChars = ParserConsts.DefaultFxExtendedCodeCompletionChars.ToCharArray();
        }

        /// <summary>
        /// Order matters: Parse replaces the token lists from a fresh lex, Build appends
        /// tree-derived tokens after them, and ParseText lets later tokens overwrite earlier ones,
        /// so tree styles win where both cover a character.
        /// </summary>
        public override void ReparseText()
        {
            tokenizer.Parse();
            tokenizer.Build();

            base.ReparseText();

            if (((SyntaxOptions)Options & SyntaxOptions.Trace) != 0)
                Notify(new SyntaxParserEventArgs(true, true));
        }

        public virtual bool IsKnownFunction(string name)
        {
            return tokenizer.IsKnownFunction(name);
        }

        /// <summary>
        /// The base handles the editor side first; the tokenizer then shifts stored tokens, using
        /// the character at the new position to decide whether a token touching the edit grows.
        /// </summary>
        public override void PositionChanged(int x, int y, int deltaX, int deltaY)
        {
            base.PositionChanged(x, y, deltaX, deltaY);
            var ch = GetCurrentChar(x, y);
            tokenizer.PositionChanged(x, y, deltaX, deltaY, ch);
        }


        /// <summary>
        /// Without text the base result is used; otherwise errors come from the Power Fx scope
        /// check, and the return value counts every entry in the list, including ones added before.
        /// </summary>
        public override int GetSyntaxErrors(IList<ISyntaxError> errors)
        {
            if (Strings == null)
                return base.GetSyntaxErrors(errors);

            // A fresh resolver is built rather than the cached one, so spans map against the
            // current lines.
            var resolver = new SpanResolver(Strings);
            var result = PowerFxScope?.Check(Strings.Text);
            var list = result?.Errors.ToList();

            if (list != null)
            {
                foreach (var error in list)
                {
                    var syntaxError = new SyntaxError(Point.Empty, error.Kind.ToString(), error.Message);
                    var errorSpan = resolver.GetLineSpan(error.Span);
                    // Single-line errors are always reported; an error spanning several lines is
                    // dropped when another error falls within it, leaving the narrower ones to
                    // mark the place.
                    if (errorSpan.StartPoint.Y == errorSpan.EndPoint.Y || !HasOtherErrorsInRange(list, error))
                    {
                        syntaxError.Position = errorSpan.StartPoint;
                        syntaxError.Range.EndPoint = errorSpan.EndPoint;
                        errors.Add(syntaxError);
                    }
                }
            }

            return errors.Count;
        }

        /// <summary>
        /// Checks whether any error other than error itself lies within error's span, comparing by
        /// reference so the error is not matched against itself.
        /// </summary>
        private static bool HasOtherErrorsInRange(IEnumerable<ExpressionError> errors, ExpressionError error)
        {
            bool ContainsSpan(ExpressionError o,  Span span)
            {
                // E.g. outer Min 2 Lim 10 and inner Min 4 Lim 6: 2 <= 4, and the sum 12 is not
                // below 10, so the inner span counts as contained.
                return o.Span.Min <= span.Min && !(o.Span.Min + o.Span.Lim < span.Min + span.Lim);
            }

            foreach (var e in errors)
            {
                if (!ReferenceEquals(e, error) && ContainsSpan(error, e.Span))
                    return true;
            }

            return false;
        }

        public override CodeCompletionType GetCompletionType(char ch)
        {
            switch (ch)
            {
                case '.':
                    return CodeCompletionType.ListMembers;
                case '(':
                case ',':
                    return CodeCompletionType.ParameterInfo;
                case '<':
                    return (CodeCompletionType)8;
                // Characters listed in CodeCompletionChars open a member list; anything else falls
                // back to the base.
                default:
                    if (Array.IndexOf(CodeCompletionChars, ch) >= 0)
                        return CodeCompletionType.ListMembers;
                    return base.GetCompletionType(ch);
            }
        }

        /// <summary>
        /// The base decides whether the character triggers completion at all; this only adjusts the
        /// delay for the listed types and keeps the base interval for the rest.
        /// </summary>
        public override bool IsCodeCompletionChar(char ch, byte style, ref int interval)
        {
            bool result = base.IsCodeCompletionChar(ch, style, ref interval);
            if (result)
            {
                switch (GetCompletionType(ch))
                {
                    case CodeCompletionType.CompleteWord:
                    case CodeCompletionType.ParameterInfo:
                    case (CodeCompletionType)6:
                    case (CodeCompletionType)8:
                        interval = ParserConsts.DefaultCodeCompletionDelay;
                        break;
                    case CodeCompletionType.ListMembers:
                        // Member lists can open with no delay when the shared setting allows it.
                        interval = ParserConsts.ImmediateCodeCompletionWhileTyping ? 0 : ParserConsts.DefaultCodeCompletionDelay;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Without text the base handles completion; otherwise the type from the base overload
        /// chooses between a quick-info tooltip and the repository's completion list.
        /// </summary>
        public override void CodeCompletion(string text, StringItemInfo[] textData, Point position, CodeCompletionArgs e)
        {
            if (Strings == null)
            {
                base.CodeCompletion(text, textData, position, e);
                return;
            }

            e.CompletionType = GetCompletionType(e, textData, position);
            if (e.CompletionType == CodeCompletionType.QuickInfo)
            {
                var res = (CompletionRepository as PowerFxRepository)?.GetQuickInfo(position);
                // No tooltip is shown when the repository is missing or finds nothing at the
                // position.
                if (res != null)
                {
                    e.ToolTip = true;
                    e.Provider = res;
                    e.NeedShow = true;
                    e.Interval = ParserConsts.DefaultQuickInfoDelay;
                }
            }
            else
            {
                (CompletionRepository as PowerFxRepository)?.CodeCompletion(text, position, e);
                e.Interval = SyntaxConsts.DefaultCompletionDelay;
            }
        }

        public override void ResetOptions()
        {
            Options = DefaultFxSyntaxOptions;
        }

        /// <summary>
        /// Serialized only when the characters differ from the extended default that
        /// ResetCodeCompletionChars restores.
        /// </summary>
        public override bool ShouldSerializeCodeCompletionChars()
        {
            return new string(CodeCompletionChars) != ParserConsts.DefaultFxExtendedCodeCompletionChars;
        }

        public override bool ShouldSerializeOptions()
        {
            return !(Options == DefaultFxSyntaxOptions);
        }

        public override bool ShouldSerializeParseInterval()
        {
            return !(ParseInterval == ParserConsts.DefaultParseInterval);
        }

        protected override void InitLexer()
        {
            // Named styles for functions, types, operators and known functions are added after the
            // base lexer is set up.
            base.InitLexer();
            InitDefaultStyles();
        }

        protected override void InitDefaultStyles()
        {
            base.InitDefaultStyles();
            AddStyle(ParserConsts.MethodsInternalName, ParserConsts.DefaultFunctionForeColor);
            AddStyle(ParserConsts.TypesInternalName, ParserConsts.DefaultTypeForeColor);
            AddStyle(ParserConsts.OperatorsInternalName, ParserConsts.DefaultOperatorForeColor);
            AddStyle(ParserConsts.KnownFunctionInternalName, ParserConsts.DefaultKnownFunctionForeColor);
            // The symbols style already exists in the scheme, so only its color is changed.
            Scheme.Styles.FindLexStyle(StringConsts.SymbolsInternalName).ForeColor = ParserConsts.DefaultSymbolForeColor;
        }

        /// <summary>
        /// Maps between absolute offsets in the whole text and (column, line) points; each line is
        /// taken to be followed by two break characters, so offsets match a text joined that way.
        /// </summary>
        public class SpanResolver
        {
            /// <summary>
            /// One entry per line, in order, with Start inclusive and End exclusive.
            /// </summary>
            private readonly SortList<LineSpan> lines = new();
            /// <summary>
            /// Last line found, reused when consecutive lookups fall on the same line.
            /// </summary>
            private LineSpan lastSpan;
            private readonly SpanComparer spanComparer = new();

            public SpanResolver(IList<string> strings)
            {
                var start = 0;
                for (var i = 0; i < strings.Count; i++)
                {
                    var s = strings[i];
                    // E.g. lines "ab" and "cde" give spans 0 to 4 and 4 to 9; offsets 2 and 3 are
                    // the break after "ab".
                    lines.Add(new LineSpan(i, start, start + s.Length + 2));
                    start += s.Length + 2;
                }
            }

            /// <summary>
            /// -1 marks a line index out of range; GetLineSpanEnd uses the same rule.
            /// </summary>
            public int GetLineSpanStart(int line)
            {
                if (line < 0 || line >= lines.Count)
                    return -1;

                return lines[line].Start;
            }

            public int GetLineSpanEnd(int line)
            {
                if (line < 0 || line >= lines.Count)
                    return -1;

                return lines[line].End;
            }

            /// <summary>
            /// Converts a Min/Lim span to a Range of (column, line) points; with the lines above,
            /// Min 1 Lim 6 gives (1,0) to (2,1).
            /// </summary>
            public Range GetLineSpan(Span span)
            {
                var s = FindLineSpan(span.Min);
                var t = FindLineSpan(span.Lim);
                return new Range(new Point(span.Min - s.Start, s.Line), new Point(span.Lim - t.Start, t.Line));
            }

            /// <summary>
            /// A probe whose Start is the position is compared with the cached line, then searched
            /// for; a position past every line maps to the last line, giving a column beyond its
            /// length, and with no lines a span covering everything is returned.
            /// </summary>
            private LineSpan FindLineSpan(int position)
            {
                var tmp = new LineSpan(0, position, 0);
                if (spanComparer.Compare(lastSpan, tmp) == 0)
                    return lastSpan;

                if (lines.FindFirst(tmp, out var idx, spanComparer))
                {
                    lastSpan = lines[idx];
                    return lastSpan;
                }

                if (lines.Count > 0)
                {
                    lastSpan = lines[lines.Count - 1];
                    return lastSpan;
                }

                return new LineSpan(0, 0, int.MaxValue);
            }

            /// <summary>
            /// Only the line index is checked; the column is added without comparing it to the line
            /// length.
            /// </summary>
            public int GetPos(Point position)
            {
                if (position.Y < lines.Count)
                {
                    return lines[position.Y].Start + position.X;
                }

                return -1;
            }

            /// <summary>
            /// Inverse of GetPos; with the lines above, offset 5 gives (1,1).
            /// </summary>
            public Point GetPosition(int absPos)
            {
                var result = Point.Empty;
                var span = FindLineSpan(absPos);
                result.Y = span.Line;
                result.X = absPos - span.Start;
                return result;
            }

            internal struct LineSpan
            {
                public int Line;
                public int Start;
                public int End;

                public LineSpan(int line, int start, int end)
                {
                    Line = line;
                    Start = start;
                    End = end;
                }
            }

            private class SpanComparer : IComparer<LineSpan>
            {
                /// <summary>
                /// Returns 0 when x's span contains y.Start, which is how a probe finds its line;
                /// otherwise it orders by Start.
                /// </summary>
                public int Compare(LineSpan x, LineSpan y)
                {
                    if (x.Start <= y.Start && x.End > y.Start)
                        return 0;
                    return x.Start - y.Start;
                }
            }
        }

        /// <summary>
        /// Builds per-line color tokens: Parse lexes the full text and styles each token, then
        /// Build walks the syntax tree for calls and option-set names; the token list sits behind a
        /// lock because ParseText reads it and PositionChanged shifts it.
        /// </summary>
        public class Tokenizer
        {
            /// <summary>
            /// The three lookup tables are built on first use; their values equal the style numbers
            /// GetSyntaxToken returns for names found in them.
            /// </summary>
            private IDictionary<string, int> knownEnums;
            private IDictionary<string, int> knownOperatos;
            private IDictionary<string, int> knownFunctions;
            private TokenList tokens;
            /// <summary>
            /// Guards tokens, which Parse, Build, ParseText, Clear and PositionChanged all touch.
            /// </summary>
            private readonly object tokenSync = new();
            private PowerFxParser parser;
            /// <summary>
            /// Set by Build and used by AddNode; GetTokens reads the parser's resolver directly
            /// instead.
            /// </summary>
            private SpanResolver resolver;

            public Tokenizer(PowerFxParser parser)
            {
                this.parser = parser;
            }

            public IDictionary<string, int> KnownOperators
            {
                get
                {
                    if (knownOperatos == null)
                        InitKnownOperators();
                    return knownOperatos;
                }
            }

            public IDictionary<string, int> KnownEnums
            {
                get
                {
                    if (knownEnums == null)
                        InitKnownEnums();
                    return knownEnums;
                }
            }

            public IDictionary<string, int> KnownFunctions
            {
                get
                {
                    if (knownFunctions == null)
                        InitKnownFunctions();
                    return knownFunctions;
                }
            }


            public bool Initialized
            {
                get
                {
                    // True only when the list holds at least one line entry.
                    lock (tokenSync)
                        return tokens != null && tokens.Count > 0;
                }
            }


            public int ParsedCount
            {
                get
                {
                    lock (tokenSync)
                        return tokens != null ? tokens.Count : 0;
                }
            }


            public void Clear()
            {
                lock (tokenSync)
                {
                    if (tokens != null)
                    {
                        tokens.Clear();
                        tokens = null;
                    }
                }
            }

            /// <summary>
            /// Compares against the number of line entries, not whether that line holds tokens.
            /// </summary>
            public bool AlreadyParsed(int line)
            {
                return line < ParsedCount;
            }

            /// <summary>
            /// Replaces rather than merges; a null list clears all tokens, as happens when
            /// GetTokens finds no text.
            /// </summary>
            public virtual void AddTokens(TokenList tokens)
            {
                lock (tokenSync)
                {
                    this.tokens = tokens;
                }
            }

            private void InitKnownOperators()
            {
                var style = 14;
                knownOperatos = new Dictionary<string, int>()
                {
                    { "Self", style },
                    { "Parent", style },
                    { "ThisItem", style },
                    { "ThisRecord", style }
                };
            }

            private void InitKnownEnums()
            {
                var style = 13;
                knownEnums = new Dictionary<string, int>()
                {
                    { "Color", style },
                    { "DateTimeFormat", style },
                    { "ErrorKind", style },
                    { "SortOrder", style },
                    { "StartOfWeek", style },
                    { "TimeUnit", style },
                    { "TraceOptions", style },
                    { "TraceSeverity", style }
                };
            }

            private void InitKnownFunctions()
            {
                var style = 15;
                knownFunctions = new Dictionary<string, int>()
                {
                    { "Abs", style },
                    { "Acos", style },
                    { "Acot", style },
                    { "AddColumns", style },
                    { "And", style },
                    { "Asin", style },
                    { "AsType", style },
                    { "Atan", style },
                    { "Atan2", style },
                    { "Average", style },
                    { "Blank", style },
                    { "Boolean", style },
                    { "Char", style },
                    { "Clear", style },
                    { "ClearCollect", style },
                    { "Coalesce", style },
                    { "Collect", style },
                    { "ColorFade", style },
                    { "ColorValue", style },
                    { "Column", style },
                    { "ColumnNames", style },
                    { "Concat", style },
                    { "Concatenate", style },
                    { "Cos", style },
                    { "Cot", style },
                    { "Count", style },
                    { "CountA", style },
                    { "CountRows", style },
                    { "Date", style },
                    { "DateAdd", style },
                    { "DateDiff", style },
                    { "DateTime", style },
                    { "DateTimeValue", style },
                    { "DateValue", style },
                    { "Day", style },
                    { "Dec2Hex", style },
                    { "Decimal", style },
                    { "Degrees", style },
                    { "Distinct", style },
                    { "DropColumns", style },
                    { "EDate", style },
                    { "EncodeHTML", style },
                    { "EncodeUrl", style },
                    { "EndsWith", style },
                    { "EOMonth", style },
                    { "Error", style },
                    { "Exp", style },
                    { "Filter", style },
                    { "Find", style },
                    { "First", style },
                    { "FirstN", style },
                    { "Float", style },
                    { "ForAll", style },
                    { "GUID", style },
                    { "Help", style },
                    { "Hex2Dec", style },
                    { "Hour", style },
                    { "If", style },
                    { "IfError", style },
                    { "Index", style },
                    { "Int", style },
                    { "IsBlank", style },
                    { "IsBlankOrError", style },
                    { "IsEmpty", style },
                    { "IsError", style },
                    { "IsMatch", style },
                    { "IsNumeric", style },
                    { "IsToday", style },
                    { "Language", style },
                    { "Last", style },
                    { "LastN", style },
                    { "Left", style },
                    { "Len", style },
                    { "Ln", style },
                    { "Log", style },
                    { "LookUp", style },
                    { "Lower", style },
                    { "Match", style },
                    { "MatchAll", style },
                    { "Max", style },
                    { "Mid", style },
                    { "Min", style },
                    { "Minute", style },
                    { "Mod", style },
                    { "Month", style },
                    { "Not", style },
                    { "Notify", style },
                    { "Now", style },
                    { "Or", style },
                    { "ParseJSON", style },
                    { "Patch", style },
                    { "Pi", style },
                    { "PlainText", style },
                    { "Power", style },
                    { "Proper", style },
                    { "Radians", style },
                    { "Rand", style },
                    { "RandBetween", style },
                    { "Refresh", style },
                    { "Remove", style },
                    { "RemoveIf", style },
                    { "RenameColumns", style },
                    { "Replace", style },
                    { "RGBA", style },
                    { "Right", style },
                    { "Round", style },
                    { "RoundDown", style },
                    { "RoundUp", style },
                    { "Second", style },
                    { "Sequence", style },
                    { "Set", style },
                    { "ShowColumns", style },
                    { "Shuffle", style },
                    { "Sin", style },
                    { "Sort", style },
                    { "Split", style },
                    { "Sqrt", style },
                    { "StartsWith", style },
                    { "StdevP", style },
                    { "Substitute", style },
                    { "Sum", style },
                    { "Switch", style },
                    { "Table", style },
                    { "Tan", style },
                    { "Text", style },
                    { "Time", style },
                    { "TimeValue", style },
                    { "TimeZoneOffset", style },
                    { "Today", style },
                    { "Trace", style },
                    { "Trim", style },
                    { "TrimEnds", style },
                    { "Trunc", style },
                    { "UniChar", style },
                    { "Upper", style },
                    { "Value", style },
                    { "VarP", style },
                    { "Weekday", style },
                    { "With", style },
                    { "Year", style }
                };
            }

            /// <summary>
            /// Lexes the full text with the invariant lexer and styles every token, with capacity
            /// for one entry per line; returns null without a parser, text or resolver.
            /// </summary>
            public virtual TokenList GetTokens()
            {
                if (parser == null)
                    return null;

                var resolver = parser.Resolver;
                if (parser.Strings != null && resolver != null)
                {
                    var tokenList = TexlLexer.InvariantLexer.LexSource(parser.Strings.Text);
                    var result = new TokenList(((IList<string>)parser.Strings).Count);
                    AddSyntaxTokens(result, resolver, tokenList);
                    return result;
                }

                return null;
            }

            /// <summary>
            /// Replaces any earlier tokens, even with null.
            /// </summary>
            public void Parse()
            {
                var tokenList = GetTokens();
                AddTokens(tokenList);
            }

            /// <summary>
            /// Refreshes the resolver from the parser first, since AddNode maps spans through it.
            /// </summary>
            public void Build()
            {
                resolver = parser?.Resolver;
                var root = parser?.SyntaxRoot;
                if (root != null && resolver != null)
                    AddNode(root);
            }

            /// <summary>
            /// Appends a tree-derived token on each line the range covers; on the last line its
            /// length is EndPoint.X minus start, on earlier lines the full line length.
            /// </summary>
            protected virtual void AddToken(Range range, int style)
            {
                int GetLength(int index)
                {
                    if (parser.Strings == null || index >= ((IList<string>)parser.Strings).Count)
                        return 0;
                    return ((IList<string>)parser.Strings)[index].Length;
                }

                lock (tokenSync)
                for (var line = range.StartPoint.Y; line <= range.EndPoint.Y; line++)
                {
                    // Created on demand for each line; skipped only when no token list exists yet.
                    var lineTokens = tokens?.GetTokens(line, true);
                    var start = line == range.StartPoint.Y ? range.StartPoint.X : 0;
                    var de = line == range.EndPoint.Y ? range.EndPoint.X - start : GetLength(line);

                    if (lineTokens == null)
                        continue;

                    lineTokens.Add(new LineToken(line, start, de, style));
                }
            }

            /// <summary>
            /// Recursive walk that styles call heads and option-set names; calls, tables, lists,
            /// records and dotted names return after their children, while variadic, binary and
            /// unary nodes fall through to the later checks.
            /// </summary>
            protected virtual void AddNode(TexlNode node)
            {
                if (node.AsCall() is { } call)
                {
                    var placement = resolver?.GetLineSpan(call.Head.Span);
                    if (placement != null)
                    {
                        // Heads in the known-function table get that table's style 15, other call
                        // heads get 12.
                        if (IsKnownFunction(call.Head.Name))
                            AddToken(placement, 15);
                        else
                            AddToken(placement, 12);
                    }

                    // Only the arguments are walked; the head was styled above.
                    foreach (var child in call.Args.ChildNodes)
                    {
                        AddNode(child);
                    }

                    return;
                }

                if (node.AsTable() is { } table)
                {
                    foreach (var child in table.ChildNodes)
                    {
                        AddNode(child);
                    }

                    return;
                }

                if (node.AsList() is { } list)
                {
                    foreach (var child in list.ChildNodes)
                    {
                        AddNode(child);
                    }

                    return;
                }

                if (node.AsRecord() is { } record)
                {
                    foreach (var child in record.ChildNodes)
                    {
                        AddNode(child);
                    }

                    return;
                }

                if (node as VariadicBase is { } variadicBase)
                {
                    foreach (var child in variadicBase.ChildNodes)
                    {
                        AddNode(child);
                    }
                }

                if (node.AsDottedName() is { } dottedName)
                {
                    // Each dotted name is evaluated from its text to learn its type, so the
                    // outcome depends on the evaluator's current globals.
                    var val = parser.Evaluator?.Eval(node.ToString());

                    // Only option-set values color their left part, with the style the known-enum
                    // table uses.
                    if (val?.Type is FormulaType type && type.Equals(FormulaType.OptionSetValue))
                    {
                        var placement = resolver?.GetLineSpan(dottedName.Left.GetTextSpan());
                        if (placement is { })
                        {
                            AddToken(placement, 13);
                        }
                    }

                    // Only the left side is walked further; the right-hand name gets no token
                    // here.
                    AddNode(dottedName.Left);
                    return;
                }

                if (node.AsBinaryOp() is { } binaryOp)
                {
                    if (binaryOp.Left is { })
                        AddNode(binaryOp.Left);
                    if (binaryOp.Right is { })
                        AddNode(binaryOp.Right);
                }

                if (node.AsUnaryOpLit() is { } unaryOpLit)
                {
                    if (unaryOpLit.Child is { })
                        AddNode(unaryOpLit.Child);
                }
            }

            /// <summary>
            /// Null counts as unknown; lookups use the default dictionary comparer and so are
            /// case-sensitive.
            /// </summary>
            protected virtual bool IsKnownFunction(IdentToken token)
            {
                if (token == null)
                    return false;
                return KnownFunctions.ContainsKey(token.Name.Value);
            }

            protected virtual bool IsKnownFunction(Identifier ident)
            {
                if (ident == null)
                    return false;
                return KnownFunctions.ContainsKey(ident.Name.Value);
            }

            public virtual bool IsKnownFunction(string name)
            {
                return KnownFunctions.ContainsKey(name);
            }

            protected virtual bool IsKnownOperator(IdentToken token)
            {
                if (token == null)
                    return false;
                return KnownOperators.ContainsKey(token.Name.Value);
            }

            protected virtual bool IsKnownEnum(IdentToken token)
            {
                if (token == null)
                    return false;
                return KnownEnums.ContainsKey(token.Name.Value);
            }

            /// <summary>
            /// Maps a lexer token to a style number; identifiers are checked against functions,
            /// then operators, then enums, the first match winning, else 0. Every branch is
            /// non-negative, so AddSyntaxToken adds every token.
            /// </summary>
            protected virtual int GetSyntaxToken(Token token)
            {
                switch (token.Kind)
                {
                    case TokKind.Comment:
                        return 3;
                    case TokKind.Ident:
                        if (IsKnownFunction(token as IdentToken))
                            return 15;
                        if (IsKnownOperator(token as IdentToken))
                            return 14;
                        if (IsKnownEnum(token as IdentToken))
                            return 13;
                        return 0;
                    case (TokKind)40:
                    case (TokKind)41:
                        return 14;
                    case (TokKind)35:
                    case (TokKind)36:
                    case (TokKind)37:
                    case (TokKind)38:
                    case (TokKind)39:
                    case (TokKind)42:
                    case (TokKind)43:
                    case (TokKind)44:
                    case (TokKind)45:
                        return 2;
                    case TokKind.NumLit:
                        return 1;
                    case (TokKind)9:
                    case (TokKind)10:
                    case (TokKind)11:
                    case (TokKind)12:
                    case (TokKind)13:
                    case (TokKind)14:
                    case (TokKind)15:
                    case (TokKind)16:
                    case (TokKind)17:
                    case (TokKind)18:
                    case (TokKind)19:
                    case (TokKind)20:
                    case (TokKind)21:
                    case (TokKind)22:
                    case (TokKind)23:
                    case (TokKind)24:
                    case (TokKind)25:
                    case (TokKind)26:
                    case (TokKind)27:
                    case (TokKind)28:
                    case (TokKind)29:
                    case (TokKind)30:
                    case (TokKind)31:
                    case (TokKind)32:
                    case (TokKind)33:
                    case (TokKind)34:
                    case (TokKind)50:
                        return 5;
                    case TokKind.StrLit:
                    case (TokKind)46:
                    case (TokKind)47:
                    case (TokKind)48:
                    case (TokKind)49:
                        return 7;
                    // Any kind not listed gets 6.
                    default:
                        return 6;
                }
            }

            protected void AddSyntaxToken(TokenList tokens, Range range, int style)
            {
                for (var line = range.StartPoint.Y; line <= range.EndPoint.Y; line++)
                {
                    var lineTokens = tokens.GetTokens(line, true);
                    var start = line == range.StartPoint.Y ? range.StartPoint.X : 0;
                    var end = line == range.EndPoint.Y ? range.EndPoint.X : int.MaxValue;

                    // Empty pieces, such as a range ending at column 0 of its last line, are
                    // skipped.
                    if (end <= start || lineTokens == null)
                        continue;

                    lineTokens.Add(new LineToken(line, start, end - start, style));
                }
            }

            protected virtual void AddSyntaxToken(TokenList tokens, SpanResolver resolver, Token token)
            {
                var style = GetSyntaxToken(token);
                if (style >= 0)
                    AddSyntaxToken(tokens, resolver.GetLineSpan(token.Span), style);
            }

            protected virtual void AddSyntaxTokens(TokenList tokens, SpanResolver resolver, IReadOnlyList<Token> tokenList)
            {
                foreach (var token in tokenList)
                {
                    AddSyntaxToken(tokens, resolver, token);
                }
            }

            public void PositionChanged(int x, int y, int deltaX, int deltaY, char ch)
            {
                // Shifts stored tokens under the lock so edits and coloring do not interleave.
                lock (tokenSync)
                {
                    if (tokens != null)
                    {
                        tokens.PositionChanged(x, y, deltaX, deltaY, ch);
                    }
                }
            }

            /// <summary>
            /// Clears all color data first, then writes style + 1 for each token so 0 stays for
            /// unstyled characters; later tokens overwrite earlier ones, and writing stops at the
            /// color data length, which also ends tokens running to int.MaxValue.
            /// </summary>
            public void ParseText(int line, ref StringItemInfo[] colorData)
            {
                for (var i = 0; i < colorData.Length; i++)
                {
                    colorData[i].Data = 0;
                    colorData[i].TextStyle = TextStyle.None;
                }

                lock (tokenSync)
                {
                    if (tokens == null)
                        return;
                    // Reading with add false creates no list, though GetTokens may still pad the
                    // outer list with null entries.
                    var tokenList = tokens.GetTokens(line, false);
                    if (tokenList != null)
                    {
                        var count = colorData.Length;
                        foreach (var token in tokenList)
                        {
                            for (int i = token.Start; i < Math.Min(count, token.Start + token.Length); i++)
                            {
                                colorData[i].Data = (byte)(token.Style + 1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A token on one line; Start and Length are columns, and a token running to line end has
        /// Length equal to int.MaxValue minus Start.
        /// </summary>
        public class LineToken
        {
            public LineToken(int line, int start, int len, int style)
            {
                Line = line;
                Start = start;
                Length = len;
                Style = style;
            }
            public int Line { get; set; }
            public int Start { get; set; }
            public int Style { get; set; }
            public int Length { get; set; }

            /// <summary>
            /// Clones are taken when tokens move between lines because PositionChangedX edits
            /// tokens in place, and a shared instance would be shifted twice.
            /// </summary>
            public LineToken Clone()
            {
                return new LineToken(Line, Start, Length, Style);
            }
        }

        /// <summary>
        /// One entry per line, null where a line has no tokens.
        /// </summary>
        public class TokenList : List<IList<LineToken>>
        {
            /// <summary>
            /// The style GetSyntaxToken gives to the large block of token kinds; such tokens do not
            /// stretch when text is typed right after them.
            /// </summary>
            private const int TokSymbol = 5;

            public TokenList(int capacity)
            {
                Capacity = capacity;
            }

            /// <summary>
            /// Inserts or removes line entries after an edit at (x, y); a zero delta or
            /// out-of-range line is ignored.
            /// </summary>
            public void PositionChangedY(int x, int y, int deltaY)
            {
                if (deltaY == 0 || y < 0 || y >= Count)
                    return;

                if (deltaY > 0)
                {
                    for (int i = 0; i < deltaY; i++)
                    {
                        Add(null);
                    }

                    for (int i = Count - 1; i >= y + deltaY; i--)
                    {
                        this[i] = this[i - deltaY];
                    }

                    for (int i = y + 1; i < y + deltaY; i++)
                    {
                        this[i] = null;
                    }

                    // The original list now sits at y + deltaY; PositionChanged shifts its columns
                    // next.
                    this[y] = CopyNextTokens(y, x);
                }
                else
                {
                    // Line y - deltaY is joined onto y: its tokens starting at or after x are
                    // cloned onto line y, later lines move up, and the surplus entries at the end
                    // are removed.
                    for (int i = y; i < Count + deltaY; i++)
                    {
                        if (i == y)
                            this[i] = CopyPrevTokens(this[i], i - deltaY, x);
                        else
                            this[i] = this[i - deltaY];
                    }

                    for (int i = 0; i < -deltaY; i++)
                    {
                        if (Count == 0)
                            break;
                        RemoveAt(Count - 1);
                    }
                }
            }

            /// <summary>
            /// Adjusts columns on one line after inserting (deltaX &gt; 0) or deleting (deltaX &lt;
            /// 0) at column x.
            /// </summary>
            public void PositionChangedX(int x, int y, int deltaX, char ch)
            {
                if (deltaX == 0 || y < 0 || y >= Count)
                    return;

                var line = this[y];
                if (line == null)
                    return;

                foreach (var t in line)
                {
                    // Computed before any change, so a token reaching int.MaxValue still runs to
                    // line end afterwards.
                    var toLineEnd = (long)t.Start + t.Length >= int.MaxValue;
                    // Tokens at or after x move with the text, clamped at 0; a one-character
                    // symbol token exactly at x is collapsed first.
                    if (t.Start >= x)
                    {
                        if (t.Start == x && t.Length == 1 && IsSymbolStyle(t.Style))
                            t.Length = 0;
                        t.Start += deltaX;
                        t.Start = Math.Max(t.Start, 0);
                    }
                    else if (deltaX < 0 && t.Start >= x + deltaX)
                    {
                        // Tokens starting inside the deleted columns lose length but keep their
                        // start.
                        t.Length += deltaX;
                        t.Length = Math.Max(t.Length, 0);
                    }
                    else if (t.Start + t.Length >= x && deltaX > 0 || t.Start + t.Length > x && deltaX < 0)
                    {
                        // E.g. a token at Start 3 Length 4 with two characters typed at x 7: a
                        // letter makes Length 6, but a comma or space leaves it at 4, as does any
                        // symbol-style token.
                        if (t.Start + t.Length == x && deltaX > 0 && (IsStopChar(ch) || IsSymbolStyle(t.Style)))
                            continue;
                        // Tokens that run to line end keep their end at int.MaxValue (see
                        // AddSyntaxToken), so deltaX is not added to them and cannot overflow.
                        t.Length += toLineEnd ? 0 : deltaX;
                        t.Length = Math.Max(t.Length, 0);
                    }

                    if (toLineEnd)
                        t.Length = int.MaxValue - t.Start;
                }
            }

            /// <summary>
            /// Negative x or y is ignored; for added lines the entries are split first and the
            /// moved line then shifted, for removed lines the line being joined is shifted from
            /// column 0 first and then merged.
            /// </summary>
            public void PositionChanged(int x, int y, int deltaX, int deltaY, char ch)
            {
                if (y < 0 || x < 0)
                    return;

                if (deltaY > 0)
                {
                    PositionChangedY(x, y, deltaY);
                    PositionChangedX(x, y + deltaY, deltaX, ch);
                }
                else if (deltaY < 0)
                {
                    PositionChangedX(0, y - deltaY, deltaX, ch);
                    PositionChangedY(x, y, deltaY);
                }
                else
                    PositionChangedX(x, y, deltaX, ch);
            }

            /// <summary>
            /// Pads with null entries up to index even when add is false; a negative index returns
            /// null.
            /// </summary>
            public IList<LineToken> GetTokens(int index, bool add)
            {
                if (index < 0)
                    return null;

                while (index >= Count)
                {
                    Add(null);
                }

                var tokens = this[index];
                if (tokens == null && add)
                {
                    tokens = new List<LineToken>();
                    this[index] = tokens;
                }

                return tokens;
            }

            /// <summary>
            /// Stores the list under the line of its first token, replacing any list there; null or
            /// empty input is ignored.
            /// </summary>
            public void AddTokens(IList<LineToken> tokens)
            {
                if (tokens == null || tokens.Count <= 0)
                    return;

                var index = tokens[0].Line;
                GetTokens(index, false);
                this[index] = tokens;
            }

            /// <summary>
            /// Keeps clones of tokens starting at or before start; null when the line had no list.
            /// </summary>
            private IList<LineToken> CopyNextTokens(int index, int start)
            {
                if (this[index] == null)
                    return null;
                IList<LineToken> result = new List<LineToken>();
                foreach (var token in this[index])
                {
                    if (token.Start > start)
                        continue;
                    result.Add(token.Clone());
                }

                return result;
            }

            /// <summary>
            /// Appends clones of source tokens starting at or after start to tokens in place, or to
            /// a new list when tokens is null and the source line has a list.
            /// </summary>
            private IList<LineToken> CopyPrevTokens(IList<LineToken> tokens, int index, int start)
            {
                var result = tokens ?? (this[index] != null ? new List<LineToken> { } : null);
                if (result != null && this[index] != null)
                {
                    foreach (var token in this[index])
                    {
                        if (token.Start < start)
                            continue;
                        result.Add(token.Clone());
                    }
                }

                return result;
            }

            private bool IsSymbolStyle(int style)
            {
                return style == TokSymbol;
            }

            /// <summary>
            /// True for punctuation or separator characters; '\0' never counts.
            /// </summary>
            private bool IsStopChar(char ch)
            {
                return !(ch == '\0' || (!char.IsPunctuation(ch) && !char.IsSeparator(ch)));
            }
        }
    }
}

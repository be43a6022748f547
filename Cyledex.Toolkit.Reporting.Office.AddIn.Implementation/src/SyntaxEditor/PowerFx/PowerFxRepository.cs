/*
 * Provides Power Fx editor services for a syntax editor: completion lists, signature tooltips,
 * hover quick info, outlining and whitespace formatting of a line. Everything is read from the
 * owning parser at call time: its text, span resolver, Power Fx scope, evaluator and syntax tree.
 * CodeCompletion sends list requests through FillMembers and tooltip requests through
 * FillParameterInfo. GetQuickInfo describes the node under a point by binding or evaluating it.
 * SmartFormatLine and the Format helpers only queue TextUndo edits. They first clip node ranges to
 * one line with GetTextRange, then test and record each edit through CanModify and
 * AddUndoOperation. The owner, the category cache, the delimiter table and the images loaded in
 * the constructor are shared state across calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using Alternet.Common;
using Alternet.Syntax;
using Alternet.Syntax.CodeCompletion;
using Alternet.Syntax.Lexer;
using Microsoft.PowerFx.Core.Binding.BindInfo;
using Microsoft.PowerFx.Core.Types;
using Microsoft.PowerFx.Core.Utils;
using Microsoft.PowerFx.Intellisense;
using Microsoft.PowerFx.Intellisense.SignatureHelp;
using Microsoft.PowerFx.Syntax;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor.PowerFx
{
    using ASDisposable = IDisposable;

    /// <summary>
    /// Completion repository for the editor. It holds no parse state of its own and reads the
    /// parser's current results through owner on every request.
    /// </summary>
    internal class PowerFxRepository : CodeCompletionRepository
    {
        /// <summary>
        /// Source of Strings, Resolver, PowerFxScope, Evaluator, SyntaxRoot and Scheme. Every
        /// method except LexerColors dereferences it without a null check.
        /// </summary>
        private PowerFxParser owner;
        /// <summary>
        /// Image strip filled by LoadImages. It stays null when no LoadImagesFunc is set.
        /// </summary>
        private ASDisposable internalImages;
        private ASDisposable internalImagesHighDpi;

        /// <summary>
        /// Punctuation that ends an identifier when CalculateListMembersPosition scans for the word
        /// being completed. UpdateDelimTable fills it.
        /// </summary>
        private HashSet<char> delimTable;
        /// <summary>
        /// One CodeCompletionCategory per category name for the life of the repository. Because of
        /// this cache, the image index given when a name is first seen is kept for every later
        /// member in that category.
        /// </summary>
        private Dictionary<string, CodeCompletionCategory> categories = new Dictionary<string, CodeCompletionCategory>();

        public PowerFxRepository(PowerFxParser owner, bool caseSensitive, ISyntaxTree syntaxTree)
            : base(caseSensitive, syntaxTree)
        {
            this.owner = owner;
            delimTable = new HashSet<char>();
            UpdateDelimTable();
            LoadImages();
        }

        ~PowerFxRepository()
        {
            delimTable.Clear();
        }

        public override ASDisposable Images
        {
            get { return internalImages; }
        }

        public override ASDisposable ImagesHighDpi
        {
            get { return internalImagesHighDpi; }
        }

        /// <summary>
        /// Colors for highlighted display text, in a fixed order: reserved words, types, methods,
        /// known functions. A new array is built on each access. Missing styles fall back to Empty,
        /// Blue and the two parser defaults, and a null owner leaves all four entries Empty.
        /// </summary>
        protected Color[] LexerColors
        {
            get
            {
                Color[] result = new Color[]
                {
                    Color.Empty,
                    Color.Empty,
                    Color.Empty,
                    Color.Empty,
                };

                if (owner != null)
                {
                    ILexStyle style = owner.Scheme.Styles.FindLexStyle(StringConsts.ReswordsInternalName);
                    result[0] = (style != null) ? style.ForeColor : Color.Empty;

                    style = owner.Scheme.Styles.FindLexStyle(ParserConsts.TypesInternalName);
                    result[1] = (style != null) ? style.ForeColor : Color.Blue;

                    style = owner.Scheme.Styles.FindLexStyle(ParserConsts.MethodsInternalName);
                    result[2] = (style != null) ? style.ForeColor : ParserConsts.DefaultFunctionForeColor;

                    style = owner.Scheme.Styles.FindLexStyle(ParserConsts.KnownFunctionInternalName);
                    result[3] = (style != null) ? style.ForeColor : ParserConsts.DefaultKnownFunctionForeColor;
                }

                return result;
            }
        }

        /// <summary>
        /// Fills e with a provider for the requested completion type. If the owner's strings, scope
        /// or resolver is missing, it returns without touching e.
        /// </summary>
        public void CodeCompletion(string text, Point position, CodeCompletionArgs e)
        {
            IIntellisenseResult intellisense = null;
            var resolver = owner.Resolver;
            int startPos;
            var strings = owner.Strings;
            var powerFxScope = owner.PowerFxScope;
            var start = e.StartPosition;

            if (strings == null || powerFxScope == null || resolver == null)
                return;

            var type = e.CompletionType;

            switch (type)
            {
                case CodeCompletionType.Tip:
                case CodeCompletionType.List:
                case CodeCompletionType.Auto:
                    {
                        // Converts the caret to a flat text offset, for example a line starting at
                        // offset 40 with the caret in column 5 gives 45. The offset may equal the
                        // text length because the caret can sit after the last character.
                        startPos = resolver.GetLineSpanStart(position.Y) + position.X;
                        var s = strings.Text;

                        if (startPos >= 0 && startPos <= s.Length)
                        {
                            // Any exception from Suggest is swallowed and treated as no result, so
                            // a failing suggestion shows nothing rather than breaking typing.
                            try
                            {
                                intellisense = powerFxScope?.Suggest(s, startPos);
                            }
                            catch
                            {
                                intellisense = null;
                            }
                        }

                        var suggestions = intellisense?.Suggestions;

                        if (intellisense != null && suggestions != null)
                        {
                            var members = new ListMembers();
                            FillMembers(suggestions, members);
                            members.Images = ScaledImages;
                            e.Provider = members;
                            // The list is only shown when there is at least one suggestion.
                            e.NeedShow = members.Count > 0;

                            // ReplacementStartIndex is a flat offset. CalculateListMembersPosition
                            // turns it into a point on the line and finds the word from there to
                            // the next delimiter, so accepting an item replaces that word starting
                            // at its first character.
                            if (CalculateListMembersPosition(intellisense.ReplacementStartIndex, text, out var p1, out var p2, out var name))
                            {
                                start = p1;
                                e.StartPosition = start;
                                e.EndPosition = position;
                                e.CompletionName = name;
                            }
                            else
                            {
                                // Only reached without a resolver. In that case p1 stays
                                // Point.Empty from the out assignment.
                                p2 = position;
                            }

                            // In auto mode, a single remaining match is preselected and its range
                            // widened to the whole word (p1 to p2). Characters to the right of the
                            // caret are then replaced as well.
                            if (type == CodeCompletionType.Auto && !string.IsNullOrEmpty(e.CompletionName))
                            {
                                if (members.Count == 1)
                                {
                                    e.SelIndex = 0;
                                    e.StartPosition = p1;
                                    e.EndPosition = p2;
                                }
                            }
                        }

                        break;
                    }

                // Both types are answered with the signature help of the enclosing call, shown as
                // a tooltip.
                case CodeCompletionType.ParameterInfo:
                case CodeCompletionType.QuickInfo:
                    {
                        PowerFxParameterInfo paramInfo;
                        startPos = resolver.GetLineSpanStart(position.Y) + position.X;

                        if (startPos >= 0 && startPos <= strings.Text.Length)
                        {
                            try
                            {
                                intellisense = powerFxScope?.Suggest(strings.Text, startPos);
                            }
                            catch
                            {
                                intellisense = null;
                            }
                        }
                        var functionSignatures = intellisense?.SignatureHelp?.Signatures;
                        // Missing indices default to the first signature and first parameter. The
                        // values are narrowed to int when passed on.
                        var activeParam = intellisense?.SignatureHelp?.ActiveParameter ?? 0;
                        var activeFunc = intellisense?.SignatureHelp?.ActiveSignature ?? 0;

                        if (functionSignatures != null)
                        {
                            paramInfo = new PowerFxParameterInfo();
                            FillParameterInfo(functionSignatures, paramInfo, (int)activeFunc, (int)activeParam);
                            paramInfo.ShowParams = true;
                            e.Provider = paramInfo;
                            e.ToolTip = true;
                            e.NeedShow = paramInfo.Count > 0;

                            // The tooltip range becomes the whole span of the nearest enclosing
                            // call, not just the caret position. If no call encloses the caret,
                            // the original range is kept.
                            var callNode = GetCallNode(position);

                            if (callNode != null)
                            {
                                var span = callNode.GetCompleteSpan();
                                var range = resolver.GetLineSpan(span);
                                e.StartPosition = range.StartPoint;
                                e.EndPosition = range.EndPoint;
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Queues whitespace edits for line index (its text is text) into operations without
        /// applying them. Only unary operators, binary operators and calls with at least one
        /// argument are formatted; every other node kind is skipped. All offsets refer to the
        /// unmodified line.
        /// </summary>
        public virtual void SmartFormatLine(int index, string text, StringItemInfo[] textData, IList<TexlNode> nodes,
            ITextUndoList operations, PowerFxParser.SpanResolver resolver)
        {
            // Maps a parser span to a line/column range, which GetTextRange then clips to this
            // line.
            IRange GetRange(Span span) => resolver.GetLineSpan(span);
            var len = text.Length;

            foreach (var node in nodes)
            {
                switch (node.Kind)
                {
                    case NodeKind.UnaryOpLit:
                        FormatUnaryOp(resolver, node.AsUnaryOpLit(), index, text, operations);
                        break;

                    case NodeKind.BinaryOp:
                        FormatBinaryOp(resolver, node.AsBinaryOp(), index, text, operations);
                        break;

                    case NodeKind.Call:
                        var call = node.AsCall();

                        if (call != null && call.Args != null && call.Args.ChildNodes != null &&
                            call.Args.ChildNodes.Count > 0)
                        {
                            var len2 = call.Args.ChildNodes.Count;

                            // Removes whitespace between an opening parenthesis and the first
                            // argument on the same line. For "Sum(  a" the gap is columns 4..6, so
                            // CanModify yields start 4 and len 2, and a TextUndo deletes the two
                            // spaces. No gap gives an empty range, and nothing is queued.
                            if (call.Token.Kind == TokKind.ParenOpen)
                            {
                                var p1 = GetRange(call.Token.Span);
                                var p2 = GetRange(call.Args.ChildNodes[0].GetCompleteSpan());

                                if (p1.EndPoint.Y == p2.StartPoint.Y)
                                {
                                    AddUndoOperation(
                                        text,
                                        GetTextRange(index, len, new Range(p1.EndPoint, p2.StartPoint)),
                                        GetTextRange(index, len, p2),
                                        string.Empty,
                                        operations);
                                }
                            }

                            // For each neighbouring argument pair, the first edit removes
                            // whitespace before the separator and the second leaves exactly one
                            // space after it. For "f(a ,b)": the first gives (3, 1, "") and
                            // deletes the space; the second gives (5, 0, " ") and inserts a space
                            // before b, producing "f(a, b)".
                            for (var i = 0; i < len2 - 1; i++)
                            {
                                var n1 = call.Args.ChildNodes[i];
                                var n2 = call.Args.ChildNodes[i + 1];

                                // Formatting stops at the first argument containing an error, so
                                // later pairs keep their spacing.
                                if (ContainsError(n2))
                                    break;

                                var p1 = GetRange(n1.GetCompleteSpan());
                                var p2 = GetRange(n2.GetCompleteSpan());

                                // Arguments on different lines are left alone, which preserves
                                // deliberate multi-line layouts.
                                if (p1.EndPoint.Y == p2.StartPoint.Y)
                                {
                                    var r1 = GetTextRange(index, len, p1);
                                    var r2 = GetTextRange(index, len, p2);
                                    var r3 = GetTextRange(index, len, new Range(p1.EndPoint, p2.StartPoint));

                                    AddUndoOperation(text, r1, r3, string.Empty, operations);
                                    AddUndoOperation(text, r3, r2, ' '.ToString(), operations);
                                }
                            }

                            // Removes whitespace between the last argument and the closing
                            // parenthesis. The second range starts where the argument ends, so the
                            // deleted span runs from the argument's end over spaces or tabs up to
                            // the parenthesis.
                            if (call.ParenClose != null)
                            {
                                var n = call.Args.ChildNodes[len2 - 1];
                                var p1 = GetRange(n.GetCompleteSpan());
                                var p2 = GetRange(call.ParenClose.Span);

                                if (p1.EndPoint.Y == p2.StartPoint.Y)
                                {
                                    var r1 = GetTextRange(index, len, p1);
                                    var r2 = GetTextRange(index, len, new Range(p1.EndPoint, p2.EndPoint));
                                    AddUndoOperation(text, r1, r2, string.Empty, operations);
                                }
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Tries call, dotted name, first name, parent, self and As nodes in that order and returns
        /// the first description produced, or null. A call whose binding has no function falls
        /// through to the later checks.
        /// </summary>
        public virtual IQuickInfo GetQuickInfo(Point position)
        {
            var parseTree = owner.SyntaxRoot;

            if (parseTree == null)
                return null;

            var strings = owner.Strings;
            var resolver = owner.Resolver;
            var powerFxScope = owner.PowerFxScope;
            var evaluator = owner.Evaluator;

            if (strings == null || powerFxScope == null || evaluator == null || resolver == null)
                return null;

            // Maps the point to a flat position and takes the syntax node found at that position.
            var pos = resolver.GetPos(position);
            var node = FindNodeVisitor.Run(parseTree, pos);

            if (node == null)
                return null;

            var callNode = node.AsCall();

            if (callNode != null)
            {
                // The whole text is re-checked and re-bound on every hover to get binding info for
                // this node.
                var check = powerFxScope?.Check(strings.Text);
                var callInfo = evaluator?.RecalcEngine.ComputeBinding(check).Item1?.GetInfo(callNode);

                if (callInfo != null)
                {
                    if (callInfo.Function != null)
                    {
                        var result = new QuickInfo(10); //FUNCTION
                        var symbol = callInfo.Function.Name;
                        // The display name is colored with LexerColors. The description follows
                        // after the HTML break tag, or after CRLF when HTML formatting is off.
                        var text = callInfo.Function.GetDisplayName(owner.IsKnownFunction(callInfo.Function.Name),
                            result.UseHtmlFormatting, LexerColors);
                        var desc = callInfo.Function.Description;

                        if (!string.IsNullOrEmpty(desc))
                        {
                            text += result.UseHtmlFormatting ? SyntaxConsts.DefaultBrTag + desc.ToHtml() : $"\r\n{desc}";
                        }

                        result.Text = text;
                        result.Symbol = symbol;
                        result.Images = ScaledImages;
                        return result;
                    }
                }
            }

            var dottedNameNode = node.AsDottedName();

            if (dottedNameNode != null)
            {
                var symbol = dottedNameNode.GetName();
                var text = dottedNameNode.GetDisplayName();
                // The name is always evaluated, because its value type picks the icon and type
                // prefix. The value text itself is only appended when EvaluateQuickInfo is set.
                var value = evaluator.Eval(text);

                if (owner.EvaluateQuickInfo)
                {
                    var valueStr = PowerFxEvaluator.EvalResultToString(value, false);

                    if (!string.IsNullOrEmpty(valueStr))
                    {
                        text = $"{text}\r\n{valueStr}";
                    }
                }

                var result = new QuickInfo(GetSuggestionImageIndex(value?.Type));
                var type = GetDataType(value?.Type);
                // A known type adds a prefix. A Number value gives "number" and NumberIndex, so
                // the text reads like "number X". A null value or an unknown type leaves the plain
                // text and image -1.
                result.Text = string.IsNullOrEmpty(type) ? text : $"{type.GetDataType(result.UseHtmlFormatting, LexerColors)} {text}";
                result.Symbol = symbol;
                result.Images = ScaledImages;
                return result;
            }

            var firstNameNode = node.AsFirstName();

            if (firstNameNode != null)
            {
                var symbol = firstNameNode.GetName();
                var text = firstNameNode.GetDisplayName();
                // Same handling as the dotted-name case, applied to a simple identifier.
                var value = evaluator.Eval(text);

                if (owner.EvaluateQuickInfo)
                {
                    var valueStr = PowerFxEvaluator.EvalResultToString(value, false);

                    if (!string.IsNullOrEmpty(valueStr))
                    {
                        text = $"{text}\r\n{valueStr}";
                    }
                }

                var result = new QuickInfo(GetSuggestionImageIndex(value?.Type));
                var type = GetDataType(value?.Type);
                result.Text = string.IsNullOrEmpty(type) ? text : $"{type.GetDataType(result.UseHtmlFormatting, LexerColors)} {text}";
                result.Symbol = symbol;
                result.Images = ScaledImages;
                return result;
            }

            var parentNode = node.AsParent();

            // Parent, self and As nodes show only the bound name, with no icon.
            if (parentNode != null)
            {
                var check = powerFxScope?.Check(strings.Text);
                var parentInfo = evaluator?.RecalcEngine.ComputeBinding(check).Item1?.GetInfo(parentNode);

                if (parentInfo != null)
                {
                    var result = new QuickInfo(-1);
                    var symbol = parentInfo.Name.Value;
                    var text = parentInfo.Name.Value;
                    result.Text = text;
                    result.Symbol = symbol;
                    result.Images = ScaledImages;
                    return result;
                }
            }

            var selfNode = node.AsSelf();

            if (selfNode != null)
            {
                var check = powerFxScope?.Check(strings.Text);
                var selfInfo = evaluator?.RecalcEngine.ComputeBinding(check).Item1?.GetInfo(selfNode);

                if (selfInfo != null)
                {
                    var result = new QuickInfo(-1);
                    var symbol = selfInfo.Name.Value;
                    var text = selfInfo.Name.Value;
                    result.Text = text;
                    result.Symbol = symbol;
                    result.Images = ScaledImages;
                    return result;
                }
            }

            var asNode = node.AsAsNode();

            if (asNode != null)
            {
                var check = powerFxScope?.Check(strings.Text);
                var asInfo = evaluator?.RecalcEngine.ComputeBinding(check).Item1?.GetInfo(asNode);

                if (asInfo != null)
                {
                    var result = new QuickInfo(-1);
                    var symbol = asInfo.AsIdentifier.Value;
                    var text = asInfo.AsIdentifier.Value;
                    result.Text = text;
                    result.Symbol = symbol;
                    result.Images = ScaledImages;
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Converts each suggestion into a list member. Category and icon come first from the
        /// suggestion kind. For kinds that name a value, the Power Fx type may refine them.
        /// </summary>
        public virtual void FillMembers(IEnumerable<IIntellisenseSuggestion> suggestions, IListMembers members)
        {
            static bool IsTypedSuggestionKind(SuggestionKind kind)
            {
                switch (kind)
                {
                    case SuggestionKind.Global:
                    case SuggestionKind.Field:
                    case SuggestionKind.Local:
                    case SuggestionKind.ServiceFunctionOption:
                    case SuggestionKind.Alias:
                        return true;

                    default:
                        return false;
                }
            }

            foreach (var kind in suggestions)
            {
                var category = GetSuggestionCategory(kind.Kind);
                var imageIndex = GetSuggestionImageIndex(kind.Kind);

                var member = new ListMember()
                {
                    Name = kind.DisplayText.Text,
                    Description = kind.Definition,
                    ImageIndex = imageIndex,
                };

                if (IsTypedSuggestionKind(kind.Kind))
                {
                    // Only IntellisenseSuggestion instances expose a Type. Other implementations
                    // keep the kind-based icon and category.
                    var cs = kind as IntellisenseSuggestion;
                    var domainKind = cs?.Type?.Kind;

                    if (domainKind.HasValue)
                    {
                        // The member icon and the category icon are refined separately. A Field of
                        // Number type gets NumberIndex as its member icon but stays in
                        // FieldCategory with FieldIndex. Only Record, Table, Color and
                        // OptionSetValue change the category icon.
                        member.ImageIndex = GetSuggestionImageIndex(domainKind.Value, member.ImageIndex);
                        category = GetSuggestionCategory(domainKind.Value, category);
                        imageIndex = GetSuggestionCategoryIndex(domainKind.Value, imageIndex);
                    }
                }

                // Categories are cached by name, so the image index passed here only matters the
                // first time that name is seen.
                member.Category = GetCodeCompletionCategory(category, imageIndex);

                members.Add(member);
            }
        }

        /// <summary>
        /// Adds one list member per signature. Every member gets the same active parameter index,
        /// and SelIndex selects the active signature.
        /// </summary>
        public virtual void FillParameterInfo(SignatureInformation[] signatures,
            IParameterInfo members, int activeSignature, int activeParameter)
        {
            bool useFormatting = members.UseHtmlFormatting;

            for (int j = 0; j < signatures.Length; j++)
            {
                SignatureInformation signature = signatures[j];
                FillParameterSignature(members, signature, activeParameter, useFormatting, LexerColors);
            }

            members.SelIndex = activeSignature;
        }

        /// <summary>
        /// Calls can be collapsed and show the function head name. Parenthesized expressions,
        /// records and tables can be collapsed and show "...". Every other node kind cannot be
        /// collapsed.
        /// </summary>
        public virtual bool IsCollapsible(TexlNode node, out string outlineText)
        {
            outlineText = "...";

            switch (node.Kind)
            {
                case NodeKind.Call:
                    outlineText = (node as CallNode)?.Head.Name ?? "...";
                    return true;

                case NodeKind.ParenExpr:
                case NodeKind.RecordNode:
                case NodeKind.Table:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Leaves exactly one space on each side of a binary operator. For "a+b" the two edits
        /// insert spaces at columns 1 and 2, giving "a + b". For "a + b" each gap already equals "
        /// ", so CanModify rejects both edits.
        /// </summary>
        protected void FormatBinaryOp(PowerFxParser.SpanResolver resolver, BinaryOpNode node, int index, string text,
            ITextUndoList operations)
        {
            IRange GetRange(Span span) => resolver.GetLineSpan(span);

            // ContainsError also looks through nested binary operands, so an error anywhere in an
            // operator chain skips the whole node.
            if (ContainsError(node))
                return;

            if (node.Left != null && node.Right != null)
            {
                var len = text.Length;
                var leftRange = GetRange(node.Left.GetCompleteSpan());
                var rightRange = GetRange(node.Right.GetCompleteSpan());
                var nodeRange = GetRange(node.Token.Span);

                var range1 = GetTextRange(index, len, leftRange);
                var range2 = GetTextRange(index, len, rightRange);
                var range3 = GetTextRange(index, len, nodeRange);

                AddUndoOperation(text, range1, range3, ' '.ToString(), operations);
                AddUndoOperation(text, range3, range2, ' '.ToString(), operations);
            }
        }

        /// <summary>
        /// Removes the space between a unary operator and its operand. The first edit covers an
        /// operator written after its operand, such as "x %". The second covers one written before
        /// it, such as "- x" becoming "-x". In each case the other call gets a negative length or
        /// an empty range from GetTextRange and does nothing.
        /// </summary>
        protected void FormatUnaryOp(PowerFxParser.SpanResolver resolver, UnaryOpNode node, int index, string text,
            ITextUndoList operations)
        {
            IRange GetRange(Span span) => resolver.GetLineSpan(span);

            if (ContainsError(node))
                return;

            if (node.Child != null)
            {
                var len = text.Length;
                var childRange = GetRange(node.Child.GetCompleteSpan());
                var nodeRange = GetRange(node.GetCompleteSpan());
                var tokenRange = GetRange(node.Token.Span);

                var range1 = GetTextRange(index, len, childRange);
                var range2 = GetTextRange(index, len, new Range(tokenRange.EndPoint, nodeRange.EndPoint));
                var range3 = GetTextRange(index, len, tokenRange);

                AddUndoOperation(text, range1, range3, string.Empty, operations);
                AddUndoOperation(text, range3, range2, string.Empty, operations);
            }
        }

        /// <summary>
        /// Walks up from the node under the point to the nearest enclosing call, so a point inside
        /// an argument still finds its call.
        /// </summary>
        protected TexlNode GetCallNode(Point position)
        {
            var parseTree = owner.SyntaxRoot;
            var resolver = owner.Resolver;

            if (parseTree != null && resolver != null)
            {
                var pos = resolver.GetPos(position);
                var node = FindNodeVisitor.Run(parseTree, pos);

                while (node != null)
                {
                    if (node.Kind == NodeKind.Call)
                        return node;

                    node = node.Parent;
                }
            }

            return null;
        }

        /// <summary>
        /// range1 and range2 are column pairs (X = start, Y = end) on one line, and both must be
        /// non-empty. The candidate region runs from the end of range1, widened left over spaces
        /// and tabs, to the start of range2, widened right over them. It is rejected when that
        /// region already equals delimiter, or when the ranges are out of order and len is
        /// negative.
        /// </summary>
        protected bool CanModify(string text, Point range1, Point range2, string delimiter, out int start, out int len)
        {
            if (range1.X != range1.Y && range2.X != range2.Y)
            {
                start = range1.Y;

                while (start > 0 && (text[start - 1] == ' ' || text[start - 1] == '\t'))
                    start--;

                len = text.Length;
                var pos = range2.X;

                while (pos < len && (text[pos] == ' ' || text[pos] == '\t'))
                    pos++;

                len = pos - start;

                return len >= 0 && text.Substring(start, len) != delimiter;
            }

            start = 0;
            len = 0;
            return false;
        }

        /// <summary>
        /// Queues a replacement of len characters at start by delimiter. A zero-length span with an
        /// empty delimiter would change nothing, so it is skipped.
        /// </summary>
        protected void AddUndoOperation(string text, Point range1, Point range2, string delimiter,
            IList<ITextUndo> operations)
        {
            if (CanModify(text, range1, range2, delimiter, out var start, out var len))
            {
                if ((len > 0) || (delimiter != string.Empty))
                {
                    operations.Add(new TextUndo(start, len, delimiter, null));
                }
            }
        }

        protected Point GetTextRange(int index, int len, IRange range)
        {
            var result = Point.Empty;

            if (range.StartPoint.Y == index)
            {
                result.X = range.StartPoint.X;
            }
            else if (range.StartPoint.Y > index)
            {
                result.X = len;
            }

            result.Y = len;

            if (range.EndPoint.Y == index)
            {
                result.Y = range.EndPoint.X;
            }
            else if (range.EndPoint.Y < index)
            {
                result.Y = 0;
            }

            result.X = Math.Min(Math.Max(result.X, 0), len);
            result.Y = Math.Min(Math.Max(result.Y, 0), len);

            if (result.X < result.Y)
                return result;

            return Point.Empty;
        }

        protected virtual void FillParameterSignature(IParameterInfo members, SignatureInformation signature,
            int activeParameter, bool useFormatting, Color[] colors)
        {
            var member = members.CreateListMember();
            // Strips every parenthesized group from the label, turning "Sum(Number1, Number2)"
            // into "Sum".
            var funcName = Regex.Replace(signature.Label, @"\(.*?\)", string.Empty);
            member.Name = funcName.GetMethodName(owner.IsKnownFunction(funcName), useFormatting, colors);
            FillParameters(member, signature, useFormatting, colors);

            var desc = signature.Documentation;
            member.Description = useFormatting ? desc.ToHtml() : desc;

            member.CurrentParamIndex = activeParameter;
            AddMember(members, member);
        }

        /// <summary>
        /// Each parameter label is used as both name and text, and its documentation becomes the
        /// description.
        /// </summary>
        protected virtual void FillParameters(IListMember member, SignatureInformation signature,
            bool useFormatting, Color[] colors)
        {
            member.Parameters = new ParameterMembers();

            foreach (var parameter in signature.Parameters)
            {
                var members = member.Parameters.AddParameterMember();
                members.Name = parameter.Label;
                members.Text = parameter.Label;

                var desc = parameter.Documentation;
                members.Description = useFormatting ? desc.ToHtml() : desc;
            }
        }

        /// <summary>
        /// Returns without images when no loader is configured. Otherwise it loads the standard and
        /// high-DPI strips from embedded resources of this assembly, with names completed by
        /// ImagesResourceNameSuffix.
        /// </summary>
        protected override void LoadImages()
        {
            if (LoadImagesFunc == null)
                return;

            var thisAssembly = typeof(PowerFxRepository).Assembly;
            internalImages = LoadImagesFunc(thisAssembly, "Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor.PowerFx.Images.PowerFxImagesAlpha" + ImagesResourceNameSuffix + ".png");
            internalImagesHighDpi = LoadImagesFunc(thisAssembly, "Cyledex.Toolkit.Reporting.Office.AddIn.SyntaxEditor.PowerFx.Images.PowerFxImagesAlphaHighDpi" + ImagesResourceNameSuffix + ".png");
        }

        protected CodeCompletionCategory GetCodeCompletionCategory(string name, int imageIndex)
        {
            if (!categories.TryGetValue(name, out var result))
            {
                // A negative image index means the category has no icon.
                result = new CodeCompletionCategory(name, name, name, (imageIndex < 0) ? (int?)null : imageIndex, null);
                categories[name] = result;
            }

            return result;
        }

        /// <summary>
        /// Whitespace and control characters (code at or below space) end a word, as do the
        /// characters in delimTable. pos must lie inside s.
        /// </summary>
        protected virtual bool IsDelimiter(string s, int pos)
        {
            var c = s[pos];
            return c <= ' ' || delimTable.Contains(c);
        }

        /// <summary>
        /// Returns a short type label for quick info, or empty when no prefix should be shown.
        /// Colors, option sets and enum types all read "enum".
        /// </summary>
        private static string GetDataType(FormulaType kind)
        {
            if (kind == null)
                return string.Empty;

            if (kind.Equals(FormulaType.Boolean))
                return "bool";

            if (kind.Equals(FormulaType.Date) || kind.Equals(FormulaType.DateTime) || kind.Equals(FormulaType.DateTimeNoTimeZone))
                return "date";

            if (kind.Equals(FormulaType.Color))
                return "enum";

            if (kind.Equals(FormulaType.Number) || kind.Equals(FormulaType.Decimal))
                return "number";

            if (kind.Equals(FormulaType.String))
                return "string";

            if (kind.Equals(FormulaType.OptionSetValue))
                return "enum";

            if (kind._type.IsEnum)
                return "enum";

            return string.Empty;
        }

        /// <summary>
        /// Icon for an evaluated value's type. Records map to the complex icon, other primitives to
        /// the field icon, and -1 means no icon.
        /// </summary>
        private static int GetSuggestionImageIndex(FormulaType kind)
        {
            if (kind == null)
                return -1;

            if (kind.Equals(FormulaType.Boolean))
                return ParserConsts.BooleanIndex;

            if (kind.Equals(FormulaType.Date) || kind.Equals(FormulaType.DateTime) || kind.Equals(FormulaType.DateTimeNoTimeZone))
                return ParserConsts.DateTimeIndex;

            if (kind.Equals(FormulaType.Color))
                return ParserConsts.EnumIndex;

            if (kind.Equals(FormulaType.Number) || kind.Equals(FormulaType.Decimal))
                return ParserConsts.NumberIndex;

            if (kind.Equals(FormulaType.String))
                return ParserConsts.TextIndex;

            if (kind._type.IsRecord || kind._type.IsRecordNonObjNull)
                return ParserConsts.ComplexIndex;

            if (kind._type.IsEnum)
                return ParserConsts.EnumIndex;

            if (kind._type.IsPrimitive)
                return ParserConsts.FieldIndex;

            return -1;
        }

        /// <summary>
        /// Icon for a suggestion's Power Fx type. Unmapped kinds keep the index already chosen from
        /// the suggestion kind.
        /// </summary>
        private static int GetSuggestionImageIndex(DKind kind, int index)
        {
            switch (kind)
            {
                case DKind.Boolean:
                    return ParserConsts.BooleanIndex;

                case DKind.Record:
                case DKind.Table:
                    return ParserConsts.ComplexIndex;

                case DKind.Date:
                case DKind.AppInfo:
                case DKind.TimeZoneInfo:
                    return ParserConsts.DateTimeIndex;

                case DKind.Color:
                case DKind.OptionSetValue:
                    return ParserConsts.EnumIndex;

                case DKind.Number:
                case DKind.Decimal:
                    return ParserConsts.NumberIndex;

                case DKind.String:
                    return ParserConsts.TextIndex;

                case DKind.Currency:
                    return ParserConsts.EnumIndex;

                case DKind.Error:
                    return ParserConsts.FieldIndex;

                default:
                    return index;
            }
        }

        private static int GetSuggestionImageIndex(SuggestionKind kind)
        {
            switch (kind)
            {
                case SuggestionKind.Function:
                    return ParserConsts.MethodIndex;

                case SuggestionKind.KeyWord:
                    return ParserConsts.KeywordIndex;

                case SuggestionKind.Global:
                    return ParserConsts.LocalIndex;

                case SuggestionKind.Field:
                    return ParserConsts.FieldIndex;

                case SuggestionKind.Local:
                    return ParserConsts.LocalIndex;

                case SuggestionKind.Type:
                    return ParserConsts.EnumIndex;

                case SuggestionKind.QualifyingEnum:
                    return ParserConsts.KeywordIndex;

                case SuggestionKind.ServiceFunctionOption:
                    return ParserConsts.LocalIndex;

                case SuggestionKind.Service:
                    return ParserConsts.MethodIndex;

                case SuggestionKind.ScopeVariable:
                    return ParserConsts.MethodIndex;

                case SuggestionKind.Alias:
                    return ParserConsts.LocalIndex;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Only container and enum-like types change a category's icon. Every other type keeps the
        /// kind-based index.
        /// </summary>
        private static int GetSuggestionCategoryIndex(DKind kind, int index)
        {
            if (kind == DKind.Record || kind == DKind.Table)
                return ParserConsts.ComplexIndex;

            if (kind == DKind.Color || kind == DKind.OptionSetValue)
                return ParserConsts.EnumIndex;

            return index;
        }

        /// <summary>
        /// Tables, records and enum-like types move a suggestion into their own category. Other
        /// types keep the kind-based name.
        /// </summary>
        private static string GetSuggestionCategory(DKind kind, string categoryName)
        {
            switch (kind)
            {
                case DKind.Table:
                    return ParserConsts.TableCategory;

                case DKind.Record:
                    return ParserConsts.RecordCategory;

                case DKind.Color:
                case DKind.OptionSetValue:
                    return ParserConsts.EnumCategory;
            }

            return categoryName;
        }

        /// <summary>
        /// Kinds without a mapping fall into the "Uncategorized" category.
        /// </summary>
        private static string GetSuggestionCategory(SuggestionKind kind)
        {
            switch (kind)
            {
                case SuggestionKind.Function:
                    return ParserConsts.FunctionCategory;

                case SuggestionKind.KeyWord:
                    return ParserConsts.KeywordCategory;

                case SuggestionKind.Global:
                    return ParserConsts.VariableCategory;

                case SuggestionKind.Field:
                    return ParserConsts.FieldCategory;

                case SuggestionKind.Local:
                    return ParserConsts.VariableCategory;

                case SuggestionKind.Type:
                    return ParserConsts.EnumCategory;

                case SuggestionKind.QualifyingEnum:
                    return ParserConsts.KeywordCategory;

                case SuggestionKind.ServiceFunctionOption:
                    return ParserConsts.VariableCategory;

                case SuggestionKind.Service:
                    return ParserConsts.FunctionCategory;

                case SuggestionKind.ScopeVariable:
                    return ParserConsts.FunctionCategory;

                case SuggestionKind.Alias:
                    return ParserConsts.VariableCategory;

                default:
                    return "Uncategorized";
            }
        }

        /// <summary>
        /// Detects an error node itself or inside binary operator operands. Errors nested under
        /// calls or unary operators are not found here.
        /// </summary>
        private bool ContainsError(TexlNode node)
        {
            if (node.AsError() != null)
            {
                return true;
            }

            var bnode = node.AsBinaryOp();

            if ((bnode != null) && (ContainsError(bnode.Left) || ContainsError(bnode.Right)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps the flat replacement offset to a point and collects the word starting there up to
        /// the next delimiter. For the line "Filter(Tabl1, x)" with start column 7, the scan stops
        /// at the comma in column 12, giving end 12 and name "Tabl1". It returns true whenever a
        /// resolver exists, even when the start lies past the text and name stays empty.
        /// </summary>
        private bool CalculateListMembersPosition(int index, string text, out Point start, out Point end, out string name)
        {
            start = Point.Empty;
            end = Point.Empty;
            name = string.Empty;
            var resolver = owner.Resolver;

            if (resolver != null)
            {
                start = resolver.GetPosition(index);

                if (start.X < text.Length)
                {
                    var e = Math.Min(start.X, text.Length);

                    while ((e > start.X) && IsDelimiter(text, e - 1))
                        e--;

                    e = Math.Min(start.X, text.Length);

                    while ((e < text.Length) && !IsDelimiter(text, e))
                        e++;

                    end = new Point(e, start.Y);
                    name = text.Substring(start.X, end.X - start.X);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the punctuation set. Whitespace is not listed here because IsDelimiter already
        /// treats every character at or below space as a delimiter.
        /// </summary>
        private void UpdateDelimTable()
        {
            delimTable.Clear();
            var delimiters = ";.,:'\"{}[]()?!@$%^&*-+=|\\/<>".ToCharArray();

            foreach (var c in delimiters)
                delimTable.Add(c);
        }
    }
}

// Stand-in for Microsoft.PowerFx (not served): the editor side used by the add-ins' formula editor:
// editor scope (check, suggestions, signature help), binding info and function descriptions.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.PowerFx.Core.Binding.BindInfo;
using Microsoft.PowerFx.Core.Parser;
using Microsoft.PowerFx.Core.Types;
using Microsoft.PowerFx.Core.Utils;
using Microsoft.PowerFx.Intellisense.SignatureHelp;
using Microsoft.PowerFx.Syntax;
using Microsoft.PowerFx.Types;

namespace Microsoft.PowerFx.Core.Functions
{
    public sealed class TexlFunction
    {
        private readonly string[] _paramNames;
        internal TexlFunction(string name, FormulaType returnType, string[] paramNames) { Name = name; ReturnType = returnType?._type; _paramNames = paramNames; }
        public string Name { get; }
        public string Description => string.Empty;
        public DType ReturnType { get; }
        public IEnumerable<string> GetParamNames() => _paramNames;
    }
}

namespace Microsoft.PowerFx.Core.Binding.BindInfo
{
    public sealed class CallInfo { internal CallInfo(Core.Functions.TexlFunction function) { Function = function; } public Core.Functions.TexlFunction Function { get; } }
    public sealed class ParentInfo { internal ParentInfo(DName name) { Name = name; } public DName Name { get; } }
    public sealed class SelfInfo { internal SelfInfo(DName name) { Name = name; } public DName Name { get; } }
    public sealed class AsInfo { internal AsInfo(DName name) { AsIdentifier = name; } public DName AsIdentifier { get; } }
}

namespace Microsoft.PowerFx.Core.Binding
{
    public sealed class TexlBinding
    {
        private readonly CheckResult _check;
        internal TexlBinding(CheckResult check) { _check = check; }

        public CallInfo GetInfo(CallNode node)
        {
            var types = node.Args.ChildNodes.Select(n => _check.Binding.Types.TryGetValue(n, out var t) ? t : FormulaType.Blank).ToArray();
            return _check.Binding.Calls.ContainsKey(node)
                ? new CallInfo(new Core.Functions.TexlFunction(node.Head.Name.Value, _check.Binding.Calls[node].ReturnType(types), node.Args.ChildNodes.Select((c, i) => "arg" + (i + 1)).ToArray()))
                : null;
        }

        public ParentInfo GetInfo(ParentNode node) => new ParentInfo(new DName("Parent"));
        public SelfInfo GetInfo(SelfNode node) => new SelfInfo(new DName("Self"));
        public AsInfo GetInfo(AsNode node) => new AsInfo(node.Right.Name);
    }
}

namespace Microsoft.PowerFx.Intellisense.SignatureHelp
{
    public sealed class ParameterInformation { public string Label { get; set; } public string Documentation { get; set; } }
    public sealed class SignatureInformation { public string Label { get; set; } public string Documentation { get; set; } public ParameterInformation[] Parameters { get; set; } }
    public sealed class SignatureHelp { public SignatureInformation[] Signatures { get; set; } public uint ActiveSignature { get; set; } public uint ActiveParameter { get; set; } }
}

namespace Microsoft.PowerFx.Intellisense
{
    public enum SuggestionKind { Function, KeyWord, Global, Field, Local, Type, QualifyingEnum, ServiceFunctionOption, Service, ScopeVariable, Alias, BinaryOperator, Enum }

    public sealed class UIString { internal UIString(string text) { Text = text; } public string Text { get; } }

    public interface IIntellisenseSuggestion
    {
        SuggestionKind Kind { get; }
        UIString DisplayText { get; }
        string Definition { get; }
    }

    public sealed class IntellisenseSuggestion : IIntellisenseSuggestion
    {
        internal IntellisenseSuggestion(SuggestionKind kind, string text, FormulaType type) { Kind = kind; DisplayText = new UIString(text); Type = type?._type; }
        public SuggestionKind Kind { get; }
        public UIString DisplayText { get; }
        public string Definition => string.Empty;
        public DType Type { get; }
    }

    public interface IIntellisenseResult
    {
        IEnumerable<IIntellisenseSuggestion> Suggestions { get; }
        SignatureHelp.SignatureHelp SignatureHelp { get; }
        int ReplacementStartIndex { get; }
    }

    public interface IPowerFxScope
    {
        CheckResult Check(string expression);
        IIntellisenseResult Suggest(string expression, int cursorPosition);
    }

    internal sealed class IntellisenseResult : IIntellisenseResult
    {
        public IEnumerable<IIntellisenseSuggestion> Suggestions { get; set; }
        public SignatureHelp.SignatureHelp SignatureHelp { get; set; }
        public int ReplacementStartIndex { get; set; }
    }
}

namespace Microsoft.PowerFx
{
    using Microsoft.PowerFx.Intellisense;

    /// <summary>Checks formulas against the engine and its symbols; suggests the names that start with the word at the cursor.</summary>
    internal sealed class EditorScope : IPowerFxScope
    {
        private readonly RecalcEngine _engine;
        private readonly ParserOptions _options;
        private readonly ReadOnlySymbolTable _symbols;

        public EditorScope(RecalcEngine engine, ParserOptions options, ReadOnlySymbolTable symbols) { _engine = engine; _options = options; _symbols = symbols; }

        public CheckResult Check(string expression) => _engine.Check(expression, _symbols, _options);

        public IIntellisenseResult Suggest(string expression, int cursorPosition)
        {
            int start = cursorPosition;
            while (start > 0 && (char.IsLetterOrDigit(expression[start - 1]) || expression[start - 1] == '_')) start--;
            var prefix = expression.Substring(start, cursorPosition - start);
            var record = _symbols?._record;
            var candidates = new List<IntellisenseSuggestion>();
            if (record != null)
                candidates.AddRange(record.FieldNames.Select(n => new IntellisenseSuggestion(SuggestionKind.Global, n, record.GetFieldType(n))));
            candidates.AddRange(_engine.Config.SymbolTable._optionSets.Keys.Select(n => new IntellisenseSuggestion(SuggestionKind.Enum, n, null)));
            candidates.AddRange(_engine.Config.SymbolTable._functions.Select(f => f.Name).Distinct().Select(n => new IntellisenseSuggestion(SuggestionKind.Function, n, null)));

            var call = FindNodeVisitor.Run(TexlParser.ParseScript(expression).Root, cursorPosition);
            while (call != null && !(call is CallNode))
                call = call.Parent;
            var head = (call as CallNode)?.Head.Name.Value;
            var signatures = _engine.Config.SymbolTable._functions.Where(f => f.Name == head).Select(f => new SignatureInformation
            {
                Label = f.Name + "(" + string.Join(", ", f.ParamTypes.Select((t, i) => "arg" + (i + 1))) + ")",
                Documentation = string.Empty,
                Parameters = f.ParamTypes.Select((t, i) => new ParameterInformation { Label = "arg" + (i + 1), Documentation = string.Empty }).ToArray(),
            }).ToArray();

            return new IntellisenseResult
            {
                Suggestions = candidates.Where(c => c.DisplayText.Text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList(),
                SignatureHelp = signatures.Length == 0 ? null : new Microsoft.PowerFx.Intellisense.SignatureHelp.SignatureHelp { Signatures = signatures },
                ReplacementStartIndex = start,
            };
        }
    }
}

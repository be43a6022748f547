// Stand-in for Microsoft.PowerFx (not served): configuration, option sets, custom (reflection) functions, symbol
// tables and the RecalcEngine that checks and evaluates formulas. It binds and evaluates names, record fields,
// literals, operators, the DateTimeFormat enum and function calls (the custom functions plus Text, Blank, CountRows,
// Sum, Len, Date, DateTime and Time); anything else is an ExpressionError.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.PowerFx.Core.Binding;
using Microsoft.PowerFx.Core.Functions;
using Microsoft.PowerFx.Core.Parser;
using Microsoft.PowerFx.Core.Utils;
using Microsoft.PowerFx.Intellisense;
using Microsoft.PowerFx.Syntax;
using Microsoft.PowerFx.Types;

namespace Microsoft.PowerFx.Core { internal static class NamespaceMarker { } }
namespace Microsoft.PowerFx.Texl { internal static class NamespaceMarker { } }

namespace Microsoft.PowerFx
{
    public sealed class Features
    {
        private Features() { }
        public static Features PowerFxV1 { get; } = new Features();
        public static Features None { get; } = new Features();
    }

    public sealed class ParserOptions
    {
        public ParserOptions() : this(CultureInfo.InvariantCulture) { }
        public ParserOptions(CultureInfo culture) { Culture = culture; }
        public CultureInfo Culture { get; set; }
    }

    public class OptionSet
    {
        public OptionSet(string name, ImmutableDictionary<DName, DName> options)
        {
            EntityName = new DName(name);
            Options = options;
            FormulaType = new OptionSetValueType(EntityName, this);
        }

        public DName EntityName { get; }
        public ImmutableDictionary<DName, DName> Options { get; }
        public OptionSetValueType FormulaType { get; }
        public bool TryGetValue(DName fieldName, out OptionSetValue optionSetValue) => FormulaType.TryGetValue(fieldName, out optionSetValue);
    }

    public class ReadOnlySymbolTable
    {
        internal readonly Dictionary<string, OptionSet> _optionSets = new Dictionary<string, OptionSet>();
        internal readonly List<ReflectionFunction> _functions = new List<ReflectionFunction>();
        internal RecordType _record;

        public IEnumerable<KeyValuePair<string, OptionSet>> OptionSets => _optionSets;
        public static ReadOnlySymbolTable NewFromRecord(RecordType type) => new ReadOnlySymbolTable { _record = type };
    }

    public sealed class SymbolTable : ReadOnlySymbolTable
    {
        public void AddOptionSet(OptionSet optionSet) => _optionSets.Add(optionSet.EntityName.Value, optionSet);
        public void AddFunction(ReflectionFunction function) => _functions.Add(function);
    }

    public sealed class PowerFxConfig
    {
        public PowerFxConfig() : this(Features.PowerFxV1) { }
        public PowerFxConfig(Features features) { Features = features; }
        public Features Features { get; }
        public SymbolTable SymbolTable { get; } = new SymbolTable();
        public void AddFunction(ReflectionFunction function) => SymbolTable.AddFunction(function);
        public void AddOptionSet(OptionSet optionSet) => SymbolTable.AddOptionSet(optionSet);
    }

    /// <summary>A custom function: its public Execute method is called with the argument values.</summary>
    public abstract class ReflectionFunction
    {
        private readonly FormulaType[] _paramTypes;

        protected ReflectionFunction(string name, FormulaType returnType, params FormulaType[] paramTypes)
        {
            Name = name;
            ReturnType = returnType;
            _paramTypes = paramTypes;
        }

        public string Name { get; }
        public FormulaType ReturnType { get; }
        internal IReadOnlyList<FormulaType> ParamTypes => _paramTypes;

        internal virtual FormulaValue Invoke(FormulaValue[] args)
        {
            var method = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .First(m => m.Name == "Execute" && m.GetParameters().Length == args.Length);
            try
            {
                return (FormulaValue)method.Invoke(this, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public sealed class FunctionInfo
    {
        internal FunctionInfo(ReflectionFunction function) { Name = function.Name; Signatures = new[] { new SignatureInfo(function) }; }
        public string Name { get; }
        public IEnumerable<SignatureInfo> Signatures { get; }
        public string GetDescription(CultureInfo culture = null) => string.Empty;

        public sealed class SignatureInfo
        {
            private readonly ReflectionFunction _function;
            internal SignatureInfo(ReflectionFunction function) { _function = function; }
            public IEnumerable<ParameterInfo> GetParameters() => _function.ParamTypes.Select((t, i) => new ParameterInfo("arg" + (i + 1), t.ToString()));
        }

        public sealed class ParameterInfo
        {
            internal ParameterInfo(string name, string description) { Name = name; Description = description; }
            public string Name { get; }
            public string Description { get; }
        }
    }

    public sealed class CheckResult
    {
        internal CheckResult(ParseResult parse, FormulaType returnType, List<ExpressionError> errors, Binder binder)
        { Parse = parse; ReturnType = returnType; Errors = errors; Binding = binder; }
        public ParseResult Parse { get; }
        public FormulaType ReturnType { get; }
        public IEnumerable<ExpressionError> Errors { get; }
        public bool IsSuccess => !Errors.Any(e => !e.IsWarning);
        internal Binder Binding { get; }
    }

    public class RecalcEngine
    {
        public RecalcEngine(PowerFxConfig config = null) { Config = config ?? new PowerFxConfig(); }
        public PowerFxConfig Config { get; }
        public IEnumerable<FunctionInfo> FunctionInfos => Config.SymbolTable._functions.Select(f => new FunctionInfo(f));

        public CheckResult Check(string expressionText, RecordType parameterType = null, ParserOptions options = null) =>
            Check(expressionText, ReadOnlySymbolTable.NewFromRecord(parameterType), options);

        internal CheckResult Check(string expressionText, ReadOnlySymbolTable symbols, ParserOptions options)
        {
            var parse = TexlParser.ParseScript(expressionText, options?.Culture);
            var errors = parse.Errors.ToList();
            var binder = new Binder(Config.SymbolTable, symbols?._record, errors);
            var type = errors.Count == 0 ? binder.Bind(parse.Root) : FormulaType.Blank;
            return new CheckResult(parse, errors.Any() ? null : type, errors, binder);
        }

        public FormulaValue Eval(string expressionText, RecordValue parameters = null, ParserOptions options = null)
        {
            var check = Check(expressionText, parameters?.Type, options);
            if (!check.IsSuccess)
                throw new InvalidOperationException("Errors: " + string.Join(", ", check.Errors.Select(e => e.Message)));
            return new Evaluator(check.Binding, parameters).Eval(check.Parse.Root);
        }

        public IPowerFxScope CreateEditorScope(ParserOptions options = null, ReadOnlySymbolTable symbols = null) => new EditorScope(this, options, symbols);

        public Tuple<TexlBinding, ReadOnlySymbolTable> ComputeBinding(CheckResult check) =>
            Tuple.Create(check == null ? null : new TexlBinding(check), (ReadOnlySymbolTable)Config.SymbolTable);
    }

    /// <summary>Works out the type of each node; records an error for anything it cannot bind.</summary>
    internal sealed class Binder
    {
        private readonly SymbolTable _globals;
        private RecordType _record;
        private readonly List<ExpressionError> _errors;
        internal readonly Dictionary<TexlNode, FormulaType> Types = new Dictionary<TexlNode, FormulaType>();
        internal readonly Dictionary<CallNode, BuiltIn> Calls = new Dictionary<CallNode, BuiltIn>();

        public Binder(SymbolTable globals, RecordType record, List<ExpressionError> errors) { _globals = globals; _record = record; _errors = errors; }

        internal OptionSet OptionSet(string name) => _globals._optionSets.TryGetValue(name, out var set) ? set
            : name == TextFormat.DateTimeFormat.EntityName.Value ? TextFormat.DateTimeFormat : null;

        private FormulaType Fail(TexlNode node, string message)
        {
            _errors.Add(new ExpressionError { Message = message, Span = node.GetCompleteSpan(), Kind = ErrorKind.Validation, Severity = ErrorSeverity.Severe });
            return FormulaType.Blank;
        }

        public FormulaType Bind(TexlNode node) => Types[node] = BindCore(node);

        private FormulaType BindCore(TexlNode node)
        {
            switch (node)
            {
                case NumLitNode _: return FormulaType.Decimal;
                case StrLitNode _: return FormulaType.String;
                case BoolLitNode _: return FormulaType.Boolean;
                case FirstNameNode first:
                {
                    var name = first.Ident.Name.Value;
                    if (_record != null && _record.TryGetFieldType(name, out var type))
                        return type;
                    if (OptionSet(name) != null)
                        return null; // an option set itself: only its values are usable
                    return Fail(node, $"Name isn't valid. '{name}' isn't recognized.");
                }
                case DottedNameNode dotted:
                {
                    if (dotted.Left is FirstNameNode setName && Bind(dotted.Left) == null)
                    {
                        var set = OptionSet(setName.Ident.Name.Value);
                        return set.Options.ContainsKey(dotted.Right.Name) ? set.FormulaType : Fail(node, $"Name isn't valid. '{dotted.Right.Name}' isn't recognized.");
                    }
                    var left = dotted.Left is FirstNameNode ? Types[dotted.Left] : Bind(dotted.Left);
                    if (left is AggregateType aggregate && !(left is TableType) && aggregate.TryGetFieldType(dotted.Right.Name.Value, out var fieldType))
                        return fieldType;
                    return Fail(node, $"Name isn't valid. '{dotted.Right.Name}' isn't recognized.");
                }
                case UnaryOpNode unary:
                {
                    var child = Bind(unary.Child);
                    if (unary.Op == UnaryOp.Not)
                        return FormulaType.Boolean;
                    return IsNumeric(child) ? child : Fail(node, "Invalid argument type. Expecting a number.");
                }
                case BinaryOpNode binary:
                {
                    var left = Bind(binary.Left);
                    var right = Bind(binary.Right);
                    switch (binary.Op)
                    {
                        case BinaryOp.Concat: return FormulaType.String;
                        case BinaryOp.Add:
                        case BinaryOp.Mul:
                        case BinaryOp.Div:
                        case BinaryOp.Power:
                            if (!IsNumeric(left) || !IsNumeric(right))
                                return Fail(node, "Invalid argument type. Expecting a number.");
                            return left is NumberType || right is NumberType || binary.Op == BinaryOp.Power ? FormulaType.Number : FormulaType.Decimal;
                        case BinaryOp.In:
                        case BinaryOp.Exactin:
                            return Fail(node, $"The operator '{binary.Token.Kind}' is not supported.");
                        default:
                            return FormulaType.Boolean;
                    }
                }
                case RecordNode record:
                {
                    var type = new RecordType();
                    for (int i = 0; i < record.Ids.Count; i++)
                        type = type.Add(record.Ids[i].Name.Value, Bind(record.ChildNodes[i]));
                    return type;
                }
                case CallNode call:
                {
                    // Sum(table, expression): the expression is bound to the table's rows.
                    var argTypes = call.Head.Name.Value == "Sum" && call.Args.ChildNodes.Count == 2
                        ? new[] { Bind(call.Args.ChildNodes[0]), BindInRow(call.Args.ChildNodes[1], Types[call.Args.ChildNodes[0]] as TableType) }
                        : call.Args.ChildNodes.Select(Bind).ToArray();
                    var function = BuiltIn.Find(_globals, call.Head.Name.Value, argTypes);
                    if (function == null)
                        return Fail(node, $"'{call.Head.Name}' is an unknown or unsupported function.");
                    Calls[call] = function;
                    return function.ReturnType(argTypes);
                }
                default:
                    return Fail(node, $"'{node.Kind}' is not supported in this formula.");
            }
        }

        private FormulaType BindInRow(TexlNode node, TableType table)
        {
            if (table == null)
                return Fail(node, "Invalid argument type. Expecting a table.");
            var outer = _record;
            _record = table.ToRecord();
            try { return Bind(node); }
            finally { _record = outer; }
        }

        internal static bool IsNumeric(FormulaType type) => type is DecimalType || type is NumberType || type is BlankType;
    }

    /// <summary>A callable function: a custom reflection function or one of the few built-ins.</summary>
    internal sealed class BuiltIn
    {
        private readonly int _minArgs, _maxArgs;
        private readonly Func<FormulaType[], FormulaType> _returnType;
        private readonly Func<FormulaValue[], FormulaValue> _invoke;
        private readonly ReflectionFunction _custom;

        private BuiltIn(int minArgs, int maxArgs, Func<FormulaType[], FormulaType> returnType, Func<FormulaValue[], FormulaValue> invoke)
        { _minArgs = minArgs; _maxArgs = maxArgs; _returnType = returnType; _invoke = invoke; }

        private BuiltIn(ReflectionFunction custom) : this(custom.ParamTypes.Count, custom.ParamTypes.Count, _ => custom.ReturnType, custom.Invoke) { _custom = custom; }

        public FormulaType ReturnType(FormulaType[] args) => _returnType(args);
        public FormulaValue Invoke(FormulaValue[] args) => _invoke(args);

        private bool Accepts(FormulaType[] args)
        {
            if (args.Length < _minArgs || args.Length > _maxArgs)
                return false;
            if (_custom == null)
                return true;
            return args.Zip(_custom.ParamTypes, (a, p) => a is BlankType || a.GetType() == p.GetType() || (Binder.IsNumeric(a) && Binder.IsNumeric(p))).All(ok => ok);
        }

        public static BuiltIn Find(SymbolTable globals, string name, FormulaType[] args)
        {
            var custom = globals._functions.Where(f => f.Name == name).Select(f => new BuiltIn(f)).FirstOrDefault(f => f.Accepts(args));
            if (custom != null)
                return custom;
            return Library.TryGetValue(name, out var builtIn) && builtIn.Accepts(args) ? builtIn : null;
        }

        private static decimal Dec(FormulaValue v) => v switch
        {
            DecimalValue d => d.Value,
            NumberValue n => (decimal)n.Value,
            BlankValue _ => 0m,
            _ => throw new InvalidCastException($"{v.Type} is not a number."),
        };

        internal static string Str(FormulaValue v) => v switch
        {
            StringValue s => s.Value,
            BlankValue _ => string.Empty,
            DecimalValue d => d.Value.ToString(CultureInfo.InvariantCulture),
            NumberValue n => n.Value.ToString(CultureInfo.InvariantCulture),
            BooleanValue b => b.Value ? "true" : "false",
            OptionSetValue o => o.Option,
            DateTimeValue dt => dt.Value.ToString("g", CultureInfo.CurrentCulture),
            DateValue d => d.Value.ToString("d", CultureInfo.CurrentCulture),
            TimeValue t => t.Value.ToString(),
            GuidValue g => g.Value.ToString(),
            _ => throw new InvalidCastException($"{v.Type} cannot be converted to text."),
        };

        private static readonly Dictionary<string, BuiltIn> Library = new Dictionary<string, BuiltIn>
        {
            ["Text"] = new BuiltIn(1, 2, _ => FormulaType.String, a => FormulaValue.New(a.Length == 1 ? Str(a[0]) : TextFormat.Format(a[0], Str(a[1])))),
            ["Blank"] = new BuiltIn(0, 0, _ => FormulaType.Blank, a => FormulaValue.NewBlank()),
            ["CountRows"] = new BuiltIn(1, 1, _ => FormulaType.Decimal, a => FormulaValue.New(a[0] is TableValue t ? t.Count() : 0)),
            ["Sum"] = new BuiltIn(2, 2, _ => FormulaType.Decimal, null),
            ["Len"] = new BuiltIn(1, 1, _ => FormulaType.Decimal, a => FormulaValue.New(Str(a[0]).Length)),
            ["Date"] = new BuiltIn(3, 3, _ => FormulaType.Date, a => FormulaValue.NewDateOnly(new DateTime((int)Dec(a[0]), (int)Dec(a[1]), (int)Dec(a[2])))),
            ["DateTime"] = new BuiltIn(6, 7, _ => FormulaType.DateTime, a => FormulaValue.New(new DateTime((int)Dec(a[0]), (int)Dec(a[1]), (int)Dec(a[2]), (int)Dec(a[3]), (int)Dec(a[4]), (int)Dec(a[5]), a.Length > 6 ? (int)Dec(a[6]) : 0))),
            ["Time"] = new BuiltIn(3, 4, _ => FormulaType.Time, a => FormulaValue.New(new TimeSpan(0, (int)Dec(a[0]), (int)Dec(a[1]), (int)Dec(a[2]), a.Length > 3 ? (int)Dec(a[3]) : 0))),
        };

        internal bool IsSum => ReferenceEquals(this, Library["Sum"]);
        internal static decimal ToDecimal(FormulaValue v) => Dec(v);
    }

    /// <summary>Text(value, format): Excel-style number and date formats, or a named date/time format.</summary>
    internal static class TextFormat
    {
        private static readonly Dictionary<string, string> Named = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["LongDate"] = "D", ["ShortDate"] = "d", ["LongTime"] = "T", ["ShortTime"] = "t", ["LongDateTime"] = "F",
            ["LongDateTime24"] = "F", ["ShortDateTime"] = "g", ["ShortDateTime24"] = "g", ["ShortDateTimeWithSeconds"] = "G",
            ["UTC"] = "yyyy-MM-ddTHH:mm:ss.fffZ", ["ISO8601"] = "yyyy-MM-ddTHH:mm:ss.fffZ",
        };

        /// <summary>The built-in DateTimeFormat enum (DateTimeFormat.LongDate, ...): its members name the formats above.</summary>
        internal static readonly OptionSet DateTimeFormat = new OptionSet("DateTimeFormat", Named.Keys.ToImmutableDictionary(k => new DName(k), k => new DName(k)));

        public static string Format(FormulaValue value, string format)
        {
            var culture = CultureInfo.CurrentCulture;
            switch (value)
            {
                case DecimalValue d: return d.Value.ToString(format, culture);
                case NumberValue n: return n.Value.ToString(format, culture);
                case BlankValue _: return string.Empty;
                case DateTimeValue _:
                case DateValue _:
                {
                    var dt = (DateTime)value.ToObject();
                    if (Named.TryGetValue(format.Trim(), out var named))
                        return (named.EndsWith("Z") ? dt.ToUniversalTime() : dt).ToString(named, culture);
                    return dt.ToString(ToDotNetDateFormat(format), culture);
                }
                case TimeValue t:
                    return (DateTime.MinValue + t.Value).ToString(Named.TryGetValue(format.Trim(), out var f) ? f : ToDotNetDateFormat(format), culture);
                default:
                    return BuiltIn.Str(value);
            }
        }

        // Power Fx writes months as "m"/"mm" and minutes as "m"/"mm" after an hour; .NET writes months as "M".
        private static string ToDotNetDateFormat(string format)
        {
            var result = new System.Text.StringBuilder();
            bool afterHour = false;
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c == 'm' || c == 'M')
                {
                    int run = 1;
                    while (i + run < format.Length && char.ToLowerInvariant(format[i + run]) == 'm') run++;
                    result.Append(afterHour && run <= 2 ? 'm' : 'M', run);
                    i += run - 1;
                    afterHour = false;
                    continue;
                }
                if (c == 'h' || c == 'H')
                    afterHour = true;
                else if (c == 'd' || c == 'y')
                    afterHour = false;
                if (string.Compare(format, i, "AM/PM", 0, 5, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result.Append("tt");
                    i += 4;
                    continue;
                }
                result.Append(c == 'H' ? 'H' : c);
            }
            var text = result.ToString();
            return text.Contains("tt") ? text.Replace('H', 'h') : text.Replace('h', 'H');
        }
    }

    internal sealed class Evaluator
    {
        private readonly Binder _binder;
        private readonly RecordValue _record;

        public Evaluator(Binder binder, RecordValue record) { _binder = binder; _record = record; }

        public FormulaValue Eval(TexlNode node)
        {
            switch (node)
            {
                case NumLitNode num: return FormulaValue.New(num.Value);
                case StrLitNode str: return FormulaValue.New(str.Value);
                case BoolLitNode b: return FormulaValue.New(b.Value);
                case FirstNameNode first: return _record.GetField(first.Ident.Name.Value);
                case DottedNameNode dotted:
                {
                    if (dotted.Left is FirstNameNode setName && _binder.Types[dotted.Left] == null)
                    {
                        _binder.OptionSet(setName.Ident.Name.Value).TryGetValue(dotted.Right.Name, out var option);
                        return option;
                    }
                    var left = Eval(dotted.Left);
                    return left is RecordValue record ? record.GetField(dotted.Right.Name.Value) : left is ErrorValue ? left : FormulaValue.NewBlank(_binder.Types[node]);
                }
                case UnaryOpNode unary:
                {
                    var child = Eval(unary.Child);
                    if (child is ErrorValue)
                        return child;
                    if (unary.Op == UnaryOp.Not)
                        return FormulaValue.New(!(child is BooleanValue b && b.Value));
                    return Arithmetic(child, FormulaValue.New(unary.Op == UnaryOp.Minus ? -1 : 0.01m), BinaryOp.Mul, _binder.Types[node]);
                }
                case BinaryOpNode binary:
                {
                    var left = Eval(binary.Left);
                    if (binary.Op == BinaryOp.And && !(left is BooleanValue lb && lb.Value))
                        return left is ErrorValue ? left : FormulaValue.New(false);
                    if (binary.Op == BinaryOp.Or && left is BooleanValue ob && ob.Value)
                        return FormulaValue.New(true);
                    var right = Eval(binary.Right);
                    if (left is ErrorValue) return left;
                    if (right is ErrorValue) return right;
                    switch (binary.Op)
                    {
                        case BinaryOp.And:
                        case BinaryOp.Or: return FormulaValue.New(right is BooleanValue rb && rb.Value);
                        case BinaryOp.Concat: return FormulaValue.New(BuiltIn.Str(left) + BuiltIn.Str(right));
                        case BinaryOp.Add:
                        case BinaryOp.Mul:
                        case BinaryOp.Div:
                        case BinaryOp.Power: return Arithmetic(left, right, binary.Op, _binder.Types[node]);
                        default: return FormulaValue.New(Compare(binary, left, right));
                    }
                }
                case RecordNode recordNode:
                    return FormulaValue.NewRecordFromFields(recordNode.Ids.Select((id, i) => new NamedValue(id.Name.Value, Eval(recordNode.ChildNodes[i]))));
                case CallNode call:
                {
                    var function = _binder.Calls[call];
                    if (function.IsSum)
                        return Sum(call);
                    return function.Invoke(call.Args.ChildNodes.Select(Eval).ToArray());
                }
                default:
                    throw new InvalidOperationException($"'{node.Kind}' cannot be evaluated.");
            }
        }

        // Sum(table, expression): the expression is evaluated against each row.
        private FormulaValue Sum(CallNode call)
        {
            if (!(Eval(call.Args.ChildNodes[0]) is TableValue table))
                return FormulaValue.NewBlank(FormulaType.Decimal);
            decimal total = 0;
            foreach (var row in table.Rows.Where(r => r.IsValue))
                total += BuiltIn.ToDecimal(new Evaluator(_binder, row.Value).Eval(call.Args.ChildNodes[1]));
            return FormulaValue.New(total);
        }

        private static FormulaValue Arithmetic(FormulaValue left, FormulaValue right, BinaryOp op, FormulaType type)
        {
            var a = BuiltIn.ToDecimal(left);
            var b = BuiltIn.ToDecimal(right);
            if (op == BinaryOp.Div && b == 0)
                return FormulaValue.NewError(new ExpressionError { Kind = ErrorKind.Div0, Message = "Invalid operation: division by zero." }, type);
            if (op == BinaryOp.Power)
                return FormulaValue.New(Math.Pow((double)a, (double)b));
            var result = op == BinaryOp.Add ? a + b : op == BinaryOp.Mul ? a * b : a / b;
            return type is NumberType ? (FormulaValue)FormulaValue.New((double)result) : FormulaValue.New(result);
        }

        private static bool Compare(BinaryOpNode node, FormulaValue left, FormulaValue right)
        {
            int order;
            if (left is BlankValue || right is BlankValue)
                order = (left is BlankValue ? 0 : 1) - (right is BlankValue ? 0 : 1);
            else if (Binder.IsNumeric(left.Type) && Binder.IsNumeric(right.Type))
                order = BuiltIn.ToDecimal(left).CompareTo(BuiltIn.ToDecimal(right));
            else if (left.ToObject() is IComparable comparable && left.Type.GetType() == right.Type.GetType())
                order = left is StringValue ? string.CompareOrdinal((string)left.ToObject(), (string)right.ToObject()) : comparable.CompareTo(right.ToObject());
            else
                order = Equals(left, right) ? 0 : 1;
            switch (node.Op)
            {
                case BinaryOp.Equal: return order == 0;
                case BinaryOp.NotEqual: return order != 0;
                case BinaryOp.Less: return order < 0;
                case BinaryOp.LessEqual: return order <= 0;
                case BinaryOp.Greater: return order > 0;
                default: return order >= 0;
            }
        }
    }
}

/*
 * Wraps one Power Fx RecalcEngine built from a PowerFxV1 configuration that carries the custom
 * functions from CustomFunctionFactory and the option sets passed in. Expressions are checked and
 * evaluated with invariant-culture parsing, and formatting reuses those calls. A number, date or
 * time with a non-blank format string becomes a Text(...) expression that is checked, then
 * evaluated. Other values are converted directly. Option sets are found through a name-keyed
 * dictionary built from the engine's symbol table on first use.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Cyledex.Toolkit.PowerFx.Functions;
using Microsoft.PowerFx;
using Microsoft.PowerFx.Core;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.PowerFx
{
  internal class PowerFxEngine
  {
    /// <summary>Names of the option sets Power Fx itself provides.</summary>
    internal static class WellKnownNames
    {
      public const string WebColor = "Color";
    }

    /// <summary>
    /// Built on the first TryGetOptionSet call as a snapshot, so option sets that reach the
    /// engine's symbol table after that are not seen.
    /// </summary>
    private readonly Lazy<Dictionary<string, OptionSet>> _optionSets;

    public PowerFxEngine(ImmutableArray<OptionSet> optionSets)
    {
      var engineConfig = new PowerFxConfig(Features.PowerFxV1);

      // Functions and option sets are added to the config before the RecalcEngine is created from
      // it, so the engine knows them from the start.
      var customFunctions = CustomFunctionFactory.GetAllCustomFunctions();
      foreach (var customFunction in customFunctions)
        engineConfig.AddFunction(customFunction);

      foreach (var optionSetDefinition in optionSets)
        engineConfig.AddOptionSet(optionSetDefinition);

      this.RecalcEngine = new RecalcEngine(engineConfig);
      _optionSets = new Lazy<Dictionary<string, OptionSet>>(() => RecalcEngine.Config.SymbolTable.OptionSets.ToDictionary(p => p.Key, p => p.Value));
    }

    /// <summary>
    /// Format names that go into Text() as DateTimeFormat members; any other format string is put into the
    /// expression as written.
    /// </summary>
    private static readonly HashSet<string> _dateTimeFormatEnumNames = InitializeDateTimeFormatEnumNames();

    /// <summary>
    /// The set uses the default comparer, so matching is case-sensitive: "shortdate" is not
    /// recognised and goes into the expression verbatim.
    /// </summary>
    private static HashSet<string> InitializeDateTimeFormatEnumNames()
    {
      // https://learn.microsoft.com/en-us/power-platform/power-fx/reference/globals-static
      return new HashSet<string> { "LongDate", "ShortDate", "LongTime", "ShortTime", "UTC", "ISO8601", "LongDateTime", "LongDateTime24", "ShortDateTime", "ShortDateTime24", "ShortDateTimeWithSeconds", };
    }

    internal RecalcEngine RecalcEngine { get; }

    /// <summary>
    /// recordType may be null, as every call in this class passes. Invariant-culture parsing fixes
    /// the period as the decimal mark and the comma as the argument separator.
    /// </summary>
    public CheckResult CheckExpression(string expression, RecordType recordType)
    {
      return RecalcEngine.Check(expression, recordType, options: new ParserOptions(CultureInfo.InvariantCulture));
    }

    public FormulaValue EvaluateExpression(string expression, RecordValue recordValue)
    {
      return RecalcEngine.Eval(expression, recordValue, options: new ParserOptions(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Only type-checks, never evaluates: a sample of the type is wrapped as Text(sample,
    /// formatString), and the answer is whether that expression checks. For example, NumberType
    /// with "0.00" (quotes included) checks Text applied to the sample 12345678 and "0.00". Types
    /// other than number, decimal, date, date-time and time give false.
    /// </summary>
    public bool CanFormatValueOfType(FormulaType type, string formatString)
    {
      if (type is DecimalType | type is NumberType | type is TimeType | type is DateType | type is DateTimeType)
      {
        // https://learn.microsoft.com/en-us/power-platform/power-fx/reference/function-text
        string expression;
        if (type is DecimalType or NumberType)
          expression = GetFormatValueExpression(FormulaValue.New(12345678), formatString);
        else if (type is DateTimeType or DateType)
          expression = GetFormatValueExpression(FormulaValue.New(DateTime.Now), formatString);
        else if (type is TimeType)
          expression = GetFormatValueExpression(FormulaValue.New(TimeSpan.FromDays(100)), formatString);
        else
          throw new ValueOfUnsupportedTypeException(type);

        return CheckExpression(expression, recordType: null).IsSuccess;
      }

      return false;
    }

    /// <summary>
    /// A null format string sends every value down the default branch, and the boolean result is
    /// ignored.
    /// </summary>
    public string FormatValueUsingDefaultFormatting(FormulaValue value)
    {
      TryFormatValue(value, formatString: null, out var formattedValue);
      return formattedValue;
    }

    /// <summary>
    /// formattedValue is set on every return, including false, which means the format string could
    /// not be applied. Values other than numbers, dates and times accept only a blank format. Blank
    /// values always give an empty string and true, and any other value type throws.
    /// </summary>
    public bool TryFormatValue(FormulaValue value, string formatString, out string formattedValue)
    {
      switch (value)
      {
        case StringValue stringValue:
          formattedValue = stringValue.Value;
          return string.IsNullOrWhiteSpace(formatString);
        case BooleanValue booleanValue:
          formattedValue = booleanValue.Value.ToString();
          return string.IsNullOrWhiteSpace(formatString);
        case OptionSetValue optionSetValue:
          formattedValue = optionSetValue.Option;
          return string.IsNullOrWhiteSpace(formatString);
        case GuidValue guidValue:
          formattedValue = guidValue.Value.ToString();
          return string.IsNullOrWhiteSpace(formatString);
        case ColorValue colorValue:
          formattedValue = colorValue.Value.ToString();
          return string.IsNullOrWhiteSpace(formatString);
        case DecimalValue or NumberValue or TimeValue or DateValue or DateTimeValue:
          return TryFormatDateTimeOrNumericValue(value, formatString, out formattedValue);
        case RecordValue or TableValue or BlobValue or ErrorValue or UntypedObjectValue:
          formattedValue = string.Empty;
          return string.IsNullOrWhiteSpace(formatString);
        case BlankValue:
          formattedValue = string.Empty;
          return true;
        default:
          throw new ValueOfUnsupportedTypeException(value);
      }
    }

    /// <summary>
    /// Blank formats get default formatting. Otherwise the Text(...) expression is checked before
    /// it is evaluated, and only a StringValue result counts as success.
    /// </summary>
    private bool TryFormatDateTimeOrNumericValue(FormulaValue value, string formatString, out string formattedValue)
    {
      if (!(value is DecimalValue or NumberValue or TimeValue or DateValue or DateTimeValue))
        throw new Exception($"The '**{value.Type.GetName()}**' value must be a number, date or time to be formattable.");

      if (string.IsNullOrWhiteSpace(formatString))
      {
        formattedValue = FormatDateTimeOrNumericValueUsingDefaultFormatting(value);
        return true;
      }

      string expression = GetFormatValueExpression(value, formatString);
      if (!CheckExpression(expression, recordType: null).IsSuccess)
      {
        // A failed check falls back to the value's own ToString, whereas an evaluation error falls
        // back to default formatting; both report false.
        formattedValue = value.ToString()!;
        return false;
      }

      FormulaValue result = EvaluateExpression(expression, recordValue: null);
      switch (result)
      {
        case StringValue stringValue:
          formattedValue = stringValue.Value;
          return true;
        case ErrorValue:
          formattedValue = FormatDateTimeOrNumericValueUsingDefaultFormatting(value);
          return false;
        default:
          throw new ValueOfUnexpectedTypeException<StringValue>(result);
      }
    }

    /// <summary>
    /// formatString must not be null, since it is trimmed; TryFormatDateTimeOrNumericValue calls
    /// this only after its blank check. " ShortDate " yields Text(&lt;value&gt;,
    /// DateTimeFormat.ShortDate), while any other string is inserted untrimmed as Power Fx source.
    /// </summary>
    private string GetFormatValueExpression(FormulaValue value, string formatString)
    {
      // The name is matched after Trim() and used as a DateTimeFormat member.
      if (_dateTimeFormatEnumNames.Contains(formatString.Trim()))
        return $"Text({value.ToExpression()}, DateTimeFormat.{formatString.Trim()})";
      else
        return $"Text({value.ToExpression()}, {formatString})";
    }

    /// <summary>
    /// Uses the current culture's ToString, unlike the invariant expression parsing. Date and
    /// date-time values are first converted to the local time zone.
    /// </summary>
    private string FormatDateTimeOrNumericValueUsingDefaultFormatting(FormulaValue value)
    {
      switch (value)
      {
        case DecimalValue decimalValue:
          return decimalValue.Value.ToString();
        case NumberValue doubleValue:
          return doubleValue.Value.ToString();
        case DateTimeValue dateTimeValue:
          var localDateTime = dateTimeValue.GetConvertedValue(TimeZoneInfo.Local);
          return localDateTime.ToString();
        case DateValue dateValue:
          localDateTime = dateValue.GetConvertedValue(TimeZoneInfo.Local);
          return localDateTime.ToString();
        case TimeValue timeValue:
          return timeValue.Value.ToString();
        default:
          throw new ValueOfUnsupportedTypeException(value);
      }
    }

    public bool TryGetOptionSet(string name, [NotNullWhen(true)] out OptionSet optionSet)
    {
      return _optionSets.Value.TryGetValue(name, out optionSet);
    }
  }
}

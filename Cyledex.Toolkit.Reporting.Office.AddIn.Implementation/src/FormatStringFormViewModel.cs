/*
 * Backs a dialog for picking a format pattern for a report element, offering the patterns grouped
 * into a date/time category and a number category. The constructor builds the categories for the
 * template's scripting language (XPath or Power Fx), then preselects a category from the element's
 * result type and a pattern matching the current format string. Each pattern item computes its
 * preview on demand by formatting a fixed sample value with that language's rules. The OK and
 * Cancel commands set the dialog result and ask the window to close, and Help opens a reference
 * page chosen by language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Input;
using Cyledex.Toolkit.PowerFx;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Microsoft.PowerFx.Types;
using Result = Cyledex.Toolkit.Reporting.Model.Result;

namespace Cyledex.Toolkit.Reporting.Office.AddIn;

/// <summary>
/// View model for the format string picker; the caller supplies the evaluated result of the element
/// being formatted and its current pattern, and reads the selections back after the window closes.
/// </summary>
internal class FormatStringFormViewModel : WindowFormViewModel
{
    /// <summary>
    /// Category display names; they are also the keys used to look categories up when choosing the
    /// initial selection, so renaming one here renames both.
    /// </summary>
    private const string CATEGORY_DATETIME = "Date/Time";
    private const string CATEGORY_NUMBER = "Number/Currency";

    /// <summary>
    /// Backing fields for the two selections; either may stay null when no category or pattern
    /// matches.
    /// </summary>
    private FormatStringCategory _selectedFormatStringCategory;
    private FormatString _selectedFormatString;
    private ICommand _okCommand;
    private ICommand _cancelCommand;
    private ICommand _helpCommand;

    /// <summary>
    /// elementResult may be null, which selects the first category; a result of an unexpected
    /// subtype makes the constructor throw.
    /// </summary>
    public FormatStringFormViewModel(UIServices uiServices, Result elementResult, string currentFormatString)
        : base(uiServices)
    {
        // Must run before the category selection, because GetInitialFormatStringCategoryForResult
        // searches FormatStringCategories.
        FormatStringCategories = GetFormatStringCategories();

        // Assigning through the property runs its change handler during construction.
        SelectedFormatStringCategory = GetInitialFormatStringCategoryForResult(elementResult);
        // The pattern match is case-sensitive and ordinal, so "d" and "D" are different entries; a
        // null or unlisted currentFormatString leaves SelectedFormatString null. Only the selected
        // category is searched, so XPath "d" resolves to the short date entry or the integer entry
        // depending on the initial category.
        if (SelectedFormatStringCategory?.FormatStrings != null)
            SelectedFormatString = SelectedFormatStringCategory.FormatStrings.FirstOrDefault(fs => fs.Pattern.Equals(currentFormatString));
    }

    /// <summary>
    /// Fixed when the object is created; the ScriptingLanguage is not read again for this list.
    /// </summary>
    public ReadOnlyCollection<FormatStringCategory> FormatStringCategories { get; }

    public FormatStringCategory SelectedFormatStringCategory
    {
        get => _selectedFormatStringCategory;
        set
        {
            // The change handler runs only when SetProperty reports a new value, so assigning the
            // same category again does nothing.
            if (SetProperty(ref _selectedFormatStringCategory, value, true))
                OnSelectedFormatStringCategoryChanged();
        }
    }

    public FormatString SelectedFormatString
    {
        get => _selectedFormatString;
        set => SetProperty(ref _selectedFormatString, value, true);
    }

    /// <summary>
    /// Throws ValueOfUnsupportedTypeException for any language other than XPath or Power Fx, which
    /// aborts the constructor.
    /// </summary>
    private ReadOnlyCollection<FormatStringCategory> GetFormatStringCategories()
    {
        ScriptingLanguage scriptingLanguage = UIServices.TemplateController.Template.ScriptingLanguage;

        ReadOnlyCollection<FormatStringCategory> formatStringCategories = scriptingLanguage switch
        {
            ScriptingLanguage.XPath => GetFormatStringCategories_XPath(),
            ScriptingLanguage.PowerFx => GetFormatStringCategories_PowerFx(),
            _ => throw new ValueOfUnsupportedTypeException(UIServices.TemplateController.Template.ScriptingLanguage)
        };

        return formatStringCategories;
    }

    /// <summary>
    /// Both builders add the date/time category first, so "first category" fallbacks elsewhere
    /// select date/time.
    /// </summary>
    private ReadOnlyCollection<FormatStringCategory> GetFormatStringCategories_PowerFx()
    {
        List<FormatStringCategory> allFormatStringCategories = new List<FormatStringCategory>();


        // These names are Power Fx predefined date/time format names passed as the pattern
        // argument to its formatting call, not .NET format strings.
        List<FormatString> dateTimeCategory = new List<FormatString>
        {
            new(FormattedType.DateTime, "LongDate", "Four-digit year, month name, day of the month, and day of the week. The names of the month and day of the week aren't abbreviated.", UIServices),
            new(FormattedType.DateTime, "LongDateTime", "Four-digit year, month name, day of the month, and day of the week, plus hour (12-hour clock), minutes, seconds, and AM/PM designation. The names of the month and day of the week aren't abbreviated.", UIServices),
            new(FormattedType.DateTime, "LongDateTime24", "Four-digit year, month, day of the month, and day of the week, plus hour (24-hour clock), minutes, and seconds. The names of the month and day of the week aren't abbreviated.", UIServices),
            new(FormattedType.DateTime, "LongTime", "Hour (12-hour clock), minutes, seconds, and AM/PM designation.", UIServices),
            new(FormattedType.DateTime, "LongTime24", "Hour (24-hour clock), minutes, seconds.", UIServices),
            new(FormattedType.DateTime, "ShortDate", "Four-digit year with numerical month and day of the month.", UIServices),
            new(FormattedType.DateTime, "ShortDateTime", "Four-digit year with numerical month and day of the month, plus hour (12-hour clock), minutes, and AM/PM designation.", UIServices),
            new(FormattedType.DateTime, "ShortDateTime24", "Four-digit year with numerical month and day of the month, plus hour (24-hour clock) and minutes.", UIServices),
            new(FormattedType.DateTime, "ShortTime", "Hour (12-hour clock), minutes, and AM/PM designation.", UIServices),
            new(FormattedType.DateTime, "ShortTime24", "Hour (24-hour clock) and minutes.", UIServices),
            new(FormattedType.DateTime, "UTC", "The date/time value is converted to UTC based on the current user's time zone and formatted according to the ISO 8601 standard.", UIServices)
        };
        FormatStringCategory dateTimeFormatStringCategory = new FormatStringCategory(CATEGORY_DATETIME, dateTimeCategory.AsReadOnly());
        allFormatStringCategories.Add(dateTimeFormatStringCategory);

        // Power Fx custom number patterns; for the sample 123456.789, "#,##0.00" is expected to
        // show 123,456.79 under a culture that groups with commas.
        List<FormatString> numberFormats = new List<FormatString>
        {
            new(FormattedType.Decimal, "#,##0.00", $"Formats the number with a thousands separator and two decimal places. Pads the integral part of the number with a leading zero, if needed.", UIServices),
            new(FormattedType.Decimal, "#,##0.0", $"Formats the number with a thousands separator and one decimal place. Pads the integral part of the number with a leading zero, if needed.", UIServices),
            new(FormattedType.Decimal, "#,##0", $"Formats the number with a thousands separator and no decimal places. Pads the integral part of the number with a leading zero, if needed.", UIServices),
            new(FormattedType.Decimal, "0.00", $"Formats the number with two decimal places. Pads the integral part of the number with a leading zero, if needed.", UIServices),
            new(FormattedType.Decimal, "0.0", $"Formats the number with one decimal place. Pads the integral part of the number with a leading zero, if needed.", UIServices),
            new(FormattedType.Decimal, "0", $"Formats the number without decimal digits and without a thousands separator.", UIServices)
        };
        FormatStringCategory numberFormatStringCategory = new FormatStringCategory(CATEGORY_NUMBER, numberFormats.AsReadOnly());
        allFormatStringCategories.Add(numberFormatStringCategory);

        return allFormatStringCategories.AsReadOnly();
    }

    /// <summary>
    /// Builds the .NET format string lists used when the template scripts in XPath.
    /// </summary>
    private ReadOnlyCollection<FormatStringFormViewModel.FormatStringCategory> GetFormatStringCategories_XPath()
    {
        List<FormatStringCategory> allFormatStringCategories = new List<FormatStringCategory>();

        // Single-letter .NET standard date/time specifiers, listed ahead of the culture-specific
        // patterns.
        List<FormatString> dateTimeFormats = new List<FormatString>()
        {
            new(FormattedType.DateTime, "d", "Short date pattern.", UIServices),
            new(FormattedType.DateTime, "D", "Long date pattern.", UIServices),
            new(FormattedType.DateTime, "f", "Full date/time pattern (short time).", UIServices),
            new(FormattedType.DateTime, "F", "Full date/time pattern (long time).", UIServices),
            new(FormattedType.DateTime, "g", "General date/time pattern (short time).", UIServices),
            new(FormattedType.DateTime, "G", "General date/time pattern (long time).", UIServices),
            new(FormattedType.DateTime, "m", "Month/day pattern.", UIServices)
        };

        // Adds every pattern of the current culture once, so this list differs between cultures
        // and may repeat a pattern that a standard specifier also yields.
        foreach (string dtPattern in DateTimeFormatInfo.CurrentInfo.GetAllDateTimePatterns().Distinct())
        {
            // Patterns longer than 25 characters are skipped.
            if (dtPattern.Length <= 25)
                dateTimeFormats.Add(new FormatString(FormattedType.DateTime, dtPattern, "Custom Date/Time format.", UIServices));
        }
        FormatStringCategory dateTimeFormatStringCategory = new FormatStringCategory(CATEGORY_DATETIME, dateTimeFormats.AsReadOnly());
        allFormatStringCategories.Add(dateTimeFormatStringCategory);

        // Entries tagged Integer are previewed with an integral sample, because "d" and "x" are
        // valid only for integral types; with 123456, "x" gives 1e240.
        List<FormatString> numberFormats = new List<FormatString>()
        {
            new(FormattedType.Decimal, "n", "Number pattern.\r\nResult: Integral and decimal digits, group separators, and a decimal separator with optional negative sign.\r\nPrecision specifier: Desired number of decimal places.", UIServices),
            new(FormattedType.Decimal, "n0", "Number pattern without decimal digits.\r\nResult: Integral digits, group separators with optional negative sign.", UIServices),
            new(FormattedType.Decimal, "n2", "Number pattern with 2 decimal digits.\r\nResult: Integral and decimal digits, group separators, and a decimal separator with optional negative sign.", UIServices),
            new(FormattedType.Integer, "d", "Integer pattern.\r\nResult: Integer digits with optional negative sign.\r\nSupported by: Integral types only.\r\nPrecision specifier: Minimum number of digits.", UIServices),
            new(FormattedType.Decimal, "f", "Fixed point pattern.\r\nResult: Integral and decimal digits with optional negative sign.\r\nPrecision specifier: Number of decimal digits.", UIServices),
            new(FormattedType.Decimal, "g", "General pattern.\r\nResult: The more compact of either fixed-point or scientific notation.\r\nPrecision specifier: Number of significant digits.", UIServices),
            new(FormattedType.Decimal, "p", "Percent pattern.\r\nResult: Number multiplied by 100 and displayed with a percent symbol.", UIServices),
            new(FormattedType.Integer, "x", "Hexadecimal pattern.\r\nResult: A hexadecimal string.\r\nResult: A hexadecimal string.\r\nSupported by: Integral types only.\r\nPrecision specifier: Number of digits in the result string.", UIServices),
            new(FormattedType.Decimal, "e", "Exponential pattern.\r\nResult: Exponential notation.\r\nPrecision specifier: Number of decimal digits.\r\nDefault precision specifier: 6.", UIServices),
            new(FormattedType.Decimal, "#.00", "Custom format.", UIServices),
            new(FormattedType.Decimal, "#,#", "Custom format.", UIServices),
            new(FormattedType.Decimal, "0.E+0.0", "Custom format.", UIServices),
            new(FormattedType.Decimal, "0.e+0.0", "Custom format.", UIServices)
        };
        FormatStringCategory decimalFormatStringCategory = new FormatStringCategory(CATEGORY_NUMBER, numberFormats.AsReadOnly());
        allFormatStringCategories.Add(decimalFormatStringCategory);

        return allFormatStringCategories.AsReadOnly();
    }

    /// <summary>
    /// Chooses which category is shown first from the runtime type of the element's result.
    /// </summary>
    private FormatStringCategory GetInitialFormatStringCategoryForResult(Result result)
    {
        // A null result falls back to the first category; any Result subtype besides XPathResult
        // and PowerFxResult throws.
        FormatStringCategory initialCategory = result switch
        {
            XPathResult xPathResult => GetInitialFormatStringCategoryForResult_XPath(xPathResult),
            PowerFxResult powerFxResult => GetInitialFormatStringCategoryForResult_PowerFx(powerFxResult),
            null => FormatStringCategories.FirstOrDefault(),
            _ => throw new Exception($"Invalid result type '{result.GetType()}'.")
        };

        return initialCategory;
    }

    /// <summary>
    /// Maps the result's coercion target type to a category, falling back to the first category
    /// when the type is unknown or not listed.
    /// </summary>
    private FormatStringCategory GetInitialFormatStringCategoryForResult_XPath(XPathResult result)
    {
        // A null target type takes the first-category fallback at the end.
        Type resultType = result.TypeCoercionTargetType;
        if (resultType != null)
        {
            // Nullable forms are checked as well as plain types, so DateTime? also maps to
            // Date/Time.
            if (resultType == typeof(DateTime) || resultType == typeof(DateTime?))
                return FormatStringCategories.FirstOrDefault(fsc => fsc.Name.Equals(CATEGORY_DATETIME));
            // Only these seven numeric types and their nullable forms map to Number/Currency; for
            // example int? does, while bool or uint falls through to the first category.
            if (resultType == typeof(byte) || resultType == typeof(byte?) ||
                resultType == typeof(int) || resultType == typeof(int?) ||
                resultType == typeof(short) || resultType == typeof(short?) ||
                resultType == typeof(long) || resultType == typeof(long?) ||
                resultType == typeof(float) || resultType == typeof(float?) ||
                resultType == typeof(double) || resultType == typeof(double?) ||
                resultType == typeof(decimal) || resultType == typeof(decimal?))
                return FormatStringCategories.FirstOrDefault(fsc => fsc.Name.Equals(CATEGORY_NUMBER));
            return FormatStringCategories.FirstOrDefault();
        }

        return FormatStringCategories.FirstOrDefault();
    }

    /// <summary>
    /// Power Fx date, time and date-time results map to Date/Time, decimal and number results to
    /// Number/Currency, and every other type to the first category.
    /// </summary>
    private FormatStringCategory GetInitialFormatStringCategoryForResult_PowerFx(PowerFxResult result)
    {
        FormatStringCategory initialCategory = result.Type switch
        {
            DateTimeType or DateType or TimeType => FormatStringCategories.FirstOrDefault(fsc => fsc.Name.Equals(CATEGORY_DATETIME)),
            DecimalType or NumberType => FormatStringCategories.FirstOrDefault(fsc => fsc.Name.Equals(CATEGORY_NUMBER)),
            _ => FormatStringCategories.FirstOrDefault()
        };

        return initialCategory;
    }

    private void OnSelectedFormatStringCategoryChanged()
    {
    }

    /// <summary>
    /// DialogResult is assigned before WindowAction, so it is already set when the close is
    /// requested.
    /// </summary>
    private void OnOk()
    {
        DialogResult = DialogResult.OK;
        WindowAction = WindowAction.Close;
    }

    private void OnCancel()
    {
        DialogResult = DialogResult.Cancel;
        WindowAction = WindowAction.Close;
    }

    /// <summary>
    /// Reads the language at click time and throws ValueOfUnsupportedTypeException for any language
    /// besides XPath or Power Fx.
    /// </summary>
    private void OnHelp()
    {
        ScriptingLanguage scriptingLanguage = UIServices.TemplateController.Template.ScriptingLanguage;
        string helpDocUrl = scriptingLanguage switch
        {
            ScriptingLanguage.XPath => "https://docs.microsoft.com/en-us/dotnet/standard/base-types/formatting-types",
            ScriptingLanguage.PowerFx => "https://learn.microsoft.com/en-us/power-platform/power-fx/reference/function-text#predefined-datetime-formats",
            _ => throw new ValueOfUnsupportedTypeException(UIServices.TemplateController.Template.ScriptingLanguage)
        };

        Process.Start(helpDocUrl);
    }

    /// <summary>
    /// Each command is created on first read and the same instance is returned afterwards.
    /// </summary>
    public ICommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(OnOk));

    public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(OnCancel));

    public ICommand HelpCommand => _helpCommand ?? (_helpCommand = new RelayCommand(OnHelp));

    /// <summary>
    /// Picks which sample value a pattern is previewed with: 123456 for Integer, 123456.789 for
    /// Decimal, the current time for DateTime.
    /// </summary>
    public enum FormattedType
    {
        Integer,
        Decimal,
        DateTime
    }

    /// <summary>
    /// One selectable pattern with its description and a live preview; it keeps UIServices so the
    /// preview can follow the template's scripting language.
    /// </summary>
    public class FormatString : SelectableItemViewModel
    {
        public FormatString(FormattedType formattedType, string pattern, string description, UIServices uiServices)
        {
            FormattedType = formattedType;
            Pattern = pattern;
            Description = description;
            UIServices = uiServices;
        }

        /// <summary>
        /// Used only to reach the template's language and scripting engine when building the
        /// preview.
        /// </summary>
        private UIServices UIServices { get; }
        public FormattedType FormattedType { get; }
        public string Pattern { get; }
        public string Description { get; }
        public bool HasDescription => !string.IsNullOrEmpty(Description);
        /// <summary>
        /// Recomputed on every read, so date/time previews show the current time at the moment they
        /// are read.
        /// </summary>
        public string Sample => GetFormattedSampleValue();

        /// <summary>
        /// Dispatches on the language at read time and throws ValueOfUnsupportedTypeException for
        /// any language besides XPath or Power Fx.
        /// </summary>
        private string GetFormattedSampleValue()
        {
            string result;

            ScriptingLanguage scriptingLanguage = UIServices.TemplateController.Template.ScriptingLanguage;
            switch (scriptingLanguage)
            {
                case ScriptingLanguage.XPath:
                    result = GetFormattedSampleValue_XPath();
                    break;
                case ScriptingLanguage.PowerFx:
                    result = GetFormattedSampleValue_PowerFx();
                    break;
                default:
                    throw new ValueOfUnsupportedTypeException(UIServices.TemplateController.Template.ScriptingLanguage);
            }

            return result;
        }

        /// <summary>
        /// Formats the sample through the template's Power Fx engine, so the preview follows that
        /// engine's rules rather than .NET's.
        /// </summary>
        private string GetFormattedSampleValue_PowerFx()
        {
            // Requires the template's scripting artifacts to be the Power Fx kind; any other kind
            // makes this cast throw InvalidCastException.
            PowerFxEngine powerFxEngine = ((PowerFxScriptingEngineArtifacts)UIServices.TemplateController.Template.ScriptingEngineArtifacts).PowerFxEngine;

            // Integer and Decimal both use 123456.789 here; the blank branch is reached only by an
            // enum value outside the declared three.
            FormulaValue sampleVal = FormattedType switch
            {
                FormattedType.DateTime => FormulaValue.New(DateTime.Now),
                FormattedType.Integer or FormattedType.Decimal => FormulaValue.New(123456.789),
                _ => FormulaValue.NewBlank(),
            };

            // The boolean returned by TryFormatValue is not checked; the out string is returned as
            // given.
            powerFxEngine.TryFormatValue(sampleVal, Pattern, out string formattedValue);
            return formattedValue;
        }

        /// <summary>
        /// Uses .NET ToString with the current culture, so separators and date layout follow the
        /// user's regional settings.
        /// </summary>
        private string GetFormattedSampleValue_XPath()
        {
            // A pattern invalid for the value's type makes ToString throw FormatException, which
            // is why integral-only specifiers are tagged Integer.
            string sampleValue = FormattedType switch
            {
                FormattedType.Decimal => 123456.789.ToString(Pattern),
                FormattedType.Integer => 123456.ToString(Pattern),
                FormattedType.DateTime => DateTime.Now.ToString(Pattern),
                _ => ""
            };

            return sampleValue;
        }

        /// <summary>
        /// Shows the raw pattern as the item's text.
        /// </summary>
        public override string ToString()
        {
            return Pattern;
        }
    }
    /// <summary>
    /// A named group of patterns shown as one selectable entry; its Name doubles as the lookup key
    /// matched against the category constants.
    /// </summary>
    public class FormatStringCategory : SelectableItemViewModel
    {
        /// <summary>
        /// The pattern list is stored as given, read-only, and is not copied.
        /// </summary>
        public FormatStringCategory(string name, ReadOnlyCollection<FormatString> formatStrings)
        {
            Name = name;
            FormatStrings = formatStrings;
        }

        public string Name { get; }

        public ReadOnlyCollection<FormatString> FormatStrings { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}

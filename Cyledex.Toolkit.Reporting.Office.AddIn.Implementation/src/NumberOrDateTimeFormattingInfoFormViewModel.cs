/*
 * Backs a dialog where the user picks a number or date/time format for a value. The constructor
 * gets the candidate entries from GetFormatFormattingInfos, which depend on the template's
 * scripting language (XPath or PowerFx) and on the requested category, with a no-format entry
 * always first. It then preselects the entry matching the current format, adding one for an
 * unlisted pattern of the right category. The nested FormattingInfoViewModel renders a live sample
 * for each entry through the same scripting language. SelectedFormattingInfo turns the chosen
 * entry back into a new IFormattingInfo, or null for no format.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Only the Number and DateTime categories can be shown; for any other category both list
    /// builders throw, so construction fails.
    /// </summary>
    internal class NumberOrDateTimeFormattingInfoFormViewModel : WindowFormViewModel
    {
        #region Init

        /// <summary>
        /// currentValueFormat may be null, in which case the no-format entry is preselected. An
        /// unsupported scripting language or category throws from the list builders before any
        /// selection is made.
        /// </summary>
        public NumberOrDateTimeFormattingInfoFormViewModel(UIServices uiServices, FormattedValueTypeCategory formattedValueTypeCategory, IFormattingInfo currentValueFormat)
            : base(uiServices)
        {
            var formattingInfos = GetFormatFormattingInfos(formattedValueTypeCategory);

            // At most one of these casts succeeds and the pattern comes from that one, so an
            // HtmlFormattingInfo, any other type or null yields no pattern and ends in the
            // no-format branch.
            var genericFormatString = currentValueFormat as GenericFormatString;
            var numberFormattingInfo = currentValueFormat as NumberFormattingInfo;
            var dateTimeFormattingInfo = currentValueFormat as DateTimeFormattingInfo;

            // A format whose FormatString is null also leaves pattern null and falls to the
            // no-format entry.
            var pattern = genericFormatString?.FormatString ??
                          numberFormattingInfo?.FormatString ??
                          dateTimeFormattingInfo?.FormatString;

            if (pattern != null)
            {
                // string.Equals compares ordinally and case-sensitively, so under XPath "N2" does
                // not match the listed "n2" and becomes a custom entry. An empty pattern matches
                // the no-format entry, whose Pattern is "".
                SelectedFormattingInfoViewModel = formattingInfos.FirstOrDefault(fs => fs.Pattern.Equals(pattern) && fs.FormattedValueTypeCategory == formattedValueTypeCategory);

                if (!(currentValueFormat is GenericFormatString) && !(currentValueFormat is NumberFormattingInfo) && !(currentValueFormat is DateTimeFormattingInfo) && !(currentValueFormat is HtmlFormattingInfo))
                    throw new ValueOfUnsupportedTypeException(currentValueFormat);

                // A GenericFormatString carries no category of its own and is taken to belong to
                // the dialog's category, while the typed infos bring their own. Example: a
                // DateTimeFormattingInfo passed to a Number dialog gets DateTime here.
                FormattedValueTypeCategory currentValueCategory = currentValueFormat is GenericFormatString
                    ? formattedValueTypeCategory
                    : currentValueFormat is NumberFormattingInfo
                        ? FormattedValueTypeCategory.Number
                        : currentValueFormat is DateTimeFormattingInfo
                            ? FormattedValueTypeCategory.DateTime
                            : FormattedValueTypeCategory.String;

                // An unlisted pattern is added only when its category fits the dialog; otherwise
                // nothing is selected and SelectedFormattingInfo returns null until the user picks
                // an entry. Example: a PowerFx Number dialog opened with NumberFormattingInfo
                // "0.000" finds no match, so the list becomes [no format, "0.000", "#,##0.00",
                // ...].
                if (SelectedFormattingInfoViewModel == null && currentValueCategory == formattedValueTypeCategory)
                {
                    SelectedFormattingInfoViewModel = new FormattingInfoViewModel(formattedValueTypeCategory, pattern, null, uiServices);
                    // Index 1 puts the custom entry right after the no-format entry, which
                    // GetFormatFormattingInfos always places at index 0. Its description is null,
                    // so HasDescription is false for it.
                    formattingInfos.Insert(1, SelectedFormattingInfoViewModel);
                }
            }
            else
            {
                SelectedFormattingInfoViewModel = formattingInfos.FirstOrDefault(fs => fs.IsNullFormat);
            }

            // Exposed only after the possible insert above, so a custom entry is part of the list
            // the view shows.
            FormattingInfoViewModels = formattingInfos.ToReadOnlyCollection();
        }

        #endregion // Init

        #region Properties

        public ReadOnlyCollection<FormattingInfoViewModel> FormattingInfoViewModels { get; }

        /// <summary>
        /// May be null when no listed entry matched and the current format's category differs from
        /// the dialog's.
        /// </summary>
        public FormattingInfoViewModel SelectedFormattingInfoViewModel
        {
            get { return _selectedFormattingInfoViewModel; }
            set { SetProperty(ref _selectedFormattingInfoViewModel, value); }
        }

        /// <summary>
        /// Builds a new IFormattingInfo on every read. Returns null both with no selection and for
        /// the no-format entry. The entry's category picks the type, so a GenericFormatString
        /// "0.000" opened in a Number dialog comes back as a NumberFormattingInfo with the same
        /// pattern, since its custom entry took the Number category.
        /// </summary>
        public IFormattingInfo SelectedFormattingInfo
        {
            get
            {
                if (SelectedFormattingInfoViewModel == null || SelectedFormattingInfoViewModel.IsNullFormat)
                    return null;

                return SelectedFormattingInfoViewModel.FormattedValueTypeCategory switch
                {
                    FormattedValueTypeCategory.Unknown => new GenericFormatString(SelectedFormattingInfoViewModel.Pattern),
                    FormattedValueTypeCategory.Number => new NumberFormattingInfo(SelectedFormattingInfoViewModel.Pattern),
                    FormattedValueTypeCategory.DateTime => new DateTimeFormattingInfo(SelectedFormattingInfoViewModel.Pattern),
                    FormattedValueTypeCategory.String => new HtmlFormattingInfo(),
                    _ => throw new ValueOfUnexpectedTypeException<FormattedValueTypeCategory>(SelectedFormattingInfoViewModel.FormattedValueTypeCategory)
                };
            }
        }

        #endregion // Properties

        #region Auxiliary Methods

        /// <summary>
        /// The scripting language is read from the template when the dialog is built; the list does
        /// not change if it differs later. Unsupported languages throw here.
        /// </summary>
        private List<FormattingInfoViewModel> GetFormatFormattingInfos(FormattedValueTypeCategory formattedValueType)
        {
            List<FormattingInfoViewModel> formattingInfos;

            var scriptingLanguage = UIServices.TemplateController.Template.ScriptingLanguage;
            switch (scriptingLanguage)
            {
                case ScriptingLanguage.XPath:
                    {
                        formattingInfos = GetFormattingInfos_XPath(formattedValueType);
                        break;
                    }
                case ScriptingLanguage.PowerFx:
                    {
                        formattingInfos = GetFormattingInfos_PowerFx(formattedValueType);
                        break;
                    }
                default: throw new ValueOfUnsupportedTypeException(UIServices.TemplateController.Template.ScriptingLanguage);
            }

            // The no-format entry at index 0 is what the constructor relies on when it inserts
            // custom patterns at index 1.
            formattingInfos.Insert(0, FormattingInfoViewModel.CreateNullFormat(formattedValueType, UIServices));
            return formattingInfos;
        }

        /// <summary>
        /// PowerFx lists exist only for Number and DateTime; every other category throws.
        /// </summary>
        private List<FormattingInfoViewModel> GetFormattingInfos_PowerFx(FormattedValueTypeCategory formattedValueType)
        {
            switch (formattedValueType)
            {
                case FormattedValueTypeCategory.Number: return GetFormattingInfos_PowerFx_Number();
                case FormattedValueTypeCategory.DateTime: return GetFormattingInfos_PowerFx_DateTime();
                default: throw new InvalidValueException<FormattedValueTypeCategory>(formattedValueType);
            }
        }

        /// <summary>
        /// Named predefined PowerFx formats come first, then a few custom patterns; the names
        /// themselves are the pattern strings handed to the PowerFx engine when samples are
        /// formatted.
        /// </summary>
        private List<FormattingInfoViewModel> GetFormattingInfos_PowerFx_DateTime()
        {
            var dateTimeFormattingInfos = new List<FormattingInfoViewModel>();

            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "LongDate", "Four-digit year, month name, day of the month, and day of the week. The names of the month and day of the week aren't abbreviated.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "LongDateTime", "Four-digit year, month name, day of the month, and day of the week, plus hour (12-hour clock), minutes, seconds, and AM/PM designation. The names of the month and day of the week aren't abbreviated.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "LongDateTime24", "Four-digit year, month, day of the month, and day of the week, plus hour (24-hour clock), minutes, and seconds. The names of the month and day of the week aren't abbreviated.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "LongTime", "Hour (12-hour clock), minutes, seconds, and AM/PM designation.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "LongTime24", "Hour (24-hour clock), minutes, seconds.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "ShortDate", "Four-digit year with numerical month and day of the month.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "ShortDateTime", "Four-digit year with numerical month and day of the month, plus hour (12-hour clock), minutes, and AM/PM designation.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "ShortDateTime24", "Four-digit year with numerical month and day of the month, plus hour (24-hour clock) and minutes.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "ShortTime", "Hour (12-hour clock), minutes, and AM/PM designation.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "ShortTime24", "Hour (24-hour clock) and minutes.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "UTC", "The date/time value is converted to UTC based on the current user's time zone and formatted according to the ISO 8601 standard.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "dd.mm.yyyy", "Custom date formatting.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "dd/mm/yyyy", "Custom date formatting.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "d/mmm/yy", "Custom date formatting.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "d mmm yyyy, hh:mm", "Custom date formatting.", this.UIServices));
            dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "d-mmm-yy hh:mm AM/PM", "Custom date formatting.", this.UIServices));

            return dateTimeFormattingInfos;
        }

        /// <summary>
        /// Custom spreadsheet-style patterns, where a section after ';' applies to negative values,
        /// so "#,##0.00;(#,##0.00)" shows -5 as (5.00).
        /// </summary>
        private List<FormattingInfoViewModel> GetFormattingInfos_PowerFx_Number()
        {
            var numberFormattingInfos = new List<FormattingInfoViewModel>();

            numberFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "#,##0.00", "Formats the number with a thousands separator and two decimal places. Pads the integral part of the number with a leading zero, if needed.", this.UIServices));
            numberFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "#,##0.0", "Formats the number with a thousands separator and one decimal place. Pads the integral part of the number with a leading zero, if needed.", this.UIServices));
            numberFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "#,##0", "Formats the number with a thousands separator and no decimal places. Pads the integral part of the number with a leading zero, if needed.", this.UIServices));
            numberFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "#,##0.00;(#,##0.00)", "Formats the number with a thousands separator and two decimal places. Pads the integral part of the number with a leading zero, if needed. Shows negative numbers in parentheses.", this.UIServices));
            numberFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "0.00", "Formats the number with a thousands separator and two decimal places. Pads the integral part of the number with a leading zero, if needed.", this.UIServices));
            numberFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "0.0", "Formats the number with one decimal place. Pads the integral part of the number with a leading zero, if needed.", this.UIServices));
            numberFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "0", "Formats the number without decimal digits and without a thousands separator.", this.UIServices));

            return numberFormattingInfos;
        }

        /// <summary>
        /// XPath lists exist only for Number and DateTime; every other category throws.
        /// </summary>
        private List<FormattingInfoViewModel> GetFormattingInfos_XPath(FormattedValueTypeCategory formattedValueType)
        {
            switch (formattedValueType)
            {
                case FormattedValueTypeCategory.Number: return GetFormattingInfos_XPath_Number();
                case FormattedValueTypeCategory.DateTime: return GetFormattingInfos_XPath_DateTime();
                default: throw new InvalidValueException<FormattedValueTypeCategory>(formattedValueType);
            }
        }

        /// <summary>
        /// Starts with single-letter .NET standard date/time specifiers, then appends the patterns
        /// of the current culture, so the length and content of the list differ between cultures.
        /// </summary>
        private List<FormattingInfoViewModel> GetFormattingInfos_XPath_DateTime()
        {
            var dateTimeFormattingInfos = new List<FormattingInfoViewModel>
            {
                new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "d", "Short date pattern.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "D", "Long date pattern.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "f", "Full date/time pattern (short time).", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "F", "Full date/time pattern (long time).", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "g", "General date/time pattern (short time).", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "G", "General date/time pattern (long time).", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, "m", "Month/day pattern.", this.UIServices),
            };

            // Distinct drops repeats within the culture's patterns, and patterns longer than 25
            // characters are skipped. The culture is read on each construction, so a change shows
            // up the next time the dialog opens.
            var dateTimeFormats = DateTimeFormatInfo.CurrentInfo.GetAllDateTimePatterns().Distinct();
            foreach (var dateTimeFormat in dateTimeFormats)
            {
                if (dateTimeFormat.Length <= 25)
                    dateTimeFormattingInfos.Add(new FormattingInfoViewModel(FormattedValueTypeCategory.DateTime, dateTimeFormat, "Custom Date/Time format.", this.UIServices));
            }
            return dateTimeFormattingInfos;
        }

        /// <summary>
        /// .NET standard numeric specifiers come first, with multi-line descriptions separated by
        /// CRLF, followed by a few custom patterns.
        /// </summary>
        private List<FormattingInfoViewModel> GetFormattingInfos_XPath_Number()
        {
            var numberFormattingInfos = new List<FormattingInfoViewModel>
            {
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "n", "Number pattern.\r\nResult: Integral and decimal digits, group separators, and a decimal separator with optional negative sign.\r\nPrecision specifier: Desired number of decimal places.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "n0", "Number pattern without decimal digits.\r\nResult: Integral digits, group separators with optional negative sign.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "n2", "Number pattern with 2 decimal digits.\r\nResult: Integral and decimal digits, group separators, and a decimal separator with optional negative sign.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "#,##0.00;(#,##0.00)", "Formats a number in the accounting style: Number pattern with 2 decimal digits.\r\nResult: Integral and decimal digits, group separators, and a decimal separator. Shows negative numbers in parentheses.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "d", "Integer pattern.\r\nResult: Integer digits with optional negative sign.\r\nSupported by: Integral types only.\r\nPrecision specifier: Minimum number of digits.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "f", "Fixed point pattern.\r\nResult: Integral and decimal digits with optional negative sign.\r\nPrecision specifier: Number of decimal digits.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "g", "General pattern.\r\nResult: The more compact of either fixed-point or scientific notation.\r\nPrecision specifier: Number of significant digits.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "p", "Percent pattern.\r\nResult: Number multiplied by 100 and displayed with a percent symbol.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "x", "Hexadecimal pattern.\r\nResult: A hexadecimal string.\r\nResult: A hexadecimal string.\r\nSupported by: Integral types only.\r\nPrecision specifier: Number of digits in the result string.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "e", "Exponential pattern.\r\nResult: Exponential notation.\r\nPrecision specifier: Number of decimal digits.\r\nDefault precision specifier: 6.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "#.00", "Custom format.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "#,#", "Custom format.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "0.E+0.0", "Custom format.", this.UIServices),
                new FormattingInfoViewModel(FormattedValueTypeCategory.Number, "0.e+0.0", "Custom format.", this.UIServices),
            };

            return numberFormattingInfos;
        }

        #endregion // Auxiliary Methods

        #region Commands

        /// <summary>
        /// The selection is not converted here; SelectedFormattingInfo builds the result when it is
        /// read.
        /// </summary>
        private void OnOk()
        {
            DialogResult = DialogResult.OK;
            WindowAction = WindowAction.Close;
        }

        /// <summary>
        /// Only the dialog result differs from OnOk; the selection is left as it is.
        /// </summary>
        private void OnCancel()
        {
            DialogResult = DialogResult.Cancel;
            WindowAction = WindowAction.Close;
        }

        /// <summary>
        /// The reference page is chosen by the template's current scripting language and opened
        /// through Process.Start; an unsupported language throws before anything is started.
        /// </summary>
        private void OnHelp()
        {
            var scriptingLanguage = UIServices.TemplateController.Template.ScriptingLanguage;

            var url = scriptingLanguage switch
            {
                ScriptingLanguage.XPath => "https://docs.microsoft.com/en-us/dotnet/standard/base-types/formatting-types",
                ScriptingLanguage.PowerFx => "https://learn.microsoft.com/en-us/power-platform/power-fx/reference/function-text#predefined-datetime-formats",
                _ => throw new ValueOfUnsupportedTypeException(UIServices.TemplateController.Template.ScriptingLanguage),
            };

            Process.Start(url);
        }

        /// <summary>
        /// Each command is created on first access and cached in its field, so every read returns
        /// the same instance.
        /// </summary>
        public ICommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(OnOk));
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(OnCancel));
        public ICommand HelpCommand => _helpCommand ?? (_helpCommand = new RelayCommand(OnHelp));

        #endregion // Commands

        #region Data

        private FormattingInfoViewModel _selectedFormattingInfoViewModel;
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private ICommand _helpCommand;

        #endregion // Data

        #region Nested classes

        /// <summary>
        /// One row of the list: a pattern with its category and description, able to render a
        /// sample. A no-format row comes only from CreateNullFormat, because the public constructor
        /// always passes false.
        /// </summary>
        public class FormattingInfoViewModel : SelectableItemViewModel
        {
            public FormattingInfoViewModel(FormattedValueTypeCategory formattedValueTypeCategory, string pattern, string description, UIServices uiServices)
                : this(false, formattedValueTypeCategory, pattern, description, uiServices)
            {
            }

            private FormattingInfoViewModel(bool isNullFormat, FormattedValueTypeCategory formattedValueTypeCategory, string pattern, string description, UIServices uiServices)
            {
                IsNullFormat = isNullFormat;
                FormattedValueTypeCategory = formattedValueTypeCategory;
                Pattern = pattern;
                Description = description;
                UIServices = uiServices;
            }

            /// <summary>
            /// The pattern is the empty string, which is why the constructor's pattern search maps
            /// an empty FormatString to this entry.
            /// </summary>
            public static FormattingInfoViewModel CreateNullFormat(FormattedValueTypeCategory formattedValueTypeCategory, UIServices uiServices)
            {
                return new FormattingInfoViewModel(true, formattedValueTypeCategory, "", "The value will be formatted using the default format.", uiServices);
            }

            private UIServices UIServices { get; }
            public FormattedValueTypeCategory FormattedValueTypeCategory { get; }
            public bool IsNullFormat { get; }
            public string Pattern { get; }

            /// <summary>
            /// The no-format entry shows a placeholder instead of its empty pattern.
            /// </summary>
            public string DisplayName => IsNullFormat ? "-- No Format --" : Pattern;

            public string Description { get; }
            public bool HasDescription => !string.IsNullOrEmpty(Description);

            /// <summary>
            /// Recomputed on every read rather than stored; for DateTime entries it reflects the
            /// clock at the moment of reading.
            /// </summary>
            public string Sample => GetFormattedSampleValue();

            /// <summary>
            /// The scripting language is read from the template on each call and chooses which
            /// formatter renders the sample.
            /// </summary>
            private string GetFormattedSampleValue()
            {
                var result = UIServices.TemplateController.Template.ScriptingLanguage switch
                {
                    ScriptingLanguage.XPath => GetFormattedSampleValue_XPath(),
                    ScriptingLanguage.PowerFx => GetFormattedSampleValue_PowerFx(),
                    _ => throw new ValueOfUnsupportedTypeException(UIServices.TemplateController.Template.ScriptingLanguage),
                };
                return result;
            }

            private string GetFormattedSampleValue_PowerFx()
            {
                // The cast expects the template's engine artifacts to be the PowerFx ones,
                // matching the language that routed here; other artifacts raise
                // InvalidCastException.
                var powerFxEngine = ((PowerFxScriptingEngineArtifacts)UIServices.TemplateController.Template.ScriptingEngineArtifacts).PowerFxEngine;

                // Number entries format 123456.789, DateTime entries the current time, and any
                // other category a blank value.
                FormulaValue formulaValue = FormattedValueTypeCategory switch
                {
                    FormattedValueTypeCategory.Number => FormulaValue.New(123456.789),
                    FormattedValueTypeCategory.DateTime => FormulaValue.New(DateTime.Now),
                    _ => FormulaValue.NewBlank(null),
                };

                // The result is whatever the engine put in the out argument; the no-format entry
                // passes "" as its pattern.
                powerFxEngine.TryFormatValue(formulaValue, Pattern, out var formattedSampleValue);

                return formattedSampleValue;
            }

            private string GetFormattedSampleValue_XPath()
            {
                string formattedSampleValue;

                try
                {
                    // The .NET "D" specifier is valid only for integral types, so patterns
                    // starting with d or D format the integer 123456 instead of the double.
                    // Example: "d" gives 123456, while "n2" formats 123456.789 as 123,456.79 under
                    // an en-US culture.
                    var sampleValue = FormattedValueTypeCategory switch
                    {
                        FormattedValueTypeCategory.Number =>
                            Pattern.StartsWith("d", StringComparison.OrdinalIgnoreCase)
                                ? 123456.ToString(Pattern)
                                : 123456.789.ToString(Pattern),

                        FormattedValueTypeCategory.DateTime => DateTime.Now.ToString(Pattern),

                        _ => ""
                    };

                    formattedSampleValue = sampleValue;
                }
                catch (FormatException)
                {
                    // A pattern the value's ToString rejects shows #ERROR in place of the sample
                    // instead of letting the FormatException propagate.
                    formattedSampleValue = "#ERROR";
                }

                return formattedSampleValue;
            }

            /// <summary>
            /// String conversion yields DisplayName, so the no-format entry appears as its
            /// placeholder.
            /// </summary>
            public override string ToString()
            {
                return DisplayName;
            }
        }

        #endregion // Nested classes
    }
}

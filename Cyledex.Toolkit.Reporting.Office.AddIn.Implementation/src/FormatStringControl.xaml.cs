/*
 * Keeps a text box and the FormattingInfo of a placeholder element in step in both directions.
 * Typed text is parsed into a formatting object whose kind depends on the value type of the
 * element's DisplayResult, and changes to FormattingInfo are written back as display text.
 * SelectFormatStringCommand opens a format dialog chosen by that same value type. The shared
 * _isFormatSelectedViaFormatForm flag mutes parsing whenever the control itself writes Text, so a
 * programmatic refresh is not read back as user input.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Model.XPath;

using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    public class FormatStringControl : TextBox
    {
        #region Fields

        //- Used to prevent recursive calls between setter of Element.FormattingInfo and OnFormatSetAsString handler
        private bool _isFormatSelectedViaFormatForm = false;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Registered without metadata; changes are picked up in OnPropertyChanged, which moves the
        /// PropertyChanged subscription from the old element to the new one.
        /// </summary>
        internal static readonly DependencyProperty ElementProperty = DependencyProperty.Register("Element", typeof(ITextPlaceholderElement), typeof(FormatStringControl));

        #endregion

        #region Constructor

        static FormatStringControl()
        {
            // Points the default style key at this type, so a theme style keyed by
            // FormatStringControl is applied instead of the plain TextBox style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FormatStringControl), new FrameworkPropertyMetadata(typeof(FormatStringControl)));
        }

        #endregion

        #region Properties

        internal ITextPlaceholderElement Element
        {
            get { return (ITextPlaceholderElement)GetValue(ElementProperty); }
            set { SetValue(ElementProperty, value); }
        }

        #endregion

        #region Methods

        private void OnSelectFormatString()
        {
            // Throws when no UIServices is attached to this control, before the flag is raised or
            // any dialog opens.
            UIServices uiServices = AddInSettings.GetUIServices(this) ?? throw new Exception($"{nameof(FormatStringControl)} has no value set for { nameof(UIServices) }.");
            // While the flag is set, OnFormatSetAsString ignores Text changes, so text written by
            // this method is not parsed back into FormattingInfo.
            _isFormatSelectedViaFormatForm = true;
            // The value type of the current result picks the dialog: Number and DateTime share one
            // dialog, String has its own, and Unknown gets the generic pattern dialog.
            var displayResultValueTypeCategory = GetFormattedValueTypeCategory(Element.DisplayResult);
            if (displayResultValueTypeCategory == FormattedValueTypeCategory.Number || displayResultValueTypeCategory == FormattedValueTypeCategory.DateTime)
            {
                string valueTypeString = displayResultValueTypeCategory switch
                {
                    FormattedValueTypeCategory.Number => "Number",
                    FormattedValueTypeCategory.DateTime => "Date/Time",
                    _ => ""
                };

                var vm = new NumberOrDateTimeFormattingInfoFormViewModel(uiServices, displayResultValueTypeCategory, Element.FormattingInfo);
                var ret = WindowHelpers.ShowDialog(vm, $"{ valueTypeString } Format", 650, 300);
                // FormattingInfo is assigned only on OK; a cancelled dialog leaves the element
                // unchanged.
                if (ret == DialogResult.OK)
                    Element.FormattingInfo = vm.SelectedFormattingInfo;
            }
            else if (displayResultValueTypeCategory == FormattedValueTypeCategory.String)
            {
                var vm = new StringFormattingInfoFormViewModel(uiServices, Element.FormattingInfo);
                var ret = WindowHelpers.ShowDialog(vm, "String Format", 400, 200);
                if (ret == DialogResult.OK)
                    Element.FormattingInfo = vm.SelectedFormat;
            }
            else
            {
                // The generic dialog is seeded with the text currently shown rather than with the
                // FormattingInfo object.
                var vm = new FormatStringFormViewModel(uiServices, Element.DisplayResult, Text);
                var ret = WindowHelpers.ShowDialog(vm, "Format", 650, 300);
                if (ret == DialogResult.OK)
                {
                    // A chosen pattern is wrapped in GenericFormatString; if no pattern was
                    // chosen, the format is cleared to null.
                    var fs = vm.SelectedFormatString?.Pattern;
                    if (fs != null)
                        Element.FormattingInfo = new GenericFormatString(fs);
                    else
                        Element.FormattingInfo = null;
                }
            }

            // Refreshes the text before lowering the flag, so the text is rewritten while parsing
            // is still muted.
            UpdateDisplayText();
            _isFormatSelectedViaFormatForm = false;
        }

        /// <summary>
        /// Dispatches on the runtime type of the result; a null result fails both type tests and
        /// yields Unknown.
        /// </summary>
        private FormattedValueTypeCategory GetFormattedValueTypeCategory(Result result)
        {
            if (result is PowerFxResult pfxr)
                return GetFormattedValueTypeCategory_PowerFx(pfxr);
            else if (result is XPathResult xpr)
                return GetFormattedValueTypeCategory_XPath(xpr);
            else
                return FormattedValueTypeCategory.Unknown;
        }

        /// <summary>
        /// Time, Date and DateTime all share the DateTime category, and Decimal and Number share
        /// Number; any other formula type gives Unknown.
        /// </summary>
        private FormattedValueTypeCategory GetFormattedValueTypeCategory_PowerFx(PowerFxResult result)
        {
            return result.Type switch
            {
                StringType _ => FormattedValueTypeCategory.String,

                TimeType or DateType or DateTimeType => FormattedValueTypeCategory.DateTime,

                // NumberType or DecimalType
                DecimalType _ or NumberType _ => FormattedValueTypeCategory.Number,

                // Any other type
                _ => FormattedValueTypeCategory.Unknown
            };
        }

        private FormattedValueTypeCategory GetFormattedValueTypeCategory_XPath(XPathResult result)
        {
            // Nullable and non-nullable forms count the same, so int and int? both give Number;
            // types not listed, such as bool or uint, give Unknown, as does a null target.
            var tct = result.TypeCoercionTargetType;
            if (tct != null)
            {
                if (tct == typeof(string))
                {
                    return FormattedValueTypeCategory.String;
                }
                else if (tct == typeof(DateTime) || tct == typeof(DateTime?))
                {
                    return FormattedValueTypeCategory.DateTime;
                }
                else if (tct == typeof(byte) || tct == typeof(byte?)
                         || tct == typeof(int) || tct == typeof(int?)
                         || tct == typeof(short) || tct == typeof(short?)
                         || tct == typeof(long) || tct == typeof(long?)
                         || tct == typeof(float) || tct == typeof(float?)
                         || tct == typeof(double) || tct == typeof(double?)
                         || tct == typeof(decimal) || tct == typeof(decimal?)
                        )
                {
                    return FormattedValueTypeCategory.Number;
                }
                else
                {
                    return FormattedValueTypeCategory.Unknown;
                }
            }
            else
            {
                return FormattedValueTypeCategory.Unknown;
            }
        }

        /// <summary>
        /// Writing Text raises OnPropertyChanged, which would parse the text back, so callers raise
        /// the flag around this call. HtmlFormattingInfo is shown as "Html", which parses back to
        /// HtmlFormattingInfo for a String result.
        /// </summary>
        private void UpdateDisplayText()
        {
            if (Element == null)
                return;

            Text = Element.FormattingInfo switch
            {
                GenericFormatString fs => $"{ fs.FormatString }",

                NumberFormattingInfo fs => $"{ fs.FormatString }",

                DateTimeFormattingInfo fs => $"{ fs.FormatString }",

                HtmlFormattingInfo fs => $"Html",

                // Returns "" for both cases!
                _ => ""
            };
        }

        #endregion

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Dispatches on the property name; base.OnPropertyChanged still runs afterwards for
            // every property.
            switch(e.Property.Name)
            {
                case nameof(Text):
                    OnFormatSetAsString(Text);
                    break;
                case nameof(Element):
                    OnElementChanged((ITextPlaceholderElement)e.OldValue, (ITextPlaceholderElement)e.NewValue);
                    break;
            }

            base.OnPropertyChanged(e);
        }


        private void OnElementChanged(ITextPlaceholderElement oldElement, ITextPlaceholderElement newElement)
        {
            // Unsubscribes from the previous element so its later format changes no longer rewrite
            // this control's text.
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;

            if (newElement != null)
            {
                newElement.PropertyChanged += OnElementPropertyChanged;
                // The flag stops the displayed text of the new element from being parsed and
                // written back into that element's FormattingInfo.
                _isFormatSelectedViaFormatForm = true;
                UpdateDisplayText();  

                _isFormatSelectedViaFormatForm = false;
            }
        }

        private void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only FormattingInfo changes refresh the text; other element properties are ignored.
            if (e.PropertyName == nameof(Element.FormattingInfo))
            {
                _isFormatSelectedViaFormatForm = true;
                UpdateDisplayText();
                _isFormatSelectedViaFormatForm = false;
            }
        }

        private void OnFormatSetAsString(string formatString)
        {
            // Returns early during refreshes made by the control itself, and when there is no
            // element to write to.
            if (_isFormatSelectedViaFormatForm || Element == null)
                return;

            // Blank or whitespace-only text clears the format to null.
            if (String.IsNullOrWhiteSpace(Text))
            {
                Element.FormattingInfo = null;
            }
            else
            {
                var displayResultValueTypeCategory = GetFormattedValueTypeCategory(Element.DisplayResult);
                // Text is trimmed before use, so " 0.00 " becomes "0.00". For a String result only
                // "html" in any letter case gives HtmlFormattingInfo; any other text sets null. A
                // category outside the four handled throws.
                Element.FormattingInfo = displayResultValueTypeCategory switch
                {
                    FormattedValueTypeCategory.Number => new NumberFormattingInfo(Text.Trim()),
                    FormattedValueTypeCategory.DateTime => new DateTimeFormattingInfo(Text.Trim()),
                    FormattedValueTypeCategory.String => Text.Trim().ToUpper() == "HTML" ? new HtmlFormattingInfo() : null,
                    FormattedValueTypeCategory.Unknown => new GenericFormatString(Text.Trim()),
                    _ => throw new ValueOfUnexpectedTypeException<FormattedValueTypeCategory>(displayResultValueTypeCategory)
                };
            }
        }
        public ICommand SelectFormatStringCommand
        {
            get
            {
                // Created on first access and reused afterwards, so bindings always get the same
                // command instance.
                _selectFormatStringCommand ??= new RelayCommand(OnSelectFormatString);
                return _selectFormatStringCommand;
            }
        }

        private ICommand _selectFormatStringCommand;
    }
}

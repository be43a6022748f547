/*
 * Represents a label element whose value points to a label by its code. The code is either typed
 * in by hand or looked up through the owning document's data source package manager. The value is
 * written to and read from a "Value" child XML element. When Value changes outside deserialization
 * and a content control is attached, the control shows either the resolved label text or a status
 * key. A validation rule walks the same lookup chain against the document's design culture: a
 * missing selection is a warning, and a code or translation that cannot be found is an error.
 */
using System;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.ViewModel;
using Cyledex.Word.AddIn.Resources;
using Cyledex.Word.AddIn.View.ElementViews;
using Cyledex.Xml;

namespace Cyledex.Word.AddIn.Model
{
    internal class LabelElement : ElementBase<LabelElement>
    {
        public override ElementType Type
        {
            get { return ElementType.Label; }
        }

        private LabelValue _value;

        public LabelValue Value
        {
            get { return _value; }
            set
            {
                // The test is by reference, so assigning a different LabelValue with equal
                // contents still raises the change notification, while assigning the same instance
                // does not.
                if (ReferenceEquals(_value, value))
                    return;
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        protected override void OnSerialize(XElement xElement)
        {
            base.OnSerialize(xElement);

            if (_value != null)
            {
                XElement labelElement = xElement.AddElement("Value");

                labelElement.AddAttribute("LabelName", _value.LabelName);
                labelElement.AddAttribute("LabelCode", _value.Code);
                // The flag is written only when true, and OnDeserialize treats a missing attribute
                // as false, so the round trip is preserved.
                if (_value.IsCodeManuallyEntered)
                    labelElement.AddAttribute("IsCodeManuallyEntered", _value.IsCodeManuallyEntered);

                // Data section and XPath are written only together and only for a section other
                // than None, so a value without a section reads back as None with no XPath.
                if (_value.DataSectionType != AxDataSectionType.None)
                {
                    labelElement.AddAttribute("DataSection", (int)_value.DataSectionType);
                    labelElement.AddAttribute("DataXPath", _value.DataXPath);
                }
            }
        }

        protected override void OnDeserialize(XElement xElement)
        {
            base.OnDeserialize(xElement);

            // If the Value child is missing, Value is left as it was rather than replaced by a new
            // LabelValue.
            XElement labelElement = xElement.XPathSelectElement("Value");
            if (labelElement != null)
            {
                string labelName = labelElement.GetAttributeString("LabelName");
                string labelCode = labelElement.GetAttributeString("LabelCode");
                bool isCodeManuallyEntered = labelElement.GetAttributeBoolean("IsCodeManuallyEntered") ?? false;
                AxDataSectionType? axDataSectionTypeType = labelElement.GetAttributeEnum<AxDataSectionType>("DataSection");
                string dataXPath = labelElement.GetAttributeString("DataXPath");

                // This goes through the property setter, so the change notification fires, and
                // OnPropertyHasChanged skips the control text update while IsDeserializing is set.
                Value = new LabelValue(labelName, axDataSectionTypeType ?? AxDataSectionType.None, dataXPath, labelCode, isCodeManuallyEntered);
            }
        }

        protected override void OnCopyFrom(LabelElement sourceElement)
        {
            base.OnCopyFrom(sourceElement);

            // The field is assigned directly, so both elements share the same LabelValue instance
            // and no change notification is raised here.
            _value = sourceElement._value;
        }

        protected override void OnPropertyHasChanged(string propertyName)
        {
            // The control text is refreshed only for Value changes made outside deserialization
            // and with a content control attached; in every other case control passes straight to
            // the base handler.
            if (!IsDeserializing && ElementControl != null && propertyName == "Value")
            {
                if (Value != null)
                {
                    // Resolution runs in this order: null value, then empty code, then a manually
                    // entered code shown as is, then the label lookup and the text lookup. Each
                    // failure shows null text with its own status key; for example, a code the
                    // package manager does not know gives LABEL_CODE_IS_INVALID.
                    if (!string.IsNullOrEmpty(_value.Code))
                    {
                        if (_value.IsCodeManuallyEntered)
                        {
                            SetElementControlText(_value.Code, "Empty");
                        }
                        else
                        {
                            AxLabel axLabel;
                            if (OwnerAddInDocument.AxDataSourcePackageManager.TryGetLabel(_value.Code, out axLabel))
                            {
                                AxLabelText axLabelText;
                                // This overload takes no culture, whereas the validation rule asks
                                // for the text in the document's design culture.
                                if (OwnerAddInDocument.AxDataSourcePackageManager.TryGetLabelText(axLabel, out axLabelText))
                                    SetElementControlText(axLabelText.Value, "Empty");
                                else
                                    SetElementControlText(null, "TRANSLATION_MISSING");
                            }
                            else
                            {
                                SetElementControlText(null, "LABEL_CODE_IS_INVALID");
                            }
                        }
                    }
                    else
                    {
                        SetElementControlText(null, "LABEL_CODE_NOT_SET");
                    }
                }
                else
                {
                    SetElementControlText(null, "LABEL_NOT_SELECTED");
                }
            }

            base.OnPropertyHasChanged(propertyName);
        }

        public override SchemaObject GetProvidingDataContext()
        {
            return SchemaObject.Null;
        }

        protected override void SetValidationRules()
        {
            base.SetValidationRules();
            AddValidationRule("Value", ValidationRule_Value);
        }

        private static bool ValidationRule_Value(LabelElement target, ValidationContext context)
        {
            if (target.Value == null)
            {
                context.Message = "Label not selected.";
                context.Severity = Severity.Warning;
                return false;
            }

            // Manually entered codes are never checked against the package manager, so any such
            // value passes this rule.
            if (!target.Value.IsCodeManuallyEntered)
            {
                AxLabel axLabel;
                if (!target.OwnerAddInDocument.AxDataSourcePackageManager.TryGetLabel(target.Value.Code, out axLabel))
                {
                    context.Message = string.Format("Label with code '{0}' does not exist.", target.Value.Code);
                    context.Severity = Severity.Error;
                    return false;
                }
                AxLabelText axLabelText;
                // The translation is checked only when a design culture is set; without one, an
                // existing label code is enough to pass.
                if (target.OwnerAddInDocument.DesignCulture != null && !target.OwnerAddInDocument.AxDataSourcePackageManager.TryGetLabelText(axLabel, target.OwnerAddInDocument.DesignCulture, out axLabelText))
                {
                    context.Message = string.Format("Label '{0}' is missing translation for culture '{1}'.",
                        target.Value.Code,
                        target.OwnerAddInDocument.DesignCulture.Name);
                    context.Severity = Severity.Error;
                    return false;
                }
            }
            return true;
        }
    }
}

using System;
using System.Collections.Generic;
using Cyledex.AX.Framework.Collections;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Cyledex.AX.ResourceFiles.Localization;
using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    /// <summary>
    /// The DocSharePointFieldValue class represents a SharePoint Field value class extended with additional convenience methods.
    /// </summary>
    /// <remarks>
    /// This class is part of the framework-provided SharePoint API, which allows clients to
    /// work with SharePoint objects such as lists, libraries, list items, fields, files and folders.
    /// Use it to work with files in SharePoint only if you are familiar with the SharePoint object model.
    /// </remarks>
    public class DocSharePointFieldValue : DocSharePointField
    {
        /// <summary>
        /// FieldHelp must run after Value is set, because it fills the typed ValueAs properties
        /// from that raw value.
        /// </summary>
        internal DocSharePointFieldValue(Guid id, Field field, object fieldValue, ClientContext clientContext)
            : base(id, field, clientContext)
        {
            Value = fieldValue;
            FieldHelp();
        }

        /// <summary>
        /// Gets or sets the field value. 
        /// </summary>
        /// <value>The field value.</value>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the value of the field as <see cref="System.DateTime" />. The field must be of type <see cref="DocSharePointFieldType.DateTime" />.
        /// </summary>
        /// <value>The field value formatted as <see cref="System.DateTime" />.</value>
        public DateTime? ValueAsDateTime { get; set; }

        /// <summary>
        /// Gets or sets the value of the field as <see cref="int" />.The field must be of type <see cref="DocSharePointFieldType.Integer" />.
        /// </summary>
        /// <value>The field value formatted as <see cref="int" />.</value>
        public int? ValueAsInteger { get; set; }

        /// <summary>
        /// Gets or sets the value of the field as <see cref="double" />. The field must be of type <see cref="DocSharePointFieldType.Number" /> or <see cref="DocSharePointFieldType.Currency" />.
        /// </summary>
        /// <value>The field value formatted as <see cref="double" />.</value>
        public double? ValueAsNumber { get; set; }

        /// <summary>
        /// Gets or sets the value of the field as <see cref="bool" />. The field must be of type <see cref="DocSharePointFieldType.Boolean" />.
        /// </summary>
        /// <value>The field value formatted as <see cref="bool" />.</value>
        public bool? ValueAsBoolean { get; set; }

        /// <summary>
        /// Gets or sets the value of the field as <see cref="string" />. The field need not be of a certain type.
        /// </summary>
        /// <value>The field value formatted as <see cref="string" />.</value>
        public string ValueAsString { get; set; }

        /// <summary>
        /// Gets or sets the value of the field as a list of <see cref="string" />. The field must be of type <see cref="DocSharePointFieldType.MultiChoice" />.
        /// </summary>
        /// <value>The field value formatted as a list of <see cref="string" />.</value>
        public DocList<string> ValueAsMultipleStringList { get; set; }

        /// <summary>
        /// Gets or sets the value of the field as a list of <see cref="DocSharePointFieldUserValue" />. The field must be of type <see cref="DocSharePointFieldType.User" />.
        /// </summary>
        /// <value>The field value formatted as a list of <see cref="DocSharePointFieldUserValue" />.</value>
        public DocList<DocSharePointFieldUserValue> ValueAsUserOrGroupList { get; set; }

        /// <summary>
        /// Gets or sets the value of the field as <see cref="DocSharePointFieldUrlValue" />. The field must be of type <see cref="DocSharePointFieldType.URL" />.
        /// </summary>
        /// <value>The field value formatted as <see cref="DocSharePointFieldUrlValue" />.</value>
        public DocSharePointFieldUrlValue ValueAsUrl { get; set; }

        /// <summary>
        /// Exactly one typed property is filled, chosen by the runtime type of Value. Later changes
        /// to Value do not refresh the typed properties unless this is called again.
        /// </summary>
        internal void FieldHelp()
        {
            // A null value leaves every typed property unset.
            if (Value == null)
                return;

            // A single user is wrapped in a one-element list, so callers can treat single and
            // multi user columns the same way.
            var fieldValueUser = Value as FieldUserValue;
            if (fieldValueUser != null)
            {
                ValueAsUserOrGroupList = new DocList<DocSharePointFieldUserValue> { new DocSharePointFieldUserValue(fieldValueUser) };
                return;
            }

            var fieldValueUserArray = Value as FieldUserValue[];
            if (fieldValueUserArray != null)
            {
                ValueAsUserOrGroupList = new DocList<DocSharePointFieldUserValue>();
                foreach (FieldUserValue fieldUserValue in fieldValueUserArray)
                {
                    ValueAsUserOrGroupList.Add(new DocSharePointFieldUserValue(fieldUserValue));
                }
                return;
            }

            // Lookup arrays fill no typed property, so only the raw Value is left for them.
            if (Value is FieldLookupValue[])
                return;

            var fieldUrlValue = Value as FieldUrlValue;
            if (fieldUrlValue != null)
            {
                ValueAsUrl = new DocSharePointFieldUrlValue(fieldUrlValue);
                return;
            }

            // Any string value lands here whatever the column type, which is why ValueAsString can
            // be used with any field.
            if (Value is string fieldValueString)
            {
                ValueAsString = fieldValueString;
                return;
            }

            if (Value is bool)
            {
                bool fieldValueBool = (bool)Value;
                ValueAsBoolean = fieldValueBool;
                return;
            }

            if (Value is DateTime)
            {
                DateTime fieldValueDateTime = (DateTime)Value;
                ValueAsDateTime = fieldValueDateTime;
                return;
            }

            if (Value is int)
            {
                int fieldValueInt = (int)Value;
                ValueAsInteger = fieldValueInt;
                return;
            }

            if (Value is double)
            {
                double fieldValueDouble = (double)Value;
                ValueAsNumber = fieldValueDouble;
                return;
            }

            // This is the last type check. A value of any other type leaves all typed properties
            // unset.
            if (Value is string[] fieldValueStringArray)
            {
                ValueAsMultipleStringList = new DocList<string>();
                ValueAsMultipleStringList.AddRange(fieldValueStringArray);
            }
        }

        /// <summary>
        /// Returns a <see cref="DocSharePointColumn" /> containing the value of the field, to be used for update of a list item or a file.
        /// Several SharePoint column types are not supported for update. An exception is thrown in this case.
        /// </summary>
        /// <returns>A <see cref="DocSharePointColumn" /> containing the value of the field.</returns>
        public DocSharePointColumn ToUpdateColumn()
        {
            var column = new DocSharePointColumn(this);

            // Unsupported column types are rejected before the null check, so even a null value
            // throws for them.
            if (!column.FieldType.IsSupportedForUpdate())
                throw new DocSharePointException(string.Format(Messages.SharePointRequestedFieldNotSupportedForUpdate, Title, FieldType));

            // A null raw value with no typed value set clears the column as text, whatever the column type.
            if (Value == null && ValueAsDateTime == null && ValueAsInteger == null && ValueAsNumber == null
                && ValueAsBoolean == null && ValueAsString == null && ValueAsMultipleStringList == null
                && ValueAsUserOrGroupList == null && ValueAsUrl == null)
            {
                column.SetTextValue(null);
                return column;
            }

            switch (column.FieldType)
            {
                case DocSharePointFieldType.Integer:
                    // The typed properties are used here, not Value, so a caller updating a field
                    // must set the matching ValueAs property.
                    column.SetIntegerValue(ValueAsInteger);
                    break;
                case DocSharePointFieldType.Text:
                case DocSharePointFieldType.Note:
                case DocSharePointFieldType.Choice:
                    column.SetTextValue(ValueAsString);
                    break;
                case DocSharePointFieldType.DateTime:
                    column.SetDateTimeValue(ValueAsDateTime);
                    break;
                case DocSharePointFieldType.Boolean:
                    column.SetBooleanValue(ValueAsBoolean);
                    break;
                case DocSharePointFieldType.URL:
                    // This assumes ValueAsUrl is set. It is null when the raw value was not a
                    // FieldUrlValue.
                    column.SetTextValue(ValueAsUrl.ToString());
                    break;
                case DocSharePointFieldType.Currency:
                case DocSharePointFieldType.Number:
                    column.SetNumberValue(ValueAsNumber);
                    break;
                case DocSharePointFieldType.MultiChoice:
                    // A non-empty ValueAsString takes priority over the list, so a caller can pass
                    // an already formatted multi-choice string.
                    if (!string.IsNullOrEmpty(ValueAsString))
                    {
                        column.SetTextValue(ValueAsString);
                        break;
                    }
                    // This assumes ValueAsMultipleStringList is set whenever ValueAsString is
                    // empty.
                    column.SetTextValue(ValueAsMultipleStringList.ToString());
                    break;
                case DocSharePointFieldType.User:
                    var users = new List<FieldUserValue>();
                    if (ValueAsUserOrGroupList != null)
                    {
                        foreach (DocSharePointFieldUserValue docFieldUserValue in ValueAsUserOrGroupList)
                        {
                            users.Add(docFieldUserValue.ToMicrosoftFieldValue());
                        }
                    }

                    // An empty user list sets nothing, so the column keeps whatever it held before
                    // and is not cleared.
                    if (users.Count > 0)
                        column.SetUserValue(users);
                    break;
                case DocSharePointFieldType.OutcomeChoice:
                    column.SetTextValue(ValueAsString);
                    break;
            }

            // Supported types that have no case here return the column without any value set.
            return column;
        }
    }
}

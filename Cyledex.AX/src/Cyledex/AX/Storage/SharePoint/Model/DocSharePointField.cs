using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    /// <summary>
    /// Represents configuration of a field (column) in SharePoint list.
    /// </summary>
    public class DocSharePointField
    {
        /// <summary>
        /// Kept only for fields read from the server; the parameterless constructor leaves it null,
        /// so GetClientContext then returns null.
        /// </summary>
        private Microsoft.SharePoint.Client.ClientContext clientContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocSharePointField"/> class.
        /// </summary>
        internal DocSharePointField()
        {
            // These defaults remain for any field whose typed object does not match the casts
            // below, for example MaxLength stays 255 and MaxLines 1000 for a non-text field.
            BaseType = false;
            FieldType = DocSharePointFieldType.Invalid;
            MaxLength = 255;
            MaxLines = 1000;
            ChoiceFillInAllowed = false;
            AllowedChoices = null;
            UserOptions = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocSharePointField"/> class.
        /// </summary>
        /// <param name="listId">ID of the list internal name.</param>
        /// <param name="field">The field.</param>
        /// <param name="clientContext">Client context.</param>
        internal DocSharePointField(Guid listId, Microsoft.SharePoint.Client.Field field, Microsoft.SharePoint.Client.ClientContext clientContext) : this()
        {
            // Both checks run before any member is read, so a null field or context fails here
            // rather than partway through filling the properties.
            field.ThrowIfNull(nameof(field));
            clientContext.ThrowIfNull(nameof(clientContext));

            this.clientContext = clientContext;

            this.Id = field.Id;
            // The list id is kept apart from the public properties and is reached only through the
            // internal accessors.
            this.SetListId(listId);

            this.InternalName = field.InternalName;
            this.Title = field.Title;
            this.Description = field.Description;

            this.Required = field.Required;
            this.ReadOnly = field.ReadOnlyField;
            this.Hidden = field.Hidden;
            this.BaseType = field.FromBaseType;
            // FieldTypeKind, the client FieldType, is mapped one to one; an unknown kind
            // becomes Invalid, which ToUpdateColumn then rejects.
            this.FieldType = field.FieldTypeKind.ToDocSharePointFieldType();

            // TypedObject is tested against each specific field class in turn, and only the limits
            // of a matching class overwrite the defaults.
            Microsoft.SharePoint.Client.FieldText fieldText = field.TypedObject as Microsoft.SharePoint.Client.FieldText;
            if (fieldText != null)
            {
                this.MaxLength = fieldText.MaxLength;
            }

            // For non-numeric fields MinimumValue and MaximumValue keep the double default of 0.
            Microsoft.SharePoint.Client.FieldNumber fieldNumber = field.TypedObject as Microsoft.SharePoint.Client.FieldNumber;
            if (fieldNumber != null)
            {
                this.MinimumValue = fieldNumber.MinimumValue;
                this.MaximumValue = fieldNumber.MaximumValue;
            }

            // For multi-line text MaxLines takes NumberOfLines, the value the field reports as its
            // number of lines.
            Microsoft.SharePoint.Client.FieldMultiLineText fieldMltiLineText = field.TypedObject as Microsoft.SharePoint.Client.FieldMultiLineText;
            if (fieldMltiLineText != null)
            {
                this.MaxLines = fieldMltiLineText.NumberOfLines;
            }

            // Choices is copied into a list here, so AllowedChoices does not change with later
            // changes to the client object; it stays null for fields that are not choice fields.
            Microsoft.SharePoint.Client.FieldMultiChoice fieldMultiChoice = field.TypedObject as Microsoft.SharePoint.Client.FieldMultiChoice;
            if (fieldMultiChoice != null)
            {
                this.ChoiceFillInAllowed = fieldMultiChoice.FillInChoice;
                this.AllowedChoices = fieldMultiChoice.Choices.ToList();
            }
            else
            {
                // This branch repeats the same cast as the outer test, so it is reached only when
                // that cast already failed.
                Microsoft.SharePoint.Client.FieldMultiChoice fieldChoice = field.TypedObject as Microsoft.SharePoint.Client.FieldMultiChoice;
                if (fieldChoice != null)
                {
                    this.ChoiceFillInAllowed = fieldChoice.FillInChoice;
                    this.AllowedChoices = fieldChoice.Choices.ToList();
                }
            }

            // UserOptions is set only for user fields and otherwise stays null, so callers must
            // check it before use.
            Microsoft.SharePoint.Client.FieldUser fieldUser = field.TypedObject as Microsoft.SharePoint.Client.FieldUser;
            if (fieldUser != null)
            {
                this.UserOptions = new DocSharePointUserField(fieldUser);
            }
        }

        /// <summary>
        /// Gets the ID of the list field.
        /// </summary>
        public Guid Id { get; protected set; }

        private Guid listId;

        internal Guid GetListId()
        {
            return this.listId;
        }

        internal void SetListId(Guid listId)
        {
            this.listId = listId;
        }

        /// <summary>
        /// Gets the internal name of the field.
        /// </summary>
        /// <value>
        /// The internal name of the field.
        /// </value>
        public string InternalName { get; protected set; }

        /// <summary>
        /// Gets the display name of the field.
        /// </summary>
        /// <value>
        /// The display name of the field.
        /// </value>
        public string Title { get; protected set; }

        /// <summary>
        /// Gets the description of the field.
        /// </summary>
        /// <value>
        /// The description of the field.
        /// </value>
        public string Description { get; protected set; }

        /// <summary>
        /// Gets a value that indicates whether the field requires a value in list items.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the field value is required; otherwise, <c>false</c>.
        /// </value>
        public bool Required { get; protected set; }

        /// <summary>
        /// Gets a value that indicates whether the field is can be modified.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the field is read-only; otherwise, <c>false</c>.
        /// </value>
        public bool ReadOnly { get; protected set; }

        /// <summary>
        /// Gets a value that indicates whether the field is hidden in the list.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the field hidden; otherwise, <c>false</c>.
        /// </value>
        public bool Hidden { get; protected set; }

        /// <summary>
        /// Gets a value that indicates whether the field is available in all sites.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the field is available in all sites; otherwise, <c>false</c>.
        /// </value>
        public bool BaseType { get; protected set; }

        /// <summary>
        /// Gets the type of the field.
        /// </summary>
        /// <value>
        /// The type of the field.
        /// </value>
        public DocSharePointFieldType FieldType { get; protected set; }

        /// <summary>
        /// Gets the maximum length of the field value.
        /// </summary>
        /// <value>
        /// The maximum length of the field value.
        /// </value>
        public int MaxLength { get; protected set; }

        /// <summary>
        /// Gets the numbre of lines of a multi-line text field.
        /// </summary>
        /// <value>
        /// The number of lines.
        /// </value>
        public int MaxLines { get; protected set; }

        /// <summary>
        /// Gets the miminal valie of a numeric fieldd.
        /// </summary>
        /// <value>
        /// The minimum value.
        /// </value>
        public double MinimumValue { get; protected set; }

        /// <summary>
        /// Gets the maxumim value of a numeric field.
        /// </summary>
        /// <value>
        /// The maximum value.
        /// </value>
        public double MaximumValue { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether values other then the provided ones are allowed for choice fields.
        /// </summary>
        /// <value>
        ///   <c>true</c> if other choices are allowed; otherwise, <c>false</c>.
        /// </value>
        public bool ChoiceFillInAllowed { get; protected set; }

        /// <summary>
        /// Gets the allowed choices for choice field.
        /// </summary>
        /// <value>
        /// The allowed choices.
        /// </value>
        public IEnumerable<string> AllowedChoices { get; protected set; }

        /// <summary>
        /// Gets the user field options.
        /// </summary>
        /// <value>
        /// The user field options.
        /// </value>
        public DocSharePointUserField UserOptions { get; protected set; }

        /// <summary>
        /// Returns the context passed to the constructor, or null for an instance made with the
        /// parameterless constructor.
        /// </summary>
        internal ClientContext GetClientContext()
        {
            return clientContext;
        }

        /// <summary>
        /// Converts the field to update action object.
        /// </summary>
        /// <returns>Action object for updating an existing field.</returns>
        public DocSharePointColumn ToUpdateColumn()
        {
            //throw if type is not supportyed for update
            if (!this.FieldType.IsSupportedForUpdate())
                throw new DocSharePointException(string.Format(ResourceFiles.Localization.Messages.SharePointRequestedFieldNotSupportedForUpdate, this.Title, this.FieldType), null);

            // Reached only for types that IsSupportedForUpdate accepts; any other type throws with
            // the field title and type in the message.
            return new DocSharePointColumn(this);
        }
    }
}

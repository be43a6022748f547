using Microsoft.SharePoint.Client;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    /// <summary>
    /// The class represents a "user" type of field.
    /// </summary>
    /// <remarks>
    /// This class is part of the framework-provided SharePoint API, which allows clients to
    /// work with SharePoint objects such as lists, libraries, list items, fields, files and folders.
    /// Use it to work with files in SharePoint only if you are familiar with the SharePoint object model.
    /// </remarks>
    public class DocSharePointFieldUserValue
    {
        /// <summary>
        /// Email, id and display value are copied once from the FieldUserValue and are not kept in
        /// step with it afterwards.
        /// </summary>
        internal DocSharePointFieldUserValue(FieldUserValue fieldValue)
        {
            Email = fieldValue.Email;
            Id = fieldValue.LookupId;
            Value = fieldValue.LookupValue;
        }

        /// <summary>
        /// Gets or sets the email of the FieldUserValue. 
        /// </summary>
        /// <value>The email.</value>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the id of the FieldUserValue.
        /// </summary>
        /// <value>The id.</value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the value of the FieldUserValue.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }

        /// <summary>
        /// Only the lookup id is sent back on update, so changes to Email or Value have no effect
        /// on the saved item.
        /// </summary>
        internal FieldUserValue ToMicrosoftFieldValue()
        {
            return new FieldUserValue { LookupId = Id };
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance in the format "user email".
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString()
        {
            // This may return null when the user entry carried no email.
            return Email;
        }
    }
}

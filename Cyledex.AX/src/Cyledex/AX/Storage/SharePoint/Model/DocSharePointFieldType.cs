using System;
using System.Runtime.Serialization;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    /// <summary>
    /// Represents the field data type options.
    /// </summary>
    public enum DocSharePointFieldType
    {
        /// <summary>
        /// Define a new field of type INTEGER in the columns of a list and the fields of a content type.
        /// </summary>
        [EnumMember(Value = "Integer")]
        Integer,

        /// <summary>
        /// Define a new field of type STRING in the columns of a list and the fields of a content type.
        /// </summary>
        [EnumMember(Value = "Text")]
        Text,

        /// <summary>
        /// Define a new field of type NOTE in the columns of a list and the fields of a content type.
        /// </summary>
        [EnumMember(Value = "Note")]
        Note,

        /// <summary>
        /// Define a new field of type DATETIME in the columns of a list and the fields of a content type.
        /// </summary>
        [EnumMember(Value = "DateTime")]
        DateTime,

        /// <summary>
        /// Define a new field of type Counter.
        /// <remarks>
        /// This field type is internal to the system and is not intended for external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "Counter")]
        Counter,

        /// <summary>
        /// Define a new field of type Choice.
        /// </summary>
        [EnumMember(Value = "Choice")]
        Choice,

        /// <summary>
        /// Define a new field of type LOOKUP in the columns of a list and the fields of a content type.
        /// </summary>
        [EnumMember(Value = "Lookup")]
        Lookup,

        /// <summary>
        /// Define a new field of type BOOLEAN in the columns of a list and the fields of a content type.
        /// </summary>
        [EnumMember(Value = "Boolean")]
        Boolean,

        /// <summary>
        /// Define a new field of type NUMBER in the  columns of a list and the fields of a content type.
        /// </summary>
        [EnumMember(Value = "Number")]
        Number,

        /// <summary>
        /// Define a new field of type Currency.
        /// </summary>
        [EnumMember(Value = "Currency")]
        Currency,

        /// <summary>
        /// Define a new field of type URL in the columns of a list and the fields of a content type.
        /// </summary>
        [EnumMember(Value = "URL")]
        URL,

        /// <summary>
        /// Define a new field of type Computed.
        /// <remarks>
        /// This field type is internal to the  system and is not intended for external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "Computed")]
        Computed,

        /// <summary>
        /// Define a new field of type Threading.
        /// </summary>
        [EnumMember(Value = "Threading")]
        Threading,

        /// <summary>
        /// Define a new field of type Guid.
        /// </summary>
        [EnumMember(Value = "Guid")]
        Guid,

        /// <summary>
        /// Define a new field of type Multi-Choice.
        /// </summary>
        [EnumMember(Value = "MultiChoice")]
        MultiChoice,

        /// <summary>
        /// Define a new field of type GridChoice.
        /// </summary>
        [EnumMember(Value = "GridChoice")]
        GridChoice,

        /// <summary>
        /// Define a new field of type Calculated in the columns of a list and the fields  of a content type.
        /// </summary>
        [EnumMember(Value = "Calculated")]
        Calculated,

        /// <summary>
        /// Define a new field of type File in the columns of a FileDirRef.
        /// </summary>
        [EnumMember(Value = "File")]
        File,

        /// <summary>
        /// Define a new field of type Attachments in the columns of a list and the fields of  a content type.
        /// </summary>
        [EnumMember(Value = "Attachments")]
        Attachments,

        /// <summary>
        /// Define a new field of type CHOICE in the columns of a list and the fields of a content type.
        /// </summary>
        [EnumMember(Value = "User")]
        User,

        /// <summary>
        /// Define a new field of type Recurrence.
        /// <remarks>
        /// This field type is internal to the system and is not intended for external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "Recurrence")]
        Recurrence,

        /// <summary>
        /// Define a new field of type CrossProjectLink.
        /// <remarks>
        /// This field type is internal to the system and is not intended for external  callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "CrossProjectLink")]
        [Obsolete("This field type is internal to the system and is not intended for external callers.")]
        CrossProjectLink,

        /// <summary>
        /// Define a new field of type ModStat.
        /// <remarks>
        /// This field type is internal to the system and is not intended for external  callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "ModStat")]
        ModStat,

        /// <summary>
        /// Define a new field of type Error.
        /// <remarks>
        /// This field type is internal to the system and is not intended for external  callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "Error")]
        [Obsolete("This field type is internal to the system and is not intended for external callers.")]
        Error,

        /// <summary>
        /// Define a new field of type ContentTypeID.
        /// <remarks>
        /// This field type is internal to the system and is not intended for external  callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "ContentTypeId")]
        ContentTypeId,

        /// <summary>
        /// Define a new field of type PageSeparator.
        /// <remarks>
        /// This field type is internal to the system and is not intended for external  callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "PageSeparator")]
        [Obsolete("This field type is internal to the system and is not intended for external callers.")]
        PageSeparator,

        /// <summary>
        /// Define a new field of type ThreadIndex.
        /// <remarks>
        /// This field type is internal to the system and is not intended for  external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "ThreadIndex")]
        ThreadIndex,

        /// <summary>
        /// Define a new field of type WorkflowStatus.
        /// <remarks>
        /// This field type is internal to the system and is not intended for  external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "WorkflowStatus")]
        [Obsolete("This field type is internal to the system and is not intended for external callers.")]
        WorkflowStatus,

        /// <summary>
        /// Define a new field of type AllDayEvent.
        /// <remarks>
        /// This field type is internal to the system and is not intended for  external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "AllDayEvent")]
        AllDayEvent,

        /// <summary>
        /// Define a new field of type WorkflowEventType.
        /// <remarks>
        /// This field type is internal to the system and is not intended for  external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "WorkflowEventType")]
        [Obsolete("This field type is internal to the system and is not intended for external callers.")]
        WorkflowEventType,

        /// <summary>
        /// Define a new field of type Geolocation.
        /// <remarks>
        /// This field type is internal to the system and is not intended for  external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "Geolocation")]
        Geolocation,

        /// <summary>
        /// Define a new field of type OutcomeChoice.
        /// <remarks>
        /// This field type is internal to the system and is not intended for  external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "OutcomeChoice")]
        OutcomeChoice,

        /// <summary>
        /// Define a new field of type Location.
        /// <remarks>
        /// This field type is internal to the system and is not intended for  external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "Location")]
        Location,

        /// <summary>
        /// Define a new field of type Thumbnail.
        /// <remarks>
        /// This field type is internal to the system and is not intended for  external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "Thumbnail")]
        Thumbnail,

        /// <summary>
        /// Define a new field of type MaxItems.
        /// <remarks>
        /// This field type is internal to the system and is not intended for  external callers.
        /// </remarks>
        /// </summary>
        [EnumMember(Value = "MaxItems")]
        [Obsolete("This field type is internal to the system and is not intended for external callers.")]
        MaxItems,

        /// <summary>
        /// Represents an invalid field type.
        /// <remarks>
        /// This field type is internal to the system and is not intended for  external callers.
        /// </remarks>
        /// </summary>
        Invalid
    }

    /// <summary>
    /// Provides helper methods for <see cref="DocSharePointFieldType"/>
    /// </summary>
    public static class DocSharePointFieldTypeExtensions
    {
        /// <summary>
        /// Every client field type with a matching name maps to the member of the same name here;
        /// the order of the cases has no effect.
        /// </summary>
        internal static DocSharePointFieldType ToDocSharePointFieldType(this Microsoft.SharePoint.Client.FieldType fieldType)
        {
            // Mapping is done by name instead of by integer cast, because the two enums do not
            // share numeric values, for example Invalid is first in the client enum but last here.
            switch (fieldType)
            {
                // The client Invalid kind and any unlisted value both give Invalid, so Invalid
                // also stands for a kind this build does not know.
                case Microsoft.SharePoint.Client.FieldType.Invalid:
                    return DocSharePointFieldType.Invalid;
                case Microsoft.SharePoint.Client.FieldType.Integer:
                    return DocSharePointFieldType.Integer;
                case Microsoft.SharePoint.Client.FieldType.Text:
                    return DocSharePointFieldType.Text;
                case Microsoft.SharePoint.Client.FieldType.Note:
                    return DocSharePointFieldType.Note;
                case Microsoft.SharePoint.Client.FieldType.DateTime:
                    return DocSharePointFieldType.DateTime;
                case Microsoft.SharePoint.Client.FieldType.Counter:
                    return DocSharePointFieldType.Counter;
                case Microsoft.SharePoint.Client.FieldType.Choice:
                    return DocSharePointFieldType.Choice;
                case Microsoft.SharePoint.Client.FieldType.Lookup:
                    return DocSharePointFieldType.Lookup;
                case Microsoft.SharePoint.Client.FieldType.Boolean:
                    return DocSharePointFieldType.Boolean;
                case Microsoft.SharePoint.Client.FieldType.Number:
                    return DocSharePointFieldType.Number;
                case Microsoft.SharePoint.Client.FieldType.Currency:
                    return DocSharePointFieldType.Currency;
                case Microsoft.SharePoint.Client.FieldType.URL:
                    return DocSharePointFieldType.URL;
                case Microsoft.SharePoint.Client.FieldType.Computed:
                    return DocSharePointFieldType.Computed;
                case Microsoft.SharePoint.Client.FieldType.Threading:
                    return DocSharePointFieldType.Threading;
                case Microsoft.SharePoint.Client.FieldType.Guid:
                    return DocSharePointFieldType.Guid;
                case Microsoft.SharePoint.Client.FieldType.MultiChoice:
                    return DocSharePointFieldType.MultiChoice;
                case Microsoft.SharePoint.Client.FieldType.GridChoice:
                    return DocSharePointFieldType.GridChoice;
                case Microsoft.SharePoint.Client.FieldType.Calculated:
                    return DocSharePointFieldType.Calculated;
                case Microsoft.SharePoint.Client.FieldType.File:
                    return DocSharePointFieldType.File;
                case Microsoft.SharePoint.Client.FieldType.Attachments:
                    return DocSharePointFieldType.Attachments;
                case Microsoft.SharePoint.Client.FieldType.User:
                    return DocSharePointFieldType.User;
                case Microsoft.SharePoint.Client.FieldType.Recurrence:
                    return DocSharePointFieldType.Recurrence;
                // The members marked obsolete are still mapped, so reading such a field raises no
                // error and yields its own type; those types are then refused for update.
                case Microsoft.SharePoint.Client.FieldType.CrossProjectLink:
                    return DocSharePointFieldType.CrossProjectLink;
                case Microsoft.SharePoint.Client.FieldType.ModStat:
                    return DocSharePointFieldType.ModStat;
                case Microsoft.SharePoint.Client.FieldType.Error:
                    return DocSharePointFieldType.Error;
                case Microsoft.SharePoint.Client.FieldType.ContentTypeId:
                    return DocSharePointFieldType.ContentTypeId;
                case Microsoft.SharePoint.Client.FieldType.PageSeparator:
                    return DocSharePointFieldType.PageSeparator;
                case Microsoft.SharePoint.Client.FieldType.ThreadIndex:
                    return DocSharePointFieldType.ThreadIndex;
                case Microsoft.SharePoint.Client.FieldType.WorkflowStatus:
                    return DocSharePointFieldType.WorkflowStatus;
                case Microsoft.SharePoint.Client.FieldType.AllDayEvent:
                    return DocSharePointFieldType.AllDayEvent;
                case Microsoft.SharePoint.Client.FieldType.WorkflowEventType:
                    return DocSharePointFieldType.WorkflowEventType;
                case Microsoft.SharePoint.Client.FieldType.Geolocation:
                    return DocSharePointFieldType.Geolocation;
                case Microsoft.SharePoint.Client.FieldType.OutcomeChoice:
                    return DocSharePointFieldType.OutcomeChoice;
                case Microsoft.SharePoint.Client.FieldType.Location:
                    return DocSharePointFieldType.Location;
                case Microsoft.SharePoint.Client.FieldType.Thumbnail:
                    return DocSharePointFieldType.Thumbnail;
                case Microsoft.SharePoint.Client.FieldType.MaxItems:
                    return DocSharePointFieldType.MaxItems;
                // A kind added to the client library later falls through to Invalid and is
                // therefore treated as not updatable.
                default:
                    return DocSharePointFieldType.Invalid;
            }
        }

        /// <summary>
        /// Checks whether the specified <paramref name="value"/> is supported for field updating in SharePoint
        /// </summary>
        /// <param name="value">The value to be checked.</param>
        /// <returns>True when the <paramref name="value"/> is supported for updating a field; otherwise false.</returns>
        public static bool IsSupportedForUpdate(this DocSharePointFieldType value)
        {
            // Only the types listed here can be turned into an update column; all others,
            // including Invalid and the system types, return false.
            switch (value)
            {
                // These cases share one return, so adding a type to the allowed set means adding
                // one case label above it.
                case DocSharePointFieldType.Integer:
                case DocSharePointFieldType.Text:
                case DocSharePointFieldType.Note:
                case DocSharePointFieldType.DateTime:
                case DocSharePointFieldType.Choice:
                case DocSharePointFieldType.Lookup:
                case DocSharePointFieldType.Boolean:
                case DocSharePointFieldType.Number:
                case DocSharePointFieldType.Currency:
                case DocSharePointFieldType.URL:
                case DocSharePointFieldType.MultiChoice:
                case DocSharePointFieldType.User:
                // OutcomeChoice is the only type marked as internal to the system that is still
                // accepted for update.
                case DocSharePointFieldType.OutcomeChoice:
                    return true;
                // Computed, Calculated, Counter, File, Attachments and similar types fall here and
                // are refused.
                default:
                    return false;
            }
        }
    }
}

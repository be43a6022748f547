// Replacement for the SharePoint client object model (CSOM): a library's columns and column values. Each
// library has SharePoint's built-in columns (from the base type) and the columns added to it with
// LocalSharePoint.AddField, kept in the site's state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint.Client
{
    public enum FieldType
    {
        Invalid, Integer, Text, Note, DateTime, Counter, Choice, Lookup, Boolean, Number, Currency, URL, Computed, Threading, Guid,
        MultiChoice, GridChoice, Calculated, File, Attachments, User, Recurrence, CrossProjectLink, ModStat, Error, ContentTypeId,
        PageSeparator, ThreadIndex, WorkflowStatus, AllDayEvent, WorkflowEventType, Geolocation, OutcomeChoice, Location, Thumbnail, MaxItems
    }

    public enum FieldUserSelectionMode
    {
        PeopleOnly,
        PeopleAndGroups,
        GroupsOnly
    }

    public class Field : ClientObject
    {
        internal Field(ClientRuntimeContext context, string library, FieldState state, bool fromBaseType)
            : base(context)
        {
            State = state;
            Library = library;
            Id = LocalSite.NameId(library + "/" + state.InternalName);
            FromBaseType = fromBaseType;
        }

        internal FieldState State { get; }

        internal string Library { get; }

        public Guid Id { get; }

        public string InternalName => State.InternalName;

        public string Title => State.Title;

        public string Description => "";

        public bool Required => State.Required;

        public bool ReadOnlyField => FromBaseType;

        public bool Hidden => false;

        public bool FromBaseType { get; }

        public FieldType FieldTypeKind => State.Type;

        /// <summary>The field as its own type (FieldText, FieldMultiChoice, ...).</summary>
        public Field TypedObject
        {
            get
            {
                string library = Library;
                switch (FieldTypeKind)
                {
                    case FieldType.Text:
                        return new FieldText(Context, library, State, FromBaseType);
                    case FieldType.Note:
                        return new FieldMultiLineText(Context, library, State, FromBaseType);
                    case FieldType.Number:
                    case FieldType.Currency:
                        return new FieldNumber(Context, library, State, FromBaseType);
                    case FieldType.Choice:
                    case FieldType.MultiChoice:
                        return new FieldMultiChoice(Context, library, State, FromBaseType);
                    case FieldType.User:
                        return new FieldUser(Context, library, State, FromBaseType);
                    default:
                        return this;
                }
            }
        }
    }

    public class FieldText : Field
    {
        internal FieldText(ClientRuntimeContext context, string library, FieldState state, bool fromBaseType)
            : base(context, library, state, fromBaseType)
        {
        }

        public int MaxLength => 255;
    }

    public class FieldMultiLineText : Field
    {
        internal FieldMultiLineText(ClientRuntimeContext context, string library, FieldState state, bool fromBaseType)
            : base(context, library, state, fromBaseType)
        {
        }

        public int NumberOfLines => 6;
    }

    public class FieldNumber : Field
    {
        internal FieldNumber(ClientRuntimeContext context, string library, FieldState state, bool fromBaseType)
            : base(context, library, state, fromBaseType)
        {
        }

        public double MinimumValue => double.MinValue;

        public double MaximumValue => double.MaxValue;
    }

    public class FieldMultiChoice : Field
    {
        internal FieldMultiChoice(ClientRuntimeContext context, string library, FieldState state, bool fromBaseType)
            : base(context, library, state, fromBaseType)
        {
        }

        public bool FillInChoice => false;

        public string[] Choices => State.Choices ?? new string[0];
    }

    public class FieldUser : Field
    {
        internal FieldUser(ClientRuntimeContext context, string library, FieldState state, bool fromBaseType)
            : base(context, library, state, fromBaseType)
        {
        }

        public bool AllowMultipleValues => false;

        public FieldUserSelectionMode SelectionMode => FieldUserSelectionMode.PeopleOnly;
    }

    public class FieldCollection : ClientObjectCollection<Field>
    {
        private static readonly FieldState[] BuiltIn =
        {
            new FieldState { InternalName = "Title", Title = "Title", Type = FieldType.Text },
            new FieldState { InternalName = "FileLeafRef", Title = "Name", Type = FieldType.File, Required = true },
            new FieldState { InternalName = "Created", Title = "Created", Type = FieldType.DateTime },
            new FieldState { InternalName = "Modified", Title = "Modified", Type = FieldType.DateTime }
        };

        private readonly Func<string> _library;

        internal FieldCollection(ClientRuntimeContext context, Func<string> library)
            : base(context)
        {
            _library = library;
        }

        protected override IEnumerable<Field> Items()
        {
            string library = _library();
            List<FieldState> added = Context.Site.Update(s => s.Fields.TryGetValue(library.ToLowerInvariant(), out List<FieldState> fields) ? fields : new List<FieldState>());
            return BuiltIn.Select(f => new Field(Context, library, f, true))
                .Concat(added.Select(f => new Field(Context, library, f, false)))
                .ToList();
        }
    }

    public class FieldLookupValue
    {
        public int LookupId { get; set; }

        public string LookupValue { get; set; }
    }

    public class FieldUserValue : FieldLookupValue
    {
        public string Email { get; set; }
    }

    public class FieldUrlValue
    {
        public string Url { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// Sets up the replacement's sites: the columns a library has beside the built-in ones.
    /// </summary>
    public static class LocalSharePoint
    {
        public static void AddField(string siteUrl, string libraryTitle, string internalName, FieldType type, params string[] choices)
        {
            LocalSite site = LocalSite.Open(new Uri(siteUrl));
            string library = (site.ServerRelativeUrl + "/" + libraryTitle).ToLowerInvariant();
            site.Update(s =>
            {
                if (!s.Fields.TryGetValue(library, out List<FieldState> fields))
                    s.Fields[library] = fields = new List<FieldState>();
                fields.RemoveAll(f => f.InternalName == internalName);
                fields.Add(new FieldState { InternalName = internalName, Title = internalName, Type = type, Choices = choices });
                return true;
            });
        }
    }
}

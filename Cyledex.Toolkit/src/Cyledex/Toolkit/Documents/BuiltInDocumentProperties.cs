using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Sets and gets properties directly supported by word processing engine.
    /// </summary>
    [ComVisible(true)]
    public class BuiltInDocumentProperties : DocumentObject
    {
        /// <summary>
        /// Each key's text identifies the property in the underlying store. Two keys that share a
        /// text would address the same entry.
        /// </summary>
        internal static readonly PropertyKey<string> ApplicationNameKey = new PropertyKey<string>("application-name");
        internal static readonly PropertyKey<string> ApplicationVersionKey = new PropertyKey<string>("application-version");
        internal static readonly PropertyKey<string> AuthorKey = new PropertyKey<string>("author");
        internal static readonly PropertyKey<string> CategoryKey = new PropertyKey<string>("category");
        internal static readonly PropertyKey<string> CommentsKey = new PropertyKey<string>("comments");
        internal static readonly PropertyKey<string> CompanyKey = new PropertyKey<string>("company");
        internal static readonly PropertyKey<System.DateTime> DateCreatedKey = new PropertyKey<System.DateTime>("created");
        internal static readonly PropertyKey<System.DateTime> DateLastModifiedKey = new PropertyKey<System.DateTime>("modified");
        internal static readonly PropertyKey<string> KeywordsKey = new PropertyKey<string>("keywords");
        internal static readonly PropertyKey<string> ManagerKey = new PropertyKey<string>("manager");
        internal static readonly PropertyKey<string> SubjectKey = new PropertyKey<string>("subject");
        internal static readonly PropertyKey<string> TitleKey = new PropertyKey<string>("title");

        /// <summary>
        /// Gets or sets the name of application.
        /// </summary>
        /// <value>
        /// The name of the application as <see cref="String" />.
        /// </value>
        public string ApplicationName
        {
            // The property has a setter only, so it can be written but not read through this
            // member. It reads back only through the key.
            set
            {
                SetValue(ApplicationNameKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the get the version number of application.
        /// </summary>
        /// <value>
        /// The version of the application as <see cref="string" />.
        /// </value>
        public string ApplicationVersion
        {
            set
            {
                SetValue(ApplicationVersionKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the author.
        /// </summary>
        /// <value>
        /// The author as <see cref="String" />.
        /// </value>
        public string Author
        {
            set
            {
                SetValue(AuthorKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category as <see cref="String" />.
        /// </value>
        public string Category
        {
            set
            {
                SetValue(CategoryKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        /// <value>
        /// The comments as <see cref="String" />.
        /// </value>
        public string Comments
        {
            set
            {
                SetValue(CommentsKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the company name.
        /// </summary>
        /// <value>
        /// The company name as <see cref="String" />.
        /// </value>
        public string Company
        {
            set
            {
                SetValue(CompanyKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the date when document was created.
        /// </summary>
        /// <value>
        /// The date when document was created as <see cref="System.DateTime" />.
        /// </value>
        public System.DateTime DateCreated
        {
            // The stored value is a System.DateTime as given. No time zone or Kind conversion
            // happens here.
            set
            {
                SetValue(DateCreatedKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the date when document was last modified.
        /// </summary>
        /// <value>
        /// The date when document was last modified as <see cref="System.DateTime" />.
        /// </value>
        public System.DateTime DateLastModified
        {
            set
            {
                SetValue(DateLastModifiedKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the keywords.
        /// </summary>
        /// <value>
        /// The keywords as <see cref="String" />.
        /// </value>
        public string Keywords
        {
            set
            {
                SetValue(KeywordsKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the manager.
        /// </summary>
        /// <value>
        /// The manager as <see cref="String" />.
        /// </value>
        public string Manager
        {
            set
            {
                SetValue(ManagerKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the subject.
        /// </summary>
        /// <value>
        /// The subject as <see cref="String" />.
        /// </value>
        public string Subject
        {
            set
            {
                SetValue(SubjectKey, value);
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title as <see cref="String" />.
        /// </value>
        public string Title
        {
            set
            {
                SetValue(TitleKey, value);
            }
        }

        /// <summary>
        /// Builds a new set in which each built-in property takes the value from baseProperties
        /// when it has one, and otherwise the value from this instance. Example: base has Author
        /// "A"; this has Author "B" and Title "T". The result has Author "A" and Title "T".
        /// baseProperties must not be null, because its TryGetValue2 is called before anything
        /// else.
        /// </summary>
        internal BuiltInDocumentProperties Merge(BuiltInDocumentProperties baseProperties)
        {
            // Only the keys listed here take part in a merge. A new built-in key that is left out
            // of this array is silently dropped from merged results. Each typed key is converted
            // to FormatOverride here, so values travel as object below.
            FormatOverride[] allProps = new FormatOverride[]
            {
                 ApplicationNameKey,
                 ApplicationVersionKey,
                 AuthorKey,
                 CategoryKey,
                 CommentsKey,
                 CompanyKey,
                 DateCreatedKey,
                 DateLastModifiedKey,
                 KeywordsKey,
                 ManagerKey,
                 SubjectKey,
                 TitleKey,
            };
            // Stays null until the first key that has a value, so no instance is allocated when
            // neither set holds anything.
            BuiltInDocumentProperties res = null;
            foreach (FormatOverride p in allProps)
            {
                object value;
                // The order of the || operands sets the precedence. Because of short-circuiting,
                // this instance is only consulted when the base has no value, so the base always
                // wins a conflict. Swapping the operands would make this instance win.
                if (baseProperties.TryGetValue2(p, out value) || TryGetValue2(p, out value))
                {
                    if (res == null)
                        res = new BuiltInDocumentProperties();

                    res.SetValue(p, value);
                }
            }
            // When neither set holds any listed value, the method returns this very instance
            // rather than a copy. Callers must not assume the result is a separate object.
            return res ?? this;
        }
    }
}

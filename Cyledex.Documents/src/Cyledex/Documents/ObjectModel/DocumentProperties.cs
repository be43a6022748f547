using System;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// The document's properties (core and extended file properties).
    /// </summary>
    public class DocumentProperties : DocumentObject
    {
        public DocumentProperties()
        {
        }

        public BuiltInDocumentProperties BuiltIn
        {
            get { return GetValue(BuiltInProperty); }
        }

        internal static readonly PropertyKey<BuiltInDocumentProperties> BuiltInProperty =
            CreateProperty<DocumentProperties, BuiltInDocumentProperties>(p => p.BuiltIn, p => new BuiltInDocumentProperties(), PropertyKind.TreeNode);
    }

    /// <summary>
    /// The built-in (core and application) document properties.
    /// </summary>
    public class BuiltInDocumentProperties : DocumentObject
    {
        public BuiltInDocumentProperties()
        {
        }

        public string Author { get { return GetValue(AuthorProperty); } set { SetValue(AuthorProperty, value); } }
        public string Category { get { return GetValue(CategoryProperty); } set { SetValue(CategoryProperty, value); } }
        public string Comments { get { return GetValue(CommentsProperty); } set { SetValue(CommentsProperty, value); } }
        public string Keywords { get { return GetValue(KeywordsProperty); } set { SetValue(KeywordsProperty, value); } }
        public string Subject { get { return GetValue(SubjectProperty); } set { SetValue(SubjectProperty, value); } }
        public string Title { get { return GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public string Company { get { return GetValue(CompanyProperty); } set { SetValue(CompanyProperty, value); } }
        public string Manager { get { return GetValue(ManagerProperty); } set { SetValue(ManagerProperty, value); } }
        public string ApplicationName { get { return GetValue(ApplicationNameProperty); } set { SetValue(ApplicationNameProperty, value); } }
        public string ApplicationVersion { get { return GetValue(ApplicationVersionProperty); } set { SetValue(ApplicationVersionProperty, value); } }
        public DateTime DateCreated { get { return GetValue(DateCreatedProperty); } set { SetValue(DateCreatedProperty, value); } }
        public DateTime DateLastModified { get { return GetValue(DateLastModifiedProperty); } set { SetValue(DateLastModifiedProperty, value); } }

        /// <summary>
        /// Whether the property holds a value of its own (read from the file or set), not its default.
        /// </summary>
        internal bool GetIsSetInDocument(FormatContext property)
        {
            return HasValue(property);
        }

        internal static readonly PropertyKey<string> AuthorProperty = CreateProperty<BuiltInDocumentProperties, string>(p => p.Author);
        internal static readonly PropertyKey<string> CategoryProperty = CreateProperty<BuiltInDocumentProperties, string>(p => p.Category);
        internal static readonly PropertyKey<string> CommentsProperty = CreateProperty<BuiltInDocumentProperties, string>(p => p.Comments);
        internal static readonly PropertyKey<string> KeywordsProperty = CreateProperty<BuiltInDocumentProperties, string>(p => p.Keywords);
        internal static readonly PropertyKey<string> SubjectProperty = CreateProperty<BuiltInDocumentProperties, string>(p => p.Subject);
        internal static readonly PropertyKey<string> TitleProperty = CreateProperty<BuiltInDocumentProperties, string>(p => p.Title);
        internal static readonly PropertyKey<string> CompanyProperty = CreateProperty<BuiltInDocumentProperties, string>(p => p.Company);
        internal static readonly PropertyKey<string> ManagerProperty = CreateProperty<BuiltInDocumentProperties, string>(p => p.Manager);
        internal static readonly PropertyKey<string> ApplicationNameProperty = CreateProperty<BuiltInDocumentProperties, string>(p => p.ApplicationName);
        internal static readonly PropertyKey<string> ApplicationVersionProperty = CreateProperty<BuiltInDocumentProperties, string>(p => p.ApplicationVersion);
        internal static readonly PropertyKey<DateTime> DateCreatedProperty = CreateProperty<BuiltInDocumentProperties, DateTime>(p => p.DateCreated);
        internal static readonly PropertyKey<DateTime> DateLastModifiedProperty = CreateProperty<BuiltInDocumentProperties, DateTime>(p => p.DateLastModified);
    }

    /// <summary>
    /// Engine-wide choices for printing and EMF output.
    /// </summary>
    public class EngineSettings : DocumentObject
    {
        public EngineSettings()
        {
        }

        public PrintEngine PrintEngine { get { return GetValue(PrintEngineProperty); } set { SetValue(PrintEngineProperty, value); } }
        public EmfImageGenerator EmfImageGenerator { get { return GetValue(EmfImageGeneratorProperty); } set { SetValue(EmfImageGeneratorProperty, value); } }

        internal static readonly PropertyKey<PrintEngine> PrintEngineProperty = CreateProperty<EngineSettings, PrintEngine>(p => p.PrintEngine, PrintEngine.Default);
        internal static readonly PropertyKey<EmfImageGenerator> EmfImageGeneratorProperty = CreateProperty<EngineSettings, EmfImageGenerator>(p => p.EmfImageGenerator, EmfImageGenerator.Default);
    }
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Documents.ObjectModel;

namespace Cyledex.Documents.Reporting
{
    using Cyledex.Documents.Reporting.Model;
    using Cyledex.Documents.Reporting.Model.Data;
    using Cyledex.Documents.Reporting.Model.Definitions;
    /// <summary>
    /// Generates a document from a Word template and a data object: reads the template's definition
    /// (<see cref="CustomXmlPartManager"/>), binds its elements to the data, collects the errors met
    /// on the way and saves the result in the format of the output file's extension (written from
    /// 015's generator).
    /// </summary>
    public class DocumentGenerator
    {
        private readonly object data;
        private readonly List<Error> errors = new List<Error>();
        private bool isClassicReport;
        private CustomXmlPartManager customXmlPartManager;
        private XmlObjectModel xmlObjectModel;

        /// <summary>The template being generated.</summary>
        internal WordprocessingDocument document;

        /// <summary>The element definitions of the template by their keys.</summary>
        internal Dictionary<string, ElementDefinitionBase> elementDefinitions = new Dictionary<string, ElementDefinitionBase>();

        /// <param name="data">The value of the template's default data source.</param>
        public DocumentGenerator(object data)
        {
            this.data = data;
        }

        /// <summary>Occurs when an element has been created, before it is bound.</summary>
        public event ElementInitializeHandler ElementInitializing;

        /// <summary>Occurs when an element has been bound.</summary>
        public event ElementInitializeHandler ElementInitialized;

        /// <summary>Occurs when a label element asks for the text of its label code.</summary>
        public event LabelRequestHandler LabelRequest;

        internal DataSourceBase DefaultDataSource { get; private set; }

        internal Dictionary<string, DataSourceBase> NamedDataSources { get; } = new Dictionary<string, DataSourceBase>();

        /// <summary>
        /// Generates the document from the template and saves it to <paramref name="outputPath"/>
        /// (.docx, .pdf or .xps by its extension). The template file is left unchanged.
        /// </summary>
        public DocumentGenerationResult GenerateDocument(string templatePath, string outputPath)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (FileStream template = File.OpenRead(templatePath))
                    template.CopyTo(stream);
                using (document = WordprocessingDocument.Open(stream, true))
                {
                    customXmlPartManager = CustomXmlPartManager.Create(this);
                    if (customXmlPartManager == null)
                        return GetResult();
                    if (DefaultDataSource != null)
                        DefaultDataSource.Value = data;
                    foreach (ElementDefinitionBase definition in elementDefinitions.Values.Where(d => d.Parent == null).ToList())
                        CreateElement(definition, null, null);
                    customXmlPartManager.SaveDocument();
                }
                stream.Position = 0;
                Document.Load(stream).Save(outputPath);
            }
            return GetResult();
        }

        /// <summary>
        /// Creates and binds the element of a definition, then the elements of its children: once
        /// per item of a list (per group of a group element), not at all under a false if element,
        /// under the value of a context element.
        /// </summary>
        private void CreateElement(ElementDefinitionBase definition, Model.ElementBase parent, DataContext dataContext)
        {
            Model.ElementBase element = Model.ElementBase.Create(this, definition, parent, dataContext);
            ElementInitializing?.Invoke(this, new ElementInitializeEventArgs(element));
            element.Initialize();
            definition.SetResolved(true);

            IEnumerable<DataContext> childContexts = new[] { dataContext };
            BindableElement bindable = element as BindableElement;
            DataSourceBase origin = bindable?.ValueBinding?.Source?.OriginDataSource;
            if (element is ListElement)
            {
                ValueObjectBase items = bindable.GetValueObject();
                if (items != null && element is GroupElement && ((GroupElement)element).GroupByBindings != null)
                    items = items.GroupItems(this, ((GroupElement)element).GroupByBindings, dataContext, origin);
                childContexts = items == null || !items.IsEnumerable() ? Enumerable.Empty<DataContext>() : items.EnumerateValues().Select(item => new DataContext(origin, item));
            }
            else if (element is IfElement && !((IfElement)element).Value)
                childContexts = Enumerable.Empty<DataContext>();
            else if (element is ContextElement && bindable.GetValueObject() != null)
                childContexts = new[] { new DataContext(origin, bindable.GetValueObject()) };

            foreach (DataContext childContext in childContexts.ToList())
                foreach (ElementDefinitionBase child in definition.EnumerateChildren())
                    CreateElement(child, element, childContext);
        }

        internal DocumentGenerationResult GetResult()
        {
            return new DocumentGenerationResult(!errors.Any(e => e.Severity == Severity.Error), errors);
        }

        /// <summary>The one place where generation records an error or a warning.</summary>
        internal void AddMessage(Severity severity, string message)
        {
            errors.Add(new Error(severity, message));
        }

        internal void OnElementInitialize(ElementInitializeEventArgs args)
        {
            ElementInitialized?.Invoke(this, args);
        }

        internal void OnLabelRequest(ObjectModel.Reporting.LabelRequestEventArgs args)
        {
            LabelRequest?.Invoke(this, args);
        }

        internal CustomXmlPartManager GetCustomXmlPartManager()
        {
            return customXmlPartManager;
        }

        internal bool GetIsClassicReport()
        {
            return isClassicReport;
        }

        internal void SetIsClassicReport(bool value)
        {
            isClassicReport = value;
        }

        internal void SetDefaultDataSource(DataSourceBase dataSource)
        {
            DefaultDataSource = dataSource;
        }

        internal XmlObjectModel GetXmlObjectModel()
        {
            return xmlObjectModel ?? (xmlObjectModel = new XmlObjectModel(this));
        }

        /// <summary>
        /// Finds the source a binding names: the current data context when it comes from that data
        /// source, else the data source itself.
        /// </summary>
        internal IBindingSource GetDataSource(string name, DataContext dataContext)
        {
            if (dataContext != null && ((IBindingSource)dataContext).OriginDataSource?.Name == name)
                return dataContext;
            if (DefaultDataSource != null && DefaultDataSource.Name == name)
                return DefaultDataSource;
            DataSourceBase dataSource;
            if (NamedDataSources.TryGetValue(name, out dataSource))
                return dataSource;
            AddMessage(Severity.Error, string.Format("The template has no data source {0}.", name));
            return null;
        }
    }
}

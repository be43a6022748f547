using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Word.Model;
using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Definitions;

namespace Cyledex.Word
{
	/// <summary>
	/// Generates a document from a Word template: reads the template's data definition, binds its
	/// elements to the data and collects the errors met on the way.
	/// </summary>
	public class DocumentGenerator
	{
		private readonly object data;
		private readonly List<Error> errors = new List<Error>();
		private bool isDataDocument;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentGenerator"/> class.
		/// </summary>
		/// <param name="data">The value of the template's default data source.</param>
		public DocumentGenerator(object data)
		{
			this.data = data;
		}

		/// <summary>Occurs when an element has been created, before it is bound.</summary>
		public event ElementInitializeHandler ElementInitializing;

		/// <summary>Occurs when an element has been bound.</summary>
		public event ElementInitializeHandler ElementInitialized;

		internal WordprocessingDocument XmlTemplate { get; private set; }

		internal CustomXmlDataModel ElementDefinitionsXDom { get; private set; }

		internal Dictionary<string, ElementDefinitionBase> ElementDefinitionCollection { get; } = new Dictionary<string, ElementDefinitionBase>();

		internal Dictionary<string, DataSourceBase> DataSourceCollection { get; } = new Dictionary<string, DataSourceBase>();

		internal DataSourceBase DefaultDataSource { get; private set; }

		/// <summary>
		/// Copies the template to the output file and generates the document there.
		/// </summary>
		public DocumentGenerationResult GenerateDocument(string templateFilePath, string outputFilePath)
		{
			File.Copy(templateFilePath, outputFilePath, true);
			using (XmlTemplate = WordprocessingDocument.Open(outputFilePath, true))
			{
				ElementDefinitionsXDom = CustomXmlDataModel.Create(this);
				if (ElementDefinitionsXDom != null)
				{
					if (DefaultDataSource != null)
						DefaultDataSource.Value = data;
					foreach (ElementDefinitionBase definition in ElementDefinitionCollection.Values.Where(d => d.Parent == null).ToList())
						CreateElement(definition, null, null);
					ElementDefinitionsXDom.Save();
				}
			}
			return GetResult();
		}

		/// <summary>
		/// Creates and binds the element of a definition, then the elements of its children: once
		/// per item of a list (per group of a group element), not at all under a false if element.
		/// </summary>
		private void CreateElement(ElementDefinitionBase definition, ElementBase parent, DataContext dataContext)
		{
			ElementBase element = ElementBase.Create(this, definition, parent, dataContext);
			ElementInitializing?.Invoke(this, new ElementInitializeEventArgs(element));
			element.Initialize();
			definition.SetProcessed(true);

			IEnumerable<DataContext> childContexts = new[] { dataContext };
			ListElement list = element as ListElement;
			if (list != null)
			{
				ValueObjectBase items = list.Value != null ? list.GetValueObject() : null;
				DataSourceBase origin = list.ValueBinding?.Source?.OriginDataSource;
				if (items != null && list is GroupElement)
					items = items.GroupByBinding(this, ((GroupElement)list).GroupByBinding, origin);
				childContexts = items == null ? Enumerable.Empty<DataContext>() : items.EnumerateItems().Select(item => new DataContext(origin, item));
			}
			else if (element is IfElement && !((IfElement)element).Value)
				childContexts = Enumerable.Empty<DataContext>();

			foreach (DataContext childContext in childContexts.ToList())
				foreach (ElementDefinitionBase child in definition.EnumerateChildren())
					CreateElement(child, element, childContext);
		}

		internal DocumentGenerationResult GetResult()
		{
			return new DocumentGenerationResult(!errors.Any(e => e.Severity == Severity.Error), errors);
		}

		internal void AddError(Severity severity, string message)
		{
			errors.Add(new Error(severity, message));
		}

		internal void OnElementInitialize(ElementInitializeEventArgs args)
		{
			ElementInitialized?.Invoke(this, args);
		}

		internal bool IsDataDocument()
		{
			return isDataDocument;
		}

		internal void SetDataDocument(bool value)
		{
			isDataDocument = value;
		}

		internal void SetDefaultDataSource(DataSourceBase dataSource)
		{
			DefaultDataSource = dataSource;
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
			if (DataSourceCollection.TryGetValue(name, out dataSource))
				return dataSource;
			AddError(Severity.Error, string.Format("The template has no data source {0}.", name));
			return null;
		}
	}
}

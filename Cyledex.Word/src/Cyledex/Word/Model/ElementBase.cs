using Cyledex.Word.Model.Data;
using System;

namespace Cyledex.Word.Model
{
	/// <summary>
	/// Base class for all document element.
	/// </summary>
	public abstract class ElementBase
	{
		#region Fields

		/// <summary>
		/// Definition from whom this element has been instantiated.
		/// </summary>
		private Definitions.ElementDefinitionBase definitionField;

		/// <summary>
		/// Document generator where this element definition belongs.
		/// </summary>
		private DocumentGenerator documentGeneratorField;

		/// <summary>
		/// Parent of this document element.
		/// </summary>
		private ElementBase parentField;

		/// <summary>
		/// The data context the element was bound to when it was created; it is fixed at
		/// construction.
		/// </summary>
		private DataContext dataContextField;
		#endregion Fields
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ElementBase"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator.</param>
		/// <param name="elementDefinition">The base document element definition.</param>
		/// <param name="parent">The parent element of this element instance.</param>
		/// <param name="dataContext">The items context that element is bound to.</param>
		internal ElementBase(DocumentGenerator documentGenerator, Definitions.ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
		{
			this.SetDefinition(elementDefinition);
			this.SetGenerator(documentGenerator);
			this.Parent = parent;
			this.DataContext = dataContext;
		}

		/// <summary>
		/// Gets the document element definition.
		/// </summary>
		/// <returns>The document element definition.</returns>
		internal Definitions.ElementDefinitionBase GetDefinition()
		{
			return this.definitionField;
		}

		private void SetDefinition(Definitions.ElementDefinitionBase definition)
		{
			this.definitionField = definition;
		}
		
		/// <summary>
		/// Gets the unique identifier of the element within the XML tree.
		/// </summary>
		/// <returns>The unique identifier XML tree.</returns>
		internal string GetDefinitionId() { return this.GetDefinition().GetElementId(); }
		
		/// <summary>
		/// Gets the document generator where the definition belongs.
		/// </summary>
		/// <returns>The document generator.</returns>
		internal DocumentGenerator GetGenerator()
		{
			return this.documentGeneratorField;
		}

		private void SetGenerator(DocumentGenerator documentGenerator)
		{
			this.documentGeneratorField = documentGenerator;
		}
		
		/// <summary>
		/// Gets the name of the element, specified by a user.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get { return this.GetDefinition().Name; } }

		/// <summary>
		/// Gets the parent of this element definition.
		/// </summary>
		/// <value>The parent.</value>
		public ElementBase Parent
		{
			get { return this.parentField; }
			private set { this.parentField = value; }
		}
		
		public DataContext DataContext
		{
			get { return this.dataContextField; }
			private set { this.dataContextField = value; }
		}

		/// <summary>
		/// Instantiates the typed element by its definition.
		/// </summary>
		/// <param name="documentGenerator">The document generator where the definition belongs.</param>
		/// <param name="elementDefinition">The base document element definition.</param>
		/// <param name="parent">The parent element of this element instance.</param>
		/// <param name="dataContext">The items context that element is bound to.</param>
		/// <returns>The typed element.</returns>
		/// <exception cref="System.Exception">The element type is not known.</exception>
		internal static ElementBase Create(DocumentGenerator documentGenerator, Definitions.ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
		{
			ElementBase elem;
			// The runtime element type follows the definition's type, so every definition type
			// needs a matching case here or creation throws.
			switch (elementDefinition.GetElementType())
			{
				case ElementType.Field:
					elem = new FieldElement(documentGenerator, elementDefinition, parent, dataContext);
					break;
				case ElementType.List:
					elem =  new ListElement(documentGenerator, elementDefinition, parent, dataContext);
					break;
				case ElementType.Group:
					elem =  new GroupElement(documentGenerator, elementDefinition, parent, dataContext);
					break;
				case ElementType.Image:
					elem =  new ImageElement(documentGenerator, elementDefinition, parent, dataContext);
					break;
				case ElementType.If:
					elem =  new IfElement(documentGenerator, elementDefinition, parent, dataContext);
					break;
				case ElementType.Chart:
					elem =  new ChartElement(documentGenerator, elementDefinition, parent, dataContext);
					break;
				case ElementType.Hyperlink:
					elem =  new HyperlinkElement(documentGenerator, elementDefinition, parent, dataContext);
					break;
				case ElementType.SummaryField:
					elem =  new SummaryFieldElement(documentGenerator, elementDefinition, parent, dataContext);
					break;
				case ElementType.SubDocument:
					elem = new SubDocumentElement(documentGenerator, elementDefinition, parent, dataContext);
					break;
				default:
					throw new Exception(string.Format(Resources.ErrNoSuchElementType, elementDefinition.GetElementType()));
			}
			return elem;
		}

		/// <summary>
		/// Called from <see cref="DocumentGenerator"/> to perform one-time initialization of this element based on its definition.
		/// </summary>
		internal void Initialize()
		{
			// Definition data such as format strings and bindings must be copied first, because
			// OnInitialize and value-change handling read them.
			OnLoadDefinitionData();
			OnInitialize();
			var args = new ElementInitializeEventArgs(this);
			// Listeners are only notified once the element is fully populated.
			GetGenerator().OnElementInitialize(args);
		}

		/// <summary>
		/// Called when the element is created from its definition. 
		/// This method is called once, before <see cref="OnInitialize"/>.
		/// </summary>
		protected virtual void OnLoadDefinitionData()
		{
		}

		/// <summary>
		/// Casts this <see cref="ElementBase"/> instance to <see cref="FieldElement"/>.
		/// </summary>
		/// <returns>this</returns>
		public FieldElement AsField() { return (FieldElement)this; }
		
		/// <summary>
		/// Casts this <see cref="ElementBase"/> instance to <see cref="ListElement"/>.
		/// </summary>
		/// <returns>this</returns>
		public ListElement AsList(){ return (ListElement)this; }

		/// <summary>
		/// Casts this <see cref="ElementBase"/> instance to <see cref="ImageElement"/>.
		/// </summary>
		/// <returns>this</returns>
		public ImageElement AsImage() { return (ImageElement)this; }
		
		/// <summary>
		/// Casts this <see cref="ElementBase"/> instance to <see cref="IfElement"/>.
		/// </summary>
		/// <returns>this</returns>
		public IfElement AsIf() { return (IfElement)this; }

		/// <summary>
		/// Casts this <see cref="ElementBase"/> instance to <see cref="GroupElement"/>.
		/// </summary>
		/// <returns>this</returns>
		public GroupElement AsGroup() { return (GroupElement)this; }	
		
		/// <summary>
		/// Casts this <see cref="ElementBase"/> instance to <see cref="ChartElement"/>.
		/// </summary>
		/// <returns>this</returns>
		public ChartElement AsChart() { return (ChartElement)this; }

		/// <summary>
		/// Casts this <see cref="ElementBase"/> instance to <see cref="SubDocumentElement"/>.
		/// </summary>
		/// <returns>this</returns>
		public SubDocumentElement AsSubDocument() { return (SubDocumentElement)this; }
		/// <summary>
		/// Called when element is populated with bound data.
		/// </summary>
		protected abstract void OnInitialize();
	}
}

using System.Collections.Generic;
using System.Xml;

namespace Cyledex.Word.Model.Definitions
{
	/// <summary>
	/// XML definition of an element of type 'List'.
	/// </summary>
	public class ListElementDefinition : BindableElementDefinition
	{
		#region Fields

		/// <summary>
		/// List of sort expressions to be used when element definition instance is List.
		/// </summary>
		private IList<SortDescriptorDefinition> sortExpressions;

		/// <summary>
		/// Mode that specifies how list should be rendered
		/// </summary>
		private ListRenderMode renderMode;
		#endregion Fields

		/// <summary>
		/// Initializes a new instance of the <see cref="ListElementDefinition"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator where the definition belongs.</param>
		internal ListElementDefinition(DocumentGenerator documentGenerator)
			: base(documentGenerator)
		{
		}

		internal override ElementType GetElementType()
		{
			return ElementType.List;
		}

		/// <summary>
		/// Gets or sets the sort being applied to list-like elements.
		/// </summary>
		/// <value>The sort expressions.</value>
		public IList<SortDescriptorDefinition> SortDescriptors
		{
			get { return this.sortExpressions; }
			set { this.sortExpressions = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating how list elements should be rendered.
		/// </summary>
		/// <value>The render mode.</value>
		public ListRenderMode RenderMode
		{
			get { return this.renderMode; }
			set { this.renderMode = value; }
		}
		
		protected override void OnDeserialize(XmlElement elementXElement)
		{
			base.OnDeserialize(elementXElement);

			// The list is rebuilt on every load, so it is empty rather than null when there are no
			// sort nodes.
			this.SortDescriptors = new List<SortDescriptorDefinition>();

			XmlNodeList sortNodes = elementXElement.SelectNodes(Resources.ChildElementSort);
			foreach (XmlElement node in sortNodes)
			{
				BindingDefinition sourceBinding = BindingDefinition.Load(this.GetGenerator(), node, Resources.ChildElementSortBinding);
				// The direction is stored in the XML as an integer cast to the enum, so an
				// undefined number is accepted as-is and a missing attribute makes int.Parse
				// throw.
				SortDirection direction = (SortDirection)int.Parse(XmlAttributeHelpers.GetAttribute(node, Resources.AttrSortDirection));

				var associatedToSortDescriptor = new SortDescriptorDefinition(sourceBinding, direction);
				this.SortDescriptors.Add(associatedToSortDescriptor);
			}
			
			{
				string renderModeStr = XmlAttributeHelpers.GetAttribute(elementXElement, Resources.AttrRenderMode);
				// A missing render mode falls back to Unknown (items loaded arbitrarily); any other
				// value has to be an integer enum value.
				RenderMode = string.IsNullOrEmpty(renderModeStr) ? ListRenderMode.Unknown : (ListRenderMode)int.Parse(renderModeStr);
			}
		}
	}
}

using System.Xml;

namespace Cyledex.Word.Model.Definitions
{
	/// <summary>
	/// XML definition of an element of type 'Group'.
	/// </summary>
	public class GroupElementDefinition : ListElementDefinition
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GroupElementDefinition"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator where the definition belongs.</param>
		internal GroupElementDefinition(DocumentGenerator documentGenerator) : base(documentGenerator)
		{
		}

		internal override ElementType GetElementType()
		{
			return ElementType.Group;
		}

		private BindingDefinition groupByBinding;
		/// <summary>
		/// Gets the binding by which the items are grouped.
		/// </summary>
		public BindingDefinition GroupByBinding
		{
			get { return this.groupByBinding; }
			private set { this.groupByBinding = value; }
		}
		
		protected override void OnDeserialize(XmlElement elementXElement)
		{
			base.OnDeserialize(elementXElement);
			// Unbound is set by the base deserialization, so it has to run first.
			if (!this.Unbound)
			{
				this.GroupByBinding = BindingDefinition.Load(this.GetGenerator(), elementXElement, Resources.ChildElementGroupByBinding);
			}
		}
	}
}

using System.Xml;

namespace Cyledex.Word.Model.Definitions
{
	/// <summary>
	/// XML definition of an element of type 'SummaryField'.
	/// </summary>
	public class SummaryFieldElementDefinition : FieldElementDefinition
	{
		#region Fields

		private BindingDefinition aggregateBinding;
		private AggregateFunction aggregateFunction;
		private bool ignoreNullValues;

		#endregion Fields

		/// <summary>
		/// Initializes a new instance of the <see cref="SummaryFieldElementDefinition"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator.</param>
		internal SummaryFieldElementDefinition(DocumentGenerator documentGenerator)
			: base(documentGenerator)
		{
		}

		internal override ElementType GetElementType()
		{
			return ElementType.SummaryField;
		}

		/// <summary>
		/// Gets the binding to the property of aggregate values.
		/// </summary>
		/// <value>The aggregate binding.</value>
		public BindingDefinition AggregateBinding
		{
			get { return this.aggregateBinding; }
			private set { this.aggregateBinding = value; }
		}

		/// <summary>
		/// Gets the aggregate function type.
		/// </summary>
		/// <value>The aggregate function.</value>
		public AggregateFunction AggregateFunction
		{
			get { return this.aggregateFunction; }
			private set { this.aggregateFunction = value; }
		}

		/// <summary>
		/// Gets a value indicating whether to ignore null values in aggregate function routines.
		/// </summary>
		/// <value><c>true</c> if null values should be ignored during calculation; otherwise, <c>false</c>.</value>
		public bool IgnoreNullValues
		{
			get { return ignoreNullValues; }
			set { ignoreNullValues = value; }
		}

		protected override void OnDeserialize(XmlElement elementXElement)
		{
			// The base Field deserialization also loads the format string used for the aggregated
			// result.
			base.OnDeserialize(elementXElement);

			{
				AggregateBinding = BindingDefinition.Load(this.GetGenerator(), elementXElement, Resources.ChildElementAggregateBinding);
			}

			{
				string aggrFunctionStr = XmlAttributeHelpers.GetAttribute(elementXElement, Resources.AttrAggregateFunction);
				// The aggregate function is required as an integer enum value; a missing attribute
				// makes int.Parse throw.
				AggregateFunction = (AggregateFunction)int.Parse(aggrFunctionStr);
			}

			{
				string ignoreNullValuesStr = XmlAttributeHelpers.GetAttribute(elementXElement, Resources.AttrIgnoreNullValues);
				// The flag defaults to false unless the attribute matches the lookup value.
				IgnoreNullValues = XmlAttributeHelpers.IsEqualToLookupValue(ignoreNullValuesStr);
			}
		}
	}
}

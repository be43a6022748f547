using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Definitions;
using System.Xml.Linq;
using Cyledex.CyledexTypeSystem.Data;

namespace Cyledex.Word.Model
{
    /// <summary>Represents a document element that can be bound to a hierarchical data source.</summary>
    public abstract class BindableElement : ElementBase
	{
        private ValueObjectBase valueObject;

        private BindingBase valueBinding;


        internal BindableElement(DocumentGenerator docGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext) : base(docGenerator, elementDefinition, parent, dataContext)
		{
		}

        /// <summary>Gets the <see cref="BindingBase"/> object that specifies the rules for binding of this element to a value of the data source.</summary>
        /// <seealso cref="Value"/>
        public BindingBase ValueBinding
		{
			get { return valueBinding; }
			private set { valueBinding = value; }
		}

        /// <summary>Gets or sets the object result of the binding operation.</summary>
        /// <seealso cref="ValueBinding"/>
        public object Value
		{
			get
			{
				// Null when no binding has run yet, or when the binding produced no value object.
				return GetValueObject() != null ? GetValueObject().Value : null;
			}
			set
			{
				DataKind kind;
				// Byte arrays are always treated as plain .NET objects, even when the binding is
				// XML or typed, so binary content is never routed through those models.
				if (value is byte[])
				{
                    kind = DataKind.DotNetObject; 
				}
				else 
				if (ValueBinding != null)
				{
					kind = ValueBinding.DataKind;
				}
                else
                if (value is XObject)
                {
                    kind = DataKind.Xml;
                }
				else
                if (value is DtsValueBase)
                {
                    kind = DataKind.DtsObject;
                }
                else
                {
                    kind = DataKind.DotNetObject;
                }
                // Goes through SetValueObject so subclasses get OnValueObjectChanged for values
                // assigned directly as well.
                SetValueObject(ValueObjectBase.CreateUntyped(value, kind));
            }
		}

        internal ValueObjectBase GetValueObject()
        {
            return valueObject;
        }

        internal void SetValueObject(ValueObjectBase vo)
        {
            this.valueObject = vo;
            // Notify after storing, so overrides read the new value object.
            OnValueObjectChanged();
        }

		/// <summary>Gets a value indicating whether the <see cref="ValueBinding"/> has been specified.</summary>
        /// <returns><see langword="false"/> if <see cref="ValueBinding"/> is not <see langword="null"/>; otherwise, <see langword="true"/>.</returns>
        /// <seealso cref="ValueBinding"/>
        public bool Unbound
		{
			get
			{
                return ((BindableElementDefinition)GetDefinition()).Unbound;
			}
		}

        /// <exclude/>
        protected override void OnInitialize()
		{
            // Unbound elements keep whatever Value was assigned, or null.
            if (ValueBinding != null)
            {
                BindingResult bindingResult = ValueBinding.GetResult();
                if (!bindingResult.IsSuccessful)
                {
                    // A failed binding is recorded as an error but does not stop processing; the
                    // null value object is still stored below.
                    GetGenerator().AddError(Severity.Error, string.Format(@"Document generation failed due to invalid data source binding: {0}", bindingResult.ErrorMessage));
                }
                SetValueObject(bindingResult.ValueObject);
            }
        }

        /// <exclude/>
        protected virtual void OnValueObjectChanged()
        {
        }

        /// <exclude/>
        protected override void OnLoadDefinitionData()
        {
            base.OnLoadDefinitionData();
            BindableElementDefinition bindableElementDefinition = (BindableElementDefinition)GetDefinition();
            // ValueBinding stays null when unbound; CreateBinding also returns null for a missing
            // definition.
            if (!Unbound)
            {
                ValueBinding = BindingBase.CreateBinding(this, bindableElementDefinition.ValueBinding);
            }
        } 

        /// <exclude/>
        public override string ToString()
		{
			return base.ToString();
        }
    }
}

using System;
using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;

namespace Cyledex.Documents.Reporting.Model
{
    /// <summary>Base class for all document elements (written from Cyledex.Word's ElementBase).</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class ElementBase
    {
        internal ElementDefinitionBase _elementDefinition;
        internal DocumentGenerator _container;

        internal ElementBase(DocumentGenerator documentGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
        {
            _elementDefinition = elementDefinition;
            _container = documentGenerator;
            Parent = parent;
            DataContext = dataContext;
        }

        internal ElementDefinitionBase GetDefinition()
        {
            return _elementDefinition;
        }

        internal DocumentGenerator GetDocumentGenerator()
        {
            return _container;
        }

        /// <summary>Gets the name of the element, specified by a user.</summary>
        public string Name { get { return GetDefinition().Name; } }

        /// <summary>Gets the parent of this element.</summary>
        public ElementBase Parent { get; private set; }

        /// <summary>Gets the data context the element was created in.</summary>
        public DataContext DataContext { get; private set; }

        /// <summary>Instantiates the typed element of a definition.</summary>
        internal static ElementBase Create(DocumentGenerator documentGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
        {
            switch (elementDefinition.GetElementType())
            {
                case ElementType.Field:
                    return new FieldElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.List:
                    return new ListElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.Group:
                    return new GroupElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.Image:
                    return new ImageElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.If:
                    return new IfElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.Chart:
                    return new ChartElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.Hyperlink:
                    return new HyperlinkElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.SummaryField:
                    return new SummaryFieldElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.SubDocument:
                    return new SubDocumentElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.Barcode:
                    return new BarcodeElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.Label:
                    return new LabelElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.Var:
                    return new VarElement(documentGenerator, elementDefinition, parent, dataContext);
                case ElementType.Context:
                    return new ContextElement(documentGenerator, elementDefinition, parent, dataContext);
                default:
                    throw new Exception(string.Format("Unknown element type: {0}.", elementDefinition.GetElementType()));
            }
        }

        /// <summary>Copies the definition's data, binds the element and notifies the listeners.</summary>
        internal void Initialize()
        {
            OnLoadDefinitionData();
            OnInitialize();
            GetDocumentGenerator().OnElementInitialize(new ElementInitializeEventArgs(this));
        }

        /// <summary>Called once, before <see cref="OnInitialize"/>, when the element is created from its definition.</summary>
        protected virtual void OnLoadDefinitionData()
        {
        }

        /// <summary>Called when the element is populated with bound data.</summary>
        protected abstract void OnInitialize();
    }

    /// <summary>Represents a document element that can be bound to a data source (written from Cyledex.Word's BindableElement).</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class BindableElement : ElementBase
    {
        internal ValueObjectBase _valueObject;

        internal BindableElement(DocumentGenerator documentGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
            : base(documentGenerator, elementDefinition, parent, dataContext)
        {
        }

        /// <summary>Gets the binding of this element's value.</summary>
        public BindingBase ValueBinding { get; private set; }

        /// <summary>Gets or sets the result of the binding.</summary>
        public object Value
        {
            get { return _valueObject != null ? _valueObject.Value : null; }
            set
            {
                DataKind kind;
                if (value is byte[])
                    kind = DataKind.DotNetObject;
                else if (ValueBinding != null)
                    kind = ValueBinding.DataKind;
                else if (value is System.Xml.Linq.XObject)
                    kind = DataKind.Xml;
                else if (value is Cyledex.CyledexTypeSystem.Data.DtsValueBase)
                    kind = DataKind.DtsObject;
                else
                    kind = DataKind.DotNetObject;
                SetValue(ValueObjectBase.CreateWithoutType(value, kind));
            }
        }

        internal ValueObjectBase GetValueObject()
        {
            return _valueObject;
        }

        internal void SetValue(ValueObjectBase valueObject)
        {
            _valueObject = valueObject;
            OnValueObjectChanged();
        }

        /// <summary>Gets whether the definition leaves this element unbound.</summary>
        public bool Unbound
        {
            get { return ((BindableElementDefinition)GetDefinition()).Unbound; }
        }

        protected override void OnInitialize()
        {
            if (ValueBinding != null)
            {
                BindingResult bindingResult = ValueBinding.GetResult(DataContext);
                if (!bindingResult.IsSuccessful)
                    GetDocumentGenerator().AddMessage(Severity.Error, string.Format("Document generation failed due to invalid data source binding: {0}", bindingResult.ErrorMessage));
                SetValue(bindingResult.ValueObject);
            }
        }

        protected virtual void OnValueObjectChanged()
        {
        }

        protected override void OnLoadDefinitionData()
        {
            base.OnLoadDefinitionData();
            if (!Unbound)
                ValueBinding = BindingBase.Create(this, ((BindableElementDefinition)GetDefinition()).ValueBinding);
        }
    }
}

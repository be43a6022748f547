using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>An element that shows a single value as text.</summary>
    internal interface ITextPlaceholderElement : IBindableElement
    {
        IFormattingInfo FormattingInfo { get; set; }

        Result DisplayResult { get; }
    }

    /// <summary>An element whose children see a data context it produces.</summary>
    internal interface IDataContextProducingElement
    {
    }

    internal interface IConditionalElement : IBindableElement
    {
        bool Invert { get; set; }
    }

    internal interface IImageElement : IBindableElement
    {
    }

    internal interface ICompositeElement : IBindableElement
    {
        ElementCollection Elements { get; }

        ResultProvider DataContextProvider { get; }
    }

    internal interface IModelTreeNode
    {
    }

    /// <summary>Something that holds element infos: a story info or a composite element info.</summary>
    internal interface IElementContainerInfo
    {
        IList<ElementInfo> Elements { get; }

        void AddElement(ElementInfo element);
    }

    /// <summary>How a value is turned into text.</summary>
    [ComVisible(true)]
    public interface IFormattingInfo
    {
    }

    [ComVisible(true)]
    public class NumberFormattingInfo : IFormattingInfo
    {
        public NumberFormattingInfo(string formatString)
        {
            FormatString = formatString;
        }

        public string FormatString { get; }

        public override string ToString() => FormatString;
    }

    [ComVisible(true)]
    public class DateTimeFormattingInfo : IFormattingInfo
    {
        public DateTimeFormattingInfo(string formatString)
        {
            FormatString = formatString;
        }

        public string FormatString { get; }

        public override string ToString() => FormatString;
    }

    /// <summary>Identifies a story within its template.</summary>
    [ComVisible(true)]
    public interface IStoryIdentifier
    {
    }

    /// <summary>The main text of a Word document.</summary>
    [ComVisible(true)]
    public sealed class BodyStoryIdentifier : IStoryIdentifier
    {
        public static BodyStoryIdentifier Instance { get; } = new BodyStoryIdentifier();

        private BodyStoryIdentifier()
        {
        }

        public override string ToString() => "Body";
    }

    /// <summary>A message about a design-time result: an error, a warning or an information.</summary>
    [ComVisible(true)]
    public class Diagnostic
    {
        private Diagnostic(DiagnosticSeverity severity, string message)
        {
            Severity = severity;
            Message = message;
        }

        internal static Diagnostic Error(string message) => new Diagnostic(DiagnosticSeverity.Error, message);

        internal static Diagnostic Warning(string message) => new Diagnostic(DiagnosticSeverity.Warning, message);

        public DiagnosticSeverity Severity { get; }

        public string Message { get; }

        public override string ToString() => $"{Severity}: {Message}";
    }

    /// <summary>A list element: its content is repeated for each item of its bound collection.</summary>
    [ComVisible(true)]
    public class ListElement : RepeaterElement, IDataContextProducingElement
    {
        private ResultProvider _dataContextProvider;

        public ListElement(string id) : base(id)
        {
        }

        internal ListElement(ListElementModel listMdo) : base(listMdo)
        {
        }

        internal override ElementType Type => ElementType.List;

        internal override ResultProvider DataContextProvider => _dataContextProvider ??= OwnerTemplate.GetResultProviderFactory().CreateListBinding(this);

        public override ElementDisplayInfo DisplayInfo
        {
            get
            {
                string name = GetElementTypeName(Type);
                return new ElementDisplayInfo(name, name + Resources.DisplayInfoArrow + (ValueBinding?.ToDisplayString() ?? Resources.NoBinding) + Resources.DisplayInfoFinishQuote);
            }
        }

        private protected override void OnLoadCompleted()
        {
            _dataContextProvider = null;
            base.OnLoadCompleted();
        }

        private protected override void OnCompilationDone()
        {
            _dataContextProvider = null;
            base.OnCompilationDone();
        }
    }

    /// <summary>The code, name and origin of a label whose translation a label element shows.</summary>
    [ComVisible(true)]
    public class LabelValue
    {
        public LabelValue(string code, string name = null, string origin = null)
        {
            Code = code;
            Name = name;
            Origin = origin;
        }

        public string Code { get; }

        public string Name { get; }

        /// <summary>Where the label was picked: "#DataSource:Path", "!:" or null when typed by hand.</summary>
        public string Origin { get; }

        public override string ToString() => Code;
    }

    /// <summary>An element that shows the translation of a label.</summary>
    [ComVisible(true)]
    public class LabelElement : Element
    {
        private LabelValue _value;

        public LabelElement(string id) : base(id)
        {
        }

        internal LabelElement(LabelDataObject labelMdo) : base(labelMdo)
        {
            _value = labelMdo.GetLabelValue();
        }

        internal override ElementType Type => ElementType.Label;

        public LabelValue Value
        {
            get => _value;
            set
            {
                if (_value == value)
                    return;
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        public override ElementDisplayInfo DisplayInfo
        {
            get
            {
                string name = GetElementTypeName(Type);
                return new ElementDisplayInfo(name, name + Resources.DisplayInfoArrow + (Value?.Code ?? Resources.NoBinding) + Resources.DisplayInfoFinishQuote);
            }
        }

        protected override void OnCopyPropertiesFrom(Element sourceElement)
        {
            base.OnCopyPropertiesFrom(sourceElement);
            _value = ((LabelElement)sourceElement)._value;
        }
    }

    /// <summary>An element that stores the value of its binding under its name for the elements after it.</summary>
    [ComVisible(true)]
    public class VarElement : BindableElement
    {
        public VarElement(string id) : base(id)
        {
        }

        internal VarElement(VarDataObject varMdo) : base(varMdo)
        {
        }

        internal override ElementType Type => ElementType.Var;

        public override ElementDisplayInfo DisplayInfo
        {
            get
            {
                string name = GetElementTypeName(Type);
                return new ElementDisplayInfo(name, name + Resources.DisplayInfoArrow + Name + " = " + (ValueBinding?.ToDisplayString() ?? Resources.NoBinding) + Resources.DisplayInfoFinishQuote);
            }
        }
    }

    /// <summary>An element that draws its bound value as a barcode.</summary>
    [ComVisible(true)]
    public class BarcodeElement : BindableElement, IImageElement
    {
        private BarcodeSymbology _symbology;

        /// <summary>A new barcode is a QR Code, the product's default (as Cyledex.Documents' BarcodeElementDefinition).</summary>
        public BarcodeElement(string id) : base(id)
        {
            _symbology = BarcodeSymbology.QrCode;
        }

        internal BarcodeElement(BarcodeElementModel barcodeMdo) : base(barcodeMdo)
        {
            _symbology = barcodeMdo.GetBarcodeSymbology();
        }

        internal override ElementType Type => ElementType.Barcode;

        public BarcodeSymbology Symbology
        {
            get => _symbology;
            set
            {
                if (_symbology == value)
                    return;
                _symbology = value;
                OnPropertyChanged(nameof(Symbology));
            }
        }

        public override ElementDisplayInfo DisplayInfo
        {
            get
            {
                string name = GetElementTypeName(Type);
                return new ElementDisplayInfo(name, name + Resources.DisplayInfoArrow + (ValueBinding?.ToDisplayString() ?? Resources.NoBinding) + Resources.DisplayInfoFinishQuote);
            }
        }

        protected override void OnCopyPropertiesFrom(Element sourceElement)
        {
            base.OnCopyPropertiesFrom(sourceElement);
            _symbology = ((BarcodeElement)sourceElement)._symbology;
        }
    }

    /// <summary>A document object an element's format can be overridden on (a cell, a shape, ...).</summary>
    [ComVisible(true)]
    public interface IDocumentObject
    {
        int Id { get; }

        string Name { get; }
    }

    /// <summary>A format property of a document object.</summary>
    [ComVisible(true)]
    public interface IDocumentObjectProperty
    {
        string Name { get; }

        DocumentObjectPropertyType PropertyType { get; }

        string CategoryDescription { get; }
    }

    /// <summary>
    /// The document objects and properties a template's format overrides can use. Public: the
    /// Excel and Word add-ins' template controllers expose theirs publicly.
    /// </summary>
    [ComVisible(true)]
    public interface IDocumentObjectPropertyProvider
    {
        IEnumerable<IDocumentObject> GetRegisteredDocumentObjects();

        IEnumerable<IDocumentObjectProperty> GetDocumentObjectProperties(IDocumentObject documentObject);
    }

    /// <summary>Sets a format property of a document object from the value of a binding.</summary>
    [ComVisible(true)]
    public class DocumentObjectPropertyOverride : ModelObject
    {
        private IDocumentObject _targetObject;
        private IDocumentObjectProperty _targetProperty;
        private Binding _binding;
        private BindingSite _bindingSite;

        public DocumentObjectPropertyOverride()
        {
        }

        internal DocumentObjectPropertyOverride(DocumentObjectPropertyOverride2 overrideMdo) : base(overrideMdo)
        {
            _targetObject = overrideMdo.TargetObject;
            _targetProperty = overrideMdo.TargetProperty;
            if (overrideMdo.Binding != null)
                Binding = new Binding(overrideMdo.Binding);
        }

        public IDocumentObject TargetObject
        {
            get => _targetObject;
            set
            {
                if (_targetObject == value)
                    return;
                _targetObject = value;
                OnPropertyChanged(nameof(TargetObject));
            }
        }

        public IDocumentObjectProperty TargetProperty
        {
            get => _targetProperty;
            set
            {
                if (_targetProperty == value)
                    return;
                _targetProperty = value;
                OnPropertyChanged(nameof(TargetProperty));
            }
        }

        public Binding Binding
        {
            get => _binding;
            set => Binding.SetBinding(BindingSite, nameof(Binding), ref _binding, value, OnBindingPropertyChanged);
        }

        internal BindingSite BindingSite => _bindingSite ??= new BindingSite(this, BindingSiteKind2.DocumentObjectPropertyOverride);

        internal DocumentObjectPropertyOverride Copy()
        {
            return new DocumentObjectPropertyOverride { TargetObject = TargetObject, TargetProperty = TargetProperty, Binding = Binding?.CloneDeep() };
        }

        private void OnBindingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Binding));
        }
    }

    [ComVisible(true)]
    public class DocumentObjectPropertyOverrideCollection : ModelObjectCollection<DocumentObjectPropertyOverride>
    {
        internal DocumentObjectPropertyOverrideCollection(Element owner) : base(owner)
        {
        }
    }
}

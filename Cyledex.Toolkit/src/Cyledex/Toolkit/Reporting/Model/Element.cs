/*
 * Element is the abstract base for report template elements. It holds an id, an optional name and
 * a collection of document object property overrides, and raises property-change notifications
 * when the name or that collection changes. Concrete elements are built either from a bare id or
 * from a data object, through the static Create factories, which pick the subclass from an
 * ElementType or from the data object's runtime type. Once attached to a template, the element
 * registers itself with the owner template. CopyPropertiesFrom copies state from another element
 * of the same type while template change notifications are held back, then reports one change.
 * Static helpers map ElementType values to display names and to a composite flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

namespace Cyledex.Toolkit.Reporting.Model
{
	/// <summary>
	/// Represents an element in a report template document.
	/// </summary>
	[ComVisible(true)]
	public abstract class Element : ModelObject, IDisplayableElement, ICopyableElement, INotifyPropertyChanged
	{
		#region Constructors

		/// <summary>
		/// Rejects a null, empty or whitespace id with ArgumentException before any state is set,
		/// so a newly built element never starts with a blank Id.
		/// </summary>
		private protected Element(string id)
		{
			if (string.IsNullOrWhiteSpace(id))
				throw new ArgumentException(Strings.ArgumentMustBeValidNonEmptyString);

			Id = id;
			DocumentObjectPropertyOverrides = new DocumentObjectPropertyOverrideCollection(this);
			DocumentObjectPropertyOverrides.CollectionChanged += OnDocumentObjectPropertyOverridesCollectionChanged;
		}

		/// <summary>
		/// Rebuilds an element from its data object after the base constructor has consumed it,
		/// applying the same blank-id rule to mdo.Id.
		/// </summary>
		private protected Element(DataObjects.Element mdo) :base(mdo)
		{
			if (string.IsNullOrWhiteSpace(mdo.Id))
				throw new ArgumentException(Strings.ArgumentMustBeValidNonEmptyString);

			Id = mdo.Id;
			Name = mdo.Name;

			DocumentObjectPropertyOverrides = new DocumentObjectPropertyOverrideCollection(this);
			// Each stored override is wrapped in a new DocumentObjectPropertyOverride and added to
			// this element's collection, which is owned by this element.
			foreach (DocumentObjectPropertyOverride documentObjectPropertyOverride in mdo.DocumentObjectPropertyOverrides.Select(p => new DocumentObjectPropertyOverride(p)))
			{
				DocumentObjectPropertyOverrides.Add(documentObjectPropertyOverride);
			}
			// Subscribing only after the loading loop means the loaded overrides raise no
			// notifications through OnDocumentObjectPropertyOverridesCollectionChanged.
			DocumentObjectPropertyOverrides.CollectionChanged += OnDocumentObjectPropertyOverridesCollectionChanged;
		}
		#endregion

		#region Properties

		/// <summary>
		/// CopyPropertiesFrom compares this value to reject copies between different element kinds;
		/// FieldElement, for example, returns ElementType.Field.
		/// </summary>
		internal abstract ElementType Type { get; }

		/// <summary>
		/// Gets the display information of this element.
		/// </summary>
		public abstract ElementDisplayInfo DisplayInfo { get; }

		/// <summary>
		/// Gets or sets the optional name of this element. This property could be used as an additional info for the element.
		/// </summary>
		public string Name
		{
			get => _name;
			set
			{
				// Assigning an equal string returns early, so OnNameChanged and PropertyChanged
				// fire only on a real change; the comparison is ordinal, so "a" to "A" counts as a
				// change.
				if(_name==value)
					return;

				// The old value is kept before overwriting so the hook receives both the old and
				// the new name.
				var oldValue = _name;
				_name = value;
				OnNameChanged(oldValue, _name);
				OnPropertyChanged(nameof(Name));
			}
		}

		/// <summary>
		/// Gets the parent element of this element. If this element is top-level Element <see cref="ParentElement"/> is null;
		/// </summary>
		public CompositeElement ParentElement => ParentModelObject as CompositeElement;

		/// <summary>
		/// Gets the story that contains this element.
		/// </summary>
		public Story Story => GetAncestor<Story>() ?? throw new Exception(string.Format(Strings.DanglingObjectFoundDuringOperation, this));

		/// <summary>
		/// Gets the identifier of the element.
		/// </summary>
		public string Id { get; private set; }

		/// <summary>
		/// Gets the document object overrides collection for the current element <see cref="DocumentObjectPropertyOverride"/>.
		/// </summary>
		public DocumentObjectPropertyOverrideCollection DocumentObjectPropertyOverrides { get; }

		#endregion

		/// <summary>
		/// Subclass hook with an empty default; the Name setter calls it before raising
		/// PropertyChanged.
		/// </summary>
		private protected virtual void OnNameChanged(string oldName, string newName) { }
		/// <inheritdoc/>
		private protected override void OnAttach()
		{
			// Only an element attached to a template registers with OwnerTemplate; the base attach
			// logic runs afterwards in either case.
			if (IsAttachedToTemplate)
			{
				OwnerTemplate.AttachElement(this);
			}
			base.OnAttach();
		}

		/// <inheritdoc/>
		private protected override void OnDetachedFromTemplate()
		{
			// A removed element is no longer found by its id.
			OwnerTemplate.DetachElement(this);
			base.OnDetachedFromTemplate();
		}

		/// <summary>
		/// Called when the element's Id changes.
		/// </summary>
		/// <param name="newId">The new id of the element.</param>
		internal void UpdateId(string newId) => Id = newId;

		/// <inheritdoc/>
		/// <para>Additionally to the validators provided by the <see cref="ModelObject"/> class the element objects provide a validator for the document object overrides.</para>
		private protected override IEnumerable<IValidator> GetValidators()
		{
			// Base validators are yielded first, and the override validator comes last.
			foreach (var basicValidator in base.GetValidators())
			{
				yield return basicValidator;					//Validator from ModelObject		
			}		

			// Adds a child-rule validator that checks each entry of
			// DocumentObjectPropertyOverrides.
			yield return ChildRuleValidator<Element, DocumentObjectPropertyOverride>.Create(nameof(DocumentObjectPropertyOverrides), "<unreadable>", p => p.DocumentObjectPropertyOverrides);
		}
		/// <inheritdoc/>
		private protected override void OnChildAdded(ModelObject sender)
		{
			// Only an added override child raises a DocumentObjectPropertyOverrides change here;
			// other children go straight to the base handler.
			if (sender is DocumentObjectPropertyOverride)
			{
				OnPropertyChanged(nameof(DocumentObjectPropertyOverrides));
			}
			base.OnChildAdded(sender);
		}

		/// <summary>
		/// Any add, remove or reset in the override collection is reported as a change of the whole
		/// DocumentObjectPropertyOverrides property.
		/// </summary>
		private void OnDocumentObjectPropertyOverridesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged(nameof(DocumentObjectPropertyOverrides));
		}

		/// <summary>
		/// Copies the name, appends a copy of each source override after any overrides already
		/// present, and copies attached property values. Subclasses call this base version first
		/// and then copy their own fields, as FieldElement does with its formatting info.
		/// </summary>
		protected virtual void OnCopyPropertiesFrom(Element sourceElement)
		{
			Name = sourceElement.Name;
			foreach(var documentObjectPropertyOverride in sourceElement.DocumentObjectPropertyOverrides)
			{
				var copy = documentObjectPropertyOverride.Copy();
				DocumentObjectPropertyOverrides.Add(copy);
			}
			AttachedPropertyBag.CopyAllValues(source: sourceElement, target: this);
		}

		internal void CopyPropertiesFrom(Element sourceElement)
		{
			// A mismatched kind, such as copying a Field into a List, throws before any state
			// changes.
			if(Type != sourceElement.Type)
				throw new Exception(String.Format(Strings.UnexpectedElementTypeInCopyPropertiesFrom, Type, sourceElement.Type));
 
			if (IsAttachedToTemplate)
			{
				// Suppression keeps the individual name and override changes made during the copy
				// from each raising an element-changed notification.
				OwnerTemplate.GetElementChangingTracker().SuppressElementChangedNotification();
			}

			try
			{
				// The finally block resumes notifications even if the copy throws, so the tracker
				// is not left suppressed.
				OnCopyPropertiesFrom(sourceElement);
			}
			finally
			{
				if (IsAttachedToTemplate)
				{
					OwnerTemplate.GetElementChangingTracker().ResumeElementChangedNotification();
				}
			}

			if (IsAttachedToTemplate)
			{
				// One change notification is sent for the whole copy; it is skipped when the copy
				// threw, because the exception leaves the method first.
				OwnerTemplate.GetElementChangingTracker().OnElementChanged(this);
			}
		}

		/// <summary>
		/// The is-checks run in order and the first match wins, so a data object type deriving from
		/// an earlier-checked type is built as that earlier element. Null or unlisted types reach
		/// the final branch and throw ValueOfUnsupportedTypeException.
		/// </summary>
		internal static Element Create(DataObjects.Element elementMDO)
		{
			Element element;

			// Evaluate field element.
			if (elementMDO is FieldElementModel field)
				element = new FieldElement(field);
			// Evaluate list element.
			else if (elementMDO is ListElementModel list)
				element = new ListElement(list);
			// Evaluate group element.
			else if (elementMDO is GroupRepeaterElement group)
				element = new GroupElement(group);
			// Evaluate image element.
			else if (elementMDO is ImageElementModel image)
				element = new ImageElement(image);
			// Evaluate if element.
			else if (elementMDO is IfElementModel ifElement)
				element = new IfElement(ifElement);
			// Evaluate chart element.
			else if (elementMDO is ChartModel chart)
				element = new ChartElement(chart);
			// Evaluate hyperlink element.
			else if (elementMDO is HyperlinkElementModel hyperlink)
				element = new HyperlinkElement(hyperlink);
			// Evaluate summary field element.
			else if (elementMDO is SummaryFieldModel summaryField)
				element = new SummaryFieldElement(summaryField);
			else if (elementMDO is SubDocumentElementModel subReport)
				element = new SubDocumentElement(subReport);
			// Evaluate barcode element.
			else if (elementMDO is BarcodeElementModel barcode)
				element = new BarcodeElement(barcode);
			// Evaluate label element.
			else if (elementMDO is LabelDataObject label)
				element = new LabelElement(label);
			// Evaluate var element.
			else if (elementMDO is VarDataObject var)
				element = new VarElement(var);
			else if (elementMDO is ContextElementModel context)
				element = new ContextElement(context);
			else
			{
				throw new ValueOfUnsupportedTypeException(elementMDO);
			}

			return element;
		}

		/// <summary>
		/// Builds an empty element of the requested kind; only the Image case sets a property,
		/// giving new images SizeMode FitPlaceholder. Unlisted values throw.
		/// </summary>
		internal static Element Create(ElementType elementType, string elementId)
		{
			switch (elementType)
			{
				case ElementType.Field:
					return new FieldElement(elementId);

				case ElementType.List:
					return new ListElement(elementId);

				case ElementType.Group:
					return new GroupElement(elementId);

				case ElementType.Image:
					return new ImageElement(elementId)
					{
						SizeMode = ImageSizeMode.FitPlaceholder
					};

				case ElementType.If:
					return new IfElement(elementId);

				case ElementType.Chart:
					return new ChartElement(elementId);

				case ElementType.Hyperlink:
					return new HyperlinkElement(elementId);

				case ElementType.SummaryField:
					return new SummaryFieldElement(elementId);

				case ElementType.SubDocument:
					return new SubDocumentElement(elementId);

				case ElementType.Barcode:
					return new BarcodeElement(elementId);

				case ElementType.Label:
					return new LabelElement(elementId);

				case ElementType.Var:
					return new VarElement(elementId);

				case ElementType.Context:
					return new ContextElement(elementId);

				default:
					throw new Exception(String.Format(Strings.UnexpectedElementTypeOn1ParamObject, elementType));
			}
		}

		/// <summary>
		/// Types are compared exactly, so a subclass of a listed element type is not matched and
		/// throws instead of mapping to its base kind.
		/// </summary>
		internal static ElementType GetElementType<E>() where E : Element
		{
			if (typeof(E) == typeof(FieldElement))
				return ElementType.Field;

			if (typeof(E) == typeof(ListElement))
				return ElementType.List;

			if (typeof(E) == typeof(GroupElement))
				return ElementType.Group;

			if (typeof(E) == typeof(ImageElement))
				return ElementType.Image;

			if (typeof(E) == typeof(IfElement))
				return ElementType.If;

			if (typeof(E) == typeof(ChartElement))
				return ElementType.Chart;

            if (typeof(E) == typeof(HyperlinkElement))
                return ElementType.Hyperlink;

			if (typeof(E) == typeof(SummaryFieldElement))
				return ElementType.SummaryField;

			if (typeof(E) == typeof(SubDocumentElement))
				return ElementType.SubDocument;

			if (typeof(E) == typeof(BarcodeElement))
				return ElementType.Barcode;

			if (typeof(E) == typeof(LabelElement))
				return ElementType.Label;

			if (typeof(E) == typeof(VarElement))
				return ElementType.Var;

			if (typeof(E) == typeof(ContextElement))
				return ElementType.Context;

			throw new Exception(String.Format(Strings.UnexpectedElementTypeOn1ParamObject, typeof(E)));

		}

		/// <summary>
		/// Returns a fixed English name for each kind, and throws InvalidValueException for values
		/// outside the switch.
		/// </summary>
		internal static string GetElementTypeName(ElementType elementType)
		{
			switch (elementType)
			{
				case ElementType.Field:
					return "Field element";

				case ElementType.List:
					return "List element";

				case ElementType.Group:
					return "Group element";

				case ElementType.Image:
					return "Image element";

				case ElementType.If:
					return "If element";

				case ElementType.Chart:
					return "Chart element";

				case ElementType.Hyperlink:
					return "Hyperlink element";

				case ElementType.SummaryField:
					return "Summary field element";

				case ElementType.SubDocument:
					return "SubDocument element";

				case ElementType.Barcode:
					return "Barcode element";

				case ElementType.Label:
					return "Label element";

				case ElementType.Var:
					return "Variable element";

				case ElementType.Context:
					return "Context element";
			}

			throw new InvalidValueException<ElementType>(elementType);
		}

		/// <summary>
		/// List, Group, If, Hyperlink and Context count as composite kinds; the other listed kinds
		/// do not, and an unlisted value throws InvalidValueException.
		/// </summary>
		internal static bool IsCompositeElementType(ElementType elementType)
		{
			switch (elementType)
			{
				case ElementType.Field:
				case ElementType.Image:
				case ElementType.Chart:
				case ElementType.SummaryField:
				case ElementType.SubDocument:
				case ElementType.Barcode:
				case ElementType.Label:
				case ElementType.Var:
					return false;
				case ElementType.List:
				case ElementType.Group:
				case ElementType.If:
				case ElementType.Hyperlink:
				case ElementType.Context:
					return true;
			}

			throw new InvalidValueException<ElementType>(elementType);
		}

		#region Fields

		/// <summary>
		/// Backing field for Name; it stays null until a name is assigned or loaded.
		/// </summary>
		private string _name;
		#endregion
	}
}

/*
 * Base for model data objects, which form a tree where each object's parent can be set only once.
 * The owner template is found by walking up the parents. Plain and attached property writes are
 * refused while that template is frozen. SetPropertyValue adopts a newly assigned data object as a
 * child and throws if that object already has a parent. Attached properties live in a bag created
 * on first use, and the copying constructor copies every attached value from the given model
 * object.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Cyledex.Toolkit.Reporting.Model.DataObjects;

internal abstract class ModelDataObject : IAttachedPropertyHost
{
	private ReportTemplate ownerTemplate = null;
	private ModelDataObject parent = null;
	private AttachedPropertyBag _attachedPropertyBag = null;

	internal ModelDataObject()
	{
	}

	internal ModelDataObject(ModelObject modelObjectMDL)
	{
		AttachedPropertyBag.CopyAllValues(modelObjectMDL, this);
	}
	protected ReportTemplate OwnerTemplate
	{
		// Cached only once it is non-null, so a lookup that finds no template is repeated on the
		// next read.
		get => ownerTemplate ??= GetOwnerTemplate(this);
		set => ownerTemplate = value;
	}

	internal bool IsTemplateFrozen => GetIsTemplateFrozen();

	/// <summary>
	/// Returns the bag as it stands, which is null if it was never created, unlike GetPropertyBag.
	/// </summary>
	AttachedPropertyBag IAttachedPropertyHost.GetLocalPropertyBag() => _attachedPropertyBag;

	public ModelDataObject Parent
	{
		get => parent;
		protected set
		{
			// Set once only: any later assignment throws, even with the same value.
			if (parent is not null)
				throw new Exception($"Parent of instance of type {GetType()} is already set.");
			parent = value;
		}
	}

	protected virtual bool GetIsTemplateFrozen()
	{
		// An object with no template counts as not frozen.
		return OwnerTemplate?.IsTemplateFrozen ?? false;
	}

	internal static ReportTemplate GetOwnerTemplate(ModelDataObject referenceModelDataObject)
	{
		ModelDataObject mdo = referenceModelDataObject;

		do
		{
			// The object itself is checked first, so a template returns itself.
			if (mdo is ReportTemplate documentDO)
				return documentDO;

			mdo = mdo.Parent;
		} while (mdo != null);

		return null;
	}

	private void ThrowIfTemplateFrozen()
	{
		if (IsTemplateFrozen)
			throw new Exception($"Unable to change value of a property of an instance of type {GetType()} because it belongs to a TemplateDataObject with a non-null ReportResult.");
	}

	protected void SetPropertyValue<T>(ref T field, T value)
	{
		ThrowIfTemplateFrozen();

		// Equal values return early without adopting, so assigning the same child twice does not
		// throw.
		if (Equals(field, value))
			return;
		field = value;

		if (value is ModelDataObject newMDO)
		{
			if (newMDO.Parent is not null)
				throw new Exception($"Parent of instance of type {newMDO.GetType()} is already set.");
			newMDO.Parent = this;
		}
	}

	public bool TryGetAncestorOrSelf<RM>([NotNullWhen(true)] out RM runtimeModelObject) where RM : ModelDataObject
	{
		// Checks this object first, then recurses up through the parents.
		if (this is RM rmo)
		{
			runtimeModelObject = rmo;
			return true;
		}

		if (Parent != null)
			return Parent.TryGetAncestorOrSelf(out runtimeModelObject);

		runtimeModelObject = default;
		return false;
	}

	public bool IsAncestorOf(ModelDataObject modelDataObject)
	{
		// The walk starts at the given object's parent, so no object counts as its own ancestor.
		for (ModelDataObject mdo = modelDataObject.Parent; mdo != null; mdo = mdo.Parent)
		{
			if (mdo == this)
				return true;
		}

		return false;
	}

	internal static void SetParentChildRelationship(ModelDataObject parent, ModelDataObject child)
	{
		child.Parent = parent;
	}

	internal T GetAttachedPropertyValue<MO, T>(AttachedProperty<MO, T> attachedProperty)
		where MO : IAttachedPropertyHost
	{
		// Reading a value also creates the bag if it does not exist yet.
		return (_attachedPropertyBag ??= new AttachedPropertyBag(this)).GetValue(attachedProperty);
	}

	internal void SetAttachedPropertyValue<MO, T>(AttachedProperty<MO, T> attachedProperty, T value)  where MO: ModelObject
	{
		ThrowIfTemplateFrozen();

		((IAttachedPropertyHost)this).GetPropertyBag().SetValue(attachedProperty, value);
	}

	AttachedPropertyBag IAttachedPropertyHost.GetPropertyBag() => _attachedPropertyBag ??= new(this);
}

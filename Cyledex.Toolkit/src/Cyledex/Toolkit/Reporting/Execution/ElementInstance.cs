using System;
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// The base class for any element instance created from a block or an inline element in an execution context.
	/// </summary>
    [ComVisible(true)]
    public abstract class ElementInstance
	{
		private readonly TemplateExecutionContext executionContext;
		private readonly Element element;
		private readonly CompositeElementInstance parentElementInstance;
		private IReadOnlyCollection<DocumentObjectPropertyOverrideValue> documentObjectPropertyOverrideValues;

		internal ElementInstance(TemplateExecutionContext executionContext, Element element)
		{
			this.executionContext = executionContext;
			this.element = element;
			// The parent is taken from the top of the parent stack when the instance is built. So
			// an instance must be created while its parent is on the stack, and later changes to
			// the stack do not affect it.
			this.parentElementInstance = GetContext().GetParentStack().GetParentCount() > 0
				? (CompositeElementInstance)GetContext().GetParentStack().GetParent(0)
				: null;
		}

		/// <summary>
		/// Each element model type is mapped to its instance type. A new element type needs a case
		/// here, or this method throws for it.
		/// </summary>
		internal static ElementInstance Create(TemplateExecutionContext executionContext, Element element)
		{
			ElementInstance elementInstance;
			switch (element)
			{
				case FieldElementModel fieldElement: elementInstance = new FieldElementInstance(executionContext, fieldElement); break;
				case ListElementModel listElement: elementInstance = new ListElementInstance(executionContext, listElement); break;
				case GroupRepeaterElement groupElement: elementInstance = new GroupElementInstance(executionContext, groupElement); break;
				case SummaryFieldModel summaryFieldElement: elementInstance = new SummaryFieldElementInstance(executionContext, summaryFieldElement); break;
				case ImageElementModel imageElement: elementInstance = new ImageElementInstance(executionContext, imageElement); break;
				case IfElementModel ifElement: elementInstance = new IfElementInstance(executionContext, ifElement); break;
				case VarDataObject varElement: elementInstance = new VarElementInstance(executionContext, varElement); break;
				case ContextElementModel contextElement: elementInstance = new ContextElementInstance(executionContext, contextElement); break;
				case ChartModel chartElement: elementInstance = new ChartElementInstance(executionContext, chartElement); break;
				case HyperlinkElementModel hyperlinkElement: elementInstance = new HyperlinkElementInstance(executionContext, hyperlinkElement); break;
				case SubDocumentElementModel subDocumentElement: elementInstance = new SubDocumentElementInstance(executionContext, subDocumentElement); break;
				case BarcodeElementModel barcodeElement: elementInstance = new BarcodeElementInstance(executionContext, barcodeElement); break;
				case LabelDataObject labelElement: elementInstance = new LabelElementInstance(executionContext, labelElement); break;
				// This branch also covers a null element, because no case matches null. Calling
				// GetType on null then throws NullReferenceException.
				default: throw new Exception("Internal error: Encountered unhandled element: '" + element.GetType().Name + "'");
			}

			return elementInstance;
		}

		internal TemplateExecutionContext GetContext()
		{
			return executionContext;
		}

		internal Element GetElement()
		{
			return element;
		}

		/// <summary>
		/// Returns the element instance that is the immediate parent of this element instance.
		/// </summary>
		public CompositeElementInstance ParentElementInstance
		{
			get { return parentElementInstance; }
		}

		/// <summary>
		/// Returns the document object property override values set to this element instance by a scripting host.
		/// </summary>
		public IReadOnlyCollection<DocumentObjectPropertyOverrideValue> DocumentObjectPropertyOverrideValues
		{
			// The getter throws until a value has been assigned. Assigning null makes it throw
			// again.
			get { return documentObjectPropertyOverrideValues ?? throw new Exception("Not yet available."); }
			set { documentObjectPropertyOverrideValues = value; }
		}

		/// <summary>
		/// Determines whether the specified <paramref name="elementInstance"/> is a hierarchical descendant of this element instance.
		/// </summary>
		/// <param name="elementInstance">The element instance to check.</param>
		/// <returns>true if the specified <paramref name="elementInstance"/> is a hierarchical descendant; otherwise, false</returns>
		public bool IsAncestorOf(ElementInstance elementInstance)
		{
			// The walk starts at the given instance's parent, so an instance is never its own
			// ancestor. A null argument throws NullReferenceException.
			for (ElementInstance parent = elementInstance.ParentElementInstance; parent != null; parent = parent.ParentElementInstance)
			{
				if (parent == this)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns a string that represents this element instance. This method simply calls the same method on the underlying element.
		/// </summary>
		/// <returns>A string that represents the current element instance</returns>
		public override string ToString()
		{
			return element.ToString();
		}
	}
}

/*
 * Holds a markup extension call with its target instance and property so it can run later. The
 * constructor snapshots the serialization context's name-scope stack. Execute puts that snapshot
 * back before calling ProvideValue, so the extension resolves names against the scopes that were
 * open when it was created, not those open when it runs. The provided value is then written to the
 * instance through the property abstraction.
 */
using System.Collections.Generic;

namespace Cyledex.Dml
{
	internal class MarkupExtensionExecution
	{
		/// <summary>
		/// Snapshot of name-scopes-stack the sestialization context at the moment this instance was created. 
		/// </summary>
		private Stack<NameScope> _nameScopesSnapshot;

		internal MarkupExtensionExecution(object instance, PropertyAbstraction propertyAbstraction, MarkupExtension markupExtension, MarkupExtensionContext markupExtensionContext)
		{
			this.Instance = instance;
			this.PropertyAbstraction = propertyAbstraction;
			this.MarkupExtension = markupExtension;
			this.MarkupExtensionContext = markupExtensionContext;
			// Must run last in the constructor, because it reads the context from
			// MarkupExtensionContext, which is assigned just above.
			this.SaveSerializationContextState();
		}

		internal object Instance { get; private set; }

		internal PropertyAbstraction PropertyAbstraction { get; private set; }

		internal MarkupExtension MarkupExtension { get; private set; }
		
		internal MarkupExtensionContext MarkupExtensionContext { get; private set; }

		internal void Execute()
		{
			// This must come before ProvideValue, and it leaves the snapshot in place as the
			// context's stack; nothing here restores the previous one.
			this.RestoreSerializationContextState();
			object value = this.MarkupExtension.ProvideValue(this.MarkupExtensionContext);
			this.PropertyAbstraction.SetValue(Instance, value);
		}

		private void SaveSerializationContextState()
		{
			SerializationContext sc = this.MarkupExtensionContext.SerializationContext;
			this._nameScopesSnapshot = sc.CloneNameScopeStack();
		}

		private void RestoreSerializationContextState()
		{
			var sc = this.MarkupExtensionContext.SerializationContext;
			sc.SetNameScopeStack(_nameScopesSnapshot);
		}
	}
}

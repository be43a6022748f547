/*
 * Wraps a DTS value for the binding engine. Raw arrays of DTS values become a typed DTS list on
 * read. Simple values are unwrapped to their CLR value for script evaluation, and groups are
 * recognised by their type kind. GroupItems buckets a collection's items by a key that the first
 * binding on the path computes for each item, producing DTS groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.Model.Data.DtsObject
{
	using Cyledex.CyledexTypeSystem.Data;
	using Cyledex.CyledexTypeSystem.Metadata;
	/// <summary>
	/// Represents the result of an expression related to a DTS object.
	/// </summary>
	[ComVisible(true)]
	public class ValueObject : ValueObjectBase
	{
		/// <exclude/>
		public ValueObject(object originalValue) : base(originalValue)
		{
		}

		/// <exclude/>
		public override DataKind DataKind 
		{
			get { return DataKind.DtsObject; }
		}

		/// <exclude/>
		public override Type DataType 
		{
			get { return null; }
		}

		internal DtsValueBase GetDtsValue()
		{
			return (DtsValueBase)this.Value;
		}

		/// <exclude/>
		public override object Value 
		{
			get
			{
				// A plain object array, such as the one CreateFromItems builds, is rebuilt on each
				// read as a list typed by its first item. An empty array has no item to take a
				// type from, so it reads as null.
				if (this.OriginalValue is object[] && !(this.OriginalValue is DtsList))
				{
					var arr = (object[])this.OriginalValue;

					if (arr.Length == 0)
					{
						return null;
					}

					TypeBase elementType = ((DtsValueBase)arr[0]).Type;

					return elementType.OwnerTypeManager.
						GetOrAddListType(elementType).CreateInstance(((object[])this.OriginalValue).Cast<DtsValueBase>());
				}

				return OriginalValue;
			}
		}

		/// <exclude/>
		protected override internal object FinalValue 
		{
			get
			{
				return GetFinalValue();
			}
		}

		/// <exclude/>
		protected override bool IsValueGroup 
		{
			get
			{
				return 
					(GetDtsValue() != null) &&
					(GetDtsValue().Type.Kind == TypeKind.Group);
			}
		}

		internal override string GetTypeName()
		{
			if (Value == null)
			{
				return "<null>";
			}
			return GetDtsValue().Type.FullName;
		}

		private object GetFinalValue()
		{
			if (GetDtsValue() == null)
			{
				return null;
			}

			// Simple DTS values become their CLR value; other kinds are passed through as DTS
			// values.
			if (GetDtsValue().Type.Kind == TypeKind.Simple)
			{
				return ((DtsSimpleValue)GetDtsValue()).ClrValue;
			}

			return GetDtsValue();
		}

		internal override ValueObjectBase GroupItems(DocumentGenerator ownerGenerator, IList<BindingBase> bindingsOnPath, DataContext currentDataContext, DataSourceBase dataSourceToUpdate)
		{
			if (this.Value == null)
			{
				return null;
			}

			if (bindingsOnPath[0].Source == null)
			{
				ownerGenerator.AddMessage(Severity.Warning, string.Format(Reporting.Resources.ReportingTextResources.RGF_NoBindingSource_1));
				return null;
			}

			ListItemBindingSource itemBindingSource = (ListItemBindingSource) bindingsOnPath[0].Source;

			Dictionary<object, DtsGroup> groupValues = new Dictionary<object, DtsGroup>();

			// Each item is placed into the item binding source and the key binding is reset before
			// evaluation, so each key is evaluated against the current item.
			foreach (ValueObjectBase itemValue in this.EnumerateValues())
			{
				itemBindingSource.SetValueObject(itemValue);
				bindingsOnPath[0].Reset();
				BindingResult groupKeyValueResult = bindingsOnPath[0].GetResult(currentDataContext);

				// One failing key aborts the whole grouping with a warning and no result.
				if (!groupKeyValueResult.IsSuccessful)
				{
					ownerGenerator.AddMessage(Severity.Warning, string.Format(Reporting.Resources.ReportingTextResources.RGF_GrouppingBFE_SE_1, groupKeyValueResult.ErrorMessage));
					return null;
				}

				var groupKeyValue = (DtsValueBase)groupKeyValueResult.ValueObject.Value;

				var itemValueDts = (DtsValueBase)itemValue.Value;

				DtsGroup groupValue;

				// The group type comes from the key's type and from the type of the item that
				// opens the group. Later items with an equal key join that group.
				if (!groupValues.ContainsKey(groupKeyValue))
				{
					groupValue = 
						GetDtsValue().Type.OwnerTypeManager.GetGroupTypeForKeyTypeAndItemType(groupKeyValue.Type, itemValueDts.Type)
							.CreateInstance(groupKeyValue);
					groupValues[groupKeyValue] = groupValue;
				}
				else
				{
					groupValue = groupValues[groupKeyValue];
				}

				groupValue.AddItem(itemValueDts);
			}

			return ValueObjectBase.Create(DataKind.DtsObject, groupValues.Values);
		}
	}
}

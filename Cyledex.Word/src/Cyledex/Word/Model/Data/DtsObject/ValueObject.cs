using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.Word.Model.Data.DtsObject
{
    /// <summary>Represents an immutable value object from a <see cref="DataSourceBase">data source</see> and equivalent to the underlying object in Cyledex Type System model.</summary>
    /// <remarks>
    /// The <see cref="ValueObject.DataKind"/> member can be used to determine the data source type to which this value object belongs, 
    /// thus providing indirect access to the original data type for advanced bindings or reflection. The <see cref="ValueObject.Value"/> member 
    /// exposes the raw data shaped by the original <see cref="DataSourceBase.DataKind"/> type. <see cref="ValueObject"/> also implements implicit conversions to and from
    /// the corresponding raw data structures.
    /// </remarks>
    [DebuggerDisplay("{Value}")]
    public class ValueObject : ValueObjectBase
    {
        #region Constructors
        /// <summary>Initializes a new instance of the <see cref="DtsObject.ValueObject"/> class with the specified value.</summary>
        /// <param name="originalValue">The Cyledex Type System object value corresponding to the current instance of <see cref="DtsObject.ValueObject"/>.</param>
        public ValueObject(object originalValue)
            : base(originalValue)
        { 
        }
        #endregion

        #region Public Members

        /// <summary>Returns <c>DataKind.DtsObject</c>, which specifies the <see cref="DataSourceBase.DataKind"/> value of the parent <see cref="DataSourceBase"/> instance.</summary>
        public override DataKind DataKind
        {
            get { return DataKind.DtsObject; }
        }
        /// <exclude/>
        /// <remarks>Returns <see langword="null"/> always.</remarks>
        public override Type DataType
        {
            get
            {
                // This model exposes no CLR type, so callers must not rely on DataType here.
                return null;
            }
        }

        internal DtsValueBase GetDtsValue()
        {
            return (DtsValueBase)Value;
        }

        /// <exclude />
        public override object Value
        {
            get 
            {
                // A plain object array is converted into a typed list on every read. Its element
                // type comes from the first item, so all items must be DtsValueBase of that type.
                if (OriginalValue is object[] && !(OriginalValue is DtsList))
                {
                    // An empty array has no item to take a type from, so it reads as null.
                    if (((object[])OriginalValue).Length == 0)
                    {
                        return null;
                    }
                    TypeBase itemType = ((DtsValueBase)((object[])OriginalValue)[0]).Type;
                    TypeManager tm = itemType.OwnerTypeManager;
                    return tm.GetOrAddListType(itemType).CreateInstance(((object[])OriginalValue).Cast<DtsValueBase>());
                }
                return OriginalValue; 
            }
        }

        /// <exclude />
        protected internal override object FinalValue
        {
            get
            {
                return FixReturnValue();
            }
        }

        /// <exclude />
        protected override bool IsValueGroup
        {
            get
            {
                return GetDtsValue().Type.Kind == TypeKind.Group;
            }
        }
        #endregion

        #region Internal Methods
        internal override string ActualTypeDescription
        {
            get
            {
                if (Value == null)
                {
                    return @"<null>";
                }
                return GetDtsValue().Type.FullName;
            }
        }

        private object FixReturnValue()
        {
            if (GetDtsValue() == null)
            {
                return null;
            }
            // Simple values are unwrapped to their CLR value; other values stay as typed values.
            if (GetDtsValue().Type.Kind == TypeKind.Simple)
            {
                return ((DtsSimpleValue)GetDtsValue()).ClrValue;
            }
            return GetDtsValue();
        }

         internal override ValueObjectBase GroupByBinding(DocumentGenerator doc, BindingBase groupBinding, DataSourceBase dataSource)
        {
            // Without a source there is no per-item context to evaluate the key, so grouping is
            // abandoned with a warning.
            if (groupBinding.Source == null)
            {
                doc.AddError(Severity.Warning, string.Format(@"No data context available for group binding. Group element caption will not be replaced in the generated document."));
                return null;
            }

            ListItemBindingSource source = (ListItemBindingSource)groupBinding.Source;
            Dictionary<object, DtsGroup> groupItems = new Dictionary<object, DtsGroup>();
            BindingResult groupingValueResult;
            DtsGroup group;
            DtsValueBase key, item;
            foreach (ValueObjectBase child in EnumerateItems())
            {
                // Point the shared source at this child and clear the cached result before each
                // key evaluation.
                source.SetValueObject(child);
                groupBinding.ResetResult();
                groupingValueResult = groupBinding.GetResult();
                if (groupingValueResult.IsSuccessful == false)
                {
                    doc.AddError(Severity.Warning, string.Format("Group element caption could not be replaced in the generated document: {0}", groupingValueResult.ErrorMessage));
                    return null;
                }
                // Unlike the reflection model, a null key is not replaced; it throws at key.Type
                // or as a dictionary key.
                key = (DtsValueBase)groupingValueResult.ValueObject.Value;
                item = (DtsValueBase)child.Value;
                if (!groupItems.ContainsKey(key))
                {
                    // The group type is derived from the key and item types of the first item seen
                    // for each key.
                    group = GetDtsValue().Type.OwnerTypeManager.GetGroupTypeForKeyTypeAndItemType(key.Type, item.Type).CreateInstance(key);
                    groupItems[key] = group;
                }
                else
                {
                    group = groupItems[key];
                }
                group.AddItem(item);
            }

            return ValueObjectBase.Create(DataKind.DtsObject, groupItems.Values, null);
        }
       #endregion
    }
}

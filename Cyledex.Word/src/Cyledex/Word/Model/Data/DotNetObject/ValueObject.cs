using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace Cyledex.Word.Model.Data.DotNetObject
{
    /// <summary>Represents an immutable value object of a <see cref="DataSourceBase">data source</see> and equivalent to the underlying object.</summary>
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
        /// <summary>Initializes a new instance of the <see cref="ValueObject"/> class with the specified value.</summary>
        public ValueObject(object originalValue)
            : base(originalValue)
        { 
        }
        #endregion

        #region Public Members

        /// <summary>Gets the enumeration value that defines the kind of the current data source.</summary>
        /// <seealso cref="Value"/>
        /// <seealso cref="DataSource"/>
        public override DataKind DataKind
        {
            get { return DataKind.DotNetObject; }
        }

        /// <summary>See <see cref="ValueObjectBase.DataType"/>.</summary>
        public override Type DataType
        {
            get
            {
                // Null when the wrapped value is null.
                Type result = null;
                if (this.Value != null)
                {
                    result = this.Value.GetType();
                }
                return result;
            }
        }

        /// <summary>Gets the original object from the data source that is being wrapped by this <see cref="DotNetObject.ValueObject">DotNetObject.ValueObject</see> instance.</summary>
        public override object Value
        {
            get { return OriginalValue; }
        }

        /// <summary>See <see cref="ValueObject.FinalValue"/>.</summary>
        protected internal override object FinalValue
        {
            get
            {
                return this.OriginalValue;
            }
        }

        /// <summary>See <see cref="ValueObject.IsValueGroup"/>.</summary>
        protected override bool IsValueGroup
        {
            get
            {
                // True only for groups produced by GroupByBinding.
                return this.Value is Group;
            }
        }
        #endregion

        #region Internal Methods
        internal override ValueObjectBase GroupByBinding(DocumentGenerator doc, BindingBase groupBinding, DataSourceBase dataSource)
        {
            // Without a source there is no per-item context to evaluate the key, so grouping is
            // abandoned with a warning.
            if (groupBinding.Source == null)
            {
                doc.AddError(Severity.Warning, string.Format(@"No data context available for group binding. Group element caption will not be replaced in the generated document."));
                return null;
            }

            // Assumes the group binding was given a ListItemBindingSource; any other source type
            // throws here.
            ListItemBindingSource source = (ListItemBindingSource)groupBinding.Source;            
            Dictionary<object, Group> groupItems = new Dictionary<object, Group>();
            object nullKey;
            foreach (ValueObjectBase item in EnumerateItems())
            {
                // Created fresh for every item, so each item with a null key gets its own group.
                nullKey = new object();
                // Points the shared source at this item and clears the cached result, so the key
                // is evaluated for the current item and not the first one.
                source.SetValueObject(item);
                groupBinding.ResetResult();
                BindingResult groupingValueResult = groupBinding.GetResult();
                if (groupingValueResult.IsSuccessful == false)
                {
                    doc.AddError(Severity.Warning, string.Format("Group element caption could not be replaced in the generated document: {0}", groupingValueResult.ErrorMessage));
                    // A single failing item cancels all grouping, not just that item.
                    return null;
                }

                //if group's key value is null, group by some unique value: new Object()
                object key = groupingValueResult.ValueObject.FinalValue != null ? groupingValueResult.ValueObject.FinalValue : nullKey;

                Group group;
                // Keys are compared with their own Equals and GetHashCode. Example: keys 1, 2, 1
                // give groups {1: a, c} and {2: b}.
                if (!groupItems.ContainsKey(key))
                {
                    group = new Group(key);
                    groupItems[key] = group;
                }
                else
                {
                    group = groupItems[key];
                }

                group.Add(item.Value);
            }

            // Group order follows Dictionary enumeration, which is not guaranteed to match first
            // appearance.
            return ValueObjectBase.Create(DataKind.DotNetObject, groupItems.Values, null);
        }
        #endregion

        #region Grouping

        /// <exclude/>
        private class Group : List<object>
        {
            public Group(object key)
            {
                this.Key = key;
            }

            public object Key
            {
                get; private set;
            }
        }
        #endregion
    }
}

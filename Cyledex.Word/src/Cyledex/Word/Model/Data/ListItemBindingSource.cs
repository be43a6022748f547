/*
 * Binding source whose current value object is pushed in from outside, one list item at a time.
 * Its data kind and origin data source come from the owning collection-bound element's
 * ValueBinding. ChartElement gives each category and series binding its own instance. The
 * GroupByBinding methods set each item before reevaluating the group binding.
 */
using System;

namespace Cyledex.Word.Model.Data
{
    public class ListItemBindingSource : IBindingSource
    {
        private ICollectionBoundElement collectionElement;

        #region Constructors
        internal ListItemBindingSource(ICollectionBoundElement collectionBoundElement)
        {
            // Rejects a null element, since DataKind and OriginDataSource both read through it.
            if (collectionBoundElement == null)
            {
                throw new Exception(@"collectionBoundElement cannot be null");
            }
            collectionElement = collectionBoundElement;
        }
        #endregion

        #region Internal (private) Members
        internal ICollectionBoundElement GetCollectionElement()
        {
            return collectionElement;
        }
        #endregion

        #region Public Properties

        /// <exclude />
        public DataKind DataKind
        {
            get
            {
                // Needs a non-null ValueBinding on the element.
                return GetCollectionElement().ValueBinding.DataKind;
            }
        }

        DataSourceBase IBindingSource.OriginDataSource
        {
            get
            {
                // Needs both the element's ValueBinding and its Source to be set.
                return GetCollectionElement().ValueBinding.Source.OriginDataSource;
            }
        }

        /// <summary>A <see cref="Value"/> provided by the underlying <see cref="ValueObject"/>.</summary>
        public object Value
        {
            get
            {
                return ValueObject.Value;
            }
        }

        /// <summary>Gets the <see cref="ValueObject"/> corresponding to the current <see cref="Value"/>.</summary>
        public ValueObjectBase ValueObject
        {
            get;
            private set;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// BindingBase caches its result, so any binding over this source needs ResetResult after
        /// this call before GetResult sees the new item.
        /// </summary>
        internal void SetValueObject(ValueObjectBase valueObjectBase)
        {
            this.ValueObject = valueObjectBase;
        }
        #endregion
    }
}

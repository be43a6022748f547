/*
 * Repeats its content once per item of a bound collection, and can reorder the items first.
 * OnLoadDefinitionData builds one SortDescriptor per definition entry, each with a binding whose
 * source is a ListItemBindingSource owned by this element. OnInitialize checks that the bound
 * value is enumerable, logging an error and clearing Value if it is not, and otherwise sorts
 * through DoSingleBinding. Sorting points each descriptor's source at one item, then at the other,
 * and re-evaluates the binding to get the keys, so the descriptors have to be loaded before
 * OnInitialize for any sorting to happen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Definitions;

namespace Cyledex.Word.Model
{
    /// <summary>
    /// Represents a document element, which generates multiple iterations of its content.
    /// </summary>
    public class ListElement : BindableElement, ICollectionBoundElement
    {
        /// <summary>
        /// Null until OnLoadDefinitionData fills it; DoSingleBinding treats null and empty alike
        /// and leaves the items in bound order.
        /// </summary>
        private IList<SortDescriptor> _sortDescriptors;

        internal ListElement(DocumentGenerator owner, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
            : base(owner, elementDefinition, parent, dataContext)
        {
        }

        /// <summary>
        /// Gets a collection with sort descriptors based on which the contained data are sorted.
        /// </summary>
        /// <value>
        /// An <see cref="IList{T}"/> sort descriptors based on which the bound data are sorted.
        /// </value>
        public IList<SortDescriptor> SortDescriptors
        {
            get { return _sortDescriptors; }
            set { _sortDescriptors = value; }
        }

        /// <summary>
        /// Gets or sets the collection of data that is bound to this <see cref="ListElement"/>.
        /// </summary>
        public new IEnumerable Value
        {
            // Reads the base value as a collection; OnInitialize sets it to null when the bound
            // value is not enumerable.
            get { return (IEnumerable)base.Value; }
            set { base.Value = value; }
        }

        // check binding and sort the bound data
        protected override void OnInitialize()
        {
            base.OnInitialize();

            // A null value object passes this check and goes to DoSingleBinding, which returns at
            // once for it.
            if (GetValueObject() != null && !GetValueObject().IsEnumerable())
            {
                GetGenerator().AddError(Severity.Error,
                    string.Format(AppStrings.ListElement_Init_ValueShouldBeCollection,
                        GetType().Name, ValueBinding, GetValueObject().ActualTypeDescription));
                Value = null;
            }
            else
                DoSingleBinding();
        }

        protected override void OnLoadDefinitionData()
        {
            base.OnLoadDefinitionData();

            ListElementDefinition definition = (ListElementDefinition)GetDefinition();
            // A fresh list is built on each load, so descriptors from an earlier load are dropped.
            this.SortDescriptors = new List<SortDescriptor>();

            foreach (SortDescriptorDefinition sdd in definition.SortDescriptors)
            {
                BindingBase binding = BindingBase.CreateBinding(this, sdd.Binding);
                // Each binding gets its own source object, which SortComparer retargets to the
                // item being compared before evaluating the binding.
                binding.Source = new ListItemBindingSource(this);

                SortDescriptor sort = new SortDescriptor(binding, sdd.SortDirection);
                this.SortDescriptors.Add(sort);
            }
        }

        // sort the bound collection if SortDescriptors are defined, and set the Value
        private void DoSingleBinding()
        {
            if (GetValueObject() == null || SortDescriptors == null || SortDescriptors.Count == 0)
                return; // unsorted

            // Sorting works on a new array of the items; Combine wraps the sorted array into a
            // value object that replaces the bound one, and Value is reset from it so both agree.
            ValueObjectBase[] items = GetValueObject().EnumerateItems().ToArray();
            Array.Sort(items, new SortComparer(GetGenerator(), SortDescriptors));
            SetValueObject(ValueObjectBase.Combine(items));
            Value = (IEnumerable)GetValueObject().Value;
        }

        // item (value) comparer
        private sealed class SortComparer : IComparer<ValueObjectBase>
        {
            private readonly DocumentGenerator _documentGenerator;
            private readonly IList<SortDescriptor> _sortDescriptors;

            public SortComparer(DocumentGenerator documentGenerator, IList<SortDescriptor> sortDescriptors)
            {
                _documentGenerator = documentGenerator;
                _sortDescriptors = sortDescriptors;
            }

            /// <summary>
            /// Items that are null, or whose Value is null, sort before all others regardless of
            /// direction, and two such items count as equal.
            /// </summary>
            public int Compare(ValueObjectBase vo1, ValueObjectBase vo2)
            {
                if (vo1 == null && vo2 == null)
                    return 0;

                if (vo1 == null)
                    return -1;

                if (vo2 == null)
                    return 1;

                if (vo1.Value == null && vo2.Value == null)
                    return 0;

                if (vo1.Value == null)
                    return -1;

                if (vo2.Value == null)
                    return 1;

                int c = 0;
                int sign;

                // Descriptors act as tie-breakers in list order: an equal key moves on to the next
                // descriptor, any other result ends the loop, and c stays 0 when every key ties.
                // Example with Name ASC then Age DSC: two items both named Ann with ages 30 and 25
                // tie on Name, then 30.CompareTo(25) is 1, times sign -1 gives -1, so the
                // 30-year-old comes first.
                foreach (SortDescriptor sortDescr in _sortDescriptors)
                {
                    sign = (sortDescr.SortDirection == SortDirection.Ascending) ? 1 : -1;

                    ListItemBindingSource source = (ListItemBindingSource)sortDescr.Binding.Source;

                    // The binding is reset after retargeting so the key is taken for this item
                    // rather than the one evaluated before.
                    source.SetValueObject(vo1);
                    sortDescr.Binding.ResetResult();
                    BindingResult result1 = sortDescr.Binding.GetResult();
                    // A failed binding logs a warning and reports the pair as equal, skipping any
                    // remaining descriptors.
                    if (!result1.IsSuccessful)
                    {
                        _documentGenerator.AddError(Severity.Warning,
                            string.Format(AppStrings.ListElement_DoSort_Failed, result1.ErrorMessage));

                        return 0;
                    }

                    source.SetValueObject(vo2);
                    sortDescr.Binding.ResetResult();
                    BindingResult result2 = sortDescr.Binding.GetResult();
                    if (!result2.IsSuccessful)
                    {
                        _documentGenerator.AddError(Severity.Warning,
                            string.Format(AppStrings.ListElement_DoSort_Failed, result2.ErrorMessage));

                        return 0;
                    }

                    // When both keys are null the pair counts as equal and later descriptors are
                    // not consulted; a single null key goes first in ascending and last in
                    // descending order.
                    if ((result1.ValueObject == null || result1.ValueObject.FinalValue == null) &&
                        (result2.ValueObject == null || result2.ValueObject.FinalValue == null))
                        return 0;

                    if (result1.ValueObject == null || result1.ValueObject.FinalValue == null)
                        return (-1) * sign;

                    if (result2.ValueObject == null || result2.ValueObject.FinalValue == null)
                        return sign;

                    IComparable comparable1 = result1.ValueObject.FinalValue as IComparable;
                    IComparable comparable2 = result2.ValueObject.FinalValue as IComparable;

                    if (comparable1 != null &&
                        comparable2 != null)
                    {
                        c = comparable1.CompareTo(comparable2)*sign;
                        if (c == 0) continue;
                        break;
                    }

                    // Values without the non-generic IComparable are tried through a generic
                    // IComparable<T> implementation, used only when the other value is assignable
                    // to T.
                    Type comparableInterface = result1.ValueObject.FinalValue.GetType().GetInterfaces()
                        .SingleOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IComparable<>));

                    if (comparableInterface != null &&
                        comparableInterface.GetGenericArguments()[0].IsAssignableFrom(result2.ValueObject.FinalValue.GetType()))
                    {
                        c = (int)comparableInterface.GetMethod("CompareTo").Invoke(result1.ValueObject.FinalValue, new[] { result2.ValueObject.FinalValue });
                        if (c == 0)
                            continue;

                        break;
                    }

                    // Keys that cannot be compared either way make the pair equal.
                    return 0;
                }

                return c;
            }
        } // SortComparer
    }
}

/*
 * Ties one binding-carrying property of a model object, chosen by a BindingSiteKind2 value, to the
 * work around it: reading the current Binding, writing a new one, listing the binding sources it
 * may use, and turning a source into a Result from the owner template. The owner object and the
 * kind are both fixed at construction. Every per-kind switch casts the owner to the type that kind
 * expects, so a mismatched pair fails with an invalid cast when used. Editing starts with
 * CreateVirtualBinding, which copies the current binding out. ApplyBinding or NullifyBinding then
 * write back through AssignNewBinding, which raises BindingChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Holds no binding itself: the Binding getter and AssignNewBinding read and write the matching
    /// property on OwnerModelObject, so two sites with the same owner and kind see the same value.
    /// </summary>
    internal class BindingSite
    {
        public BindingSite(ModelObject ownerModelObject, BindingSiteKind2 bindingProperty)
        {
            OwnerModelObject = ownerModelObject;
            BindingProperty = bindingProperty;
        }

        public ModelObject OwnerModelObject { get; }
        public BindingSiteKind2 BindingProperty { get; }

        /// <summary>
        /// Gets the the actual <see cref="Binding"/> instance, which should be used when processing this binding site.
        /// </summary>
        public Binding Binding =>
            BindingProperty switch
            {
                BindingSiteKind2.ValueBinding                => ((BindableElement) OwnerModelObject).ValueBinding,
                BindingSiteKind2.AggregateByBinding          => ((SummaryFieldElement) OwnerModelObject).AggregateByBinding,
                BindingSiteKind2.SortDescriptorBinding       => ((SortDescriptor) OwnerModelObject).Binding,
                BindingSiteKind2.GroupByKeyBinding           => ((GroupByKey) OwnerModelObject).Binding,
                BindingSiteKind2.CategoryBinding             => ((ChartElement) OwnerModelObject).CategoryBinding,
                BindingSiteKind2.ChartSeriesBinding          => ((ChartSeries) OwnerModelObject).Binding,
                BindingSiteKind2.DocumentObjectPropertyOverride => ((DocumentObjectPropertyOverride) OwnerModelObject).Binding,

                _ => throw new Exception(string.Format(ResourceStrings2.DecodeString(1197270886), ResourceStrings2.DecodeString(1197270852), BindingProperty)),
            };

        /// <summary>
        /// Returns a value indicating if the binding source (<see cref="Binding.Source"/>)is fixed (e.g. not changeable) in the binding site.
        /// </summary>
        internal bool IsBindingSourceFixed =>
            BindingProperty switch
            {
                BindingSiteKind2.ValueBinding                => false,
                BindingSiteKind2.AggregateByBinding          => true,
                BindingSiteKind2.SortDescriptorBinding       => true,
                BindingSiteKind2.GroupByKeyBinding           => true,
                BindingSiteKind2.CategoryBinding             => true,
                BindingSiteKind2.ChartSeriesBinding          => true,
                BindingSiteKind2.DocumentObjectPropertyOverride => false,

                _ => throw new Exception(string.Format(ResourceStrings2.DecodeString(1197270886), ResourceStrings2.DecodeString(1197270852), BindingProperty)),
            };

        /// <summary>
        /// Raised by AssignNewBinding after a successful write, including when the binding is
        /// cleared to null; it is not raised when the kind is unknown and the write throws.
        /// </summary>
        public event EventHandler BindingChanged;

        /// <summary>
        /// Retrieves the <see cref="Result"/> of a provided binding source.
        /// </summary>
        /// <param name="bindingSource">Binding source.</param>
        /// <returns><see cref="Result"/> result.</returns>
        /// <exception cref="Exception">Thrown if the result cannot be retrieved.</exception>
        internal Result GetBindingSourceResult(IBindingSource bindingSource)
        {
            // Resolution needs the owner template for data sources and for the erroneous-result
            // factory, so a detached owner fails at once with an exception whose message starts
            // with the owner's type name.
            if (!OwnerModelObject.IsAttachedToTemplate)
                throw new Exception(OwnerModelObject.GetType().Name + ResourceStrings2.DecodeString(1197270180));

            switch(bindingSource)
            {
                case DataSourceBindingSource dataSourceBindingSource:
                    // A named data source is looked up in the owner template; an unknown name
                    // yields an erroneous Result carrying a diagnostic that includes the name,
                    // rather than an exception.
                    if (OwnerModelObject.OwnerTemplate.DataSources.TryGet(dataSourceBindingSource.DataSourceName, out DataSource dataSource))
                        return dataSource.Result;
                    return OwnerModelObject.OwnerTemplate.ScriptingEngineArtifacts.CreateErroneousResult(
                        Diagnostic.Error(ResourceStrings2.DecodeString(1197427384) + dataSourceBindingSource.DataSourceName + ResourceStrings2.DecodeString(1197432898)));

                case DataContextBindingSource _:
                    // The data context is taken from the parent element; see GetDataContextResult.
                    return GetDataContextResult();

                case AggregateByBindingSource _:
                    // Fixed sources require the matching owner type; using one on any other owner
                    // throws here instead of failing in a cast.
                    var summaryFieldElement = OwnerModelObject as SummaryFieldElement ?? throw new Exception(ResourceStrings2.DecodeString(1197270160));
                    // Aggregation runs over the same items the summary field takes as its input
                    // collection.
                    return summaryFieldElement.InputCollectionItemProvider.Result;

                case GroupByKeyBindingSource _:

                    var groupByKey = OwnerModelObject as GroupByKey ?? throw new Exception(ResourceStrings2.DecodeString(1197270236));
                    // The key must have a parent before OwnerElement is used; a parentless key
                    // throws.
                    if (groupByKey.ParentModelObject == null) throw new Exception(ResourceStrings2.DecodeString(1197270019));
                    return groupByKey.OwnerElement.BuildInputCollectionItemProvider().Result;

                case SortDescriptorBindingSource _:

                    var sortDescriptor = OwnerModelObject as SortDescriptor ?? throw new Exception(ResourceStrings2.DecodeString(1197270133));
                    if (sortDescriptor.ParentModelObject == null) throw new Exception(ResourceStrings2.DecodeString(1197270460));

                    var repeaterElement = sortDescriptor.OwnerElement;
                    // In legacy compatibility mode sorting sees the repeater's input collection
                    // items; otherwise it sees the repeater's data context result.
                    if (sortDescriptor.OwnerTemplate.LegacyCompatibilityMode)
                        return repeaterElement.BuildInputCollectionItemProvider().Result;

                    return repeaterElement.DataContextProvider.Result;

                case CategoryBindingSource _:
                    var chartElement = OwnerModelObject as ChartElement ?? throw new Exception(ResourceStrings2.DecodeString(1197270521));
                    // Categories resolve from the chart's cached input item provider.
                    return chartElement.GetInputItemProvider().Result;


                case ChartSeriesBindingSource _:

                    var chartSeries = OwnerModelObject as ChartSeries ?? throw new Exception(ResourceStrings2.DecodeString(1197270306));

                    // A series must sit directly under a ChartElement and resolves from that
                    // chart's input item provider, the same provider the chart's category binding
                    // uses.
                    var parentChartElement = chartSeries.ParentModelObject as ChartElement ?? throw new Exception(ResourceStrings2.DecodeString(1197270294));
                    return parentChartElement.GetInputItemProvider().Result;

                // A null source is matched here, before the fallback below calls GetType on it,
                // and yields an erroneous Result rather than an exception.
                case null:
                    return OwnerModelObject.OwnerTemplate.ScriptingEngineArtifacts.CreateErroneousResult(Diagnostic.Error(ResourceStrings2.DecodeString(1197408619)));
            }

            // Any other IBindingSource implementation is unsupported and throws with its type in
            // the message.
            throw new Exception(string.Format(ResourceStrings2.DecodeString(1197270361), bindingSource.GetType()));
        }

        private Result GetDataContextResult()
        {
            if (!OwnerModelObject.IsAttachedToTemplate)
                throw new Exception(ResourceStrings2.DecodeString(1197271683));

            // Starts from the nearest Element at or above the owner, so an owner that is not
            // itself an Element resolves through its closest enclosing element.
            var ownerElement = OwnerModelObject.GetAncestorOrSelf<Element>() ?? throw new Exception(ResourceStrings2.DecodeString(1197271798));

            // The data context comes from the parent element, not the element itself; a top-level
            // element with no parent gets an erroneous Result instead of an exception.
            if( ownerElement.ParentElement != null)
                return ownerElement.ParentElement.DataContextProvider.Result;

            return OwnerModelObject.OwnerTemplate.ScriptingEngineArtifacts.CreateErroneousResult(
                Diagnostic.Error(ResourceStrings2.DecodeString(1197271607)));
        }


        /// <summary>
        /// Enumerates the binding sources, which could be used to calculate the value of the specified binding site.
        /// </summary>
        /// <returns>Binding sources</returns>
        internal IEnumerable<IBindingSource> GetApplicableBindingSources()
        {
            
            // This is an iterator, so the body, including the default throw, runs only when the
            // result is first enumerated, not when the method is called.
            switch (BindingProperty)
            {
                case BindingSiteKind2.ValueBinding:
                case BindingSiteKind2.DocumentObjectPropertyOverride:
                {
                    var ownerElement = OwnerModelObject.GetAncestorOrSelf<Element>();
                    // Free-form kinds offer the data context only when some ancestor of the
                    // owner's element produces one.
                    if (ownerElement?.GetAncestors().OfType<IDataContextProducingElement>().FirstOrDefault() != null)
                        yield return DataContextBindingSource.Get();
                    // Plain break, unlike the yield break of the fixed kinds, continues to the
                    // data-source loop below.
                    break;
                }

                // Fixed kinds yield their single source and stop, so template data sources are
                // never offered for them; these are the same kinds for which IsBindingSourceFixed
                // is true and GetFixedBindingSource returns a source.
                case BindingSiteKind2.AggregateByBinding:
                    yield return AggregateByBindingSource.Get();
                    yield break;

                case BindingSiteKind2.SortDescriptorBinding:
                    yield return SortDescriptorBindingSource.Get();
                    yield break;

                case BindingSiteKind2.GroupByKeyBinding:
                    yield return GroupByKeyBindingSource.Get();
                    yield break;

                case BindingSiteKind2.CategoryBinding:
                    yield return CategoryBindingSource.Get();
                    yield break;

                case BindingSiteKind2.ChartSeriesBinding:
                    yield return ChartSeriesBindingSource.Get();
                    yield break;


                default: throw new Exception(string.Format(ResourceStrings2.DecodeString(1197270993), BindingProperty));
            }

            // Example: a value binding whose element has no data-context-producing ancestor, in a
            // template with data sources A and B, yields only a DataSourceBindingSource for A and
            // then one for B.
            foreach (var dataSource in OwnerModelObject.OwnerTemplate.DataSources)
                yield return DataSourceBindingSource.Get(dataSource.Name);
        }


        /// <summary>
        /// Creates virtual bindings.
        /// </summary>
        /// <returns>Virtual bindings to new and old binding properties.</returns>
        public VirtualBinding CreateVirtualBinding()
        {
            // The virtual binding is built with this site and holds an editable copy of Source and
            // Script.
            var oldAndNevBinding = new VirtualBinding(this);

            // With no current binding, the virtual binding is returned as constructed, with
            // nothing copied.
            if (Binding != null)
            {
                // For fixed kinds the Source is not copied because the site determines it; only
                // the Script carries over.
                if (!IsBindingSourceFixed)
                    oldAndNevBinding.Source = Binding.Source;

                oldAndNevBinding.Script = Binding.Script;
            }

            return oldAndNevBinding;
        }

        /// <summary>
        /// Applies binding from <paramref name="virtualBinding"/>.
        /// </summary>
        /// <param name="virtualBinding"><see cref="VirtualBinding"/> providing the new binding information.</param>
        /// <returns>The new <see cref="Binding"/> instance created.</returns>
        internal Binding ApplyBinding(VirtualBinding virtualBinding)
        {
            // A fresh Binding is built from the virtual one, so later reassignments on the
            // VirtualBinding do not change the applied binding.
            var newBinding = new Binding
            {
                Source = virtualBinding.Source,
                Script = virtualBinding.Script
            };
            // Writing through AssignNewBinding stores the binding on the owner and raises
            // BindingChanged.
            AssignNewBinding(newBinding);

            return newBinding;
        }

        /// <summary>
        /// Removes the binding for this binding site.
        /// </summary>
        internal void NullifyBinding()
        {
            // Clearing uses the same write path, so BindingChanged also fires on removal.
            AssignNewBinding(null);
        }

        /// <summary>
        /// Assigns the new <paramref name="binding"/> to the bound property of the owner model object.
        /// </summary>
        /// <param name="binding">New binding.</param>
        private void AssignNewBinding(Binding binding)
        {
            // Each kind writes the same owner property that the Binding getter reads for that
            // kind.
            switch (BindingProperty)
            {
                case BindingSiteKind2.ValueBinding:
                    ((BindableElement) OwnerModelObject).ValueBinding = binding;
                    break;

                case BindingSiteKind2.AggregateByBinding:
                    ((SummaryFieldElement) OwnerModelObject).AggregateByBinding = binding;
                    break;

                case BindingSiteKind2.SortDescriptorBinding:
                    ((SortDescriptor) OwnerModelObject).Binding = binding;
                    break;

                case BindingSiteKind2.GroupByKeyBinding:
                    ((GroupByKey) OwnerModelObject).Binding = binding;
                    break;

                case BindingSiteKind2.CategoryBinding:
                    ((ChartElement) OwnerModelObject).CategoryBinding = binding;
                    break;

                case BindingSiteKind2.ChartSeriesBinding:
                    ((ChartSeries) OwnerModelObject).Binding = binding;
                    break;

                case BindingSiteKind2.DocumentObjectPropertyOverride:
                    ((DocumentObjectPropertyOverride) OwnerModelObject).Binding = binding;
                    break;

                default:
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197270886), ResourceStrings2.DecodeString(1197270852), BindingProperty));
            }

            // Raised only after the switch, so listeners see the owner already updated; an unknown
            // kind throws first and no event fires.
            BindingChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the only fixed binding source that can be used with this binding site.
        /// </summary>
        /// <returns><see cref="IBindingSource"/> fixed binding source the binding property supports.</returns>
        /// <exception cref="Exception">Thrown for binding properties not supported by this method.</exception>
        internal IBindingSource GetFixedBindingSource()
        {
            // Only fixed kinds have a single source. ValueBinding and
            // DocumentObjectPropertyOverride, for which IsBindingSourceFixed is false, throw, so
            // callers check IsBindingSourceFixed first.
            switch (BindingProperty)
            {
                case BindingSiteKind2.ValueBinding:
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197271582), BindingProperty));
                case BindingSiteKind2.AggregateByBinding:
                    return AggregateByBindingSource.Get();
                case BindingSiteKind2.SortDescriptorBinding:
                    return SortDescriptorBindingSource.Get();

                case BindingSiteKind2.GroupByKeyBinding:
                    return GroupByKeyBindingSource.Get();

                case BindingSiteKind2.CategoryBinding:
                    return CategoryBindingSource.Get();

                case BindingSiteKind2.ChartSeriesBinding:
                    return ChartSeriesBindingSource.Get();

                case BindingSiteKind2.DocumentObjectPropertyOverride:
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197271582), BindingProperty));

                default:
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197270886), ResourceStrings2.DecodeString(1197270852), BindingProperty));
            }
        }

        /// <summary>
        /// Invalidates the binding by invalidating the binding nodes in the dependency graph whose result may be obtained from this binding site.
        /// </summary>
        internal void InvalidateBindingSiteDependencyNode()
        {
            // A detached owner has no template graph, so invalidation is skipped without an
            // exception.
            if (OwnerModelObject.IsAttachedToTemplate)
            {
                OwnerModelObject.OwnerTemplate.GetResultProviderDependenciesGraphValidator().InvalidateBindingSite(this);
            }
        }

        public override string ToString()
        {
            // Falls back to fixed text when no binding is set, so ToString also works on an empty
            // site.
            var bindingString = Binding?.ToString() ?? ResourceStrings2.DecodeString(1197271644);
            return ResourceStrings2.DecodeString(1197271982) + bindingString;
        }
    }
}

/*
 * Keeps one binding provider per pair of provider kind and owner object for a template, creating
 * providers on demand and linking each one to the providers it depends on. Invalidation either
 * destroys providers at once or, while a scope is open, queues them until the outermost scope
 * ends. Destruction first invalidates results and then cuts every dependency link in both
 * directions. It then removes the providers from the registry, clears the template's caches and
 * raises a change notification on the affected model objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;

internal sealed class TemplateContext(Template template)
{
    /// <summary>
    /// This flag is set while DestroyProviders runs, so invalidation requests raised by that work
    /// are dropped instead of changing the registry mid-loop.
    /// </summary>
    private bool _collectionModified;
    private readonly Dictionary<BindingTarget, ModelBindingBase> _registry = new Dictionary<BindingTarget, ModelBindingBase>();
    /// <summary>
    /// Every entry on this stack is the same scope object, and the stack's depth only counts how
    /// many scopes are open.
    /// </summary>
    private readonly Stack<SnapshotRegistryScope> _snapshotScopes = new Stack<SnapshotRegistryScope>();

    public BindingSiteDependencies GetBindingSiteProvider(BindingSite obj) => (BindingSiteDependencies)GetOrAdd(BindingSiteKind.BindingSite, obj);

    public CollectionItemProvider GetCollectionItemProvider(CollectionInputElement target) =>
        (CollectionItemProvider)GetOrAdd(BindingSiteKind.CollectionInputElementCollectionItemProvider, target);

    public SummaryFieldWrapper GetSummaryResultProvider(SummaryFieldElement owner) => (SummaryFieldWrapper)GetOrAdd(BindingSiteKind.AggregateFunctionResultProvider, owner);

    public ElementWrapper2 GetDataContextProvider(CompositeElement obj) => (ElementWrapper2)GetOrAdd(BindingSiteKind.DataContextProvider, obj);

    public DataSourceResultProvider GetDataSourceProvider(DataSource obj) => (DataSourceResultProvider)GetOrAdd(BindingSiteKind.DataSourceResultProvider, obj);

    public DataSourceNameProvider GetDataSourceNameProvider(string name) => (DataSourceNameProvider)GetOrAdd(BindingSiteKind.DataSourceName, name);

    public GroupKeyProvider GetGroupByKeyProvider(GroupByKey obj) => (GroupKeyProvider)GetOrAdd(BindingSiteKind.GroupByKey, obj);

    public ParentObjectNode GetDependencyProvider(ModelObject obj) => (ParentObjectNode)GetOrAdd(BindingSiteKind.StructuralDependency, obj);

    public VariableProvider GetVariableProvider(string variableName) => (VariableProvider)GetOrAdd(BindingSiteKind.Variable, variableName);

    private ModelBindingBase GetOrAdd(BindingSiteKind key, object owner)
    {
        // The key combines the kind with the owner, so one owner can have one provider per kind.
        BindingTarget index = new BindingTarget(key, owner);

        if (_registry.TryGetValue(index, out ModelBindingBase existing))
        {
            return existing;
        }

        ModelBindingBase result;
        switch (key)
        {
            case BindingSiteKind.BindingSite: result = new BindingSiteDependencies((BindingSite)owner); break;
            case BindingSiteKind.ChartSeries: result = new ChartSeriesAdapter((ChartSeries)owner); break;
            case BindingSiteKind.CollectionInputElementCollectionItemProvider: result = new CollectionItemProvider((CollectionInputElement)owner); break;
            case BindingSiteKind.AggregateFunctionResultProvider: result = new SummaryFieldWrapper((SummaryFieldElement)owner); break;
            // The provider type depends on the owner's runtime type, and the first matching case
            // wins; any other composite element throws.
            case BindingSiteKind.DataContextProvider:
                switch (owner)
                {
                    case ListElement e: result = new ListElementNode(e); break;
                    case GroupElement e: result = new GroupByKeyItems(e); break;
                    case IfElement e: result = new IfElementContexts(e); break;
                    case HyperlinkElement e: result = new HyperlinkContextProvider(e); break;
                    case ContextElement e: result = new ContextValueProvider(e); break;
                    default: throw new Exception(string.Format(ResourceStrings2.DecodeString(1197272490), owner.GetType()));
                }

                break;
            case BindingSiteKind.DataSourceResultProvider: result = new DataSourceResultProvider((DataSource)owner); break;
            case BindingSiteKind.DataSourceName: result = new DataSourceNameProvider((string)owner, template); break;
            case BindingSiteKind.GroupByKey: result = new GroupKeyProvider((GroupByKey)owner); break;
            case BindingSiteKind.StructuralDependency: result = new ParentObjectNode((ModelObject)owner); break;
            case BindingSiteKind.Variable: result = new VariableProvider((string)owner, template); break;
            default: throw new Exception(string.Format(ResourceStrings2.DecodeString(1197272448), key, ResourceStrings2.DecodeString(1197272574)));
        }

        // The provider is registered before its dependencies are resolved, so a dependency chain
        // that leads back to it finds the existing entry instead of creating it again.
        _registry.Add(index, result);

        ProcessNewSnapshot(result);

        return result;
    }

    private void ProcessNewSnapshot(ModelBindingBase materialProvider)
    {
        // Each dependency target is resolved through GetOrAdd, which recurses into that provider's
        // own dependencies, and is then recorded as used by this provider.
        foreach (BindingTarget index in materialProvider.GetDependencyTargets())
        {
            ModelBindingBase newProvider = GetOrAdd(index.GetKind(), index.GetValue());
            materialProvider.AddProviderUsed(newProvider);
        }
    }

    public VirtualBindingValueProvider CreateVirtualBindingProvider(VirtualBinding obj)
    {
        // Virtual binding providers are linked to their dependencies but never stored in the
        // registry, so each call creates a new one.
        VirtualBindingValueProvider result = new VirtualBindingValueProvider(obj);

        ProcessNewSnapshot(result);

        return result;
    }

    public SnapshotRegistryScope BeginScope()
    {
        // Nested calls reuse the scope at the top, so all nested scopes queue into one shared set;
        // for example, two BeginScope calls push the same object twice.
        SnapshotRegistryScope scope = _snapshotScopes.Count > 0 ? _snapshotScopes.Peek() : new SnapshotRegistryScope(this);
        _snapshotScopes.Push(scope);

        return scope;
    }

    public void EndScope()
    {
        if (_snapshotScopes.Count == 0)
        {
            throw new Exception(ResourceStrings2.DecodeString(1197272519));
        }

        SnapshotRegistryScope scope = _snapshotScopes.Pop();
        // Only popping the last scope destroys the queued providers, and inner EndScope calls just
        // reduce the depth. Disposing a scope calls this method, so a using block pairs with
        // BeginScope.
        if (_snapshotScopes.Count == 0)
        {
            DestroyProviders(scope.GetPending());
        }
    }

    /// <summary>
    /// The values are copied to an array first because destruction removes entries from the
    /// registry.
    /// </summary>
    public void FlushAll() => DestroyProviders(_registry.Values.ToArray());

    public void InvalidateBindingSite(BindingSite owner) => InvalidateKey(BindingSiteKind.BindingSite, owner);

    public void InvalidateChartSeries(ChartSeries owner) => InvalidateKey(BindingSiteKind.ChartSeries, owner);

    public void InvalidateCollectionItemProvider(CollectionInputElement owner) => InvalidateKey(BindingSiteKind.CollectionInputElementCollectionItemProvider, owner);

    public void InvalidateSummaryField(SummaryFieldElement owner) => InvalidateKey(BindingSiteKind.AggregateFunctionResultProvider, owner);

    public void InvalidateCompositeElement(CompositeElement owner) => InvalidateKey(BindingSiteKind.DataContextProvider, owner);

    public void InvalidateDataSource(DataSource owner) => InvalidateKey(BindingSiteKind.DataSourceResultProvider, owner);

    public void InvalidateDataSourceName(string dataSourceName) => InvalidateKey(BindingSiteKind.DataSourceName, dataSourceName);

    public void InvalidateGroupByKey(GroupByKey owner) => InvalidateKey(BindingSiteKind.GroupByKey, owner);

    public void InvalidateModelObject(ModelObject owner) => InvalidateKey(BindingSiteKind.StructuralDependency, owner);

    public void InvalidateVariable(string variableName) => InvalidateKey(BindingSiteKind.Variable, variableName);

    public void InvalidateKey(BindingSiteKind key, object owner)
    {
        BindingTarget index = new BindingTarget(key, owner);
        // A key with no provider is ignored, so invalidating something that was never requested
        // does nothing.
        if (!_registry.TryGetValue(index, out ModelBindingBase valueProvider))
        {
            return;
        }

        InvalidateProvider(valueProvider);
    }

    public void InvalidateProvider(ModelBindingBase provider)
    {
        if (_collectionModified)
        {
            return;
        }

        // With a scope open, the provider is only queued, and it is destroyed when the outermost
        // scope ends.
        if (_snapshotScopes.Count > 0)
        {
            _snapshotScopes.Peek().Queue(provider);
            return;
        }

        DestroyProviders(new[] { provider });
    }

    private void DestroyProviders(IEnumerable<ModelBindingBase> destructors)
    {
        _collectionModified = true;

        List<ModelBindingBase> list = new List<ModelBindingBase>();
        // The input goes through NodeExtensions.DistinctNodes and is copied into a list, so the
        // sequence is fixed before the registry changes.
        list.AddRange(NodeExtensions.DistinctNodes(destructors));
        IEnumerable<ModelBindingBase> postorderEnumeration = list.AsReadOnly();

        // All results are invalidated in this first pass, before any dependency link is removed in
        // the second pass.
        foreach (ModelBindingBase destructor in postorderEnumeration)
        {
            if (destructor is IBindingSiteOwner bp)
            {
                bp.GetResultProvider()?.InvalidateResult();
            }
        }

        foreach (ModelBindingBase destructor in postorderEnumeration)
        {
            // Both link lists are copied with ToList, so links can be removed while the copy is
            // being walked.
            foreach (ModelBindingBase provider in destructor.GetProvidersUsed().ToList())
            {
                destructor.RemoveProviderUsed(provider);
            }

            foreach (ModelBindingBase provider in destructor.GetProvidersUsing().ToList())
            {
                provider.RemoveProviderUsed(destructor);
            }

            // The registry entry is found through the key the provider builds for itself.
            _registry.Remove(destructor.CreateBindingReference());
        }
        _collectionModified = false;

        // Template caches are cleared only after every link has been cut and the flag has been
        // reset.
        template.InvalidateCaches();

        // Each affected model object is notified once, and providers without a model object are
        // skipped.
        foreach (ModelObject destructed in postorderEnumeration.OfType<IDependencySource>().Select(v => v.GetModelObject()).Where(m => m != null).Distinct().ToArray())
        {
            // Everything shown for the object may have changed.
            destructed.OnPropertyChanged(string.Empty);
        }
    }

    internal sealed class SnapshotRegistryScope(TemplateContext registry) : IDisposable
    {
        private readonly TemplateContext _registry = registry;
        private Dictionary<BindingTarget, ModelBindingBase>? _snapshot;

        public TemplateContext GetOwner() => _registry;

        public void QueueAll(ModelBindingBase[] providers)
        {
            if (providers.Length == 0)
            {
                return;
            }

            _snapshot ??= new Dictionary<BindingTarget, ModelBindingBase>();

            foreach (ModelBindingBase provider in providers)
            {
                // The first provider queued for a key is kept, and later ones with the same key
                // are ignored.
                if (!_snapshot.ContainsKey(provider.CreateBindingReference()))
                {
                    _snapshot.Add(provider.CreateBindingReference(), provider);
                }
            }
        }

        public void Queue(ModelBindingBase provider)
        {
            _snapshot ??= new Dictionary<BindingTarget, ModelBindingBase>();

            if (!_snapshot.ContainsKey(provider.CreateBindingReference()))
            {
                _snapshot.Add(provider.CreateBindingReference(), provider);
            }
        }

        /// <summary>
        /// Returns an empty sequence when nothing was ever queued.
        /// </summary>
        public IEnumerable<ModelBindingBase> GetPending() => _snapshot?.Values ?? (IEnumerable<ModelBindingBase>)Array.Empty<ModelBindingBase>();

        public void Dispose() => GetOwner().EndScope();
    }
}

/*
 * Defines report-template model pieces: a story collection that searches whole story trees for an
 * element, a lightweight story description that holds child stories and elements, and two element
 * types. SubDocumentElement and SummaryFieldElement both raise change notifications only when a
 * value actually changes, and both add their own validators after the base ones.
 * SummaryFieldElement creates its result providers lazily from its owner template's factory and
 * caches them. It can drop or invalidate those providers through IResultOwner. Changing its
 * aggregate function also invalidates the field in the template's dependency graph.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    [ComVisible(true)]
    public class StoryCollection : ModelObjectCollection<Story>
    {
        /// <summary>
        /// Passes the template to the base collection as owner; the other constructor does the same
        /// with a story.
        /// </summary>
        internal StoryCollection(Template template)
            : base(template)
        {
        }
        internal StoryCollection(Story story)
            : base(story)
        {
        }
        /// <summary>
        /// Iterator that flattens EnumerateStoryTree for every story in collection order; nothing
        /// runs until the result is enumerated, and the outer loop can stop it early.
        /// </summary>
        internal IEnumerable<Story> GetDescendantStories()
        {
            foreach (Story story in this)
            {
                foreach (var desc in story.EnumerateStoryTree())
                {
                    yield return desc;
                }
            }
        }
        /// <summary>
        /// Stops at the first story whose TryGetElement succeeds, so if two stories share an id,
        /// the one reached first in traversal wins; an empty collection returns false at once.
        /// </summary>
        public bool TryGetDescendantElement(string elementId, out Element element)
        {
            foreach (var story in GetDescendantStories())
            {
                if (story.TryGetElement(elementId, out element))
                {
                    return true;
                }
            }

            // Overwrites whatever the last failed TryGetElement left in the out parameter, so a
            // miss always yields null.
            element = null;
            return false;
        }
    }
    /// <summary>
    /// Describes a story by identifier and anchor position, plus nested StoryInfo children and
    /// element descriptions.
    /// </summary>
    internal class StoryInfo : IElementContainerInfo
    {
        /// <summary>
        /// Both lists stay null until the first add; the getters stand in an empty array so callers
        /// never see null.
        /// </summary>
        private List<ElementInfo> _elements;
        private List<StoryInfo> _childStories;
        /// <summary>
        /// Non-null arguments are copied into new lists through AddRange, so the instance never
        /// shares a list with its caller, though the contained items are shared.
        /// </summary>
        private StoryInfo(IStoryIdentifier identifier, IList<StoryInfo> childStories, IList<ElementInfo> elements, StoryAnchorPosition anchorPosition)
        {
            Identifier = identifier;
            if (childStories != null)
            {
                AddChildStories(childStories);
            }

            if (elements != null)
            {
                AddElements(elements);
            }

            AnchorPosition = anchorPosition;
        }
        /// <summary>
        /// Factory results start with no elements and no children; the anchor defaults to None.
        /// </summary>
        public static StoryInfo Get(IStoryIdentifier id)
        {
            return new StoryInfo(id, null, null, StoryAnchorPosition.None);
        }
        public static StoryInfo Get(IStoryIdentifier id, StoryAnchorPosition anchorPosition)
        {
            return new StoryInfo(id, null, null, anchorPosition);
        }
        public IStoryIdentifier Identifier
        {
            get;
        }
        public IList<ElementInfo> Elements
        {
            get
            {
                IList<ElementInfo> elements = _elements;
                // The empty array returned here is fixed-size, so calling Add on it through IList
                // throws NotSupportedException; use AddElement or AddElements instead.
                return elements ?? Array.Empty<ElementInfo>();
            }
        }
        public IList<StoryInfo> ChildStories
        {
            get
            {
                IList<StoryInfo> childStories = _childStories;
                return childStories ?? Array.Empty<StoryInfo>();
            }
        }
        public StoryAnchorPosition AnchorPosition
        {
            get;
        }
        /// <summary>
        /// True only when both lists are empty, so a story with elements but no child stories, or
        /// child stories but no elements, does not count as empty.
        /// </summary>
        public bool IsEmpty => ChildStories.Count == 0 && Elements.Count == 0;
        public void AddChildStory(StoryInfo childStory)
        {
            if (_childStories == null)
            {
                _childStories = new List<StoryInfo>();
            }

            _childStories.Add(childStory);
        }
        /// <summary>
        /// A null argument makes AddRange throw ArgumentNullException, and the empty list has
        /// already been created by then.
        /// </summary>
        public void AddChildStories(IEnumerable<StoryInfo> childStories)
        {
            if (_childStories == null)
            {
                _childStories = new List<StoryInfo>();
            }

            _childStories.AddRange(childStories);
        }
        public void AddElement(ElementInfo element)
        {
            if (_elements == null)
            {
                _elements = new List<ElementInfo>();
            }

            _elements.Add(element);
        }
        public void AddElements(IEnumerable<ElementInfo> elements)
        {
            if (_elements == null)
            {
                _elements = new List<ElementInfo>();
            }

            _elements.AddRange(elements);
        }
        /// <summary>
        /// Returns a new instance and leaves this one unchanged; the given elements replace the
        /// current ones while the children carry over. Example: a story with 2 elements and 1
        /// child, after WithElements(e), has 1 element and 1 child. Calling it with no arguments
        /// yields an empty but non-null element list.
        /// </summary>
        public StoryInfo WithElements(params ElementInfo[] elements)
        {
            return new StoryInfo(Identifier, ChildStories, elements, AnchorPosition);
        }
        /// <summary>
        /// Mirrors WithElements: the children are replaced and the current elements are copied
        /// over.
        /// </summary>
        public StoryInfo WithChildStories(params StoryInfo[] childStories)
        {
            return new StoryInfo(Identifier, childStories, Elements, AnchorPosition);
        }
    }
    [ComVisible(true)]
    public class SubDocumentElement : BindableElement, IImageElement, IBindableElement, IDisplayableElement, ICopyableElement, INotifyPropertyChanged
    {
        private SubDocumentFormat _format;
        /// <summary>
        /// New elements default to DocX; the model-based constructor takes the format from the
        /// model instead.
        /// </summary>
        public SubDocumentElement(string id)
            : base(id)
        {
            _format = SubDocumentFormat.DocX;
        }
        internal SubDocumentElement(SubDocumentElementModel elementMDO)
            : base(elementMDO)
        {
            _format = elementMDO.GetFormat();
        }
        internal override ElementType Type => ElementType.SubDocument;
        public SubDocumentFormat Format
        {
            get => _format;
            set
            {
                // An unchanged value returns early, so listeners see no notification for assigning
                // the same format.
                if (_format == value)
                {
                    return;
                }

                _format = value;
                OnPropertyChanged(ResourceStrings2.DecodeString(1197261916));
            }
        }
        public override ElementDisplayInfo DisplayInfo
        {
            get
            {
                // When there is no value binding, a fixed decoded text takes the binding's place
                // in the description.
                var type = ResourceStrings2.DecodeString(1197271418);
                var description = type + ResourceStrings2.DecodeString(1197269331) + (ValueBinding?.ToDisplayString() ?? ResourceStrings2.DecodeString(1197392399)) + ResourceStrings2.DecodeString(1197406660);
                return new ElementDisplayInfo(type, description);
            }
        }
        private protected override IEnumerable<IValidator> GetValidators()
        {
            foreach (var validator in base.GetValidators())
            {
                yield return validator;
            }

            yield return new ImageElementValidator();
        }
        protected override void OnCopyPropertiesFrom(Element sourceElement)
        {
            base.OnCopyPropertiesFrom(sourceElement);
            // The cast throws InvalidCastException for any other element type; the format goes
            // straight to the field, so no change notification is raised.
            var source = (SubDocumentElement)sourceElement;
            _format = source._format;
        }
    }
    [ComVisible(true)]
    public class SummaryFieldElement : BindableElement, CollectionInputElement, IBindableElement, IDisplayableElement, ICopyableElement, INotifyPropertyChanged, ITextPlaceholderElement, IResultOwner
    {
        /// <summary>
        /// The binding site and both result providers are created on first access and cached;
        /// ClearResultProviders resets only the providers.
        /// </summary>
        private Binding _aggregateByBinding;
        private BindingSite _aggregateByBindingSite;
        private AggregateFunction _aggregateFunction;
        private IFormattingInfo _formatString;
        private bool _ignoreNullValues;
        private IInputItemProvider _inputCollectionItemProvider;
        private SummaryFieldResultProvider _aggregateFunctionResultProvider;
        public SummaryFieldElement(string id)
            : base(id)
        {
            // Set through the property rather than the field, so the setter's notifications fire
            // whenever Sum differs from the field's default value.
            AggregateFunction = AggregateFunction.Sum;
        }
        internal SummaryFieldElement(SummaryFieldModel elementMDO)
            : base(elementMDO)
        {
            // The binding is created only when the model supplies one; otherwise it stays null.
            if (elementMDO.GetAggregateBy() != null)
            {
                AggregateByBinding = new Binding(elementMDO.GetAggregateBy());
            }

            AggregateFunction = elementMDO.GetAggregateFunction();
            FormattingInfo = elementMDO.GetFormattingInfo();
            IgnoreNullValues = elementMDO.GetIgnoreNullValues();
        }
        internal override ElementType Type => ElementType.SummaryField;
        public Binding AggregateByBinding
        {
            get => _aggregateByBinding;
            // Passes the field by reference with OnAggregateByBindingPropertyChanged, which
            // re-raises the same decoded property name used here.
            set => Binding.SetBinding(AggregateByBindingSite, ResourceStrings2.DecodeString(1197261149), ref _aggregateByBinding, value, OnAggregateByBindingPropertyChanged);
        }
        internal BindingSite AggregateByBindingSite => _aggregateByBindingSite ?? (_aggregateByBindingSite = new BindingSite(this, BindingSiteKind2.AggregateByBinding));
        /// <summary>
        /// False only for Count; IsAggregateBindingApplicable applies the identical test.
        /// </summary>
        public bool CanSetAggregateByBinding => AggregateFunction != AggregateFunction.Count;
        public AggregateFunction AggregateFunction
        {
            get => _aggregateFunction;
            set
            {
                if (_aggregateFunction == value)
                {
                    return;
                }

                // The first name raised is the one OnPropertyHasChanged matches to invalidate this
                // field in the dependency graph. The third name matches the one AggregateByBinding
                // raises, so listeners also re-read the binding and its applicability.
                _aggregateFunction = value;
                OnPropertyChanged(ResourceStrings2.DecodeString(1197410867));
                OnPropertyChanged(ResourceStrings2.DecodeString(1197262249));
                OnPropertyChanged(ResourceStrings2.DecodeString(1197261149));
            }
        }
        public IFormattingInfo FormattingInfo
        {
            get => _formatString;
            set
            {
                // The check compares references, so an equal but distinct formatting object still
                // counts as a change and notifies.
                if (ReferenceEquals(_formatString, value))
                {
                    return;
                }

                _formatString = value;
                OnPropertyChanged(ResourceStrings2.DecodeString(1197266479));
            }
        }
        public bool IgnoreNullValues
        {
            get => _ignoreNullValues;
            set
            {
                if (_ignoreNullValues == value)
                {
                    return;
                }

                _ignoreNullValues = value;
                OnPropertyChanged(ResourceStrings2.DecodeString(1197262216));
            }
        }
        public bool IsAggregateBindingApplicable => AggregateFunction != AggregateFunction.Count;
        /// <summary>
        /// Built on first use by the owner template's factory, so OwnerTemplate must be set by
        /// then.
        /// </summary>
        internal IInputItemProvider InputCollectionItemProvider => _inputCollectionItemProvider ?? (_inputCollectionItemProvider = OwnerTemplate.GetResultProviderFactory().CreateInputItemProvider(this));
        IInputItemProvider CollectionInputElement.InputCollectionItemProvider => InputCollectionItemProvider;
        internal SummaryFieldResultProvider AggregateFunctionResultProvider => _aggregateFunctionResultProvider ?? (_aggregateFunctionResultProvider = OwnerTemplate.GetResultProviderFactory().CreateSummaryFieldBinding(this));
        /// <summary>
        /// Reading the display result forces the aggregate provider to be created if it does not
        /// exist yet.
        /// </summary>
        Result ITextPlaceholderElement.DisplayResult => AggregateFunctionResultProvider.Result;
        public override ElementDisplayInfo DisplayInfo
        {
            get
            {
                var type = ResourceStrings2.DecodeString(1197271368);
                var description = type + ResourceStrings2.DecodeString(1197269331) + (ValueBinding?.ToDisplayString() ?? ResourceStrings2.DecodeString(1197392399)) + ResourceStrings2.DecodeString(1197406660);
                return new ElementDisplayInfo(type, description);
            }
        }
        /// <summary>
        /// Yields the input provider before the aggregate provider; enumerating the sequence
        /// creates both.
        /// </summary>
        IEnumerable<ResultProvider> IResultOwner.GetResultProviders()
        {
            yield return InputCollectionItemProvider;
            yield return AggregateFunctionResultProvider;
        }
        /// <summary>
        /// After clearing, the next property access rebuilds each provider from the factory.
        /// </summary>
        void IResultOwner.ClearResultProviders()
        {
            _inputCollectionItemProvider = null;
            _aggregateFunctionResultProvider = null;
        }
        /// <summary>
        /// The null-conditional calls invalidate only providers that already exist and never create
        /// new ones.
        /// </summary>
        void IResultOwner.InvalidateResults()
        {
            _inputCollectionItemProvider?.InvalidateResult();
            _aggregateFunctionResultProvider?.InvalidateResult();
        }
        /// <summary>
        /// Validation order: base validators, then the summary-field check, the item producer, and
        /// the placeholder source.
        /// </summary>
        private protected override IEnumerable<IValidator> GetValidators()
        {
            foreach (var validator in base.GetValidators())
            {
                yield return validator;
            }

            yield return new SummaryFieldValidator();
            yield return new ItemProducer();
            yield return new PlaceholderElementSource();
        }
        protected override void OnPropertyHasChanged(string propertyName)
        {
            // Only an aggregate-function change reaches the dependency-graph invalidation; every
            // name still goes on to the base handler.
            if (propertyName == ResourceStrings2.DecodeString(1197410867))
            {
                OwnerTemplate.GetResultProviderDependenciesGraphValidator().InvalidateSummaryField(this);
            }

            base.OnPropertyHasChanged(propertyName);
        }
        protected override void OnCopyPropertiesFrom(Element sourceElement)
        {
            base.OnCopyPropertiesFrom(sourceElement);
            var source = (SummaryFieldElement)sourceElement;
            // The copy is a new Binding with the same Source and Script, so the two elements never
            // share one binding. If the source has no binding, the target keeps its current one.
            if (source._aggregateByBinding != null)
            {
                AggregateByBinding = new Binding {Source = source._aggregateByBinding.Source, Script = source._aggregateByBinding.Script};
            }

            // Assigned to the field directly, so no notifications fire and the graph invalidation
            // in OnPropertyHasChanged is skipped.
            _aggregateFunction = source._aggregateFunction;
        }
        /// <summary>
        /// Any change reported by the aggregate-by binding surfaces as a change of this element's
        /// aggregate-by property.
        /// </summary>
        private void OnAggregateByBindingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(ResourceStrings2.DecodeString(1197261149));
        }
    }
}

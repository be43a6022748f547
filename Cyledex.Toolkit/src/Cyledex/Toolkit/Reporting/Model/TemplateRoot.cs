using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.Model.PowerFx;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Root of the template model: the stories with their elements, the data sources, and the
    /// services that evaluate the bindings while the template is edited.
    /// </summary>
    [ComVisible(true)]
    public abstract class Template : ModelObject
    {
        private readonly Dictionary<string, Element> _registeredElements = new Dictionary<string, Element>();
        private readonly ElementChangingTracker _elementChangingTracker;
        private readonly TemplateContext _templateContext;
        private readonly TemplateVariables _variables;
        private ScriptingLanguage _scriptingLanguage;
        private ScriptingArtifacts _scriptingEngineArtifacts;
        private readonly string _revisionId;

        private protected Template()
        {
            _revisionId = Guid.NewGuid().ToString();
            Stories = new StoryCollection(this);
            DataSources = new DataSourceCollection(this);
            _elementChangingTracker = new ElementChangingTracker(this);
            _templateContext = new TemplateContext(this);
            _variables = new TemplateVariables(this);
        }

        private protected Template(ReportTemplate templateMdo) : base(templateMdo)
        {
            Stories = new StoryCollection(this);
            DataSources = new DataSourceCollection(this);
            _elementChangingTracker = new ElementChangingTracker(this);
            _templateContext = new TemplateContext(this);
            _variables = new TemplateVariables(this);
            _scriptingLanguage = templateMdo.GetScriptingLanguage();
            _revisionId = templateMdo.GetRevisionId();
            foreach (DataSourceModel dataSourceMdo in templateMdo.GetDocumentDataSources())
                DataSources.Add(new DataSource(dataSourceMdo));
            foreach (StoryDataObject storyMdo in templateMdo.GetStories())
                Stories.Add(new Story(storyMdo));
        }

        /// <summary>Raised when anything in the template or its descriptor changed.</summary>
        public event EventHandler TemplateChanged;

        public StoryCollection Stories { get; }

        public DataSourceCollection DataSources { get; }

        public ScriptingLanguage ScriptingLanguage
        {
            get => _scriptingLanguage;
            internal set
            {
                if (_scriptingLanguage == value && _scriptingEngineArtifacts != null)
                    return;
                _scriptingLanguage = value;
                _scriptingEngineArtifacts = null;
                OnPropertyChanged(nameof(ScriptingLanguage));
            }
        }

        /// <summary>Scripting services of the template's language, created on first use.</summary>
        internal ScriptingArtifacts ScriptingEngineArtifacts => _scriptingEngineArtifacts ??= ScriptingLanguage switch
        {
            ScriptingLanguage.PowerFx => new PowerFxScriptingEngineArtifacts(this),
            ScriptingLanguage.XPath => new XPath.XPathScriptingEngineArtifacts(this),
            _ => throw new InvalidValueException<ScriptingLanguage>(ScriptingLanguage),
        };

        internal virtual bool LegacyCompatibilityMode => false;

        internal string GetRevisionId() => _revisionId;

        /// <summary>All elements of all stories, each parent before its children.</summary>
        public IEnumerable<Element> GetElements()
        {
            return Stories.GetDescendantStories().SelectMany(s => s.Elements.GetDescendantElementsInStructuralOrder());
        }

        internal IEnumerable<Element> GetRegisteredElements() => _registeredElements.Values;

        public bool TryGetRegisteredElement(string id, out Element element)
        {
            return _registeredElements.TryGetValue(id, out element);
        }

        internal void AttachElement(Element element)
        {
            _registeredElements[element.Id] = element;
        }

        internal void DetachElement(Element element)
        {
            _registeredElements.Remove(element.Id);
        }

        internal void InvalidateElementsByModelObject(ModelObject modelObject)
        {
            _templateContext.InvalidateModelObject(modelObject);
        }

        internal void InvalidateCaches()
        {
            foreach (IResultOwner owner in GetElements().OfType<IResultOwner>())
                owner.InvalidateResults();
        }

        /// <summary>
        /// Rearranges the registered elements into the stories and nesting described by
        /// <paramref name="storyInfos"/>; elements no story mentions are dropped from the tree but
        /// stay registered (a Word control brought back by undo finds its element again).
        /// </summary>
        internal void BuildElementStructure(IList<StoryInfo> storyInfos)
        {
            List<Element> elements = _registeredElements.Values.ToList();
            foreach (Element element in elements)
                (element.ParentModelObject as Story)?.Elements.Remove(element);
            foreach (Element element in elements)
                (element.ParentModelObject as CompositeElement)?.Elements.Remove(element);
            Stories.Clear();
            foreach (Element element in elements)
                _registeredElements[element.Id] = element;
            foreach (StoryInfo storyInfo in storyInfos)
                Stories.Add(BuildStory(storyInfo));
        }

        private Story BuildStory(StoryInfo storyInfo)
        {
            var story = new Story(storyInfo.Identifier);
            story.UpdateAnchorPosition(storyInfo.AnchorPosition);
            AddElements(story.Elements, storyInfo.Elements);
            foreach (StoryInfo childStoryInfo in storyInfo.ChildStories)
                story.ChildStories.Add(BuildStory(childStoryInfo));
            return story;
        }

        private void AddElements(ElementCollection target, IList<ElementInfo> elementInfos)
        {
            foreach (ElementInfo elementInfo in elementInfos)
            {
                if (!_registeredElements.TryGetValue(elementInfo.Id, out Element element))
                    continue;
                target.Add(element);
                if (element is CompositeElement compositeElement)
                    AddElements(compositeElement.Elements, elementInfo.Elements);
            }
        }

        internal IBindingFactory GetResultProviderFactory() => ScriptingEngineFactory.Create(ScriptingLanguage);

        internal TemplateContext GetResultProviderDependenciesGraphValidator() => _templateContext;

        internal ElementChangingTracker GetElementChangingTracker() => _elementChangingTracker;

        internal TemplateVariables GetVariables() => _variables;

        internal void OnTemplateChanged()
        {
            if (!_elementChangingTracker.IsSuppressed)
                TemplateChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void OnTemplateDescriptorChanged(Template template)
        {
            TemplateChanged?.Invoke(template, EventArgs.Empty);
        }

        internal void OnLegacyCompatibilityModeChanged()
        {
            _templateContext.FlushAll();
            OnPropertyChanged(nameof(LegacyCompatibilityMode));
        }
    }

    /// <summary>
    /// Holds back the change notifications of an element while several of its properties change,
    /// then raises one.
    /// </summary>
    internal sealed class ElementChangingTracker
    {
        private readonly Template _template;
        private int _suppressionCount;

        public ElementChangingTracker(Template template)
        {
            _template = template;
        }

        public bool IsSuppressed => _suppressionCount > 0;

        public void SuppressElementChangedNotification() => _suppressionCount++;

        public void ResumeElementChangedNotification() => _suppressionCount--;

        public void OnElementChanged(Element element) => _template.OnTemplateChanged();
    }

    /// <summary>The values of the template's variable elements as the elements after them see them.</summary>
    internal sealed class TemplateVariables
    {
        private readonly Template _template;

        public TemplateVariables(Template template)
        {
            _template = template;
        }

        /// <summary>
        /// The variable elements placed before <paramref name="element"/> in document order, the
        /// last one of each name winning.
        /// </summary>
        public VariableInfo[] GetVisibleBindingsData(Element element)
        {
            var visible = new Dictionary<string, VariableInfo>();
            foreach (Element candidate in _template.GetElements())
            {
                if (candidate == element)
                    break;
                if (candidate is VarElement varElement && !string.IsNullOrWhiteSpace(varElement.Name) && varElement.ValueBinding != null)
                    visible[varElement.Name] = new VariableInfo(varElement.Name, varElement.ValueBinding.Result);
            }
            return visible.Values.ToArray();
        }

        public bool TryGetVariableHavingValue(Element element, string name, out VariableInfo variable)
        {
            variable = GetVisibleBindingsData(element).FirstOrDefault(v => v.Identifier == name);
            return variable != null;
        }
    }

    /// <summary>A variable visible to a binding: its name and the result of its value binding.</summary>
    internal sealed class VariableInfo
    {
        public VariableInfo(string identifier, Result value)
        {
            Identifier = identifier;
            Value = value;
        }

        public string Identifier { get; }

        public Result Value { get; }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>Where a binding takes the value its script works on.</summary>
    [ComVisible(true)]
    public interface IBindingSource
    {
    }

    /// <summary>What the result providers read from a binding, real or being edited.</summary>
    internal interface IBinding
    {
        string Id { get; }

        IBindingSource Source { get; }

        string Script { get; }

        BindingSite Site { get; }

        Template OwnerTemplate { get; }

        Result GetBindingSourceResult();
    }

    /// <summary>The fixed source of a summary field's aggregate-by binding: the items it summarizes.</summary>
    [ComVisible(true)]
    public class AggregateByBindingSource : IBindingSource
    {
        private static readonly AggregateByBindingSource _instance = new AggregateByBindingSource();

        private AggregateByBindingSource()
        {
        }

        public static AggregateByBindingSource Get() => _instance;

        public override string ToString() => "AggregateBy";
    }

    /// <summary>A source and a script whose result is the value of a model object's property.</summary>
    [ComVisible(true)]
    public class Binding : INotifyPropertyChanged, IBinding
    {
        private IBindingSource _source;
        private string _script;
        private BindingResultProvider _resultProvider;

        public Binding()
        {
            Id = Guid.NewGuid().ToString();
        }

        internal Binding(BindingModel bindingMdo)
        {
            Id = bindingMdo.Id;
            _source = bindingMdo.BindingSource;
            _script = bindingMdo.BindingScript;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; }

        public IBindingSource Source
        {
            get => _source;
            set
            {
                if (Equals(_source, value))
                    return;
                _source = value;
                OnChanged(nameof(Source));
            }
        }

        public string Script
        {
            get => _script;
            set
            {
                if (_script == value)
                    return;
                _script = value;
                OnChanged(nameof(Script));
            }
        }

        /// <summary>The property of a model object this binding is set on; null until it is set.</summary>
        internal BindingSite Site { get; private set; }

        BindingSite IBinding.Site => Site;

        internal Template OwnerTemplate => Site?.OwnerModelObject.OwnerTemplate;

        Template IBinding.OwnerTemplate => OwnerTemplate;

        internal bool IsAttachedToTemplate => OwnerTemplate != null;

        /// <summary>The result of the script evaluated on the source, kept until the binding changes.</summary>
        public Result Result => CreateResultProvider().Result;

        internal BindingResultProvider CreateResultProvider()
        {
            return _resultProvider ??= OwnerTemplate.GetResultProviderFactory().CreateBindingTarget(this);
        }

        public Result GetBindingSourceResult() => Site.GetBindingSourceResult(Source);

        internal Binding CloneDeep() => new Binding { Source = Source, Script = Script };

        /// <summary>The script, or the source's name when there is no script.</summary>
        internal string ToDisplayString() => string.IsNullOrEmpty(Script) ? Source?.ToString() : Script;

        public override string ToString() => ToDisplayString();

        private void OnChanged(string propertyName)
        {
            _resultProvider = null;
            Site?.InvalidateBindingSiteDependencyNode();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Puts <paramref name="value"/> in <paramref name="field"/> for the property
        /// <paramref name="propertyName"/> of the site's owner: the old binding is let go, the new
        /// one is tied to the site, and the owner reports the change.
        /// </summary>
        internal static void SetBinding(BindingSite site, string propertyName, ref Binding field, Binding value, PropertyChangedEventHandler bindingChangedHandler)
        {
            if (ReferenceEquals(field, value))
                return;
            if (value?.Site != null && value.Site != site)
                throw new Exception("The binding is already used by another model object.");
            if (field != null)
            {
                field.PropertyChanged -= bindingChangedHandler;
                field.Site = null;
                field._resultProvider = null;
            }
            field = value;
            if (value != null)
            {
                value.Site = site;
                value._resultProvider = null;
                value.PropertyChanged += bindingChangedHandler;
            }
            site.InvalidateBindingSiteDependencyNode();
            site.OwnerModelObject.OnPropertyChanged(propertyName);
        }
    }

    /// <summary>
    /// A copy of a site's binding that an editor changes freely; nothing changes in the template
    /// until it is applied to the site.
    /// </summary>
    [ComVisible(true)]
    public class VirtualBinding : INotifyPropertyChanged, IBinding
    {
        private IBindingSource _source;
        private string _script;
        private BindingResultProvider _resultProvider;

        internal VirtualBinding(BindingSite site)
        {
            Site = site;
            Id = site.Binding?.Id ?? Guid.NewGuid().ToString();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; }

        internal BindingSite Site { get; }

        BindingSite IBinding.Site => Site;

        internal Template OwnerTemplate => Site.OwnerModelObject.OwnerTemplate;

        Template IBinding.OwnerTemplate => OwnerTemplate;

        public IBindingSource Source
        {
            get => _source;
            set
            {
                _source = value;
                OnChanged(nameof(Source));
            }
        }

        public string Script
        {
            get => _script;
            set
            {
                _script = value;
                OnChanged(nameof(Script));
            }
        }

        public Result Result => (_resultProvider ??= OwnerTemplate.GetResultProviderFactory().CreateBindingTarget(this)).Result;

        public Result GetBindingSourceResult() => Site.GetBindingSourceResult(Site.IsBindingSourceFixed ? Site.GetFixedBindingSource() : Source);

        private void OnChanged(string propertyName)
        {
            _resultProvider = null;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    internal interface IBindableElement : IDisplayableElement, ICopyableElement, INotifyPropertyChanged
    {
        Binding ValueBinding { get; set; }
    }

    /// <summary>An element whose content comes from its value binding.</summary>
    [ComVisible(true)]
    public abstract class BindableElement : Element, IBindableElement
    {
        private Binding _valueBinding;
        private BindingSite _valueBindingSite;

        private protected BindableElement(string id) : base(id)
        {
        }

        private protected BindableElement(ValueBoundElement elementMdo) : base(elementMdo)
        {
            if (elementMdo.GetValueBinding() != null)
                ValueBinding = new Binding(elementMdo.GetValueBinding());
        }

        public Binding ValueBinding
        {
            get => _valueBinding;
            set => Binding.SetBinding(ValueBindingSite, nameof(ValueBinding), ref _valueBinding, value, OnValueBindingPropertyChanged);
        }

        internal BindingSite ValueBindingSite => _valueBindingSite ??= new BindingSite(this, BindingSiteKind2.ValueBinding);

        protected override void OnCopyPropertiesFrom(Element sourceElement)
        {
            base.OnCopyPropertiesFrom(sourceElement);
            var source = (BindableElement)sourceElement;
            if (source.ValueBinding != null)
                ValueBinding = source.ValueBinding.CloneDeep();
        }

        private void OnValueBindingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(ValueBinding));
        }
    }
}

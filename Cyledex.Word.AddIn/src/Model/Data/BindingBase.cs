/*
 * Base class for bindings that resolve a Path against an IBindingSource into a SchemaObject for an
 * element. Result is computed lazily by the subclass's OnGetResult and cached until Source or Path
 * changes. Each such change clears the cache and raises change notifications for the changed
 * property and for Result. Copying, repairing and cloning build their new bindings through
 * BindingManager. Serialize and Deserialize store the source as "." for a data context or as the
 * data source name, together with the path.
 */
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.Xml;
using System;
using System.Windows;

namespace Cyledex.Word.AddIn.Model.Data
{
    internal abstract class BindingBase<T> : BusinessObject<T>, IBinding
        where T : BindingBase<T>
    {
        /// <summary>
        /// Binding result
        /// </summary>
        private SchemaObject? _result;
        private IBindingSource _source;
        /// <summary>
        /// Kept trimmed and non-null when set through Path; Deserialize and SetSourceAndPath store
        /// the value exactly as given.
        /// </summary>
        private string _path;

        #region Properties
        public abstract DataKind DataKind { get; }

        #endregion

        /// <summary>
        /// The method is called the first time that the value of the <see cref="Result"/> property is required
        /// </summary>
        /// <returns>A resulting <see cref="SchemaObject"/> if the binding is valid; otherwise - <see cref="SchemaObject.Null"/></returns>
        protected abstract SchemaObject OnGetResult();

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element"><see cref="IElement"/> to which this binding object is assigned</param>
        public BindingBase(IElement element)
        {
            this.Element = element;
        }
        #endregion

        #region IBinding Members
        /// <summary>
        /// <see cref="IElement"/> to which this binding object is assigned
        /// </summary>
        public IElement Element { get; private set; }

        /// <summary>
        /// Gets or sets the source of the binding
        /// </summary>
        public IBindingSource Source
        {
            get { return _source; }
            set
            {
                // Assigning the same source does nothing, so the cached result is kept and no
                // events are raised.
                if (_source == value)
                {
                    return;
                }

                _source = value;

                // Clearing the cache makes the next Result read call OnGetResult against the new
                // source.
                _result = null;
                OnPropertyChanged("Source");
                OnPropertyChanged("Result");
            }
        }


        /// <summary>
        /// Gets or sets the path of the binding
        /// </summary>
        public string Path
        {
            get { return _path; }
            set
            {
                if (_path == value)
                {
                    return;
                }

                // The equality check above runs before trimming. So assigning " a" when the path
                // is already "a" still clears the cache and raises events, and null is stored as
                // "".
                if (value == null)
                {
                    value = "";
                }

                _path = value.Trim();
                _result = null;
                OnPropertyChanged("Path");
                OnPropertyChanged("Result");
            }
        }
        #endregion

        #region Binding Members
        public SchemaObject Result { get { return GetResult(); } }
        #endregion

        /// <summary>
        /// Only checks that a source is set; the path is not evaluated.
        /// </summary>
        public bool IsBindingValid
        {
            get { return Source != null; }
        }

        public SchemaObject GetResult()
        {
            // The cache is empty after construction and after any Source or Path change. A failed
            // evaluation is not cached, so the next read calls OnGetResult again.
            if (_result == null)
            {
                try
                {
                    _result = OnGetResult();
                }
                catch (Exception ex)
                {
                    // Any exception from the subclass is shown to the user in a message box and
                    // turned into SchemaObject.Null instead of propagating.
                    MessageBox.Show(string.Format("Unknown error has occurred: {0}", ex.ToString()), "Cyledex", MessageBoxButton.OK, MessageBoxImage.Error);
                    return SchemaObject.Null;
                }
            }

            return _result.Value;
        }

        public virtual IBinding CopyForElement(IElement element)
        {
            // Without a source there is nothing to copy, so callers get null.
            if (Source == null)
            {
                //this is not a data binding, so we return null to indicate that no copy is needed.
                return null;
            }

            BindingManager.CreateBinding(element, DataKind);

            // Element-owned sources are copied onto the target element. A DataContext is dropped
            // instead when the target must not have one, and GetBinding then returns null because
            // the source is null.
            if (Source is IElementOwnedBindingSource)
            {
                //In case the original element has it own data context and the new element should not have one, create a copy without a source.
                if (Source is DataContext && element.ShouldDataContextExist == false)
                {
                    return BindingManager.GetBinding(element, null, Path);
                }
                return BindingManager.GetBinding(element, ((IElementOwnedBindingSource)Source).CopyForElement(element), Path);
            }

            if (Source is DataSource)
            {
                DataSource newDataSource;
                // The default data source is matched by role and other data sources by name in the
                // target element's document. If no name matches, GetBinding receives null and the
                // copy is null; two sources sharing the name make SingleOrDefault throw.
                if (((DataSource)Source).IsDefault)
                {
                    newDataSource = element.OwnerAddInDocument.DefaultDataSource;
                }
                else
                {
                    newDataSource = (element.OwnerAddInDocument.DataSources
                        .SingleOrDefault(ds => ds.Name == ((DataSource)Source).Name));
                }

                return BindingManager.GetBinding(element, newDataSource, Path);
            }

            throw new Exception(string.Format("Invalid binding source type '{0}'.", Source.GetType()));
        }

        public virtual void Serialize(XElement bindingXElement)
        {
            bindingXElement.AddAttribute("DataKind", ((int)DataKind).ToString());

            // A null source writes no Source attribute, which Deserialize reads back as no source.
            if (Source is DataContext)
            {
                bindingXElement.AddAttribute("Source", ".");
            }
            else if (Source is DataSource)
            {
                bindingXElement.AddAttribute("Source", ((DataSource)Source).Name);
            }

            bindingXElement.AddAttribute("Path", Path);
        }

        public virtual void Deserialize(XElement bindingXElement)
        {
            // Source "." rebuilds a DataContext for this element, and any other non-empty name is
            // looked up in the owning document. A missing or empty attribute leaves Source
            // unchanged. The path is written straight to the field, so no Path notification is
            // raised.
            string sourceName = bindingXElement.GetAttributeString("Source");
            if (sourceName != null)
            {
                if (sourceName == ".")
                {
                    this.Source = new DataContext(this.Element);
                }
                else if (!String.IsNullOrEmpty(sourceName))
                {
                    this.Source = this.Element.OwnerAddInDocument.GetDataSourceByName(sourceName);
                }
            }

            _path = bindingXElement.GetAttributeString("Path");
        }

        public void SetSourceAndPath(IBindingSource source, string path)
        {
            // Both fields are updated before any notification fires, so Source handlers already
            // see the new Path. Result is announced once, even when both values change.
            bool sourceChanged = false;
            if (_source != source)
            {
                _source = source;
                _result = null;
                sourceChanged = true;
            }
            bool pathChanged = false;
            if (_path != path)
            {
                _path = path;
                _result = null;
                pathChanged = true;
            }

            if (sourceChanged)
            {
                OnPropertyChanged("Source");
            }

            if (pathChanged)
            {
                OnPropertyChanged("Path");
            }

            if (sourceChanged || pathChanged)
            {
                OnPropertyChanged("Result");
            }
        }

        /// <summary>
        /// Returns this when the binding still fits its source, and a new binding of the source's
        /// data kind when the kinds differ. Returns null when there is no source, when the data
        /// source is no longer in the document, or when an element-owned source has a null schema
        /// object. The cache is cleared first so that a kept binding re-evaluates.
        /// </summary>
        public virtual IBinding Repair()
        {
            _result = null;

            if (Source == null)
            {
                return null;
            }

            if (Source is DataSource)
            {
                if (Element.OwnerAddInDocument.DataSources.Contains<IBindingSource>(Source))
                {
                    if (this.DataKind == ((DataSource)Source).DataKind)
                    {
                        return this;
                    }

                    var r = BindingManager.CreateBinding(this.Element, ((DataSource)Source).DataKind);
                    r.Source = this.Source;
                    r.Path = this.Path;

                    return r;
                }

                return null;
            }

            if (Source is IElementOwnedBindingSource)
            {
                if (Source.SchemaObject.IsNull)
                {
                    return null;
                }

                if (this.DataKind == Source.DataKind)
                {
                    return this;
                }

                IBinding r = BindingManager.CreateBinding(this.Element, Source.DataKind);
                // The replacement gets its own copy of the element-owned source for the same
                // element instead of sharing this one.
                r.Source = ((IElementOwnedBindingSource)Source).CopyForElement(Element);
                r.Path = this.Path;

                return r;
            }

            throw new Exception(string.Format("Unsupported object of type '{0}' set as the binding source", Source.GetType()));
        }

        public IBinding Clone()
        {
            // The clone has this binding's data kind, the same source object and the same path,
            // and its cache starts empty.
            IBinding b = BindingManager.CreateBinding(this.Element, this.DataKind);

            b.Source = this.Source;
            b.Path = this.Path;

            return b;
        }
    }
}

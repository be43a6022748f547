using System;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.Word.Model.Data.Xml;
using Cyledex.Word.Model.Definitions;

namespace Cyledex.Word.Model.Data
{
    /// <summary>Provides data binding capabilities for document objects.</summary>
    /// <seealso cref="Binding"/>
    public abstract class BindingBase 
	{
        /// <summary>
        /// Cached result of GetResult; null means not evaluated yet. Call ResetResult whenever the
        /// source value changes.
        /// </summary>
        private BindingResult? result;
		
        private IBindingSource source;

        private string path;


        #region Abstract and virtual members

        /// <summary>Gets a value that indicates the kind of objects used by the binding source.</summary>
        public abstract DataKind DataKind
        {
            get;
        }

        /// <exclude/>
        protected abstract void OnGetResult(out bool isFound, out string errorMessage, out ValueObjectBase bindingResultValueObject);
        #endregion

        #region Constructors
		
        /// <exclude/>
        protected BindingBase()
		{
		}
        #endregion

        #region Public properties and methods

        /// <summary>Gets the data context that provides the data used by the binding operations.</summary>
        public IBindingSource Source
        {
            get { return source; }
            set { source = value; }
        }

        /// <summary>Gets a data model path of the value to bind.</summary>
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        #endregion

        #region Internal methods and properties

        internal static BindingBase CreateBinding(ElementBase element, BindingDefinition bindingDefinition)
        {
            // A missing definition means no binding, not an error.
            if (bindingDefinition == null)
            {
                return null;
            }
            BindingBase result = CreateBindingForKind(bindingDefinition.DataKind);
            result.OnLoadDefinitionData(element, bindingDefinition);
            return result;
        }

        internal static BindingBase CreateBindingForKind(DataKind dataKind) 
        {
            BindingBase retval;
            switch (dataKind)
            {
                case DataKind.DotNetObject:
                    retval = new DotNetObject.Binding();        
                    break;
                case DataKind.Xml:
                    retval = new Xml.Binding();
                    break;
                case DataKind.DtsObject:
                    retval = new DtsObject.Binding();
                    break;
                default:
                    // DataKind values other than these three are rejected outright.
                    throw new Exception(@"Unknown dataKind value. Expecting DataKind.DotNetObject or DataKind.Xml, but got " + dataKind.ToString());
            }
            return retval;
        }

        internal protected virtual bool OnLoadDefinitionData(ElementBase element, BindingDefinition bindingDefinition)
        {
            // Without source text the binding keeps a null Source until the caller assigns one, as
            // ChartElement does.
            if (!string.IsNullOrEmpty(bindingDefinition.SourceText))
            {
                this.Source = element.GetGenerator().GetDataSource(bindingDefinition.SourceText, element.DataContext);
                if (this.Source == null)
                {
                    // Path stays unset when the named source cannot be resolved; the false return
                    // is the caller's only signal.
                    return false;
                }
            }

            this.Path = bindingDefinition.Path;

            return true;
        }

        internal static BindingBase CreateBindingForSource(IBindingSource contextSource, string path)
        {
            // The binding kind follows the context source, so the path is interpreted in the same
            // data model.
            BindingBase result = BindingBase.CreateBindingForKind(contextSource.DataKind);
            result.Source = contextSource;
            result.Path = path;
            return result;
        }

        internal void ResetResult()
        {
            result = null;
        }

        /// <summary>Evaluates the current value of the data source corresponding to the current binding context. The method does not throw an exception if the binding fails since this is considered normal behavior for any unsuccessful query aimed at finding a match in the hierarchical data source. Therefore clients must check for success or failure on each method call.</summary>
        public BindingResult GetResult()
        {
            // Repeated calls return the same cached result, even if the source has changed since,
            // until ResetResult is called.
            if (result != null)
            {
                return result.Value;
            }

            bool found = true;
            string error = null;
            ValueObjectBase resultValueObject;
            if (this.Source != null && this.Source.ValueObject != null)
            {
                // An empty path binds to the context value itself.
                if (!string.IsNullOrEmpty(Path))
                {
                    OnGetResult(out found, out error, out resultValueObject);
                    if (!found)
                    {
                        error = string.Format(@"Binding error: could not get value for path {0} on object {1}: {2}",
                         Path, this.Source.ValueObject.ActualTypeDescription, error);
                        resultValueObject = null;
                    }
                }
                else
                {
                    resultValueObject = this.Source.ValueObject;
                }
            }
            else
            if (this.Source != null && this.Source.ValueObject == null)
            {
                resultValueObject = null;
            }
            else
            {
                // Only a missing source counts as a failure.
                found = false;
                error = string.Format(@"Binding error: no data context available for path {0}", Path);
                resultValueObject = null;
            }
            result = new BindingResult(resultValueObject, found, error);
            return result.Value;
        }

        /// <exclude/>
        public override string ToString()
        {
            if (this.Source != null)
            {
                // Throws if Source is set but its ValueObject is null.
                return "{" + this.Source.ValueObject.ActualTypeDescription + "} -> " + this.Path + " [" + this.DataKind.ToString() + "]";
            }
            else
            {
                return @"-> " + this.Path + " [" + this.DataKind.ToString() + "]";
            }
        }

        #endregion
	}

    /// <summary>Represents the result of evaluating current value of the data source corresponding to the current binding context. This structure also indicates whether the result value is valid, meaning the binding has been successful.</summary>
    public struct BindingResult
    {
        /// <summary>
        /// Value-type result: when found is false, ValueObject is null and ErrorMessage explains
        /// why.
        /// </summary>
        private ValueObjectBase valueObject;

        private bool isSuccessful;
        
        private string errorMessage;


        /// <exclude/>
        public BindingResult(ValueObjectBase valueObject, bool isSuccessful, string errorMessage)
        {
            this.valueObject = valueObject;
            this.isSuccessful = isSuccessful;
            this.errorMessage = errorMessage;
        }

        /// <summary>Gets the result of the binding operation.</summary>
        public ValueObjectBase ValueObject
        {
            get { return this.valueObject; }
            private set { this.valueObject = value; }
        }

        /// <summary>Gets a value indicating whether the binding operation has succeeded.</summary>
        /// <seealso cref="ErrorMessage"/>
        public bool IsSuccessful
        {
            get { return this.isSuccessful; }
            private set { this.isSuccessful = value; }
        }

        /// <summary>Gets the binding error details.</summary>
        /// <seealso cref="IsSuccessful"/>
        public string ErrorMessage
        {
            get { return this.errorMessage; }
            private set { this.errorMessage = value; }
        }
    }
}

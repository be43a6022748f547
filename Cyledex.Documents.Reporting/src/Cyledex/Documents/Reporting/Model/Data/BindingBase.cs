using System;
using System.Collections.Generic;
using System.Xml;
using Cyledex.Documents.Reporting.Model.Definitions;

namespace Cyledex.Documents.Reporting.Model.Data
{
    /// <summary>Provides data binding for document elements (written from Cyledex.Word's BindingBase).</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class BindingBase
    {
        /// <summary>Cached result; null until evaluated, cleared by <see cref="Reset"/>.</summary>
        private BindingResult? result;
        private readonly DocumentGenerator ownerGenerator;

        internal BindingBase(DocumentGenerator ownerGenerator)
        {
            this.ownerGenerator = ownerGenerator;
        }

        /// <summary>Gets the kind of objects the binding source holds.</summary>
        public abstract DataKind DataKind { get; }

        protected abstract void OnGetResult(DataContext currentDataContext, out bool isFound, out string errorMessage, out ValueObjectBase bindingResultValueObject);

        /// <summary>Gets or sets the source the binding reads from.</summary>
        public IBindingSource Source { get; set; }

        /// <summary>Gets or sets the data model path of the value to bind.</summary>
        public string Path { get; set; }

        internal DocumentGenerator GetOwnerGenerator()
        {
            return ownerGenerator;
        }

        /// <summary>A missing definition gives no binding.</summary>
        internal static BindingBase Create(ElementBase element, BindingDefinition bindingDefinition)
        {
            if (bindingDefinition == null)
                return null;
            BindingBase binding = CreateForKind(element.GetDocumentGenerator(), bindingDefinition.DataKind);
            binding.OnLoadDefinitionData(element, bindingDefinition);
            return binding;
        }

        /// <summary>Adds the bindings of the definitions to <paramref name="bindings"/>.</summary>
        internal static void Create(ElementBase element, IList<BindingBase> bindings, IList<BindingDefinition> bindingDefinitions)
        {
            foreach (BindingDefinition bindingDefinition in bindingDefinitions)
                bindings.Add(Create(element, bindingDefinition));
        }

        private static BindingBase CreateForKind(DocumentGenerator generator, DataKind dataKind)
        {
            switch (dataKind)
            {
                case DataKind.DotNetObject:
                    return new DotNetObject.Binding(generator);
                case DataKind.Xml:
                    return new Xml.Binding(generator);
                case DataKind.DtsObject:
                    return new DtsObject.Binding(generator);
                default:
                    throw new Exception("Unknown dataKind value. Expecting DataKind.DotNetObject, DataKind.Xml or DataKind.DtsObject, but got " + dataKind);
            }
        }

        protected internal virtual bool OnLoadDefinitionData(ElementBase element, BindingDefinition bindingDefinition)
        {
            // Without a source the binding reads the element's data context (the item of the list
            // around it), at the top the default data source.
            if (string.IsNullOrEmpty(bindingDefinition.SourceText))
                Source = (IBindingSource)element.DataContext ?? element.GetDocumentGenerator().DefaultDataSource;
            else
            {
                Source = element.GetDocumentGenerator().GetDataSource(bindingDefinition.SourceText, element.DataContext);
                if (Source == null)
                    return false;
            }
            Path = bindingDefinition.Path;
            return true;
        }

        /// <summary>Clears the cached result, so the next <see cref="GetResult"/> evaluates the source anew.</summary>
        internal void Reset()
        {
            result = null;
        }

        /// <summary>
        /// Evaluates the binding against its source. A failed binding is reported in the result,
        /// not thrown; the result is cached until <see cref="Reset"/>.
        /// </summary>
        public BindingResult GetResult(DataContext currentDataContext)
        {
            if (result != null)
                return result.Value;
            bool found = true;
            string error = null;
            ValueObjectBase resultValueObject;
            if (Source != null && Source.ValueObject != null)
            {
                if (!string.IsNullOrEmpty(Path))
                {
                    OnGetResult(currentDataContext, out found, out error, out resultValueObject);
                    if (!found)
                    {
                        error = string.Format("Binding error: could not get value for path {0} on object {1}: {2}", Path, Source.ValueObject.GetTypeName(), error);
                        resultValueObject = null;
                    }
                }
                else
                    resultValueObject = Source.ValueObject;
            }
            else if (Source != null)
                resultValueObject = null;
            else
            {
                found = false;
                error = string.Format("Binding error: no data context available for path {0}", Path);
                resultValueObject = null;
            }
            result = new BindingResult(resultValueObject, found, error);
            return result.Value;
        }

        public override string ToString()
        {
            return "-> " + Path + " [" + DataKind + "]";
        }
    }

    /// <summary>The result of evaluating a binding: its value object, whether it succeeded and why not.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public struct BindingResult
    {
        public BindingResult(ValueObjectBase valueObject, bool isSuccessful, string errorMessage)
        {
            ValueObject = valueObject;
            IsSuccessful = isSuccessful;
            ErrorMessage = errorMessage;
        }

        public ValueObjectBase ValueObject { get; private set; }

        public bool IsSuccessful { get; private set; }

        public string ErrorMessage { get; private set; }
    }

    /// <summary>A data source of the template (written from Cyledex.Word's DataSourceBase).</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class DataSourceBase : IBindingSource
    {
        private object value;

        internal DataSourceBase()
        {
        }

        public abstract DataKind DataKind { get; }

        DataSourceBase IBindingSource.OriginDataSource
        {
            get { return this; }
        }

        /// <summary>Gets the name of the data source.</summary>
        public string Name { get; private set; }

        /// <summary>Gets or sets the data of the source.</summary>
        public object Value
        {
            get { return value; }
            set
            {
                if (this.value == value)
                    return;
                OnSetValue(ref value);
                this.value = value;
                ValueObject = ValueObjectBase.Create(DataKind, this.value);
            }
        }

        /// <summary>Gets the value object of the current <see cref="Value"/>.</summary>
        public ValueObjectBase ValueObject { get; private set; }

        protected internal virtual void OnSetValue(ref object value)
        {
        }

        /// <summary>Reads the source's name from its definition ("Name", as the template add-in Cyledex.Word.AddIn writes it).</summary>
        internal virtual void LoadFromXmlNode(XmlNode containerNode)
        {
            Name = ((XmlElement)containerNode).GetAttribute("Name");
        }
    }

    /// <summary>The current item of a list (or the value of a context) that child elements bind to.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DataContext : IBindingSource
    {
        private readonly DataSourceBase dataSource;

        internal DataContext(DataSourceBase dataSource, ValueObjectBase valueObject)
        {
            if (valueObject == null)
                throw new Exception("valueObject cannot be null");
            this.dataSource = dataSource;
            ValueObject = valueObject;
        }

        public DataKind DataKind
        {
            get { return ValueObject.DataKind; }
        }

        DataSourceBase IBindingSource.OriginDataSource
        {
            get { return dataSource; }
        }

        public object Value
        {
            get { return ValueObject.Value; }
        }

        public ValueObjectBase ValueObject { get; private set; }
    }
}

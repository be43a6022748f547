/*
 * Evaluates an XPath binding path against the XML nodes held by the binding's source and wraps the
 * outcome as an Xml value object. That object carries the data type read from the binding
 * definition. OnLoadDefinitionData caches that type before results are requested. OnGetResult
 * resolves prefixes in the path through the origin data source's namespace manager when one was
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Cyledex.Documents.Reporting.Model.Data.Xml
{
    public class Binding : BindingBase
    {
        private Type mDataType;

        internal Binding()
        {

        }

        public override DataKind DataKind
        {
            get { return DataKind.Xml; }
        }

        protected override void OnGetResult(out bool isFound, out string errorMessage, out ValueObjectBase bindingResultValueObject)
        {
            isFound = true;
            errorMessage = null;
            bindingResultValueObject = null;


            // An empty path binds to the source value itself, unchanged and without this
            // definition's data type.
            if (string.IsNullOrEmpty(this.Path))
            {
                bindingResultValueObject = this.Source.ValueObject;
                return;
            }

            object xPathResult;
            IEnumerable<XObject> xResultObjects = null;
            object xResult = null;
            // Only XNode items serve as XPath context, so attributes in the source sequence are
            // skipped; the path runs once per context node.
            foreach (XNode xCurrentNode in ((ValueObject)this.Source.ValueObject).GetXObjects().OfType<XNode>())
            {

                xPathResult = null;
                try
                {
                    XmlNamespaceManager documentXmlNamespaceManager = ((DataSource)this.Source.OriginDataSource).XmlNamespaceManager;
                    if (documentXmlNamespaceManager != null)
                    {
                        xPathResult = xCurrentNode.XPathEvaluate(this.Path, documentXmlNamespaceManager);
                    }
                    else
                    {
                        xPathResult = xCurrentNode.XPathEvaluate(this.Path);
                    }
                }
                catch (XPathException pathException)
                {
                    // A malformed path stops the whole evaluation and reports not found with the
                    // parser's message.
                    isFound = false;
                    errorMessage =
                         string.Format(@"Invalid ""{0}"" binding path:" + "\r\n" + @"""{1}""", this.Path, pathException.Message);
                    bindingResultValueObject = null;
                    return;
                }

                // XPathEvaluate returns either a node sequence or a double, string or bool; a
                // string is an IEnumerable of char, so it is excluded here and treated as a
                // scalar.
                if (xPathResult is System.Collections.IEnumerable && !(xPathResult is string))
                {
                    xPathResult = ((System.Collections.IEnumerable)xPathResult).OfType<XObject>();
                    // Node results from all context nodes are chained lazily in context order and
                    // only materialized by ToArray at the end.
                    if (xResultObjects == null)
                    {
                        xResultObjects = (IEnumerable<XObject>)xPathResult;
                    }
                    else
                        xResultObjects = xResultObjects.Concat((IEnumerable<XObject>)xPathResult);
                }
                else
                {
                    // Each scalar overwrites the previous one, so the path count(item) over two
                    // context nodes holding 3 and 5 items yields 5.
                    xResult = xPathResult;
                }
            }

            // A scalar from any context node takes precedence over all collected node results.
            if (xResult != null)
            {
                bindingResultValueObject = ValueObjectBase.Create(DataKind.Xml, xResult, this.mDataType);
            }
            else
            {
                // If the source holds no nodes, xResultObjects stays null and an empty result is produced.
                bindingResultValueObject = ValueObjectBase.Create(DataKind.Xml, (xResultObjects ?? Enumerable.Empty<XObject>()).ToArray(), this.mDataType);
            }
        }


        protected internal override bool OnLoadDefinitionData(ElementBase element,
                                                              Definitions.BindingDefinition bindingDefinition)
        {
            // The base call runs first; the cached type is what later lets FinalValue parse node
            // text into a typed value.
            base.OnLoadDefinitionData(element, bindingDefinition);
            this.mDataType = bindingDefinition.GetDataType();

            return true;

        }
    }
}

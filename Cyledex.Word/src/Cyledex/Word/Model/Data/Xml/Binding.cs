/*
 * Evaluates an XML binding's XPath against the value of its source and wraps the outcome as an Xml
 * value object carrying the declared data type. OnLoadDefinitionData stores that type from the
 * binding definition, and OnGetResult later uses it for every result it creates. The path is
 * evaluated once per node of the source, with the namespace manager of the origin data source.
 * Node-set results from all nodes are merged, while a scalar result takes precedence over them.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Xml; 
using System.Xml.XPath;
using System.Xml.Linq;
using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Definitions;

namespace Cyledex.Word.Model.Data.Xml
{
    public class Binding : BindingBase
    {
        #region data
        private Type _dataType;
        #endregion

        #region public and protected

        internal Binding() : base() { }


        /// <summary>
        /// The <see cref="Data.DataKind"/> of the <see cref="BindingBase"/>
        /// </summary>
        public override DataKind DataKind
        {
            get { return DataKind.Xml; }
        }
        #endregion
        #region base overrides

        /// <summary>
        /// All three outputs start as a success with no value; only an XPath syntax or evaluation
        /// error turns isFound false.
        /// </summary>
        protected override void OnGetResult(out bool isFound, out string errorMessage, out ValueObjectBase bindingResultValueObject)
        { 
            isFound = true;
            errorMessage = null;
            bindingResultValueObject = null;
            
            if (string.IsNullOrEmpty(this.Path))
            {
                // An empty path binds to the source value object itself, without evaluating
                // anything or applying the declared type.
                bindingResultValueObject = this.Source.ValueObject;
                return;
            }

            IEnumerable<XObject> xObjects = null;
            object result = null;

            //Although heavier, this will support scenarios where Xml is presented as XDocument, XElement, IEnumerable<XObject> or 
            //combination of these in a list
            foreach (var xObject in ((ValueObject)Source.ValueObject).GetXObjects().OfType<XNode>())
            {
                object pathResult = null;
                try
                {
                    // Assumes the origin data source is the Xml DataSource; its manager is null
                    // until that source has loaded its definition, and then prefixed names in Path
                    // cannot be resolved.
                    var namespaceResolver = ((DataSource)Source.OriginDataSource).XmlNamespaceManager;

                    if (namespaceResolver != null)
                        pathResult = xObject.XPathEvaluate(Path, namespaceResolver);
                    else
                        pathResult = xObject.XPathEvaluate(Path);
                }
                catch (XPathException ex)
                {
                    isFound = false;
                    errorMessage = string.Format(TextRes.Get("DataExceptionPopupMessage_Text2"), Path, ex.Message);
                    bindingResultValueObject = null;
                    return;
                }

                // XPathEvaluate returns node sets as sequences and numbers, booleans and strings
                // as single values; a string is enumerable as characters, so it is excluded here
                // and kept as a scalar.
                if (pathResult is IEnumerable && !(pathResult is string))
                {
                    // Only XObject items are kept; the sequences from each node are concatenated
                    // lazily and materialized by ToArray at the end.
                    pathResult = ((IEnumerable)pathResult).OfType<XObject>();

                    if (xObjects == null)
                        xObjects = (IEnumerable<XObject>)pathResult;
                    else
                        xObjects = xObjects.Concat((IEnumerable<XObject>)pathResult);
                }
                else
                    result = pathResult;

            }

            // A scalar from any node wins over all collected node sets, and with several source
            // nodes the last scalar is kept; for example "count(item)" over two roots yields only
            // the second root's count.
            if (result != null)
            {
                bindingResultValueObject = ValueObjectBase.Create(DataKind.Xml, result, _dataType);
                return;
            }

            // If the source held no nodes, xObjects is still null here and an empty result is used.
            bindingResultValueObject = ValueObjectBase.Create(DataKind.Xml, (xObjects ?? Enumerable.Empty<XObject>()).ToArray(), _dataType);
        }

        protected internal override bool OnLoadDefinitionData(ElementBase element, BindingDefinition bindingDefinition)
        {
            base.OnLoadDefinitionData(element, bindingDefinition);

            // The declared type is kept so that value objects produced by OnGetResult convert
            // their final text to it; it only applies once this has run.
            _dataType = bindingDefinition.GetDataType();
            return true;
        }
        #endregion
    }
}

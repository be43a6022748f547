using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.AX.Framework;
using LabelProviderXPathCallback = global::XPathLabelCallbackProxy;

namespace Cyledex.AX.Reporting.XPath
{
    /// <summary>
    /// Contains helper methods, enabling reports and report tasks to be automated with XPath.
    /// </summary>
    public class XPathDdspHelper : IDisposable
    {
        private readonly Services.Documents.DocumentsEngineType _documentsEngine;
        private readonly Services.Contracts.Documents.XPathSessionHandle _sessionHandle;
        private readonly LabelProviderXPathCallback _labelProvider;

        public const string DspDataSection = "dsp:dataSection";
        public const string DspType = "dsp:type";
        public const string DspData = "dsp:data";

        private bool _isDisposed;

        /// <summary>
        /// Wraps the label provider before the session is created so the session gets the callback;
        /// the wrapper is disposed if setup throws, otherwise by Dispose.
        /// </summary>
        public XPathDdspHelper(string ddspXml, string cultureCode = "en-us", ILabelProvider labelProvider = null)
        {
            _labelProvider = labelProvider != null ? new LabelProviderXPathCallback(labelProvider) : null;

            try
            {
                // The engine type chosen here is stored and passed back on every later service
                // call for this session.
                _documentsEngine = CompositionRoot.Bootstrapper.GetService<EngineTypeResolver>().ForManipulation();
                _sessionHandle = GetService().CreateSession(_documentsEngine, ddspXml, cultureCode, _labelProvider);
            }
            catch
            {
                _labelProvider?.Dispose();
                throw;
            }

            // Runs only after the session exists; a parse failure here yields a null ReportId
            // instead of throwing.
            ReportId = GetReportId(ddspXml);
        }

        private static Services.Documents.XPath.XPathServiceGateway GetService()
        {
            return CompositionRoot.Bootstrapper.GetService<Services.Documents.XPath.XPathServiceGateway>();
        }

        /// <summary>
        /// Gets a unique identifier of the report.
        /// </summary>
        /// <returns>The ID of the report.</returns>
        public string ReportId { get; private set;}

        /// <summary>
        /// Tries to initialize a new instance of the <see cref="XPathDdspHelper" /> class using the passed in <paramref name="ddspXml" />.
        /// </summary>
        /// <param name="ddspXml">The contents of the engine specific data description package (DDSP) used.</param>
        /// <param name="xPathDdspHelper">The instance, initialized using the passed in <paramref name="ddspXml" />.</param>
        /// <param name="errMsg">The exception message, if an exception has been thrown trying to initialize the instance.</param>
        /// <param name="cultureCode">The culture code to use for culture sensitive functionality, such as 'ToString'.</param>
        /// <returns>If a new instance has been successfully initialized if returns <c>True</c>; otherwise, <c>False</c>.</returns>
        public static bool TryConstruct(string ddspXml, out XPathDdspHelper xPathDdspHelper, out string errMsg, string cultureCode = "en-us", ILabelProvider labelProvider = null)
        {
            xPathDdspHelper = null;
            errMsg = null;
            try
            {
                xPathDdspHelper = new XPathDdspHelper(ddspXml, cultureCode, labelProvider);
                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Evaluates the provided XPath expression against the data section with the specified name.
        /// </summary>
        /// <param name="dataSectionName">The name of the data section to evaluate the expression against.</param>
        /// <param name="xPathExpression">The XPath expression to evaluate.</param>
        /// <returns>The result of the evaluated expression.</returns>
        public string Evaluate(string dataSectionName, string xPathExpression)
        {
            // Exceptions from the service propagate to the caller; use TryEvaluate to get a
            // message instead.
            return GetService().Evaluate(_documentsEngine, _sessionHandle, dataSectionName, xPathExpression);
        }

        /// <summary>
        /// Evaluates the provided XPath expression against the data section with the specified name.
        /// </summary>
        /// <param name="dataSectionName">The name of the data section to evaluate the expression against.</param>
        /// <param name="xPathExpression">The XPath expression to evaluate.</param>
        /// <param name="result">The result of the expression evaluation.</param>
        /// <param name="errMsg">The exception message, if an exception has been thrown trying to evaluate the expression.</param>
        /// <returns>If the expression is successfully evaluated it returns <c>True</c>; otherwise, <c>False</c>.</returns>
        public bool TryEvaluate(string dataSectionName, string xPathExpression, out string result, out string errMsg)
        {
            return GetService().TryEvaluate(_documentsEngine, _sessionHandle, dataSectionName, xPathExpression, out result, out errMsg);
        }

        /// <summary>
        /// Validates the XML used to initialize the <see cref="XPathDdspHelper" /> instance.
        /// </summary>
        public bool Validate()
        {
            return GetService().Validate(_documentsEngine, _sessionHandle);
        }

        /// <summary>
        /// Gets the XML schema of the data section with the specified name.
        /// </summary>
        /// <param name="dataSectionName">The name of the data section.</param>
        /// <returns>The xs:schema node or <c>null</c> if the schema cannot be retrieved.</returns>
        /// <seealso href="https://www.w3schools.com/xml/el_schema.asp">The xs:schema element</seealso>
        public XmlNode GetDataSectionSchema(string dataSectionName)
        {
            // The service returns the schema as an XML string; null means no schema and is passed
            // through as null.
            var schema = GetService().GetDataSectionSchema(_documentsEngine, _sessionHandle, dataSectionName);

            if (schema == null)
                return null;

            var xmlDocument = new XmlDocument();
            // Throws XmlException if the returned string is not well-formed XML.
            xmlDocument.LoadXml(schema);

            return xmlDocument.DocumentElement;
        }

        public void Dispose()
        {
            if (_isDisposed)
                return;
            
            // Marked disposed before releasing, so a second call does nothing even if the session
            // release throws.
            _isDisposed = true;
            try
            {
                GetService().DisposeSession(_documentsEngine, _sessionHandle);
            }
            finally
            {
                // Runs even when DisposeSession fails, so the label provider wrapper is always
                // released.
                _labelProvider?.Dispose();
            }
        }

        private static string GetReportId(string ddspXml)
        {
            try
            {
                var ddspDoc = new XmlDocument();
                ddspDoc.LoadXml(ddspXml);

                var ns = new XmlNamespaceManager(ddspDoc.NameTable);
                // The prefix must match the one in the XPath below; the namespace URI, not the
                // prefix, has to match the document.
                ns.AddNamespace("dsp", "http://schemas.cyledex.com/dynamics-ax/data-source-packages");
                var attr = ddspDoc.SelectSingleNode("/dsp:dataSourcePackage/dsp:systemInfo/dsp:reporting/@dsp:reportId", ns);
                return attr?.Value;
            }
            catch
            {
                return null;
            }
        }
    }

    public class XPathHelp
    {
        public List<XPathHelpGroup> _operatorGroups = new List<XPathHelpGroup>();

        public List<XPathHelpGroup> _functionGroups = new List<XPathHelpGroup>();

        private XPathHelp()
        {
            Init();
        }

        /// <summary>
        /// Created eagerly when the type initializes; a missing or malformed help resource surfaces
        /// as a TypeInitializationException on first access.
        /// </summary>
        public static XPathHelp _instance = new XPathHelp();

        public static XPathHelp Instance { get { return _instance; } }

        public static List<XPathHelpGroup> OperatorGroups
        {
            get { return _instance._operatorGroups; }
        }

        public static List<XPathHelpGroup> FunctionGroups
        {
            get { return _instance._functionGroups; }
        }

        void Init()
        {
            using (var stream = AssemblyHelper.GetResourceAsStream(AssemblyHelper.GetResourcePath("XPathHelp.xml", ResourceFiles.ResourceNamespaceMarker.Xml)))
            {
                var doc = XElement.Load(stream);
                foreach (var item in doc.XPathSelectElements("operators/group"))
                {
                    var group = GetGroup(item, XPathHelpItemType.Operator);
                    _operatorGroups.Add(group);
                    // The list is re-sorted by name after each add, so the final order is
                    // alphabetical by group name.
                    _operatorGroups = _operatorGroups.OrderBy(bg => bg.Name).ToList();
                }

                foreach (var item in doc.XPathSelectElements("functions/group"))
                {
                    var group = GetGroup(item, XPathHelpItemType.Function);
                    _functionGroups.Add(group);
                    _functionGroups = _functionGroups.OrderBy(bg => bg.Name).ToList();
                }
            }
        }

        private XPathHelpGroup GetGroup(XElement element, XPathHelpItemType type)
        {
            // name is required; a group element without it throws NullReferenceException during
            // initialization.
            XPathHelpGroup group = new XPathHelpGroup(element.Attribute("name").Value);
            foreach (var item in element.XPathSelectElements("item"))
            {
                var data = GetGroupItem(item, type);
                group.Items.Add(data);
            }
            return group;
        }

        private XPathHelpItem GetGroupItem(XElement element, XPathHelpItemType type)
        {
            string name = element.Attribute("name").Value;
            string snippet = element.Attribute("snippet").Value;
            // syntax is optional and may be null; name, snippet and description are required.
            string syntax = element.Attribute("syntax")?.Value;
            var parametersAttr = element.Attribute("parameters");
            // parameters defaults to 0 when absent; a non-numeric value makes int.Parse throw
            // FormatException.
            int args = parametersAttr != null ? int.Parse(parametersAttr.Value) : 0;
            string description = element.Attribute("description").Value;
            return new XPathHelpItem(type, name, snippet, syntax, args, description);
        }
    }

    public class XPathHelpGroup
    {
        private string _name;

        public List<XPathHelpItem> _items = new List<XPathHelpItem>();

        public XPathHelpGroup(string name)
        {
            _name = name;
        }

        public string Name { get { return _name; } }

        public List<XPathHelpItem> Items { get { return _items; } }
    }

    public class XPathHelpItem
    {
        private XPathHelpItemType _type;
        private string _name;
        private string _snippet;
        private string _syntax;
        private int _parameters;
        private string _description;

        public XPathHelpItem(XPathHelpItemType type, string name, string snippet, string syntax, int parameters, string description)
        {
            _type = type;
            _name = name;
            _snippet = snippet;
            _syntax = syntax;
            _parameters = parameters;
            _description = description;
        }

        public XPathHelpItemType Type { get { return _type; } }

        public string Name { get { return _name; } }

        public string Snippet { get { return _snippet; } }

        public string Syntax { get { return _syntax; } }

        public int Parameters { get { return _parameters; } }

        public string Description { get { return _description; } }
    }
}

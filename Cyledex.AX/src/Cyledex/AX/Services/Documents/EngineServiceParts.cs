using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using Cyledex.AX.Services.Contracts.Documents;

namespace Cyledex.AX.Services.Documents
{
    /// <summary>
    /// The XPath sessions of an engine: each holds a data source package and the host's labels;
    /// the engine evaluates the expressions against the data of a section.
    /// </summary>
    internal abstract class XPathSessionService
    {
        private readonly ConcurrentDictionary<Guid, (DataSourcePackageXml Package, XPathLabelCallback Labels)> _sessions =
            new ConcurrentDictionary<Guid, (DataSourcePackageXml, XPathLabelCallback)>();

        public XPathSessionHandle CreateSession(string ddspXml, string cultureCode, XPathLabelCallback labelCallback)
        {
            var handle = new XPathSessionHandle(Guid.NewGuid());
            _sessions[handle.Value] = (new DataSourcePackageXml(ddspXml), labelCallback);
            return handle;
        }

        public string Evaluate(XPathSessionHandle session, string dataSectionName, string xPathExpression) =>
            TryEvaluate(session, dataSectionName, xPathExpression, out string result, out string errMsg) ? result : throw new XPathException(errMsg);

        public bool TryEvaluate(XPathSessionHandle session, string dataSectionName, string xPathExpression, out string result, out string errMsg)
        {
            (DataSourcePackageXml package, XPathLabelCallback labels) = _sessions[session.Value];
            result = null;
            XmlElement data = package.GetData(dataSectionName);
            if (data == null)
            {
                errMsg = $"The data source package has no data section '{dataSectionName}'.";
                return false;
            }
            object value = Evaluate(package, labels, data, xPathExpression, out errMsg);
            if (errMsg != null)
                return false;
            // Converted as XPath's string() does: a node set gives the text of its first node.
            result = value is IEnumerable<XmlNode> nodes ? nodes.FirstOrDefault()?.InnerText ?? "" : value is bool flag ? XmlConvert.ToString(flag) : value is double number ? XmlConvert.ToString(number) : (string)value;
            return true;
        }

        public bool Validate(XPathSessionHandle session) => _sessions[session.Value].Package.Validate();

        public string GetDataSectionSchema(XPathSessionHandle session, string dataSectionName) => _sessions[session.Value].Package.GetSchema(dataSectionName)?.OuterXml;

        public void DisposeSession(XPathSessionHandle session) => _sessions.TryRemove(session.Value, out _);

        /// <summary>A node set (as nodes), a boolean, a number or a string; errMsg set when the expression fails.</summary>
        protected abstract object Evaluate(DataSourcePackageXml package, XPathLabelCallback labels, XmlElement data, string expression, out string errMsg);
    }

    /// <summary>
    /// The engine properties: the public static settable properties of the engine's settings class,
    /// by name, as text.
    /// </summary>
    internal static class EngineProperties
    {
        public static void Reset(Type settings)
        {
            foreach (PropertyInfo property in settings.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.CanWrite))
                property.SetValue(null, property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null);
        }

        public static bool Has(Type settings, string name) => Find(settings, name) != null;

        public static string Get(Type settings, string name) =>
            Convert.ToString((Find(settings, name) ?? throw new ArgumentException($"The engine has no property '{name}'.", nameof(name))).GetValue(null), CultureInfo.InvariantCulture);

        public static bool Set(Type settings, string name, string value)
        {
            PropertyInfo property = Find(settings, name);
            if (property == null)
                return false;
            try
            {
                property.SetValue(null, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, value) : Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
                return true;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return false;
            }
        }

        private static PropertyInfo Find(Type settings, string name) =>
            settings.GetProperty(name, BindingFlags.Public | BindingFlags.Static) is PropertyInfo property && property.CanWrite ? property : null;
    }
}

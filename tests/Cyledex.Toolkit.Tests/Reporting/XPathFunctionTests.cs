using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Cyledex.Xml.XPath;
using Xunit;

namespace Cyledex.Toolkit.Tests.Reporting
{
    /// <summary>
    /// XPath bindings are evaluated by <see cref="XPathExecutor"/> with the toolkit's extension
    /// functions (prefix cfx). A small binding context stands in for a running report: one data
    /// source, one data context, one variable, one label and one list result.
    /// </summary>
    public class XPathFunctionTests
    {
        private sealed class FakeBindingContext : IBindingContext
        {
            private readonly XmlDocument _data;

            public FakeBindingContext(XmlDocument data, string bindingId)
            {
                _data = data;
                BindingId = bindingId;
            }

            public string BindingId { get; }

            public (bool hasValue, bool hasPreviousValue, XmlElement value) TryGetDataSourceValue(string dataSourceName)
                => dataSourceName == "Orders" ? (true, true, _data.DocumentElement) : (false, false, null);

            public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetDataContextValue(int ancestorLevel)
            {
                // level 0: the second order; level 1: the orders element
                if (ancestorLevel == 0)
                    return (true, true, new XmlNode[] { _data.DocumentElement.ChildNodes[1] });
                if (ancestorLevel == 1)
                    return (true, true, new XmlNode[] { _data.DocumentElement });
                return (false, false, null);
            }

            public (bool hasValue, object value) TryGetVariableValue(string variableName)
                => variableName == "Rate" ? (true, (object)0.2) : (false, null);

            public bool TryResolveLabelTranslation(string labelCode, out string labelTranslation)
            {
                labelTranslation = labelCode == "TOTAL" ? "Summe" : null;
                return labelTranslation != null;
            }

            public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetCurrentlyProcessedListOrGroupElementResultingCollection()
                => (true, true, _data.DocumentElement.ChildNodes.Cast<XmlNode>().ToList());

            public (bool hasValue, bool hasPreviousValue, IEnumerable<XmlNode> value) TryGetLastProcessedListOrGroupElementResultingCollection()
                => (true, true, _data.DocumentElement.ChildNodes.Cast<XmlNode>().ToList());
        }

        private static XmlDocument Orders()
        {
            var document = new XmlDocument();
            document.LoadXml("<Orders><Order id='1'><Customer>Ada</Customer><Total>12.5</Total><Date>2024-01-31</Date></Order>"
                + "<Order id='2'><Customer>Bob</Customer><Total>-7</Total><Date>2024-02-29T10:30:00</Date></Order></Orders>");
            return document;
        }

        private static int _bindingCounter;

        private static object Evaluate(string xPath, out IReadOnlyCollection<XPathExecutionError> errors, bool designTime = false)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            XmlDocument data = Orders();
            var executor = new XPathExecutor(designTime);
            var context = new FakeBindingContext(data, "b" + System.Threading.Interlocked.Increment(ref _bindingCounter));
            return executor.XPathEvaluate(context, data, xPath, out errors);
        }

        private static object Evaluate(string xPath)
        {
            object result = Evaluate(xPath, out IReadOnlyCollection<XPathExecutionError> errors);
            Assert.True(errors == null || errors.Count == 0, xPath + ": " + string.Join("; ", (errors ?? new XPathExecutionError[0]).Select(e => e.Message)));
            return result;
        }

        private static string Text(object result)
            => result is List<XmlNode> nodes ? string.Concat(nodes.Select(n => n is XmlElement e && e.HasAttribute("value", e.NamespaceURI) ? e.GetAttribute("value", e.NamespaceURI) : n.InnerText)) : Convert.ToString(result, CultureInfo.InvariantCulture);

        [Fact]
        public void PlainXPathRunsOnTheData()
        {
            Assert.Equal(2.0, Evaluate("count(/Orders/Order)"));
            Assert.Equal(5.5, Evaluate("sum(/Orders/Order/Total)"));
            var nodes = Assert.IsType<List<XmlNode>>(Evaluate("/Orders/Order/Customer"));
            Assert.Equal(new[] { "Ada", "Bob" }, nodes.Select(n => n.InnerText));
        }

        [Fact]
        public void TextFunctions()
        {
            Assert.Equal("ADA", Evaluate("cfx:upper(/Orders/Order[1]/Customer)"));
            Assert.Equal("bob", Evaluate("cfx:lower(/Orders/Order[2]/Customer)"));
            Assert.Equal("Ada and Bob", Evaluate("cfx:join(/Orders/Order/Customer, ', ', ' and ')"));
            Assert.Equal("A", Evaluate("cfx:chr(65)"));
            Assert.Equal(2.0, Evaluate("cfx:indexof('Ada', 'da')"));
            Assert.Equal("Xda", Evaluate("cfx:replace(/Orders/Order[1]/Customer, '^A', 'X')"));
            Assert.Equal("QWRh", Evaluate("cfx:encodeB64(/Orders/Order[1]/Customer)"));
            Assert.Equal("Ada", Evaluate("cfx:decodeB64('QWRh')"));
            Assert.Equal("Ada", Evaluate("cfx:value(/Orders/Order[1]/Customer)"));
            Assert.True((bool)Evaluate("cfx:ison('TRUE')"));
            Assert.False((bool)Evaluate("cfx:ison('no')"));
            Assert.Equal(new[] { "a", "b", "c" }, ((List<XmlNode>)Evaluate("cfx:splitTokens('a;b;;c', true(), ';')")).Select(n => n.InnerText));
        }

        [Fact]
        public void JoinWithoutSeparatorRunsTheValuesTogether()
        {
            Assert.Equal("AdaBob", Evaluate("cfx:join(/Orders/Order/Customer)"));
        }

        [Fact]
        public void NumberFunctions()
        {
            Assert.Equal(12.0, Evaluate("cfx:round(/Orders/Order[1]/Total, 0)"));
            Assert.Equal(3.14, Evaluate("cfx:round(3.14159, 2)"));
            // "12.5" also reads as a date; format() takes it as the number it is
            Assert.Equal("12.50", Evaluate("cfx:format(/Orders/Order[1]/Total, '0.00')"));
            Assert.Equal("12.50", Evaluate("cfx:format(number(/Orders/Order[1]/Total), '0.00')"));
            Assert.Equal("12,50", Evaluate("cfx:format(number(/Orders/Order[1]/Total), '0.00', 'de-DE')"));
            Assert.Equal("7", Evaluate("string(cfx:absolute(/Orders/Order[2]/Total))"));
        }

        [Fact]
        public void DateFunctions()
        {
            Assert.Equal(2024.0, Evaluate("cfx:year(/Orders/Order[1]/Date)"));
            Assert.Equal(2.0, Evaluate("cfx:month(/Orders/Order[2]/Date)"));
            Assert.Equal(29.0, Evaluate("cfx:day(/Orders/Order[2]/Date)"));
            Assert.Equal(10.0, Evaluate("cfx:hour(/Orders/Order[2]/Date)"));
            Assert.Equal(30.0, Evaluate("cfx:minute(/Orders/Order[2]/Date)"));
            Assert.Equal("2024-02-01", Text(Evaluate("cfx:AddDays(/Orders/Order[1]/Date, 1)")));
            Assert.Equal("2024-02-29", Text(Evaluate("cfx:AddMonths(/Orders/Order[1]/Date, 1)")));
            Assert.Equal("2025-02-28T10:30:00", Text(Evaluate("cfx:AddYears(/Orders/Order[2]/Date, 1)")));
            Assert.Equal("2024", Evaluate("cfx:format(cfx:dateTime('2024-01-31'), 'yyyy')"));
            Assert.Equal("", Text(Evaluate("cfx:dateTime(/Orders/Order[1]/Missing)")));
        }

        [Fact]
        public void ConditionsAndSequences()
        {
            Assert.Equal("big", Evaluate("cfx:iif(/Orders/Order[1]/Total > 10, 'big', 'small')"));
            Assert.Equal("Ada", Text(Evaluate("cfx:coalesce(/Orders/Nothing, /Orders/Order[1]/Customer)")));
            Assert.Equal("fallback", Evaluate("cfx:coalesce('', 'fallback')"));
            Assert.Equal(new[] { "Bob" }, ((List<XmlNode>)Evaluate("cfx:skip(/Orders/Order/Customer, 1)")).Select(n => n.InnerText));
            Assert.Equal(new[] { "Ada" }, ((List<XmlNode>)Evaluate("cfx:take(/Orders/Order/Customer, 1)")).Select(n => n.InnerText));
            Assert.Equal(2.0, Evaluate("cfx:nodeIndex(/Orders/Order, /Orders/Order[@id='2'])"));
            Assert.Equal(new[] { "Customer", "Total", "Date" }, ((List<XmlNode>)Evaluate("cfx:asList(/Orders/Order[1]/*)")).Select(n => n.InnerText));
        }

        [Fact]
        public void ReportContextFunctions()
        {
            Assert.Equal("Ada", Text(Evaluate("cfx:dataSource('Orders')/Order[1]/Customer")));
            Assert.Equal("Bob", Text(Evaluate("cfx:current()/Customer")));
            Assert.Equal(2.0, Evaluate("count(cfx:current(1)/Order)"));
            Assert.Equal(0.2, Evaluate("cfx:variable('Rate')"));
            Assert.Equal("Summe", Evaluate("cfx:label('TOTAL')"));
            Assert.Equal("Label not found", Evaluate("cfx:label('OTHER')"));
            Assert.Equal(2.0, Evaluate("cfx:rownumber()"));
            Assert.Equal(2.0, Evaluate("count(cfx:currentItems())"));
            Assert.Equal(2.0, Evaluate("count(cfx:lastItems())"));
        }

        [Fact]
        public void FunctionErrorsAreReportedNotThrown()
        {
            object result = Evaluate("cfx:dataSource('Missing')", out IReadOnlyCollection<XPathExecutionError> errors);
            Assert.Contains(errors, e => e.Message.Contains("'Missing' not found"));
            Assert.Empty(Assert.IsType<List<XmlNode>>(result));

            Evaluate("cfx:round('abc', 2)", out errors);
            Assert.Contains(errors, e => e.Message.Contains("abc"));

            // a wrong number of arguments is an error of the expression (.NET checks the declared
            // counts when it compiles; Mono leaves the check to the function, which reports it)
            Evaluate("cfx:upper('a', 'b')", out errors);
            Assert.Single(errors);
        }

        [Fact]
        public void DesignTimeWorksOnSampleData()
        {
            Assert.Equal(1.0, Evaluate("cfx:rownumber()", out _, designTime: true));
            Assert.Equal("editor", Evaluate("cfx:label('TOTAL')", out _, designTime: true));
        }

        [Fact]
        public void Gs1Functions()
        {
            object data = Evaluate("cfx:gs1(cfx:gs1element('01', '09506000134352', true()), cfx:gs1element('10', string(/Orders/Order[1]/Customer)))");
            XmlElement gs1Data = (XmlElement)Assert.IsType<List<XmlNode>>(data).Single();
            Assert.Equal("Gs1Data", gs1Data.LocalName);
            XmlElement[] items = gs1Data.ChildNodes.Cast<XmlElement>().ToArray();
            Assert.Equal(new[] { "01", "10" }, items.Select(i => i.GetAttribute("identifier", i.NamespaceURI)));
            Assert.Equal(new[] { "09506000134352", "Ada" }, items.Select(i => i.GetAttribute("value", i.NamespaceURI)));

            Assert.Equal("(01)09506000134352(10)Ada", Text(Evaluate("cfx:gs1print(cfx:gs1element('01', '09506000134352', true()), cfx:gs1element('10', string(/Orders/Order[1]/Customer)))")));
        }
    }
}

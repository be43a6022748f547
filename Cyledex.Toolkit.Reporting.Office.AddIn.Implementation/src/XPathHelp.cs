/*
 * Loads XPath help data from an embedded XML resource into a single shared instance, which is
 * built when the type is first used. Group elements under operators and under functions each
 * become an XPathHelpGroup, and the groups are sorted by name. Each item element becomes an
 * XPathHelpItem. Its Snippet and Parameters are what the editor inserts and how far it then moves
 * the cursor back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    internal class XPathHelp
    {
        /// <summary>
        /// The static initializer runs Build, so a missing or malformed resource fails the first
        /// access to the type with a TypeInitializationException.
        /// </summary>
        public static XPathHelp _instance = new XPathHelp();

        public List<XPathHelpGroup> _operatorGroups = new List<XPathHelpGroup>();

        public List<XPathHelpGroup> _functionGroups = new List<XPathHelpGroup>();

        private XPathHelp()
        {
            Build();
        }

        public static XPathHelp Instance => _instance;

        public static List<XPathHelpGroup> OperatorGroups => _instance._operatorGroups;

        public static List<XPathHelpGroup> FunctionGroups => _instance._functionGroups;

        private void Build()
        {
            // GetManifestResourceStream returns null if no resource has exactly this name, and
            // XElement.Load then throws.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Cyledex.Toolkit.Reporting.Office.AddIn.Implementation.Resources.Misc.XPathHelp.xml"))
            {
                var doc = XElement.Load(stream);

                // The paths are relative to the root element, so groups must be its grandchildren
                // under an operators or functions element.
                var operatorGroupXelements = doc.XPathSelectElements("operators/group");
                foreach(var groupXelement in operatorGroupXelements)
                {
                    var group = Build_ProcessGroup(groupXelement, XPathHelpItemType.Operator);
                    _operatorGroups.Add(group);
                    // Sorts the list again after each addition, so it ends up ordered by Name.
                    // OrderBy is stable, so groups with the same name keep their order in the
                    // document.
                    _operatorGroups = _operatorGroups.OrderBy(g => g.Name).ToList();
                }

                var functionGroupXelements = doc.XPathSelectElements("functions/group");
                foreach (var groupXelement in functionGroupXelements)
                {
                    var group = Build_ProcessGroup(groupXelement, XPathHelpItemType.Function);
                    _functionGroups.Add(group);
                    _functionGroups = _functionGroups.OrderBy(g => g.Name).ToList();
                }
            }
        }

        private XPathHelpGroup Build_ProcessGroup(XElement groupXelement, XPathHelpItemType itemType)
        {
            // The name, snippet and description attributes are required, and a missing one makes
            // .Value throw.
            var name = groupXelement.Attribute("name").Value;
            var xPathHelpGroup = new XPathHelpGroup(name);

            var itemXelements = groupXelement.XPathSelectElements("item");
            foreach(var itemXelement in itemXelements)
            {
                var item = Build_ProcessItem(itemXelement, itemType);
                xPathHelpGroup.Items.Add(item);
            }

            return xPathHelpGroup;
        }

        private XPathHelpItem Build_ProcessItem(XElement itemXelement, XPathHelpItemType itemType)
        {
            var name = itemXelement.Attribute("name").Value;
            var snippet = itemXelement.Attribute("snippet").Value;
            var syntaxAttribute = itemXelement.Attribute("syntax");
            // The syntax attribute is optional, and when it is absent Syntax stays null.
            var syntax = syntaxAttribute != null ? syntaxAttribute.Value : null;
            var parametersAttribute = itemXelement.Attribute("parameters");
            // When the parameters attribute is absent the count defaults to 0. A value that is not
            // a number makes int.Parse throw.
            var parameters = parametersAttribute != null ? int.Parse(parametersAttribute.Value) : 0;
            var description = itemXelement.Attribute("description").Value;

            return new XPathHelpItem(itemType, name, snippet, syntax, parameters, description);
        }
    }

    internal class XPathHelpGroup
    {
        /// <summary>
        /// Items stay in document order and, unlike the groups, are not sorted.
        /// </summary>
        public List<XPathHelpItem> _items = new List<XPathHelpItem>();

        public XPathHelpGroup(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public List<XPathHelpItem> Items => _items;
    }

    internal class XPathHelpItem
    {
        public XPathHelpItem(XPathHelpItemType type, string name, string snippet, string syntax, int parameters, string description)
        {
            Type = type;
            Name = name;
            Snippet = snippet;
            Syntax = syntax;
            Parameters = parameters;
            Description = description;
        }

        public XPathHelpItemType Type { get; private set; }

        public string Name { get; private set; }

        public string Snippet { get; private set; }

        public string Syntax { get; private set; }

        public int Parameters { get; private set; }

        public string Description { get; private set; }
    }
}

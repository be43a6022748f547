// Plain stand-in for the Office core interop types (Microsoft.Office.Core), host side of the Word and Excel add-ins:
// the ribbon callback interfaces, the enums with the members used, the command bars (which need the host's UI) and
// the custom XML parts a document or workbook holds in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonUI
    {
        void Invalidate();
    }

    public interface IRibbonControl
    {
        string Id { get; }
        string Tag { get; }
    }

    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft = 0,
        msoCTPDockPositionTop = 1,
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3,
        msoCTPDockPositionFloating = 4
    }

    public enum MsoShapeType
    {
        msoAutoShape = 1,
        msoGroup = 6,
        msoTextBox = 17,
        msoCanvas = 20
    }

    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1
    }

    public class CommandBars
    {
        public void ExecuteMso(string idMso)
        {
            throw new NotSupportedException($"The command '{idMso}' needs the host's user interface.");
        }
    }

    /// <summary>Base of the stand-ins' collections: a list, enumerated over a copy so that callers may delete items while looping.</summary>
    public abstract class Items<T> : IEnumerable
    {
        internal readonly List<T> List = new List<T>();

        public int Count => List.Count;

        public IEnumerator GetEnumerator() => List.ToList().GetEnumerator();
    }

    /// <summary>A document's custom XML parts; SelectByNamespace gives a view whose parts still delete from the document.</summary>
    public class CustomXMLParts : Items<CustomXMLPart>
    {
        public CustomXMLPart Add(string XML, object SchemaCollection = null)
        {
            var part = new CustomXMLPart(this, XML);
            List.Add(part);
            return part;
        }

        public CustomXMLParts SelectByNamespace(string NamespaceURI)
        {
            var selection = new CustomXMLParts();
            selection.List.AddRange(List.Where(p => p.NamespaceURI == NamespaceURI));
            return selection;
        }
    }

    public class CustomXMLPart
    {
        private readonly CustomXMLParts _owner;

        internal CustomXMLPart(CustomXMLParts owner, string xml)
        {
            _owner = owner;
            XML = xml;
            NamespaceURI = XDocument.Parse(xml).Root.Name.NamespaceName;
        }

        public string XML { get; }

        public string NamespaceURI { get; }

        public void Delete() => _owner.List.Remove(this);
    }
}

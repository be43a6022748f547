/*
 * Defines a COM-visible abstract base whose subclasses read and write their own state through an
 * XML element.
 */
using System.Xml.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.TemplateManagement.Metadata;

[ComVisible(true)]
public abstract class SchemaBase
{
    /// <summary>
    /// Because these abstract members are internal, only types in this assembly can derive from the
    /// class.
    /// </summary>
    internal abstract void ReadFromXml(XElement element);

    internal abstract void WriteToXml(XElement element);
}

using System;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Cyledex.ReportingServices.Packaging
{
    /// <summary>
    /// Base class of a report package.
    /// </summary>
    public abstract class Package
    {
        /// <summary>
        /// The element is held by reference, so parts added through this class change the caller's
        /// XML tree directly.
        /// </summary>
        private XElement _packageXElement;

        /// <summary>
        /// Initializes a new instance of the <see cref="Package"/> class.
        /// </summary>
        /// <param name="packageXElement">The XML root element defining the package.</param>
        internal Package(XElement packageXElement)
        {
            _packageXElement = packageXElement;
        }

        /// <summary>
        /// Gets the XML root element of the package.
        /// </summary>
        public XElement PackageXElement
        {
            get { return _packageXElement; }
        }

        /// <summary>
        /// Adds a part element of the specified type to the package.
        /// </summary>
        /// <param name="type">The type name of the part in the package.</param>
        /// <returns>
        /// The new, empty part XML element.
        /// </returns>
        /// <exception cref="System.Exception">
        /// Part with such name already exists in the package.
        /// </exception>
        public XElement AddPart(String type)
        {
            // Part types are unique per package; a second part of the same type is refused rather
            // than merged.
            if (GetPartByType(type) != null)
            {
                throw new Exception(String.Format("Part of type '{0}' already exists in the package.", type));
            }

            XElement part = new XElement("part",
                new XAttribute("type", type));

            // Assumes the root already has a "parts" child; without one the selection yields null
            // and the Add call throws.
            _packageXElement.XPathSelectElement("parts").Add(part);

            return part;
        }

        /// <summary>
        /// Returns the part of the specified type.
        /// </summary>
        /// <param name="type">The type name of the part in the package.</param>
        /// <returns>
        /// The part element or <c>null</c> if part with such name could not be found in the package.
        /// </returns>
        public XElement GetPartByType(String type)
        {
            // The type is placed inside single quotes in the XPath text, so a type containing a
            // quote changes the expression instead of matching literally.
            return _packageXElement.XPathSelectElement(String.Format("parts/part[@type='{0}']", type));
        }

        /// <summary>
        /// Contains part types reserved by the reporting services.
        /// </summary>
        public static class PartTypes
        {
            /// <summary>
            /// Query definition part type. Each package must have exactly one.
            /// </summary>
            public const String Query = "query";

            /// <summary>
            /// Form definition part type. Each package may have zero or one.
            /// </summary>
            public const String Form = "form";
        }
    }
}

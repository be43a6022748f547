/*
 * Wraps a query definition package held as XML. Instances come only from three factories: an
 * embedded template, a stream, or a string. All three parse with whitespace and line information
 * preserved. Properties read and replace the single root element inside the "query" and "form"
 * parts, checking its name first. GetPartById looks up any part by its id attribute.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.IO;
using System.Reflection;

namespace Cyledex.ReportingServices.Packaging
{
	public class QueryDefinitionPackage : Package
	{
		public static QueryDefinitionPackage New()
		{
			// The template is read from a manifest resource in this assembly, so New always starts
			// from the same package content.
			using (var qdpStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Cyledex.ReportingServices.Shared.Packaging.QdpTemplate.xml"))
			using (StreamReader r = new StreamReader(qdpStream))
			{
				var content = r.ReadToEnd();

				var xel = XElement.Parse(content, LoadOptions.PreserveWhitespace | LoadOptions.SetLineInfo);
				return new QueryDefinitionPackage(xel);
			}
		}

		public static QueryDefinitionPackage FromStream(Stream packageStream)
		{
			var xel = XElement.Load(packageStream, LoadOptions.PreserveWhitespace | LoadOptions.SetLineInfo);
			return new QueryDefinitionPackage(xel);
		}

		public static QueryDefinitionPackage FromXmlString(string packageXml)
		{
			var xel = XElement.Parse(packageXml, LoadOptions.PreserveWhitespace | LoadOptions.SetLineInfo);
			return new QueryDefinitionPackage(xel);
		}


		/// <summary>
		/// Private, so callers must go through the factories.
		/// </summary>
		private QueryDefinitionPackage(XElement packageXElement):base(packageXElement)
		{
		}

		public XElement QueryDefinitionPartXElement
		{
			get
			{
				// The query part is used without a null check, and its first child element, or
				// null if it has none, is the query.
				var queryPartXEl = GetPartByType("query");
				return queryPartXEl.Elements().FirstOrDefault();
			}
			set
			{
				var queryPartXEl = GetPartByType("query");
				// Only a Query root in the queries namespace is accepted. The name is checked before
				// the old element is removed, so a rejected value leaves the query part as it was.
				if (value.Name != XName.Get(typeof(Queries.Query).Name, "http://www.cyledex.com/queries"))
				{
					throw new Exception(string.Format("Invalid root DML element '{0}'.", value.Name ));
				}

				var oldQueryXEl = queryPartXEl.Elements().FirstOrDefault();
				if (oldQueryXEl != null)
				{
					oldQueryXEl.Remove();
				}
				queryPartXEl.Add(value);
			}
		}

		public XElement FormDefinitionPartXElement
		{
			get
			{
				// The form part may be absent, in which case the getter returns null instead of
				// throwing.
				var formPartXEl = GetPartByType("form");
				if (formPartXEl == null)
					return null;

				return formPartXEl.Elements().FirstOrDefault();
			}
			set
			{
				// As with the query part, the name is checked first. A rejected value leaves the form
				// part as it was.
				if (value.Name != XName.Get(typeof(Forms.Form).Name, "http://www.cyledex.com/forms"))
				{
					throw new Exception(string.Format("Invalid root DML element '{0}'.", value.Name));
				}

				var formPartXEl = GetPartByType("form");
				if (formPartXEl == null)
				{
					// The form part is created on demand, so the first form assignment works on a
					// package that has none.
					formPartXEl = AddPart("form");
				}
				
				var oldFormXEl = formPartXEl.Elements().FirstOrDefault();
				if (oldFormXEl != null)
				{
					oldFormXEl.Remove();
				}
				formPartXEl.Add(value);
			}
		}

		public XElement GetPartById(string partId)
		{
			// Only direct parts/part children of the package element are searched, and the first
			// part with a matching id wins.
			var xElement = PackageXElement.Elements("parts").Elements("part")
				.FirstOrDefault(p => (string)p.Attribute("id") == partId);
			if (xElement == null)
			{
				throw new Exception(string.Format("Part '{0}' doesn't exist.", partId));
			}
			// Returns the part's first child element, or null if the part is empty.
			return xElement.Elements().FirstOrDefault();
		}
	}
}

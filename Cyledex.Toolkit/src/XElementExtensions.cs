/*
 * Stores on each child of a data-group element a link to its previous sibling and to the first
 * content control inside it. The links for all siblings are built together on the first request,
 * and PrecedingElements walks the Prev links back toward the first sibling, nearest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

	static class XElementExtensions
	{
		static void InitPlaceholderAnnotation(XElement top)
		{
			if (!XmlNames15.DataGroups.Contains(top.Name))
				throw new ArgumentException(CyledexToolkitResources.QNX0007);

			XElement prev = null;

			foreach (var el in top.Elements())
			{
				var next = el.DescendantsAndSelf().Where(e => e.Name == XmlNames15.ContentControl || e.Name == XmlNames15.Placeholder || e.Name == XmlNames15.SubReport).FirstOrDefault();

				// A placeholder or subreport that comes first in document order hides any later
				// content control, so Next stays null.
				if (next != null && (next.Name == XmlNames15.Placeholder || next.Name == XmlNames15.SubReport))
					next = null;

				ElementLinks annot = new ElementLinks() { Prev = prev, Next = next };
				el.AddAnnotation(annot);

				prev = el;
			}
		}

		public static ElementLinks GetNodeLinks(this XElement element)
		{
			ElementLinks annot = element.Annotation<ElementLinks>();

			if (annot != null)
				return annot;

			// The parent must be a data group, or the initialization throws ArgumentException.
			InitPlaceholderAnnotation(element.Parent);

			return element.Annotation<ElementLinks>();
		}

		public static IEnumerable<XElement> PrecedingElements(this XElement element)
		{
			while (true)
			{
				ElementLinks annot = element.GetNodeLinks();

				if (annot.Prev == null)
					yield break;

				yield return annot.Prev;

				element = annot.Prev;
			}
		}
	}

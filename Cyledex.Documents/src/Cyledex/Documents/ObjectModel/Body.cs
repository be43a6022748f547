/*
 * A story whose allowed content is the section content element types.
 */
using System.Drawing.Imaging;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.Documents.ObjectModel
{
	/// <exclude />
	[System.Runtime.InteropServices.ComVisible(true)]
    public class Body : Story
	{
		public Body()
			: base(ElementFilters.SectionContentTypes)
		{
		}

	}
}

/*
 * Exposes a write-only layout flag that is stored through the inherited SetPropertyValue under a
 * static key; the internal constructor limits creation to this assembly.
 */
using System.Runtime.InteropServices;
namespace Cyledex.Documents.ObjectModel
{
	[ComVisible(true)]
	public class LayoutOptions : DocumentObject
	{
        internal static readonly PropertyKey<bool> DoNotUseHangingIndentationAsNumberingTabStopProperty;

        public bool DoNotUseHangingIndentationAsNumberingTabStop
		{
			set
			{
                SetPropertyValue(DoNotUseHangingIndentationAsNumberingTabStopProperty, value);
			}
		}

        internal LayoutOptions()
		{
		}
    }
}

/*
 * Base for named styles that may point to a base style. Subclasses supply CloneStyle, and ToString
 * formats the name together with the runtime type name.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel
{
	[ComVisible(true)]
	public abstract class Style : DocumentObject
	{
		internal abstract Style CloneStyle();

		public Style(string name)
		{
			Name = name;
		}

		public string Name
		{
			set
			{
				acjl(Style.NameKey, value);
			}
		}

		public Style BaseStyle
		{
			set
			{
				acjl(Style.BaseStyleKey, value);
			}
		}

		public override string ToString()
		{
			return string.Format(StringLookup.hwa(1626291876), Name, GetType().Name);
		}

		private static readonly PropertyKey<string> NameKey;

		internal static readonly PropertyKey<Style> BaseStyleKey;
	}
}

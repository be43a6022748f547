/*
 * Base for named document styles, keeping the name and an optional base style as keyed properties,
 * the base style held as a reference. Name changes are passed through EditName, which throws when
 * another style in the owning document already has that name.
 */
using Cyledex.Documents.ObjectModel.Properties;
using System;

namespace Cyledex.Documents.ObjectModel
{
	public abstract class Style : DocumentObject
	{
		private static readonly PropertyKey<string> StyleNamePropData = CreateProperty2<Style, string>(p => p.Name, EditName, PropertyKind.Normal);
		internal static readonly PropertyKey<Style> BaseStyleKey = CreateProperty<Style, Style>(p => p.BaseStyle, PropertyKind.Reference);

		public Style(string name) : base() { Name = name; }

		/// <summary>
		/// Gets or sets the name of style.
		/// </summary>
		public string Name {
			get { return GetValue(StyleNamePropData); }
			set { SetValue(StyleNamePropData, value); }
		}

		/// <summary>
		/// Gets or sets the base style of current style.
		/// </summary>
		public Style BaseStyle {
			get { return GetValue(BaseStyleKey); }
			set { SetValue(BaseStyleKey, value); }
		}

		public override string ToString()
		{
			return string.Format(Resources.OM_DocumentStyleToStringFormatStruct, Name, GetType().Name);
		}

		private static string EditName(Style owner, string input)
		{
			// The check runs only once the style has a parent, which is cast to Document; the
			// lookup ignores case, so renaming to "heading" while another style is "Heading"
			// throws, whereas keeping the style's own name passes the reference check.
			if (owner.GetParent() != null)
			{
				Style existing = ((Document)owner.GetParent()).Styles.FindByName(input);
				if (existing != null && !object.ReferenceEquals(existing, owner))
					throw new Exception(string.Format(Resources.Exception_StyleWithNameAlreadyExists, owner.Name, input));
			}
			return input;
		}
	}
}

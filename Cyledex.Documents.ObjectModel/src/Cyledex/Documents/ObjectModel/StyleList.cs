using Cyledex.Documents.ObjectModel.Properties;
namespace Cyledex.Documents.ObjectModel
{
    public class StyleList : DocumentObjectCollection<Style>
	{
        internal StyleList(DocumentObject parent) : base(parent) { }

		protected override void InsertItem(int index, Style item)
		{
			// The suffix is appended repeatedly until the name is free, so a second clash yields
			// the name followed by the suffix twice.
			while (FindByName(item.Name) != null)
				item.Name += Resources.OM_DocumentStyleNewNameSuffix;

			base.InsertItem(index, item);
		}


		/// <summary>
		/// Looks for a style in the collection by name.
		/// </summary>
		/// <param name="name">The name of the style to look for.</param>
		/// <returns>The style, if a match is found - otherwise a null reference.</returns>
		internal Style FindByName(string name)
		{
			// Matching is case-insensitive through ToLower. A null name, either searched for or
			// held by a style, throws.
			for (int i = 0; i < this.Count; ++i)
				if (this[i].Name.ToLower().Equals(name.ToLower()))
					return this[i];

			return null;
		}

		/// <summary>
		/// Generates a unique name for style element based on the specified source name, which should be added to the collection
		/// </summary>
		/// <param name="sourceName">The name on which the new name should be based</param>
		/// <returns></returns>
		internal string GenerateUniqueName(string sourceName)
		{
			// The source name is tried first, then the name plus the suffix, then the suffix with
			// a bracketed number starting at 2, then 3, and so on.
			string fieldName = sourceName;
			int cnt = 0;
			while (this.FindByName(fieldName) != null)
			{
				fieldName = sourceName + Resources.OM_DocumentStyleNewNameSuffix;
				if (cnt > 0)
					fieldName += Resources.OM_DocumentStyleNewNameNumberOpeningBracket + (cnt + 1).ToString() + Resources.OM_DocumentStyleNewNameNumberClosingBracket;
				cnt++;
			}

			return fieldName;
		}
    }
}

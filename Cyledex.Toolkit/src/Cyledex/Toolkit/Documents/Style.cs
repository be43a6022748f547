using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// The base class for style objects.
	/// </summary>
	[ComVisible(true)]
	public abstract class Style : DocumentObject
	{
		static readonly PropertyKey<string> NameProperty = new PropertyKey<string>("Name");
		static internal readonly PropertyKey<Style> BaseStyleProperty = new PropertyKey<Style>("BaseStyle");
		static internal readonly PropertyKey<Format> BaseFormat = new PropertyKey<Format>("BaseFormat");

		/// <summary>
		/// The name goes through the same property the style list checks for uniqueness.
		/// </summary>
		public Style(string name)
		{
			Name = name;
		}

		/// <summary>
		/// Each concrete style supplies its own copy.
		/// </summary>
		internal abstract Style Clone2();
		
		/// <summary>
		/// Gets or sets the name of the style.
		/// </summary>
		/// <value>The name of the style.</value>
		public string Name
		{
			get { return GetValue(NameProperty); }
			set { base.SetValue(NameProperty, value); }
		}
		
		public Style BaseStyle
		{
			get { return GetValue(BaseStyleProperty); }
			set { base.SetValue(BaseStyleProperty, value); }
		}

		public override string ToString()
		{
			return string.Format("Style: {0}, Type: {1}", this.Name, GetType().Name);
		}
	}
}

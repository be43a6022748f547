using System;
using Cyledex.Word.Model;
using Cyledex.Word.Model.Definitions;

namespace Cyledex.Word
{
	/// <summary>Provides information for the <see cref="DocumentGenerator.ElementInitialized"/> and <see cref="DocumentGenerator.ElementInitializing"/>. events.</summary>
	public class ElementInitializeEventArgs : EventArgs
	{
		private ElementBase element;


		/// <summary>
		/// Internal constructor: only code inside this assembly can raise these events.
		/// </summary>
		internal ElementInitializeEventArgs(ElementBase element)
		{
			this.Element = element;
		}

		/// <summary>Gets the element that is being initialized.</summary>
		public ElementBase Element
		{
			get { return element; }
			private set { element = value; }
		}
	}
}

using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
	/// Represents a DisplayInfo structure, containing the short name of a element and the full information.
	/// </summary>
	[ComVisible(true)]
	public readonly struct ElementDisplayInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ElementDisplayInfo"/> structure.
		/// </summary>
		/// <param name="name">The short name of the element.</param>
		/// <param name="fullInfo">The full information about the element. This information is used in the GUI representing the element</param>
		public ElementDisplayInfo(string name, string fullInfo)
		{
			// Both values are stored as given. Null is not checked.
			Name = name;
			FullInfo = fullInfo;
		}

		#region Properties
		/// <summary>
		/// Gets the short name of the element. This name is used in the GUI representing the element
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets the full information about the element. This information is used in the GUI representing the element
		/// </summary>
		public string FullInfo { get; }
		#endregion

		/// <summary>
		/// ToString returns the full text, not the short Name, so designer lists show the detailed
		/// info.
		/// </summary>
		public override string ToString() => FullInfo;
	}
}

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Cyledex.Toolkit.Licensing;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
	/// <summary>
	/// Provides a view model for <see cref="AboutForm"/>.
	/// </summary>
	public class AboutFormViewModel : WindowFormViewModel
	{
		private ICommand _okCommand;


		/// <summary>
		/// Initializes a new instance of the <see cref="AboutFormViewModel" /> class.
		/// </summary>
		public AboutFormViewModel()
		{
			var thisAssembly = Assembly.GetExecutingAssembly();
			var productCoreAssembly = typeof(ProductReleaseDateAttribute).Assembly;
			Version = string.Format("Version: {0}", thisAssembly.GetName().Version);
			// SingleOrDefault throws when the attribute appears more than once; a missing
			// attribute throws here.
			var attribute = productCoreAssembly.GetCustomAttributes(typeof(ProductReleaseDateAttribute), false).SingleOrDefault() as ProductReleaseDateAttribute ?? throw new Exception($"{nameof(ProductReleaseDateAttribute)} not found.");
			ReleaseDate = string.Format("Release Date: {0:d}", attribute.ReleaseDate);
			var copyrightAttribute = productCoreAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false).SingleOrDefault() as AssemblyCopyrightAttribute ?? throw new Exception($"{nameof(AssemblyCopyrightAttribute)} not found.");
			Copyright = copyrightAttribute.Copyright;
		}

		/// <summary>
		/// Gets a text containing the product version.
		/// </summary>
		public string Version { get; }

		/// <summary>
		/// Gets a text containing the product release date.
		/// </summary>
		public string ReleaseDate { get; }

		/// <summary>
		/// Gets a text containing the copyright information.
		/// </summary>
		public string Copyright { get; }


		#region OkCommand

		private void OnOk()
		{
			DialogResult = DialogResult.OK;
			WindowAction = WindowAction.Close;
		}
		/// <exclude/>
		public ICommand OkCommand
		{
			get
			{
				return _okCommand ??= new RelayCommand(OnOk);
			}
		}
		#endregion
	}
}

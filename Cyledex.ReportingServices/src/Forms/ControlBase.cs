using Cyledex.Dml;

namespace Cyledex.ReportingServices.Forms
{
	/// <summary>
	/// Base of the form controls: a size, and an initialization step that containers pass down to their children.
	/// </summary>
	public abstract class ControlBase : ManagedObject
	{
		protected ControlBase()
		{
			// No size given means "size to content", as WPF reads NaN.
			Width = Height = double.NaN;
		}

		public double Width { get; set; }

		public double Height { get; set; }

		public void Initialize()
		{
			OnInitialize();
		}

		protected virtual void OnInitialize()
		{
		}
	}
}

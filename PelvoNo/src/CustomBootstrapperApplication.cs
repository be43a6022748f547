/*
 * Hosts the installer window on the engine's thread and pumps its messages until the window
 * closes, then quits the engine with exit code 0.
 */
using System.Windows.Threading;
using PelvoNo.UserInterface;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Threading;

[assembly: BootstrapperApplication(typeof(PelvoNo.CustomBootstrapperApplication))]

namespace PelvoNo
{
	public class CustomBootstrapperApplication : BootstrapperApplication
	{
		public static Dispatcher BootstrapperDispatcher { get; private set; }

		protected override void Run()
		{
			Engine.Log(LogLevel.Verbose, "Launching Cyledex BA");

			BootstrapperDispatcher = Dispatcher.CurrentDispatcher;
			Thread.Sleep(1500);

			var wnd = new InstallerWindow();
			// Closing the window ends Dispatcher.Run below, which lets Run reach Engine.Quit.
			wnd.Closed += (sender, e) => BootstrapperDispatcher.InvokeShutdown();
			wnd.Show();
			wnd.Start(this);

			Dispatcher.Run();
			Engine.Quit(0);
		}
	}
}

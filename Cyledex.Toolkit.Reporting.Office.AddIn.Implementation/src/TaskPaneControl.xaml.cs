/*
 * Times how long the task pane takes to render and logs it, and commits pending edits when
 * keyboard focus leaves the pane. The stopwatch restarts whenever the control becomes visible, and
 * the first ContentRendered after loading stops it and writes the elapsed milliseconds.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
	/// <summary>
	/// Base interaction logic for TaskPaneControl.xaml
	/// </summary>
	internal partial class TaskPaneControl : UserControl
	{
		private readonly Stopwatch _stopwatch = new Stopwatch();

		public TaskPaneControl()
		{
			InitializeComponent();

			IsVisibleChanged += OnIsVisibleChanged;
			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Loaded can fire again if the control is re-added, so unsubscribing keeps one
			// ContentRendered handler.
			Loaded -= OnLoaded;
			_presentationSource = PresentationSource.FromVisual(this);
			_presentationSource.ContentRendered += OnContentRendered;
		}
		private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (IsVisible)
			{
				_stopwatch.Restart();
			}
		}
		private void OnContentRendered(object sender, EventArgs e)
		{
			// Detaching here means only the first render is ever logged.
			_presentationSource.ContentRendered -= OnContentRendered;
			_stopwatch.Stop();

			AddInConsole.WriteLine($"Task Pane '{GetType().Name}' rendered in {_stopwatch.ElapsedMilliseconds} ms.");
		}
		private PresentationSource _presentationSource;

		protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
		{
			// False means focus just left the pane.
			if (!(bool)e.NewValue)
			{
				OfficeApplicationController.This.ActiveOfficeTemplateController?.UpdateBindingSourceOfCurrentWpfControl();
			}

			base.OnIsKeyboardFocusWithinChanged(e);
		}
	}
}

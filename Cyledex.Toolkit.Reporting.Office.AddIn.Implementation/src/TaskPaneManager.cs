/*
 * Hosts a WPF TaskPaneControl, bound to the given view model, in an Office custom task pane
 * through a WinForms UserControl and ElementHost. The pane is created lazily, only when IsOpen is
 * first set to true. Its dock position and size come from the TaskPaneSettings passed in, and
 * GetCurrentTaskPaneSettings writes the pane's live state back into that same object. Visibility
 * changes, whether made through IsOpen or raised by the pane itself, are reported to the template
 * controller. Dispose disposes the view model when it is disposable and removes the pane from the
 * application.
 */
using System;
using System.Windows;
using MsoCTPDockPosition = Microsoft.Office.Core.MsoCTPDockPosition;
using Microsoft.Office.Tools;
using System.Windows.Forms.Integration;
using System.Drawing;
using System.Windows.Input;
using Cyledex.Toolkit.Reporting.TemplateManagement;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
	public class TaskPaneManager : IDisposable
	{
		private bool _isDisposed;

		private TaskPaneSettings _taskPaneSettings;

		private TaskPaneControl _taskPaneWpfControl;

		private CustomTaskPane _customTaskPane;

		public TaskPaneManager(OfficeTemplateController templateController, string title, TaskPaneSettings taskPaneSettings, FormViewModel taskPaneViewModel)
		{
			TemplateController = templateController;
			Title = title;
			_taskPaneSettings = taskPaneSettings;
			TaskPaneViewModel = taskPaneViewModel;
		}
		public string Title { get; }

		public FormViewModel TaskPaneViewModel { get; }

		private OfficeTemplateController TemplateController { get; }

		internal TaskPaneControl TaskPaneWpfControl
		{
			get
			{
				// Throws until the first open has created the control, rather than returning null.
				return _taskPaneWpfControl ?? throw new Exception($"Task pane '{Title}' is not created.");
			}
		}

		public CustomTaskPane CustomTaskPane
		{
			get { return _customTaskPane ?? throw new Exception($"Task pane '{Title}' is not created."); }
		}

		public bool IsOpen
		{
			// Reading never creates the pane; before creation this reports false.
			get { return _customTaskPane?.Visible ?? false; }
			set
			{
				// Closing a pane that was never created is a no-op, so no hidden pane is built
				// just to be closed.
				if(_customTaskPane == null && !value)
				{
					return;
				}

				if(_customTaskPane == null)
				{
					CreateAndAddCustomTaskPane();
				}

				CustomTaskPane.Visible = value;
                // The controller is notified here as well as from VisibleChanged, so it may hear
                // about one change twice.
                TemplateController.NotifyTaskPaneVisibilityChanged(this);
			}
		}

        public bool IsMouseOver
        {
            // The null-conditional skips both the hit test and Mouse.GetPosition when no control
            // exists, so the result is false. Otherwise it is true when some element lies under
            // the mouse position relative to the control.
            get { return _taskPaneWpfControl?.InputHitTest(Mouse.GetPosition(_taskPaneWpfControl)) != null; }
        }


        private void CreateAndAddCustomTaskPane()
		{
			// A disposed manager refuses to build a new pane.
			if(_isDisposed)
			{
				throw new Exception($"Task pane '{Title}' has been disposed.");
			}

			// Setting DataContext is what binds the WPF content to TaskPaneViewModel.
			_taskPaneWpfControl = new TaskPaneControl { DataContext = TaskPaneViewModel };

			var userControl = new System.Windows.Forms.UserControl();
			var elementHost = new ElementHost();

			// Layout is suspended while both controls are configured, and ResumeLayout(false)
			// resumes it without forcing an immediate layout pass.
			userControl.SuspendLayout();
			// 
			// elementHost
			//
			elementHost.BackColor = Color.Transparent;
			elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
			elementHost.Margin = new System.Windows.Forms.Padding(0);
			elementHost.Padding = new System.Windows.Forms.Padding(0);
			elementHost.TabIndex = 0;
			elementHost.Child = _taskPaneWpfControl;
			// 
			// userControl
			// 
			userControl.BackColor = Color.FromArgb(230, 230, 230);
			userControl.Margin = new System.Windows.Forms.Padding(0);
			userControl.Padding = new System.Windows.Forms.Padding(0);
			userControl.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			userControl.Controls.Add(elementHost);
			userControl.ResumeLayout(false);

			// The pane is added for the template's document window, not for the application as a
			// whole.
			_customTaskPane = OfficeApplicationController.This.CustomTaskPanes.Add(userControl, Title, TemplateController.DocumentWindow);

			// Subscribing means visibility changes that do not go through IsOpen also reach the
			// controller.
			_customTaskPane.VisibleChanged += CustomTaskPane_VisibleChanged;
			if (_customTaskPane != null)
			{
				// Right and Left docks take only Width, Top and Bottom take only Height, and
				// Floating takes both. Any other value throws after the pane has been added.
				switch (_taskPaneSettings.DockPosition)
				{
					case TaskPaneDockPosition.Right:
						{
							_customTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
							_customTaskPane.Width = _taskPaneSettings.Width;
						}
						break;
					case TaskPaneDockPosition.Left:
						{
							_customTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionLeft;
							_customTaskPane.Width = _taskPaneSettings.Width;
						}
						break;
					case TaskPaneDockPosition.Top:
						{
							_customTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionTop;
							_customTaskPane.Height = _taskPaneSettings.Height;
						}
						break;
					case TaskPaneDockPosition.Bottom:
						{
							_customTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionBottom;
							_customTaskPane.Height = _taskPaneSettings.Height;
						}
						break;
					case TaskPaneDockPosition.Floating:
						{
							_customTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionFloating;
							_customTaskPane.Width = _taskPaneSettings.Width;
							_customTaskPane.Height = _taskPaneSettings.Height;
						}
						break;
					default:
						throw new Exception($"Invalid {nameof(TaskPaneDockPosition)} value '{_taskPaneSettings.DockPosition}'.");
				}
			}
		}

		public TaskPaneSettings GetCurrentTaskPaneSettings()
		{
			if(_customTaskPane != null)
			{
				// Maps the Office dock value back to the settings enum; an unmapped value throws.
				_taskPaneSettings.DockPosition = _customTaskPane.DockPosition switch
				{
					MsoCTPDockPosition.msoCTPDockPositionRight => TaskPaneDockPosition.Right,
					MsoCTPDockPosition.msoCTPDockPositionLeft => TaskPaneDockPosition.Left,
					MsoCTPDockPosition.msoCTPDockPositionTop => TaskPaneDockPosition.Top,
					MsoCTPDockPosition.msoCTPDockPositionBottom => TaskPaneDockPosition.Bottom,
					MsoCTPDockPosition.msoCTPDockPositionFloating => TaskPaneDockPosition.Floating,
					_ => throw new Exception($"Invalid {nameof(MsoCTPDockPosition)} value '{_customTaskPane.DockPosition}'."),
				};
				// These writes change the instance given to the constructor, so the caller's
				// settings object reflects the pane too. With no pane, it comes back unchanged.
				_taskPaneSettings.Width = _customTaskPane.Width;
				_taskPaneSettings.Height = _customTaskPane.Height;
				_taskPaneSettings.IsOpen = _customTaskPane.Visible;
			}

			return _taskPaneSettings;
		}

		public void Dispose()
		{
			if(_isDisposed)
			{
				return;
			}

			(TaskPaneViewModel as IDisposable)?.Dispose();

			if(_customTaskPane == null)
			{
				return;
			}

			try
			{
				// Removal and unsubscribing are attempted once; any exception is swallowed so
				// disposal still completes and the flag below gets set.
				OfficeApplicationController.This.CustomTaskPanes.Remove(CustomTaskPane);
				CustomTaskPane.VisibleChanged -= CustomTaskPane_VisibleChanged;
			}
			catch
			{
				// Ignore exceptions
			}

			_isDisposed = true;
		}

		private void CustomTaskPane_VisibleChanged(object sender, EventArgs e)
		{
			// Forwards every visibility change of the pane to the controller with this manager as
			// the source.
			TemplateController.NotifyTaskPaneVisibilityChanged(this);
		}
	}
}

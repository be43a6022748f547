/*
 * Shows an information, warning, error or question message in a small fixed-size WinForms dialog
 * that hosts a WPF NotificationForm, then reports the user's answer and "don't show again" choice.
 * Callers either set properties on an instance and call ShowDialog or Show, or use a static helper
 * that builds and shows a modal box in one call. After a modal display the results are copied from
 * the hosted form once the dialog returns. After a modeless display they are copied in
 * Window_Closed, which then runs OnClosedCallback.
 */
using System;
using System.Linq;
using System.Windows.Markup;
using System.Windows;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
	public class NotificationBox
	{
		/// <summary>
		/// Chains to the two-argument constructor with an empty message.
		/// </summary>
		public NotificationBox(NotificationType notificationType)
			: this(notificationType, "")
		{
		}

		/// <summary>
		/// Defaults: an empty title, and both the check box and the help button hidden.
		/// </summary>
		public NotificationBox(NotificationType notificationType, string messageText)
		{
			NotificationType = notificationType;
			Title = "";
			MessageText = messageText;
			IsDontShowThisMessageAgainCheckBoxVisible = false;
			IsHelpButtonVisible = false;
		}

		public NotificationType NotificationType { get; }
		public string Title { get; set; }
		public string MessageText { get; set; }
		public bool IsDontShowThisMessageAgainCheckBoxVisible { get; set; }
		/// <summary>
		/// Written only when the box closes, so reading it earlier returns the previous value
		/// (false on a new instance).
		/// </summary>
		public bool DontShowThisMessageAgain { get; set; }
		public bool IsHelpButtonVisible { get; set; }
		public Action OnHelpButtonClickedCallback { get; set; }
		public Action OnClosedCallback { get; set; }

		/// <summary>
		/// Holds its default until the box closes; after Show() it is filled only by Window_Closed.
		/// </summary>
		public NotificationResult Result { get; private set; }

		public static void ShowInformation(string messageText)
		{
			var nb = new NotificationBox(NotificationType.Information, messageText);
			nb.Show_Internal(showModal: true);
		}

		public static void ShowWarning(string messageText)
		{
			var nb = new NotificationBox(NotificationType.Warning, messageText);
			nb.Show_Internal(showModal: true);
		}

		public static void ShowError(string messageText)
		{
			var nb = new NotificationBox(NotificationType.Error, messageText);
			nb.Show_Internal(showModal: true);
		}

		/// <summary>
		/// Returns the answer read from the hosted form after the modal dialog closes.
		/// </summary>
		public static NotificationResult ShowQuestion(string messageText)
		{
			var nb = new NotificationBox(NotificationType.Question, messageText);
			nb.Show_Internal(showModal: true);
			return nb.Result;
		}

		/// <summary>
		/// For example, a message of "Save failed." gives "Save failed. " followed by
		/// exc.ToString(), which includes the exception type, message and stack trace. A null exc
		/// throws when it is concatenated.
		/// </summary>
		public static void ShowSystemError(Exception exc, string messageText = null)
		{
			if (messageText == null)
			{
				messageText = "An unknown error has occured.";
			}
			messageText += " " + exc.ToString();

			var nb = new NotificationBox(NotificationType.Error, messageText);
			nb.Show_Internal(showModal: true);
		}

		public void ShowDialog()
		{
			Show_Internal(showModal: true);
		}

		/// <summary>
		/// Returns at once; read Result and DontShowThisMessageAgain from OnClosedCallback, not
		/// after this call.
		/// </summary>
		public void Show()
		{
			Show_Internal(showModal: false);
		}



		private void Show_Internal(bool showModal)
		{
			Show_Internal_WinForms(showModal);
		}

		private void Show_Internal_WinForms(bool showModal)
		{
			var form = new System.Windows.Forms.Form();

			form.Text = "Cyledex";
			// The icon is read from an embedded resource in this assembly through a pack URI.
			var iconSri = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/" +
				"Cyledex.Toolkit.Reporting.Office.AddIn.Implementation;component/Resources/Images/Cyledex_16.ico", UriKind.Absolute));
			form.Icon = new System.Drawing.Icon(iconSri.Stream);
			form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			form.ShowInTaskbar = true;
			// With GrowAndShrink the form sizes itself to the ElementHost, whose size is fixed
			// below from the WPF content.
			form.AutoSize = true;
			form.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			form.TopMost = true;


			var wpfFrm = new NotificationForm();

			wpfFrm.Title = Title;
			wpfFrm.MessageText = MessageText;
			wpfFrm.NotificationType = NotificationType;
			wpfFrm.IsDontShowThisMessageAgainCheckBoxVisible = IsDontShowThisMessageAgainCheckBoxVisible;
			wpfFrm.IsHelpButtonVisible = IsHelpButtonVisible;
			wpfFrm.OnHelpButtonClickedCallback = OnHelpButtonClickedCallback;
			wpfFrm.Resources.MergedDictionaries.Add(new ResourceDictionary()
			{
				Source = new Uri("pack://application:,,,/" +
				"Cyledex.Toolkit.Reporting.Office.AddIn.Implementation;component/Styles/NotificationForm.xaml",
				UriKind.Absolute)
			});
			// Measuring against an infinite size makes DesiredSize the content's natural size; the
			// host is sized from it. For example, 320.7 x 140 becomes a 320 x 150 host, because
			// the cast truncates and 10 is added to the height.
			wpfFrm.Measure(new System.Windows.Size(double.PositiveInfinity,
				double.PositiveInfinity));
			wpfFrm.Arrange(new System.Windows.Rect(0, 0,
				wpfFrm.DesiredSize.Width,
				wpfFrm.DesiredSize.Height));

			var elementHost = new System.Windows.Forms.Integration.ElementHost();
			// Layout is suspended while the host is added; ResumeLayout(false) resumes it without
			// forcing an immediate layout pass.
			form.SuspendLayout();

			elementHost.AutoSize = false;
			elementHost.Size = new System.Drawing.Size((int)wpfFrm.DesiredSize.Width, (int)wpfFrm.DesiredSize.Height + 10);
			elementHost.Margin = System.Windows.Forms.Padding.Empty;
			elementHost.Padding = System.Windows.Forms.Padding.Empty;
			elementHost.Child = wpfFrm;


			form.Margin = System.Windows.Forms.Padding.Empty;
			form.Padding = System.Windows.Forms.Padding.Empty;
			form.Controls.Add(elementHost);

			form.ResumeLayout(false);



			if (showModal)
			{
				// The owner is taken from the handle returned by Win32Helpers.GetActiveWindow, so
				// the dialog is shown over that window.
				var ownerWin = System.Windows.Forms.NativeWindow.FromHandle(
					Cyledex.Utilities.Win32Helpers.GetActiveWindow());

				form.ShowDialog(ownerWin);
				DontShowThisMessageAgain = wpfFrm.DontShowThisMessageAgain;
				Result = wpfFrm.Result;
			}
			else
			{
				// The handler is attached before Show so the results and callback are delivered
				// when the user closes the form.
				form.Closed += Window_Closed;
				form.Show();
			}
		}

		/// <summary>
		/// Alternative path that shows the same NotificationForm in a WPF Window sized to its
		/// content, with the same modal and modeless result contract.
		/// </summary>
		private void Show_Internal_WPF(bool showModal)
		{
			var wpfFrm = new NotificationForm();

			wpfFrm.Title = Title;
			wpfFrm.MessageText = MessageText;
			wpfFrm.NotificationType = NotificationType;
			wpfFrm.IsDontShowThisMessageAgainCheckBoxVisible = IsDontShowThisMessageAgainCheckBoxVisible;
			wpfFrm.IsHelpButtonVisible = IsHelpButtonVisible;
			wpfFrm.OnHelpButtonClickedCallback = OnHelpButtonClickedCallback;

			var wnd = new Window();
			wnd.Content = wpfFrm;
			wnd.UseLayoutRounding = true;
			wnd.Title = "Cyledex";
			wnd.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" +
				"Cyledex.Toolkit.Reporting.Office.AddIn.Implementation;component/Resources/Images/Cyledex_16.ico", UriKind.Absolute));
			wnd.SizeToContent = SizeToContent.WidthAndHeight;
			wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			wnd.ResizeMode = ResizeMode.NoResize;
			wnd.ShowInTaskbar = false;

			wnd.Resources.MergedDictionaries.Add(new ResourceDictionary()
			{
				Source = new Uri("pack://application:,,,/" +
				"Cyledex.Toolkit.Reporting.Office.AddIn.Implementation;component/Styles/NotificationForm.xaml",
				UriKind.Absolute)
			});

			// The owner is set before showing, so CenterOwner has a window to centre on.
			WindowHelpers.SetOwnerForWindow(wnd);

			if (showModal)
			{
				wnd.ShowDialog();
				DontShowThisMessageAgain = wpfFrm.DontShowThisMessageAgain;
				Result = wpfFrm.Result;
			}
			else
			{
				wnd.Closed += Window_Closed;
				wnd.Show();
			}
		}

		/// <summary>
		/// Serves both display paths: it detects a WinForms Form or a WPF Window from the sender,
		/// and detaches itself so the closed window no longer holds this handler.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			var form = sender as System.Windows.Forms.Form;
			if (form != null)
			{
				form.Closed -= Window_Closed;
				// The first ElementHost found is assumed to hold the form; if none is found, the
				// results keep their earlier values but the callback still runs.
				var host = form.Controls.OfType<System.Windows.Forms.Integration.ElementHost>().FirstOrDefault();
				var hostedFrm = host != null ? host.Child as NotificationForm : null;
				if (hostedFrm != null)
				{
					DontShowThisMessageAgain = hostedFrm.DontShowThisMessageAgain;
					Result = hostedFrm.Result;
				}
				if (OnClosedCallback != null)
				{
					OnClosedCallback();
				}
				return;
			}

			var wnd = sender as Window;
			if (wnd == null)
			{
				return;
			}

			wnd.Closed -= Window_Closed;
			// In the WPF path the form is located by searching the window's visual tree.
			var frm = UtilityMethods.GetVisualTreeDescendentElement<NotificationForm>(wnd);
			DontShowThisMessageAgain = frm.DontShowThisMessageAgain;
			Result = frm.Result;
			if (OnClosedCallback != null)
			{
				OnClosedCallback();
			}
		}
	}
}

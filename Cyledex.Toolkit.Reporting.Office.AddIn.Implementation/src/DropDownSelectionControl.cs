using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Shows a value with a drop-down that edits it. Opening asks the derived control for the drop-down's content
    /// (OnOpenPopup); a click outside closes it when the derived control allows (OnAllowsQuickClose).
    /// </summary>
    [TemplatePart(Name = PART_Popup, Type = typeof(System.Windows.Controls.Primitives.Popup))]
    public abstract class DropDownSelectionControl : Control
    {
        private const string PART_Popup = "PART_Popup";

        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register(
            nameof(IsPopupOpen), typeof(bool), typeof(DropDownSelectionControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsPopupOpenChanged));

        private System.Windows.Controls.Primitives.Popup _popupPart;

        public bool IsPopupOpen
        {
            get => (bool)GetValue(IsPopupOpenProperty);
            set => SetValue(IsPopupOpenProperty, value);
        }

        /// <summary>
        /// The content of the open drop-down; null while it is closed.
        /// </summary>
        protected Control Popup { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _popupPart = GetTemplateChild(PART_Popup) as System.Windows.Controls.Primitives.Popup ?? throw new TemplatePartNotLoadedException(PART_Popup);
            _popupPart.Closed += PopupPart_Closed;
        }

        protected abstract bool OnOpenPopup(out Control popup);

        protected virtual void OnAllowsQuickClose(out bool allowClose)
        {
            allowClose = true;
        }

        private static void OnIsPopupOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((DropDownSelectionControl)d).OnIsPopupOpenChanged((bool)e.NewValue);

        private void OnIsPopupOpenChanged(bool isOpen)
        {
            if (isOpen)
            {
                if (!OnOpenPopup(out var popup))
                {
                    IsPopupOpen = false;
                    return;
                }

                Popup = popup;
                _popupPart.Child = popup;
                _popupPart.IsOpen = true;
            }
            else
            {
                _popupPart.IsOpen = false;
                _popupPart.Child = null;
                Popup = null;
            }
        }

        private void PopupPart_Closed(object sender, EventArgs e)
        {
            if (!IsPopupOpen)
                return;

            OnAllowsQuickClose(out var allowClose);
            if (allowClose)
                IsPopupOpen = false;
            else
                _popupPart.IsOpen = true;
        }
    }
}

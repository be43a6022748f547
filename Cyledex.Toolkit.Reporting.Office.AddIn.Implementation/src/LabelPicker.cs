/*
 * A WPF drop-down control that shows the label assigned to a LabelElement and lets the user choose
 * another. OnApplyTemplate caches four template parts: two panels and two text blocks. RefreshUI
 * then switches between the label panel and the no-label panel and fills in the code and name. It
 * runs when the template loads, when Element is replaced and when a selection is committed.
 * Opening the drop-down builds a LabelPickerPopup around this control, and CommitSelection stores
 * a chosen label and closes it. A command created on first use copies the current label code to
 * the clipboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.TemplateManagement;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
	/// <summary>
	/// The label "picker" control, i.e. a control which presents UI for selection of the specific label
	/// </summary>
	[TemplatePart(Name = PART_DisplayLabelInfoPanel)]
	[TemplatePart(Name = PART_DisplayNoLabelInfoPanel)]
	[TemplatePart(Name = PART_DisplayLabelNameTextBlock)]
	[TemplatePart(Name = PART_DisplayLabelCodeTextBlock)]
	public class LabelPicker : DropDownSelectionControl
	{
		/// <summary>
		/// Template part names; each must resolve to the stated type in the control template, or
		/// OnApplyTemplate throws.
		/// </summary>
		private const string PART_DisplayLabelInfoPanel = "PART_DisplayLabelInfoPanel"; 
		private const string PART_DisplayNoLabelInfoPanel = "PART_DisplayNoLabelInfoPanel"; 
		private const string PART_DisplayLabelNameTextBlock = "PART_DisplayLabelNameTextBlock";
		private const string PART_DisplayLabelCodeTextBlock = "PART_DisplayLabelCodeTextBlock";
		
		/// <summary>
		/// Identifies Element dependency property.
		/// </summary>
		public static readonly DependencyProperty ElementProperty;
		
		/// <summary>
		/// Identifies SelectedLabelValueViewModelProperty dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedLabelValueViewModelProperty;

		/// <summary>
		/// Cached template parts stay null until OnApplyTemplate runs; the private properties below
		/// throw TemplatePartNotLoadedException instead of returning null.
		/// </summary>
		private Panel _displayLabelInfoPanel;
		private Panel _displayNoLabelInfoPanel;
		private TextBlock _displayLabelNameTextBlock;
		private TextBlock _displayLabelCodeTextBlock;
		private ICommand _copyLabelCodeToCliboard;

		/// <summary>
		/// Static constructor.
		/// </summary>
		static LabelPicker()
		{
			ElementProperty = DependencyProperty.Register(nameof(Element), typeof(LabelElement), typeof(LabelPicker));
			
			SelectedLabelValueViewModelProperty = DependencyProperty.Register(nameof(SelectedLabelValueViewModel), typeof(LabelValueViewModel), typeof(LabelPicker));
			
			// Points the default style key at this type, so WPF applies the LabelPicker style from
			// theme resources instead of the base control's style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(LabelPicker), new FrameworkPropertyMetadata(typeof(LabelPicker)));
		}
		
		/// <summary>
		/// The element represented by this element picker.
		/// </summary>
		public LabelElement Element
		{
			get => (LabelElement)GetValue(ElementProperty);
			set => SetValue(ElementProperty, value);
		}

		private OfficeTemplate ReportTemplate => Element?.OwnerTemplate as OfficeTemplate ?? throw new Exception(@"Template is null.");

		private UIServices UIServices => AddInSettings.GetUIServices(this);

		/// <summary>
		/// The view model of the selected label value.
		/// </summary>
		public LabelValueViewModel SelectedLabelValueViewModel
		{
			get => (LabelValueViewModel)GetValue(SelectedLabelValueViewModelProperty);
			set => SetValue(SelectedLabelValueViewModelProperty, value);
		}

		private Panel DisplayLabelInfoPanel => _displayLabelInfoPanel ?? throw new TemplatePartNotLoadedException(PART_DisplayLabelInfoPanel);
		
		private Panel DisplayNoLabelInfoPanel => _displayNoLabelInfoPanel ?? throw new TemplatePartNotLoadedException(PART_DisplayNoLabelInfoPanel);
		
		private TextBlock DisplayLabelNameTextBlock => _displayLabelNameTextBlock ?? throw new TemplatePartNotLoadedException(PART_DisplayLabelNameTextBlock);
		
		private TextBlock DisplayLabelCodeTextBlock => _displayLabelCodeTextBlock ?? throw new TemplatePartNotLoadedException(PART_DisplayLabelCodeTextBlock);

		/// <inheritdoc />
		protected override void OnInitialized(EventArgs e)
		{
			AddInSettings.SetUserExperienceMode(this, UserExperienceMode.EndUser);
			
			base.OnInitialized(e);
		}

		/// <inheritdoc />
		public override void OnApplyTemplate()
		{ 
			// Every part is resolved before the base call and RefreshUI, so a missing or wrongly
			// typed part fails here rather than during a later refresh.
			_displayLabelInfoPanel = GetTemplateChild(PART_DisplayLabelInfoPanel) as Panel ?? throw new TemplatePartNotLoadedException(PART_DisplayLabelInfoPanel);
			_displayNoLabelInfoPanel = GetTemplateChild(PART_DisplayNoLabelInfoPanel) as Panel ?? throw new TemplatePartNotLoadedException(PART_DisplayNoLabelInfoPanel);
			_displayLabelNameTextBlock = GetTemplateChild(PART_DisplayLabelNameTextBlock) as TextBlock ?? throw new TemplatePartNotLoadedException(PART_DisplayLabelNameTextBlock);
			_displayLabelCodeTextBlock = GetTemplateChild(PART_DisplayLabelCodeTextBlock) as TextBlock ?? throw new TemplatePartNotLoadedException(PART_DisplayLabelCodeTextBlock);
			
			base.OnApplyTemplate();
			
			// Element may have been set before the template existed, in which case RefreshUI
			// returned early; this call fills in the display now.
			RefreshUI();
		}

		/// <inheritdoc />
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// Only replacing Element triggers a refresh, because changes to Element.Value do not
			// raise a property change here.
			if (e.Property.Name == nameof(Element))
			{
				RefreshUI();
			}
			
			base.OnPropertyChanged(e);
		}

		private void RefreshUI()
		{
			// The code text block is the last part assigned in OnApplyTemplate, so a non-null
			// value means all four parts are loaded.
			if (_displayLabelCodeTextBlock == null || Element == null)
			{
				return;
			}

			LabelElement element = Element;

			// With no label, the placeholder panel is shown, and SelectedLabelValueViewModel keeps
			// whatever it held before.
			if (element.Value == null)
			{
				DisplayLabelInfoPanel.Visibility = Visibility.Hidden;
				DisplayNoLabelInfoPanel.Visibility = Visibility.Visible;
			}
			else
			{
				DisplayLabelInfoPanel.Visibility = Visibility.Visible;
				DisplayNoLabelInfoPanel.Visibility = Visibility.Hidden;
				
				DisplayLabelCodeTextBlock.Text = element.Value.Code;
				DisplayLabelNameTextBlock.Text = element.Value.Name;

				// A fresh view model is built on every refresh that finds a label.
				SelectedLabelValueViewModel = new LabelValueViewModel(UIServices.TemplateController, element.Value);
			}
		}

		/// <inheritdoc />
		protected override bool OnOpenPopup(out Control popup)
		{
			// Without an element there is nothing to pick for, so no popup is created and false is
			// returned.
			if (Element == null)
			{
				popup = null;
				return false;
			}

			popup = new LabelPickerPopup(this);
			return true;
		}
		
		internal void CommitSelection(LabelValue selectedLabelValue)
		{
			// A null selection, or no Element, leaves the value unchanged, but the popup is still
			// closed below, so it acts as a cancel.
			if (selectedLabelValue != null && Element != null)
			{
				Element.Value = selectedLabelValue;
				// This refresh is needed because assigning Element.Value does not pass through
				// OnPropertyChanged.
				RefreshUI();
			}
			
			IsPopupOpen = false;
		}

		private void OnCopyLabelCodeToCliboard()
		{
			LabelElement element = Element;
			if (element is null)
			{
				return;
			}

			LabelValue value = element.Value;
			if (value is null)
			{
				NotificationBox.ShowWarning("Label is not set.");
				return;
			}

			if (string.IsNullOrEmpty(value.Code))
			{
				NotificationBox.ShowWarning("Label code is unknown.");
				return;
			}
			
			// The code is placed on the clipboard as Unicode text only after the checks above
			// confirm that both a label and a non-empty code exist.
			Clipboard.SetData(DataFormats.UnicodeText, value.Code);
		}
		
		/// <summary>
		/// Copies the code of the selected label to the clipboard.
		/// </summary>
		public ICommand CopyLabelCodeToCliboardCommand => _copyLabelCodeToCliboard ??= new RelayCommand(OnCopyLabelCodeToCliboard);
	}
}

/*
 * Turns a Forms.Form description into a WPF control tree, one WPF element per source control, by
 * recursive dispatch on the source type. Generate starts at the stored form. Forms and grids
 * recurse into their contents. Labels, text boxes, date pickers, combo boxes and buttons become
 * leaf controls. Each leaf gets two-way bindings to the source object's properties, so edits in
 * the UI flow back into the Forms objects and changes there show in the UI. Buttons also close the
 * dialog window that hosts them.
 */
using Cyledex.ReportingServices.Forms;
using System.Windows;
using System.Windows.Controls;
using Control = System.Windows.Controls.Control;
using ContentControl = System.Windows.Controls.ContentControl;
using Label = System.Windows.Controls.Label;
using TextBox = System.Windows.Controls.TextBox;
using RowDefinition = System.Windows.Controls.RowDefinition;
using ColumnDefinition = System.Windows.Controls.ColumnDefinition;
using GridLength = System.Windows.GridLength;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Thickness = System.Windows.Thickness;
using FrameworkElement = System.Windows.FrameworkElement;

namespace Cyledex.ReportingServices.Wpf
{
  public class FormGenerator
  {
    /// <summary>
    /// Root of the tree; it is only read when Generate is called, so each call builds a fresh WPF
    /// tree bound to the same source objects.
    /// </summary>
    private Forms.Form _form;

    public FormGenerator(Forms.Form form)
    {
      _form = form;
    }

    /// <summary>
    /// The root is a Forms.Form, which VisitForm turns into a ContentControl, so the cast to
    /// Control holds for the stored form.
    /// </summary>
    public Control Generate()
    {
      return (Control)Visit(_form);
    }

    private UIElement Visit(ControlBase managedObject)
    {
      // Only these seven source types are mapped. Any other ControlBase subtype throws with its
      // type name, which aborts the whole Generate call.
      if (managedObject is Forms.Form)
        return VisitForm((Forms.Form)managedObject);
      else if (managedObject is Forms.Grid)
        return VisitGrid((Forms.Grid)managedObject);
      else if (managedObject is Forms.Label)
        return VisitLabel((Forms.Label)managedObject);
      else if (managedObject is Forms.TextBox)
        return VisitTextBox((Forms.TextBox)managedObject);
      else if (managedObject is Forms.DateTimePicker)
        return VisitDateTimePicker((Forms.DateTimePicker)managedObject);
      else if (managedObject is Forms.ComboBox)
        return VisitComboBox((Forms.ComboBox)managedObject);
      else if (managedObject is Forms.Button)
        return VisitButton((Forms.Button)managedObject);
      else
        throw new System.Exception(string.Format("Unsupported type '{0}'.", managedObject.GetType()));
    }

    private ContentControl VisitForm(Forms.Form formDRSF)
    {
      // The form's single Content is converted first; its width and height then size the wrapping
      // ContentControl.
      UIElement wpfCtrl = Visit(formDRSF.Content);
      return new ContentControl
      {
        Content = wpfCtrl,
        Width = formDRSF.Width,
        Height = formDRSF.Height,
      };
    }

    private System.Windows.Controls.Grid VisitGrid(Forms.Grid gridDRSF)
    {
      System.Windows.Controls.Grid wpfGrid = new System.Windows.Controls.Grid();
      wpfGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
      // The unit enum is converted by casting its numeric value, so each Forms unit must share its
      // number with the WPF unit it means. For example, with WPF Star being 2, a Forms length of 3
      // with unit value 2 becomes 3*.
      var getGridLength = new System.Func<Forms.GridLength, GridLength>(
                  (glF) => new GridLength(glF.Value, (System.Windows.GridUnitType)glF.GridUnitType)
                  );

      // Rows and columns are copied in source order, so the indexes read from the children below
      // refer to the same positions in the WPF grid.
      foreach (var rowDef in gridDRSF.RowDefinitions)
      {
        var rowDefWpf = new RowDefinition { Height = getGridLength(rowDef.Height) };
        wpfGrid.RowDefinitions.Add(rowDefWpf);
      }
      foreach (var colDef in gridDRSF.ColumnDefinitions)
      {
        var colDefWpf = new ColumnDefinition { Width = getGridLength(colDef.Width) };
        wpfGrid.ColumnDefinitions.Add(colDefWpf);
      }
      foreach (var c in gridDRSF.Children)
      {
        // Placement is read from the Forms grid's own attached row and column values on the source
        // child, then applied to the converted WPF child.
        int row = Forms.Grid.GetRow(c);
        int column = Forms.Grid.GetColumn(c);
        // Nested grids recurse here, so a grid inside a grid cell yields a nested WPF Grid.
        UIElement wpfCtrl = Visit(c);
        wpfGrid.Children.Add(wpfCtrl);
        System.Windows.Controls.Grid.SetRow(wpfCtrl, row);
        System.Windows.Controls.Grid.SetColumn(wpfCtrl, column);
      }

      return wpfGrid;
    }

    private Label VisitLabel(Forms.Label labelDRSF)
    {
      Label wpfLabel = new Label();
      // Right-aligned label text sits next to the input in the following column, with the same
      // 3-unit margin the other controls use.
      wpfLabel.HorizontalContentAlignment = HorizontalAlignment.Right;
      wpfLabel.Margin = new Thickness(3);
      // Binds label content to the source Text property, so changes to the source text update the
      // label.
      var binding = new System.Windows.Data.Binding("Text");
      binding.Source = labelDRSF;
      binding.Mode = System.Windows.Data.BindingMode.TwoWay;
      System.Windows.Data.BindingOperations.SetBinding(wpfLabel, Label.ContentProperty, binding);

      return wpfLabel;
    }

    private TextBox VisitTextBox(Forms.TextBox textBoxDRSF)
    {
      TextBox wpfTextBox = new TextBox();
      wpfTextBox.HorizontalAlignment = HorizontalAlignment.Stretch;
      wpfTextBox.Margin = new Thickness(3);
      var binding = new System.Windows.Data.Binding("Text");
      binding.Source = textBoxDRSF;
      binding.Mode = System.Windows.Data.BindingMode.TwoWay;
      System.Windows.Data.BindingOperations.SetBinding(wpfTextBox, TextBox.TextProperty, binding);

      return wpfTextBox;
    }

    private Telerik.Windows.Controls.RadDateTimePicker VisitDateTimePicker(Forms.DateTimePicker dateTimePickerDRSF)
    {
      var wpfDtPicker = new Telerik.Windows.Controls.RadDateTimePicker();
      wpfDtPicker.Margin = new Thickness(3);
      // The picker's SelectedValue is bound two-way to the source Value property, so picking a
      // date writes it back.
      var binding = new System.Windows.Data.Binding("Value");
      binding.Source = dateTimePickerDRSF;
      binding.Mode = System.Windows.Data.BindingMode.TwoWay;
      System.Windows.Data.BindingOperations.SetBinding(wpfDtPicker, Telerik.Windows.Controls.RadDateTimePicker.SelectedValueProperty, binding);

      return wpfDtPicker;
    }

    private System.Windows.Controls.ComboBox VisitComboBox(Forms.ComboBox comboBoxDRSF)
    {
      System.Windows.Controls.ComboBox wpfComboBox = new System.Windows.Controls.ComboBox();
      wpfComboBox.Margin = new Thickness(3);
      // Selection is bound two-way so a choice made in the UI is stored on the source object.
      var selectedItemBinding = new System.Windows.Data.Binding("SelectedItem");
      selectedItemBinding.Source = comboBoxDRSF;
      selectedItemBinding.Mode = System.Windows.Data.BindingMode.TwoWay;
      System.Windows.Data.BindingOperations.SetBinding(wpfComboBox, System.Windows.Controls.Primitives.Selector.SelectedItemProperty, selectedItemBinding);
      // The list of choices also comes from the source, through its ItemsSource property.
      var itemsSourceBinding = new System.Windows.Data.Binding("ItemsSource");
      itemsSourceBinding.Source = comboBoxDRSF;
      itemsSourceBinding.Mode = System.Windows.Data.BindingMode.TwoWay;
      System.Windows.Data.BindingOperations.SetBinding(wpfComboBox, System.Windows.Controls.ItemsControl.ItemsSourceProperty, itemsSourceBinding);

      return wpfComboBox;
    }

    private System.Windows.Controls.Button VisitButton(Forms.Button buttonDRSF)
    {
      System.Windows.Controls.Button button = new System.Windows.Controls.Button();
      button.Margin = new Thickness(3);
      var binding = new System.Windows.Data.Binding("Text");
      binding.Source = buttonDRSF;
      binding.Mode = System.Windows.Data.BindingMode.TwoWay;
      System.Windows.Data.BindingOperations.SetBinding(button, System.Windows.Controls.Button.ContentProperty, binding);
      // The handler captures buttonDRSF, so the action is read at click time, not when the button
      // is built.
      button.Click += (sender, e) =>
                      {
                        var window = GetWindow(button);
                        // Setting DialogResult on a window shown with ShowDialog closes it; Ok
                        // reports true and every other action false.
                        window.DialogResult = buttonDRSF.Action == ButtonAction.Ok ? true : false;
                      };

      return button;
    }

    /// <summary>
    /// Walks up the logical Parent chain from the control until it finds a Window.
    /// </summary>
    private Window GetWindow(FrameworkElement referenceControl)
    {
      for (FrameworkElement parent = referenceControl; parent != null;
        parent = parent.Parent as FrameworkElement)
      {
        Window window = parent as Window;
        if (window != null)
          return window;
      }

      // Reached when no ancestor is a Window, for example when the control has not yet been placed
      // in one.
      return null;
    }
  }
}

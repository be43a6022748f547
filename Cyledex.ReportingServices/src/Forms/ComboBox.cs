/*
 * Describes a combo box control with two managed properties, the selected item and the items
 * source. Neither has a backing field: each accessor goes through GetValue and SetValue with its
 * registered ManagedProperty, so the values live in the managed property store of the base class.
 */
using System.Collections.Generic;
using Cyledex.Dml;

namespace Cyledex.ReportingServices.Forms
{
    public class ComboBox : ControlBase
    {
        // Dependency property definition for the SelectedItem
        public static readonly ManagedProperty<object> SelectedItemProperty =
            RegisterProperty((ComboBox o) => o.SelectedItem);

        // Dependency property definition for the ItemsSource
        public static readonly ManagedProperty<IEnumerable<object>> ItemsSourceProperty =
            RegisterProperty((ComboBox o) => o.ItemsSource);
        
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        
        public IEnumerable<object> ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
    }
}

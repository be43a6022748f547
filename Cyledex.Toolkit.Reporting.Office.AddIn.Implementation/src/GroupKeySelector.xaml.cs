/*
 * Shows the group-by keys of a GroupElement as a read-only list of order-number and binding-script
 * records, with a command that opens an editing dialog. The list is a snapshot built from
 * Element.GroupByKeys. It is rebuilt only when Element changes or after the dialog closes, so
 * edits made to the keys in other places appear only after one of these refreshes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    public class GroupKeySelector : Control
    {
        /// <summary>
        /// OrderNumber counts from one: a key at OwnerCollectionIndex 0 gets 1.
        /// </summary>
        public record GroupByKeyInfo(int OrderNumber, string BindingScript);
        public static readonly DependencyProperty ElementProperty = DependencyProperty.Register("Element", typeof(GroupElement), typeof(GroupKeySelector));
        public GroupElement Element
        {
            get { return (GroupElement)GetValue(ElementProperty); }
            set { SetValue(ElementProperty, value); }
        }

        public static readonly DependencyProperty GroupByKeyInfoProperty = DependencyProperty.Register("GroupByKeyInfos", typeof(ReadOnlyCollection<GroupByKeyInfo>), typeof(GroupKeySelector));

        public ReadOnlyCollection<GroupByKeyInfo> GroupByKeyInfos
        {
            get { return (ReadOnlyCollection<GroupByKeyInfo>)GetValue(GroupByKeyInfoProperty); }
            set { SetValue(GroupByKeyInfoProperty, value); }
        }

        static GroupKeySelector()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GroupKeySelector), new FrameworkPropertyMetadata(typeof(GroupKeySelector)));
        }
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only a change of Element rebuilds the list; all other properties go straight to the
            // base handler.
            if(e.Property.Name == nameof(Element))
                RefreshGroupByKeyInfos();

            base.OnPropertyChanged(e);
        }

        private void RefreshGroupByKeyInfos()
        {
            // A key with no binding is shown with an empty script, and a null Element gives an
            // empty list instead of null.
            if (Element != null)
                GroupByKeyInfos = (from gbk in Element.GroupByKeys
                                   select new GroupByKeyInfo(gbk.OwnerCollectionIndex + 1, gbk.Binding?.Script ?? String.Empty)).ToReadOnlyCollection<GroupByKeyInfo>();
            else
                GroupByKeyInfos = Array.Empty<GroupByKeyInfo>().ToReadOnlyCollection();
        }
        private void OnEditGroupByKeys()
        {
            // Throws when no UIServices is attached, before any dialog opens.
            UIServices uiServices = AddInSettings.GetUIServices(this) ?? throw new Exception($"{nameof(GroupKeySelector)} has no value set for { nameof(UIServices) }.");

            var vm = new GroupByKeyListFormViewModel(uiServices, Element);
            // The dialog result is discarded and the list is rebuilt whether the dialog was
            // confirmed or cancelled.
            _ = WindowHelpers.ShowDialog(vm, "Group By", 640, 300);

            RefreshGroupByKeyInfos();
        }
        public ICommand EditGroupByKeysCommand
        {
            get
            {
                // Created once on first access, then reused.
                _editGroupByKeysCommand ??= new RelayCommand(OnEditGroupByKeys);

                return _editGroupByKeysCommand;
            }
        }

        private ICommand _editGroupByKeysCommand;
    }
}

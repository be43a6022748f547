/*
 * WPF user control that shows the schema of a DataSource as two trees: the query's result type
 * and, when there are any, the query's parameters. Assigning the DataSource dependency property
 * moves the SchemaChanged subscription from the old source to the new one and rebuilds both trees.
 * Later schema changes rebuild them again through the same RefreshUI path. When the toolbar loads,
 * its overflow area is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cyledex.Word.AddIn.ViewModels;
using System.Windows.Controls.Primitives;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.Model.Data.CyledexObject;
using Cyledex.Word.AddIn.Utils;
using Application = System.Windows.Application;

namespace Cyledex.Word.AddIn
{
    /// <summary>
    /// Interaction logic for DrsDataSourceSchemePart_DtsType.xaml
    /// </summary>
    internal partial class DrsDataSourceSchemePart_DtsType : UserControl, IDataSourceSchemaPart
    {
        #region Dependency Properties

        /// <summary>
        /// Registered with a change callback, so every assignment, including one made by a binding,
        /// runs OnDataSourcePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(DataSource), typeof(DrsDataSourceSchemePart_DtsType),
            new PropertyMetadata(OnDataSourcePropertyChanged));

        #endregion

        #region Private vars.

        /// <summary>
        /// Root node of the result tree, replaced on each rebuild.
        /// </summary>
        private DtsTypeMemberViewModel _dtsTypeMemberViewModel;
        /// <summary>
        /// Parameter nodes, built into an array so the tree gets a fixed collection rather than a
        /// lazy query.
        /// </summary>
        private IEnumerable<DtsTypeMemberViewModel> _parametersDtsTypeMemberViewModels;

        #endregion

        #region Properties

        internal AddInDocument AddInDocument { get; set; }

        public DataSource DataSource
        {
            get 
            { 
                return (DataSource)GetValue(DataSourceProperty); 
            }
            set 
            { 
                SetValue(DataSourceProperty, value); 
            }
        }

        #endregion

        public DrsDataSourceSchemePart_DtsType()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds new view models instead of updating the old ones. With no data source or no
        /// schema it returns at once and leaves the trees as they were.
        /// </summary>
        private void RefreshUI()
        {
            if (DataSource == null || DataSource.Schema == null)
            {
                return;
            }

            // The root is built from the schema's type with a null second argument, while the
            // parameter nodes below pass a null type, the parameter and true.
            _dtsTypeMemberViewModel = new DtsTypeMemberViewModel(((Schema) DataSource.Schema).DtsType, null, 0, false);

            //if result of query is a list, expand it to some level
            if (((Schema) DataSource.Schema).DtsType is Cyledex.CyledexTypeSystem.Metadata.ListTypeBase)
            {
                _dtsTypeMemberViewModel.Expand(2);
            }
            else
            {
                _dtsTypeMemberViewModel.Expand(1);
            }

            // ItemsSource needs a collection, so the single root is wrapped in a one-element list
            // and shows as the tree's only top node.
            List<DtsTypeMemberViewModel> binding = new List<DtsTypeMemberViewModel> { _dtsTypeMemberViewModel };
            trv_QueryResult.ItemsSource = binding;

            // Null and empty parameter arrays both collapse the parameters grid.
            if (((Schema)DataSource.Schema).DrsQueryInfo.Parameters != null && ((Schema)DataSource.Schema).DrsQueryInfo.Parameters.Length > 0)
            {
                _parametersDtsTypeMemberViewModels =
                    ((Schema) DataSource.Schema).DrsQueryInfo.Parameters.Select(p => new DtsTypeMemberViewModel(null, p, 0, true)).ToArray();

                trv_QueryParameters.ItemsSource = _parametersDtsTypeMemberViewModels;
                grid_QueryParameters.Visibility = Visibility.Visible;
            }
            else
            {
                grid_QueryParameters.Visibility = Visibility.Collapsed;
            }
        }

		#region IDataSourceSchemePart Members

        public void Dispose()
        {
            if (this.DataSource != null)
                this.DataSource.SchemaChanged -= form.DataSource_SchemaChanged;

            // Clearing the property runs OnDataSourcePropertyChanged, which unsubscribes the old
            // source. RefreshUI then returns early on the null value.
            this.DataSource = null;
        }

        /// <summary>
        /// Rebuilds the trees and reads nothing from the sender.
        /// </summary>
        void chk_FullView_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshUI();
        }
        #endregion

        void DataSource_SchemaChanged(object sender, EventArgs e)
        {
            RefreshUI();
        }

        /// <summary>
        /// The old source is unsubscribed before the new one is subscribed, so after switching from
        /// source A to B only B's schema changes trigger a rebuild.
        /// </summary>
        private static void OnDataSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DrsDataSourceSchemePart_DtsType form = (DrsDataSourceSchemePart_DtsType)sender;

            if (e.OldValue != null)
            {
                ((DataSource)e.OldValue).SchemaChanged -= form.DataSource_SchemaChanged;
            }
            if (e.NewValue != null)
            {
                ((DataSource)e.NewValue).SchemaChanged += form.DataSource_SchemaChanged;
            }

            form.RefreshUI();
        }

        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            // Looks up the template part by name; if the template has no "OverflowGrid", nothing
            // is changed.
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
        }
	}
}

/*
 * Hosts parameter-editing controls, each labelled with a data source name, and lets the user
 * confirm or cancel. Callers add content through AddQueryParametersFormContent; because the
 * collection is observable, bound views show items as they are added. Ok sets Result to true and
 * closes the parent Window, and Cancel closes it with Result left false. The form does not read
 * any values from the hosted controls.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyledex.Word.AddIn
{
	/// <summary>
	/// Interaction logic for QueryParametersForm.xaml
	/// </summary>
	public partial class QueryParametersForm : UserControl
	{
		public QueryParametersForm()
		{
			InitializeComponent();

			// Each instance gets its own collection here, since the property is registered with no
			// default value.
			this.QueryParametersFormContents = new ObservableCollection<QueryParametersFormContent>();
		}

		public bool Result { get; private set; }

		/// <summary>
		/// A dependency property, so the XAML can bind to the collection.
		/// </summary>
		public static readonly DependencyProperty QueryParametersFormContentsProperty = DependencyProperty.Register("QueryParametersFormContents",
			typeof(ObservableCollection<QueryParametersFormContent>), typeof(QueryParametersForm));
		public ObservableCollection<QueryParametersFormContent> QueryParametersFormContents
		{
			get { return (ObservableCollection<QueryParametersFormContent>)GetValue(QueryParametersFormContentsProperty); }
			set { SetValue(QueryParametersFormContentsProperty, value); }
		}

		/// <summary>
		/// Appends to the observable collection so the bound view updates at once.
		/// </summary>
		public void AddQueryParametersFormContent(string dataSourceName, Control formContent)
		{
			this.QueryParametersFormContents.Add(new QueryParametersFormContent(dataSourceName, formContent));
		}


		#region QueryParametersFormContent class

		/// <summary>
		/// Pairs a data source name with its control; both are fixed after construction.
		/// </summary>
		public class QueryParametersFormContent
		{
			public QueryParametersFormContent(string dataSourceName, Control content)
			{
				this.DataSourceName = dataSourceName;
				this.Content = content;
			}

			public string DataSourceName { get; private set; }

			public Control Content { get; private set; }
		}

		#endregion


		private void cb_Ok_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void cb_Ok_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The only place Result becomes true; Cancel leaves it false.
			this.Result = true;
			((Window)this.Parent).Close();
		}

		private void cb_Cancel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void cb_Cancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			((Window)this.Parent).Close();
		}
	}
}

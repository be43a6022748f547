/*
 * Displays an IBindingSource and keeps IsDataContext in step with it. Setting BindingSource fires
 * OnDataSourcePropertyChanged, which calls RefreshUI to recompute the flag from the source's
 * runtime type.
 */
using System.Windows;
using System.Windows.Controls;
using Cyledex.Word.AddIn.Model.Data;

namespace Cyledex.Word.AddIn
{
	/// <summary>
	/// Presents a binding source and indicates whether it is a data context.
	/// </summary>
	internal partial class BindingSourcePresenter : UserControl
	{
		/// <summary>
		/// Dependency property, responsible to keep the IBindingSource.
		/// </summary>
		public static readonly DependencyProperty BindingSourceProperty = DependencyProperty.Register("BindingSource", typeof(IBindingSource), typeof(BindingSourcePresenter), new UIPropertyMetadata(OnDataSourcePropertyChanged));
		public static readonly DependencyProperty IsDataContextProperty = DependencyProperty.Register("IsDataContext", typeof(bool), typeof(BindingSourcePresenter));

		public BindingSourcePresenter()
		{
			InitializeComponent();
            // BindingSource still holds its default null here, so this call returns early and
            // IsDataContext stays false until a source is set.
            RefreshUI();
		}

		public IBindingSource BindingSource
		{
			get { return (IBindingSource)GetValue(BindingSourceProperty); }
			set { SetValue(BindingSourceProperty, value); }
		}

		public bool IsDataContext
		{
			get { return (bool)GetValue(IsDataContextProperty); }
			set { SetValue(IsDataContextProperty, value); }
		}

	    public bool IsDataKindIconVisible
	    {
	        // This is a plain CLR property with no change notification, and its value depends only
	        // on the running product's id.
	        get { return ProductModel.ProductInfo.This.Id == Cyledex.Word.AddIn.ProductModel.ProductId.Toolkit; }
	    }
	
		public void RefreshUI()
		{
			// If the source is cleared to null, the flag keeps its previous value rather than
			// being reset.
			if (BindingSource == null)
			{
				return;
			}
            IsDataContext = (BindingSource is DataContext || BindingSource is ElementBuilderTaskPaneControl.ProvidingDataContext);
		}

		private static void OnDataSourcePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((BindingSourcePresenter)sender).RefreshUI();
		}
	}
}

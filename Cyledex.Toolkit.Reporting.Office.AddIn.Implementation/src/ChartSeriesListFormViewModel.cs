/*
 * Edits a chart element's series list in a dialog. Each ChartSeries is wrapped in a selectable row
 * whose order number and binding site are read from the series itself. Adding, deleting and moving
 * apply every change to both the element's SeriesList and ChartSeriesViewModels. This keeps the
 * two collections in the same order, so an index taken from the model can be used on the row list.
 * OK sets DialogResult.OK and asks the window to close.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
	internal class ChartSeriesListFormViewModel : WindowFormViewModel
	{
		public class ChartSeriesViewModel : SelectableItemViewModel
		{
			public ChartSeriesViewModel(ChartSeries chartSeries)
			{
				ChartSeries = chartSeries;
			}

			public ChartSeries ChartSeries { get; }

			/// <summary>
			/// Shows a 1-based position, e.g. OwnerCollectionIndex 0 displays "1". The text is
			/// computed on each get, but the UI only rereads it when NotifyOrderNumberChanged
			/// raises the change.
			/// </summary>
			public string OrderNumberText { get { return $"{ChartSeries.OwnerCollectionIndex + 1}"; } }

			public BindingSite BindingSite { get { return ChartSeries.BindingSite; } }

			public void NotifyOrderNumberChanged()
			{
				OnPropertyChanged(nameof(OrderNumberText));
			}
		}

		private ChartSeriesViewModel _selectedChartSeriesViewModel;

		public ChartSeriesListFormViewModel(UIServices uiServices, ChartElement element)
			: base(uiServices)
		{
			Element = element;
			// Rows are built in SeriesList order, which sets up the positional match between both
			// collections that the move handlers depend on.
			ChartSeriesViewModels = new ObservableCollection<ChartSeriesViewModel>(element.SeriesList.Select(sl =>
				{
					return new ChartSeriesViewModel(sl);
				}));
		}

		public ChartElement Element { get; }

		public ObservableCollection<ChartSeriesViewModel> ChartSeriesViewModels { get; private set; }

		public ChartSeriesViewModel SelectedChartSeriesViewModel
		{
			get
			{
				return _selectedChartSeriesViewModel;
			}
			set
			{
				SetProperty(ref _selectedChartSeriesViewModel, value);
			}
		}

		private void OnOk()
		{
			DialogResult = DialogResult.OK;
			WindowAction = WindowAction.Close;
		}

		private void OnAddItem()
		{
			var chartSeries = new ChartSeries();
			Element.SeriesList.Add(chartSeries);
			var viewModel = new ChartSeriesViewModel(chartSeries);
			ChartSeriesViewModels.Add(viewModel);
			// Selecting the new row at once lets the delete command act on it without another
			// click, provided the series is attached to the template.
			SelectedChartSeriesViewModel = viewModel;
		}

		private bool OnCanDeleteItem()
		{
			// With nothing selected, or a series not attached to the template, the delete command
			// stays disabled.
			return (SelectedChartSeriesViewModel != null && SelectedChartSeriesViewModel.ChartSeries.IsAttachedToTemplate);
		}

		private void OnDeleteItem()
		{
			if (SelectedChartSeriesViewModel == null)
			{
				throw new Exception($"{nameof(SelectedChartSeriesViewModel)} is null.");
			}

			Element.SeriesList.Remove(SelectedChartSeriesViewModel.ChartSeries);
			ChartSeriesViewModels.Remove(SelectedChartSeriesViewModel);
		}

		private bool OnCanMoveItemUp()
		{
			return (SelectedChartSeriesViewModel != null && SelectedChartSeriesViewModel.ChartSeries.IsAttachedToTemplate && SelectedChartSeriesViewModel.ChartSeries.OwnerCollectionIndex > 0);
		}

		private void OnMoveItemUp()
		{
			if (SelectedChartSeriesViewModel == null)
			{
				throw new Exception($"{nameof(SelectedChartSeriesViewModel)} is null.");
			}
			// The index read from the model is applied to the row list too, so both must be in the
			// same order. For example, index 2 moves to 1 and its label changes from "3" to "2".
			var oldIndex = SelectedChartSeriesViewModel.ChartSeries.OwnerCollectionIndex;
			var newIndex = oldIndex - 1;
			ChartSeriesViewModels.Move(oldIndex, newIndex);
			Element.SeriesList.Move(oldIndex, newIndex);
			// Every row is notified because a move changes the number shown by both swapped rows,
			// not just the selected one.
			foreach (var cvm in ChartSeriesViewModels)
			{
				cvm.NotifyOrderNumberChanged();
			}
		}

		private bool OnCanMoveItemDown()
		{
			// Moving down needs the selection not to be last, so with three series only indices 0
			// and 1 qualify.
			return (SelectedChartSeriesViewModel != null && SelectedChartSeriesViewModel.ChartSeries.IsAttachedToTemplate && SelectedChartSeriesViewModel.ChartSeries.OwnerCollectionIndex < SelectedChartSeriesViewModel.ChartSeries.OwnerCollection.Count() - 1);
		}

		private void OnMoveItemDown()
		{
			if (SelectedChartSeriesViewModel == null)
			{
				throw new Exception($"{nameof(SelectedChartSeriesViewModel)} is null.");
			}
			var oldIndex = SelectedChartSeriesViewModel.ChartSeries.OwnerCollectionIndex;
			var newIndex = oldIndex + 1;
			ChartSeriesViewModels.Move(oldIndex, newIndex);
			Element.SeriesList.Move(oldIndex, newIndex);
			foreach (var cvm in ChartSeriesViewModels)
			{
				cvm.NotifyOrderNumberChanged();
			}
		}

		#region AddItemCommand

		private ICommand _addItemCommand;

		public ICommand AddItemCommand
		{
			get
			{
				// The command is created on first access and cached, so every binding receives the
				// same instance.
				return _addItemCommand ??= new RelayCommand(OnAddItem);
			}
		}
		#endregion


		#region DeleteItemCommand

		private ICommand _deleteItemCommand;

		public ICommand DeleteItemCommand
		{
			get
			{
				return _deleteItemCommand ??= new RelayCommand(OnDeleteItem, OnCanDeleteItem);
			}
		}
		#endregion


		#region OkCommand

		private ICommand _okCommand;

		public ICommand OkCommand
		{
			get
			{
				return _okCommand ??= new RelayCommand(OnOk);
			}
		}
		#endregion
	}
}

/*
 * Builds the fixed list of label-source choices that the AX label picker offers. Each entry is one
 * of three kinds: free entry of a label code, a named label section, or a data section that is
 * resolved to its data source through the package manager. CreateList is the only way to get
 * instances, and the order it adds them in is the order the collection shows them. Every entry is
 * read-only once built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Cyledex.Word.AddIn.Model.Data;

namespace Cyledex.Word.AddIn.ViewModels
{
	/// <summary>
	/// View-model for AX data source.
	/// </summary>
	internal class AxLabelSourceViewModel : ViewModelBase
	{
		#region Methods

		/// <summary>
		/// Creates a new instance of the view-model.
		/// </summary>
		/// <param name="dataSourcePackageManager">The data source package manager.</param>
		/// <param name="type">The type.</param>
		/// <param name="labelSourceName">Name of the label source.</param>
		/// <param name="dataSectionType">Data section section.</param>
		/// <exception cref="System.Exception">Thrown when the type is not a valid value.</exception>
		private AxLabelSourceViewModel(AxDataSourcePackageManager dataSourcePackageManager, AxLabelSourceViewModelType type, string labelSourceName, AxDataSectionType? dataSectionType)
		{
			_type = type;
			_dataSectionType = dataSectionType;

			switch (type)
			{
				case AxLabelSourceViewModelType.DataSection:
					// Only the DataSection case reads dataSectionType, and .Value throws
					// InvalidOperationException when it is null, so this kind needs a section. The
					// label source shown is the resolved data source's Name.
					_dataSource = dataSourcePackageManager.GetDataSourceFromDataSectionType(_dataSectionType.Value);
					_labelSource = _dataSource.Name;
					break;
				case AxLabelSourceViewModelType.LabelSection:
					// LabelSection and UseLabelCode keep the caller's name as given and leave the
					// data source null.
					_labelSource = labelSourceName;
					break;
				case AxLabelSourceViewModelType.UseLabelCode:
					_labelSource = labelSourceName;
					break;
				default:
					// Reached for any value outside the three handled members, such as an integer
					// cast to the enum.
					throw new Exception(string.Format("Invalid value '{0}'.", type));
			}
		}

		public static ObservableCollection<AxLabelSourceViewModel> CreateList(AxDataSourcePackageManager dataSourcePackageManager)
		{
			var list = new ObservableCollection<AxLabelSourceViewModel>();

			// The free-entry choice always comes first, followed by one LabelSection entry per key
			// of the section-to-label mapping, in key enumeration order.
			list.Add(new AxLabelSourceViewModel(dataSourcePackageManager, AxLabelSourceViewModelType.UseLabelCode, "Enter label code", null));
			foreach (string label in dataSourcePackageManager.SectionToLabelListMappings.Keys)
				list.Add(new AxLabelSourceViewModel(dataSourcePackageManager, AxLabelSourceViewModelType.LabelSection, label, null));

			// Parameters is offered only when the package has a parameters data source, so the
			// list ends with either three data-section entries (Parameters, MainData, GeneralData)
			// or two.
			IEnumerable<AxDataSectionType> dataSectionTypes = dataSourcePackageManager.ParametersDataSource != null ?
				new[] { AxDataSectionType.Parameters, AxDataSectionType.MainData, AxDataSectionType.GeneralData } :
				new[] { AxDataSectionType.MainData, AxDataSectionType.GeneralData };

			foreach (var axLabelSourceViewModel in dataSectionTypes.Select(dst => new AxLabelSourceViewModel(dataSourcePackageManager, AxLabelSourceViewModelType.DataSection, null, dst)))
				list.Add(axLabelSourceViewModel);

			return list;
		}

		#endregion // Methods

		#region Properties

		public AxLabelSourceViewModelType Type { get { return _type; } }
		public AxDataSectionType? DataSectionType { get { return _dataSectionType; } }
		public DataSource DataSource { get { return _dataSource; } }
		public string LabelSource { get { return _labelSource; } }

		#endregion // Properties

		#region Fields

		private AxLabelSourceViewModelType _type;
		private string _labelSource;
		private AxDataSectionType? _dataSectionType;
		private DataSource _dataSource;

		#endregion // Fields
	}
}

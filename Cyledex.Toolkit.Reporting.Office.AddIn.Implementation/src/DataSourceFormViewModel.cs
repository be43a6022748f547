/*
 * Drives the dialog for defining a data source: the user picks a format, and a matching schema
 * sub-view-model is created for it. A change of SelectedUserFormat goes through OnPropertyChanged
 * to OnSelectedUserFormatChanged, which swaps SchemaViewModel and clears DataSource.Schema. The
 * XML sub-view-model imports an XSD, infers a schema from a sample XML file, or loads preview
 * data, writing results straight onto the shared DataSource and the template's preview data.
 * Failures inside its Try helpers are shown with NotificationBox and stop the action before
 * anything is assigned. OK only sets the dialog result and asks the window to close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

using Cyledex.Xml;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Microsoft.Win32;

using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using DataSource = Cyledex.Toolkit.Reporting.Model.DataSource;
using XmlDataSourceSchema = Cyledex.Toolkit.Reporting.Model.XmlDataSourceSchema;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
	/// <summary>
	/// View model for the "Data Source dialog"
	/// </summary>
	public class DataSourceFormViewModel
		: WindowFormViewModel
	{
		/// <summary>
		/// Set directly in the constructor so the initial value does not trigger the schema reset.
		/// </summary>
		private DataSourceUserFormat _selectedUserFormat;
		/// <summary>
		/// Null when no format is selected; replaced with a new instance, not mutated, when the
		/// format changes.
		/// </summary>
		private IDataSourceSchemaViewModel _schemaViewModel;

		public DataSourceFormViewModel(UIServices uiServices, DataSourceViewModel dataSourceViewModel)
			: base(uiServices)
		{
			DataSourceViewModel = dataSourceViewModel;
			// Assigning the field rather than the property skips OnSelectedUserFormatChanged, so
			// opening the dialog keeps the data source's existing schema. It must come before the
			// next line, which reads SelectedUserFormat to choose the schema view model.
			_selectedUserFormat = DataSourceUserFormat.Get(dataSourceViewModel.DataSource);
			_schemaViewModel = CreateDataSourceSchemaViewModel();
		}

		public DataSourceViewModel DataSourceViewModel { get; }

		public DataSource DataSource => DataSourceViewModel.DataSource;

		public IEnumerable<DataSourceUserFormat> AllUserFormats => DataSourceUserFormat.All;

		public DataSourceUserFormat SelectedUserFormat
		{
			get { return _selectedUserFormat; }
			// A new value raises the change that OnPropertyChanged turns into a fresh schema view
			// model and a cleared schema.
			set { SetProperty(ref _selectedUserFormat, value, true); }
		}

		public IDataSourceSchemaViewModel SchemaViewModel
		{
			get { return _schemaViewModel; }
			set { SetProperty(ref _schemaViewModel, value, true); }
		}

		#region OnMethods
		/// <summary>
		/// Only signals the result and the close request; schema and preview data edits were
		/// already written to DataSource and the template as the user made them.
		/// </summary>
		private void OnOk()
		{
			DialogResult = DialogResult.OK;
			WindowAction = WindowAction.Close;
		}
		#endregion
	 
		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			// Reacts after the base raise, so listeners already see the new format when the schema
			// is reset.
			if(e.PropertyName == nameof(SelectedUserFormat))
				OnSelectedUserFormatChanged();
		}

		private void OnSelectedUserFormatChanged()
		{
			// Schema view has changed; discard the existing schema
			SchemaViewModel = CreateDataSourceSchemaViewModel();
			// The schema is cleared after the new view model exists; a schema from the previous
			// format is gone even if the user switches back.
			DataSource.Schema = null;
		}

		/// <summary>
		/// Maps Xml and DotNetObject to their sub-view-models and null to null; any other format
		/// throws, so a new format must be handled here before it can be selected.
		/// </summary>
		private IDataSourceSchemaViewModel? CreateDataSourceSchemaViewModel()
		{
			if (SelectedUserFormat == DataSourceUserFormat.Xml)
				return new XmlSchemaViewModel(this);

			if (SelectedUserFormat == DataSourceUserFormat.DotNetObject)
				return new DnoSchemaViewModel(this);

			if (SelectedUserFormat == null)
				return null;

			throw new Exception("Unsupported user-specified data source format.");
		}

		#region Commands
		private ICommand _okCommand;
		public ICommand OkCommand
		{
			get { return _okCommand ?? (_okCommand = new RelayCommand(OnOk)); }
		}
		#endregion

		/// <summary>
		/// Schema sub-view-model for the DotNetObject format; reaches the data source and
		/// controller through its parent dialog view model.
		/// </summary>
		public class DnoSchemaViewModel
			: ObservableObject
			, IDataSourceSchemaViewModel
		{
			public DnoSchemaViewModel(DataSourceFormViewModel dataSourceFormViewModel)
			{
				DataSourceFormViewModel = dataSourceFormViewModel;
			}

			public DataSourceFormViewModel DataSourceFormViewModel { get; }

			public DataSourceViewModel DataSourceViewModel => DataSourceFormViewModel.DataSourceViewModel;

			public DataSource DataSource => DataSourceFormViewModel.DataSource;

			public OfficeTemplateController TemplateController => DataSourceFormViewModel.TemplateController;

			#region OnMethods
			private void OnImportSchemaFromDotNetType()
			{
				var dialog = new OpenFileDialog() { Filter = ".NET Assemblies|*.dll;*.exe" };
				var ret = dialog.ShowDialog();
			}
			#endregion

			#region Commands
			private ICommand _importSchemaFromDotNetTypeCommand;
			public ICommand ImportSchemaFromDotNetTypeCommand
			{
				get { return _importSchemaFromDotNetTypeCommand ?? (_importSchemaFromDotNetTypeCommand = new RelayCommand(OnImportSchemaFromDotNetType)); }
			}
			#endregion
		}

		/// <summary>
		/// Schema sub-view-model for the Xml format; each command shows a file dialog, then updates
		/// the parent's DataSource or the template's preview data.
		/// </summary>
		public class XmlSchemaViewModel
			: ObservableObject
			, IDataSourceSchemaViewModel
		{
			public XmlSchemaViewModel(DataSourceFormViewModel dataSourceFormViewModel)
			{
				DataSourceFormViewModel = dataSourceFormViewModel;
			}

			public DataSourceFormViewModel DataSourceFormViewModel { get; }

			public DataSourceViewModel DataSourceViewModel => DataSourceFormViewModel.DataSourceViewModel;

			public DataSource DataSource => DataSourceFormViewModel.DataSource;

			public OfficeTemplateController TemplateController => DataSourceFormViewModel.TemplateController;

			#region OnMethods
			/// <summary>
			/// Replaces the data source schema with one built from a chosen XSD; cancelling the
			/// dialog or a failed load leaves the existing schema in place.
			/// </summary>
			private void OnImportXmlSchema()
			{
				var dialog = new OpenFileDialog { Filter = "Xsd files|*.xsd|All files (*.*)|*.*" };
				if (dialog.ShowDialog() != true)
				{
					return;
				}

				if (!TryLoadXmlSchemaSet(dialog.FileName, out var xmlSchemaSet))
				{
					return;
				}

				var xmlDataSourceSchema = XmlDataSourceSchema.CreateFromXsd(xmlSchemaSet);
				DataSource.Schema = xmlDataSourceSchema;
			}

			/// <summary>
			/// Returns true only for a non-null set that loaded without reported errors and has at
			/// least one global element; every other outcome shows an error and returns false.
			/// </summary>
			private bool TryLoadXmlSchemaSet(string xsdFilePath, [NotNullWhen(true)] out XmlSchemaSet? xmlSchemaSet)
			{
				try
				{
					xmlSchemaSet = XmlSchemaLoader.Load(xsdFilePath, out var errors);
					// Errors are numbered and each is preceded by a blank line: errors e1 and e2
					// produce a blank line, "1) e1", a blank line, "2) e2".
					if (errors != null && errors.Count > 0)
					{
						var messageListAsString = "";
						for (var i = 0; i < errors.Count; i++)
						{
							messageListAsString += $"\r\n\r\n{i + 1}) {errors[i]}";
						}

						NotificationBox.ShowError("The schema is not valid or dependencies are missing. Check the errors below: " + messageListAsString);
						return false;
					}

					if (xmlSchemaSet == null)
					{
						NotificationBox.ShowError("Error occurred while importing XML Schema for the data source '" + DataSource.Name + "'. The schema is not valid.");
						return false;
					}

					// Refused even though the schema is valid, because it defines no root element.
					if (xmlSchemaSet.GlobalElements.Count == 0)
					{
						NotificationBox.ShowError("The imported schema is valid but it does not define any root (global) elements.");
						return false;
					}
				}
				catch (IOException exception)
				{
					NotificationBox.ShowError("The chosen file is locked, is not a valid Xsd schema or doesn't exist. Details: " + exception.Message);
					xmlSchemaSet = null;
					return false;
				}
				catch (UnauthorizedAccessException exception)
				{
					// UnauthorizedAccessException does not derive from IOException, so it needs
					// its own handler.
					NotificationBox.ShowError($"The file could not be loaded. Details: {exception.Message}");
					xmlSchemaSet = null;
					return false;
				}
				catch (Exception exception)
				{
					// Catches anything else, such as a malformed schema, showing only the
					// exception message.
					NotificationBox.ShowError($"XML schema could not be loaded because it is invalid. Details: {exception.Message}");
					xmlSchemaSet = null;
					return false;
				}

				return true;
			}

			/// <summary>
			/// Sets both the schema, inferred from a sample XML file, and the preview data, loaded
			/// from that same file; the file is read twice, once for inference and once by
			/// XElement.Load.
			/// </summary>
			private void OnInferXmlSchema()
			{
				var dialog = new OpenFileDialog { Filter = "Xml files|*.xml|All files (*.*)|*.*" };
				if (dialog.ShowDialog() != true)
				{
					return;
				}

				if(!TryCreateXmlSchemaSetByInferringXml(dialog.FileName, out var schemaSet))
					return;

				var xmlDataSourceSchema = XmlDataSourceSchema.CreateFromXsd(schemaSet);
				DataSource.Schema = xmlDataSourceSchema;

				var dataSourceData = XmlDataSourceData.From(XElement.Load(dialog.FileName));
				TemplateController.Template.PreviewData.SetDataSourcePreviewData(DataSource, dataSourceData);
			}

			/// <summary>
			/// Types are inferred in the Restricted form, as narrowly as the sample allows, while
			/// occurrence is inferred in the Relaxed form.
			/// </summary>
			private bool TryCreateXmlSchemaSetByInferringXml(string xmlFilePath, [NotNullWhen(true)] out XmlSchemaSet? xmlSchemaSet)
			{
				try
				{
					// Throws XmlException
					using (var stream = File.OpenRead(xmlFilePath))
					{
						var xmlReader = XmlReader.Create(stream);
						xmlSchemaSet = new XmlSchemaSet();
						var xsdInference = new XmlSchemaInference
						{
							TypeInference = XmlSchemaInference.InferenceOption.Restricted,
							Occurrence = XmlSchemaInference.InferenceOption.Relaxed
						};
						xmlSchemaSet = xsdInference.InferSchema(xmlReader);
					}
				}
				catch (XmlException exception)
				{
					NotificationBox.ShowError("The chosen file is not a valid XML file. Details: " + exception.Message);
					xmlSchemaSet = null;
					return false;
				}
				catch (IOException exception)
				{
					NotificationBox.ShowError("The chosen file is locked or doesn't exist. Details: " + exception.Message);
					xmlSchemaSet = null;
					return false;
				}
				catch (UnauthorizedAccessException exception)
				{
					NotificationBox.ShowError($"The file could not be loaded. Details: {exception.Message}");
					xmlSchemaSet = null;
					return false;
				}
				catch (Exception exception)
				{
					// Unlike the other handlers, this one shows the full exception text, including
					// type and stack trace, not just the message.
					NotificationBox.ShowError($"XML schema could not be loaded due to an error. Details: {exception}");
					xmlSchemaSet = null;
					return false;
				}

				return true;
			}

			/// <summary>
			/// Preview data is stored before validation, so an XML file that fails the schema check
			/// is still kept as preview data; the warning is then followed by opening the preview
			/// data editor.
			/// </summary>
			private void OnLoadXmlPreviewData()
			{
				var dialog = new OpenFileDialog { Filter = "Xml files|*.xml|All files (*.*)|*.*" };
				if (dialog.ShowDialog() != true)
				{
					return;
				}

				if(!TryLoadXmlDocument(dialog.FileName, out var xDocument))
					return;

				var dataSourceData = XmlDataSourceData.From(xDocument.Root);
				TemplateController.Template.PreviewData.SetDataSourcePreviewData(DataSource, dataSourceData);

				// Check if assigned XSD is valid
				var xmlSchema = DataSource.Schema as XmlDataSourceSchema;
				// Validation runs only when the current schema is an XmlDataSourceSchema; with no
				// schema or another kind, the file is accepted unchecked.
				if(xmlSchema != null && !XmlValidator.Validate(dialog.FileName, xmlSchema.XmlSchemaSet))
				{
					NotificationBox.ShowWarning("The selected XML is not valid according to the used XML schema. Please check errors and warnings and make sure you selected the correct XML file.");
					TemplateController.EditDataSourcePreviewData(DataSource);
				}
			}

			/// <summary>
			/// Reports errors the same way as the other Try helpers; on success the whole document
			/// has been parsed, so the caller can read its Root.
			/// </summary>
			private bool TryLoadXmlDocument(string xmlFilePath, [NotNullWhen(true)] out XDocument? xDocument)
			{
				try
				{
					xDocument = XDocument.Load(xmlFilePath);
				}
				catch (XmlException exception)
				{
					NotificationBox.ShowError("The chosen file is not a valid XML file. Details: " + exception.Message);
					xDocument = null;
					return false;
				}
				catch (IOException exception)
				{
					NotificationBox.ShowError("The chosen file is locked or doesn't exist. Details: " + exception.Message);
					xDocument = null;
					return false;
				}
				catch (UnauthorizedAccessException exception)
				{
					NotificationBox.ShowError($"The file could not be loaded. Details: {exception.Message}");
					xDocument = null;
					return false;
				}
				catch (Exception exception)
				{
					NotificationBox.ShowError($"XML document could not be loaded due to an error. Details: {exception}");
					xDocument = null;
					return false;
				}

				return true;
			}
			#endregion

			protected override void OnPropertyChanged(PropertyChangedEventArgs e)
			{
				base.OnPropertyChanged(e);
				if (e.PropertyName == nameof(DataSourceFormViewModel.SelectedUserFormat))
				{
					// Schema view has changed, invalidate schema
					DataSource.Schema = null;
				}
			}

			#region Commands
			private ICommand _importXmlSchemaCommand;
			/// <summary>
			/// Each command is created once on first access and cached; none of them has a
			/// can-execute predicate.
			/// </summary>
			public ICommand ImportXmlSchemaCommand
			{
				get { return _importXmlSchemaCommand ?? (_importXmlSchemaCommand = new RelayCommand(OnImportXmlSchema)); }
			}

			private ICommand _inferXmlSchemaCommand;
			public ICommand InferXmlSchemaCommand
			{
				get { return _inferXmlSchemaCommand ?? (_inferXmlSchemaCommand = new RelayCommand(OnInferXmlSchema)); }
			}

			private ICommand _loadXmlPreviewDataCommand;
			public ICommand LoadXmlPreviewDataCommand
			{
				get { return _loadXmlPreviewDataCommand ?? (_loadXmlPreviewDataCommand = new RelayCommand(OnLoadXmlPreviewData)); }
			}
			#endregion
    	}
	}
}

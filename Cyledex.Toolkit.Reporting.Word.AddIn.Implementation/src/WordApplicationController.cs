/*
 * Links the running Word application to the add-in by keeping one WordTemplateController per open
 * Word document that carries template model data. Word events keep this map up to date. New and
 * opened documents are checked for the model data custom XML part and loaded. A document change
 * disposes controllers whose documents have closed and reloads the active one, and save, close and
 * selection events are forwarded to the matching controller. A plain document can become a
 * template once a data source package is chosen, and a template can be turned back into an
 * ordinary document, which removes its controller and content controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Cyledex.Toolkit.Licensing.Toolkit;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2;
using Cyledex.Toolkit.Reporting.Word.Model;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Word;

namespace Cyledex.Toolkit.Reporting.Word.AddIn
{
	[LicenseProvider(typeof(CyledexToolkitLicenseProvider))]
	public sealed class WordApplicationController : OfficeApplicationController
	{
		/// <summary>
		/// Provides access to the current <see cref="WordApplicationController"/> instance.
		/// </summary>
		public static new WordApplicationController This => (WordApplicationController) OfficeApplicationController.This;

		/// <summary>
		/// Returns value that identifies the AddIn type.
		/// </summary>
		public override AddInType AddInType => AddInType.Word;
		
		/// <summary>
		/// Provides access to the MS Word document application object.
		/// </summary>
		public Application Application { get; }

		/// <summary>
		/// Gets a factory object that creates all of the Visual Studio 2010 Tools for Office (VSTO) runtime wrappers.
		/// </summary>
		private ApplicationFactory ApplicationFactory { get; }

		/// <summary>
		/// The version string is parsed with the invariant culture, so "16.0" reads as 16.0
		/// whatever the user's decimal separator; a non-numeric string makes the constructor throw.
		/// </summary>
		public WordApplicationController(Application application, ApplicationFactory applicationFactory, CustomTaskPaneCollection customTaskPanes, System.Action refreshRibbonCallback) : base(customTaskPanes, refreshRibbonCallback)
		{
			Application = application;
			ApplicationFactory = applicationFactory;
			WordApplicationVersion = decimal.Parse(Application.Version, CultureInfo.InvariantCulture);

			Application.NewDocument += Application_DocumentNew;
			Application.DocumentOpen += Application_DocumentOpen;
			Application.DocumentChange += Application_DocumentChange;
			Application.DocumentBeforeSave += Application_DocumentBeforeSave;
			Application.DocumentBeforeClose += Application_DocumentBeforeClose;
			Application.WindowSelectionChange += Application_WindowSelectionChange;
		}

		/// <summary>
		/// Keyed by the Word COM document object. Entries are removed only by
		/// CleanUpWordToAddInDocumentMappings and RemoveWordTemplateController, and each removed
		/// controller is disposed.
		/// </summary>
		private Dictionary<Microsoft.Office.Interop.Word.Document, WordTemplateController> _wordDocumentToTemplateControllerMappings = new Dictionary<Microsoft.Office.Interop.Word.Document, WordTemplateController>();

		/// <summary>
		/// Provides access to the version of the running MS Word application.
		/// </summary>
		public decimal WordApplicationVersion { get; }

		/// <summary>
		/// Indicates whether the version of the running MS Word application is not lower than 15.0.
		/// </summary>
		public bool IsWordVersionAtLeast15 => WordApplicationVersion >= 15m;

		/// <summary>
		/// A live view of the dictionary's values, so changing the map while a caller enumerates
		/// this makes the enumeration throw.
		/// </summary>
		internal IEnumerable<WordTemplateController> TemplateDocuments => _wordDocumentToTemplateControllerMappings.Values;

		public new WordTemplateController ActiveTemplateController => (WordTemplateController)GetActiveTemplateController();

		/// <summary>
		/// Returns null when no documents are open or when reading Word's ActiveDocument throws, so
		/// callers must handle null.
		/// </summary>
		public Microsoft.Office.Interop.Word.Document ActiveDocument
		{
			get
			{
				if (Application.Documents.Count == 0)
				{
					return null;
				}

				try
				{
					return Application.ActiveDocument;
				}
				catch
				{
					//opening a document without a window crashes Word
					return null;
				}
			}
		}

		public override IntPtr ActiveDocumentWindowHwnd => new IntPtr(Application.ActiveWindow.Hwnd);

		/// <summary>
		/// Centimeters, millimeters, picas and points all map to Points; any other Word unit, such
		/// as inches, maps to Inches.
		/// </summary>
		public override MeasurementUnit MeasurementUnit
		{
			get
			{
				switch (Application.Options.MeasurementUnit)
				{
					case WdMeasurementUnits.wdCentimeters:
					case WdMeasurementUnits.wdMillimeters:
					case WdMeasurementUnits.wdPicas:
					case WdMeasurementUnits.wdPoints:
						return MeasurementUnit.Points;

					default:
						return MeasurementUnit.Inches;
				}
			}
		}

		protected override void CreateUIArtifactProvider()
		{
			new WordUIArtifactProvider();
		}

		/// <summary>
		/// Returns null in three cases: no documents are open, the active document has no
		/// controller, or reading the active document throws.
		/// </summary>
		protected override OfficeTemplateController GetActiveTemplateController()
		{
			try
			{
				if (Application.Documents.Count == 0)
				{
					return null;
				}

				if (_wordDocumentToTemplateControllerMappings.TryGetValue(Application.ActiveDocument, out WordTemplateController templateDocument))
				{
					return templateDocument;
				}

				return null;
			}
			catch
			{
				//opening a document without a window crashes Word
				return null;
			}
		}
		
		/// <summary>
		/// Returns null if the user cancels the package file dialog or the package fails to load,
		/// in which case the load error is shown. Otherwise it builds a template from the
		/// document's current WordOpenXML and the package, then maps, runs and shows it.
		/// Dictionary.Add throws if this document already has a controller.
		/// </summary>
		public WordTemplateController CreateTemplateFromDocument(Microsoft.Office.Interop.Word.Document documentWORD)
		{
			if (!OfficeTemplateController.BrowseForDdspFile(out string ddspFilePath))
			{
				return null;
			}

			DataSourcePackage dataSourcePackage;
			try
			{
				dataSourcePackage = DataSourcePackage.Load(ddspFilePath);
			}
			catch (Exception e)
			{
				NotificationBox.ShowError(e.Message);
				return null;
			}

			var template = WordTemplate.New(documentWORD.WordOpenXML, dataSourcePackage);

			WordTemplateController wordTemplateController = new WordTemplateController(ApplicationFactory.GetVstoObject(documentWORD), template);

			_wordDocumentToTemplateControllerMappings.Add(documentWORD, wordTemplateController);

			wordTemplateController.Run();

			wordTemplateController.ElementsTaskPaneManager.IsOpen = true;
			wordTemplateController.DataSourcesTaskPaneManager.IsOpen = true;

			return wordTemplateController;
		}

		/// <summary>
		/// If the document is already mapped, this returns true with the existing controller.
		/// Otherwise it reads the model data and shows an error when none is found. When data is
		/// found, it builds, maps and runs a new controller, passes it out, logs the load time and
		/// refreshes the ribbon.
		/// </summary>
		private bool TryAddExistingTemplateDocument(Microsoft.Office.Interop.Word.Document documentWORD, out WordTemplateController templateDocument)
		{
			if (_wordDocumentToTemplateControllerMappings.TryGetValue(documentWORD, out templateDocument))
			{
				return true;
			}

			AddInConsole.WriteLine("Loading template ...");

			Microsoft.Office.Tools.Word.Document document = ApplicationFactory.GetVstoObject(documentWORD);

			var timer = Stopwatch.StartNew();

			XDocument xTemplateModelDataCopy;
			if (!TryGetTemplateModelData(documentWORD, out xTemplateModelDataCopy))
			{
				NotificationBox.ShowError("This Word document is not a valid Cyledex template.");
				templateDocument = null;
				return false;
			}

			WordTemplate template = WordTemplate.CreateWithModelData(xTemplateModelDataCopy, out ReadOnlyCollection<Diagnostic> diagnostics);

			templateDocument = new WordTemplateController(document, template);

			_wordDocumentToTemplateControllerMappings.Add(documentWORD, templateDocument);

			templateDocument.Run();

			AddInConsole.WriteLine($"Template has been loaded in {timer.ElapsedMilliseconds} ms.");

			RefreshRibbon();
			return false;
		}

		/// <summary>
		/// Acts on the active template controller rather than on the document argument. When the
		/// template has tagging elements the user must confirm, and declining only refreshes the
		/// ribbon.
		/// </summary>
		public void ConvertToOrdinaryDocument(Microsoft.Office.Interop.Word.Document document)
		{
			if (ActiveTemplateController == null)
			{
				NotificationBox.ShowError("ConvertToOrdinaryDocument: ActiveTemplateController is null.");
				return;
			}
			
			int numberOfElements = ActiveTemplateController.Template.Body.Elements.GetDescendantElementsInStructuralOrder().Count();
			if (numberOfElements > 0)
			{
				if(NotificationBox.ShowQuestion($"You are about to convert this template into the ordinary document. This template contains {numberOfElements}" +
					" tagging elements which will all be deleted. Do you want to proceed?") != NotificationResult.Yes)
				{
					RefreshRibbon();
					return;
				}
			}
			
			// The controls are collected first, because the controller that supplies them is
			// disposed on the next line.
			Microsoft.Office.Interop.Word.ContentControl[] contentControlsWORD = ActiveTemplateController.TaggingElementManager.GetContentControls().ToArray();

			// Deletes the template model data part and disposes the controller before the controls
			// are removed.
			RemoveWordTemplateController(Application.ActiveDocument);

			RefreshRibbon();


			try
			{
				// Delete(false) removes each content control but keeps its contents; the first COM
				// error ends the loop and is ignored, so the remaining controls stay in place.
				foreach (Microsoft.Office.Interop.Word.ContentControl contentControl in contentControlsWORD)
				{
					contentControl.Delete(false);
				}
			}
			catch { }

		}

		/// <summary>
		/// The indexer throws KeyNotFoundException when the document has no controller.
		/// </summary>
		private void RemoveWordTemplateController(Microsoft.Office.Interop.Word.Document document)
		{
			WordTemplateController wordTemplateController = _wordDocumentToTemplateControllerMappings[document];

			wordTemplateController.DeleteTemplateModelDataCustomXmlPart();

			wordTemplateController.Dispose();

			_wordDocumentToTemplateControllerMappings.Remove(Application.ActiveDocument);
		}

		/// <summary>
		/// Loads a template only when the new document has the model data custom XML part; any
		/// exception is shown to the user rather than passed back to Word.
		/// </summary>
		private void Application_DocumentNew(Microsoft.Office.Interop.Word.Document documentWORD)
		{
			try
			{
				Microsoft.Office.Core.CustomXMLPart xmlPartSolutionData;
				if (TryGetTemplateDocumentModelDataCustomXmlPart(documentWORD.CustomXMLParts, out xmlPartSolutionData))
				{
					TryAddExistingTemplateDocument(documentWORD, out _);
				}
			}
			catch (Exception ex)
			{
				NotificationBox.ShowSystemError(ex, "An unknown error has occurred during template loading.");
			}
		}

		private void Application_DocumentOpen(Microsoft.Office.Interop.Word.Document documentWORD)
		{
			try
			{
				// This read is only a probe: if it throws, the opened document is activated before
				// loading continues.
				Microsoft.Office.Interop.Word.Document ActiveDocument = Application.ActiveDocument;
			}
			catch
			{
				documentWORD.Activate(); //Error with windowless document
			}

			try
			{
				Microsoft.Office.Core.CustomXMLPart xmlPartSolutionData;
				if (TryGetTemplateDocumentModelDataCustomXmlPart(documentWORD.CustomXMLParts, out xmlPartSolutionData))
				{
					TryAddExistingTemplateDocument(documentWORD, out _);
				}
			}
			catch (Exception ex)
			{
				NotificationBox.ShowSystemError(ex, "An unknown error has occurred during template loading.");
			}
		}

		/// <summary>
		/// First disposes controllers of closed documents, then runs the open-document path for the
		/// active document; that path reuses an existing controller when the document is already
		/// mapped. The ribbon refresh is queued on the current dispatcher rather than run inline.
		/// </summary>
		private void Application_DocumentChange()
		{
			CleanUpWordToAddInDocumentMappings();

			if (Application.Documents.Count > 0)
			{
				Microsoft.Office.Interop.Word.Document document = null;
				try
				{
					document = Application.ActiveDocument; //Possible Error with windowless document
				}
				catch
				{ }

				if (document != null)
				{
					Application_DocumentOpen(document);
				}
			}
			System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(RefreshRibbon));
		}
		
		/// <summary>
		/// Before the document closes, the controller's current WPF control updates its binding
		/// source.
		/// </summary>
		private void Application_DocumentBeforeClose(Microsoft.Office.Interop.Word.Document doc, ref bool cancel)
		{
			if (_wordDocumentToTemplateControllerMappings.TryGetValue(doc, out WordTemplateController templateDocument))
			{
				templateDocument.UpdateBindingSourceOfCurrentWpfControl();
			}
		}
		
		private void CleanUpWordToAddInDocumentMappings()
		{
			// Iterates a ToArray snapshot so entries can be removed inside the loop; each document
			// missing from Application.Documents has its controller disposed and its entry
			// removed.
			foreach (var keyValuePair in _wordDocumentToTemplateControllerMappings.ToArray())
			{
				if (!Application.Documents.Cast<Microsoft.Office.Interop.Word.Document>().Contains(keyValuePair.Key))
				{
					Microsoft.Office.Interop.Word.Document document = keyValuePair.Key;
					keyValuePair.Value.Dispose();
					_wordDocumentToTemplateControllerMappings.Remove(document);
				}
			}
		}

		private void Application_DocumentBeforeSave(Microsoft.Office.Interop.Word.Document doc, ref bool saveAsUI, ref bool cancel)
		{
			if (_wordDocumentToTemplateControllerMappings.TryGetValue(doc, out WordTemplateController templateDocument))
			{
				// The controller receives cancel by reference and can stop the save.
				templateDocument.OnWordDocumentBeforeSave(ref cancel);
			}
		}

		private void Application_WindowSelectionChange(Selection selection)
		{
			// Selection changes in documents without a controller are ignored; otherwise the work
			// is queued on the dispatcher rather than done inside Word's event.
			if (ActiveTemplateController == null)
				return;

			System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(OnAfterWindowSelectionChanged));
		}

		private void OnAfterWindowSelectionChanged()
		{
			// Checked again because the active document may have changed before the queued call
			// runs; any failure, including a throwing ActiveDocument, is swallowed.
			if (ActiveTemplateController == null)
				return;

			try
			{
				if (_wordDocumentToTemplateControllerMappings.ContainsKey(Application.ActiveDocument))
				{
					_wordDocumentToTemplateControllerMappings[Application.ActiveDocument].OnWordDocumentSelectionChange(ActiveTemplateController.CurrentRange);
				}
			}
			catch { }
		}

		public static bool TryGetTemplateModelData(Microsoft.Office.Interop.Word.Document document, [NotNullWhen(returnValue: true)] out XDocument templateModelDataXDocument)
		{
			// The current model data namespace is tried first, then a second fixed namespace; the
			// first part found is parsed into an XDocument and true is returned. XDocument.Parse
			// throws on malformed XML.
			Microsoft.Office.Core.CustomXMLPart xmlPart = document.CustomXMLParts.SelectByNamespace(XN.md.NS.NamespaceName).Cast<Microsoft.Office.Core.CustomXMLPart>().FirstOrDefault() ??
							   document.CustomXMLParts.SelectByNamespace("http://Cyledex.org/ProjectData.xml").Cast<Microsoft.Office.Core.CustomXMLPart>().FirstOrDefault();

			if (xmlPart != null)
			{
				templateModelDataXDocument = XDocument.Parse(xmlPart.XML);
				return true;
			}

			templateModelDataXDocument = null;
			return false;
		}
	}
}

/*
 * Builds preview documents from a Word template using the template's stored preview data for its
 * data sources. GenerateDocument first checks that every declared data source has preview data. It
 * then builds a DocumentGenerator on the first call and reuses it on later calls. A
 * TemplateChanged event from the template clears the cached generator, so the next call rebuilds
 * it from the current data sources. Generation runs under the template's preview culture when one
 * is set, and label lookups during generation are answered from the preview data's translations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Word.Execution;
using DataSource = Cyledex.Toolkit.Reporting.Model.DataSource;

namespace Cyledex.Toolkit.Reporting.Word.AddIn
{
	internal class ReportEngineService : IReportEngineService
	{
		public ReportEngineService(WordTemplateController templateDocument)
		{
			TemplateDocument = templateDocument;

			// This subscription clears the cached generator whenever the template changes, so a
			// generator built from an earlier set of data sources is not reused.
			TemplateDocument.Template.TemplateChanged += OnWordTemplateChanged;
		}

		private WordTemplateController TemplateDocument { get; }

		/// <summary>
		/// Null until the first GenerateDocument call, and null again after each template change.
		/// </summary>
		private DocumentGenerator CurrentDocumentGenerator { get; set; }

		/// <summary>
		/// Synchronized locks on the instance, so concurrent calls run one at a time over the
		/// shared cached generator.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public ReportGenerationResult GenerateDocument(string flatOpcStringTemplate, Stream outputDocumentStream, SaveOptions saveOptions)
		{
			// The check runs before the generator is built, because CreateDocumentGenerator
			// silently skips sources without preview data; here the missing source is named in the
			// exception instead.
			if (!ValidateAllPreviewDataAvailable(out var dataSourceWithoutPreviewData))
			{
				throw new Exception("Data source '" + dataSourceWithoutPreviewData.Name + "' has no preview data. Preview can only be run if all data sources defined on the template have test data set.");
			}

			DocumentGenerator documentGenerator = CurrentDocumentGenerator ?? (CurrentDocumentGenerator = CreateDocumentGenerator());

			// Both stay null when no preview culture is set, which tells the finally block not to
			// restore anything.
			CultureInfo prevCulture = null, prevUICulture = null;

			if (TemplateDocument.PreviewCulture!=null)
			{
				prevCulture = CultureInfo.CurrentCulture;
				
				Thread.CurrentThread.CurrentCulture = TemplateDocument.PreviewCulture;

				prevUICulture = CultureInfo.CurrentUICulture;

				Thread.CurrentThread.CurrentUICulture = TemplateDocument.PreviewCulture;
			}

			try
			{
				WordSaveOptions wordSaveOptions = saveOptions as WordSaveOptions;
				if (wordSaveOptions != null)
				{
					// Only Word save options get this setting, which makes linked files embedded
					// in the output; other option types pass through unchanged.
					wordSaveOptions.LinkedFilesHandling.AutoEmbedMode = LinkedFileEmbedMode.Embed;
				}

				return new ReportGenerationResult(documentGenerator.GeneratePreviewDocumentFromFlatOpcString(flatOpcStringTemplate, outputDocumentStream, saveOptions)
					.Diagnostics);
			}
			finally
			{
				// Restores the thread cultures even when generation throws, so the preview culture
				// never leaks to the caller's thread.
				if (prevCulture != null)
				{
					Thread.CurrentThread.CurrentCulture = prevCulture;
				}

				if (prevUICulture != null)
				{
					Thread.CurrentThread.CurrentUICulture = prevUICulture;
				}
			}
		}

		/// <summary>
		/// Data sources without preview data are left out of the list. XML preview data contributes
		/// its XElement, HDM data its Value, and any other data type throws.
		/// </summary>
		private DocumentGenerator CreateDocumentGenerator()
		{
			List<(string, object)> dataSourceValues = new List<(string, object)>();

			foreach (DataSource dataSourceDefinition in TemplateDocument.Template.DataSources)
			{
				if (TemplateDocument.Template.PreviewData.TryGetDataSourcePreviewData(dataSourceDefinition, out IDataSourceData dataSourcePreviewData))
				{
					object data;
					switch (dataSourcePreviewData)
					{
						case XmlDataSourceData xmlDataSourcePreviewData:
							data = GetPreviewDataValue_Xml(xmlDataSourcePreviewData);
							break;
						case HdmDataSourceData hdmDataSourcePreviewData:
							data = GetPreviewDataValue_Hdm(hdmDataSourcePreviewData);
							break;
						default:
							throw new Exception(string.Format("Invalid or unsupported object of type {0}.", dataSourcePreviewData.GetType()));
					}
					dataSourceValues.Add((dataSourceDefinition.Name, data));
				}
			}

			DocumentGenerator generator = DocumentGenerator.CreateForPreviewGeneration(TemplateDocument.Template, dataSourceValues);

			// attach document generator event handlers
			generator.LabelResolve += OnDocumentGeneratorLabelResolve;

			// Diagnostics reach the caller through ReportGenerationResult rather than being
			// written into the preview output.
			generator.WriteDiagnosticsToDocument = false;

			return generator;
		}

		private object GetPreviewDataValue_Xml(XmlDataSourceData xmlDataSourcePreviewData)
		{
			return xmlDataSourcePreviewData.XElement;
		}

		private object GetPreviewDataValue_Hdm(HdmDataSourceData hdmDataSourcePreviewData)
		{
			return hdmDataSourcePreviewData.Value;
		}

		/// <summary>
		/// Returns false with the first data source, in template order, that lacks preview data; a
		/// template with no data sources returns true with a null out value.
		/// </summary>
		public bool ValidateAllPreviewDataAvailable(out DataSource dataSourceWithoutPreviewData)
		{
			foreach (DataSource dataSourceDefinition in TemplateDocument.Template.DataSources)
			{
				if (!TemplateDocument.Template.PreviewData.TryGetDataSourcePreviewData(dataSourceDefinition, out _))
				{
					dataSourceWithoutPreviewData = dataSourceDefinition;
					return false;
				}
			}

			dataSourceWithoutPreviewData = null;
			return true;
		}

		private void OnDocumentGeneratorLabelResolve(object sender, LabelResolveEventArgs lrea)
		{
			// A missing translation sets the label explicitly to null rather than leaving whatever
			// value the event args already held.
			if (TemplateDocument.Template.PreviewData.TryGetLabelTranslation(lrea.LabelCode, lrea.CultureInfo, out string translation))
			{
				lrea.LabelTranslation = translation;
			}
			else
			{
				lrea.LabelTranslation = null;
			}
		}

		private void OnWordTemplateChanged(object sender, EventArgs e)
		{
			CurrentDocumentGenerator = null;
		}
	}
}

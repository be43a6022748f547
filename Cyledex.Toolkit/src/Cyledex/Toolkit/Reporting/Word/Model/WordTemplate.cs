/*
 * Builds a Word template object in one of three ways: from a raw stream plus a data source
 * package, from a Word package whose embedded model data is read back and deserialized, or from
 * model data XML alone over an empty stream. Loading opens the package read-only and asks
 * WordModelDataManager for the model data. It then deserializes that data and, for the V1 format,
 * builds a story from the document and the element structure under it. Deserialization diagnostics
 * are handed back as read-only collections. Other members inspect a template: its single body
 * story, the model data header read without moving the stream, and whether bound group sorting or
 * section breaks inside content controls block an automatic legacy upgrade.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

using global::DocumentFormat.OpenXml.Packaging;
using global::DocumentFormat.OpenXml.Wordprocessing;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Toolkit.Reporting.Word.Model.TemplateModelData;
using Diagnostic = Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Diagnostic;

namespace Cyledex.Toolkit.Reporting.Word.Model
{
	/// <summary>
	/// Represents a Word template.
	/// </summary>
	[ComVisible(true)]
    public sealed class WordTemplate : OfficeTemplate
    {
		private WordTemplate(Stream templateStream, DataSourcePackage dataSourcePackage)
            : base(templateStream, dataSourcePackage)
        {
        }

        private WordTemplate(ModelDataDeserializationResult modelDataDeserializationResult, WordprocessingDocument wordprocessingDocument, Stream templateStream)
            : base(modelDataDeserializationResult.Template, templateStream)
        {
            // Only the V1 format builds a story here; for any other format this constructor builds
            // no story, and Body then throws if the base holds none.
            switch (modelDataDeserializationResult.Format)
            {
                case ModelDataFormat.V1:
                    {
                        StoryInfo storyInfo = StoryInfoBuilder.Build(wordprocessingDocument, this);
                        // The story read from the document is passed on as a one-item list.
                        BuildElementStructure(new SingleItemList<StoryInfo>(storyInfo));
                        break;
                    }
            }
        }

        /// <summary>
        /// Used when model data arrives as XML with no Word package, so the base gets a new empty
        /// memory stream as its template stream.
        /// </summary>
        private WordTemplate(ModelDataDeserializationResult modelDataDeserializationResult)
            : base(modelDataDeserializationResult.Template, new MemoryStream())
        {
        }

        /// <summary>
        /// Creates a new Word template.
        /// </summary>
        /// <param name="templateStream">Template stream.</param>
        /// <param name="dataSourcePackage">An object of type <see cref="T:Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage"/> that represents data source package associated with the template.</param>
        /// <returns>A <see cref="WordTemplate"/> object.</returns>
		public static WordTemplate New(Stream templateStream, DataSourcePackage dataSourcePackage)
        {
            return new WordTemplate(templateStream, dataSourcePackage);
        }

		/// <summary>
		/// Converts flat OPC XML into a package written into a memory stream. The template is
		/// constructed while both the document and the stream are still open, and both are disposed
		/// after the constructor returns.
		/// </summary>
		internal static WordTemplate New(string flatOpcString, DataSourcePackage dataSourcePackage)
        {
            using (var templateStream = new MemoryStream())
            {
                using (WordprocessingDocument.FromFlatOpcString(flatOpcString, templateStream, false))
                {
                    return new WordTemplate(templateStream, dataSourcePackage);
                }
            }
        }

        /// <summary>
        /// Loads a Word template from stream containing deserialized template model data.
        /// </summary>
        /// <param name="templateStream">Template stream.</param>
        /// <returns>A <see cref="WordTemplate"/> object.</returns>
        public static WordTemplate Load(Stream templateStream)
        {
            WordTemplate template;
            ReadOnlyCollection<Diagnostic> diagnostics;
		    // Failure here means only that no model data was found; a successful load can still
		    // carry error diagnostics, which Load discards.
		    if (!TryLoad(templateStream, out template, out diagnostics))
		        throw new Exception(@"WordTemplate loading have failed. See TryLoad API for details.");
		    return template;
		}

		/// <summary>
		/// Returns a bool value indicating whether the template contains a valid model data.
		/// </summary>
		/// <param name="templateStream">Template stream.</param>
		/// <param name="template">On success, a <see cref="WordTemplate"/> object. See <paramref name="diagnostics"/> out parameter for errors.</param>
		/// <param name="diagnostics">List of diagnostics.</param>
		/// <returns>true on success False on failure</returns>
	    public static bool TryLoad(Stream templateStream, out WordTemplate template, out ReadOnlyCollection<Diagnostic> diagnostics)
	    {
	        // The document is opened read-only and disposed at the end of this block, so V1 story
	        // building in the constructor runs while it is still open.
	        using (var wordprocessingDocument = WordprocessingDocument.Open(templateStream, false))
	        {
	            // Returns true whenever model data exists, even if deserialization reports errors;
	            // on false the template is null and a single error diagnostic is returned.
	            if (WordModelDataManager.TryGetModelData(wordprocessingDocument, out ModelData modelData))
	            {
	                ModelDataDeserializationResult modelDataDeserializationResult = modelData.Load();
	                template = new WordTemplate(modelDataDeserializationResult,
	                    wordprocessingDocument, templateStream);
	                diagnostics = modelDataDeserializationResult.Diagnostics.AsReadOnly();
	                return true;
	            }

	            template = null;
	            diagnostics = new List<Diagnostic> { Diagnostic.CreateError(ResourceStrings2.GetString(1197413945)) }.AsReadOnly();
	            return false;
	        }
	    }

		/// <summary>
		/// Unlike TryLoad, missing or unreadable model data throws here instead of producing a
		/// diagnostic.
		/// </summary>
		internal static WordTemplate CreateWithModelData(XDocument modelDataXDocument, out ReadOnlyCollection<Diagnostic> diagnostics)
		{
			ModelData modelData;
			if (!WordModelDataManager.TryGetModelData(modelDataXDocument, out modelData))
			{
				throw new Exception("Failed to deserialize the provided model data XML.");
			}
			ModelDataDeserializationResult modelDataDeserializationResult = modelData.Load();
			var template = new WordTemplate(modelDataDeserializationResult);
			diagnostics = modelDataDeserializationResult.Diagnostics.AsReadOnly();
			return template;
		}

		/// <summary>
		/// Returns the <see cref="Body"/> story of <see cref="WordTemplate"/>.
		/// </summary>
		public Story Body
		{
			get
			{
				// Body needs exactly one story: zero stories or two or more both throw.
				if (Stories.Count == 0)
					throw new Exception("The template contains no stories.");
				if (Stories.Count > 1)
					throw new Exception("The template contains more than one story.");

				return Stories[0];
			}
		}

		internal static ModelDataDeserializationResult LoadModelDataHeader(Stream templateStream)
		{
			// The position is saved so the caller can read the stream again after the header read;
			// if model data is missing, the throw skips the restore at the end.
			long pos = templateStream.Position;
			ModelDataDeserializationResult modelDataDeserializationResult;
			using (var wordprocessingDocument = WordprocessingDocument.Open(templateStream, false))
			{
				if (!WordModelDataManager.TryGetModelData(wordprocessingDocument, out ModelData modelData))
					throw new Exception("Failed to get template model data.");

				// Only the header is deserialized, not the full model.
				modelDataDeserializationResult = modelData.LoadHeaderOnly();
			}
			templateStream.Position = pos;
			return modelDataDeserializationResult;
		}
	    
        internal bool CanAutoUpgradeLegacyTemplate(out int numberOfLegacyGroupSortDescriptors, out bool hasLegacySectionBreaks)
	    {
			// This check is only valid in legacy compatibility mode; calling it otherwise throws.
			if (!LegacyCompatibilityMode)
				throw new Exception("Invalid operation");

	        numberOfLegacyGroupSortDescriptors = GetNumberOfLegacyGroupSortDescriptors();
	        hasLegacySectionBreaks = HasLegacySectionBreaks();

	        // An upgrade is possible only with no bound sort descriptors and no such section
	        // breaks. For example, two groups with bound sorting give a count of 2 and a result of
	        // false.
	        return numberOfLegacyGroupSortDescriptors == 0 && !hasLegacySectionBreaks;
	    }

	    private int GetNumberOfLegacyGroupSortDescriptors()
	    {
	        // Counts group elements, not descriptors: a group with three bound sort descriptors
	        // adds one.
	        return GetElements().OfType<GroupElement>()
	            .Where(e => e.SortDescriptors.Any(s => s.Binding != null))
	            .ToList().Count;
	    }

	    /// <summary>
	    /// Gets whether the template contains Word section breaks.
	    /// </summary>
	    private bool HasLegacySectionBreaks()
		{
			// Opens a separate read-only package over the bytes returned by GetTemplateBytes.
			using (var stream = new MemoryStream(GetTemplateBytes()))
			using (var wordprocessingDocument = WordprocessingDocument.Open(stream, false))
			{
				var mainDocumentPart = wordprocessingDocument.MainDocumentPart;
				if (mainDocumentPart == null)
					throw new Exception("Missing main document part.");

				if (mainDocumentPart.Document.Body == null)
					throw new Exception($"Document body is missing in '{mainDocumentPart.Uri}'.");

				// For each section properties element in the body, walks up through the enclosing
				// content controls and returns true at the first one whose alias equals one of
				// three resource strings; controls with no properties or no alias are skipped.
				foreach (var sectionProperties in mainDocumentPart.Document.Body.Descendants<SectionProperties>())
				{
					foreach (var ancestor in sectionProperties.Ancestors<SdtElement>())
					{
						var alias = ancestor.GetFirstChild<SdtProperties>()?.GetFirstChild<SdtAlias>();
						if (alias == null)
							continue;

						if (alias.Val == ResourceStrings2.GetString(1197271264) ||
						    alias.Val == ResourceStrings2.GetString(1197410721) ||
						    alias.Val == ResourceStrings2.GetString(1197271194))
						{
							return true;
						}
					}
				}
			}
			// Also reached when the body holds no section properties at all.
			return false;
		}
    }
}

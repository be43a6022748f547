/*
 * Keeps one Word document's content controls and the template's tagging element tree in step, and
 * turns ribbon, task pane and save actions into content control edits. New elements are added by
 * wrapping the current selection in a rich text or repeating section content control, giving it a
 * marker tag and letting TaggingElementManager.RebuildElementTree attach an element to it.
 * Document events for added or deleted content controls schedule deferred tree invalidation, and a
 * pasted control picks up the properties of the element it was copied from. On save, the tree is
 * rebuilt, the document is unprotected if needed, and the template model data is written to a
 * custom XML part before protection is restored. Two fields carry state between methods: the
 * deferred-rebuild suppression flag used while a control is created, and the tag display mode that
 * the constructor loads, the setter applies and saving stores.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using Application = Microsoft.Office.Interop.Word.Application;
using Document = Microsoft.Office.Tools.Word.Document;
using ContentControl = Microsoft.Office.Interop.Word.ContentControl;
using SaveOptions = Cyledex.Toolkit.Documents.SaveOptions;
using Group = Cyledex.Toolkit.Reporting.Model.GroupElement;
using Point = System.Windows.Point;
using Element = Cyledex.Toolkit.Reporting.Model.Element;
using Range = Microsoft.Office.Interop.Word.Range;
using Story = Cyledex.Toolkit.Reporting.Model.Story;
using Section = Microsoft.Office.Interop.Word.Section;
using HeaderFooter = Microsoft.Office.Interop.Word.HeaderFooter;
using CompositeElement = Cyledex.Toolkit.Reporting.Model.CompositeElement;
using DataSource = Cyledex.Toolkit.Reporting.Model.DataSource;
using AttachedProperties = Cyledex.Toolkit.Reporting.Word.Model.AttachedProperties;
using System.IO;
using Microsoft.Office.Core;
using System.Xml.XPath;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Office.Execution;
using Cyledex.Toolkit.Reporting.Word.AddIn.TaggingElementManagement;
using Cyledex.Toolkit.Reporting.Word.Model;
using CommunityToolkit.Mvvm.Messaging;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2;
using Cyledex.Toolkit.Reporting.Word.Model.TemplateModelData;
using System.Diagnostics;

namespace Cyledex.Toolkit.Reporting.Word.AddIn {
    /// <summary>
    /// Represents the application specific controller for Word templates add-in.
    /// </summary>
    /// <remarks>An instance of the <see cref="WordTemplateController"/> is created fo
    /// each active document opened in the Word application.</remarks>
    public sealed class WordTemplateController: OfficeTemplateController
    {
        internal const string SCHEMA_NAME = "http://tempuri.org/WordElementStructure.xsd";
        internal const string DEFAULT_DATA_SOURCE_NAME = "(default)";
        /// <summary>
        /// Set to true only while AddElementToCurrentRange_Common creates a content control, so
        /// that Document_ContentControlAfterAdd does not schedule a deferred tree invalidation for
        /// that control; the explicit RebuildElementTree call that follows creation takes its
        /// place.
        /// </summary>
        private bool _suppressDeferredElementTreeRebuild;
        /// <summary>
        /// True means element content controls are drawn with tags, false means bounding boxes; it
        /// is loaded from UISettings in the constructor, changed through
        /// AreElementContentControlTagsShown, read by SetElementContentControlAppearance and
        /// written back to UISettings when the document is saved.
        /// </summary>
        private bool _areElementContentControlTagsShown;
        /// <summary>
        /// Marker handed to UpdateContentControlTagWithGlobalId for a freshly created content
        /// control, right before RebuildElementTree is asked to attach an element to it.
        /// </summary>
        private string NEW_ELEMENT_CONTENT_CONTROL_TAG = "#?***NEW_CYLEDEX_ELEMENT***?#";

        /// <summary>
        /// Order matters here: the tagging element manager is created and the tree is built before
        /// the legacy check, and the document event handlers are subscribed last, so any content
        /// control events raised while the tree is first built do not reach this controller's
        /// handlers.
        /// </summary>
        internal WordTemplateController(Document wordDocument, WordTemplate template)
            : base(wordDocument, template) {
            this._suppressDeferredElementTreeRebuild = false;
            // True when the stored appearance is Tag, the value saving writes while the tags are
            // shown (Box otherwise).
            this._areElementContentControlTagsShown = template.UISettings.ElementAppearanceType == ElementAppearanceType.Tag;

            // Initialize object model from definitions with references
            this.TaggingElementManager = new TaggingElementManager(this);
            this.TaggingElementManager.RebuildElementTree();

            int numGroupSortDescForAutoUpgrade; //does not check tagging elements in unattached headers and footers
            // The automatic upgrade only happens when no Group element has a sort descriptor with
            // a binding; otherwise the template stays in legacy mode until UpgradeLegacyTemplate
            // is called and the user confirms.
            if (this.Template.LegacyCompatibilityMode && this.CanAutoUpgradeLegacyTemplate(out numGroupSortDescForAutoUpgrade)) {
                // automatically upgrade the legacy template if possible
                using (this.ElementPropertyChangedSuppressor.Enter()) {
                    // The upgrade runs inside the scope returned by
                    // ElementPropertyChangedSuppressor.Enter, which the using block disposes once
                    // the upgrade returns.
                    this.Template.UpgradeLegacyTemplate();
                }
            }

            // Each of the three subscriptions made here is removed again in OnDispose.
            wordDocument.ContentControlAfterAdd += this.Document_ContentControlAfterAdd;
            wordDocument.ContentControlBeforeDelete += this.Document_ContentControlBeforeDelete;
            wordDocument.Shutdown += this.Document_Shutdown;
        }

        /// <exclude></exclude>
        protected override void OnDispose() {
            // The handlers attached in the constructor are detached before base disposal, so the
            // Word document no longer calls into a disposed controller.
            this.WordDocument.ContentControlAfterAdd -= this.Document_ContentControlAfterAdd;
            this.WordDocument.ContentControlBeforeDelete -= this.Document_ContentControlBeforeDelete;
            this.WordDocument.Shutdown -= this.Document_Shutdown;
            base.OnDispose();
        }

        /// <exclude></exclude>
        protected override IReportEngineService CreateReportEngineService() {
            // The service is bound to this controller; GenerateDocument reaches it through
            // ReportEngineService for preview data validation and document generation.
            return new ReportEngineService(this);
        }

        /// <summary>
        /// Gets the Word <see cref="Application"/> owning this document.
        /// </summary>
        public Application Application {
            // Resolved through the shared WordApplicationController rather than through
            // WordDocument, so every controller returns the same Application object.
            get { return WordApplicationController.This.Application; }
        }

        /// <summary>
        /// Gets the currently active <see cref="Window"/> in Word.
        /// </summary>
        public override object DocumentWindow {
            get {
                return this.WordDocument.ActiveWindow;
            }
        }

        /// <summary>
        /// Gets the HWND of the currently active <see cref="Window"/> in Word.
        /// </summary>
        public override IntPtr DocumentWindowHwnd {
            get {
                // Word reports the window handle as an integer, which is wrapped into an IntPtr
                // here.
                return new IntPtr(this.WordDocument.ActiveWindow.Hwnd);
            }
        }

        /// <summary>
        /// Gets the <see cref="WordTemplate"/> object.
        /// </summary>
        public new WordTemplate Template {
            get {
                // The constructor hands a WordTemplate to the base class, and this cast relies on
                // that.
                return (WordTemplate)(base.Template);
            }
        }

        /// <summary>
        /// Gets the <see cref="Document"/> object.
        /// </summary>
        public Document WordDocument {
            get {
                // The constructor hands a Tools Document to the base class as the Office document,
                // and this cast relies on that.
                return (Document)this.OfficeDocument;
            }
        }

        /// <summary>
        /// Gets the tagging element manager for the document host.
        /// </summary>
        internal TaggingElementManager TaggingElementManager {
            // Assigned once in the constructor before the first tree rebuild and never replaced.
            get;
        }

        /// <summary>
        /// Gets or sets the value indicating whether the document content controls 
        /// that represent elements are visible.
        /// </summary>
        public bool AreElementContentControlTagsShown {
            get {
                return this._areElementContentControlTagsShown;
            }
            set {
                // Returning early on an unchanged value avoids opening an undo record and walking
                // every content control for nothing.
                if (this._areElementContentControlTagsShown == value) return;

                this._areElementContentControlTagsShown = value;
                // Tags mode maps to wdContentControlTags, otherwise the bounding box appearance is
                // used; SetElementContentControlAppearance applies the same mapping to newly added
                // elements.
                var appearance = (this._areElementContentControlTagsShown ? WdContentControlAppearance.wdContentControlTags : WdContentControlAppearance.wdContentControlBoundingBox);
                var onOff = (this._areElementContentControlTagsShown ? "ON" : "OFF");
                // The whole loop sits in one custom undo record so a single undo reverts the
                // appearance of every control; on Word versions where StartCustomUndoRecord does
                // nothing, each change is undone separately.
                this.StartCustomUndoRecord("Show Tags: " + onOff);
                try {
                    // Every content control from the manager gets the new appearance, but only
                    // controls with an attached element are recolored, because the color is chosen
                    // from the element type.
                    foreach (var cc in this.TaggingElementManager.GetContentControls()) {
                        cc.Appearance = appearance;
                        Element e;
                        if (this.TaggingElementManager.TryGetAttachedElementForContentControl(cc, out e)) {
                            this.ApplyColorToElementContentControl(e);
                        }
                    }
                }
                finally {
                    // In finally so the undo record is closed even when a COM call on a content
                    // control throws part way through.
                    this.EndCustomUndoRecord();
                }
            }
        }

        /// <summary>
        /// Gets the value indicating whether preview is available which is true
        /// if all of the data sources defined in the <see cref="WordTemplateController.Template"/>
        /// have test data assigned.
        /// </summary>
        public override bool IsPreviewAvailable {
            get {
                // All is true for an empty sequence, so a template with no data sources counts as
                // having preview available.
                return this.Template.DataSources.All(ds => {
                                                                                IDataSourceData previewData;
                                                                                return this.Template.PreviewData.TryGetDataSourcePreviewData(ds, out previewData);
                                                                       });
            }
        }

        /// <summary>
        /// Gets the current <see cref="Range"/> representing the current
        /// position of the cursor or the selected contents in the Word document.
        /// </summary>
        public Range CurrentRange {
            get {
                // Null is returned when Word has no application or selection, and most callers
                // treat a null CurrentRange as a reason to do nothing.
                if (this.Application == null || this.Application.Selection == null) return null;
                return this.Application.Selection.Range;
            }
        }

        /// <exclude></exclude>
        public override IDocumentObjectPropertyProvider DocumentObjectPropertyProvider {
            get {
                return WordDocumentObjectPropertyProvider.Instance;
            }
        }

        #region Local Functions

        private void LoadUserSettings() {
        }

        #endregion

        /// <exclude></exclude>
        public void OnWordDocumentSelectionChange(Range selectionRange) {
            Element selectionElement;
            // The boolean result is not needed here because selectionElement is set to null on
            // every failing path.
            this.TryDetermineSelectionElementContentControlForRange(selectionRange, out selectionElement);
            // An element that is not attached to the template triggers a full tree rebuild; the
            // same element object is still assigned as the selection afterwards.
            if (selectionElement != null && !selectionElement.IsAttachedToTemplate) {
                this.TaggingElementManager.RebuildElementTree();
            }
            // A null value clears the selection when the cursor is not inside any element.
            base.SelectedElement = selectionElement;

            // The ribbon refresh and the message are sent after SelectedElement is set, so
            // listeners see the new selection.
            OfficeApplicationController.This.RefreshRibbon();
            this.Messenger.Send<DocumentSelectionChangedMessage>();
        }

        /// <summary>
        /// Maps a selection to the element whose content control it belongs to, in two steps: first
        /// a whole-row or whole-cell selection that tightly wraps one content control, then the
        /// selection's parent content control as resolved by GetTrueElementContentControl; the
        /// found control is finally looked up for an attached element.
        /// </summary>
        private bool TryDetermineSelectionElementContentControlForRange(Range selectionRange, [NotNullWhen(true)]out Element selectionElement) {

            if (selectionRange == null) {
                selectionElement = null;
                return false;
            }

            var tmpCC = (ContentControl)null;

            //check if the selection is the whole whole the single element content control. In this case, we want to return that element.
            //This situation happens when the element is the only child of the table row or table cell, the user selects the whole
            //row or cell, and no other content control is also completely contained in the selection. This happens if the element
            //content control is defined to allow editing.
            if (selectionRange.Start < selectionRange.End) {
                foreach (ContentControl cc in selectionRange.ContentControls) {
                    // The control must start one character after the selection start and end
                    // between one and three characters before the selection end; for example, a
                    // selection from 10 to 30 matches a control starting at 11 and ending at 27,
                    // 28 or 29. When several controls match, the last one enumerated wins.
                    if (cc.Range.Start == selectionRange.Start + 1 && cc.Range.End >= selectionRange.End - 3 && cc.Range.End <= selectionRange.End - 1) {
                        tmpCC = cc;
                    }
                }
            }
            // Without a tight match the selection's parent content control is passed through
            // GetTrueElementContentControl, whose result can be null, for example when the cursor
            // is outside every content control.
            if (tmpCC == null) {
                tmpCC = this.TaggingElementManager.GetTrueElementContentControl(selectionRange.ParentContentControl);
            }
            if (tmpCC == null) {
                selectionElement = null;
                return false;
            }
            // A content control that has no attached element gives false, the same as having no
            // control at all.
            if (!this.TaggingElementManager.TryGetAttachedElementForContentControl(tmpCC, out selectionElement)) {
                selectionElement = null;
                return false;
            }
            return true;
        }

        /// <exclude></exclude>
        internal override IStoryIdentifier GetStoryIdentifierForCurrentRange() {
            // CurrentRange is read once for the check, but read again on the next line, which
            // re-queries the Word selection.
            if (this.CurrentRange == null) {
                return null;
            }
            return this.GetStoryIdentifierForRange(this.CurrentRange);
        }
        private IStoryIdentifier GetStoryIdentifierForRange(Range range) {
            // The main text story is checked first, including its comments, footnotes, endnotes
            // and shapes, and maps to the single BodyStoryIdentifier instance.
            StoryRanges storyRanges = this.WordDocument.StoryRanges;
            if (this.GetIsRangeInsideParentRange(range, storyRanges[WdStoryType.wdMainTextStory])) {
                return BodyStoryIdentifier.Instance;
            }
            foreach (Section section in this.WordDocument.Sections) {
                // For each section, all headers are tried before all footers, skipping those that
                // do not exist; the first one containing the range decides the identifier.
                foreach (HeaderFooter headerFooter in section.Headers.Cast<HeaderFooter>().Concat(section.Footers.Cast<HeaderFooter>())) {
                    if (headerFooter.Exists && this.GetIsRangeInsideParentRange(range, headerFooter.Range)) {
                        // Word section indexes start at 1 while the identifier stores a zero based
                        // index, so a range in the first section's default header gives index 0;
                        // GetCaptionForStory adds the 1 back for display.
                        return new SideStoryIdentifier(HeaderFooterStory.GetStoryType(headerFooter), section.Index - 1);
                    }
                }
            }
            // Null when the range lies in none of the body, header or footer stories checked
            // above.
            return null;
        }

        /// <summary>
        /// Extends Range.InRange so that text living in separate Word stories, but anchored to the
        /// parent range, still counts as inside it.
        /// </summary>
        private bool GetIsRangeInsideParentRange(Range range, Range parentRange) {
            if (range.InRange(parentRange)) {
                return true;
            }
            // Comments, footnotes and endnotes are only searched for the main text story, because
            // they hang off the body rather than off headers and footers.
            if (parentRange.StoryType == WdStoryType.wdMainTextStory) {
                foreach (Comment comment in parentRange.Comments) {
                    if (range.InRange(comment.Range)) {
                        return true;
                    }
                }
                foreach (Footnote footnote in parentRange.Footnotes) {
                    if (range.InRange(footnote.Range)) {
                        return true;
                    }
                }
                foreach (Endnote endnote in parentRange.Endnotes) {
                    if (range.InRange(endnote.Range)) {
                        return true;
                    }
                }
            }
            // Shapes anchored in the parent range are checked for every parent story, so a text
            // box in a header counts as part of that header.
            foreach (Microsoft.Office.Interop.Word.Shape shape in parentRange.ShapeRange) {
                if (this.GetIsRangeInsideShape(range, shape)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Recursive: autoshapes and text boxes are tested through their text frame, groups and
        /// canvases are searched item by item, and every other shape type returns false.
        /// </summary>
        private bool GetIsRangeInsideShape(Range range, Microsoft.Office.Interop.Word.Shape shape) {
            MsoShapeType msoShapeType = shape.Type;
            switch (msoShapeType) {
                case MsoShapeType.msoAutoShape:
                case MsoShapeType.msoTextBox:
                    // HasText is an integer in the Word object model; a nonzero value means the
                    // frame holds text, and only then is its text range compared.
                    if (shape.TextFrame.HasText != 0 && range.InRange(shape.TextFrame.TextRange)) {
                        return true;
                    }
                    break;
                case MsoShapeType.msoGroup:
                    foreach (Microsoft.Office.Interop.Word.Shape groupItem in shape.GroupItems) {
                        if (this.GetIsRangeInsideShape(range, groupItem)) {
                            return true;
                        }
                    }
                    break;
                case MsoShapeType.msoCanvas:
                    foreach (Microsoft.Office.Interop.Word.Shape canvasItem in shape.CanvasItems) {
                        if (this.GetIsRangeInsideShape(range, canvasItem)) {
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Builds the display caption for a story: "Body" for the body, a header or footer name for
        /// a side story, plus a section number when the document has more than one section.
        /// </summary>
        internal override string GetCaptionForStory(Story story) {
            if (story.Identifier is BodyStoryIdentifier) {
                return "Body";
            }
            if (story.Identifier is SideStoryIdentifier sideStoryIdentifier) {
                string captionWithoutSection;
                switch (sideStoryIdentifier.StoryType) {
                    case Model.StoryType.HeaderDefault:
                        captionWithoutSection = "Header (Default)";
                        break;
                    case Model.StoryType.HeaderEvenPages:
                        captionWithoutSection = "Header (Even Pages)";
                        break;
                    case Model.StoryType.HeaderFirstPage:
                        captionWithoutSection = "Header (First Page)";
                        break;
                    case Model.StoryType.FooterDefault:
                        captionWithoutSection = "Footer (Default)";
                        break;
                    case Model.StoryType.FooterEvenPages:
                        captionWithoutSection = "Footer (Even Pages)";
                        break;
                    case Model.StoryType.FooterFirstPage:
                        captionWithoutSection = "Footer (First Page)";
                        break;
                    default:
                        // An unknown story type becomes a descriptive caption instead of an
                        // exception, so a display can still show something.
                        captionWithoutSection = String.Format("Invalid or unexpected {0} value '{1}'.", nameof(Model.StoryType), sideStoryIdentifier.StoryType);
                        break;
                }

                var caption = captionWithoutSection;
                // The suffix only appears with more than one section; for example, index 0 in a
                // two-section document gives "Header (Default) - Section 1".
                if (this.WordDocument.Sections.Count > 1) {
                    caption += String.Format(" - Section {0}", sideStoryIdentifier.Index + 1);
                }

                return caption;
            }
            // Any identifier type other than the body or side story identifiers throws.
            throw new Exception(String.Format("Story identifier is of wrong type '{0}'.", story.Identifier.GetType()));
        }


        /// <summary>
        /// Derives the repeat modes a List or Group element can use from where its content control
        /// sits, and reports the mode to pick by default; it throws when the element has no content
        /// control.
        /// </summary>
        internal RepeatMode[] GetApplicableRepeatModesForRepeaterElements(RepeaterElement repeaterElement, out RepeatMode autoSelectedRepeatMode) {
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(repeaterElement, out contentControl)) {
                throw new Exception("Could not retrieve the content control for element '" + repeaterElement.DisplayInfo.FullInfo + "'.");
            }
            // Outside a table only ArbitraryContent applies, and it is also the automatic choice.
            if ((bool)contentControl.Range.get_Information(WdInformation.wdWithInTable)) {
                // Inside a table the control level decides: a row-level control allows only
                // TableRow, a cell-level control allows ArbitraryContent or TableCell with
                // TableCell chosen automatically, and paragraph or inline controls allow only
                // ArbitraryContent.
                switch (contentControl.Level) {
                    case WdContentControlLevel.wdContentControlLevelRow:
                        autoSelectedRepeatMode = RepeatMode.TableRow;
                        return new RepeatMode[] { Model.RepeatMode.TableRow };
                    case WdContentControlLevel.wdContentControlLevelCell:
                        autoSelectedRepeatMode = RepeatMode.TableCell;
                        return new RepeatMode[] { Model.RepeatMode.ArbitraryContent, RepeatMode.TableCell };
                    case WdContentControlLevel.wdContentControlLevelParagraph:
                        autoSelectedRepeatMode = RepeatMode.ArbitraryContent;
                        return new RepeatMode[] { RepeatMode.ArbitraryContent };
                    case WdContentControlLevel.wdContentControlLevelInline:
                        autoSelectedRepeatMode = RepeatMode.ArbitraryContent;
                        return new RepeatMode[] { RepeatMode.ArbitraryContent };
                    default:
                        // Any other level value throws instead of guessing a mode.
                        throw new InvalidValueException<WdContentControlLevel>(contentControl.Level);
                }                    
            }
            else {
                autoSelectedRepeatMode = RepeatMode.ArbitraryContent;
                return new RepeatMode[] { RepeatMode.ArbitraryContent };
            }
        }

        #region Base override: -------------------------------------

        /// <exclude></exclude>
        public override void StartCustomUndoRecord(string undoRecordName) {
            // Custom undo records are only used when IsWordVersionAtLeast15 is true; otherwise
            // both Start and End do nothing, so callers can pair them without checking the version
            // themselves.
            if (WordApplicationController.This.IsWordVersionAtLeast15) {
                this.WordDocument.Application.UndoRecord.StartCustomRecord(undoRecordName);
            }
        }

        /// <exclude></exclude>
        public override void EndCustomUndoRecord() {
            if (WordApplicationController.This.IsWordVersionAtLeast15) {
                this.WordDocument.Application.UndoRecord.EndCustomRecord();
            }
        }

        /// <exclude></exclude>
        public override string GetDocumentOpenXml() {
            // The whole document as a Word Open XML string; GenerateDocument reads the same
            // property directly to feed the report engine.
            return this.WordDocument.WordOpenXML;
        }

        /// <exclude></exclude>
        public override string DocumentFilePath {
            get {
                // Word's Document.Path is the containing folder, not the full file name, and is
                // empty for a document that was never saved.
                return this.WordDocument.Path;
            }
        }

        /// <exclude></exclude>
        public override bool IsDocumentSaved {
            get {
                // Setting Saved to true marks the document as unchanged, so Word does not ask to
                // save it on close.
                return this.WordDocument.Saved;
            }
            set {
                this.WordDocument.Saved = value;
            }
        }

        /// <exclude></exclude>
        private void Document_Shutdown(object sender, EventArgs e) {
            // Only forwards to the base class; handler removal happens in OnDispose.
            this.OnDocumentShutdownTriggered();
        }

        /// <exclude></exclude>
        internal void OnWordDocumentBeforeSave(ref bool cancel) {
            // Runs before Word saves, in this order: push pending WPF binding values into the
            // model, rebuild the tree, unprotect, serialize the model data, re-protect; setting
            // cancel to true stops Word from saving.
            this.UpdateBindingSourceOfCurrentWpfControl();

            // try to re-build the element tree, so that all content controls are appropriately tagged with the ids of their elements
            try {
                this.TaggingElementManager.RebuildElementTree();
            }
            catch (Exception ex) {
                // A failed rebuild is only reported; the save goes on with whatever tags the
                // controls already carry.
                NotificationBox.ShowError(String.Format("An error occurred while re-building the element tree. Save operation will continue but there might be some loss of data. Details: {0}", ex.ToString()));
            }

            // Unprotect doc if necessary
            var protType = this.WordDocument.ProtectionType;
            // The password and the style lock flag are kept so that the document can be protected
            // again the same way after serialization.
            string pass = null;
            var securityCheck = false;
            // A protected document needs the password first, because the custom XML part cannot be
            // replaced while it is protected; closing the password dialog without OK cancels the
            // save.
            if (protType != WdProtectionType.wdNoProtection) {
                var passFormViewModel = new Cyledex.Toolkit.Reporting.Office.AddIn.InputPasswordFormViewModel(this.UIServices);
                if (WindowHelpers.ShowDialog(passFormViewModel, "Document protection password", 300, 200, false) == DialogResult.OK) {
                    // EnforceStyle is read before Unprotect so the later Protect call restores the
                    // same style lock setting.
                    securityCheck = this.WordDocument.EnforceStyle;
                    pass = passFormViewModel.Password;
                    try {
                        object password = passFormViewModel.Password;
                        // Unprotect takes the password as a ref object because of the COM interop
                        // signature.
                        this.WordDocument.Unprotect(ref password);
                    }
                    catch {
                        // A wrong password cancels the save and returns before serialization,
                        // leaving the document protected as it was.
                        NotificationBox.ShowWarning("Invalid password. Save operation has been aborted.");
                        cancel = true;
                        return;
                    }
                }
                else {
                    cancel = true;
                    return;
                }
            }

            // serialize the template model data
            try {
                // Serialize runs before the old parts are deleted, so a failure inside
                // serialization leaves the previous model data part in the document.
                this.OnWordDocumentBeforeSave_SaveTemplateModelData();
            }
            catch (Exception ex) {
                NotificationBox.ShowError(String.Format("An error occurred while saving the template model data. Details: {0}", ex.ToString()));

                // allow for override and abort the save operation. Model data might be corrupted or at least not have
                // all tagging element properties and bindings correctly saved
                if (NotificationBox.ShowQuestion("If you continue with the save operation, there might be some loss of the tagging element and binding information. Do you want to continue with the save operation anyway?") == NotificationResult.No) {
                    // Answering No cancels the save; any other answer lets Word save with the
                    // model data as it now stands.
                    cancel = true;
                }
            }

            // Re-protect document if it was previously protected
            if (protType != WdProtectionType.wdNoProtection) {
                // Re-protection runs even when the save was cancelled above, so the document does
                // not stay unprotected after a refused or failed serialization.
                try {
                    // Type.Missing leaves the optional COM arguments at Word's defaults.
                    object noReset = System.Type.Missing;
                    object password = pass;
                    object useIrm = System.Type.Missing;
                    object enforceStyleLock = securityCheck;
                    this.WordDocument.Protect(protType, ref noReset, ref password, ref useIrm, ref enforceStyleLock);
                }
                catch (Exception ex) {
                    // A failed re-protection is only reported; it does not cancel the save.
                    NotificationBox.ShowError("Re-protection of the document has failed. Details: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// UI settings are copied into the template before the serializer is created, so the
        /// serialized data carries the current tag mode and the state of the four task panes.
        /// </summary>
        private void OnWordDocumentBeforeSave_SaveTemplateModelData() {
            // The current tag display state is saved as Tag or Box, so the next load restores it.
            this.Template.UISettings.ElementAppearanceType = this._areElementContentControlTagsShown ? ElementAppearanceType.Tag : ElementAppearanceType.Box;

            // Each task pane manager reports its current settings, which are stored for restoring
            // on the next load.
            this.Template.UISettings.ElementsTaskPaneSettings = this.ElementsTaskPaneManager.GetCurrentTaskPaneSettings();
            this.Template.UISettings.DataSourcesTaskPaneSettings = this.DataSourcesTaskPaneManager.GetCurrentTaskPaneSettings();
            this.Template.UISettings.QuickBuilderTaskPaneSettings = this.QuickBuilderTaskPaneManager.GetCurrentTaskPaneSettings();
            this.Template.UISettings.LivePreviewTaskPaneSettings = this.LivePreviewTaskPaneManager.GetCurrentTaskPaneSettings();

            // The modified product version is stamped before serializing, so the saved data
            // carries it; UpgradeLegacyTemplate later shows Template.ModifiedProductVersion in its
            // warning for products other than Cyledex_AX.
            this.Template.UpdateModifiedProductVersion();

            // creates a serializer object (V1 serializer for AX and V2 serializer otherwise - note that this might change in the future)
            var templateModelDataSerializer = this.CreateModelDataSerializer();

            // The serializer result is turned into XML text with ToString when it is added as a
            // custom part below.
            var docDataXmlDocument = templateModelDataSerializer.Serialize();

            // Old model data parts are removed before the new one is added, so the document ends
            // up holding a single model data part.
            this.DeleteTemplateModelDataCustomXmlPart();

            // add as custom part
            this.WordDocument.CustomXMLParts.Add(docDataXmlDocument.ToString());
        }

        private IModelDataSerializer CreateModelDataSerializer() {
            // Cyledex_AX uses the old XN format; every other product type uses Latest_MD.
            var modelDataFormat = (this.ProductType == ProductType.Cyledex_AX) ? ModelDataFormat.OldFormat_XN : ModelDataFormat.Latest_MD;
            return WordModelData.CreateSerializer(this.Template, modelDataFormat);
        }

        /// <summary>
        /// Deletes all found template model data parts.
        /// </summary>
        internal void DeleteTemplateModelDataCustomXmlPart() {
            // Parts in the fixed project data namespace and in the XN.md namespace are removed;
            // custom XML parts in any other namespace are left alone.
            foreach (CustomXMLPart customXmlItem in this.WordDocument.CustomXMLParts.SelectByNamespace("http://Cyledex.org/ProjectData.xml")) {
                customXmlItem.Delete();
            }
            foreach (CustomXMLPart customXmlItem in this.WordDocument.CustomXMLParts.SelectByNamespace(XN.md.NS.NamespaceName)) {
                customXmlItem.Delete();
            }
        }
        
        /// <exclude></exclude>
        protected override FieldElement AddFieldElementToCurrentRange() {
            // Every Add...ToCurrentRange override follows the same pattern: the license check,
            // then AddElementToCurrentRange_Common, then any setup specific to the element type on
            // the new content control, returning null whenever a step fails.
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Field))
                return null;
            else
                return (FieldElement)this.AddElementToCurrentRange_Common(ElementType.Field);
        }
        /// <exclude></exclude>
        protected override ListElement AddListElementToCurrentRange() {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.List))
                return null;
            // Null means the common path refused the range or could not create and attach the
            // content control; the user has already been told in the cases that show a message.
            var listElement = (ListElement)this.AddElementToCurrentRange_Common(ElementType.List);
            if (listElement == null) {
                return null;
            }

            // Only the automatic choice is used here; for example, a List wrapping a whole table
            // row starts with TableRow, while one in plain text starts with ArbitraryContent.
            this.GetApplicableRepeatModesForRepeaterElements(listElement, out var autoSelectedRepeatModeForNewElement);
            listElement.SetAttachedPropertyValue(AttachedProperties.RepeatMode, autoSelectedRepeatModeForNewElement);

            return listElement;
        }
        /// <exclude></exclude>
        protected override GroupElement AddGroupElementToCurrentRange() {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Group))
                return null;
            var groupElement = (GroupElement)this.AddElementToCurrentRange_Common(ElementType.Group);
            if (groupElement == null) {
                return null;
            }

            this.GetApplicableRepeatModesForRepeaterElements(groupElement, out var autoSelectedRepeatModeForNewElement);
            groupElement.SetAttachedPropertyValue(AttachedProperties.RepeatMode, autoSelectedRepeatModeForNewElement);

            return groupElement;
        }

        /// <exclude></exclude>
        protected override ImageElement AddImageElementToCurrentRange()
        {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Image))
                return null;
            // Unlike most adders, a missing content control after a successful add throws here
            // rather than returning null.
            var imgElement = (ImageElement)this.AddElementToCurrentRange_Common(ElementType.Image);
            if (imgElement == null) {
                return null;
            }

            // add a dummy image if no images have been previously inserted
            ContentControl imageContentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(imgElement, out imageContentControl)) {
                throw new Exception("Content control does not exist for element '" + imgElement.DisplayInfo.FullInfo + "'.");
            }
            // Exactly one picture, embedded or linked, is kept as it is; with zero pictures or
            // more than one, the content is cleared and replaced by the dummy image.
            if (imageContentControl.Range.InlineShapes.Cast<InlineShape>().Count(s => s.Type == WdInlineShapeType.wdInlineShapePicture || s.Type == WdInlineShapeType.wdInlineShapeLinkedPicture) != 1) {
                imageContentControl.Range.Delete();
                // AddPicture needs a file path, so the embedded resource stream is copied to a
                // temporary file, inserted, and the file is deleted afterwards.
                var stream = UtilityMethods.GetResourceImage("DummyImage_128.png");
                var tmpFilePath = System.IO.Path.GetTempFileName();
                using (var resourceFile = File.OpenWrite(tmpFilePath)) {
                    stream.CopyTo(resourceFile);
                }
                imageContentControl.Range.InlineShapes.AddPicture(tmpFilePath);
                File.Delete(tmpFilePath);
            }

            return imgElement;
        }

        /// <exclude></exclude>
        protected override IfElement AddIfElementToCurrentRange() {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.If))
                return null;
            return (IfElement)this.AddElementToCurrentRange_Common(ElementType.If);
        }
        /// <exclude></exclude>
        protected override ChartElement AddChartElementToCurrentRange() {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Chart))
                return null;
            var chartElement = (ChartElement)this.AddElementToCurrentRange_Common(ElementType.Chart);
            if (chartElement == null) {
                return null;
            }
            // attempt to insert actual Word chart control
            try {
                // ExecuteMso runs Word's built-in chart insertion command at the current
                // selection; any exception is ignored because the result is checked on the
                // control's contents below.
                WordApplicationController.This.Application.CommandBars.ExecuteMso("ChartInsert");
            }
            catch {
            }
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(chartElement, out contentControl)) {
                return null;
            }
            // When no inline shape in the control holds a chart, the new content control is
            // removed with Delete(false), which keeps its contents, and the tree is rebuilt so the
            // element disappears again.
            if (!contentControl.Range.InlineShapes.Cast<InlineShape>().Any(s => s.Chart != null)) {
                // chart insertion not possible; abort
                contentControl.Delete(false);
                this.TaggingElementManager.RebuildElementTree();
                return null;
            }
            // add one chart series by default
            chartElement.SeriesList.Add(new ChartSeries() { Name = "Series 1" });
            return chartElement;
        }
        /// <exclude></exclude>
        protected override HyperlinkElement AddHyperlinkElementToCurrentRange() {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Hyperlink))
                return null;
            var hyperlinkElement = (HyperlinkElement)this.AddElementToCurrentRange_Common(ElementType.Hyperlink);
            if (hyperlinkElement == null) {
                return null;
            }
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(hyperlinkElement, out contentControl)) {
                return null;
            }
            // A hyperlink is only added when the control has none; placeholder text is replaced by
            // real text first so the new hyperlink has visible text to cover.
            if (contentControl.Range.Hyperlinks.Cast<Hyperlink>().Count() == 0) {
                if (contentControl.ShowingPlaceholderText) {
                    contentControl.Range.Text = "No text";
                }
                contentControl.Range.Hyperlinks.Add(contentControl.Range, "http://dummy_url");
            }
            return hyperlinkElement;
        }
        /// <exclude></exclude>
        protected override SummaryFieldElement AddSummaryFieldElementToCurrentRange() {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.SummaryField))
                return null;
            return (SummaryFieldElement)this.AddElementToCurrentRange_Common(ElementType.SummaryField);
        }
        /// <exclude></exclude>
        protected override SubDocumentElement AddSubDocumentElementToCurrentRange() {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.SubDocument))
                return null;
            // Unlike the image element, the sub document element always has its content replaced
            // by the dummy picture, whatever it contained before.
            var subDocumentElement = (SubDocumentElement)this.AddElementToCurrentRange_Common(ElementType.SubDocument);
            if (subDocumentElement == null) {
                return null;
            }
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(subDocumentElement, out contentControl)) {
                return null;
            }
            contentControl.Range.Delete();
            var stream = UtilityMethods.GetResourceImage("DummySubDocument_128.png");
            var tmpFilePath = System.IO.Path.GetTempFileName();
            using (var resourceFile = File.OpenWrite(tmpFilePath)) {
                stream.CopyTo(resourceFile);
            }
            var pic = contentControl.Range.InlineShapes.AddPicture(tmpFilePath);
            File.Delete(tmpFilePath);
            return subDocumentElement;
        }
        /// <exclude></exclude>
        protected override BarcodeElement AddBarcodeElementToCurrentRange() {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Barcode)) {
                return null;
            }
            var barcodeElement = (BarcodeElement)this.AddElementToCurrentRange_Common(ElementType.Barcode);
            if (barcodeElement == null) {
                return null;
            }
            // The barcode picture is sized and drawn by UpdateBarcodeDummyShape, which also
            // replaces any existing content.
            this.UpdateBarcodeDummyShape(barcodeElement);
            return barcodeElement;
        }
        /// <exclude></exclude>
        protected override LabelElement AddLabelElementToCurrentRange() {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Label))
                return null;
            return (LabelElement)this.AddElementToCurrentRange_Common(ElementType.Label);
        }
        /// <exclude></exclude>
        protected override VarElement AddVarElementToCurrentRange() {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Var))
                return null;
            var varElement = (VarElement)this.AddElementToCurrentRange_Common(ElementType.Var);
            if (varElement == null) {
                return null;
            }
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(varElement, out contentControl)) {
                return null;
            }
            // The "(X)" placeholder replaces the "Empty" placeholder set by the common path.
            contentControl.SetPlaceholderText(null, null, "(X)");
            return varElement;
        }
        /// <exclude></exclude>
        protected override ContextElement AddContextElementToCurrentRange() {
            if (this.LicenseCheckAndReportIfCyledexElementUnallowed(ElementType.Context))
                return null;
            return (ContextElement)this.AddElementToCurrentRange_Common(ElementType.Context);
        }

        /// <summary>
        /// Shared path for adding any element: validate the range, refuse in design mode, create
        /// the content control with deferred rebuild suppressed, tag it with the marker, rebuild
        /// the tree and return the element that got attached, or delete the control again when none
        /// did.
        /// </summary>
        private Element AddElementToCurrentRange_Common(ElementType elementType) {
            // A null range returns null silently, while the range validation shows its own warning
            // before returning false.
            if (this.CurrentRange == null) {
                return null;
            }
            else {
                if (!this.AddElementToCurrentRange_ValidateRange(elementType)) {
                    return null;
                }

            }
            // Design mode is checked on the Word document itself; adding a content control in that
            // mode is refused with a message.
            if (this.WordDocument.FormsDesign) {
                NotificationBox.ShowInformation("Tagging elements cannot be added when Design Mode is switched on. Please turn off Design Mode and try again.");
                return null;
            }
            // When the cursor is inside a control that shows placeholder text, the selection is
            // collapsed to that control's start; CurrentRange is re-read from the selection, so
            // the new control is created at that point instead of around the placeholder.
            if (CurrentRange.ParentContentControl != null && CurrentRange.ParentContentControl.ShowingPlaceholderText) {
                this.Application.Selection.SetRange(CurrentRange.ParentContentControl.Range.Start, CurrentRange.ParentContentControl.Range.Start);
            }

            //WORKAROUND: On some real documents there is an error when a new element is attached and
            //   it does not have an id assigned inside the tag caused by the fact, that word application
            //   is in sort of a busy state and does not refresh fast enough for the
            //   TaggingElementManager.RebuildElementTree function to generate a new id. Prohibiting the
            //   execution of the function while the new content control is added resolves this issue.
            //   Delayed/deferred object model sync is to be applied anyway.
            this._suppressDeferredElementTreeRebuild = true;

            ContentControl contentControl = null;
            try {
                // Any failure while creating the control shows one generic warning and returns
                // null.
                contentControl = this.CreateContentControlForElementType(this.CurrentRange, elementType);
            }
            catch {
                NotificationBox.ShowWarning(String.Format("The element could not be added."));
                return null;
            }

            // Cleared once the content control exists, so later content control additions schedule
            // deferred invalidation again.
            this._suppressDeferredElementTreeRebuild = false;
            // Every new element control gets the "Empty" placeholder and the element type name as
            // title, for example "Field"; some adders change the placeholder afterwards.
            contentControl.SetPlaceholderText(null, null, "Empty");
            contentControl.Title = elementType.ToString();
            // The marker tag is written before the rebuild, so the rebuild can create and attach
            // an element for this control.
            this.TaggingElementManager.UpdateContentControlTagWithGlobalId(contentControl, NEW_ELEMENT_CONTENT_CONTROL_TAG);
            this.TaggingElementManager.RebuildElementTree();

            Element e;
            // If the rebuild attached no element, the structure would be invalid, for example a
            // leaf element nested in another leaf; the control is deleted without its contents and
            // the user is warned.
            if (!this.TaggingElementManager.TryGetAttachedElementForContentControl(contentControl, out e)) {
                contentControl.Delete(false);
                NotificationBox.ShowWarning(String.Format("The '{0}' could not be added to the current range because the operation would result in an invalid",elementType) + " tagging element structure.");

                return null;
            }

            // The new element's property changes are routed to OnElementPropertyChanged, and its
            // control gets the current tag or box appearance and the color for its type.
            e.PropertyChanged += this.OnElementPropertyChanged;
            this.SetElementContentControlAppearance(e);
            return e;
        }

        /// <exclude></exclude>
        private ContentControl CreateContentControlForElementType(Range range, ElementType elementType) {
            // A null CurrentRange throws here, which AddElementToCurrentRange_Common catches and
            // reports. Table information is read from the range parameter, but the control is
            // added to CurrentRange.
            if (this.CurrentRange == null) {
                throw new Exception("CurrentRange is null.");
            }
            var multipleRowsInsert = false;
            // On Word versions where IsWordVersionAtLeast15 is true, a range inside a table
            // spanning more than one row becomes a repeating section control that allows inserting
            // and deleting sections; for example, rows 2 to 4 selected gives a repeating section,
            // while a selection within one row gives a rich text control.
            if (WordApplicationController.This.IsWordVersionAtLeast15) {
                var withinTable =(bool)range.get_Information(WdInformation.wdWithInTable);
                var startRow = (int)range.get_Information(WdInformation.wdStartOfRangeRowNumber);
                var endRow = (int)range.get_Information(WdInformation.wdEndOfRangeRowNumber);
                multipleRowsInsert = withinTable && startRow < endRow;
            }

            ContentControl contentControl;
            if (multipleRowsInsert) {
                contentControl = this.CurrentRange.ContentControls.Add(WdContentControlType.wdContentControlRepeatingSection);
                contentControl.AllowInsertDeleteSection = true;
            }
            else {
                contentControl = this.CurrentRange.ContentControls.Add(WdContentControlType.wdContentControlRichText);
            }
            return contentControl;
        }

        /// <summary>
        /// Only older Word versions reject a range spanning several table rows; newer versions
        /// allow it because CreateContentControlForElementType then uses a repeating section.
        /// </summary>
        private bool AddElementToCurrentRange_ValidateRange(ElementType elementType) {
            var currentRange = this.CurrentRange;
            if (currentRange == null) {
                return false;
            }

            // Disallow insertion content-controls across multiple cells
            var tableRows = (bool) currentRange.get_Information(WdInformation.wdWithInTable);
            var startRow = (int) currentRange.get_Information(WdInformation.wdStartOfRangeRowNumber);
            var endRow = (int) currentRange.get_Information(WdInformation.wdEndOfRangeRowNumber);
            if (!WordApplicationController.This.IsWordVersionAtLeast15 && tableRows && startRow != endRow) {
                NotificationBox.ShowWarning("Cyledex Tagging Element cannot wrap multiple table rows.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Outside any element control, adding is allowed; inside a control without an attached
        /// element it is refused; inside an attached element it is allowed only when that element
        /// is a CompositeElement.
        /// </summary>
        public override bool CanAddElementToCurrentRange(ElementType elementType) {
            if (this.CurrentRange == null)
                return false;
            var contentControl = this.TaggingElementManager.GetTrueElementContentControl(this.CurrentRange.ParentContentControl);
            if (contentControl == null)
                return true;
            Element e;
            if (!this.TaggingElementManager.TryGetAttachedElementForContentControl(contentControl, out e)) {
                return false;
            }

            return e is CompositeElement;
        }

        /// <exclude></exclude>
        internal override void RemoveElement(Element element) {
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(element, out contentControl)) {
                return;
            }
            try {
                // Delete(false) removes only the content control and keeps its contents; a failing
                // delete is ignored and the tree is rebuilt anyway so the model follows whatever
                // the document now holds.
                contentControl.Delete(false);
            }
            catch { }
            this.TaggingElementManager.RebuildElementTree();
        }

        /// <exclude></exclude>
        internal override void RemoveElementWithContent(Element element) {
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(element, out contentControl)) {
                return;
            }
            try {
                // Delete(true) removes the contents together with the control; as with
                // RemoveElement, failures are ignored and the tree is rebuilt.
                contentControl.Delete(true);
            }
            catch { }
            this.TaggingElementManager.RebuildElementTree();
        }

        public override void OnElementAddedViaQuickBuilder(Element addedElement) {
            // For the listed leaf types the cursor is moved just past the new control, so the next
            // Quick Builder insertion is not placed inside it; other types such as List, Group and
            // If leave the cursor where it is.
            if (addedElement.Type == ElementType.Field || addedElement.Type == ElementType.Image || addedElement.Type == ElementType.Hyperlink || addedElement.Type == ElementType.SummaryField || addedElement.Type == ElementType.SubDocument || addedElement.Type == ElementType.Chart || addedElement.Type == ElementType.Barcode || addedElement.Type == ElementType.Label) {
                ContentControl contentControl;
                if (!this.TaggingElementManager.TryGetContentControlForElement(addedElement, out contentControl)) {
                    throw new Exception("This element has no corresponding content control.");
                }
                // End + 1 puts a collapsed selection one character after the control's range end.
                this.Application.Selection.SetRange(contentControl.Range.End + 1, contentControl.Range.End + 1);
            }
        }

        /// <summary>
        /// Selects an element's content control in the document, unless the cursor is already
        /// inside it, collapsing the range in several cases so Word places a caret instead of
        /// selecting whole cells, rows or caption text.
        /// </summary>
        protected override void SelectTaggingElementPhysicalElement(Element element) {
            if (this.CurrentRange == null) {
                return;
            }

            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(element, out contentControl)) {
                throw new Exception("Could not retrieve the content control for element '" + element.DisplayInfo.FullInfo + "'.");
            }
            Range cRange = contentControl.Range;
            // When the current selection already lies inside the element's range in the same
            // story, nothing happens, so picking an element does not move a cursor that is already
            // within it.
            if (this.CurrentRange != null && this.CurrentRange.InStory(cRange) && this.CurrentRange.Start >= cRange.Start && this.CurrentRange.End <= cRange.End) {
                return;
            }

            Range eRange = cRange;
            var nestedContentControls = eRange.ContentControls.Cast<ContentControl>().ToArray();
            if (nestedContentControls.Length > 0) {
                // Only the first nested control whose parent is this element's control is looked
                // at, and only if it is itself a valid element control.
                var nestedElementConstentControl = nestedContentControls.FirstOrDefault(cc => cc.ParentContentControl != null && cc.ParentContentControl.ID == contentControl.ID);
                if (nestedElementConstentControl != null && this.TaggingElementManager.IsValidElementContentControl(nestedElementConstentControl)) {
                    var nRange = nestedElementConstentControl.Range;
                    // A nested element filling the whole inner range, one character in from each
                    // end, causes the range to collapse to its start.
                    if (nRange.Start == eRange.Start + 1 && nRange.End == eRange.End - 1) {
                        // ugly workaround: even though we don't actually want to do this, Word always selects the whole cell or the whole range / 
                        // if it would be done by code. If we select this element by using the object model first, we can easily change the selection manually because we do not require rectangular selection
                        eRange.Collapse();
                    }
                }
            }
            // Inside a table, a range spanning more than one column or covering a single column is
            // collapsed to its start, so Select places a caret instead of a cell or row selection.
            var isCurrentSingleCellRange = (bool) eRange.get_Information(WdInformation.wdWithInTable) && ((int) eRange.get_Information(WdInformation.wdStartOfRangeColumnNumber) < (int) eRange.get_Information(WdInformation.wdEndOfRangeColumnNumber) || eRange.Columns.Count == 1);
            if (isCurrentSingleCellRange) {
                eRange.Collapse();
            }
            // Field, summary field, image, hyperlink, barcode and label elements keep their full
            // range selected; every other element type is collapsed to its start.
            if (!(element is FieldElement) && !(element is SummaryFieldElement) && !(element is ImageElement) && !(element is HyperlinkElement) && !(element is BarcodeElement) && !(element is LabelElement)) {
                // don't do this for the above special list of elements, because they don't have caption which will then be lost
                eRange.Collapse();
            }

            // selecting the range below causes the document window to 
            // get the focus, which slows down the ability to press a key
            // right away, so this little ugly hack stores the whole window state
            // in the selection process and restores it afterwards
            var viewType = this.WordDocument.ActiveWindow.View.Type;
            // The view type is read before and written back after the first Select, and the range
            // is then selected a second time under the restored view.
            eRange.Select();
            this.WordDocument.ActiveWindow.View.Type = viewType;

            eRange.Select();
        }

        internal override string GetContextualDocumentObjectDescription(Element element, IDocumentObject targetDocumentObject) {
            // Builds the caption shown for a document object in the element's format override
            // list; the text depends on whether the element sits in a table, its column span and
            // its content control level.
            var targetDocumentObjectCode = ((WordDocumentObject)targetDocumentObject).Code;
            ContentControl elementContentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(element, out elementContentControl)) {
                return string.Empty;
            }
            var taggingElementWithinTableCell = (bool)elementContentControl.Range.get_Information(WdInformation.wdWithInTable);
            var startColumn = (int)elementContentControl.Range.get_Information(WdInformation.wdStartOfRangeColumnNumber);
            var endColumn = (int)elementContentControl.Range.get_Information(WdInformation.wdEndOfRangeColumnNumber);
            // On older Word versions the level is treated as inline, so the row-level caption
            // below never appears there.
            var level = WordApplicationController.This.IsWordVersionAtLeast15 ? elementContentControl.Level : WdContentControlLevel.wdContentControlLevelInline;

            switch (targetDocumentObjectCode) {
                case WordDocumentObjectCode.EntireDocument:
                    return String.Format("Text inside the {0} element", element.Type.ToString());
                case WordDocumentObjectCode.Table:
                    if (taggingElementWithinTableCell) {
                        return String.Format("Whole Table");
                    }
                    else {
                        return String.Format("Table");
                    }
                case WordDocumentObjectCode.TableRow:
                    // A row-level control gives the wrapped rows caption; otherwise a control
                    // spanning one column gives "Whole Table Row" and one spanning several columns
                    // gives "Table row".
                    if (level == WdContentControlLevel.wdContentControlLevelRow) {
                        return String.Format("Table Row(s) wrapped by the {0} element", element.Type.ToString());
                    }
                    else {
                        if (startColumn == endColumn) {
                            return String.Format("Whole Table Row");
                        }
                        else {
                            return String.Format("Table row");
                        }
                    }
                case WordDocumentObjectCode.TableCell:
                    return String.Format("This Table Cell only");
                case WordDocumentObjectCode.TableColumn:
                    return String.Format("This Table Column");
                case WordDocumentObjectCode.Shape:
                    return String.Format("Shape", element.Type.ToString());
                default:
                    // Codes without a caption of their own fall back to the enum name.
                    return targetDocumentObjectCode.ToString();
            }
        }

        /// <exclude></exclude>
        internal override IEnumerable<IDocumentObject> GetApplicableDocumentObjectsForElementVisualFormatOverride(Element element) {
            // Yields the document objects whose formatting an element may override, chosen from
            // the control's table position, level and story; nothing is yielded when the element
            // has no content control.
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(element, out contentControl)) {
                yield break;
            }
            var cellRange = contentControl.Range;
            var taggingElementWithinTableCell = (bool)cellRange.get_Information(WdInformation.wdWithInTable);
            var startColumn = (int)cellRange.get_Information(WdInformation.wdStartOfRangeColumnNumber);
            var endColumn = (int)cellRange.get_Information(WdInformation.wdEndOfRangeColumnNumber);
            var isTaggingElementContentControlLevelRow = WordApplicationController.This.IsWordVersionAtLeast15 ? contentControl.Level == WdContentControlLevel.wdContentControlLevelRow : false;
            var isTaggingElementContentControlLevelCell = WordApplicationController.This.IsWordVersionAtLeast15 ? contentControl.Level == WdContentControlLevel.wdContentControlLevelCell : false;
            // EntireDocument is offered unless the control is row or cell level; on older Word
            // both level flags are false, so it is always offered there.
            if (!isTaggingElementContentControlLevelRow && !isTaggingElementContentControlLevelCell) {
                yield return WordDocumentObjectPropertyProvider.Instance.GetDocumentObjectByCode(WordDocumentObjectCode.EntireDocument);
            }

            // Inside a table, Table and TableRow are always offered, and TableCell and TableColumn
            // only for a cell-level or single-column control; for example, a control spanning
            // columns 2 to 3 yields only Table and TableRow here.
            if (taggingElementWithinTableCell) {
                yield return WordDocumentObjectPropertyProvider.Instance.GetDocumentObjectByCode(WordDocumentObjectCode.Table);
                yield return WordDocumentObjectPropertyProvider.Instance.GetDocumentObjectByCode(WordDocumentObjectCode.TableRow);

                if (isTaggingElementContentControlLevelCell || startColumn == endColumn) {
                    yield return WordDocumentObjectPropertyProvider.Instance.GetDocumentObjectByCode(WordDocumentObjectCode.TableCell);
                }

                if (isTaggingElementContentControlLevelCell || startColumn == endColumn) {
                    yield return WordDocumentObjectPropertyProvider.Instance.GetDocumentObjectByCode(WordDocumentObjectCode.TableColumn);
                }
            }

            // A control inside a text frame story, such as a text box, also offers Shape.
            if (cellRange.StoryType == WdStoryType.wdTextFrameStory) {
                yield return WordDocumentObjectPropertyProvider.Instance.GetDocumentObjectByCode(WordDocumentObjectCode.Shape);
            }
        }

        /// <summary>
        /// Does nothing on older Word versions, so neither appearance nor color is set there;
        /// otherwise it applies the current tag or box mode and the type color.
        /// </summary>
        private void SetElementContentControlAppearance(Element element) {
            if (!WordApplicationController.This.IsWordVersionAtLeast15) {
                return;
            }
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(element, out contentControl)) {
                return;
            }
            contentControl.Appearance = this._areElementContentControlTagsShown ? WdContentControlAppearance.wdContentControlTags : WdContentControlAppearance.wdContentControlBoundingBox;
            this.ApplyColorToElementContentControl(element);
        }

        /// <summary>
        /// Chooses a fixed content control color per element type: List, Group, If, Label, Var and
        /// Context each have their own, and every other type uses Word's automatic color. The color
        /// is only applied when the element has a content control.
        /// </summary>
        private void ApplyColorToElementContentControl(Element element) {
            WdColor backgroundColor;
            if (element is ListElement) {
                backgroundColor = WdColor.wdColorPink;
            }
            else if (element is GroupElement) {
                backgroundColor = WdColor.wdColorBrown;
            }
            else if (element is IfElement) {
                backgroundColor = WdColor.wdColorBlue;
            }
            else if (element is LabelElement) {
                backgroundColor = WdColor.wdColorGold;
            }
            else if (element is VarElement) {
                backgroundColor = WdColor.wdColorGreen;
            }
            else if (element is ContextElement) {
                backgroundColor = WdColor.wdColorDarkYellow;
            }
            else {
                backgroundColor = WdColor.wdColorAutomatic;
            }
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(element, out contentControl)) {
                return;
            }
            contentControl.Color = backgroundColor;
        }

        /// <summary>
        /// Replaces the control's text only when the range text is not empty, inside one undo
        /// record; the placeholder is reset and proofing is turned off so the display text is not
        /// marked by spelling checks.
        /// </summary>
        protected override void SetTaggingElementPhysicalElementDisplayText(Element element, string newText, string newPlaceholderText = "Empty") {
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(element, out contentControl)) {
                return;
            }
            if (!String.IsNullOrEmpty(contentControl.Range.Text)) {
                this.StartCustomUndoRecord(String.Format("Set {0} tagging element display text", element.Type));
                contentControl.Range.Text = newText;
                contentControl.SetPlaceholderText(null, null, newPlaceholderText);
                contentControl.Range.NoProofing = 1;
                this.EndCustomUndoRecord();
            }
        }

        protected override void UpdateBarcodeDummyShape(BarcodeElement barcodeElement) {
            // DrawingML graphic generated based on barcode element is not supported by Microsoft Word 2010 and upon opening a document that contains such a shape 
            // some SVG marker object leftovers appear, as well as some UI glitches related to the shape start/end arrow ends.
            this.UpdateBarcodeDummyShape_SvgPicture(barcodeElement);
        }

        /// <summary>
        /// DrawingML variant of the barcode dummy: size is taken from a floating shape converted to
        /// inline when there is no SmartArt, otherwise 100 by 50 points, and the generated flat OPC
        /// package is inserted into the control's range.
        /// </summary>
        private void UpdateBarcodeDummyShape_DrawingMLShape(BarcodeElement barcodeElement) {
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(barcodeElement, out contentControl))  {
                return;
            }

            float picWidth, picHeight;
            var smartArtShape = contentControl.Range.InlineShapes.Cast<InlineShape>().FirstOrDefault(s => s.Type == WdInlineShapeType.wdInlineShapeSmartArt);
            if (smartArtShape == null && contentControl.Range.ShapeRange.Count > 0) {
                var inlineShapeFromConvertedShape = contentControl.Range.ShapeRange.ConvertToInlineShape();
                picWidth = inlineShapeFromConvertedShape.Width;
                picHeight = inlineShapeFromConvertedShape.Height;
            }
            else {
                picWidth = 100.0f;
                picHeight = 50.0f;
            }

            var dummyCode = BarcodeImageGenerator.GenerateSampleBarcodePayload(barcodeElement.Symbology);
            var pathListXmlString = BarcodeImageGenerator.RenderBarcodeShapeDrawingML(barcodeElement.Symbology, dummyCode, out var hasFixedAspectRatio, out var aspectRatio);
            var currentAspectRatio = (double)picWidth/picHeight;
            // With a fixed aspect ratio only the width changes; for example, height 50 and ratio 2
            // give width 100.
            if (hasFixedAspectRatio && aspectRatio != currentAspectRatio) {
                picWidth = (long)(picHeight*aspectRatio);
            }
            var opcDoc = this.CreateFlatOpcDocumentWithDummyBarcodeShape(pathListXmlString, picWidth, picHeight, hasFixedAspectRatio);
            contentControl.Range.InsertXML(opcDoc);
        }

        /// <summary>
        /// Fills a flat OPC template from embedded resources: the size is written in EMU to the
        /// first wp:extent and a:ext elements, both aspect locks are set from hasFixedAspectRatio,
        /// and the generated path list is appended under the first a:custGeom.
        /// </summary>
        private string CreateFlatOpcDocumentWithDummyBarcodeShape(string pathListXmlString, float picWidth, float picHeight, bool hasFixedAspectRatio) {
            XElement flatOpcDoc;
            using (var opcDocStream = UtilityMethods.GetResourceMiscFile("DummyBarcodeShapeOpcDocument.xml", Assembly.GetExecutingAssembly())) {
                flatOpcDoc = XElement.Load(opcDocStream);
            }
            var namespaceManager = new XmlNamespaceManager(new System.Xml.NameTable());
            namespaceManager.AddNamespace("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
            namespaceManager.AddNamespace("a", "http://schemas.openxmlformats.org/drawingml/2006/main");

            // One point is 12700 EMU, so a width of 100 points becomes 1270000.
            var picWidthInEmu = (long)(picWidth*12700); //EMU = 12700
            var picHeightInEmu = (long)(picHeight*12700); //EMU = 12700
            var extentXml = flatOpcDoc.XPathSelectElement("//wp:extent", namespaceManager);
            extentXml.Attribute("cx").Value = picWidthInEmu.ToString();
            extentXml.Attribute("cy").Value = picHeightInEmu.ToString();

            var transform2DXml = flatOpcDoc.XPathSelectElement("//a:ext", namespaceManager);
            transform2DXml.Attribute("cx").Value = picWidthInEmu.ToString();
            transform2DXml.Attribute("cy").Value = picHeightInEmu.ToString();

            var lockingXml = flatOpcDoc.XPathSelectElement("//a:graphicFrameLocks", namespaceManager);
            var spLocksXml = flatOpcDoc.XPathSelectElement("//a:spLocks", namespaceManager);
            lockingXml.Attribute("noChangeAspect").Value = spLocksXml.Attribute("noChangeAspect").Value = (hasFixedAspectRatio ? "1" : "0");
            
            var pathLstXml = XElement.Parse(pathListXmlString);
            flatOpcDoc.XPathSelectElement("//a:custGeom", namespaceManager).Add(pathLstXml);

            return flatOpcDoc.ToString();
        }

        /// <summary>
        /// Keeps the size of the existing barcode picture: the first inline shape is used if there
        /// is one, else a floating shape converted to inline, else 100 by 50 points; the content is
        /// then cleared and an SVG rendering of a sample payload is inserted at that size.
        /// </summary>
        private void UpdateBarcodeDummyShape_SvgPicture(BarcodeElement barcodeElement) {
            ContentControl contentControl;
            if (!this.TaggingElementManager.TryGetContentControlForElement(barcodeElement, out contentControl))  {
                return;
            }

            float picWidth, picHeight;
            var inlineShape = contentControl.Range.InlineShapes.Cast<InlineShape>().FirstOrDefault();
            if (inlineShape != null) {
                picWidth = inlineShape.Width;
                picHeight = inlineShape.Height;
            }
            else {
                InlineShape inlineShapeFromConvertedShape = null;
                if (contentControl.Range.ShapeRange.Count > 0) {
                    inlineShapeFromConvertedShape = contentControl.Range.ShapeRange.ConvertToInlineShape();
                }
                if (inlineShapeFromConvertedShape != null) {
                    picWidth = inlineShapeFromConvertedShape.Width;
                    picHeight = inlineShapeFromConvertedShape.Height;
                }
                else {
                    // No existing shape available to copy size from (default size)
                    picWidth = 100.0f;
                    picHeight = 50.0f;
                }
            }

            // The content is cleared only after the size has been read from the existing shapes.
            contentControl.Range.Delete();

            var dummyCode = BarcodeImageGenerator.GenerateSampleBarcodePayload(barcodeElement.Symbology);
            var svgMarkup = BarcodeImageGenerator.GenerateBarcodeSvgImage(barcodeElement.Symbology, dummyCode, Colors.Black, out var hasFixedAspectRatio, out var aspectRatio);
            var currentAspectRatio = (double)picWidth/picHeight;
            if (hasFixedAspectRatio && aspectRatio != currentAspectRatio) {
                // With a fixed aspect ratio the width follows the height; for example, height 50
                // and ratio 3 give width 150, truncated to a whole number.
                picWidth = (int)(picHeight*aspectRatio);
            }

            var tmpFilePath = Path.GetTempFileName();
            // The markup is written to a path ending in .svg, and that file is the one AddPicture
            // then inserts.
            tmpFilePath = Path.ChangeExtension(tmpFilePath, "svg");
            File.WriteAllText(tmpFilePath, svgMarkup);

            var pic = contentControl.Range.InlineShapes.AddPicture(tmpFilePath);
            pic.Width = picWidth;
            pic.Height = picHeight;
            if (hasFixedAspectRatio) {
                // The aspect lock is only turned on for fixed ratio symbologies; otherwise the
                // picture keeps Word's default.
                pic.LockAspectRatio = MsoTriState.msoTrue;
            }
            File.Delete(tmpFilePath);
        }

        /// <exclude></exclude>
        public void GenerateDocument(SaveOptions saveOptions) {
            // Builds a preview from the live document: the tree is rebuilt, preview data must
            // exist for every data source, and the engine writes a Word or PDF file to the temp
            // folder, which is then opened.
            try {
                this.TaggingElementManager.RebuildElementTree();
            }
            catch (Exception ex) {
                // A failed rebuild is reported but the preview still runs, as the message says.
                NotificationBox.ShowError(String.Format("An error occurred while re-building the element tree. Preview will be generated but the result might not be accurate. Details: {0}", ex.ToString()));
            }

            DataSource dataSourceWithNoPreviewData;
            // The first data source without preview data is named in the warning, and nothing is
            // generated.
            if (!this.ReportEngineService.ValidateAllPreviewDataAvailable(out dataSourceWithNoPreviewData)) {
                NotificationBox.ShowWarning("Data source '" + dataSourceWithNoPreviewData.Name + "' has no preview data. Preview can only be run if all data sources defined on the template have test data set.");
                return;
            }

            // Only Word and PDF save options are supported; any other value throws before a file
            // is created.
            var fileExtension =
                (saveOptions is WordSaveOptions) ? ".docx" :
                (saveOptions is PdfSaveOptions) ? ".pdf" :
                    throw new Exception(String.Format("Invalid or unsupported SaveOptions value '{0}'", saveOptions));

            // A new GUID makes each output name unique, for example a file named Document_
            // followed by the GUID and ".pdf" in the temp folder.
            var destinationFile = String.Format("{0}Document_{1}{2}", System.IO.Path.GetTempPath(), Guid.NewGuid(), fileExtension);
            using (var stream = File.Create(destinationFile)) {
                // The engine reads WordOpenXML, so unsaved edits are included; the using block
                // closes the file before it is opened.
                this.ReportEngineService.GenerateDocument(this.WordDocument.WordOpenXML, stream, saveOptions);
            }
            

            if (saveOptions is WordSaveOptions) {
                // Process.Start opens the file with the application the shell associates with its
                // extension.
                Process.Start(destinationFile);
            }
            else if (saveOptions is PdfSaveOptions) {
                Process.Start(destinationFile);
            }
            else {
                throw new Exception(String.Format("Invalid or unsupported SaveOptions value '{0}'", saveOptions));
            }
        }

        /// <exclude></exclude>
        private void Document_ContentControlAfterAdd(ContentControl newContentControl, Boolean inUndoRedo) {
            // Every added control schedules a deferred tree invalidation, except while
            // AddElementToCurrentRange_Common creates one, since that path rebuilds the tree
            // itself.
            if (!this._suppressDeferredElementTreeRebuild) {
                this.TaggingElementManager.DeferInvalidateElementTree();
            }

            // A control that arrives with a tag outside undo and redo, and whose tag does not
            // match its id and this template document, is treated as copied and pasted from
            // elsewhere.
            if (newContentControl.Tag != null && !inUndoRedo && !this.TaggingElementManager.DoesContentControlTagReflectIdAndTemplateDocument(newContentControl)) {
                this.OnContentControlCopyPasted(newContentControl);
                return;
            }
        }

        /// <exclude></exclude>
        private void OnContentControlCopyPasted(ContentControl newContentControl) {
            // Without a global id in the tag there is no source element to look up, so nothing is
            // copied.
            var gid = this.TaggingElementManager.GetContentControlGlobalId(newContentControl);
            if (String.IsNullOrEmpty(gid)) {
                return;
            }
            Element copiedElement = null;
            // Every open template controller is searched, this one included, and the first element
            // with the same global id is taken as the source.
            foreach (var wtc in WordApplicationController.This.TemplateDocuments) {
                foreach (var element in wtc.Template.GetRegisteredElements()) {
                    if (wtc.TaggingElementManager.GetElementGlobalId(element) == gid) {
                        copiedElement = element;
                        break;
                    }
                }
                if (copiedElement != null) {
                    break;
                }
            }
            if (copiedElement == null) {
                return;
            }
            Element newElement;
            // The pasted control gets an attached element, or a new one is created for it; if
            // neither works, no properties are copied.
            if (!this.TaggingElementManager.TryGetAttachedElementForContentControl(newContentControl, out newElement)) {
                if (!this.TaggingElementManager.TryCreateTaggingElementForContentControl(newContentControl, out newElement)) {
                    return;
                }
            }
            // When the lookup found the very element now attached, there is nothing to copy.
            if (!object.ReferenceEquals(newElement, copiedElement)) {
                newElement.CopyPropertiesFrom(copiedElement);
            }
        }

        /// <exclude></exclude>
        private void Document_ContentControlBeforeDelete(ContentControl oldContentControl, Boolean inUndoRedo) {
            // Every deletion, including undo and redo, schedules a deferred tree invalidation.
            this.TaggingElementManager.DeferInvalidateElementTree();
        }

        private bool LicenseCheckAndReportIfCyledexElementUnallowed(ElementType elementType) {
            return false;
        }
        #endregion

        /// <summary>
        /// Upgrades a legacy to the latest product version.
        /// </summary>
        public void UpgradeLegacyTemplate() {
            // Calling this on a template that is not in legacy mode throws.
            if (!this.Template.LegacyCompatibilityMode) {
                throw new Exception("This template is not in the legacy compatibility mode.");
            }

            int numGroupSortDescriptorsForAutoUpgrade;
            // With no bound Group sort descriptors the upgrade runs at once without asking, and
            // the user is only told afterwards.
            if (this.CanAutoUpgradeLegacyTemplate(out numGroupSortDescriptorsForAutoUpgrade)) {
                // automatically upgrade the legacy template if possible
                this.Template.UpgradeLegacyTemplate();
                OfficeApplicationController.This.RefreshRibbon();
                NotificationBox.ShowInformation("The template has been upgraded to match the modern compatibility level. No content that causes different behavior in the latest product version has been found.");
                return;
            }

            var legacyVersion = new Version(3, 4, 8);
            var modernVersion = new Version(7, 0);
            // For Cyledex_AX the version shown in the warning is the fixed legacy version; for
            // other products it is the template's modified product version.
            var productInfo = this.ProductType == ProductType.Cyledex_AX ? ("Cyledex AX", legacyVersion) : ("Report Engine", Template.ModifiedProductVersion);
            var productName = productInfo.Item1;
            var modifiedProductVersion = productInfo.Item2;
            var nb = new NotificationBox(NotificationType.Question);
            nb.Title = "Legacy Elements Detected";
            var messageText = new StringBuilder();
            messageText.AppendLine($"This template was created with Cyledex designer of version older than {modernVersion}, and contains contents" +
                $" that in Cyledex designer version {modernVersion} causes different behavior:");
            messageText.AppendLine();
            var itemNumber = 0;
            // The numbered list currently has one possible item, so when it applies it is shown as
            // "1) ".
            if (numGroupSortDescriptorsForAutoUpgrade > 0) {
                messageText.Append($"{itemNumber + 1}) ");
                messageText.AppendLine($"This template contains {numGroupSortDescriptorsForAutoUpgrade} Group tagging element(s) with legacy sorting that has been" +
                    $" deprecated with in the product version {modernVersion}. By upgrading this template you will switch to the modern" +
                    $" sorting behavior of Group tagging element which will require you to manually fix all erroneous Group tagging element sorting descriptors.");
                messageText.AppendLine();
                itemNumber++;
            }
            messageText.AppendLine($"You can continue using this template as is while expecting the same results as before.");
            messageText.AppendLine();
            messageText.AppendLine($"IMPORTANT: Upgrade this legacy template only if you are using {productName} version {modifiedProductVersion} or higher." +
                $" If you upgrade the template while using an older version of {productName}, it might not work as expected. If you are not sure" +
                $" which version of {productName} you are using, please contact your system administrator.");
            messageText.AppendLine($"For further clarification or assistance, please contact us at support@vendor.example.");
            messageText.AppendLine();
            messageText.AppendLine($"Do you want to upgrade this legacy template?");
            nb.MessageText = messageText.ToString();
            nb.ShowDialog();
            // Any answer but Yes leaves the template in legacy mode.
            if (nb.Result != NotificationResult.Yes) {
                return;
            }
            // After a confirmed upgrade the ribbon is refreshed and the user is asked to fix the
            // errors shown in the Elements task pane.
            this.Template.UpgradeLegacyTemplate();
            OfficeApplicationController.This.RefreshRibbon();
            NotificationBox.ShowInformation("The template has been upgraded to match the modern compatibility level. Before you continue and use this template, please correct all errors that have appeared in the Elements task pane and make sure the template is thoroughly tested before using it in production to avoid unexpected results.");
        }

        private bool CanAutoUpgradeLegacyTemplate(out int numberOfLegacyGroupSortDescriptors) {
            // Auto upgrade is possible only when the count is zero.
            numberOfLegacyGroupSortDescriptors = this.CanAutoUpgradeLegacyTemplate_GetLegacyGroupTaggingElementSortDescriptors();
            return numberOfLegacyGroupSortDescriptors == 0;
        }

        /// <summary>
        /// Counts Group elements that have at least one sort descriptor with a binding, not the
        /// descriptors themselves; for example, two groups with three bound descriptors each give
        /// 2.
        /// </summary>
        private int CanAutoUpgradeLegacyTemplate_GetLegacyGroupTaggingElementSortDescriptors() {
            return this.Template.GetElements().OfType<GroupElement>().Where(ge => ge.SortDescriptors.Any(sd => sd.Binding != null)).ToList().Count;
        }
    }
}

using Cyledex.Documents.ObjectModel.Properties;
using System;
using System.Linq.Expressions;

namespace Cyledex.Documents.ObjectModel
{
    // Inside the namespace so these win over same-named internal types that Cyledex.Toolkit (referenced,
    // with InternalsVisibleTo) declares in the global namespace.
    using Cyledex.Documents.ObjectModel.Properties;

    /// <summary>
    /// Represents a section of a body that can be sized and formatted independently from other body sections.
    /// </summary>
    public class Section : DocumentObject
    {
        /// <summary>
        /// Without an explicit value, a section starts on a new page. Unlike the other keys here,
        /// this one is private.
        /// </summary>
        private static readonly PropertyKey<SectionStart> StartProperty
            = CreateProperty<Section, SectionStart>(x => x.Start, SectionStart.NewPage);

        /// <summary>
        /// HeadersFooters and PageSetup each default to a fresh instance from the factory. They are
        /// registered as tree nodes owned by the section.
        /// </summary>
        internal static readonly PropertyKey<HeaderFooterSet> HeadersFootersProperty =
            CreateProperty<Section, HeaderFooterSet>(x => x.HeadersFooters, _ => new HeaderFooterSet(), PropertyKind.TreeNode);

        internal static readonly PropertyKey<PageSetup> PageSetupProperty =
            CreateProperty<Section, PageSetup>(x => x.PageSetup, _ => new PageSetup(), PropertyKind.TreeNode);

        /// <summary>
        /// Defaults to false, so the first page uses the default header and footer unless this is
        /// set.
        /// </summary>
        internal static readonly PropertyKey<bool> FirstPageHeaderFooterDiffersProperty
            = CreateProperty<Section, bool>(x => x.FirstPageHeaderFooterDiffers, false);

        internal static readonly PropertyKey<PaperSourceSettings> PaperSourceSettingsProperty =
            CreateProperty<Section, PaperSourceSettings>(x => x.PaperSourceSettings, PropertyKind.TreeNode);

        /// <summary>
        /// Initializes a new instance of the <see cref="Section"/> class.
        /// </summary>
        public Section()
        {
        }

        /// <summary>
        /// Represents section start information.
        /// </summary>
        public SectionStart Start
        {
            get { return GetValue<SectionStart>(StartProperty); }
            set { SetValue(StartProperty, value); }
        }

        /// <summary>
        /// Represents headers and footers of a section.
        /// </summary>
        public HeaderFooterSet HeadersFooters
        {
            get { return GetValue<HeaderFooterSet>(HeadersFootersProperty); }
            set { SetValue(HeadersFootersProperty, value); }
        }

        /// <summary>
        /// Represents page setup of a section.
        /// </summary>
        public PageSetup PageSetup
        {
            get { return GetValue<PageSetup>(PageSetupProperty); }
            set { SetValue(PageSetupProperty, value); }
        }

        /// <summary>
        /// Set to true to instruct that the first page of the section uses a different header/footer from the subsequent section pages.
        /// </summary>
        public bool FirstPageHeaderFooterDiffers
        {
            get { return GetValue<bool>(FirstPageHeaderFooterDiffersProperty); }
            set { SetValue(FirstPageHeaderFooterDiffersProperty, value); }
        }

        /// <summary>
        /// Gets or sets the printer trays of the section's pages.
        /// </summary>
        public PaperSourceSettings PaperSourceSettings
        {
            get { return GetValue(PaperSourceSettingsProperty); }
            set { SetValue(PaperSourceSettingsProperty, value); }
        }
    }

    /// <summary>
    /// Represents the presence of a section break in the Body of a document.
    /// </summary>
    public class SectionBreak : Element
    {
        /// <summary>
        /// This stays null when the break is created through the internal parameterless
        /// constructor.
        /// </summary>
        private Section section;

        internal SectionBreak()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionBreak"/> class with the specified section.
        /// </summary>
        /// <param name="section">The section that follows the section break.</param>
        public SectionBreak(Section section)
        {
            this.section = section;
        }

        /// <summary>
        /// Represents the section that follows the section break.
        /// </summary>
        public Section Section => section;

        /// <summary>
        /// When overridden in the derived class, provides custom logic when the parent of the document object has changed.
        /// </summary>
        /// <param name="changedAncestor">Previous parent of this document object.</param>
        protected override void OnAncestorChanged(DocumentObject changedAncestor)
        {
            // Only the nearest Story ancestor is examined. A break that is not yet under any Story
            // passes without error.
            Story parent = FindAncestor<Story>();

            // A section break may sit only in a Body. Inside any other Story it throws, and the
            // message names that Story's runtime type.
            if (parent != null && !(parent is Body))
            {
                throw new Exception(string.Format(Strings.ThePropertyCannotBeUsedUnlessTheSectionBreakIsAParentOfAnotherBody, nameof(SectionBreak), parent.GetType().Name));
            }
        }

        /// <summary>
        /// Removes the section break from the old document and inserts it into the new document when the owning document changes.
        /// </summary>
        /// <param name="oldDocument">The old document.</param>
        /// <param name="newDocument">The new document.</param>
        internal override void OnOwnerDocumentChanged(Document oldDocument, Document newDocument)
        {
            // The break unregisters from the old document before it registers with the new one.
            // Either document may be null when the break is detached or attached.
            if (oldDocument != null)
            {
                oldDocument.RemoveSectionBreak(this);
            }

            if (newDocument != null)
            {
                newDocument.InsertSectionBreak(this);
            }
        }

        /// <summary>
        /// Copies the value of each property in <see cref="SectionBreak" /> to its corresponding property in the specified <paramref name="other" /> that has the same name.
        /// </summary>
        /// <param name="other">The other <see cref="DocumentObject" />.</param>
        /// <param name="docCloneContext">The clone options containing information from the source document.</param>
        internal override void OnCreateCopy(DocumentObject other, CloneContext docCloneContext)
        {
            // The section is cloned with the same context rather than shared, so the copied break
            // owns its own Section.
            base.OnCreateCopy(other, docCloneContext);
            ((SectionBreak) other).section = (Section) section.CloneWithContext(docCloneContext);
        }
    }
}

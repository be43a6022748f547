using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.TemplateManagement;

namespace Cyledex.Toolkit.Reporting.Word.Model
{
	/// <summary>
	/// Contains members that can be used to get and set all attached properties that are defined by the <b>Cyledex Toolkit For Word</b>
	/// for various types of <see cref="Element"/> objects.
	/// </summary>
	internal class AttachedProperties : TemplateManagement.AttachedProperties
	{
		/// <summary>
		/// Identifies the <see cref="Word.Model.RepeatMode"/> attached property that allows the <b>start</b> and <b>end</b> markers of a
		/// <see cref="RepeaterElement"/> to be transformed into <b>StructuredDocumentTagRow</b> content controls in order to make it possible
		/// to support <b>repeating table rows</b>, <b>repeating sections</b> and, even more complex cases, where a
		/// <b>table row repeater</b> and <b>section repeater</b> are combined.
		/// </summary>
		/// <value>
		/// The attached property identifier.
		/// </value>
		public static AttachedProperty<RepeaterElement, RepeatMode> RepeatMode { get; } =
			new AttachedProperty<RepeaterElement, RepeatMode>(nameof(RepeatMode), AttachedPropertyFlags.All, () => Model.RepeatMode.Auto);

		/// <summary>
		/// Identifies the <see cref="Model.SectionRepeatMode"/> attached property that allows the <b>start</b> and <b>end</b> markers of a
		/// <see cref="RepeaterElement"/> to be transformed into <b>StructuredDocumentTagBlock</b>/<b>StructuredDocumentTagRow</b> content
		/// controls in order to make it possible to support <b>repeating sections</b>, <b>repeating table rows</b>, and, especially, very
		/// complex cases, where a <b>section repeater</b> and <b>table row repeater</b> are combined.
		/// The <b>SectionRepeatMode</b> attached property is identical to the <see cref="RepeatMode"/> property, and must be used with
		/// <b>Sections</b> only.
		/// </summary>
		/// <value>
		/// The attached property identifier.
		/// </value>
		public static AttachedProperty<RepeaterElement, SectionRepeatMode> SectionRepeatMode { get; } =
			new AttachedProperty<RepeaterElement, SectionRepeatMode>(nameof(SectionRepeatMode), AttachedPropertyFlags.All, () => Model.SectionRepeatMode.ExitSection);
	}
}

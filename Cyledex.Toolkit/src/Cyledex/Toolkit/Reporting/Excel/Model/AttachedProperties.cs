/*
 * Declares the Excel-specific attached properties that template elements can carry. These are the
 * named-range or shape tag of an element, and the direction and mode of a repeater. All four are
 * flagged to propagate through child elements.
 */
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.TemplateManagement;

namespace Cyledex.Toolkit.Reporting.Excel.Model;

internal class AttachedProperties : TemplateManagement.AttachedProperties
{
    public static AttachedProperty<Element, TaggingElementNamedRange> TaggingElementNamedRange { get; } = new AttachedProperty<Element, TaggingElementNamedRange>(nameof(TaggingElementNamedRange), AttachedPropertyFlags.PropagateThroughChildElements);

    public static AttachedProperty<Element, TaggingElementShape> TaggingElementShape { get; } = new AttachedProperty<Element, TaggingElementShape>(nameof(TaggingElementShape), AttachedPropertyFlags.PropagateThroughChildElements);

    /// <summary>
    /// The factory passed here supplies TopDown as the default direction value.
    /// </summary>
    public static AttachedProperty<RepeaterElement, RepeatDirection> RepeatDirection { get; } = new AttachedProperty<RepeaterElement, RepeatDirection>(nameof(RepeatDirection), AttachedPropertyFlags.PropagateThroughChildElements, () => Model.RepeatDirection.TopDown);

    /// <summary>
    /// The factory here supplies Push as the default mode value.
    /// </summary>
    public static AttachedProperty<RepeaterElement, RepeatMode> RepeatMode { get; } = new AttachedProperty<RepeaterElement, RepeatMode>(nameof(RepeatMode), AttachedPropertyFlags.PropagateThroughChildElements, () => Model.RepeatMode.Push);
}

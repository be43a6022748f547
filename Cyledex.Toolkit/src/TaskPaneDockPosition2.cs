/*
 * Gives the text form of each task pane dock position for serialization.
 */
using Cyledex;
using Cyledex.Xml;
using Cyledex.Toolkit.Reporting.TemplateManagement;

internal sealed class TaskPaneDockPosition2 : EnumSerialization<TaskPaneDockPosition2, TaskPaneDockPosition>
{
    protected override string Map(TaskPaneDockPosition value)
    {
        // Each of the five named positions maps to its own decoded string; any other enum value,
        // such as a cast integer, throws InvalidValueException.
        switch (value)
        {
            case TaskPaneDockPosition.Bottom: return ResourceStrings2.DecodeString(1197256190);
            case TaskPaneDockPosition.Floating: return ResourceStrings2.DecodeString(1197256139);
            case TaskPaneDockPosition.Left: return ResourceStrings2.DecodeString(1197256154);
            case TaskPaneDockPosition.Right: return ResourceStrings2.DecodeString(1197256145);
            case TaskPaneDockPosition.Top: return ResourceStrings2.DecodeString(1197255981);

            default: throw new InvalidValueException<TaskPaneDockPosition>(value);
        }
    }
}

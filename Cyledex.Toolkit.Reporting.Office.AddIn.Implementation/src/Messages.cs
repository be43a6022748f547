using CommunityToolkit.Mvvm.Messaging.Messages;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    // Messages a template controller sends to the view models of its panes and forms.

    /// <summary>The element selected in the document or the element tree; null for none.</summary>
    public class SelectedElementChangedMessage : ValueChangedMessage<Element>
    {
        public SelectedElementChangedMessage(Element value) : base(value) { }
    }

    /// <summary>The element tree changed; Value tells whether the tree's view models must be built anew.</summary>
    public class ElementTreeRebuiltMessage : ValueChangedMessage<bool>
    {
        public ElementTreeRebuiltMessage(bool needsRebuildViewModels) : base(needsRebuildViewModels) { }
    }

    public class DataSourcesChangedMessage
    {
    }

    public class UserExperienceModeChangedMessage
    {
    }

    /// <summary>Something in the template changed; SourceObject is the template or the object that changed.</summary>
    public class TemplateChangedMessage
    {
        public TemplateChangedMessage(object sourceObject)
        {
            SourceObject = sourceObject;
        }

        public object SourceObject { get; }
    }

    public class TaskPaneVisibilityChangedMessage
    {
        public TaskPaneVisibilityChangedMessage(TaskPaneManager taskPaneManager)
        {
            TaskPaneManager = taskPaneManager;
        }

        public TaskPaneManager TaskPaneManager { get; }
    }

    public class PreviewCultureChangedMessage
    {
    }

    public class DocumentSelectionChangedMessage
    {
    }
}

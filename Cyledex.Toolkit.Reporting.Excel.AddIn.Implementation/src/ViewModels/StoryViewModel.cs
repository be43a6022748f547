using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.TemplateManagement;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn.ViewModels
{
    /// <summary>
    /// Tree node for the story of one worksheet; its children are the sheet's top-level elements.
    /// </summary>
    public class StoryViewModel : TreeViewItemViewModel, IStoryViewModel
    {
        internal StoryViewModel(UIServices uiServices, Story story)
            : base(story)
        {
            UIServices = uiServices;
        }

        public static IEnumerable<IStoryViewModel> GetStoryViewModels(OfficeTemplate template, UIServices uiServices)
        {
            return template.Stories.GetDescendantStories().Select(s => new StoryViewModel(uiServices, s)).ToList();
        }

        public UIServices UIServices { get; }

        public Story Story => (Story)ModelObject;

        /// <summary>
        /// The worksheet's name.
        /// </summary>
        public override string Text => UIServices.TemplateController.GetCaptionForStory(Story);

        /// <summary>
        /// Sheets sort as the workbook orders them: the controller keeps the template's stories in that order.
        /// </summary>
        int IComparable<IStoryViewModel>.CompareTo(IStoryViewModel other)
        {
            var stories = ((OfficeTemplate)Story.OwnerTemplate).Stories;
            return stories.IndexOf(Story).CompareTo(stories.IndexOf(other.Story));
        }

        protected override IEnumerable<TreeViewItemViewModel> OnLoadChildren()
        {
            foreach (Element element in Story.Elements)
                yield return new ElementViewModel(UIServices, element);
        }
    }
}

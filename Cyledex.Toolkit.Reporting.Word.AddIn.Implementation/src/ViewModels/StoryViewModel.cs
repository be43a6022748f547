/*
 * Tree-view node for one story of a template, used to list and order the stories.
 * GetStoryViewModels wraps every descendant story of the template in the order they are returned.
 * The story type comes from the identifier, and comparison puts the body first, then side stories
 * ordered by index and then by a fixed header and footer weight. Children are loaded as element
 * view models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Toolkit.Reporting.Word.Model;

namespace Cyledex.Toolkit.Reporting.Word.AddIn.ViewModels
{
    public class StoryViewModel : TreeViewItemViewModel, IStoryViewModel
    {
        internal StoryViewModel(UIServices uiServices, Story story)
            : base(story)
        {
            UIServices = uiServices;
        }

        public static ObservableCollection<StoryViewModel> GetStoryViewModels(OfficeTemplate template, UIServices uiServices)
        {
            // No sorting happens here; any ordering relies on the IComparable implementation
            // below.
            return new ObservableCollection<StoryViewModel>(template.Stories.GetDescendantStories().Select(s => new StoryViewModel(uiServices, s)));
        }

        public UIServices UIServices { get; }

        /// <summary>
        /// ModelObject holds the story passed to the base constructor.
        /// </summary>
        public Story Story => (Story)ModelObject;

        private OfficeTemplate Template => (OfficeTemplate)Story.OwnerTemplate;

        public IStoryIdentifier StoryIdentifier => Story.Identifier;

        /// <summary>
        /// A body identifier maps to Body and a side identifier carries its own type; any other
        /// identifier throws whenever IsBody, IsHeader or IsFooter is read.
        /// </summary>
        private StoryType StoryType =>
            Story.Identifier switch
            {
                BodyStoryIdentifier => StoryType.Body,
                SideStoryIdentifier identifier => identifier.StoryType,
                _ => throw new Exception($"Invalid story identifier '{Story.Identifier.GetType()}'.")
            };

        public bool IsBody => StoryType == StoryType.Body;

        public bool IsHeader => StoryType == StoryType.HeaderFirstPage || StoryType == StoryType.HeaderEvenPages || StoryType == StoryType.HeaderDefault;

        public bool IsFooter => StoryType == StoryType.FooterFirstPage || StoryType == StoryType.FooterEvenPages || StoryType == StoryType.FooterDefault;

        public string Caption => UIServices.TemplateController.GetCaptionForStory(Story);

        public override string Text => Caption;

        int IComparable<IStoryViewModel>.CompareTo(IStoryViewModel? other)
        {
            // other must not be null, since its Story is dereferenced during the comparison.
            return CompareStoryIdentifiers(this, other!);
        }

        /// <summary>
        /// Index outranks type: header of index 1 against footer of index 0 returns 1, while on the
        /// same index HeaderDefault (2) against FooterFirstPage (4) returns -1; two body stories
        /// return 0.
        /// </summary>
        private static int CompareStoryIdentifiers(IStoryViewModel story1, IStoryViewModel story2)
        {
            if (story1.Story.Identifier is BodyStoryIdentifier && story2.Story.Identifier is not BodyStoryIdentifier)
                return -1;
            if (story1.Story.Identifier is not BodyStoryIdentifier && story2.Story.Identifier is BodyStoryIdentifier)
                return 1;

            if (story1.Story.Identifier is not SideStoryIdentifier identifier1 ||
                story2.Story.Identifier is not SideStoryIdentifier identifier2)
            {
                return 0;
            }

            if (identifier1.Index < identifier2.Index)
                return -1;
            if (identifier1.Index > identifier2.Index)
                return 1;

            int sortingWeight1 = GetStoryTypeSortingWeight(identifier1.StoryType);
            int sortingWeight2 = GetStoryTypeSortingWeight(identifier2.StoryType);

            if (sortingWeight1 < sortingWeight2)
                return -1;
            if (sortingWeight1 > sortingWeight2)
                return 1;

            return 0;
        }

        /// <summary>
        /// Headers sort before footers, first page before default before even pages; unknown types
        /// get 7 and sort last.
        /// </summary>
        private static int GetStoryTypeSortingWeight(StoryType storyType) => storyType switch
        {
            StoryType.Body => 0,
            StoryType.HeaderFirstPage => 1,
            StoryType.HeaderDefault => 2,
            StoryType.HeaderEvenPages => 3,
            StoryType.FooterFirstPage => 4,
            StoryType.FooterDefault => 5,
            StoryType.FooterEvenPages => 6,
            _ => 7,
        };

        /// <summary>
        /// Runs lazily and yields one ElementViewModel per element in the story's Elements.
        /// </summary>
        protected override IEnumerable<TreeViewItemViewModel> OnLoadChildren()
        {
            foreach (Element element in Story.Elements)
                yield return new ElementViewModel(UIServices, element);
        }
    }
}

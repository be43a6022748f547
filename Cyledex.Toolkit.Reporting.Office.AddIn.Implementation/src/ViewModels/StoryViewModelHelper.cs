/*
 * Builds and keeps in sync the collection of story view models for an Office template.
 * GetStoryViewModels creates a new collection for stories that have elements.
 * UpdateStoryViewModels reconciles an existing collection in place: it adds view models for new
 * stories, refreshes each story's element view models, removes view models whose story is gone,
 * then sorts and expands the collection.
 */
using Cyledex.Toolkit.Reporting.TemplateManagement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    internal static class StoryViewModelHelper
    {
        public static ObservableCollection<IStoryViewModel> GetStoryViewModels(OfficeTemplate template, UIServices uiServices)
        {
            return new ObservableCollection<IStoryViewModel>(template.Stories.GetDescendantStories()
                .Where(s => s.Elements.Any())
                .Select(s => UIArtifactProvider.This.CreateStoryViewModel(uiServices, s)));
        }

        public static void UpdateStoryViewModels(ObservableCollection<IStoryViewModel> storyViewModels, OfficeTemplate template, UIServices uiServices)
        {
            var stories = template.Stories.GetDescendantStories();

            foreach (var story in stories)
            {
                // Matching is by story identifier; SingleOrDefault throws if two view models share
                // one.
                var storyViewModel = storyViewModels.SingleOrDefault(vm => vm.Story.Identifier.Equals(story.Identifier));
                if (storyViewModel == null)
                {
                    // not existent -> create new
                    storyViewModel = UIArtifactProvider.This.CreateStoryViewModel(uiServices, story);
                    storyViewModels.Add(storyViewModel);
                }

                ElementViewModel.UpdateElementViewModels(storyViewModel.Children, story.Elements, uiServices);
            }

            // existent, but no more present in the updated template -> remove
            var storyIdentifiersToRemove = storyViewModels
                .Where(vm => !stories.Any(s => s.Identifier.Equals(vm.Story.Identifier)))
                .Select(vm => vm.Story.Identifier)
                .ToArray();
            // Identifiers are gathered into an array first so the collection is not changed while
            // the query over it is still being enumerated.
            for (int i = 0; i < storyIdentifiersToRemove.Length; i++)
            {
                var storyIdentifierToRemove = storyIdentifiersToRemove[i];
                var storyViewModelToRemove = storyViewModels.Single(vm => vm.Story.Identifier.Equals(storyIdentifierToRemove));
                storyViewModels.Remove(storyViewModelToRemove);
            }

            SortObservableCollection(storyViewModels);

            storyViewModels.Expand();
        }

        /// <summary>
        /// Sorts in place with Move, so the collection raises move notifications instead of being
        /// replaced; T's default comparer decides the order. For [C,A,B]: A moves from 1 to 0
        /// giving [A,C,B], then B moves from 2 to 1 giving [A,B,C].
        /// </summary>
        public static void SortObservableCollection<T>(ObservableCollection<T> collection)
        {
            List<T> itemList = new List<T>(collection);
            itemList.Sort();
            for (int i = 0; i < itemList.Count; i++)
                collection.Move(collection.IndexOf(itemList[i]), i);
        }
    }
}

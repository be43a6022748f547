/*
 * Word add-in implementation of the UI artifacts: pack URIs for views and resources in this
 * assembly, a single service lookup, story view model creation, and property grid view models for
 * list and group elements.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Toolkit.Reporting.Word.AddIn.ViewModels;

namespace Cyledex.Toolkit.Reporting.Word.AddIn
{
    public class WordUIArtifactProvider : UIArtifactProvider
    {
        public WordUIArtifactProvider()
        {
        }

        /// <summary>
        /// A new Uri is created on each access; it points to a XAML component inside this assembly.
        /// </summary>
        public override Uri TaggingElementTreeStoryView =>
            new Uri("pack://application:,,,/Cyledex.Toolkit.Reporting.Word.AddIn.Implementation;component/Views/ModelObjects/HDT_StoryViewModel.xaml");

        public override Uri SharedValuesResource => new Uri("pack://application:,,,/Cyledex.Toolkit.Reporting.Word.AddIn.Implementation;component/Styles/SharedValues.xaml");

        public override Uri PropertyGridDataTemplatesResource => new Uri(
            "pack://application:,,,/Cyledex.Toolkit.Reporting.Word.AddIn.Implementation;component/Views/PropertyGrid/PropertyGridDataTemplates.xaml");

        /// <summary>
        /// Only IVisualFormatControlIconSelector is served, as the shared Instance; any other type
        /// throws.
        /// </summary>
        public override T GetService<T>()
        {
            if (typeof(T) == typeof(IVisualFormatControlIconSelector))
                return (T)(object)VisualFormatControlIconSelector.Instance;

            throw new Exception($"Unexpected type '{typeof(T)}'.");
        }

        public override IEnumerable<IStoryViewModel> GetStoryViewModels(OfficeTemplate template, UIServices uiServices) => StoryViewModel.GetStoryViewModels(template, uiServices);

        public override IStoryViewModel CreateStoryViewModel(UIServices uiServices, Story story) => new StoryViewModel(uiServices, story);

        /// <summary>
        /// Lists and groups get their property grid view models; every other element type returns
        /// false with a null view model.
        /// </summary>
        public override bool TryProvideElementPropertyGridViewModel(Element element, OfficeTemplateController templateController,
            [NotNullWhen(true)] out ViewModelBase? viewModel)
        {
            switch (element)
            {
                case ListElement listElement:
                    viewModel = new ListElementPropertyGridViewModel(listElement, templateController);
                    return true;
                case GroupElement groupElement:
                    viewModel = new GroupElementPropertyGridViewModel(groupElement, templateController);
                    return true;
                default:
                    viewModel = null;
                    return false;
            }
        }
    }
}

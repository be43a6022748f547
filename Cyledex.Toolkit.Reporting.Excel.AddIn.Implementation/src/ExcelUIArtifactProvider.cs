/*
 * Supplies the Excel-specific UI pieces that the shared Office add-in requests through its
 * UIArtifactProvider base. These are WPF resource dictionary locations as pack URIs, a single
 * service, story view models, and property grid view models for tagging elements. The story view
 * model members only forward to the Excel StoryViewModel type. Property grid view models are
 * picked by the runtime type of the element, and each is built with the template controller it
 * needs to edit that element.
 */
using Cyledex.Toolkit.Reporting.Excel.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.AddIn;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn
{
    public class ExcelUIArtifactProvider : UIArtifactProvider
    {
        public ExcelUIArtifactProvider()
            : base() {}

        /// <summary>
        /// Each get builds a new pack URI into this implementation assembly's component resources;
        /// the Uri constructor does not check that the XAML file exists.
        /// </summary>
        public override Uri TaggingElementTreeStoryView
        {
            get
            {
                return new Uri($"pack://application:,,,/Cyledex.Toolkit.Reporting.Excel.AddIn.Implementation;component/Views/ModelObjects/HDT_StoryViewModel.xaml");
            }
        }

        public override Uri SharedValuesResource
        {
            get
            {
                return new Uri($"pack://application:,,,/Cyledex.Toolkit.Reporting.Excel.AddIn.Implementation;component/Styles/SharedValues.xaml");
            }
        }

        public override Uri PropertyGridDataTemplatesResource
        {
            get
            {
                return new Uri($"pack://application:,,,/Cyledex.Toolkit.Reporting.Excel.AddIn.Implementation;component/Views/PropertyGrid/PropertyGridDataTemplates.xaml");
            }
        }

        /// <summary>
        /// Only IVisualFormatControlIconSelector is served, as its shared Instance, and any other T
        /// throws, so callers cannot probe here for optional services. The cast goes through object
        /// because a concrete type cannot be cast straight to an unconstrained type parameter.
        /// </summary>
        public override T GetService<T>()
        {
            if (typeof(T) == typeof(IVisualFormatControlIconSelector))
            {
                return (T)(object)VisualFormatControlIconSelector.Instance;
            }

            throw new Exception($"Unexpected type '{typeof(T)}'.");
        }

        public override IEnumerable<IStoryViewModel> GetStoryViewModels(OfficeTemplate template, UIServices uiServices)
            => ViewModels.StoryViewModel.GetStoryViewModels(template, uiServices);

        public override IStoryViewModel CreateStoryViewModel(UIServices uiServices, Story story)
            => new ViewModels.StoryViewModel(uiServices, story);

        /// <summary>
        /// Cases are tested top to bottom, so if one of these element types derives from another,
        /// the first listed case wins. Unsupported elements yield false with a null view model,
        /// which keeps the NotNullWhen(true) contract.
        /// </summary>
        public override bool TryProvideElementPropertyGridViewModel(Element element, OfficeTemplateController templateController, [NotNullWhen(true)] out ViewModelBase viewModel)
        {
            switch (element)
            {
                case FieldElement fieldElement:
                    {
                        viewModel = new FieldElementPropertyGridViewModel(fieldElement, templateController);
                        return true;
                    }
                case ListElement listElement:
                    {
                        viewModel = new ListElementPropertyGridViewModel(listElement, templateController);
                        return true;
                    }
                case GroupElement groupElement:
                    {
                        viewModel = new GroupElementPropertyGridViewModel(groupElement, templateController);
                        return true;
                    }
                case SummaryFieldElement summaryFieldElement:
                    {
                        viewModel = new SummaryFieldElementPropertyGridViewModel(summaryFieldElement, templateController);
                        return true;
                    }
                default:
                    {
                        viewModel = null;
                        return false;
                    }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    public interface ITreeViewItemViewModel
    {
        TreeViewItemViewModel Parent { get; }
        IList<TreeViewItemViewModel> Children { get; }
        bool IsExpanded { get; set; }
        bool IsSelected { get; set; }
        TreeViewItemViewModel FindByModelObject(object modelObject);
        void EnsureDescendants(int depth);
        void ApplyFilter(string filterText);
        void ClearFilter();
    }

    /// <summary>
    /// A story (body, header, footer, worksheet) at the top of the element tree.
    /// </summary>
    public interface IStoryViewModel : ITreeViewItemViewModel, IComparable<IStoryViewModel>
    {
        Story Story { get; }
        bool IsActive { get; set; }
    }

    public interface ISelectableItemViewModel
    {
        bool IsSelected { get; set; }
    }

    public interface ILabelViewModel
    {
        Label Label { get; }
        string LabelDisplayName { get; }
    }

    /// <summary>
    /// A node of a data source's schema tree that a binding path or a label can be picked from.
    /// </summary>
    public interface IDataSchemaNodeViewModel : ILabelViewModel, ITreeViewItemViewModel
    {
        DataSchemaNodeViewModelUsage Usage { get; }
        string LabelCode { get; }
        bool CanSelectForBindingPath { get; }
        string GetSchemaPath();
        string GetScriptForCurrentSchemaPath();
        void SelectSchemaPath(string schemaPath);
    }

    /// <summary>
    /// The schema part of the data-source dialog for one user format.
    /// </summary>
    public interface IDataSourceSchemaViewModel
    {
        DataSourceViewModel DataSourceViewModel { get; }
    }
}

/*
 * Wraps one report data source as a tree node for the add-in's WPF views. Create builds one node
 * per data source of the template. Each node listens to its data source for a Schema change and to
 * the template's preview data for changes. On a Schema change the node discards and reloads its
 * children, which OnLoadChildren builds from the scripting-engine schema as XPath root elements or
 * a single Power Fx root type. UserFormat and IsSchemaSet are computed from the schema on every
 * read, so the handlers only raise change notifications for them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

using D = Cyledex.Toolkit.Reporting;
using DM = Cyledex.Toolkit.Reporting.Model;
using DMPF = Cyledex.Toolkit.Reporting.Model.PowerFx.ScriptingEngineData;
using DMXP = Cyledex.Toolkit.Reporting.Model.XPath.ScriptingEngineData;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    public class DataSourceViewModel : TreeViewItemViewModel
    {
        private readonly DM.DataSource _dataSource;

        #region Constructors

        public DataSourceViewModel(DM.DataSource dataSource, OfficeTemplateController templateController)
            : base(dataSource)
        {
            _dataSource = dataSource;

            // This subscription is what makes a later Schema assignment rebuild the tree through
            // OnDataSourcePropertyChanged.
            _dataSource.PropertyChanged += OnDataSourcePropertyChanged;

            TemplateController = templateController;

            // Preview changes are raised for the whole template, so the handler filters them down
            // to this data source.
            TemplateController.Template.PreviewData.PreviewDataChanged += OnPreviewDataChanged;
        }

        public static ObservableCollection<DataSourceViewModel> Create(OfficeTemplateController templateController)
        {
            // Builds one view model per data source, in the template's order, and all of them
            // share the same controller.
            return new ObservableCollection<DataSourceViewModel>(templateController.Template.DataSources.Select(ds => new DataSourceViewModel(ds, templateController)));
        }

        #endregion

        #region Internal properties

        private OfficeTemplateController TemplateController { get; }

        #endregion

        #region Public properties

        public DM.DataSource DataSource => _dataSource;

        /// <summary>
        /// A new one-element array holding this node is built on every read.
        /// </summary>
        public IEnumerable<DataSourceViewModel> AsSelfCollection => new DataSourceViewModel[] { this };

        public override string Text => _dataSource.Name;

        /// <summary>
        /// The value depends on the runtime type of the schema: an XML schema gives Xml, a .NET
        /// object schema gives DotNetObject and no schema gives Unknown. Any other schema type
        /// throws.
        /// </summary>
        public DataSourceUserFormat UserFormat => DataSource.Schema switch
        {
            DM.XmlDataSourceSchema => DataSourceUserFormat.Xml,
            DM.DataSources.DotNetObject.DotNetObjectDataSourceSchema => DataSourceUserFormat.DotNetObject,
            null => DataSourceUserFormat.Unknown,
            _ => throw new System.Exception("Unsupported user-specified data source format.")
        };

        public bool IsSchemaSet => DataSource.Schema != null;

        public bool IsPreviewDataSet
        {
            get { return false; }
        }

        public Brush DataSourceIconColor
        {
            get
            {
                var color = DataSource.GetAttachedPropertyValue<DM.DataSource, Documents.Color>(D.TemplateManagement.AttachedProperties.IconColor);
                // An attached color equal to Color.FromArgb(0) is shown as black instead.
                if (color == Documents.Color.FromArgb(0))
                {
                    color = Documents.Colors.Black;
                }

                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
            }
        }
        #endregion

        #region Overrides
        protected override IEnumerable<TreeViewItemViewModel> OnLoadChildren()
        {
            if (_dataSource.Schema == null)
            {
                yield break;
            }

            // The children come from the scripting-engine schema, not from Schema itself. A schema
            // of any other engine type yields no children.
            switch (_dataSource.ScriptingEngineSchema)
            {
                case DMXP.XPathEngineDataSourceSchema xpath:
                    // Each root XPath element becomes a child node, built with the controller's
                    // current user experience mode.
                    var children = DxsObjectViewModel.CreateCollection(TemplateController, xpath.RootDxsElements, false, TemplateController.UserExperienceMode);
                    foreach (DxsObjectViewModel dxsElementViewModel in children)
                    {
                        yield return dxsElementViewModel;
                    }
                    yield break;

                case DMPF.PowerFxEngineDataSourceSchema powFx:
                    // Power Fx contributes a single child for the root value type.
                    yield return new PowerFxTypeViewModel(TemplateController, powFx.RootValueType, false);
                    yield break;
            };
        }

        #endregion

        #region Event Handlers

        void OnDataSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Schema")
            {
                // Only a Schema change matters here. The children are reset before EnsureChildren
                // so the load runs again against the new schema. IsSchemaSet and UserFormat are
                // announced again because both are computed from the schema.
                ResetChildren();
                EnsureChildren();
                Expand(2);
                OnPropertyChanged(nameof(IsSchemaSet));
                OnPropertyChanged(nameof(UserFormat));
            }
        }
        void OnPreviewDataChanged(object sender, D.TemplateManagement.PreviewChangedEventArgs e)
        {
            // Events for the template's other data sources are ignored.
            if (DataSource != e.DataSource)
            {
                return;
            }

            OnPropertyChanged("IsPreviewDataSet");
        }
        #endregion
    }

}

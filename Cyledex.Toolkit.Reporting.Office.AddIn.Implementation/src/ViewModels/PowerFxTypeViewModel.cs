using Cyledex.Toolkit.PowerFx;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx.ScriptingEngineData;
using Microsoft.PowerFx.Types;
using System.Collections.Generic;
using System.Linq;
using DataSource = Cyledex.Toolkit.Reporting.Model.DataSource;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    using Model = Cyledex.Toolkit.Reporting.Model;
    /// <summary>
    /// Represents a data source or a <see cref="Model.PowerFx.PowerFxResult"/> as a tree view model.
    /// </summary>
    internal class PowerFxTypeViewModel : TreeViewItemViewModel, IDataSchemaNodeViewModel
    {
        /// <summary>
        /// The char and string forms must stay the same separator; schema paths are split and
        /// joined with it.
        /// </summary>
        internal const char LABEL_MEMBER_PATH_SEPARATOR_CHAR = '/';
        internal const string LABEL_MEMBER_PATH_SEPARATOR = "/";

        /// <summary>
        /// Suffix marking a path segment as a collection, e.g. "Orders[]".
        /// </summary>
        internal const string LABEL_MEMBER_PATH_COLLECTION_ITEM = "[]";

        /// <summary>
        /// Constructor for root view model.
        /// </summary>
        public PowerFxTypeViewModel(OfficeTemplateController templateController, FormulaType type, bool showLabelInfo) : base(type)
        {
            TemplateController = templateController;
            Type = type;
            ShowLabelInfo = showLabelInfo;
        }

        /// <summary>
        /// Yields zero items instead of a null entry when the data source has no Power Fx schema.
        /// </summary>
        public static IEnumerable<PowerFxTypeViewModel> CreateCollectionForDataSource(OfficeTemplateController templateController, DataSource dataSource, bool showLabelInfo)
        {
            var pfxRootViewModel = CreateForDataSource(templateController, dataSource, showLabelInfo);
            if (pfxRootViewModel == null)
            {
                yield break;
            }

            yield return pfxRootViewModel;
        }

        public static PowerFxTypeViewModel CreateForDataSource(OfficeTemplateController templateController, DataSource dataSource, bool showLabelInfo)
        {
            // Data sources with a non Power Fx schema get no tree; callers must handle the null.
            var scriptingEngineSchema = dataSource.ScriptingEngineSchema as PowerFxEngineDataSourceSchema;
            if (scriptingEngineSchema == null)
            {
                return null;
            }

            return new PowerFxTypeViewModel(templateController, scriptingEngineSchema.RootValueType, showLabelInfo);
        }

        public static PowerFxTypeViewModel CreateFromResult(OfficeTemplateController templateController, Model.PowerFx.PowerFxResult result, bool showLabelInfo)
        {
            return new PowerFxTypeViewModel(templateController, result.Type, showLabelInfo);
        }

        private OfficeTemplateController TemplateController { get; }

        public DataSchemaNodeViewModelUsage Usage => DataSchemaNodeViewModelUsage.DataSourceSchemaView;

        public FormulaType Type { get; }

        public PowerFxTypeKind TypeKind => GetTypeKind(Type);

        /// <summary>
        /// Blob fields count as images only when their metadata says so; any unmapped type gives
        /// None.
        /// </summary>
        public static PowerFxTypeKind GetTypeKind(FormulaType type, FieldMetadata fieldMetadata = null)
        {
            return type switch
            {
                RecordType => PowerFxTypeKind.Record,

                TableType => PowerFxTypeKind.RecordCollection,
                // Option sets are special case of an enum
                OptionSetValueType => PowerFxTypeKind.Enum,

                StringType => PowerFxTypeKind.Text,
                DecimalType or NumberType => PowerFxTypeKind.Number,
                BooleanType => PowerFxTypeKind.Boolean,
                DateTimeType or DateType => PowerFxTypeKind.DateTime,
                TimeType => PowerFxTypeKind.Duration,
                BlobType => fieldMetadata is BlobFieldMetadata { ContentType: BlobContentType.BitmapImage }
                    ? PowerFxTypeKind.BinaryBitmapImage
                    : PowerFxTypeKind.Binary,
                _ => PowerFxTypeKind.None
            };
        }

        /// <summary>
        /// Gets name of a type.
        /// </summary>
        public string Name => Text;

        /// <summary>
        /// Gets the name of a node.
        /// </summary>
        public override string Text => Type switch
        {
            RecordType recordType => recordType.UserVisibleTypeName,
            TableType tableType => "Collection of " + tableType.ToRecord().UserVisibleTypeName,
            StringType => "String",
            DecimalType or NumberType => "Number",
            BooleanType => "Boolean",
            DateTimeType or DateType or TimeType => "DateTime",
            OptionSetValueType ovt => ovt.OptionSetName,
            BlobType => "Blob",
            _ => "Unknown"
        };

        /// <summary>
        /// Gets a flag indicating whether the user can select this item for binding path for repeaters or placeholders.
        /// </summary>
        public bool CanSelectForBindingPath => true;

        /// <summary>
        /// Gets a flag indicating whether the schema node has a label display name and the property <see cref="ILabelViewModel.LabelDisplayName"/> is defined for it.
        /// </summary>
        public bool HasLabelDisplayName => !string.IsNullOrEmpty(LabelDisplayName);

        /// <summary>
        /// Gets a label code.
        /// </summary>
        public string LabelCode { get; }

        /// <summary>
        /// Gets a label display name.
        /// </summary>
        public string LabelDisplayName { get; }

        /// <summary>
        /// Gets a flag indicating whether the schema node has a referenced label.
        /// For example, if the schema node is a member of a data source, this property will be true if the member is declared as :label(...).
        /// </summary>
        public bool HasReferencedLabel => Label != null;

        /// <summary>
        /// Gets a referenced label, if any.
        /// </summary>
        public Label Label { get; }

        /// <summary>
        /// Get a flag indicating whether the label info should be shown.
        /// </summary>
        public bool ShowLabelInfo { get; }

        /// <summary>
        /// Returns a script string for the current schema path.
        /// </summary>
        /// <returns>A script string for the current schema path.</returns>
        public string GetScriptForCurrentSchemaPath()
        {
            // The root contributes nothing to a path, so its script is empty.
            return GetSchemaPath();
        }

        /// <summary>
        /// Gets the schema path.
        /// </summary>
        public string GetSchemaPath() => string.Empty;

        /// <summary>
        /// Selects an item at the given schema path.
        /// </summary>
        /// <param name="schemaPath">The schema path.</param>
        public void SelectSchemaPath(string schemaPath)
        {
            // Empty segments are dropped, so leading, trailing or doubled separators don't break
            // the walk.
            var pathParts = schemaPath.Split(new string[] { LABEL_MEMBER_PATH_SEPARATOR }, System.StringSplitOptions.RemoveEmptyEntries);
            IDataSchemaNodeViewModel currentVM = this;
            for (int i = 0; i < pathParts.Length; i++)
            {
                var schemaPathPart = pathParts[i];
                IDataSchemaNodeViewModel nextVM = null;
                // Collection segments are only resolved in end user mode; the "[]" suffix is
                // stripped before matching the field name.
                if (schemaPathPart.EndsWith(LABEL_MEMBER_PATH_COLLECTION_ITEM))
                {
                    if (TemplateController.UserExperienceMode == UserExperienceMode.EndUser)
                    {
                        var fieldName = schemaPathPart.Substring(0, schemaPathPart.Length - LABEL_MEMBER_PATH_COLLECTION_ITEM.Length);
                        // SingleOrDefault throws if two children share the name; matching is
                        // ordinal and case-sensitive.
                        nextVM = currentVM.Children.OfType<PowerFxTypeFieldViewModel>().SingleOrDefault(vm => vm.FieldName.Equals(fieldName));
                    }
                    else
                    {
                        throw new System.Exception("Developer Mode is not supported in Power Fx.");
                    }
                }
                else
                {
                    nextVM = currentVM.Children.OfType<PowerFxTypeFieldViewModel>().SingleOrDefault(vm => vm.FieldName.Equals(schemaPathPart));
                }

                // An unknown segment stops the walk silently, leaving already expanded parents
                // open.
                if (nextVM == null)
                {
                    return;
                }

                // Only the last segment is selected; the nodes on the way are expanded so it
                // becomes visible.
                if (i == pathParts.Length - 1)
                {
                    nextVM.IsSelected = true;
                    return;
                }

                nextVM.IsExpanded = true;
                currentVM = nextVM;
            }
        }

        protected override (bool doesMatch, int filterMatchStart, int filterMatchLength) OnMatchFilter()
        {
            int i = Text.IndexOf(FilterText, System.StringComparison.InvariantCultureIgnoreCase);
            return (i > -1, i, FilterText.Length);
        }

        protected override IEnumerable<TreeViewItemViewModel> OnLoadChildren()
        {
            return PowerFxTypeFieldViewModel.EnumerateChildren(TemplateController, this, Type, ShowLabelInfo);
        }
    }
}

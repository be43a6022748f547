using Cyledex.Toolkit.PowerFx;
using Cyledex.Toolkit.Reporting.Model.PowerFx;
using Cyledex.Toolkit.Reporting.Model.PowerFx.CodeAnalysis;
using Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxRecords;
using Microsoft.PowerFx.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    /// <summary>
    /// Represents a field of <see cref="PowerFxTypeViewModel"/>.
    /// </summary>
    internal class PowerFxTypeFieldViewModel : TreeViewItemViewModel, IDataSchemaNodeViewModel
    {
        private PowerFxTypeFieldViewModel(OfficeTemplateController templateController,
            DataSchemaNodeViewModelUsage usage, string fieldName, FormulaType fieldType, FieldMetadata fieldMetadata,
            FieldSpecialKind fieldSpecialKind, int groupByKeyFieldNumber, bool showLabelInfo, bool canSelectForBindingPath) : base(fieldName)
        {
            TemplateController = templateController;
            Usage = usage;
            FieldName = fieldName;
            FieldType = fieldType;
            FieldMetadata = fieldMetadata;
            FieldSpecialKind = fieldSpecialKind;
            ShowLabelInfo = showLabelInfo;
            GroupByKeyFieldNumber = groupByKeyFieldNumber;
            CanSelectForBindingPath = canSelectForBindingPath;

            // Label and display name stay null when the field has no label code or the code is not
            // found in the package.
            if (LabelCode != null && TemplateController.Template.DataSourcePackage.Labels.TryGetLabel(LabelCode, out var label))
            {
                Label = label;
                LabelDisplayName = label.Name;
            }
        }

        private OfficeTemplateController TemplateController { get; }

        /// <summary>
        /// Gets the usage of the schema node in the UI.
        /// </summary>
        public DataSchemaNodeViewModelUsage Usage { get; }

        /// <summary>
        /// Gets a field name.
        /// </summary>
        public string FieldName { get; }

        /// <summary>
        /// Gets a field type.
        /// </summary>
        public FormulaType FieldType { get; }

        /// <summary>
        /// Gets the metadata of a field.
        /// </summary>
        public FieldMetadata FieldMetadata { get; }

        /// <summary>
        /// Gets a kind of a type of this field.
        /// </summary>
        public PowerFxTypeKind FieldTypeKind => PowerFxTypeViewModel.GetTypeKind(FieldType, FieldMetadata);

        /// <summary>
        /// Gets a special kind of the field.
        /// </summary>
        public FieldSpecialKind FieldSpecialKind { get; }

        /// <summary>
        /// Gets a system-defined field order number for grouped data sources. This property might not be initialized for non-grouped sources.
        /// </summary>
        public int GroupByKeyFieldNumber { get; }

        // IDataSchemaNodeViewModel

        /// <summary>
        /// Gets the name of a node.
        /// </summary>
        public override string Text => FieldName;

        /// <summary>
        /// Gets a flag indicating whether the user can select this item for binding path for repeaters or placeholders.
        /// </summary>
        public bool CanSelectForBindingPath { get; }

        /// <summary>
        /// Gets a flag indicating whether the schema node has a label display name and the property <see cref="ILabelViewModel.LabelDisplayName"/> is defined for it.
        /// </summary>
        public bool HasLabelDisplayName => !string.IsNullOrEmpty(LabelDisplayName);

        /// <summary>
        /// Gets a label code.
        /// </summary>
        public string LabelCode => FieldMetadata?.LabelCode;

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
        public Data.DataSourcePackage.Label Label { get; }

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
            // Each stack entry holds one dotted script part; a new part starts at every collection
            // above this node.
            var scriptBuildersStack = new Stack<StringBuilder>();
            scriptBuildersStack.Push(new StringBuilder());

            IDataSchemaNodeViewModel item = this;
            // The walk stops at the node with no parent, so that topmost node adds no name of its
            // own.
            while (item?.Parent != null)
            {
                // A type node contributes an empty name; any other node type in the chain is an
                // error.
                var fieldName = item is PowerFxTypeFieldViewModel { FieldName: var fieldNameOfPowerFxTypeFieldViewModel }
                    ? fieldNameOfPowerFxTypeFieldViewModel
                    : item is PowerFxTypeViewModel
                        ? string.Empty
                        : throw new Exception($"Invalid view model type {item.GetType()}.");

                // A collection that is this node itself stays part of the path, since the caller
                // wants the collection, not an item of it.
                var isRootItem = ReferenceEquals(item, this);
                // A collection above the starting node opens a new script part, which is later wrapped in a First(...) call.
                if (item is PowerFxTypeFieldViewModel { FieldType: TableType } && !isRootItem)
                {
                    scriptBuildersStack.Push(new ());
                }

                var name = IdentifierHelper.EscapeName(fieldName);
                var nameBuilder = scriptBuildersStack.Peek();
                // Names are inserted at the front, so the separator goes before the text already
                // built.
                if (nameBuilder.Length > 0)
                {
                    nameBuilder.Insert(0, ".");
                }

                nameBuilder.Insert(0, name);

                item = item.Parent as IDataSchemaNodeViewModel;
            }

            // In case a group item used to get a path script, restore top-level collection usage as parameter for First function.
            var schemaPathBuilder = new StringBuilder();
            // Outer parts were pushed last and so pop first. For Orders (collection) > Lines
            // (collection) > Amount this gives "First(Orders).First(Lines).Amount"... with Lines
            // the starting node it gives "First(Orders).Lines".
            while (scriptBuildersStack.Count > 0)
            {
                if (scriptBuildersStack.Count > 1)
                {
                    schemaPathBuilder.Append("First(").Append(scriptBuildersStack.Pop()).Append(").");
                }
                else
                {
                    schemaPathBuilder.Append(scriptBuildersStack.Pop());
                }
            }

            return schemaPathBuilder.ToString();
        }

        /// <summary>
        /// Gets the schema path.
        /// </summary>
        public string GetSchemaPath()
        {
            // Same walk as the script builder, but collections above this node are marked with
            // "[]" instead of wrapping in First.
            IDataSchemaNodeViewModel item = this;
            List<string> fieldsPaths = new List<string>();
            while (item?.Parent != null)
            {
                var fieldName = item is PowerFxTypeFieldViewModel { FieldName: var fieldNameOfPowerFxTypeFieldViewModel }
                    ? fieldNameOfPowerFxTypeFieldViewModel
                    : item is PowerFxTypeViewModel
                        ? string.Empty
                        : throw new Exception($"Invalid view model type {item.GetType()}.");

                var isRootItem = ReferenceEquals(item, this);
                if (item is PowerFxTypeFieldViewModel { FieldType: TableType } && !isRootItem)
                {
                    fieldsPaths.Add(fieldName + "[]");
                }
                else
                {
                    fieldsPaths.Add(fieldName);
                }

                item = item.Parent as IDataSchemaNodeViewModel;
            }

            // Names were collected from this node upwards, so reversing puts the outermost name
            // first, e.g. "Orders[]/Lines/Amount".
            fieldsPaths.Reverse();

            return string.Join(PowerFxTypeViewModel.LABEL_MEMBER_PATH_SEPARATOR, fieldsPaths);
        }

        /// <summary>
        /// Throws <see cref="Exception"/> for this node type.
        /// </summary>
        public void SelectSchemaPath(string schemaPath)
        {
            // Paths are resolved from the tree root, so calling this on a field always throws.
            throw new Exception($"Schema path can only be selected at a {typeof(PowerFxTypeViewModel)}.");
        }

        public Data.DataSourcePackage.Label GetLabelDefinition()
        {
            if (LabelCode != null && TemplateController.Template.DataSourcePackage.Labels.TryGetLabel(LabelCode, out var label))
            {
                return label;
            }

            return null;
        }

        protected override (bool doesMatch, int filterMatchStart, int filterMatchLength) OnMatchFilter()
        {
            // Case-insensitive substring match; the start and length let the UI highlight the
            // matched text.
            int i = Text.IndexOf(FilterText, System.StringComparison.InvariantCultureIgnoreCase);
            return (i > -1, i, FilterText.Length);
        }

        protected override IEnumerable<TreeViewItemViewModel> OnLoadChildren()
        {
            return EnumerateChildren(TemplateController, this, FieldType, ShowLabelInfo);
        }

        // This method is called from PowerFxTypeViewModel.
        internal static IEnumerable<TreeViewItemViewModel> EnumerateChildren(OfficeTemplateController templateController, IDataSchemaNodeViewModel dataSchemaNodeViewModel, FormulaType type, bool showLabelInfo)
        {
            RecordType recordType;
            bool childrenCanSelectForBindingPath;
            // Members of a table's record can't be bound directly, only members of a plain record
            // can; scalar types have no children.
            if (type is TableType tt)
            {
                recordType = tt.ToRecord();
                childrenCanSelectForBindingPath = false;
            }
            else if (type is RecordType rt)
            {
                recordType = rt;
                childrenCanSelectForBindingPath = true;
            }
            else
            {
                yield break;
            }

            var fieldNames = GetSortedRecordFieldNames(recordType);

            // enumerate fields
            foreach (var fieldName in fieldNames)
            {
                var fieldType = recordType.GetFieldType(fieldName);

                yield return new PowerFxTypeFieldViewModel(templateController, dataSchemaNodeViewModel.Usage,
                    fieldName, fieldType, GetRecordFieldMetadata(recordType, fieldName), GetFieldSpecialKind(recordType, fieldName),
                    GetGroupByKeyFieldOrderNumber(recordType, fieldName), showLabelInfo, childrenCanSelectForBindingPath);
            }
        }

        /// <summary>
        /// Returns a 1-based position among the group keys, or -1 for non-group records and for
        /// fields that are not group keys.
        /// </summary>
        private static int GetGroupByKeyFieldOrderNumber(RecordType recordType, string fieldName)
        {
            if (recordType is not GroupRecordType groupRecordType)
            {
                return -1;
            }

            if (!groupRecordType.TryGetGroupByKeyFieldIndexByName(fieldName, out var groupByKeyFieldIndex))
            {
                return -1;
            }

            return groupByKeyFieldIndex + 1;
        }

        /// <summary>
        /// Group records keep key declaration order with the items collection last; other records
        /// sort field names ordinally-by-default string comparison.
        /// </summary>
        private static IEnumerable<string> GetSortedRecordFieldNames(RecordType recordType)
        {
            // Enumeration order:
            // 1. group keys in declaration order.
            // 2. group items collection
            if (recordType is GroupRecordType groupRecordType)
            {
                var groupByKeyFieldNames = groupRecordType.GroupByKeyFieldNames;
                var groupByKeyFieldCount = groupByKeyFieldNames.Count;
                var groupByKeyFieldEnumerator = groupByKeyFieldNames.GetEnumerator();
                // One extra slot is reserved for the group items collection after the keys.
                var groupFieldNames = new string[1 + groupByKeyFieldCount];

                var index = 0;
                while (groupByKeyFieldEnumerator.MoveNext())
                {
                    groupFieldNames[index] = groupByKeyFieldEnumerator.Current;
                    index++;
                }
                groupFieldNames[index] = groupRecordType.GroupItemCollectionFieldName;

                return groupFieldNames;
            }

            return recordType.FieldNames.OrderBy(fn => fn);
        }

        private static FieldSpecialKind GetFieldSpecialKind(RecordType recordType, string fieldName)
        {
            if (recordType is GroupRecordType groupRecordType)
            {
                // In a group record every field other than the items collection is treated as a
                // group key.
                return fieldName == groupRecordType.GroupItemCollectionFieldName
                    ? FieldSpecialKind.GroupItemsField
                    : FieldSpecialKind.GroupByKeyField;
            }

            return FieldSpecialKind.NormalField;
        }

        /// <summary>
        /// Only data records carry field metadata; null means none is known.
        /// </summary>
        private static FieldMetadata GetRecordFieldMetadata(RecordType recordType, string fieldName)
        {
            if (recordType is not DataRecordType dataRecordType)
            {
                return null;
            }

            if (!dataRecordType.TryGetFieldMetadata(fieldName, out var fieldMetadata))
            {
                return null;
            }

            return fieldMetadata;
        }

        private static bool FillChildren_IsMemberAdded(string memberName, bool isEndUserMode, bool isCollection, bool isGroup)
        {
            // Hides a collection's Count member in end user mode; every other member is kept.
            if (memberName == "Count" && isEndUserMode && isCollection)
            {
                return false;
            }

            return true;
        }
    }
}

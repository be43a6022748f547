using System.Linq;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxRecords
{
    /// <summary>
    /// The record a binding's script is checked against while the template is edited. It has the
    /// names the execution gives the script (see ScriptCheckContext and BindingCheckContext): the
    /// binding source under its reserved name, the visible variables, the data sources, and the
    /// fields of the binding source when it is a record.
    /// </summary>
    internal sealed class BindingRecordType : GenericRecordType
    {
        internal const string BINDING_RECORD_TYPE_NAME = "Binding";

        public BindingRecordType(IBinding binding, FormulaType bindingSourceType, VariableInfo[] visibleVariables)
            : base(BINDING_RECORD_TYPE_NAME)
        {
            // The reserved names come first, so they shadow fields of the same name on the source.
            AddField(ResourceStrings2.DecodeString(1197411143), bindingSourceType);
            AddField(ResourceStrings2.DecodeString(1197411152), new VariablesRecordType(visibleVariables));
            AddField(ResourceStrings2.DecodeString(1197422226), CreateDataSourcesRecordType(binding.OwnerTemplate));
            if (bindingSourceType is RecordType sourceRecordType)
            {
                foreach (string fieldName in sourceRecordType.FieldNames.ToList())
                {
                    if (!TryGetFieldType(fieldName, out _) && sourceRecordType.TryGetFieldType(fieldName, out FormulaType fieldType))
                        AddField(fieldName, fieldType);
                }
            }
        }

        /// <summary>
        /// The record type a binding being edited is highlighted against (the binding editors of
        /// the add-ins): built as the check of the binding builds it (PowerFxBindingValidator),
        /// from its binding source's type and the variables visible at its element. A source
        /// without a correct result counts as Blank.
        /// </summary>
        public static BindingRecordType CreateForSyntaxEditorBinding(IBinding binding)
        {
            Result sourceResult = binding.GetBindingSourceResult();
            FormulaType sourceType = sourceResult == null || sourceResult.IsErroneous ? FormulaType.Blank : sourceResult.AsPowerFx().Type;
            Element element = binding.Site?.OwnerModelObject?.GetAncestorOrSelf<Element>();
            VariableInfo[] variables = element == null ? new VariableInfo[0] : binding.OwnerTemplate.GetVariables().GetVisibleBindingsData(element);
            return new BindingRecordType(binding, sourceType, variables);
        }

        private static RecordType CreateDataSourcesRecordType(Template template)
        {
            var dataSources = new GenericRecordType("DataSources");
            foreach (DataSource dataSource in template.DataSources.Where(d => d.Schema != null))
            {
                Result result = dataSource.Result;
                if (!result.IsErroneous)
                    dataSources.AddField(dataSource.Name, result.AsPowerFx().Type);
            }
            return dataSources;
        }
    }
}

/*
 * Builds the record type for the groups produced by one GroupElement: a GroupItems field typed as
 * the input table, plus one field per group-by key, named by the key's Name and typed by its
 * binding's result (Blank when unbound). Two dictionaries map each added key field name to the
 * key's position in GroupByKeys and back, so callers can move between index and name. Keys whose
 * names are blank or already taken get no field, so some indices may have no mapping. The type is
 * named "Group" plus the element id, and since equality rests on Name, types built for the same
 * element id compare equal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model.PowerFx.CodeAnalysis;
using Cyledex.Toolkit.PowerFx;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Model.PowerFx.PowerFxRecords
{
    internal class GroupRecordType : GenericRecordType
    {
        #region Static Internal

        private const string KEY_PROPERTY_NAME_PREFIX = "Key_";
        internal const string GROUP_RECORD_TYPE_NAME_PREFIX = "Group";
        internal const string GROUP_ITEMS_FIELD_NAME = "GroupItems";

        #endregion

        #region Fields Internal

        private Dictionary<string, int> _fieldNameToGroupByKeyIndexMappings;
        private Dictionary<int, string> _groupByKeyIndexToFieldNameMappings;

        #endregion

        public GroupRecordType(GroupElement groupElement, TableType inputRecordCollectionType, PowerFxEngine powerFxEngine)
            : base(GetRecordTypeName(groupElement.Id), Cyledex.Toolkit.Reporting.Resources.GroupRecordTypeSyntax_UserVisibleTypeName)
        {
            var inputRecordType = inputRecordCollectionType.ToRecord();
            // GroupItems is added before the keys, so a key that is itself named GroupItems hits
            // the TryGetFieldType check below and is skipped rather than raising a duplicate-field
            // error.
            AddField(GROUP_ITEMS_FIELD_NAME, inputRecordCollectionType);

            (FormulaType FormulaType, string FieldName)[] groupKeyFieldInfos = InferGroupKeyFieldInfos(groupElement, powerFxEngine);
            _fieldNameToGroupByKeyIndexMappings = new Dictionary<string, int>(groupKeyFieldInfos.Length);
            _groupByKeyIndexToFieldNameMappings = new Dictionary<int, string>(groupKeyFieldInfos.Length);
            for (int i = 0; i < groupKeyFieldInfos.Length; i++)
            {
                var groupKeyFieldInfo = groupKeyFieldInfos[i];
                var formulaType = groupKeyFieldInfo.FormulaType;
                var fieldName = groupKeyFieldInfo.FieldName;
                // Keys with null or whitespace names are skipped, and so is a later key that
                // repeats an earlier name; for keys named A, B, A only indices 0 and 1 get fields
                // and mappings.
                if (fieldName != null && !string.IsNullOrWhiteSpace(fieldName))
                {
                    if (!TryGetFieldType(fieldName, out _))
                    {
                        _fieldNameToGroupByKeyIndexMappings.Add(fieldName, i);
                        _groupByKeyIndexToFieldNameMappings.Add(i, fieldName);
                        AddField(fieldName, formulaType);
                    }
                }
            }
        }

        #region Formge Public API

        /// <summary>
        /// Sorting by index returns names in GroupByKeys order, with skipped indices left out; the
        /// collection is rebuilt on every read.
        /// </summary>
        public ReadOnlyCollection<string> GroupByKeyFieldNames => _groupByKeyIndexToFieldNameMappings
            .OrderBy(a => a.Key)
            .Select(a => a.Value)
            .ToReadOnlyCollection();

        public string GroupItemCollectionFieldName => GROUP_ITEMS_FIELD_NAME;

        #endregion

        #region Formge Private

        /// <summary>
        /// Produces one entry per GroupByKeys element in the same order; a bound key's type comes
        /// from casting its binding Result to PowerFxResult, which throws if that Result is another
        /// subtype.
        /// </summary>
        private static (FormulaType FormulaType, string FieldName)[] InferGroupKeyFieldInfos(GroupElement groupElement, PowerFxEngine powerFxEngine)
        {
            (FormulaType FormulaType, string FieldName)[] result = new (FormulaType FormulaType, string FieldName)[groupElement.GroupByKeys.Count];
            for (int i = 0; i < groupElement.GroupByKeys.Count; i++)
            {
                GroupByKey groupByKey = groupElement.GroupByKeys[i];
                
                Binding binding = groupByKey.Binding;
                if (binding != null)
                {
                    result[i].FormulaType = binding.Result.AsPowerFx().Type;
                }
                else
                {
                    result[i].FormulaType = FormulaType.Blank;
                }

                result[i].FieldName = groupByKey.Name;
            }
    
            return result;
        }

        /// <summary>
        /// A blank script yields the generic name; a script that resolves to a property path with
        /// exactly one part uses that part as the name; deeper paths or unresolvable scripts fall
        /// back to the generic name, so fieldIndex 0 gives "Key_1".
        /// </summary>
        internal static string GetDefaultGroupByKeyFieldName(int fieldIndex, RecordType recordType, string script, PowerFxEngine powerFxEngine)
        {
            if (script == null || string.IsNullOrWhiteSpace(script))
            {
                return GetDefaultGroupByKeyFieldName_GenericName(fieldIndex);
            }

            //Let`s see if the script is like "Item.Property.Property..."
            if (BindingScriptComplexityDetector.TryGetScriptPropertyPathParts(powerFxEngine, recordType, script, out string[] scriptPropertyPathParts) 
                && scriptPropertyPathParts.Length == 1)
            {
                return GetInferredKeyFieldName_ExpressionFieldBased(scriptPropertyPathParts[0]);
            }
            
            return GetDefaultGroupByKeyFieldName_GenericName(fieldIndex);
        }

        /// <summary>
        /// The index is zero-based and the name is one-based: keyIndex 2 gives "Key_3".
        /// </summary>
        private static string GetDefaultGroupByKeyFieldName_GenericName(int keyIndex)
        {
            //Key_1, Key_2, ...
            return string.Format("{0}{1}", KEY_PROPERTY_NAME_PREFIX, keyIndex + 1);
        }

        private static string GetInferredKeyFieldName_ExpressionFieldBased(string originFieldName)
        {
            return originFieldName ?? string.Empty;
        }

        #endregion

        /// <summary>
        /// Throws KeyNotFoundException for an index that is out of range or whose key was skipped
        /// in the constructor.
        /// </summary>
        public string GetGroupByKeyFieldNameByIndex(int groupByKeyIndex)
        {
            return _groupByKeyIndexToFieldNameMappings[groupByKeyIndex];
        }

        /// <summary>
        /// Only registered key fields are found, so GroupItems and skipped names return false with
        /// the index left at 0.
        /// </summary>
        public bool TryGetGroupByKeyFieldIndexByName(string groupByKeyName, out int groupByKeyFieldIndex)
        {
            if (!_fieldNameToGroupByKeyIndexMappings.TryGetValue(groupByKeyName, out groupByKeyFieldIndex))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same text as GROUP_RECORD_TYPE_NAME_PREFIX, so element id "7" gives "Group7".
        /// </summary>
        public static string GetRecordTypeName(string groupElementId)
        {
            return "Group" + groupElementId;
        }
    }
}

/*
 * Turns a DataTable into nested XML and into a matching XML schema. GetXml writes one element per
 * row, with each column as an attribute. It then follows the table's single-column relations
 * recursively: a parent row becomes a nested element, and child rows become a wrapped list of
 * elements. GetXmlSchema walks the same relations over tables instead of rows and declares a named
 * complex type per table. Both methods share one dictionary that records which table first claimed
 * each relation, which stops the recursion from walking a relation back the other way; the
 * dictionary keeps its entries between calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Cyledex.Examples.Data.PlainDataSets
{
	public class DataTableToXmlConverter
	{
		private const string NAME_EXTENSION_ROW = "_Row";
		private const string NAME_EXTENSION_ROWS = "_Rows";

		private readonly DataTable _dataTable;

		/// <summary>
		/// Maps a relation name to the table that first processed it, and any other table meeting
		/// that relation skips it. Example: an Orders row claims relation R for Orders; when the
		/// recursion reaches a Details row, R appears among its parent relations but belongs to
		/// Orders, so the Details row does not nest its Orders parent again.
		/// </summary>
		private readonly Dictionary<string, string> _processedDataRelationsInDataTables = new Dictionary<string, string>();

		public DataTableToXmlConverter(DataTable dataTable)
		{
			_dataTable = dataTable;
		}

		public XElement GetXml()
		{
			// For example, table "Purchase Orders" gives a root "Purchase_Orders_Rows" with one
			// "Purchase_Orders_Row" element per row.
			string tableElementName = GetDataTableOrColumnName(_dataTable.TableName);
			XElement tables = new XElement(XName.Get(tableElementName + NAME_EXTENSION_ROWS));

			foreach (DataRow dataRow in _dataTable.Rows)
			{
				XElement dataRowXElement = new XElement(XName.Get(tableElementName + NAME_EXTENSION_ROW));
				tables.Add(dataRowXElement);

				GetXml_FillDataRowXElement(dataRow, dataRowXElement);
			}
			return tables;
		}

		/// <summary>
		/// Adds every column as an attribute, then nests the parent row of each parent relation and
		/// the child rows of each child relation, recursing into each. It returns the same element
		/// it was given.
		/// </summary>
		private XElement GetXml_FillDataRowXElement(DataRow dataRow, XElement dataRowXElement)
		{
			foreach (DataColumn dataColumn in dataRow.Table.Columns)
			{
				XAttribute attribute = new XAttribute(XName.Get(GetDataTableOrColumnName(dataColumn.ColumnName)), dataRow[dataColumn]);
				dataRowXElement.Add(attribute);
				// XML 1.0 does not allow the U+0000 character, so any such characters are removed
				// from the attribute value.
				if (attribute.Value.Contains('\0'))
				{
					attribute.Value = attribute.Value.Replace("\0", "");
				}
			}

			foreach (DataRelation dataRelation in dataRow.Table.ParentRelations)
			{
				if (_processedDataRelationsInDataTables.ContainsKey(dataRelation.RelationName) && _processedDataRelationsInDataTables[dataRelation.RelationName] != dataRow.Table.TableName)
				{
					continue;
				}
				// The claim is recorded before the column-count check, so a multi-column relation
				// is still claimed and then skipped.
				_processedDataRelationsInDataTables[dataRelation.RelationName] = dataRow.Table.TableName;

				// Relations over more than one column are never written.
				if (dataRelation.ParentColumns.Length > 1 || dataRelation.ChildColumns.Length > 1)
				{
					continue;
				}

				var relationName = GetParentRelationXElementName(dataRelation);

				// A row whose key matches no parent row gets no parent element.
				DataRow parentDataRow = dataRow.GetParentRow(dataRelation);
				if (parentDataRow == null)
				{
					continue;
				}

				// The element is named after the child-side column, so column "Supplier ID" gives
				// "Supplier_ID_Row". Two relations to the same parent table through different
				// columns therefore get distinct elements.
				XElement parentDataRowXElement = new XElement(XName.Get(relationName));
				dataRowXElement.Add(parentDataRowXElement);
				GetXml_FillDataRowXElement(parentDataRow, parentDataRowXElement);
			}

			foreach (DataRelation dataRelation in dataRow.Table.ChildRelations)
			{
				if (_processedDataRelationsInDataTables.ContainsKey(dataRelation.RelationName) && _processedDataRelationsInDataTables[dataRelation.RelationName] != dataRow.Table.TableName)
				{
					continue;
				}
				_processedDataRelationsInDataTables[dataRelation.RelationName] = dataRow.Table.TableName;
	
				if (dataRelation.ParentColumns.Length > 1 || dataRelation.ChildColumns.Length > 1)
				{
					continue;
				}

				string relationName = GetChildRelationXElementName(dataRelation);

				DataRow[] childDataRows = dataRow.GetChildRows(dataRelation);
				// No empty wrapper element is written for a row that has no children.
				if (childDataRows == null || childDataRows.Length <= 0)
				{
					continue;
				}

				// The wrapper is named after the child table, e.g. "Purchase_Order_Details_Rows",
				// and holds one "Purchase_Order_Details_Row" per child row.
				XElement dataRowsXElement = new XElement(XName.Get(relationName + NAME_EXTENSION_ROWS));

				dataRowXElement.Add(dataRowsXElement);

				foreach (DataRow childDataRow in childDataRows)
				{
					XElement childDataRowXElement = new XElement(XName.Get(relationName + NAME_EXTENSION_ROW));
					dataRowsXElement.Add(childDataRowXElement);
					GetXml_FillDataRowXElement(childDataRow, childDataRowXElement);
				}
			}

			return dataRowXElement;
		}

		private string GetDataTableOrColumnName(string name)
		{
			// Spaces and slashes become underscores, so "Ship Via/Date" becomes "Ship_Via_Date".
			// Trim then only removes other leading or trailing whitespace such as tabs, since
			// spaces are already gone; no other characters are changed.
			name = name.Replace(' ', '_');
			name = name.Replace('/', '_');
			return name.Trim();
		}

		private string GetParentRelationXElementName(DataRelation dataRelation)
		{
			string elementName = dataRelation.ChildColumns[0].ColumnName;
			elementName = GetDataTableOrColumnName(elementName);
			elementName += NAME_EXTENSION_ROW;
			return elementName;
		}

		private string GetChildRelationXElementName(DataRelation dataRelation)
		{
			string relationName = dataRelation.ChildTable.TableName;
			relationName = GetDataTableOrColumnName(relationName);
			return relationName;
		}

		public XmlSchema GetXmlSchema()
		{
			// The schema has no target namespace. Its single global element, "<table>_Rows", holds
			// an anonymous sequence of unbounded "<table>_Row" elements, and the complex types for
			// the row and for related tables are added as named global types.
			XmlSchema xmlSchema = new XmlSchema();

			XmlSchemaComplexType xsdTableRows = new XmlSchemaComplexType();
			XmlSchemaSequence xsdTableRowsSequence = new XmlSchemaSequence();
            xsdTableRows.Particle = xsdTableRowsSequence;

			XmlSchemaElement xmlSchemaElementForDataRow = AddXsdElementForDataRow(xmlSchema, _dataTable);
			xmlSchemaElementForDataRow.MaxOccursString = "unbounded";

            xsdTableRowsSequence.Items.Add(xmlSchemaElementForDataRow);

			XmlSchemaElement xsdTableRowsElement = new XmlSchemaElement();
			xmlSchema.Items.Add(xsdTableRowsElement);
			xsdTableRowsElement.Name = GetDataTableOrColumnName(_dataTable.TableName) + NAME_EXTENSION_ROWS;
			xsdTableRowsElement.SchemaType = xsdTableRows;

			return xmlSchema;
		}

		/// <summary>
		/// Returns a new element named "&lt;table&gt;_Row" that refers to the table's complex type
		/// by its unqualified name. The type is created only when the schema has no type of that
		/// name yet. The new type is added to the schema before its relations are walked, so a
		/// relation that leads back to the same table reuses the type instead of recursing without
		/// end.
		/// </summary>
		private XmlSchemaElement AddXsdElementForDataRow(XmlSchema xmlSchema, DataTable dataTable)
		{
			XmlSchemaComplexType xsdDataRow;
			string typeName = GetDataTableOrColumnName(dataTable.TableName);
			XmlSchemaComplexType existingType = xmlSchema.Items.OfType<XmlSchemaComplexType>().FirstOrDefault(t => t.Name == typeName);
			if (existingType != null)
			{
				xsdDataRow = existingType;
			}
			else
			{
				xsdDataRow = new XmlSchemaComplexType();
				xsdDataRow.Name = GetDataTableOrColumnName(dataTable.TableName);
				xmlSchema.Items.Add(xsdDataRow);

				XmlSchemaSequence xsdDataRowSequence = new XmlSchemaSequence();
                xsdDataRow.Particle = xsdDataRowSequence;

				foreach (DataColumn dataColumn in dataTable.Columns)
				{
					XmlSchemaAttribute attribute = new XmlSchemaAttribute();

					xsdDataRow.Attributes.Add(attribute);
					attribute.Name = GetDataTableOrColumnName(dataColumn.ColumnName);

					// A column whose type has no mapping, such as a byte array, gets an attribute
					// with no declared type.
					XmlTypeCode? xsdTypeCode = GetXmlTypeCodeFromNetType(dataColumn.DataType);
					if (xsdTypeCode != null)
					{
						attribute.SchemaTypeName = XmlSchemaType.GetBuiltInSimpleType(xsdTypeCode.Value).QualifiedName;
					}
				}

				foreach (DataRelation dataRelation in dataTable.ParentRelations)
				{
					if (_processedDataRelationsInDataTables.ContainsKey(dataRelation.RelationName) && _processedDataRelationsInDataTables[dataRelation.RelationName] != dataTable.TableName)
					{
						continue;
					}
					_processedDataRelationsInDataTables[dataRelation.RelationName] = dataTable.TableName;

					if (dataRelation.ParentColumns.Length > 1 || dataRelation.ChildColumns.Length > 1)
					{
						continue;
					}

					string relationName = GetParentRelationXElementName(dataRelation);

                    DataTable parentTable = dataRelation.ParentTable;

					// The returned element is renamed after the child-side column to match the
					// parent element GetXml writes. It is optional because a row may have no
					// parent.
					XmlSchemaElement parentRelationElement = AddXsdElementForDataRow(xmlSchema, parentTable);
                    xsdDataRowSequence.Items.Add(parentRelationElement);
					parentRelationElement.Name = GetParentRelationXElementName(dataRelation);
					parentRelationElement.MinOccurs = 0;
				}

				foreach (DataRelation dataRelation in dataTable.ChildRelations)
				{
					if (_processedDataRelationsInDataTables.ContainsKey(dataRelation.RelationName) && _processedDataRelationsInDataTables[dataRelation.RelationName] != dataTable.TableName)
					{
						continue;
					}
					_processedDataRelationsInDataTables[dataRelation.RelationName] = dataTable.TableName;

					if (dataRelation.ParentColumns.Length > 1 || dataRelation.ChildColumns.Length > 1)
					{
						continue;
					}

                    string childRelationElementName = GetChildRelationXElementName(dataRelation) + NAME_EXTENSION_ROWS;

					// Each child relation gets an optional wrapper element whose anonymous type
					// holds an unbounded list of child row elements, matching the "_Rows"/"_Row"
					// pair GetXml writes.
					XmlSchemaComplexType childRelationRows = new XmlSchemaComplexType();
					XmlSchemaSequence childRelationRowsSequence = new XmlSchemaSequence();
					childRelationRows.Particle = childRelationRowsSequence;

					XmlSchemaElement childRelationElement = new XmlSchemaElement();
					xsdDataRowSequence.Items.Add(childRelationElement);
					childRelationElement.Name = GetChildRelationXElementName(dataRelation) + NAME_EXTENSION_ROWS;
					childRelationElement.SchemaType = childRelationRows;
					childRelationElement.MinOccurs = 0;

					XmlSchemaElement xmlSchemaElementForDataRow = AddXsdElementForDataRow(xmlSchema, dataRelation.ChildTable);
					xmlSchemaElementForDataRow.MaxOccursString = "unbounded";

                    childRelationRowsSequence.Items.Add(xmlSchemaElementForDataRow);
				}
			}
			var result = new XmlSchemaElement();
			result.Name = GetDataTableOrColumnName(dataTable.TableName) + NAME_EXTENSION_ROW;
			result.SchemaTypeName = new XmlQualifiedName(xsdDataRow.Name);

			return result;
		}

	    private XmlTypeCode? GetXmlTypeCodeFromNetType(Type type)
		{
			// Mapping goes by TypeCode, so an enum maps by its underlying integer type. Anything
			// reported as Object or DBNull, such as byte[] or Guid, falls through to null. Char
			// maps to string, and Int32 maps to xs:integer.
			TypeCode typeCode = Type.GetTypeCode(type);

			switch (typeCode)
			{
				case TypeCode.Boolean:
					return XmlTypeCode.Boolean;
				case TypeCode.Char:
					return XmlTypeCode.String;
				case TypeCode.SByte:
					return XmlTypeCode.Byte;
				case TypeCode.Byte:
					return XmlTypeCode.UnsignedByte;
				case TypeCode.Int16:
					return XmlTypeCode.Short;
				case TypeCode.UInt16:
					return XmlTypeCode.UnsignedShort;
				case TypeCode.Int32:
					return XmlTypeCode.Integer;
				case TypeCode.UInt32:
					return XmlTypeCode.UnsignedInt;
				case TypeCode.Int64:
					return XmlTypeCode.Long;
				case TypeCode.UInt64:
					return XmlTypeCode.UnsignedLong;
				case TypeCode.Single:
					return XmlTypeCode.Float;
				case TypeCode.Double:
					return XmlTypeCode.Double;
				case TypeCode.Decimal:
					return XmlTypeCode.Decimal;
				case TypeCode.DateTime:
					return XmlTypeCode.DateTime;
				case TypeCode.String:
					return XmlTypeCode.String;
			}

			return null;
		}
	}
}

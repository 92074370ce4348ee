/*
 * Turns worksheet XML elements into cells of a CellTable. ReadElementBody reads one element's
 * attributes into locals, using a shared map from attribute name to switch case. It then passes
 * each child element to ReadTableRecord, ReadSeriesGroup, ReadDataPoint, ReadElementText or a
 * style reader. Last, it creates or updates a cell and applies the enabled flag, the column and a
 * style. ReadAttributePair feeds two attribute values to a ColumnBuilder, and ReadValueElement
 * builds a CellValue6 from attributes or child text.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2
{
	/// <summary>
	/// Built once, on the first attribute that any instance reads, and shared afterwards. It maps
	/// an attribute's local name to a case of the switch in ReadElementBody.
	/// </summary>
	private static Dictionary<string, int> attributeIndexes;

	/// <summary>
	/// Returns false and skips the whole subtree when the kind attribute is missing or not
	/// recognised; otherwise returns true. When isNested is set, data-point children update an
	/// existing cell found by targetName instead of adding one, and text children are skipped.
	/// </summary>
	private bool ReadElementBody(XmlTextReader reader, CellTable table, bool isNested)
	{
		string kindName = null;
		DataKind dataKind = DataKind.Unknown;
		bool enabled = false;
		// Holds at most two child texts, each prefixed with a fixed string. A third matching child
		// fails the count check and falls through to Skip.
		string[] parts = new string[2];
		// -1 means no style attribute was seen; the check near the end relies on this.
		int styleIndex = -1;
		int columnIndex = 0;
		string reference = null;
		string numberText = null;
		string layoutValue = null;
		string layoutFlag = null;
		string layoutState = null;
		string optionsDisabled = null;
		string optionsFlag = null;
		string optionsValue = null;
		string targetName = null;

		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (attributeIndexes == null)
				{
					Dictionary<string, int> map = new Dictionary<string, int>(14);
					map.Add(RecordTableEnumerator.b("", 2), 0);
					map.Add(RecordTableEnumerator.b("", 2), 1);
					map.Add(RecordTableEnumerator.b("", 2), 2);
					map.Add(RecordTableEnumerator.b("", 2), 3);
					map.Add(RecordTableEnumerator.b("", 2), 4);
					map.Add(RecordTableEnumerator.b("", 2), 5);
					map.Add(RecordTableEnumerator.b("", 2), 6);
					map.Add(RecordTableEnumerator.b("", 2), 7);
					map.Add(RecordTableEnumerator.b("", 2), 8);
					map.Add(RecordTableEnumerator.b("", 2), 9);
					map.Add(RecordTableEnumerator.b("", 2), 10);
					map.Add(RecordTableEnumerator.b("", 2), 11);
					map.Add(RecordTableEnumerator.b("", 2), 12);
					map.Add(RecordTableEnumerator.b("", 2), 13);
					attributeIndexes = map;
				}
				int attributeIndex;
				// Attributes whose names are not in the map are ignored.
				if (!attributeIndexes.TryGetValue(reader.LocalName, out attributeIndex))
				{
					continue;
				}
				switch (attributeIndex)
				{
					case 0:
						columnIndex = ValueFormatter.ParseInt(reader.Value);
						break;
					case 1:
						kindName = reader.Value;
						break;
					case 2:
						styleIndex = ValueFormatter.ParseInt(reader.Value);
						break;
					case 3:
						// The data kind is only taken if the kind attribute was read earlier in
						// this element. If that attribute comes later, dataKind stays Unknown.
						if (kindName == RecordTableEnumerator.b("", 2) || kindName == RecordTableEnumerator.b("", 2))
						{
							dataKind = ValueFormatter.ParseDataKind(reader.Value);
						}
						break;
					case 4:
						// The presence of this attribute alone sets the flag; its value is not
						// read.
						enabled = true;
						break;
					case 5:
						reference = reader.Value;
						break;
					case 6:
						layoutValue = reader.Value;
						break;
					case 7:
						numberText = reader.Value;
						break;
					case 8:
						layoutFlag = reader.Value;
						break;
					case 9:
						layoutState = reader.Value;
						break;
					case 10:
						optionsDisabled = reader.Value;
						break;
					case 11:
						optionsFlag = reader.Value;
						break;
					case 12:
						optionsValue = reader.Value;
						break;
					case 13:
						targetName = reader.Value;
						break;
				}
			}
			// Returns the reader from the last attribute to the element, so that IsEmptyElement
			// and Skip below act on the element itself.
			reader.MoveToElement();
		}

		if (!ValueFormatter.IsKnownKind(kindName))
		{
			reader.Skip();
			return false;
		}

		RecordKind2 kind = ValueFormatter.ParseKind(kindName);
		int cellIndex = 0;
		CellStyle5 style = null;

		if (reader.IsEmptyElement)
		{
			reader.Skip();
		}
		else
		{
			// Steps into the children and loops until the matching end tag. Whitespace and other
			// non-element nodes are skipped.
			reader.Read();
			int partCount = 0;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if ((reader.LocalName == RecordTableEnumerator.b("", 2) || reader.LocalName == RecordTableEnumerator.b("", 2)) && partCount < 2)
				{
					parts[partCount++] = string.Concat(RecordTableEnumerator.b("", 2), reader.ReadElementString());
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					// Table, series and data-point children each append a new cell of this kind.
					// cellIndex tracks the newest cell, so the settings applied at the end go to
					// it.
					cellIndex = table.AddCellOfType(kind);
					Cell3 tableCell = table.GetCell(cellIndex);
					PageCache cache = ReadTableRecord(reader, tableCell);
					tableCell.Set(cache);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					cellIndex = table.AddCellOfType(kind);
					Cell3 seriesCell = table.GetCell(cellIndex);
					ArrayNode series = ReadSeriesGroup(reader, seriesCell);
					if (series != null)
					{
						seriesCell.Set(series);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					if (isNested)
					{
						Cell3 match = null;
						int tableCount = context.GetTables().Count;
						// Scans every table in order and stops at the first cell whose name equals
						// targetName. If no cell matches, the child is skipped.
						for (int tableIndex = 0; tableIndex < tableCount && match == null; tableIndex++)
						{
							CellTable other = context.GetTables().GetTable(tableIndex);
							for (int index = 0; index < other.CellCount(); index++)
							{
								Cell3 candidate = other.GetCell(index);
								if (candidate.GetName() == targetName)
								{
									match = candidate;
									break;
								}
							}
						}
						if (match == null)
						{
							reader.Skip();
						}
						else
						{
							BorderInfo point = ReadDataPoint(reader, match, isNested);
							match.Set(point);
						}
					}
					else
					{
						cellIndex = table.AddCellOfType(kind);
						Cell3 pointCell = table.GetCell(cellIndex);
						BorderInfo point = ReadDataPoint(reader, pointCell, isNested);
						pointCell.Set(point);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					// This style is used only when no valid style index was given.
					CommentWriter writer = new CommentWriter(parseState.Owner);
					ComponentSet components = writer.Read(reader);
					style = new CellStyle5(context.GetBook());
					WriteRecordBody(style, components);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2) && !isNested)
				{
					// A text child applies to the cell that cellIndex currently holds, and only if
					// that cell is a Text cell.
					Cell3 textCell = table.GetCell(cellIndex);
					if (textCell.GetKind() == RecordKind2.Text)
					{
						ReadElementText(reader, textCell);
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
		}

		// Value and Formula cells are built in one call from dataKind and both parts. Series, Text
		// and Table cells were already added by their children, so they get no extra cell. Every
		// other kind gets a new cell set up from the attributes.
		if (kind == RecordKind2.Value || kind == RecordKind2.Formula)
		{
			cellIndex = table.AddTypedCell(kind, dataKind, parts[0], parts[1]);
		}
		else if (kind != RecordKind2.Series && kind != RecordKind2.Text && kind != RecordKind2.Table)
		{
			cellIndex = table.AddCellOfType(kind);
			Cell3 cell = table.GetCell(cellIndex);
			if (kind == RecordKind2.Shape)
			{
				if (layoutValue != null)
				{
					cell.GetLayout().SetFlag(ValueFormatter.ParseInt(layoutValue));
				}
				if (layoutState == RecordTableEnumerator.b("", 2))
				{
					cell.GetLayout().SetState(true);
				}
				if (layoutFlag == RecordTableEnumerator.b("", 2))
				{
					cell.GetLayout().SetFlag(true);
				}
			}
			else if (kind == RecordKind2.Control)
			{
				if (optionsDisabled == RecordTableEnumerator.b("", 2))
				{
					cell.GetOptions().SetEnabled(false);
				}
				if (optionsFlag == RecordTableEnumerator.b("", 2))
				{
					cell.GetOptions().SetFlag(true);
				}
				if (optionsValue != null)
				{
					cell.GetOptions().SetFlag(ValueFormatter.ParseInt(optionsValue));
				}
			}
			if (reference != null)
			{
				cell.SetKey(reference);
			}
			if (numberText != null)
			{
				cell.Set(ValueFormatter.ParseNumber(numberText));
			}
			if (parts[0] != null)
			{
				cell.SetFirstText(parts[0]);
			}
			if (parts[1] != null)
			{
				cell.SetSecondText(parts[1]);
			}
		}

		// The closing settings work on cellIndex, so they run only when the table holds at least
		// one cell.
		if (table.CellCount() > 0)
		{
			table.GetCell(cellIndex).Set(enabled);
			// The cast keeps only the low 16 bits. For example, 70000 becomes 4464.
			table.GetCell(cellIndex).Set((int)(short)columnIndex);
			// The index must fall inside the workbook's style list. For example, an index of 3
			// with only 2 styles falls back to the style parsed from a child, if there is one.
			if (styleIndex != -1 && styleIndex < context.GetBook().GetStyles().Count)
			{
				table.GetCell(cellIndex).SetKey(styleIndex);
				table.GetCell(cellIndex).Set(new CellStyle5(context.GetBook()));
				table.GetCell(cellIndex).GetFormat().Apply(context.GetBook().GetStyles().GetAt(styleIndex));
			}
			else if (style != null)
			{
				table.GetCell(cellIndex).Set(style);
			}
		}

		// Keeps the largest column seen, using the value before the short cast.
		if (columnIndex > table.context.GetMaxColumn())
		{
			table.context.SetMaxColumn(columnIndex);
		}
		return true;
	}

	/// <summary>
	/// Reads two attributes: the first is parsed as a token, the second is converted to int.
	/// Convert.ToInt32 returns 0 for null and throws on text that is not numeric. It then skips
	/// past the element.
	/// </summary>
	private void ReadAttributePair(XmlTextReader reader, ColumnBuilder builder)
	{
		string first = reader.GetAttribute(RecordTableEnumerator.b("", 0));
		string second = reader.GetAttribute(RecordTableEnumerator.b("", 0));
		builder.Add(ValueFormatter.ParseToken(first));
		builder.Add(Convert.ToInt32(second));
		reader.Skip();
	}

	private CellValue6 ReadValueElement(XmlTextReader reader, Cell3 cell)
	{
		CellValue6 value = new CellValue6(cell);
		string flag = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		// A flag equal to the fixed string turns the value off.
		if (flag == RecordTableEnumerator.b("", 6))
		{
			value.IsEnabled = false;
		}
		string numberText = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		value.SetNumber(ValueFormatter.ParseDouble(numberText));

		// With this prefix, Boolean, Number, Error and DateTime values may have their number
		// replaced by a second attribute, and the element is skipped without reading its children.
		if (reader.Prefix == RecordTableEnumerator.b("", 6))
		{
			if (value.Mode == CellKind.Boolean || value.Mode == CellKind.Number
				|| value.Mode == CellKind.Error || value.Mode == CellKind.DateTime)
			{
				if (reader.GetAttribute(RecordTableEnumerator.b("", 6)) != null)
				{
					value.SetNumber(ValueFormatter.ParseDouble(reader.GetAttribute(RecordTableEnumerator.b("", 6))));
				}
				reader.Skip();
				return value;
			}

			// For other modes, the text comes from the matching child element. If several children
			// match, the last one wins.
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", 6))
				{
					value.Text = reader.ReadElementString();
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
		}
		else if (reader.GetAttribute(RecordTableEnumerator.b("", 6)) != null
			&& !reader.GetAttribute(RecordTableEnumerator.b("", 6)).Equals(""))
		{
			// Without the prefix, the text comes from the attribute, but only when it is present
			// and not empty.
			value.Text = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		}

		reader.Skip();
		return value;
	}
}

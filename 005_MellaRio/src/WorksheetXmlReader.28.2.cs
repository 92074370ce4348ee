/*
 * Reads conditional-formatting XML into the spreadsheet model by walking an XmlReader forward
 * only. ReadConditionalFormat applies an optional style by index, then sends each child element
 * through a lazily built name-to-number table to readers for data bars, icon sets, color scales, a
 * format body or an inline differential style. The color scale, value set and icon set readers
 * pass their value elements to ReadConditionValue, which turns a type name into ConditionValueType
 * by its position in a name table. Those four readers check that they start on their expected
 * element and throw XmlException otherwise.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Reads one conditional-format element into format; skipDataBar lets a caller discard the
	/// data-bar child instead of filling InnerDataBar.
	/// </summary>
	private void ReadConditionalFormat(XmlReader reader, CellFormat format, List<CellStyle4> styles, bool skipDataBar = false)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		// The index attribute selects an entry of styles, which is applied to format and recorded
		// as DxfId; an index outside the list throws from the List indexer.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			int index = XmlConvert.ToInt32(reader.Value);
			CellStyle4 style = styles[index];
			style.ApplyTo(format);
			format.DxfId = index;
		}
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			// Runs until the parent's end element, so every branch below must move the reader
			// forward or the loop would revisit the same node.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				// The cast assumes any format with child elements is an XlsConditionalFormat;
				// another CellFormat would throw InvalidCastException here.
				XlsConditionalFormat conditionalFormat = (XlsConditionalFormat)format;
				string localName = reader.LocalName;
				if (localName == null)
				{
					reader.Read();
					continue;
				}
				// The table is built once, on first use, and kept in a static slot so later calls
				// reuse it; names not in it fall through to a plain Read.
				if (LookupTables.bbnw == null)
				{
					Dictionary<string, int> names = new Dictionary<string, int>(7);
					names.Add(RecordTableEnumerator.b("", 11), 0);
					names.Add(RecordTableEnumerator.b("", 11), 1);
					names.Add(RecordTableEnumerator.b("", 11), 2);
					names.Add(RecordTableEnumerator.b("", 11), 3);
					names.Add(RecordTableEnumerator.b("", 11), 4);
					names.Add(RecordTableEnumerator.b("", 11), 5);
					names.Add(RecordTableEnumerator.b("", 11), 6);
					LookupTables.bbnw = names;
				}
				int elementIndex;
				if (!LookupTables.bbnw.TryGetValue(localName, out elementIndex))
				{
					reader.Read();
					continue;
				}
				switch (elementIndex)
				{
				case 0:
				case 1:
					// Cases 0 and 1 share one handler, the overload taking only the reader and the
					// format.
					this.ReadConditionalFormat(reader, conditionalFormat);
					break;
				case 2:
					if (skipDataBar)
					{
						reader.Skip();
					}
					else
					{
						this.ReadConditionValues(reader, conditionalFormat.InnerDataBar, conditionalFormat.Workbook);
					}
					break;
				case 3:
					this.ReadIconSet(reader, conditionalFormat.IconSet.Wrapped, conditionalFormat.Workbook);
					break;
				case 4:
					this.ReadColorScale(reader, (IColorScale)conditionalFormat.ColorScale.Wrapped, conditionalFormat.Workbook);
					break;
				case 5:
					this.ReadFormatBody(reader, conditionalFormat);
					break;
				case 6:
				{
					// An inline style is appended to the workbook's DxfCollection and DxfId
					// becomes its position: adding to 3 entries makes Count 4 and DxfId 3,
					// replacing any DxfId set from the index attribute.
					CellStyle4 dxf = this.ReadRecord(reader);
					conditionalFormat.DxfImpl = dxf;
					conditionalFormat.Workbook.DxfCollection.Add(dxf);
					conditionalFormat.DxfId = conditionalFormat.Workbook.DxfCollection.Count - 1;
					break;
				}
				default:
					reader.Read();
					break;
				}
			}
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 11))
		{
			reader.Read();
		}
	}

	private void ReadColorScale(XmlReader reader, IColorScale colorScale, XlsWorkbook workbook)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (colorScale == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 2))
		{
			throw new XmlException();
		}
		// Criteria are cleared first, so reading replaces existing entries instead of appending to
		// them.
		IList<IColorConditionValue> criteria = colorScale.Criteria;
		criteria.Clear();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			int colorIndex = 0;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("", 2))
				{
					ColorConditionValue colorValue = new ColorConditionValue();
					this.ReadConditionValue(reader, workbook, (ConditionValue)colorValue);
					criteria.Add((IColorConditionValue)colorValue);
				}
				else if (localName == RecordTableEnumerator.b("", 2))
				{
					// Colors pair by position with criteria already read: the first color goes to
					// criteria[0], the second to criteria[1], so value elements must come before
					// their colors.
					criteria[colorIndex].FormatColor = this.ReadColor(reader).apf(workbook);
					colorIndex++;
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// Consumes the end tag, or the empty element itself, leaving the reader on the following
		// node.
		reader.Read();
	}

	private void ReadConditionValues(XmlReader reader, ConditionValueSet values, IWorkbook workbook)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (values == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 8))
		{
			throw new XmlException();
		}
		// The three optional attributes go to yic and yid overloads chosen by argument type.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
		{
			values.yic(XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
		{
			values.yid(XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
		{
			values.yic(XmlConvert.ToBoolean(reader.Value));
		}
		// Returns from the attribute to the element so IsEmptyElement describes the element
		// itself.
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			int count = 0;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("", 8))
				{
					ConditionValue value = new ConditionValue();
					this.ReadConditionValue(reader, workbook, value);
					// Only two value elements are accepted: the first goes to yic, the second to
					// yid, and a third throws XmlException.
					if (count == 0)
					{
						values.yic((IConditionValue)value);
					}
					else if (count == 1)
					{
						values.yid((IConditionValue)value);
					}
					else
					{
						throw new XmlException();
					}
					count++;
				}
				else if (localName == RecordTableEnumerator.b("", 8))
				{
					// A color child may appear anywhere among the values and is converted through
					// apf with the workbook.
					values.yic(this.ReadColor(reader).apf(workbook));
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}

	private void ReadIconSet(XmlReader reader, IIconSet iconSet, IWorkbook workbook)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (iconSet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 2))
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			// Array.IndexOf gives the name's position in EnumNameTables.arel and that position is
			// cast to IconSetType; a name not in the table gives -1, and a missing attribute gives
			// None.
			iconSet.IconSet = (IconSetType)Array.IndexOf<string>(EnumNameTables.arel, reader.Value);
		}
		else
		{
			iconSet.IconSet = IconSetType.None;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			iconSet.PercentileValues = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			iconSet.IsReverseOrder = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			// The attribute's boolean is inverted before it is stored in ShowIconOnly.
			iconSet.ShowIconOnly = !XmlConvert.ToBoolean(reader.Value);
		}
		reader.MoveToElement();
		// IconCriteria is not cleared; value elements overwrite slots by position, so the list
		// must already hold at least as many entries as there are value elements.
		IList<IConditionValue> criteria = iconSet.IconCriteria;
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			int valueIndex = 0;
			int iconIndex = 0;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("", 2))
				{
					ConditionValue value = new ConditionValue();
					this.ReadConditionValue(reader, workbook, value);
					criteria[valueIndex] = (IConditionValue)value;
					valueIndex++;
				}
				else if (localName == RecordTableEnumerator.b("", 2))
				{
					IconSetAdapter adapter = iconSet as IconSetAdapter;
					if (adapter != null)
					{
						// Icon elements are matched in document order to successive entries of the
						// adapter's sbp list.
						IConditionalFormatIcon icon = adapter.sbp()[iconIndex];
						this.ReadIconCriteria(reader, icon);
						iconIndex++;
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}

	private void ReadIconCriteria(XmlReader reader, IConditionalFormatIcon icon)
	{
		// Convert.ToInt32 below turns a missing index attribute (null) into 0; the element is then
		// skipped whole.
		string type = reader.GetAttribute(RecordTableEnumerator.b("", 16));
		string index = reader.GetAttribute(RecordTableEnumerator.b("", 16));
		icon.Type = IconTypeParser.abzl(type);
		icon.Index = Convert.ToInt32(index);
		reader.Skip();
	}

	private void ReadConditionValue(XmlReader reader, IWorkbook workbook, ConditionValue value)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (workbook == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 0))
		{
			throw new XmlException();
		}
		// All three attributes are collected before any is applied, because MoveToAttribute can
		// find them in any order.
		string type = null;
		string text = null;
		string greaterOrEqual = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
		{
			type = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
		{
			text = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
		{
			greaterOrEqual = reader.Value;
		}
		// A missing type attribute passes null to ParseConditionValueType, which yields -1 unless
		// the name table contains null.
		value.__n5feceb66ffc86f38d952786c(this.ParseConditionValueType(type));
		value.__n5feceb66ffc86f38d952786c(text);
		// The boolean flag is cleared only when the attribute equals one specific text; otherwise
		// the value keeps its default.
		if (greaterOrEqual == RecordTableEnumerator.b("", 0))
		{
			value.__n5feceb66ffc86f38d952786c(false);
		}
		// When the prefix differs, the method returns here without reading any child content.
		if (reader.Prefix != RecordTableEnumerator.b("", 0))
		{
			return;
		}
		ConditionValueType valueType = value.__n4e07408562bedb8b60ce05c1();
		// Min, Max, autoMin and autoMax read no child value, so the element is skipped; a further
		// attribute, when present, replaces the type parsed above.
		if (valueType == ConditionValueType.Min || valueType == ConditionValueType.Max || valueType == ConditionValueType.autoMax || valueType == ConditionValueType.autoMin)
		{
			if (reader.GetAttribute(RecordTableEnumerator.b("", 0)) != null)
			{
				value.__n5feceb66ffc86f38d952786c(this.ParseConditionValueType(reader.GetAttribute(RecordTableEnumerator.b("", 0))));
			}
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace and comments; ReadElementContentAsString stores
			// a matching child's text and also moves past that child.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 0))
			{
				value.__n5feceb66ffc86f38d952786c(reader.ReadElementContentAsString());
			}
			else
			{
				reader.Skip();
			}
		}
		// ReadEndElement requires the reader to be on the end tag and moves past it.
		reader.ReadEndElement();
	}

	private ConditionValueType ParseConditionValueType(string name)
	{
		// The enum value is the name's index in EnumNameTables.arek, so the table order must match
		// ConditionValueType's numbering: the name at position 2 gives the member whose value is
		// 2.
		return (ConditionValueType)Array.IndexOf<string>(EnumNameTables.arek, name);
	}
}

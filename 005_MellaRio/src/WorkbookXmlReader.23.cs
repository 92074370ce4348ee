/*
 * Reads conditional-formatting XML into a worksheet's conditional-format collections.
 * ReadConditionalFormats creates one XlsConditionalFormats per matching child element, and
 * ReadFormatRanges fills it from the sqref attribute and its cfRule children. ReadConditionalRule
 * parses the rule's type and operator and adds the rule, then ReadRuleDetails applies a
 * differential format and hands formula1, dataBar, iconSet and colorScale children to their own
 * readers. The dxfId attribute on a rule is an index into the shared differentialFormats list. The
 * readers finish with a Read past their element's end tag, so the caller's loop resumes at the
 * next sibling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorkbookXmlReader
{
	/// <summary>
	/// Reads siblings until the enclosing end tag and skips non-matching ones. A new collection is
	/// added only when ReadFormatRanges returns true and the collection ends up holding conditions.
	/// A false return means the rules were merged into an existing collection, so adding the new
	/// one would duplicate it.
	/// </summary>
	public void ReadConditionalFormats(XmlReader reader, XlsWorksheetConditionalFormats conditionalFormats, List<DifferentialFormat> differentialFormats)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		// A reader that has not started (NodeType None) has nothing to read, so the method returns
		// before conditionalFormats is checked.
		if (reader.NodeType == XmlNodeType.None)
		{
			return;
		}
		if (conditionalFormats == null)
		{
			throw new ArgumentNullException("");
		}
		XlsConditionalFormats xlsConditionalFormats = null;
		bool flag = false;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName != "")
			{
				reader.Skip();
				continue;
			}
			xlsConditionalFormats = new XlsConditionalFormats((ApplicationImplementation)workbook.AppImplementation, conditionalFormats);
			flag = this.ReadFormatRanges(reader, xlsConditionalFormats, differentialFormats);
			if (flag && xlsConditionalFormats.Count != 0)
			{
				conditionalFormats.Add(xlsConditionalFormats);
			}
		}
	}

	/// <summary>
	/// Returns false when the sqref range is already covered by a collection in the same worksheet.
	/// In that case the rectangles and rules go into that existing collection instead of formats.
	/// </summary>
	public bool ReadFormatRanges(XmlReader reader, XlsConditionalFormats formats, List<DifferentialFormat> differentialFormats)
	{
		if (reader == null)
		{
			throw new ArgumentException("reader");
		}
		if (reader.LocalName != "")
		{
			throw new ArgumentException("reader");
		}
		if (formats == null)
		{
			throw new ArgumentNullException("Target not set");
		}
		bool result = true;
		TAddr[] array = null;
		WorksheetConditionalFormats worksheetConditionalFormats = null;
		XlsWorksheet xlsWorksheet = null;
		XlsRange xlsRange = null;
		XlsConditionalFormats newformats = null;
		if (reader.MoveToAttribute("sqref"))
		{
			array = this.ParseAddresses(reader.Value);
			// The existing-collection lookup runs only if every link in the chain is present:
			// formats to WorksheetConditionalFormats, then to XlsWorksheet, then to XlsRange. If
			// any link is missing, result stays true.
			worksheetConditionalFormats = (formats.Parent as WorksheetConditionalFormats);
			if (worksheetConditionalFormats != null)
			{
				xlsWorksheet = (worksheetConditionalFormats.Parent as XlsWorksheet);
				if (xlsWorksheet != null)
				{
					xlsRange = (xlsWorksheet.GetRangeByString(reader.Value) as XlsRange);
					if (xlsRange != null)
					{
						newformats = null;
						newformats = worksheetConditionalFormats.Find(xlsRange.GetRectangles());
						if (newformats != null)
						{
							formats = newformats;
							result = false;
						}
					}
				}
			}
			// Each parsed address becomes one rectangle on whichever collection was chosen above.
			TAddr[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				TAddr tAddr = array2[i];
				Rectangle rectangle = tAddr.GetRectangle();
				formats.AddCellRectangle(rectangle);
			}
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			// Only cfRule children produce rules. Other elements are stepped into with Read, so
			// this loop also visits their descendants.
			if (localName != null && localName == "cfRule")
			{
				this.ReadConditionalRule(reader, formats, differentialFormats);
			}
			else
			{
				reader.Read();
			}
		}
		// Steps past the end tag.
		reader.Read();
		return result;
	}

	/// <summary>
	/// A rule is added only when the type attribute parsed. The operator is set only when it also
	/// parsed; otherwise the rule keeps its own default. For example, type present and operator
	/// absent gives a rule with only FormatType set.
	/// </summary>
	public void ReadConditionalRule(XmlReader reader, XlsConditionalFormats formats, List<DifferentialFormat> differentialFormats)
	{
		bool flag = false;
		bool flag2 = false;
		ConditionalFormatType formatType = ConditionalFormatType.CellValue;
		ComparisonOperatorType op = ComparisonOperatorType.Between;
		ConditionalFormatRule rule = null;
		if (reader.MoveToAttribute("type"))
		{
			formatType = this.ParseConditionalFormatType(reader.Value, out flag);
		}
		if (reader.MoveToAttribute("operator"))
		{
			op = this.ParseComparisonOperator(reader.Value, out flag2);
		}
		if (!flag)
		{
			return;
		}
		rule = (formats.AddCondition() as ConditionalFormatRule);
		rule.FormatType = formatType;
		if (flag2)
		{
			rule.Operator = op;
		}
		this.ReadRuleDetails(reader, rule, differentialFormats);
	}

	private void ReadRuleDetails(XmlReader reader, ConditionalFormatRule rule, List<DifferentialFormat> differentialFormats)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (rule == null)
		{
			throw new ArgumentNullException("Condition is null");
		}
		if (reader.MoveToAttribute("dxfId"))
		{
			// dxfId is a zero-based index, so "2" applies the third entry's formatting. An index
			// outside the list makes the List indexer throw ArgumentOutOfRangeException.
			int index = XmlConvert.ToInt32(reader.Value);
			DifferentialFormat differentialFormat = differentialFormats[index];
			differentialFormat.ApplyTo(rule);
		}
		// Returns from the attribute to the element so that IsEmptyElement describes the rule
		// itself. For a self-closing rule the loop is skipped and the final Read steps past it.
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				// Relies on the rule created by AddCondition being an XlsConditionalFormat.
				XlsConditionalFormat xlsConditionalFormat = (XlsConditionalFormat)rule;
				string localName = reader.LocalName;
				if (localName == null)
				{
					reader.Read();
				}
				else if (localName == "formula1")
				{
					this.ReadConditionalFormat(reader, xlsConditionalFormat);
				}
				else if (localName == "dataBar")
				{
					this.ReadIconSet(reader, xlsConditionalFormat.InnerDataBar, xlsConditionalFormat.Workbook);
				}
				else if (localName == "iconSet")
				{
					this.ReadIconSet(reader, xlsConditionalFormat.IconSet.Wrapped, xlsConditionalFormat.Workbook);
				}
				else if (localName == "colorScale")
				{
					this.ReadColorScale(reader, xlsConditionalFormat.ColorScale.Wrapped, xlsConditionalFormat.Workbook);
				}
				else
				{
					reader.Read();
				}
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Clears the criteria first, so any previous entries are replaced. Each cfvo appends a
	/// ColorScaleValue, and color elements are paired with criteria by position. For example, cfvo,
	/// cfvo, color, color assigns the colors to values[0] and values[1]. A color arriving before
	/// its cfvo indexes past the list and throws.
	/// </summary>
	private void ReadColorScale(XmlReader reader, IColorScale colorScale, XlsWorkbook book)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (colorScale == null)
		{
			throw new ArgumentNullException("colorScale");
		}
		if (reader.LocalName != "colorScale")
		{
			throw new XmlException();
		}
		IList<IColorConditionValue> values = colorScale.Criteria;
		values.Clear();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			int index = 0;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				string localName = reader.LocalName;
				if (localName == "cfvo")
				{
					ColorScaleValue colorScaleValue = new ColorScaleValue();
					this.ReadConditionValue(reader, book, colorScaleValue);
					values.Add(colorScaleValue);
				}
				else if (localName == "color")
				{
					values[index].FormatColor = this.ReadColor(reader).ToColor(book);
					index++;
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Expects a dataBar element. The val attribute sets the minimum length and gte sets the
	/// show-value flag. The color child sets the bar color.
	/// </summary>
	private void ReadIconSet(XmlReader reader, IconSet2 iconSet, IWorkbook book)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (IconSet2.AreEqual(iconSet, null))
		{
			throw new ArgumentNullException("Icon is null");
		}
		if (reader.LocalName != "dataBar")
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute("val"))
		{
			iconSet.SetMinLength(XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute(""))
		{
			iconSet.SetMaxLength(XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute("gte"))
		{
			iconSet.SetShowValue(XmlConvert.ToBoolean(reader.Value));
		}
		// Needed after the attribute moves so the reader is back on the element before
		// IsEmptyElement is checked.
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			int num = 0;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				string localName = reader.LocalName;
				if (localName == "cfvo")
				{
					ConditionValue conditionValue = new ConditionValue();
					this.ReadConditionValue(reader, book, conditionValue);
					// Position decides the role: the first cfvo sets the minimum and the second
					// sets the maximum. A third cfvo throws XmlException.
					if (num == 0)
					{
						iconSet.SetMinValue(conditionValue);
					}
					else if (num == 1)
					{
						iconSet.SetMaxValue(conditionValue);
					}
					else
					{
						throw new XmlException();
					}
					num++;
				}
				else if (localName == "color")
				{
					iconSet.SetColor(this.ReadColor(reader).ToColor(book));
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}
}

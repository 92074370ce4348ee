/*
 * Reads conditional formatting from XML into the workbook's model, driven by the reader's
 * position, which every method shares and advances. ReadFormats checks the element, turns its
 * address attribute into rectangles and may switch to an existing collection that covers the same
 * rectangles. It then hands each matching child to ReadFormatRules. ReadFormatRules turns
 * attributes into a new rule and calls ReadRule. ReadRule links the differential format and sends
 * nested children to ReadConditionalFormat, ReadConditionRule, ReadIconSet, ReadColorScale or
 * ReadRuleId.
 */
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Exceptions;
using MellaRio.Core.Parser.Biff_Records;
using System.Xml;
internal partial class ShapeXmlReader
{
	/// <summary>
	/// Descends two element levels and stores the text of the matching innermost element as
	/// format.ID. Elements that don't match, and non-element nodes, are skipped with their whole
	/// subtree.
	/// </summary>
	private void ReadRuleId(XmlReader reader, XlsConditionalFormat format)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace and comments; if it stops on text, the else
			// branch skips it.
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 4))
				{
					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						reader.MoveToContent();
						if (reader.NodeType == XmlNodeType.Element)
						{
							if (reader.LocalName == RecordTableEnumerator.b("", 4))
							{
								// ReadElementContentAsString also moves past the element's end
								// tag, so the loop goes on at the next sibling.
								format.ID = reader.ReadElementContentAsString();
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
					// Consumes the inner end tag so the outer loop resumes at the next sibling.
					reader.ReadEndElement();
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
		// Leaves the reader just after this element's end tag, which the caller's loop relies on.
		reader.ReadEndElement();
	}
	/// <summary>
	/// Returns true when rules went into the passed collection and false when an existing
	/// collection with the same rectangles was reused. A null reader or a wrong element name throws
	/// ArgumentException, and a null collection throws ArgumentNullException.
	/// </summary>
	public bool ReadFormats(XmlReader reader, XlsConditionalFormats formats, List<DifferentialFormat> dxfs)
	{
		bool isNew = false;
		TAddr[] array = new TAddr[0];
		WorksheetConditionalFormats worksheetConditionalFormats = null;
		XlsWorksheet xlsWorksheet = null;
		XlsRange xlsRange = null;
		XlsConditionalFormats xlsConditionalFormats = null;
		if (reader == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 9));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 9))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 9));
		}
		if (formats == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		// The result is true from here on, unless Find below returns an existing collection.
		isNew = true;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
		{
			array = ParseAddressList(reader.Value);
			worksheetConditionalFormats = (formats.Parent as WorksheetConditionalFormats);
			if (worksheetConditionalFormats != null)
			{
				xlsWorksheet = (worksheetConditionalFormats.Parent as XlsWorksheet);
				if (xlsWorksheet != null)
				{
					// reader.Value is still the address attribute here, because the reader hasn't
					// moved off it yet.
					xlsRange = (xlsWorksheet.GetRangeByString(reader.Value, true) as XlsRange);
					if (xlsRange != null)
					{
						xlsConditionalFormats = null;
						// When a collection already covers these rectangles, it replaces formats,
						// so the rectangles and rules below go into it instead.
						xlsConditionalFormats = worksheetConditionalFormats.Find(xlsRange.GetRectangles());
						if (xlsConditionalFormats != null)
						{
							formats = xlsConditionalFormats;
							isNew = false;
						}
						// Only the presence of this attribute is checked; its value is ignored.
						if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
						{
							formats.IsPivot = true;
						}
					}
				}
			}
			TAddr[] array2 = array;
			// Every parsed address adds its rectangle through ege to whichever collection formats
			// now refers to.
			for (int i = 0; i < array2.Length; i++)
			{
				TAddr tAddr = array2[i];
				Rectangle rectangle = tAddr.GetRectangle();
				formats.ege(rectangle);
			}
		}
		// Read from an attribute moves to the node after the start tag, that is, to the first
		// child.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				this.ReadFormatRules(reader, formats, dxfs, isNew);
			}
			else
			{
				// Read steps into an unmatched element rather than skipping its subtree, so its
				// descendants meet this same loop.
				reader.Read();
			}
		}
		// Consumes the end tag of the element being read.
		reader.Read();
		return isNew;
	}
	/// <summary>
	/// Builds one rule from the current element's attributes. If the type attribute is missing or
	/// its type isn't recognised, it returns before any rule is added. Type and operator default to
	/// CellValue and Between, and the operator is assigned only when parsing succeeded.
	/// </summary>
	public void ReadFormatRules(XmlReader reader, XlsConditionalFormats formats, List<DifferentialFormat> dxfs, bool isNew)
	{
		bool isKnownType = false;
		bool hasOperator = false;
		ConditionalFormatType formatType = ConditionalFormatType.CellValue;
		ComparisonOperatorType @operator = ComparisonOperatorType.Between;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			formatType = this.ParseConditionalFormatType(reader.Value, out isKnownType);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			@operator = this.ParseComparisonOperator(reader.Value, out hasOperator);
		}
		if (!isKnownType)
		{
			return;
		}
		ConditionalFormatRule xlsConditionalFormat = (formats.AddCondition() as ConditionalFormatRule);
		xlsConditionalFormat.FormatType = formatType;
		if (hasOperator)
		{
			xlsConditionalFormat.Operator = @operator;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			// int.Parse throws FormatException for non-numeric text and OverflowException for
			// values outside the int range.
			xlsConditionalFormat.Priority = int.Parse(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			(xlsConditionalFormat as XlsConditionalFormat).Text = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			(xlsConditionalFormat as XlsConditionalFormat).DxfId = int.Parse(reader.Value);
		}
		// StopIfTrue is only ever set to true, and only for one exact value; any other value keeps
		// the default.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			if (reader.Value == RecordTableEnumerator.b("", 3))
			{
				(xlsConditionalFormat as XlsConditionalFormat).StopIfTrue = true;
			}
		}
		// Type-specific attributes are read only for AboveAverage and Top10 rules; other types
		// ignore them.
		if (formatType == ConditionalFormatType.AboveAverage)
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			{
				if (reader.Value == RecordTableEnumerator.b("", 3))
				{
					(xlsConditionalFormat as XlsConditionalFormat).AboveAverage.IsAboveAverage = false;
				}
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			{
				if (reader.Value == RecordTableEnumerator.b("", 3))
				{
					(xlsConditionalFormat as XlsConditionalFormat).AboveAverage.IsEqualAverage = true;
				}
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			{
				(xlsConditionalFormat as XlsConditionalFormat).AboveAverage.StdDev = int.Parse(reader.Value);
			}
		}
		else if (formatType == ConditionalFormatType.Top10)
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			{
				(xlsConditionalFormat as XlsConditionalFormat).Top10.Rank = int.Parse(reader.Value);
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			{
				if (reader.Value == RecordTableEnumerator.b("", 3))
				{
					(xlsConditionalFormat as XlsConditionalFormat).Top10.IsPercent = true;
				}
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			{
				if (reader.Value == RecordTableEnumerator.b("", 3))
				{
					(xlsConditionalFormat as XlsConditionalFormat).Top10.IsBottom = true;
				}
			}
		}
		// Children and the differential-format link are handled by ReadRule.
		this.ReadRule(reader, xlsConditionalFormat, dxfs);
	}
	/// <summary>
	/// Throws ArgumentNullException for a null reader or rule.
	/// </summary>
	private void ReadRule(XmlReader reader, ConditionalFormatRule rule, List<DifferentialFormat> dxfs)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (rule == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
		{
			// XmlConvert.ToInt32 throws FormatException on non-integer text, and the list index
			// throws if it is outside dxfs.
			int dxfIndex = System.Xml.XmlConvert.ToInt32(reader.Value);
			DifferentialFormat dxf = dxfs[dxfIndex];
			dxf.aoew(rule);
			// Overwrites any DxfId assigned earlier in ReadFormatRules.
			rule.DxfId = dxfIndex;
		}
		// An empty element has no children to process.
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
				// Each branch hands a different part of the same rule object to its reader method.
				XlsConditionalFormat xlsConditionalFormat = rule as XlsConditionalFormat;
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("", 0))
				{
					this.ReadConditionalFormat(reader, xlsConditionalFormat);
				}
				else if (name == RecordTableEnumerator.b("", 0))
				{
					this.ReadConditionRule(reader, xlsConditionalFormat.InnerDataBar, xlsConditionalFormat.Workbook);
				}
				else if (name == RecordTableEnumerator.b("", 0))
				{
					this.ReadIconSet(reader, xlsConditionalFormat.IconSet.Wrapped, xlsConditionalFormat.Workbook);
				}
				else if (name == RecordTableEnumerator.b("", 0))
				{
					this.ReadColorScale(reader, xlsConditionalFormat.ColorScale.Wrapped, xlsConditionalFormat.Workbook);
				}
				else if (name == RecordTableEnumerator.b("", 0))
				{
					this.ReadRuleId(reader, xlsConditionalFormat);
				}
				else
				{
					reader.Read();
				}
			}
		}
		// If the reader isn't already at the named end tag, one more Read moves it on.
		if (reader.LocalName != RecordTableEnumerator.b("", 0))
		{
			reader.Read();
		}
	}
	/// <summary>
	/// Replaces the color scale's criteria with those read from the element's children. One child
	/// kind appends a new condition value, and the other sets FormatColor on the criteria in order.
	/// For example, three value children followed by three color children give colors to criteria
	/// 0, 1 and 2.
	/// </summary>
	private void ReadColorScale(XmlReader reader, IColorScale colorScale, XlsWorkbook workbook)
	{
		IList<IColorConditionValue> criteria = null;
		int colorIndex = 0;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (colorScale == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		// Throws XmlException when called on an element other than the expected one.
		if (reader.LocalName != RecordTableEnumerator.b("", 8))
		{
			throw new XmlException();
		}
		criteria = colorScale.Criteria;
		// Clearing first keeps criteria from earlier reads from mixing with these.
		criteria.Clear();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			colorIndex = 0;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("", 8))
				{
					ColorConditionValue conditionValue = new ColorConditionValue();
					this.ReadConditionValue(reader, workbook, conditionValue);
					criteria.Add(conditionValue);
				}
				else if (name == RecordTableEnumerator.b("", 8))
				{
					// colorIndex pairs each color with the criterion at the same position, so a
					// color with no value at that position indexes past the criteria added so far.
					criteria[colorIndex].FormatColor = ReadColor(reader).ahp(workbook);
					colorIndex++;
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// Moves past the end tag, or past the element itself when it is empty.
		reader.Read();
	}
}

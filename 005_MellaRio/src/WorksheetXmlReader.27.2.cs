/*
 * Turns worksheet XML into conditional-formatting objects: a list of differential styles (font,
 * fill, borders, number format) and the range groups with their rules. ReadRecords builds the
 * style list, and ReadConditionalFormats later walks the formatting groups. Each group goes
 * through ReadConditionalFormat, which reads its ranges with ReadRanges and its rules with
 * ReadRuleAttributes. Every reader method starts on an element, consumes it including its end tag,
 * and leaves the XmlReader on the next sibling so the caller's loop can continue. The
 * isAlterContent flag selects whether a range list comes from element text or from an attribute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Requires the reader to sit on the expected container element and throws XmlException
	/// otherwise. Only non-empty child elements with the matching name become entries, so the
	/// result can be shorter than the number of children. An immediate end of input returns an
	/// empty list.
	/// </summary>
	public List<CellStyle4> ReadRecords(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 10))
		{
			throw new XmlException(RecordTableEnumerator.b("", 10));
		}
		List<CellStyle4> conditionalFormatList = new List<CellStyle4>();
		reader.Read();
		if (reader.NodeType == XmlNodeType.None)
		{
			return conditionalFormatList;
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 10) && !reader.IsEmptyElement)
			{
				conditionalFormatList.Add(ReadRecord(reader));
			}
			else
			{
				reader.Skip();
			}
		}
		return conditionalFormatList;
	}

	/// <summary>
	/// Reads one style element, choosing a reader for each child by its name. Children with other
	/// names are skipped. The final Read consumes the style's end tag.
	/// </summary>
	private CellStyle4 ReadRecord(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		CellStyle4 intfList = new CellStyle4();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			string text = reader.LocalName;
			if (text == RecordTableEnumerator.b("", 1))
			{
				// The false argument goes to ReadFill unchanged, and the Skip afterwards steps
				// over the whole fill child.
				intfList.Fill = ReadFill(reader, false);
				reader.Skip();
			}
			else if (text == RecordTableEnumerator.b("", 1))
			{
				// An empty font element is skipped and leaves Font unset.
				if (!reader.IsEmptyElement)
				{
					intfList.Font = ReadFont(reader);
				}
				reader.Skip();
			}
			else if (text == RecordTableEnumerator.b("", 1))
			{
				// No Skip follows, so ReadBorderCollection must itself move past the borders
				// element.
				intfList.Borders = ReadBorderCollection(reader);
			}
			else if (text == RecordTableEnumerator.b("", 1))
			{
				// The -1 and null defaults reach FormatReference unchanged if ReadNumberFormat
				// assigns nothing better.
				int formatIndex = -1;
				string formatString = null;
				ReadNumberFormat(reader, out formatIndex, out formatString);
				FormatReference obj = new FormatReference((AppContext)workbook.AppImplementation, workbook.InnerFormats, formatIndex, formatString);
				intfList.StyleExtension = obj;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
		return intfList;
	}

	/// <summary>
	/// Stops at the parent's end tag or at end of input. A group is added only when its reading
	/// reports success and it ended up with at least one condition, so groups with no recognised
	/// rule are discarded.
	/// </summary>
	public void ReadConditionalFormats(XmlReader reader, XlsWorksheetConditionalFormats conditionalFormat, List<CellStyle4> conditionalFormatList, bool isAlterContent)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader.NodeType == XmlNodeType.None)
		{
			return;
		}
		if (conditionalFormat == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				XlsConditionalFormats condition2 = new XlsConditionalFormats((AppContext)workbook.AppImplementation, conditionalFormat);
				bool result = ReadConditionalFormat(reader, condition2, conditionalFormatList, isAlterContent);
				if (result && condition2.Count != 0)
				{
					conditionalFormat.Add(condition2);
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Descends two levels and stores the text of the inner matching element as the condition ID.
	/// If that element repeats, the last value wins. Each ReadEndElement throws if the reader is
	/// not on an end tag at that point.
	/// </summary>
	private void ReadFormatBody(XmlReader reader, XlsConditionalFormat condition)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 15))
					{
						condition.ID = reader.ReadElementContentAsString();
					}
					else
					{
						reader.Skip();
					}
				}
				reader.ReadEndElement();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// In alternate-content mode the addresses are the element's text. Otherwise they come from an
	/// attribute on the current element. Each parsed address becomes one rectangle, so a list
	/// holding two addresses adds two rectangles.
	/// </summary>
	private void ReadRanges(XmlReader reader, XlsConditionalFormats conditionalFormat, bool isAlterContent, out bool result)
	{
		string addressList;
		result = true;
		if (isAlterContent)
		{
			addressList = reader.ReadString();
		}
		else
		{
			reader.MoveToAttribute(RecordTableEnumerator.b("", 2));
			addressList = reader.Value;
		}
		TAddr[] addresses = ParseAddressList(addressList);
		for (int i = 0; i < addresses.Length; i++)
		{
			Rectangle rectangle = addresses[i].GetRectangle();
			conditionalFormat.AddRectangle(rectangle);
		}
	}

	/// <summary>
	/// Attribute checks come first: one attribute's presence alone marks the group as pivot, and
	/// another supplies the ranges in attribute form. Ranges can also arrive as a child element,
	/// and then the value returned is the one from the last ReadRanges call.
	/// </summary>
	public bool ReadConditionalFormat(XmlReader reader, XlsConditionalFormats conditionalFormat, List<CellStyle4> conditionalFormatList, bool isAlterContent)
	{
		if (reader == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 12));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 12))
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 12));
		}
		if (conditionalFormat == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		bool result = true;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
		{
			conditionalFormat.IsPivot = true;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
		{
			ReadRanges(reader, conditionalFormat, isAlterContent, out result);
		}
		// Calling Read while the reader sits on an attribute moves it to the element's first
		// child, so the attribute lookups above must happen first.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string text = reader.LocalName;
			if (text == RecordTableEnumerator.b("", 12))
			{
				ReadRuleAttributes(reader, conditionalFormat, conditionalFormatList, result, isAlterContent);
			}
			else if (text == RecordTableEnumerator.b("", 12))
			{
				ReadRanges(reader, conditionalFormat, isAlterContent, out result);
				reader.Skip();
			}
			else
			{
				// Unrecognised elements are only stepped into, not skipped, so their children are
				// visited by this same loop.
				reader.Read();
			}
		}
		reader.Read();
		return result;
	}

	/// <summary>
	/// Type and operator default to CellValue and Between. If the type is not recognised, the
	/// method returns and adds no condition. The operator is applied only when it was recognised.
	/// </summary>
	public void ReadRuleAttributes(XmlReader reader, XlsConditionalFormats conditionalFormat, List<CellStyle4> conditionalFormatList, bool result, bool isAlterContent)
	{
		bool isKnownType = false;
		bool hasOperator = false;
		ConditionalFormatType conditionalFormatType = ConditionalFormatType.CellValue;
		ComparisonOperatorType comparisonOperatorType = ComparisonOperatorType.Between;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
		{
			conditionalFormatType = ParseConditionalFormatType(reader.Value, out isKnownType);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
		{
			comparisonOperatorType = ParseComparisonOperator(reader.Value, out hasOperator);
		}
		if (!isKnownType)
		{
			return;
		}
		object addedCondition = conditionalFormat.AddCondition();
		CellFormat condition3 = addedCondition as CellFormat;
		condition3.FormatType = conditionalFormatType;
		XlsConditionalFormat istView = addedCondition as XlsConditionalFormat;
		if (hasOperator)
		{
			condition3.Operator = comparisonOperatorType;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
		{
			// int.Parse throws on a value that is not numeric, and that aborts the whole read.
			condition3.Priority = int.Parse(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
		{
			istView.Text = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
		{
			istView.DxfId = int.Parse(reader.Value);
		}
		// Boolean flags are set only when the value equals one specific literal. Any other value
		// keeps the default.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)) && reader.Value == RecordTableEnumerator.b("", 5))
		{
			istView.StopIfTrue = true;
		}
		// Attributes specific to a rule type are read only for Average and TopBottom rules.
		if (conditionalFormatType == ConditionalFormatType.Average)
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)) && reader.Value == RecordTableEnumerator.b("", 5))
			{
				istView.Average.IsAboveAverage = false;
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)) && reader.Value == RecordTableEnumerator.b("", 5))
			{
				istView.Average.IsEqualAverage = true;
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
			{
				istView.Average.StdDev = int.Parse(reader.Value);
			}
		}
		else if (conditionalFormatType == ConditionalFormatType.TopBottom)
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
			{
				istView.TopBottom.Rank = int.Parse(reader.Value);
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)) && reader.Value == RecordTableEnumerator.b("", 5))
			{
				istView.TopBottom.IsPercent = true;
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)) && reader.Value == RecordTableEnumerator.b("", 5))
			{
				istView.TopBottom.IsBottom = true;
			}
		}
		// Hands the reader, the new condition, the style list and the flag to
		// ReadConditionalFormat, which reads the rule's child content.
		ReadConditionalFormat(reader, condition3, conditionalFormatList, isAlterContent);
	}
}

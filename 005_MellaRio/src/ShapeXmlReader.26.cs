/*
 * Reads conditional-formatting data from an XmlReader into workbook objects. ReadFormatGroups
 * collects group elements, and ReadFormatGroup fills each one from fill, font, border and indexed
 * format children. ReadWorksheetFormats walks sibling elements and builds an XlsConditionalFormats
 * for each through ReadFormatRule, which gets cell ranges from ReadFormatRanges and rules from
 * ReadRuleAttributes; the groups list is handed down that chain. Each reader method starts on its
 * element and advances the shared reader cursor, so callers depend on where each call leaves it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// Throws unless the reader is on the expected start element. It returns an empty list when
	/// input ends right after it. Otherwise it adds one group per non-empty matching child, skips
	/// other nodes, and stops on the parent end tag without consuming it.
	/// </summary>
	public List<ConditionalFormatGroup> ReadFormatGroups(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		if (reader.LocalName != RecordTableEnumerator.b("", 17))
			throw new XmlException(RecordTableEnumerator.b("", 17));

		List<ConditionalFormatGroup> groups = new List<ConditionalFormatGroup>();
		reader.Read();
		if (reader.NodeType == XmlNodeType.None)
			return groups;

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Empty elements are skipped because ReadFormatGroup reads until an end tag, which an
			// empty element does not have.
			if (reader.LocalName == RecordTableEnumerator.b("", 17) && !reader.IsEmptyElement)
				groups.Add(ReadFormatGroup(reader));
			else
				reader.Skip();
		}
		return groups;
	}

	private ConditionalFormatGroup ReadFormatGroup(XmlReader reader)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

		// Each recognised child adds one part to the group through apyy; the loop ends on the
		// group's end tag.
		ConditionalFormatGroup group = new ConditionalFormatGroup();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			string name = reader.LocalName;
			if (name == null)
			{
				reader.Skip();
			}
			else if (name == RecordTableEnumerator.b("", 2))
			{
				// ReadFill is passed false, and the following Skip is what moves the loop on to
				// the next sibling.
				group.apyy(ReadFill(reader, false));
				reader.Skip();
			}
			else if (name == RecordTableEnumerator.b("", 2))
			{
				// An empty element adds no font, but Skip still advances past it.
				if (!reader.IsEmptyElement)
					group.apyy(ReadFont(reader));
				reader.Skip();
			}
			else if (name == RecordTableEnumerator.b("", 2))
			{
				// There is no Skip in this branch, so ReadBorders2 must advance the reader itself
				// or the loop would not progress.
				group.apyy(ReadBorders2(reader));
			}
			else if (name == RecordTableEnumerator.b("", 2))
			{
				int index;
				string formatString;
				// The index and format string are wrapped in a CellRangeReference tied to the
				// workbook's host and InnerFormats; this branch also depends on the callee to
				// advance.
				ReadIndexedValue(reader, out index, out formatString);
				CellRangeReference reference = new CellRangeReference((ApplicationHost)workbook.AppImplementation, workbook.InnerFormats, index, formatString);
				group.apyy(reference);
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the group end tag so the caller's loop resumes at the next sibling.
		reader.Read();
		return group;
	}

	public void ReadWorksheetFormats(XmlReader reader, XlsWorksheetConditionalFormats worksheetFormats, List<ConditionalFormatGroup> groups, bool isExtension)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		// At end of input this returns before worksheetFormats is checked, so a null collection is
		// rejected only when there is content.
		if (reader.NodeType == XmlNodeType.None)
			return;
		if (worksheetFormats == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

		while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				// Formats that come back invalid or with a zero Count are dropped instead of being
				// added to worksheetFormats.
				XlsConditionalFormats formats = new XlsConditionalFormats((ApplicationHost)workbook.AppImplementation, worksheetFormats);
				bool isValid = ReadFormatRule(reader, formats, groups, isExtension);
				if (isValid && formats.Count != 0)
					worksheetFormats.Add(formats);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Descends two levels and stores each matching grandchild's text as format.ID, so the last one
	/// wins. ReadEndElement closes each level and throws if the reader is not on an end tag.
	/// </summary>
	private void ReadFormatElements(XmlReader reader, XlsConditionalFormat format)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 9))
						format.ID = reader.ReadElementContentAsString();
					else
						reader.Skip();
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

	private void ReadFormatRanges(XmlReader reader, XlsConditionalFormats formats, bool isExtension, out bool isValid)
	{
		// isValid is always true on return.
		isValid = true;
		string addresses;
		if (isExtension)
		{
			// Extension rules carry addresses as element text; other rules carry them in an
			// attribute.
			addresses = reader.ReadString();
		}
		else
		{
			reader.MoveToAttribute(RecordTableEnumerator.b("", 11));
			addresses = reader.Value;
		}

		TAddr[] ranges = ParseAddressList(addresses);
		for (int i = 0; i < ranges.Length; i++)
		{
			Rectangle rectangle = ranges[i].GetRectangle();
			// Each parsed address becomes one rectangle added to formats through eng.
			formats.eng(rectangle);
		}
	}

	public bool ReadFormatRule(XmlReader reader, XlsConditionalFormats formats, List<ConditionalFormatGroup> groups, bool isExtension)
	{
		if (reader == null)
			throw new ArgumentException(RecordTableEnumerator.b("", 0));
		if (reader.LocalName != RecordTableEnumerator.b("", 0))
			throw new ArgumentException(RecordTableEnumerator.b("", 0));
		if (formats == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

		bool isValid = true;
		// Attributes are read before the Read below, which moves the reader off the element. The
		// pivot flag depends only on whether the attribute is present.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
			formats.IsPivot = true;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
			ReadFormatRanges(reader, formats, isExtension, out isValid);
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else
			{
				string name = reader.LocalName;
				if (name == null)
				{
					reader.Read();
				}
				else if (name == RecordTableEnumerator.b("", 0))
				{
					ReadRuleAttributes(reader, formats, groups, isValid, isExtension);
				}
				else if (name == RecordTableEnumerator.b("", 0))
				{
					ReadFormatRanges(reader, formats, isExtension, out isValid);
					reader.Skip();
				}
				else
				{
					// Unrecognised elements are stepped into with Read rather than skipped, so
					// their descendants are also visited by this loop.
					reader.Read();
				}
			}
		}
		// Consumes the end tag of the rule element.
		reader.Read();
		return isValid;
	}

	public void ReadRuleAttributes(XmlReader reader, XlsConditionalFormats formats, List<ConditionalFormatGroup> groups, bool isValid, bool isExtension)
	{
		// The defaults are CellValue and Between. The operator is applied only if it parses, and
		// no condition is created unless the type parses.
		bool isTypeRead = false;
		bool isOperatorRead = false;
		ConditionalFormatType formatType = ConditionalFormatType.CellValue;
		ComparisonOperatorType comparisonOperator = ComparisonOperatorType.Between;

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
			formatType = ParseConditionalFormatType(reader.Value, out isTypeRead);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
			comparisonOperator = ParseComparisonOperator(reader.Value, out isOperatorRead);
		if (!isTypeRead)
			return;

		ConditionalFormatBase condition = formats.AddCondition() as ConditionalFormatBase;
		condition.FormatType = formatType;
		if (isOperatorRead)
			condition.Operator = comparisonOperator;

		XlsConditionalFormat format = condition as XlsConditionalFormat;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
			condition.Priority = int.Parse(reader.Value);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
			format.Text = reader.Value;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
			format.DxfId = int.Parse(reader.Value);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)) && reader.Value == RecordTableEnumerator.b("", 5))
			format.StopIfTrue = true;

		if (formatType == ConditionalFormatType.Average)
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)) && reader.Value == RecordTableEnumerator.b("", 5))
				format.Average.IsAboveAverage = false;
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)) && reader.Value == RecordTableEnumerator.b("", 5))
				format.Average.IsEqualAverage = true;
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
				format.Average.StdDev = int.Parse(reader.Value);
		}
		else if (formatType == ConditionalFormatType.TopBottom)
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
				format.TopBottom.Rank = int.Parse(reader.Value);
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)) && reader.Value == RecordTableEnumerator.b("", 5))
				format.TopBottom.IsPercent = true;
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)) && reader.Value == RecordTableEnumerator.b("", 5))
				format.TopBottom.IsBottom = true;
		}

		// ReadConditionalFormat reads the remaining content of the rule with the groups list.
		ReadConditionalFormat(reader, condition, groups, isExtension);
	}
}

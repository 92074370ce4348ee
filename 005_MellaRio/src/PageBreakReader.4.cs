/*
 * Fills a CellFormat3 from XML. ReadFlagAttributes reads two boolean attributes of the current
 * element. ReadBorders walks the element's children and hands each matching one to ReadBorder,
 * which sets the color and line style of one side's border. Before reading, these methods set a
 * format value to true, and they set it back to false when kzq() returns zero afterward.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PageBreakReader : XlsObject
{
	private void ReadFlagAttributes(XmlReader reader, CellFormat3 format)
	{
		int num = 0;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		// An element without attributes leaves the format untouched and keeps the flag unset.
		if (reader.AttributeCount == 0)
		{
			return;
		}
		format.__ne7f6c011776e8db7cd330b54(true);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num)))
		{
			// XmlConvert.ToBoolean accepts "true", "false", "1" or "0" and throws FormatException
			// on any other text.
			format.__n5feceb66ffc86f38d952786c(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num)))
		{
			format.__nef2d127de37b942baad06145(XmlConvert.ToBoolean(reader.Value));
		}
		// Returns from the last attribute to the element node, so the caller's next Read or Skip
		// starts from the element.
		reader.MoveToElement();
		if (format.kzq() == 0)
		{
			format.__ne7f6c011776e8db7cd330b54(false);
		}
	}

	private void ReadBorders(XmlReader reader, CellFormat3 format)
	{
		int num = 6;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Moves onto the first child node; the loop then stops at this element's own closing tag.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", num) && reader.NamespaceURI == RecordTableEnumerator.b("", num))
			{
				ReadBorder(reader, format);
			}
			// Runs for every child, matched or not, so unmatched elements, text and nested content
			// are passed over whole.
			reader.Skip();
		}
		if (format.kzq() == 0)
		{
			format.__n4b227777d4dd1fc61c6f884f(false);
		}
	}

	private void ReadBorder(XmlReader reader, CellFormat3 format)
	{
		int num = 7;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", num));
		}
		if (reader.AttributeCount == 0)
		{
			return;
		}
		format.__n4b227777d4dd1fc61c6f884f(true);
		reader.MoveToAttribute(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
		string side = reader.Value;
		// These defaults are kept when the style or weight attribute is absent. Both values go to
		// ParseLineStyle together, after all attributes are read.
		string lineStyle = RecordTableEnumerator.b("", num);
		string weight = RecordTableEnumerator.b("", num);
		// The side name's position in BorderSideNames is cast to BordersLineType to pick the
		// border to fill.
		int sideIndex = Array.IndexOf<string>(WorksheetXmlWriter3.BorderSideNames, side);
		IBorder border = format.__n02d20bbd7e394ad5999a4ceb()[(BordersLineType)sideIndex];
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num)))
		{
			border.Color = ParseColor(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num)))
		{
			lineStyle = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num)))
		{
			weight = reader.Value;
		}
		border.LineStyle = ParseLineStyle(lineStyle, weight);
		reader.MoveToElement();
	}
}

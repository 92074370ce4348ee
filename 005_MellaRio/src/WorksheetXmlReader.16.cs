/*
 * Reads cell-format and style attributes from spreadsheet XML into CellFormat3 and XfRecord
 * objects. ReadCellFormatElement walks the children of one element and passes each recognised
 * child to ReadAlignmentAttributes or ReadCellFlags. Those two pull optional attributes off the
 * current element and hand the converted values to the format's setters. ReadStyleFlags and
 * ReadStyleRecords work on the format obtained from an XfRecord through kyy. ReadStyleRecords also
 * treats numeric attribute values as indexes into caller-supplied lists of format ids, fills and
 * borders. Each attribute reader expects to be positioned on the element whose attributes it
 * reads.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetXmlReader
{
	private void ReadCellFormatElement(System.Xml.XmlReader reader, CellFormat3 format)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (format == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 2));
		}

		// MoveToElement returns the reader from any attribute to its element, so IsEmptyElement is
		// checked on the element itself. A self-closing element has no children and no end tag, so
		// reading on would carry the reader beyond the element.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return;
		}

		// Steps onto the first child. The loop stops at this element's end tag and leaves the
		// reader on it.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("", 2))
				{
					this.ReadAlignmentAttributes(reader, format);
				}
				else if (name == RecordTableEnumerator.b("", 2))
				{
					this.ReadCellFlags(reader, format);
				}
				else
				{
					// Any child with another local name stops the read with
					// NotImplementedException carrying that name.
					throw new System.NotImplementedException(reader.LocalName);
				}
			}
			// Skip moves past the current node and, for an element, past its whole subtree, so
			// text, whitespace and nested content are never examined.
			reader.Skip();
		}
	}

	private void ReadAlignmentAttributes(System.Xml.XmlReader reader, CellFormat3 format)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (format == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		// Precondition: the reader must be on the expected element, or XmlException is thrown.
		// Each attribute after this is optional and is applied only when present.
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 17))
		{
			throw new System.Xml.XmlException();
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
		{
			string horizontal = reader.Value;
			// The name is matched against XLSXHAlign case-insensitively, and the result is cast by
			// number to HorizontalAlignType. An unknown name makes Enum.Parse throw
			// ArgumentException.
			format.afla((HorizontalAlignType)(XLSXHAlign)System.Enum.Parse(typeof(XLSXHAlign), horizontal, true));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
		{
			// XmlConvert.ToByte accepts 0 to 255, so a value such as 300 throws OverflowException.
			format.afla(System.Xml.XmlConvert.ToByte(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
		{
			// XmlConvert.ToBoolean accepts only true, false, 1 and 0.
			format.afla(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
		{
			format.afky(System.Xml.XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
		{
			format.aflk(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
		{
			format.aflo(System.Xml.XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
		{
			format.aflg(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
		{
			string vertical = reader.Value;
			// Handled the same way as the horizontal value, through XLSXVAlign and then
			// VerticalAlignType.
			format.afla((VerticalAlignType)(XLSXVAlign)System.Enum.Parse(typeof(XLSXVAlign), vertical, true));
		}
	}

	private void ReadCellFlags(System.Xml.XmlReader reader, CellFormat3 format)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (format == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		// The same precondition as the alignment reader applies: the reader must sit on the
		// expected element.
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 11))
		{
			throw new System.Xml.XmlException(RecordTableEnumerator.b("", 11));
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			format.afky(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
		{
			format.afkt(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
	}

	private void ReadStyleFlags(System.Xml.XmlReader reader, XfRecord record, System.Nullable<bool> defaultValue)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (record == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));
		}

		// A present attribute updates the record itself, while a fallback updates the format
		// obtained from it, so present and missing attributes change different objects.
		CellFormat3 format = record.kyy();
		if (defaultValue.HasValue)
		{
			defaultValue = new System.Nullable<bool>(true);
		}

		// All six flags follow one rule. A present attribute sets the record's flag from its
		// boolean value. An absent one sets the format's flag only when a default was passed, and
		// a null default leaves the flag untouched.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
		{
			record.__n6b51d431df5d7f141cbececc(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			format.afls(defaultValue.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
		{
			record.__n4b227777d4dd1fc61c6f884f(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			format.aflb(defaultValue.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
		{
			record.__ne629fa6598d732768f7c726b(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			format.aflr(defaultValue.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
		{
			record.__n4a44dc15364204a80fe80e90(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			format.aflo(defaultValue.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
		{
			record.kyr(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			format.aflt(defaultValue.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
		{
			record.__ne7f6c011776e8db7cd330b54(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			format.aflc(defaultValue.Value);
		}
	}

	private void ReadStyleRecords(System.Xml.XmlReader reader, XfRecord record, System.Collections.Generic.List<int> formatIds, System.Collections.Generic.List<XlsFill> fills, System.Collections.Generic.List<XlsBordersCollection> borders)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (record == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (formatIds == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (fills == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (borders == null)
		{
			throw new System.ArgumentNullException(RecordTableEnumerator.b("", 10));
		}

		// Only the number format is set on this format. The fill and border steps act on the whole
		// record through ApplyFill and WriteBorders.
		CellFormat3 format = record.kyy();

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			int formatIndex = System.Xml.XmlConvert.ToInt32(reader.Value);
			// The attribute holds a position in formatIds, not the id itself. With formatIds [0,
			// 164], a value of 1 stores 164 cast to ushort. An index outside the list throws
			// ArgumentOutOfRangeException.
			format.afku((ushort)formatIds[formatIndex]);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			int fillIndex = System.Xml.XmlConvert.ToInt32(reader.Value);
			XlsFill fill = fills[fillIndex];
			ApplyFill(fill, record);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			int borderIndex = System.Xml.XmlConvert.ToInt32(reader.Value);
			// An index one past the end is clamped to the last border, so with three borders an
			// index of 3 becomes 2. Larger values still throw ArgumentOutOfRangeException, and so
			// does any index when the list is empty.
			if (borderIndex == borders.Count)
			{
				borderIndex = borders.Count - 1;
			}
			XlsBordersCollection border = borders[borderIndex];
			this.WriteBorders(border, record);
		}
	}
}

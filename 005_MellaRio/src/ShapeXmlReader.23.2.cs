/*
 * Loads parts of a spreadsheet XML description into workbook and worksheet records: palette
 * colours go into the workbook, column settings become column-info records on a sheet, and a
 * data-validation header becomes a collection whose nested validations are read by
 * ReadValidations. Each reader method first checks its arguments and that the reader sits on the
 * element it expects, then walks the children up to the parent's end element. StartNewWriter is
 * separate: it closes the element open on the current XmlWriter and, once only, switches output to
 * a new writer over a given stream.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// Assigns palette slots in document order from 0, one per matching child element, so the third
	/// colour element fills slot 2.
	/// </summary>
	private void ReadPaletteColors(XmlReader reader)
	{
		int key = 15;

		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}

		reader.Read();
		int colorIndex = 0;

		// Exits on the parent's end tag and leaves the reader there. After each child, the check
		// below consumes the child's own end tag so the loop reaches the next sibling.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				reader.MoveToAttribute(RecordTableEnumerator.b("", key));
				// The attribute is plain hex digits with no prefix, so "00FF00" parses to 65280
				// before it is turned into a colour.
				int rgb = int.Parse(reader.Value, NumberStyles.HexNumber);
				System.Drawing.Color color = ColorConverter.FromRgb(rgb);
				workbook.SetPaletteColor(colorIndex, color);
				colorIndex++;
			}

			reader.Read();

			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// An empty element has no children, so the method returns with the reader still on it.
	/// </summary>
	private void ReadPalette(XmlReader reader)
	{
		int key = 5;

		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// ReadPaletteColors stops on that child's end tag, and the Read below steps past
				// it.
				ReadPaletteColors(reader);
			}
			reader.Read();
		}
	}

	/// <summary>
	/// styleIndexes maps the style numbers used in the XML to workbook extended-format indexes and
	/// is passed through to ReadColumnInfo.
	/// </summary>
	private void ReadColumnRecords(XmlReader reader, XlsWorksheet sheet, List<int> styleIndexes)
	{
		int key = 10;

		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (styleIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				this.ReadColumnInfo(reader, sheet, styleIndexes);
			}
			// Skip advances past every child, matching or not, together with its subtree.
			reader.Skip();
		}
	}

	/// <summary>
	/// Only reads attributes: each present attribute sets one field of a fresh column-info record,
	/// and absent ones leave the factory's values in place.
	/// </summary>
	private void ReadColumnInfo(XmlReader reader, XlsWorksheet sheet, List<int> styleIndexes)
	{
		int key = 19;

		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (styleIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}

		ColumnInfoRecord record = (ColumnInfoRecord)RecordFactory.GetRecord(TBIFFRecord.ColumnInfo);

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			// XML column numbers are 1-based and the record is 0-based, so "1" becomes 0. A value
			// of 0 becomes 65535 after the unchecked cast.
			record.SetFirstColumn((ushort)(XmlConvert.ToUInt16(reader.Value) - 1));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			record.SetLastColumn((ushort)(XmlConvert.ToUInt16(reader.Value) - 1));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			double width = XmlConvert.ToDouble(reader.Value);
			// The width is stored in 1/256 units: 8.43 × 256 = 2158.08, which rounds to 2158.
			int scaledWidth = (int)Math.Round(width * 256d);
			record.SetColumnWidth((ushort)scaledWidth);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			int styleIndex = int.Parse(reader.Value);
			// The attribute is a position in styleIndexes and must be in range: with the list [15,
			// 16, 21], a value of 2 gives XF index 21.
			styleIndex = styleIndexes[styleIndex];
			record.SetExtendedFormatIndex((ushort)styleIndex);
		}
		else
		{
			// A column with no style attribute gets the workbook's default XF index.
			record.SetExtendedFormatIndex((ushort)workbook.DefaultXFIndex);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			record.SetHidden(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			record.SetBestFit(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			record.SetUserSet(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			record.SetPhonetic(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			record.SetOutlineLevel(XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			record.SetCollapsed(XmlConvert.ToBoolean(reader.Value));
		}

		sheet.AddColumnInfo(record, false);
	}

	/// <summary>
	/// Runs only on the first call; later calls return at once. It closes the open element and
	/// flushes the old writer before creating a new writer over stream and opening a new element on
	/// it.
	/// </summary>
	private void StartNewWriter(ref bool isStarted, ref XmlWriter writer, ref StreamWriter streamWriter, Stream stream)
	{
		int key = 14;

		if (isStarted)
		{
			return;
		}

		isStarted = true;
		writer.WriteEndElement();
		writer.Flush();
		streamWriter = new StreamWriter(stream);
		writer = UtilityMethods.CreateWriter((TextWriter)streamWriter);
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Builds the validation header from optional attributes and registers it before reading any
	/// children, so that the collection exists to receive them.
	/// </summary>
	public void ReadDataValidations(XmlReader reader, XlsWorksheet sheet)
	{
		int key = 14;

		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new XmlException(RecordTableEnumerator.b("", key));
		}

		DataValidationRecord record = (DataValidationRecord)RecordFactory.GetRecord(TBIFFRecord.DVal);

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			record.SetPromptsDisabled(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			record.SetPromptBoxLeft(XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
		{
			record.SetPromptBoxTop(XmlConvert.ToInt32(reader.Value));
		}

		XlsDataValidationCollection validations = sheet.DVTable.AddCollection(record);
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// ReadValidations must move the reader past its element, because this branch does
				// not advance the reader itself.
				this.ReadValidations(reader, validations);
			}
			else
			{
				reader.Skip();
			}
		}

		// Steps past the end element that stopped the loop.
		reader.Skip();
	}
}

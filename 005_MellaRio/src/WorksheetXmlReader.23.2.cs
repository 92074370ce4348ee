internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Expects the reader on the palette element and walks its children in document order. Each
	/// matching child has a hex attribute parsed to an integer, converted by ColorConverter.eyb and
	/// stored at the next palette slot, so the first match goes to slot 0, the second to slot 1,
	/// and so on. For example, FF0000 parses to 16711680, and FFFFFFFF parses to -1.
	/// </summary>
	private void ReadPalette(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		// Steps onto the first child. The loop stops at the first end tag met at this level.
		reader.Read();
		// Only matching children advance the slot counter, so whitespace and other nodes between
		// them do not leave gaps in the palette.
		int index = 0;
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
			{
				// If the attribute is absent, MoveToAttribute returns false and the reader stays
				// on the element, whose Value is empty, so int.Parse throws FormatException.
				reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
				int rgb = int.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber);
				System.Drawing.Color color = ColorConverter.eyb(rgb);
				workbook.SetPaletteColor(index, color);
				index++;
			}
			reader.Read();
			// A matching child written with a separate closing tag is consumed here, so the while
			// condition does not take that tag for the end of the palette element.
			if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Returns at once for a self-closing element, because it has no end tag to stop the loop.
	/// Otherwise each matching child is handed to ReadPalette, which returns with the reader on
	/// that child's end tag.
	/// </summary>
	private void ReadPaletteSection(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				ReadPalette(reader);
			}
			// Steps past the end tag where ReadPalette stopped, and past any other node, so the
			// loop ends only at this element's own end tag.
			reader.Read();
		}
	}

	/// <summary>
	/// Walks the children of the column list element and hands each matching child, with the same
	/// sheet and format index list, to ReadColumnInfo.
	/// </summary>
	private void ReadColumnInfos(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, System.Collections.Generic.List<int> xfIndexes)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (xfIndexes == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
			{
				this.ReadColumnInfo(reader, sheet, xfIndexes);
			}
			// Skip is used instead of Read, so each child is passed with all its content whether
			// or not it was handled.
			reader.Skip();
		}
	}

	/// <summary>
	/// Builds one ColumnInfo record from optional attributes. An absent attribute leaves the value
	/// that RecordFactory.ngw gave the record, except the format index, which falls back to
	/// workbook.DefaultXFIndex. The finished record is handed to the sheet.
	/// </summary>
	private void ReadColumnInfo(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, System.Collections.Generic.List<int> xfIndexes)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (xfIndexes == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		ColumnInfo columnInfo = (ColumnInfo)RecordFactory.ngw(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ColumnInfo);
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			// The attribute value is reduced by 1, so 1 is stored as 0. A value of 0 gives -1,
			// which the ushort cast turns into 65535.
			columnInfo.yqm((ushort)(System.Xml.XmlConvert.ToUInt16(reader.Value) - 1));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			// Same minus-one step as above: 3 becomes 2.
			columnInfo.yqn((ushort)(System.Xml.XmlConvert.ToUInt16(reader.Value) - 1));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			double width = System.Xml.XmlConvert.ToDouble(reader.Value);
			// Width is kept in 1/256 units. For example, 8.43 becomes 2158.08, which rounds to
			// 2158. Math.Round sends exact halves to the even neighbour.
			int scaledWidth = (int)System.Math.Round(width * 256d);
			columnInfo.yqp((ushort)scaledWidth);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			// The attribute is a position in xfIndexes, not a workbook format index. A position of
			// 2 yields xfIndexes[2]. A position outside the list throws
			// ArgumentOutOfRangeException.
			int xfIndex = int.Parse(reader.Value);
			xfIndex = xfIndexes[xfIndex];
			columnInfo.__n6b86b273ff34fce19d6b804e((ushort)xfIndex);
		}
		else
		{
			columnInfo.__n6b86b273ff34fce19d6b804e((ushort)workbook.DefaultXFIndex);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			columnInfo.yqq(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			columnInfo.yqn(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			columnInfo.__n4e07408562bedb8b60ce05c1(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			columnInfo.yqs(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			columnInfo.__n5feceb66ffc86f38d952786c(System.Xml.XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			columnInfo.yqm(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		sheet.wz(columnInfo, false);
	}

	/// <summary>
	/// Runs its body only on the first call for a given flag. It closes the open element, flushes,
	/// then makes a new StreamWriter on the same stream and a new XmlWriter from
	/// UtilityMethods.bva. Both are written back through the ref parameters, so the caller keeps
	/// writing to the new pair inside a freshly opened element.
	/// </summary>
	private void ReopenWriter(ref bool isReopened, ref System.Xml.XmlWriter writer, ref System.IO.StreamWriter streamWriter, System.IO.Stream stream)
	{
		if (!isReopened)
		{
			isReopened = true;
			writer.WriteEndElement();
			// Flushing before the new StreamWriter is made keeps the closing tag ahead of anything
			// the new writers emit on the shared stream.
			writer.Flush();
			streamWriter = new System.IO.StreamWriter(stream);
			writer = MellaRio.Core.Spreadsheet.UtilityMethods.bva(streamWriter);
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
	}

	/// <summary>
	/// Fills a DataValidationRecord from up to three attributes. It then registers the record
	/// through sheet.DVTable.dwq to obtain the collection that ReadValidations fills from the
	/// matching children.
	/// </summary>
	public void ReadDataValidations(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		DataValidationRecord record = (DataValidationRecord)RecordFactory.ngw(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.DVal);
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			record.psn(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			record.psn(System.Xml.XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			record.psr(System.Xml.XmlConvert.ToInt32(reader.Value));
		}
		MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection validations = sheet.DVTable.dwq(record);
		// Moves on to the first child, whether the reader was left on the element or on one of its
		// attributes.
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				// This branch does not advance the reader, so ReadValidations must move past the
				// child itself, or the loop would revisit it.
				this.ReadValidations(reader, validations);
			}
			else
			{
				reader.Skip();
			}
		}
		// Moves past this element's end tag, leaving the reader on the next node for the caller.
		reader.Skip();
	}
}

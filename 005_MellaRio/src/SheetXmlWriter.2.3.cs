/*
 * Serializes a CellRecord4 to XML in five shapes, one per method. Each method opens an element,
 * writes children chosen by the record's format code and automatic flag, and nests every
 * Records.CellCollection entry owned by that same record instance through WriteRecord. It then
 * writes optional numeric and text-body children and closes the element. Each call scans the whole
 * shared collection, and style-index and default-width children are skipped when their value
 * equals 150.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable 1591

#region internal class SheetXmlWriter
internal partial class SheetXmlWriter
{
	/// <summary>
	/// Writes the automatic-flag child, then the owned entries, then the major value only when it
	/// is non-zero and the minor value always. Every start element is matched by an end, so the
	/// writer comes back at the depth it had on entry.
	/// </summary>
	private void WriteCellRecord(XmlTextWriter writer, CellRecord4 record)
	{
		writer.WriteStartElement(RecordTableEnumerator.DecodeText("宛札录摯⥱圳潵瑲敃汬", 9), null);
		string text;
		if (record.IsAutomatic())
		{
			text = RecordTableEnumerator.DecodeText("悆札录摯⥱圳潵瑲敃汬", 9);
		}
		else
		{
			text = RecordTableEnumerator.DecodeText("恆札录摯⥱圳潵瑲敃汬", 9);
		}
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText("恆札录摯⥱圳潵瑲敃汬", 9), text);
		CellCollection cells = Records.CellCollection;
		// ReferenceEquals rather than Equals means only entries whose owner is this exact instance
		// are nested, in collection order, and each entry's collection position is passed on to
		// WriteRecord.
		for (int index = 0; index < cells.Count; index++)
		{
			RecordSource source = cells.GetItem(index);
			if (ReferenceEquals(source.GetOwner(), record))
			{
				WriteRecord(writer, source, index);
			}
		}
		// A major value of zero writes no element at all, so readers must treat its absence as
		// zero.
		if (record.GetMajorValue() != 0)
		{
			WriteNamedElement(writer, RecordTableEnumerator.DecodeText("슯札录摯⥱圳潵瑲敃汬", 9), NumberFormatter3.ToXmlValue(record.GetMajorValue()));
		}
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText("悆札录摯⥱圳潵瑲敃汬", 9), NumberFormatter3.ToXmlValue(record.GetMinorValue()));
		writer.WriteEndElement();
	}

	/// <summary>
	/// The first child depends on whether the format code is Surface, and the second depends on the
	/// automatic flag; owned entries follow them.
	/// </summary>
	private void WriteSeriesRecord(XmlTextWriter writer, CellRecord4 record)
	{
		writer.WriteStartElement(RecordTableEnumerator.DecodeText("超札录摯⥱圳潵瑲敃汬", 5), null);
		string text;
		if (record.GetFormatCode() == FormatCode.Surface)
		{
			text = RecordTableEnumerator.DecodeText("兇札录摯⥱圳潵瑲敃汬", 5);
		}
		else
		{
			text = RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 5);
		}
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText(")薪ɦ曨出圭佴卶唸兼", 5), text);
		string text2;
		if (record.IsAutomatic())
		{
			text2 = RecordTableEnumerator.DecodeText("兇札录摯⥱圳潵瑲敃汬", 5);
		}
		else
		{
			text2 = RecordTableEnumerator.DecodeText("超札录摯⥱圳潵瑲敃汬", 5);
		}
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 5), text2);
		CellCollection cells = Records.CellCollection;
		for (int index = 0; index < cells.Count; index++)
		{
			RecordSource source = cells.GetItem(index);
			if (ReferenceEquals(source.GetOwner(), record))
			{
				WriteRecord(writer, source, index);
			}
		}
		// For example, a style index of 150 writes nothing here, while 151 writes the element.
		if (record.GetStyleIndex() != 150)
		{
			WriteNamedElement(writer, RecordTableEnumerator.DecodeText("兇札录摯⥱圳潵瑲敃汬", 5), NumberFormatter3.ToXmlValue(record.GetStyleIndex()));
		}
		// Only records without a position get the primary and secondary code children, and they
		// come before the position child, which is always written.
		if (!record.HasPosition())
		{
			text = NumberFormatter3.ToXmlCode(record.GetPrimaryCode());
			WriteNamedElement(writer, RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 5), text);
			WriteNamedElement(writer, RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 5), NumberFormatter3.ToXmlCode(record.GetSecondaryCode()));
		}
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText("兇札录摯⥱圳潵瑲敃汬", 5), NumberFormatter3.ToXmlValue(record.GetPosition()));
		CellFormat5 format = record.GetCellFormat();
		// The wrapped text body is written only when GetCellFormat returns non-null; the format
		// object itself is not serialized.
		if (format != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("超札录摯⥱圳潵瑲敃汬", 5), null);
			WriteTextBody(writer, record.GetTextBody());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteTextRecord(XmlTextWriter writer, CellRecord4 record)
	{
		FormatCode code = record.GetFormatCode();
		// Bubble and Stock format codes take the first branch for the opening element, and every
		// other code takes the second.
		if (code == FormatCode.Bubble || code == FormatCode.Stock)
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 13), null);
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 13), null);
		}
		string text;
		if (record.IsAutomatic())
		{
			text = RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 13);
		}
		else
		{
			text = RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 13);
		}
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 13), text);
		CellCollection cells = Records.CellCollection;
		for (int index = 0; index < cells.Count; index++)
		{
			RecordSource source = cells.GetItem(index);
			if (ReferenceEquals(source.GetOwner(), record))
			{
				WriteRecord(writer, source, index);
			}
		}
		// Unlike WriteCellRecord, no minor value follows; only a non-zero major value is written
		// after the owned entries.
		if (record.GetMajorValue() != 0)
		{
			WriteNamedElement(writer, RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 13), NumberFormatter3.ToXmlValue(record.GetMajorValue()));
		}
		writer.WriteEndElement();
	}

	private void WriteTableRecord(XmlTextWriter writer, CellRecord4 record)
	{
		// Scatter is the only format code that takes the second opening element, and the same
		// Scatter test later controls the default-width child.
		if (record.GetFormatCode() != FormatCode.Scatter)
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 13), null);
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("昄札录摯⥱圳潵瑲敃汬", 13), null);
		}
		// The format code itself is also written as a child value after the opening element.
		string text = NumberFormatter3.ToXmlValue(record.GetFormatCode());
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText("戉札录摯⥱圳潵瑲敃汬", 13), text);
		string text2;
		if (record.IsAutomatic())
		{
			text2 = RecordTableEnumerator.DecodeText("昄札录摯⥱圳潵瑲敃汬", 13);
		}
		else
		{
			text2 = RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 13);
		}
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText("琗札录摯⥱圳潵瑲敃汬", 13), text2);
		CellCollection cells = Records.CellCollection;
		for (int index = 0; index < cells.Count; index++)
		{
			RecordSource source = cells.GetItem(index);
			if (ReferenceEquals(source.GetOwner(), record))
			{
				WriteRecord(writer, source, index);
			}
		}
		// Header and footer bodies are each wrapped in their own element, and each is emitted only
		// when its Has check is true.
		if (record.HasHeader())
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 13), null);
			WriteTextBody(writer, record.GetHeaderBody());
			writer.WriteEndElement();
		}
		if (record.HasFooter())
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("曉札录摯⥱圳潵瑲敃汬", 13), null);
			WriteTextBody(writer, record.GetFooterBody());
			writer.WriteEndElement();
		}
		// The style block holds an optional style index and then two nested elements that contain
		// the first and second groups' elements. The groups are dereferenced without a null check,
		// so HasStyle being true requires both groups to exist.
		if (record.HasStyle())
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("昄札录摯⥱圳潵瑲敃汬", 13), null);
			if (record.GetStyleIndex() != 150)
			{
				WriteNamedElement(writer, RecordTableEnumerator.DecodeText("昄札录摯⥱圳潵瑲敃汬", 13), NumberFormatter3.ToXmlValue(record.GetStyleIndex()));
			}
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("昄札录摯⥱圳潵瑲敃汬", 13), null);
			ElementGroup group = record.GetFirstGroup();
			WriteNode(writer, group.GetElements());
			writer.WriteEndElement();
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("昄札录摯⥱圳潵瑲敃汬", 13), null);
			group = record.GetSecondGroup();
			WriteNode(writer, group.GetElements());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		// This child and its value are written unconditionally for every table record.
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText("昄札录摯⥱圳潵瑲敃汬", 13), RecordTableEnumerator.DecodeText("戆札录摯⥱圳潵瑲敃汬", 13));
		// For example, a Scatter record with DefaultWidth 200 writes the width, while a
		// DefaultWidth of 150 or any non-Scatter code writes nothing.
		if (record.GetFormatCode() == FormatCode.Scatter && Records.DefaultWidth != 150)
		{
			WriteNamedElement(writer, RecordTableEnumerator.DecodeText("戉札录摯⥱圳潵瑲敃汬", 13), NumberFormatter3.ToXmlValue(Records.DefaultWidth));
		}
		// The hashes are written last, immediately before the closing element.
		WriteHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteHyperlinkRecord(XmlTextWriter writer, CellRecord4 record)
	{
		// The flag result is computed once and reused for the opening element, the default-width
		// child and the extra code child, so those three choices stay consistent.
		bool flagged = FlagChecker.IsFlagged(record.GetFormatCode());
		if (!flagged)
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("椉札录摯⥱圳潵瑲敃汬", 7), null);
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("入札录摯⥱圳潵瑲敃汬", 7), null);
		}
		string first;
		string second;
		// This out overload splits the format code into two strings, and both are written as
		// separate children.
		NumberFormatter3.ToXmlCode(record.GetFormatCode(), out first, out second);
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText("椉札录摯⥱圳潵瑲敃汬", 7), first);
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText("椉札录摯⥱圳潵瑲敃汬", 7), second);
		string text;
		if (record.IsAutomatic())
		{
			text = RecordTableEnumerator.DecodeText("嵁札录摯⥱圳潵瑲敃汬", 7);
		}
		else
		{
			text = RecordTableEnumerator.DecodeText("椉札录摯⥱圳潵瑲敃汬", 7);
		}
		WriteNamedElement(writer, RecordTableEnumerator.DecodeText("椉札录摯⥱圳潵瑲敃汬", 7), text);
		CellCollection cells = Records.CellCollection;
		for (int index = 0; index < cells.Count; index++)
		{
			RecordSource source = cells.GetItem(index);
			if (ReferenceEquals(source.GetOwner(), record))
			{
				WriteRecord(writer, source, index);
			}
		}
		// Count and style index follow the same omission pattern: a zero count or a style index of
		// 150 writes nothing.
		if (record.GetCount() != 0)
		{
			WriteNamedElement(writer, RecordTableEnumerator.DecodeText("椉札录摯⥱圳潵瑲敃汬", 7), NumberFormatter3.ToXmlValue(record.GetCount()));
		}
		if (record.GetStyleIndex() != 150)
		{
			WriteNamedElement(writer, RecordTableEnumerator.DecodeText("椉札录摯⥱圳潵瑲敃汬", 7), NumberFormatter3.ToXmlValue(record.GetStyleIndex()));
		}
		if (flagged && Records.DefaultWidth != 150)
		{
			WriteNamedElement(writer, RecordTableEnumerator.DecodeText("椉札录摯⥱圳潵瑲敃汬", 7), NumberFormatter3.ToXmlValue(Records.DefaultWidth));
		}
		if (flagged)
		{
			string code = NumberFormatter3.ToXmlCode(record.GetFormatCode());
			// A null from ToXmlCode means the code has no mapping, and then the child is skipped
			// instead of being written empty.
			if (code != null)
			{
				WriteNamedElement(writer, RecordTableEnumerator.DecodeText("入札录摯⥱圳潵瑲敃汬", 7), code);
			}
		}
		CellFormat5 format = record.GetCellFormat();
		// Both HasCellFormat and a non-null GetCellFormat result are required before the text body
		// is wrapped and written.
		if (record.HasCellFormat() && format != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeText("椉札录摯⥱圳潵瑲敃汬", 7), null);
			WriteTextBody(writer, record.GetTextBody());
			writer.WriteEndElement();
		}
		WriteHashes(writer, record);
		writer.WriteEndElement();
	}
}
#endregion /* SheetXmlWriter */

/*
 * Serializes the settings of one sheet, read from a FormatOptions object, as an XML document
 * through an XmlTextWriter. WriteDocument is the single entry point: it opens a standalone
 * document and a root element, lets WriteSheetProperties put attributes on that root, then calls a
 * fixed sequence of section writers and finally closes and flushes. Most collection sections
 * follow one pattern: nothing when the collection is empty (or null where checked), otherwise a
 * wrapper element with a count attribute and one child per item. WriteRange, WriteFormat,
 * WriteLink and WriteNamed are helpers shared by several sections. The only state is the sheet and
 * name passed to the constructor.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter4
{

	/// <summary>
	/// Source of every value written; each section method reads from it and never modifies it.
	/// </summary>
	private FormatOptions sheet;

	/// <summary>
	/// Written as an attribute on the root element by WriteSheetProperties, next to the value from
	/// gdr.
	/// </summary>
	private string name;

	/// <summary>
	/// Stores both arguments without checks; a null sheet is not rejected here, and the first
	/// section that reads it throws NullReferenceException.
	/// </summary>
	internal SheetXmlWriter4(FormatOptions sheet, string name)
	{
		this.sheet = sheet;
		this.name = name;
	}

	/// <summary>
	/// Writes the whole document in one pass; the writer must be positioned where a document can
	/// start, and it is flushed but not closed, so the caller keeps ownership of it and of the
	/// stream beneath.
	/// </summary>
	internal void WriteDocument(XmlTextWriter writer)
	{
		int key = 16;
		string text = "\ud814\ud80a\ud80e\ud80b\ud80e\ud808\ud803\ud813";
		// Passing true makes the XML declaration carry standalone="yes".
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anfw);
		// Must come directly after the root start tag: it writes only attributes, and
		// XmlTextWriter accepts attributes only while an element's start tag is still open, so any
		// child element written first would make these calls fail.
		this.WriteSheetProperties(writer);
		// The remaining calls each append zero or more child elements to the root; their order
		// here is the order of the sections in the output, so reordering them changes the document
		// layout.
		this.WriteSelection(writer);
		this.WriteRows(writer);
		this.WriteFooters(writer);
		this.WriteGroups(writer);
		this.WriteHeaders(writer);
		this.WriteColumnFields(writer);
		this.WriteMargins(writer);
		this.WriteDataRecords(writer);
		this.WriteFieldList(writer);
		this.WriteSheetName(writer);
		this.WriteCache(writer);
		this.WriteFlags(writer);
		this.WriteExtensions(writer);
		this.WriteFont(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes buffered output to the underlying stream or text writer, so the document is
		// complete there even though the writer stays open.
		writer.Flush();
	}

	/// <summary>
	/// Writes nothing when ZoomLevel is 0; otherwise one element whose attribute carries the zoom
	/// value and whose content is SheetName.
	/// </summary>
	private void WriteSheetName(XmlTextWriter writer)
	{
		int key = 18;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud805\ud80e\ud813\ud803\ud814";
		int zoom = this.sheet.ZoomLevel;
		if (zoom == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(zoom));
		// WriteRaw copies SheetName into the output without escaping, so the string must already
		// be valid XML text; markup characters in it are emitted as they stand.
		writer.WriteRaw(this.sheet.SheetName);
		writer.WriteEndElement();
	}

	/// <summary>
	/// One wrapper with the record count from aqsv, then one child per record taken by index with
	/// aqsu; the child's attributes come from the record's CellEntry held in qmd, and link kinds
	/// add a nested link block.
	/// </summary>
	private void WriteDataRecords(XmlTextWriter writer)
	{
		int key = 19;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud808\ud80e\ud810\ud803\ud813";
		ArrayPartList records = this.sheet.DataRecords();
		int count = records.aqsv();
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(count));
		for (int i = 0; i < count; i++)
		{
			PivotField2 cell = records.aqsu(i);
			CellEntry entry = cell.qmd;
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			// Optional attributes are written only when present: adkt when non-null, adkj when
			// nonzero, adkn when positive; the adkq and adkl/adkm values are written for every
			// record.
			if (entry.adkt() != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), entry.adkt());
			}
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(entry.adkq.qnj()));
			if ((int)entry.adkj != 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(entry.adkj));
			}
			// Kinds 9 to 14 form the link group: for them the kind attribute is left out and
			// WriteLink writes the kind inside a nested element instead. Example: adkk 11 gives no
			// kind attribute but a link block; adkk 3 gives the attribute and no block; adkk 0
			// gives neither.
			bool isLink = entry.adkk == (CellKind3)9 || entry.adkk == (CellKind3)10 || entry.adkk == (CellKind3)11
				|| entry.adkk == (CellKind3)12 || entry.adkk == (CellKind3)13 || entry.adkk == (CellKind3)14;
			if ((int)entry.adkk != 0 && !isLink)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(entry.adkk));
			}
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(entry.adkl));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(entry.adkm));
			if (entry.adkn > 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(entry.adkn));
			}
			// Runs after all attributes of the record element, because WriteLink opens child
			// elements and no attribute can follow them.
			if (isLink)
			{
				this.WriteLink(writer, cell);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Same wrapper-and-children shape as the other record sections, one child per entry from
	/// Margins(), with values read from the entry's qmo and its qme part.
	/// </summary>
	private void WriteMargins(XmlTextWriter writer)
	{
		int key = 18;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud808\ud80e\ud813\ud803\ud814";
		ArrayPartList margins = this.sheet.Margins();
		int count = margins.aqsv();
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(count));
		for (int i = 0; i < count; i++)
		{
			PivotField2 cell = margins.aqsu(i);
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(cell.qmo));
			// The oel value is omitted when it equals 32765; every other value, including 0, is
			// written. oen is always written, and the two strings oeo and oep only when non-null.
			if (cell.qme.oel != 32765)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(cell.qme.oel));
			}
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(cell.qme.oen));
			if (cell.qme.oeo != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), cell.qme.oeo);
			}
			if (cell.qme.oep != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), cell.qme.oep);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// One wrapper with the count from Footers(), then one empty child per entry carrying only its
	/// qmo value.
	/// </summary>
	private void WriteFooters(XmlTextWriter writer)
	{
		int key = 7;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud808\ud80d";
		ArrayPartList footers = this.sheet.Footers();
		int count = footers.aqsv();
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(count));
		for (int i = 0; i < count; i++)
		{
			PivotField2 cell = footers.aqsu(i);
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			// The cast to short keeps the low 16 bits in the default unchecked context, so a qmo
			// of 70000 would be written as 4464.
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb((short)cell.qmo));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Same shape as WriteFooters but reads Headers(); the same 16-bit narrowing of qmo applies.
	/// </summary>
	private void WriteHeaders(XmlTextWriter writer)
	{
		int key = 9;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud808\ud80b";
		ArrayPartList headers = this.sheet.Headers();
		int count = headers.aqsv();
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(count));
		for (int i = 0; i < count; i++)
		{
			PivotField2 cell = headers.aqsu(i);
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb((short)cell.qmo));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Skips both a null and an empty Groups list; every item must be an int[], since the cast
	/// throws InvalidCastException for anything else, and each array is written by WriteRange.
	/// </summary>
	private void WriteGroups(XmlTextWriter writer)
	{
		int key = 9;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud808\ud80a";
		ArrayList groups = this.sheet.Groups;
		if (groups == null)
		{
			return;
		}
		int count = groups.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(count));
		for (int i = 0; i < count; i++)
		{
			int[] range = (int[])groups[i];
			this.WriteRange(writer, range);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one range element from a packed int array: values[0] is a start index, values[1] a
	/// flag, values[2] an end bound, values[3] holds a level in bits 1 to 8, and item values start
	/// at values[4]. Zero flag, level and start are omitted.
	/// </summary>
	private void WriteRange(XmlTextWriter writer, int[] values)
	{
		int key = 8;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud808\ud801\ud806";
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		if (values[1] != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb((CellFlag)values[1]));
		}
		// Mask 510 keeps bits 1 to 8 and the shift drops bit 0. Example: values[3] = 10 gives (10
		// & 510) >> 1 = 5; values[3] = 513 gives 0, so no level attribute.
		int level = (values[3] & 510) >> 1;
		if (level != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(level));
		}
		if (values[0] != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(values[0]));
		}
		// Items are read for indexes values[0] up to values[2] - 1 at position 4 + index, so the
		// array needs at least 4 + values[2] entries. Example: {1, 0, 3, 0, 7, 8, 9} writes start
		// 1 and items 8 and 9, never reading 7. A zero item yields an empty child.
		if (values[2] > 0)
		{
			for (int i = values[0]; i < values[2]; i++)
			{
				writer.WriteStartElement(RecordTableEnumerator.b(text, key));
				if (values[4 + i] != 0)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(values[4 + i]));
				}
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Same shape as WriteGroups but for ColumnFieldList: null or empty writes nothing, and each
	/// int[] item goes through WriteRange.
	/// </summary>
	private void WriteColumnFields(XmlTextWriter writer)
	{
		int key = 8;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud80b\ud80f\ud81a\ud803\ud806";
		ArrayList fields = this.sheet.ColumnFieldList;
		if (fields == null)
		{
			return;
		}
		int count = fields.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(count));
		for (int i = 0; i < count; i++)
		{
			int[] range = (int[])fields[i];
			this.WriteRange(writer, range);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Skips a null or empty store; for each reader obtained with adld it writes one element with
	/// five values always present and the remaining ones only when set.
	/// </summary>
	private void WriteExtensions(XmlTextWriter writer)
	{
		int key = 12;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud808\ud808";
		ExtensionStore extensions = this.sheet.Extensions;
		if (extensions == null)
		{
			return;
		}
		int count = extensions.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(count));
		for (int i = 0; i < count; i++)
		{
			CellValueReader reader = extensions.adld(i);
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(reader.RowNumber));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueCodec.fyq(reader.CurrentRecord));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(reader.awze));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(reader.Offset));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(reader.SheetIndex));
			if (reader.Label != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), reader.Label);
			}
			if (reader.CachedText != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), reader.CachedText);
			}
			if (reader.FallbackText != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), reader.FallbackText);
			}
			// ColumnIndex -1 marks an absent value and is left out; Label, CachedText and
			// FallbackText are left out when null.
			if (reader.ColumnIndex != -1)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(reader.ColumnIndex));
			}
			// Called after every attribute of the element has been written and before the element
			// is closed, so whatever ahru writes goes inside this element.
			SheetXmlWriter3.ahru(writer, reader.Reader);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one CellFormat2 as an element: an attribute chosen by aood, the aons value, at most
	/// one attribute picked by aooi, optional flags, an optional range and alignment, then a nested
	/// list of CellFormat items. WriteCache uses it for each format, and WriteCellStyle for a row's
	/// qma.
	/// </summary>
	private void WriteFormat(XmlTextWriter writer, CellFormat2 format)
	{
		int key = 10;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud809\ud80e\ud813";
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		if (format.aood())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(format.aons));
		// Only the values 2, 4, 1 and 8 add an attribute, one per value; any other result of aooi,
		// including 0 or a combination, adds none.
		if (format.aooi() == 2)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		else if (format.aooi() == 4)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		else if (format.aooi() == 1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		else if (format.aooi() == 8)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (format.aoob)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!format.aooc())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		// aont 255 writes nothing, 254 writes a fixed text value, and any other value is written
		// as a number through angb.
		if (format.aont != 255)
		{
			if (format.aont != 254)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(format.aont));
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
		}
		if (format.aooh())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (format.aoog())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (format.aooe())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		// The four values aonx, aony, aonz and aooa are copied into a CellRange4 so angc can write
		// them as one attribute.
		if (format.aook())
		{
			CellRange4 range = default(CellRange4);
			range.aedv = format.aonx;
			range.aedw = format.aony;
			range.aedx = format.aonz;
			range.aedy = format.aooa;
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angc(range));
		}
		// Alignment values 0 to 6 write the attribute; 7 and above write nothing. WriteFieldList
		// accepts only 3 to 6 for its matching attribute.
		byte alignment = format.aooj();
		switch (alignment)
		{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				break;
		}
		// The nested list is written only when aonw has items, and it must follow every attribute
		// of the format element; each item must be a CellFormat, or the cast throws.
		if (format.aonw.Count > 0)
		{
			int count = format.aonw.Count;
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(count));
			for (int i = 0; i < format.aonw.Count; i++)
			{
				CellFormat item = (CellFormat)format.aonw[i];
				writer.WriteStartElement(RecordTableEnumerator.b(text, key));
				// Value() is narrowed to short and then widened to uint, which sign-extends: a
				// value of -2 is written as 4294967294, and 65535 would also narrow to -1 and
				// become 4294967295.
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb((uint)(short)item.Value()));
				if (item.HasShrink)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (item.HasWrap)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (item.HasNumberFormat)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (item.HasDecimal)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (item.HasRotation)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (item.HasIndent)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (item.HasProtection)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (item.HasPattern)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (item.HasStyleId)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (item.HasFont)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (item.HasMerge)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (item.HasColor)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				if (!item.IsStyled())
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
				// The count of Extras is written before the extras themselves, one empty-bodied
				// child per entry holding its int value.
				int extraCount = item.Extras.Count;
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(extraCount));
				for (int j = 0; j < extraCount; j++)
				{
					writer.WriteStartElement(RecordTableEnumerator.b(text, key));
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq((int)item.Extras[j]));
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Starts at 1, adds one for every cell in every table returned by lqq() and, when lls is
	/// present, one for every Cache2 entry of every FormatOptions in it, then subtracts 1. Example:
	/// tables with 3 and 2 cells and one Cache2 of 4 give 1 + 5 + 4 - 1 = 9.
	/// </summary>
	private int CountEntries()
	{
		// With no context the result is the starting value 1.
		int count = 1;
		WorkbookContext context = this.sheet.Context.tke;
		if (context == null)
		{
			return count;
		}
		for (int i = 0; i < this.sheet.Context.tke.lqq().Count; i++)
		{
			CellTable table = context.lqq().apgv(i);
			for (int j = 0; j < table.CellCount(); j++)
			{
				count++;
			}
		}
		// When lls is null the method returns before the final decrement: the same two tables then
		// give 1 + 5 = 6.
		if (context.lls == null)
		{
			return count;
		}
		for (int i = 0; i < context.lls.Count; i++)
		{
			FormatOptions options = context.lls.tkg(i);
			if (options.Cache2 != null)
			{
				for (int j = 0; j < options.Cache2.Count; j++)
				{
					count++;
				}
			}
		}
		// Removes the starting 1, so with lls present the result is exactly cells plus cache
		// entries.
		count--;
		return count;
	}

	/// <summary>
	/// Writes nothing for a null or empty Cache2; otherwise one element per entry with an id, an
	/// optional kind and a nested list of formats each written by WriteFormat.
	/// </summary>
	private void WriteCache(XmlTextWriter writer)
	{
		int key = 17;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud806\ud803\ud808\ud81c\ud805\ud80b\ud80f\ud813";
		EntryCollection3 entries = this.sheet.Cache2;
		if (entries == null)
		{
			return;
		}
		if (entries.Count == 0)
		{
			return;
		}
		// Computed once before the loop and reused for every entry whose adkx is zero.
		int total = this.CountEntries();
		int count = entries.Count;
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(count));
		for (int i = 0; i < count; i++)
		{
			CellFormatCollection2 entry = entries.aqpz(i);
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			// A nonzero adkx is written as is; zero is replaced by the total from CountEntries, so
			// with the example total of 9 such an entry is written with 9.
			if (entry.adkx != 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(entry.adkx));
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(total));
			}
			// Kind 2 is left out; any other kind is written through ValueCodec.fyo.
			if (entry.adky != (ValueKind4)2)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueCodec.fyo(entry.adky));
			}
			int formatCount = entry.adkw.Count;
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(formatCount));
			for (int j = 0; j < formatCount; j++)
			{
				CellFormat2 format = (CellFormat2)entry.adkw[j];
				this.WriteFormat(writer, format);
			}
			writer.WriteEndElement();
			// The first end call closes the format list and the second the entry element, matching
			// the two starts inside the loop.
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element per Annotation from FieldList: optional attributes from afpy and afpz,
	/// then the field's afqa format written inline in the same layout as WriteFormat.
	/// </summary>
	private void WriteFieldList(XmlTextWriter writer)
	{
		int key = 6;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud809\ud80e\ud813";
		ColumnCache fields = this.sheet.FieldList;
		// FieldList is read without a null check, so only an empty list, not a missing one, leads
		// to the early return.
		int count = fields.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(count));
		for (int i = 0; i < fields.Count; i++)
		{
			Annotation field = fields.afqd(i);
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			if (field.afpy == 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (field.afpz != -1)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(field.afpz));
			}
			// This inline format differs from WriteFormat in two ways: alignment writes its
			// attribute only for 3 to 6, and no attribute is added for items that are not styled.
			CellFormat2 format = field.afqa;
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			if (format.aood())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(format.aons));
			if (format.aooi() == 2)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			else if (format.aooi() == 4)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			else if (format.aooi() == 1)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			else if (format.aooi() == 8)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (format.aoob)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (!format.aooc())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (format.aont != 255)
			{
				if (format.aont != 254)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(format.aont));
				}
				else
				{
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
				}
			}
			if (format.aooh())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (format.aoog())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (format.aooe())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (format.aook())
			{
				CellRange4 range = default(CellRange4);
				range.aedv = format.aonx;
				range.aedw = format.aony;
				range.aedx = format.aonz;
				range.aedy = format.aooa;
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angc(range));
			}
			byte alignment = format.aooj();
			switch (alignment)
			{
				case 3:
				case 4:
				case 5:
				case 6:
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					break;
			}
			if (format.aonw.Count > 0)
			{
				int itemCount = format.aonw.Count;
				writer.WriteStartElement(RecordTableEnumerator.b(text, key));
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(itemCount));
				for (int j = 0; j < format.aonw.Count; j++)
				{
					CellFormat item = (CellFormat)format.aonw[j];
					writer.WriteStartElement(RecordTableEnumerator.b(text, key));
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb((uint)(short)item.Value()));
					if (item.HasShrink)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					if (item.HasWrap)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					if (item.HasNumberFormat)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					if (item.HasDecimal)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					if (item.HasRotation)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					if (item.HasIndent)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					if (item.HasProtection)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					if (item.HasPattern)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					if (item.HasStyleId)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					if (item.HasFont)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					if (item.HasMerge)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					if (item.HasColor)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
					}
					int extraCount = item.Extras.Count;
					writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(extraCount));
					for (int k = 0; k < extraCount; k++)
					{
						writer.WriteStartElement(RecordTableEnumerator.b(text, key));
						// An extra of 32767 is written as 1048832; every other value is written
						// unchanged.
						if ((int)item.Extras[k] != 32767)
						{
							writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq((int)item.Extras[k]));
						}
						else
						{
							writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(1048832));
						}
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			// The first end call closes the format element and the second the field element, in
			// reverse order of their starts.
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The element is written even when no flag is set: Text only when non-empty, and each of the
	/// five flag attributes always, with one of two values chosen by its bit.
	/// </summary>
	private void WriteFlags(XmlTextWriter writer)
	{
		int key = 16;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud80a";
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		if (this.sheet.get_Text() != null && this.sheet.get_Text().Length != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.get_Text());
		}
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.GetFlagBit1() ? RecordTableEnumerator.b(text, key) : RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.GetFlagBit2() ? RecordTableEnumerator.b(text, key) : RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.GetFlagBit4() ? RecordTableEnumerator.b(text, key) : RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.GetFlagBit8() ? RecordTableEnumerator.b(text, key) : RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.GetFlagBit16() ? RecordTableEnumerator.b(text, key) : RecordTableEnumerator.b(text, key));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Counts the children WriteCellLines will announce: the lines from qlz.qlt(), plus one when
	/// qmx is true, or else, unless qmt(0) holds, one per set bit 1 to 13 of qlx.atbx. Bit 0 and
	/// bits 14 and 15 are never counted.
	/// </summary>
	private int CountColumns(PivotField2 cell)
	{
		int count = cell.qlz.qlt();
		if (cell.qmx())
		{
			count++;
			return count;
		}
		// When qmt(0) holds no bit entries are added, matching WriteCellLines, which writes none
		// in that case.
		if (cell.qmt((CellFlags3)0))
		{
			return count;
		}
		ushort bits = cell.qlx.atbx;
		// Example: qlt() 2 and atbx 22 (bits 1, 2 and 4 set) give 2 + 3 = 5; atbx 23 gives 5 too,
		// because bit 0 is skipped.
		for (int i = 1; i < 14; i++)
		{
			if ((bits >> i & 1) != 0)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Adds one attribute per flag that qmt reports for this row, in the order listed rather than
	/// numeric order; it writes attributes only, so it must run while the row's start tag is open.
	/// </summary>
	private void WriteCellFlags(XmlTextWriter writer, PivotField2 cell)
	{
		int key = 14;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud801\ud805\ud80e";
		if (cell.qmt((CellFlags3)0))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmt((CellFlags3)2))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmt((CellFlags3)4))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmt((CellFlags3)128))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmt((CellFlags3)256))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmt((CellFlags3)512))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmt((CellFlags3)1024))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmt((CellFlags3)2048))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmt((CellFlags3)8))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmt((CellFlags3)16))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmt((CellFlags3)32))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmt((CellFlags3)64))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
	}

	/// <summary>
	/// True for sheet kinds 12 to 16 and 18 reported by gcr; 17 and every other kind give false.
	/// </summary>
	private bool IsSpecialSheetKind()
	{
		return this.sheet.gcr() == (CellKind2)12
			|| this.sheet.gcr() == (CellKind2)13
			|| this.sheet.gcr() == (CellKind2)14
			|| this.sheet.gcr() == (CellKind2)15
			|| this.sheet.gcr() == (CellKind2)16
			|| this.sheet.gcr() == (CellKind2)18;
	}

	/// <summary>
	/// Puts all of a row's attributes on the open row element; WriteRows calls it before any child
	/// is written, since children close the start tag. Index is the row's position and changes one
	/// rule for the first row.
	/// </summary>
	private void WriteRowAttributes(XmlTextWriter writer, PivotField2 cell, int index)
	{
		int key = 19;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud809\ud803\ud80f";
		if ((int)cell.qmh != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(cell.qmh));
		}
		if (cell.qnf())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		// Both branches write the attributes tied to qov and qoq, but the branch taken when qnk is
		// false also writes one unconditional attribute between them.
		if (cell.qnk())
		{
			if (!cell.qov())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (!cell.qoq())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
		}
		else
		{
			if (!cell.qov())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			if (!cell.qoq())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
		}
		if (cell.qmj)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!cell.qod())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qnv())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			if (!cell.qoi())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
		}
		// Rows after the first use qof to decide this attribute; the first row (index 0) uses
		// IsSpecialSheetKind instead.
		if (index != 0)
		{
			if (cell.qof())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
		}
		else if (this.IsSpecialSheetKind())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qob())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		// The level from qoj is written only for rows where qnv holds and only when it differs
		// from 10, so 10 acts as the omitted default.
		if (cell.qnv())
		{
			short level = (short)cell.qoj();
			if (level != 10)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(level));
			}
		}
		if (cell.qmi)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qoe())
		{
			string value;
			if (cell.qog())
			{
				value = RecordTableEnumerator.b(text, key);
			}
			else
			{
				value = RecordTableEnumerator.b(text, key);
			}
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), value);
		}
		// qnl is written when zero or positive; negative values are left out.
		if (cell.qnl() >= 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(cell.qnl()));
		}
		if (cell.qly.wcv > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(cell.qly.wcv));
		}
		if (cell.qnp() != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), cell.qnp());
		}
		if (cell.qoc())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!cell.qnt())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!cell.qnr())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!cell.qnu())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!cell.qnw())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!cell.qns())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (cell.qmk)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		// Called last so the flag attributes follow every other row attribute.
		this.WriteCellFlags(writer, cell);
	}

	/// <summary>
	/// Wraps the row's qma format, written by WriteFormat, in one extra element; WriteRows calls it
	/// only when qoe holds and qoh is not negative.
	/// </summary>
	private void WriteCellStyle(XmlTextWriter writer, PivotField2 cell)
	{
		int key = 14;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud806\ud803\ud80e";
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		this.WriteFormat(writer, cell.qma);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a row's line list: nothing when qlz is null or empty, otherwise a count from
	/// CountColumns, one child per line, then named entries for the extra columns that count
	/// includes.
	/// </summary>
	private void WriteCellLines(XmlTextWriter writer, PivotField2 cell)
	{
		int key = 13;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud807\ud80a\ud80e";
		LineRange lines = cell.qlz;
		// The null and empty checks must come before CountColumns, which reads qlz without
		// checking it.
		if (lines == null)
		{
			return;
		}
		if (lines.qlt() == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		int columns = this.CountColumns(cell);
		int limit = 0;
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(columns));
		// When qmx holds, CountColumns added one for the extra entry written after the loop, so
		// that one is taken back out of the line limit.
		if (cell.qmx())
		{
			limit = columns - 1;
		}
		else
		{
			limit = columns;
		}
		// Capping at qlt() keeps qlu from being asked for a line past the list even when the count
		// includes bit entries. Example: qlt() 2 and three set bits give count 5 but only two
		// lines read.
		limit = Math.Min(limit, lines.qlt());
		for (int i = 0; i < limit; i++)
		{
			CellRef line = lines.qlu(i);
			// A line whose off() is -1 gets no element, although it is still included in the count
			// attribute written above.
			if (line.off() == -1)
			{
				continue;
			}
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			if (line.oey != null && line.oey.Length > 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), line.oey);
			}
			if (line.ofg())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (line.ofi())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (line.ofj())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (line.ofl())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (line.ofd)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			if (line.ofb)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(line.off()));
			if (line.ofc)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
			}
			writer.WriteEndElement();
		}
		// The trailing entries mirror CountColumns: one named entry when qmx holds, otherwise one
		// per set bit 1 to 13 carrying the flag value 1 << i. Example: atbx 22 writes entries for
		// 2, 4 and 16.
		if (cell.qmx())
		{
			this.WriteNamed(writer, RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		else if (!cell.qmt((CellFlags3)0))
		{
			ushort bits = cell.qlx.atbx;
			for (int i = 1; i < 14; i++)
			{
				if ((bits >> i & 1) != 0)
				{
					CellFlags3 flag = (CellFlags3)(1 << i);
					string flagText = ValueFormatter.angb(flag);
					this.WriteNamed(writer, RecordTableEnumerator.b(text, key), flagText);
				}
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the rows from PrimaryRecords(); for each, attributes first, then lines, an optional
	/// style and an optional link, with the loop index passed so the first row gets its own rule.
	/// </summary>
	private void WriteRows(XmlTextWriter writer)
	{
		int key = 15;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud806\ud800\ud80d";
		ArrayPartList rows = this.sheet.PrimaryRecords();
		int count = rows.aqsv();
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(count));
		for (int i = 0; i < count; i++)
		{
			PivotField2 cell = rows.aqsu(i);
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			// Must precede the child writers below, because the row's attributes can only be added
			// while its start tag is open.
			this.WriteRowAttributes(writer, cell, i);
			this.WriteCellLines(writer, cell);
			if (cell.qoe() && cell.qoh() >= 0)
			{
				this.WriteCellStyle(writer, cell);
			}
			if (cell.qnz())
			{
				this.WriteLink(writer, cell);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes three nested elements holding DisplayName, a fixed value from ValueFormatter.anfz and
	/// the optional settings; the whole block is skipped only when all four settings are absent.
	/// </summary>
	private void WriteFont(XmlTextWriter writer)
	{
		int key = 10;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud809\ud810\ud808";
		// Any one of IsEnabled, gdi, a non-null FontName or a non-null FormatCode is enough to
		// write the block.
		if (!this.sheet.IsEnabled && !this.sheet.gdi() && this.sheet.FontName == null && this.sheet.FormatCode == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.DisplayName);
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anfz);
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		if (this.sheet.IsEnabled)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.gdi())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.FontName != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.FontName);
		}
		if (this.sheet.FormatCode != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.FormatCode);
		}
		// The three end calls close the innermost element first, then the two outer ones.
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Opens two elements, the second carrying cell.qmn and the fixed anfz value, then a third
	/// element from qml or the cell's kind; the three end calls close the elements opened here.
	/// </summary>
	private void WriteLink(XmlTextWriter writer, PivotField2 cell)
	{
		int key = 3;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud809\ud801";
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), cell.qmn);
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anfz);
		// qml takes priority: when it holds, a fixed attribute is written and adkk is not
		// consulted; otherwise the third element appears only for a nonzero adkk. Calls from
		// WriteDataRecords always have adkk 9 to 14, so one branch always opens it.
		if (cell.qml)
		{
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		else if ((int)cell.qmd.adkk != 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b(text, key));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angb(cell.qmd.adkk));
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one empty element whose single attribute uses the name and value passed in, so
	/// callers decide both.
	/// </summary>
	private void WriteNamed(XmlTextWriter writer, string attributeName, string value)
	{
		int key = 16;
		string text = "\ud814\ud80a\ud80e\ud80f\ud811\ud808\ud809\ud80e\ud808\ud811";
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(attributeName, value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element with the value from gce and three offsets, each clamped to zero when the
	/// difference is not positive, plus the margin count when margins exist.
	/// </summary>
	private void WriteSelection(XmlTextWriter writer)
	{
		int key = 16;
		string text = "";
		writer.WriteStartElement(RecordTableEnumerator.b(text, key));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.angc(this.sheet.gce()));
		// Example: CaretIndex 12 and StartRow 10 give 2; CaretIndex 8 gives 0 rather than -2. The
		// bottom offset is measured from EndRow the same way.
		int caret = this.sheet.CaretIndex - this.sheet.StartRow > 0 ? this.sheet.CaretIndex - this.sheet.StartRow : 0;
		int caretRow = this.sheet.CaretRow - this.sheet.StartRow > 0 ? this.sheet.CaretRow - this.sheet.StartRow : 0;
		int bottom = this.sheet.BottomOffset - this.sheet.EndRow > 0 ? this.sheet.BottomOffset - this.sheet.EndRow : 0;
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(caret));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(caretRow));
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(bottom));
		// Writes nothing extra for an empty margin list; otherwise the count plus one fixed
		// attribute.
		if (this.sheet.Margins().aqsv() > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(this.sheet.Margins().aqsv()));
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Adds up to two attributes to the root element and no elements, so it must run while the root
	/// start tag is open; WriteSheetProperties calls it for that reason.
	/// </summary>
	private void WriteActiveCell(XmlTextWriter writer)
	{
		int key = 4;
		string text = "";
		bool writeFlag = true;
		int index = -1;
		// The current cell is looked at only when aqsv on CacheFields.luw exceeds 1; otherwise the
		// flag attribute is written and no index.
		if (this.sheet.CacheFields.luw.aqsv() > 1)
		{
			PivotField2 cell = this.sheet.CurrentCellAddress();
			if (cell != null)
			{
				index = cell.qnm();
				LayoutMode mode = cell.qmh;
				switch (mode)
				{
					// In mode 1 an index equal to the last Footers() position is dropped. Example:
					// 4 footers and index 3 give no index attribute; index 2 is written.
					case (LayoutMode)1:
						if (index == this.sheet.Footers().aqsv() - 1)
						{
							index = -1;
						}
						break;
					// Mode 2 suppresses the flag attribute and drops an index equal to the last
					// Headers() position, so 4 headers with index 3 write nothing at all.
					case (LayoutMode)2:
						writeFlag = false;
						if (index == this.sheet.Headers().aqsv() - 1)
						{
							index = -1;
						}
						break;
				}
			}
		}
		// Any other mode keeps both the flag and the index from qnm.
		if (writeFlag)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (index != -1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(index));
		}
	}

	/// <summary>
	/// Writes every root-level attribute and no elements; WriteDocument calls it first so the root
	/// start tag is still open.
	/// </summary>
	private void WriteSheetProperties(XmlTextWriter writer)
	{
		int key = 5;
		string text = "";
		string value;
		int kind;
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.gdr());
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.name);
		// Placed between the name and the kind attributes, which fixes the order in which its
		// attributes appear on the root.
		this.WriteActiveCell(writer);
		value = RecordTableEnumerator.b(text, key);
		// Kind 1 writes no kind attribute and keeps the first value; any other kind writes its
		// number and switches to the second value.
		if (this.sheet.gcr() != (CellKind2)1)
		{
			kind = ValueFormatter.angb(this.sheet.gcr());
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(kind));
			value = RecordTableEnumerator.b(text, key);
		}
		// The five attributes here share the value chosen by the kind test above, so they all
		// agree with it.
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), value);
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), value);
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), value);
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), value);
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), value);
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		// Further values are written only when set: gco unless it returns the empty string, gde
		// only when Cache and Cache.amax are both non-null, ColumnCount only under HasFormula,
		// RowCount only under IsVisible, and Revision unless it is -1.
		writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.CacheFields.lvb);
		if (this.sheet.gco() != "")
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.gco());
		}
		if (this.sheet.Cache != null && this.sheet.Cache.amax != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.gde());
		}
		if (this.sheet.gcn())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.gcl() != "")
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.gcl());
		}
		if (this.sheet.gck())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.GetTracked())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.AllowResize)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.AllowSort)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.gcx())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.gcw())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.gcu())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.gcp())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.Level() > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(this.sheet.Level()));
		}
		if (this.sheet.Enabled() == (SheetState)1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.gdd())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.gch())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.gcj())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.gda())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.gdc())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.gcy())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.GetStatusBit2())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.GetStatusBit32())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.IsHidden2)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.IsLocked)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.gct())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.HasFormula)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(this.sheet.ColumnCount));
		}
		if (this.sheet.IsVisible)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(this.sheet.RowCount));
		}
		if (this.sheet.Revision != -1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), ValueFormatter.anhq(this.sheet.Revision));
		}
		if (this.sheet.IsHidden)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.gcv() != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.gcv());
		}
		if (this.sheet.gds() != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.gds());
		}
		if (this.sheet.Label() != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), this.sheet.Label());
		}
		if (!this.sheet.gdg())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.gdj())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (!this.sheet.gdk())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.gdn())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.gdl())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.gdo())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.gdp())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
		if (this.sheet.gdi())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b(text, key), RecordTableEnumerator.b(text, key));
		}
	}
}

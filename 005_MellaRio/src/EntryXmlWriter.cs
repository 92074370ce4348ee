/// <summary>
/// Serializes one CellEntry2 into a standalone XML document through a caller-supplied
/// XmlTextWriter. WriteWorkbook sets the order: it opens the root element and writes all of its
/// attributes through WriteEntryAttributes, then any nested content passed to spr4397.ahre, then
/// the column list and a closing style element. XmlTextWriter only accepts attributes while a start
/// tag is still open, so every attribute of an element has to be written before its first child.
/// GetEntryId and GetColumnId turn slots of the id arrays qqt and aaid into attribute text and skip
/// slots that hold -1.
/// </summary>
internal class EntryXmlWriter
{
	/// <summary>
	/// Set by the constructor; none of the methods shown read it.
	/// </summary>
	private PackageBuilder packageBuilder;

	/// <summary>
	/// The single source of data for every write method, fixed at construction.
	/// </summary>
	private CellEntry2 entry;

	internal EntryXmlWriter(PackageBuilder builder, CellEntry2 source)
	{
		entry = source;
		packageBuilder = builder;
	}

	/// <summary>
	/// WriteStartDocument(true) writes the declaration with standalone set to yes. The nested
	/// content goes after WriteEntryAttributes because the root's attributes must be complete
	/// before any child opens.
	/// </summary>
	internal void WriteWorkbook(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartDocument(true);
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), ValueFormatter.anfg);
		WriteEntryAttributes(writer);
		// The qsk() child is skipped when it is null or when its agrm() count is zero or less, so
		// an empty one leaves no element.
		if (entry.qsk() != null && entry.qsk().agrm() > 0)
		{
			spr4397.ahre(writer, entry.qsk());
		}
		if (entry.qpn != null)
		{
			spr4397.ahre(writer, entry.qpn);
		}
		WriteColumns(writer);
		WriteStyleInfo(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes buffered output to the underlying stream but leaves the writer open, so the
		// caller keeps ownership and must close it.
		writer.Flush();
	}

	private void WriteStyleInfo(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		// This attribute is omitted when qsz() is null or equal to a fixed string.
		if (entry.qsz() != null && entry.qsz() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), entry.qsz());
		}
		// Each of these four attributes is always written. Its value is picked by one boolean from
		// the entry.
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), entry.qsp() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), entry.qsq() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), entry.qss() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), entry.qst() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		writer.WriteEndElement();
	}

	private void WriteColumns(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		// The count is read once and written as an attribute ahead of the items. The loop then
		// fetches each column by position with atsz.
		int count = entry.qre().Count;
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), ValueFormatter.anha(count));
		for (int i = 0; i < count; i++)
		{
			CellValue6 column = entry.qre().atsz(i);
			WriteColumn(writer, column);
		}
		writer.WriteEndElement();
	}

	private void WriteColumn(System.Xml.XmlTextWriter writer, CellValue6 column)
	{
		string text = null;
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		// The written id is one more than aait(), so an aait() of 0 becomes 1.
		int id = column.aait() + 1;
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueFormatter.anha(id));
		if (column.aaiz() != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueFormatter.anfo(column.aaiz()));
		}
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueFormatter.anfo(column.aaiq()));
		text = GetColumnId(column, 1);
		if (text != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), text);
		}
		// A value of -1 means absent here, and a zero aaiv() is likewise skipped on the next
		// check.
		if (column.aajd() != -1)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueFormatter.anha(column.aajd()));
		}
		if ((int)column.aaiv() != 0)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueFormatter.anfl(column.aaiv()));
		}
		if (column.aaja() != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), column.aaja());
		}
		text = GetColumnId(column, 0);
		if (text != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), text);
		}
		text = GetColumnId(column, 2);
		if (text != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), text);
		}
		// Child elements start only after every attribute of the column element has been written.
		// The aahn child always carries its three attributes.
		if (column.aahn != null)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ValueFormatter.anha(column.aahn.tkk));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), column.aahn.tkl);
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), column.aahn.tkm);
			writer.WriteEndElement();
		}
		if (column.aaiy() != null)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			// The same aair() flag decides whether this marker attribute is added to both optional
			// text children.
			if (column.aair())
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			// WriteString escapes markup characters, so the column text can hold any characters.
			writer.WriteString(column.aaiy());
			writer.WriteEndElement();
		}
		if (column.aaix() != null)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			if (column.aair())
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			writer.WriteString(column.aaix());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Builds a CellRange4 from four entry values and formats it with ValueFormatter.anfm. When
	/// qqz() equals qqy(), aedg is raised by one: qqy() = 3 and qqz() = 3 give aedg = 4, so the
	/// range never has zero width in that dimension.
	/// </summary>
	private string GetRangeReference()
	{
		CellRange4 range = default(CellRange4);
		range.FirstColumn = entry.qqy();
		range.FirstRow = entry.qra();
		range.aedg = entry.qqz();
		if (entry.qqz() - entry.qqy() == 0)
		{
			range.aedg += 1;
		}
		range.aedi = entry.qrc();
		return ValueFormatter.anfm(range);
	}

	private void WriteEntryAttributes(System.Xml.XmlTextWriter writer)
	{
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), ValueFormatter.anha(entry.qqw()));
		string text = entry.qrq();
		if (text != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), text);
		}
		text = entry.qsm();
		if (text != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), text);
		}
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), GetRangeReference());
		if ((int)entry.qrs() != 0)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), ValueFormatter.anfl(entry.qrs()));
		}
		text = entry.qsn();
		if (text != null)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), text);
		}
		if (entry.qru())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		// A qrv() of -1 counts as 1, and the attribute is written only when the count is not 1. So
		// -1 and 1 both omit it, while 0 or 2 is written.
		int headerCount = entry.qrv() == -1 ? 1 : entry.qrv();
		if (headerCount != 1)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), ValueFormatter.anha(headerCount));
		}
		if (entry.qrw())
		{
			// The written count is at least 1. A qtc() of 0 or less gives 1, and 3 stays 3. When
			// qrw() is false, a fixed attribute value is written instead.
			int totalsCount = entry.qtc() > 1 ? entry.qtc() : 1;
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), ValueFormatter.anha(totalsCount));
		}
		else
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		if (entry.qrk())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		// The loop covers slots 0 through 5 inclusive, the same bounds GetEntryId accepts. Empty
		// slots add nothing.
		for (int i = 0; i <= 5; i++)
		{
			text = GetEntryId(i);
			if (text != null)
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), text);
			}
		}
		// -1 marks this value as unset, so no attribute is written.
		if (entry.qsi() != -1)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), ValueFormatter.anha(entry.qsi()));
		}
	}

	/// <summary>
	/// Returns null when qqt is missing, the index is outside 0 to 5, or the slot holds -1.
	/// Otherwise it returns the slot formatted by anha, so callers only need a null check.
	/// </summary>
	private string GetEntryId(int index)
	{
		if (entry.qqt == null || index < 0 || index > 5 || entry.qqt[index] == -1)
		{
			return null;
		}
		return ValueFormatter.anha(entry.qqt[index]);
	}

	/// <summary>
	/// Works like GetEntryId but on the column's aaid array, which has slots 0 to 2. A null array
	/// or a -1 slot yields null.
	/// </summary>
	private string GetColumnId(CellValue6 column, int index)
	{
		if (column.aaid == null || index < 0 || index > 2 || column.aaid[index] == -1)
		{
			return null;
		}
		return ValueFormatter.anha(column.aaid[index]);
	}
}

/*
 * Writes a styles part as XML. It registers a part entry in the caller's relationship list, then
 * builds a fixed chain of nested elements from the sheet's StyleSheet, ending in one element per
 * stored format. WriteStylesPart creates the shared XmlWriter field and must run before any other
 * writer method, since they all write through it; each method closes the element it opens, so the
 * nesting stays balanced. Control flows WriteStylesPart → WriteSection → WriteGroup →
 * WriteFormatDetails, which writes the style list (WriteStyleList → WriteFormat for each format)
 * and then the default format's properties. Every leaf value goes out through WriteNamedValue as
 * an element with two attributes and text content.
 */
using System.Collections;
using System.Drawing;

internal partial class StylesXmlWriter
{
	/// <summary>
	/// Set in the constructor; the methods shown read only the style sheet taken from it.
	/// </summary>
	private SheetData m_sheetData;

	/// <summary>
	/// Taken once at construction; every method reads formats through this reference, not through
	/// m_sheetData.
	/// </summary>
	private StyleSheet m_styleSheet;

	/// <summary>
	/// Null until WriteStylesPart assigns it; every other method writes through it, so calling one
	/// of them first would fail on the null writer.
	/// </summary>
	private System.Xml.XmlTextWriter XmlWriter;

	/// <summary>
	/// Only captures data; no output is opened until WriteStylesPart runs.
	/// </summary>
	internal StylesXmlWriter(SheetData sheetData)
	{
		m_sheetData = sheetData;
		m_styleSheet = sheetData.StyleSheet;
	}

	/// <summary>
	/// Creates the writer for the given target, records the part, then writes the whole document
	/// and flushes it. Element and attribute names come from RecordTableEnumerator.b with this
	/// method's key, so changing the key changes every name written here.
	/// </summary>
	internal void WriteStylesPart(System.Collections.ArrayList relationships, OutputTarget target)
	{
		PartEntry entry;
		int key = 3;
		XmlWriter = XmlWriterFactory.CreateXmlTextWriter(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), target);
		// The entry is added to relationships before any XML is written, so it stays in the list
		// even if writing fails later.
		entry = new PartEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		relationships.Add(entry);
		// Writes the XML declaration before the root element opens.
		XmlWriter.WriteStartDocument();
		XmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// Each of these five attributes uses the four-argument overload: prefix, local name, a
		// null namespace URI, then value.
		XmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// This inner element stays open while WriteSection runs, so everything WriteSection writes
		// nests inside it.
		XmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteSection();
		// The two end calls close the inner element and then the root, matching the two starts
		// above.
		XmlWriter.WriteEndElement();
		XmlWriter.WriteEndElement();
		XmlWriter.WriteEndDocument();
		// Flush pushes buffered output to the target; the writer is not closed here.
		XmlWriter.Flush();
	}

	/// <summary>
	/// Wraps WriteGroup's output in one element with one fixed attribute and adds nothing that
	/// depends on the data.
	/// </summary>
	internal void WriteSection()
	{
		int key = 19;
		XmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteGroup();
		XmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Same shape as WriteSection: one element with one fixed attribute around WriteFormatDetails.
	/// </summary>
	internal void WriteGroup()
	{
		int key = 0;
		XmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteFormatDetails();
		XmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Opens one element and writes one fixed value, the full style list, and then the properties
	/// of the format at the default index. It closes the element last, so the style list nests
	/// inside it.
	/// </summary>
	internal void WriteFormatDetails()
	{
		int key = 17;
		XmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteStyleList();
		// The values below that use format describe the entry at DefaultIndex(), while the bold
		// and size lines further down read DefaultFormat() instead.
		RecordContext format = m_styleSheet.Formats().Get(m_styleSheet.Formats().DefaultIndex());
		WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), format.Name());
		// Each boolean flag is written as one of two looked-up strings, chosen by the flag.
		WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), format.IsEnabled() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), format.IsLocked() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), format.IsPrintable() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), format.IsVisible() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		Color color = format.Color();
		// An empty Color means no color is set, so a fixed fallback value is written in the else
		// branch.
		if (!color.IsEmpty)
		{
			string ns = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			color = format.Color();
			// Masking with 16777215 drops the alpha byte and keeps red, green and blue. For
			// example, opaque red has ToArgb 0xFFFF0000, which becomes 0xFF0000 (16711680) before
			// ToText.
			WriteNamedValue(ns, name, UnitConverter2.ToText(color.ToArgb() & 16777215));
		}
		else
		{
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), m_styleSheet.DefaultFormat().IsBold() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(m_styleSheet.DefaultFormat().Size()));
		// Three extra values are written only when the format is enabled; the second and third
		// both carry format.Size().
		if (format.IsEnabled())
		{
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(format.Size()));
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(format.Size()));
		}
		// One extra value is written only when auto-size is off; nothing is added when it is on.
		if (!format.IsAutoSize())
		{
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		XmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes one list element holding a child for each format in the style sheet.
	/// </summary>
	internal void WriteStyleList()
	{
		int key = 11;
		XmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// Formats are written in index order. With zero formats, the list element is still
		// written, empty.
		for (int i = 0; i < m_styleSheet.Formats().Count; i++)
		{
			WriteFormat(m_styleSheet.Formats().Get(i));
		}
		XmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes one format element named by format.Name(), with optional cell-position values,
	/// placement values from its layout (or plain column and row when there is none), and then size
	/// and visibility values.
	/// </summary>
	internal void WriteFormat(RecordContext format)
	{
		int key = 18;
		XmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null, format.Name());
		string reference = format.CellReference();
		// The cell reference is parsed only when it differs from the looked-up comparison string;
		// otherwise no values are written from it.
		if (reference != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
		{
			int row;
			int column;
			// Parse fills row and column through out parameters; column is then written before
			// row.
			CellReferenceParser2.Parse(reference, out row, out column);
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(column));
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(row));
		}
		PageSetup2 layout = format.Layout();
		// Without a layout, the position comes straight from Column() and Row(), with two fixed
		// values between them.
		if (layout == null)
		{
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(format.Column()));
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(format.Row()));
		}
		else
		{
			// The mode is 1 for a non-absolute format and 2 for an absolute one, and it is written
			// as text in each branch below.
			short mode = 1;
			if (format.IsAbsolute())
			{
				mode = 2;
			}
			// There are three cases: RowOffset is zero; RowOffset and LineSize are both non-zero;
			// or RowOffset is non-zero while LineSize is zero. Each case writes its own set of
			// values and maps Style() differently.
			if (layout.RowOffset() == 0)
			{
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(mode));
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				if (!format.IsAbsolute())
				{
					// Non-absolute sizes are scaled by 4/60 and rounded. LineSize 53 gives 212/60
					// = 3.53, plus 0.5 is 4.03, which truncates to 4. LineSize 45 gives 3.0 plus
					// 0.5, which truncates to 3. The cast truncates toward zero, so this rounds
					// half up only for non-negative values.
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText((int)(layout.LineSize() * 4 / 60f + 0.5)));
				}
				else
				{
					// Absolute formats write SpanWidth without scaling.
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(layout.SpanWidth()));
				}
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				// Only Style values 1 and 3 write anything here; any other value adds no style
				// entry.
				switch (layout.Style())
				{
				case 1:
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					break;
				case 3:
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					break;
				}
			}
			else if (layout.LineSize() != 0)
			{
				// In this case the mode is written twice, as two separate values.
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(mode));
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(mode));
				if (!format.IsAbsolute())
				{
					// The same 4/60 rounding is applied to both LineSize and RowOffset.
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText((int)(layout.LineSize() * 4 / 60f + 0.5)));
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText((int)(layout.RowOffset() * 4 / 60f + 0.5)));
				}
				else
				{
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(layout.SpanWidth()));
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(layout.ColumnIndex()));
				}
				// Each Style value from 0 to 3 writes its own value; anything else writes none.
				switch (layout.Style())
				{
				case 0:
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					break;
				case 1:
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					break;
				case 2:
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					break;
				case 3:
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					break;
				}
			}
			else
			{
				// LineSize is zero here, so only the row offset, or ColumnIndex for absolute
				// formats, is written as the second dimension.
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(mode));
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				if (!format.IsAbsolute())
				{
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText((int)(layout.RowOffset() * 4 / 60f + 0.5)));
				}
				else
				{
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(layout.ColumnIndex()));
				}
				// Only Style values 2 and 3 write an entry in this case.
				switch (layout.Style())
				{
				case 2:
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					break;
				case 3:
					WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					break;
				}
			}
			// After the case-specific values, all three layout cases write Column and Row.
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(format.Column()));
			WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(format.Row()));
			if (!format.IsAbsolute())
			{
				// Non-absolute formats write SpanWidth and ColumnIndex as given.
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(layout.SpanWidth()));
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(layout.ColumnIndex()));
			}
			else
			{
				// Absolute formats write an end position by adding the offsets. For example,
				// Column 2 with LineSize 3 gives 5, and Row 10 with RowOffset 4 gives 14.
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(format.Column() + layout.LineSize()));
				WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(format.Row() + layout.RowOffset()));
			}
		}
		// These closing values are written for every format, with or without a layout or cell
		// reference.
		WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(format.Size()));
		WriteNamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), UnitConverter2.ToText(format.Size()));
		string ns = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		// Visibility picks one of two looked-up strings.
		string value = format.IsVisible() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		WriteNamedValue(ns, name, value);
		XmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes one leaf element. The first argument becomes the first attribute's value, the second
	/// becomes the second attribute's value, and the third becomes text content, escaped by
	/// WriteString. The element is closed before returning, so callers can write values back to
	/// back inside whatever element is open.
	/// </summary>
	internal void WriteNamedValue(string name, string type, string value)
	{
		int key = 6;
		XmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		XmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null, name);
		XmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null, type);
		XmlWriter.WriteString(value);
		XmlWriter.WriteEndElement();
	}
}

/*
 * Serializes the workbook context's cell formats and options into a single XML part written
 * through an archive, and records the part's name in the caller's list. WriteDocument creates the
 * writer and opens the root elements, then control descends through WriteGroup, WriteSection and
 * WriteCellProperties. WriteCellProperties calls WriteSheetList, which calls WriteCell once per
 * format. Every leaf value goes through WriteElement. The writer field is shared by all methods
 * and is set only in WriteDocument, so the other methods must run inside that call.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Writes the workbook's formats as an XML document part
/// </summary>
internal partial class SpreadsheetXmlWriter
{
	/// <summary>
	/// Kept from the constructor; the methods shown read only the context.
	/// </summary>
	Workbook2 _workbook;
	/// <summary>
	/// Source of the format collection and the options that every write method reads.
	/// </summary>
	WorkbookContext2 _context;

	/// <summary>
	/// Created by WriteDocument and then reused by every other method, which all add to the same
	/// open element stack.
	/// </summary>
	XmlTextWriter writer;

	internal SpreadsheetXmlWriter(Workbook2 parent)
	{
		this._workbook = parent;
		this._context = parent.Context;
	}

	/// <summary>
	/// Each WriteStartElement here is matched by a WriteEndElement after WriteGroup returns, so the
	/// nesting stays balanced only if the nested writers close everything they open.
	/// </summary>
	internal void WriteDocument(ArrayList arrNames, ArchiveWriter archive)
	{
		XmlNodeRecord partName;
		// Element and attribute names come from FilePassRecord.b calls rather than literals, so
		// the output vocabulary is fixed elsewhere.
		writer = XmlWriterFactory.Create(FilePassRecord.b("", 16), archive);
		partName = new XmlNodeRecord(FilePassRecord.b("", 16), FilePassRecord.b("", 16));
		// The part's name record goes into the caller's list before any content is written, so it
		// is listed even if writing later throws.
		arrNames.Add(partName);
		writer.WriteStartDocument();
		writer.WriteStartElement(FilePassRecord.b("", 16));
		writer.WriteAttributeString(FilePassRecord.b("", 16), FilePassRecord.b("", 16), null, FilePassRecord.b("", 16));
		writer.WriteAttributeString(FilePassRecord.b("", 16), FilePassRecord.b("", 16), null, FilePassRecord.b("", 16));
		writer.WriteAttributeString(FilePassRecord.b("", 16), FilePassRecord.b("", 16), null, FilePassRecord.b("", 16));
		writer.WriteAttributeString(FilePassRecord.b("", 16), FilePassRecord.b("", 16), null, FilePassRecord.b("", 16));
		writer.WriteAttributeString(FilePassRecord.b("", 16), FilePassRecord.b("", 16), null, FilePassRecord.b("", 16));
		writer.WriteStartElement(FilePassRecord.b("", 16));
		WriteGroup();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Pushes buffered XML to the archive-backed output before the caller continues; the writer
		// is not closed here.
		writer.Flush();
	}

	internal void WriteGroup()
	{
		writer.WriteStartElement(FilePassRecord.b("", 18));
		writer.WriteAttributeString(FilePassRecord.b("", 18), FilePassRecord.b("", 18), null, FilePassRecord.b("", 18));
		WriteSection();
		writer.WriteEndElement();
	}

	internal void WriteSection()
	{
		writer.WriteStartElement(FilePassRecord.b("", 6));
		writer.WriteAttributeString(FilePassRecord.b("", 6), FilePassRecord.b("", 6), null, FilePassRecord.b("", 6));
		WriteCellProperties();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads the default format once and writes its name, flags, color and border, with the option
	/// flag and value placed between them.
	/// </summary>
	internal void WriteCellProperties()
	{
		System.Drawing.Color color;
		CellFormat3 format;
		writer.WriteStartElement(FilePassRecord.b("", 10));
		WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), FilePassRecord.b("", 10));
		WriteSheetList();
		// Fetches the format at the index the collection reports as default; the per-format list
		// above it covers all formats.
		format = _context.GetFormats().GetFormat(_context.GetFormats().GetDefaultFormatIndex());
		WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), format.GetName());
		// Each boolean flag becomes one of two fixed strings, so every flag element is written
		// whether the flag is true or false.
		WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), 
			format.HasBorder() ? FilePassRecord.b("", 10) : FilePassRecord.b("", 10));
		WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), 
			format.IsLocked() ? FilePassRecord.b("", 10) : FilePassRecord.b("", 10));
		WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), 
			format.IsHidden() ? FilePassRecord.b("", 10) : FilePassRecord.b("", 10));
		WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), 
			format.IsBold() ? FilePassRecord.b("", 10) : FilePassRecord.b("", 10));
		color = format.GetColor();
		// An empty Color writes a fixed string instead of a number.
		if(!color.IsEmpty)
		{
			// Masking with 0xFFFFFF drops the alpha byte and keeps the 24-bit RGB; for example,
			// opaque red 0xFFFF0000 becomes 0xFF0000, which is 16711680.
			WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), NumberToText.ToText(format.GetColor().ToArgb() & 0xFFFFFF));
		}
		else
		{
			WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), FilePassRecord.b("", 10));
		}
		WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), 
			_context.GetOptions().IsOptionSet() ? FilePassRecord.b("", 10) : FilePassRecord.b("", 10));
		WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), NumberToText.ToText(_context.GetOptions().GetOptionValue()));
		// Border elements appear only when the format has a border; the width is written twice,
		// under two names.
		if(format.HasBorder())
		{
			WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), FilePassRecord.b("", 10));
			WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), NumberToText.ToText(format.GetBorderWidth()));
			WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), NumberToText.ToText(format.GetBorderWidth()));
		}
		// This extra element marks a format that is not the default.
		if(!format.IsDefault())
		{
			WriteElement(FilePassRecord.b("", 10), FilePassRecord.b("", 10), FilePassRecord.b("", 10));
		}
		writer.WriteEndElement();
	}

	internal void WriteSheetList()
	{
		int index;
		writer.WriteStartElement(FilePassRecord.b("", 14));
		writer.WriteAttributeString(FilePassRecord.b("", 14), FilePassRecord.b("", 14), null, FilePassRecord.b("", 14));
		// Walks indexes 0 through Count minus 1; an empty collection still produces the enclosing
		// element with no children.
		for(index = 0; index < _context.GetFormats().Count;)
		{
			WriteCell(_context.GetFormats().GetFormat(index));
			index++;
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one format: its name, an optional parsed position, placement values that depend on
	/// whether a row layout exists, and a fixed border and bold tail.
	/// </summary>
	internal void WriteCell(CellFormat3 format)
	{
		string address;
		RowLayout layout;
		writer.WriteStartElement(FilePassRecord.b("", 3));
		writer.WriteAttributeString(FilePassRecord.b("", 3), FilePassRecord.b("", 3), null, format.GetName());
		address = format.GetRangeAddress();
		// When the address equals this string, the position elements are skipped entirely.
		if(address != FilePassRecord.b("", 3))
		{
			int row, column;
			AddressParser.Parse(address, out row, out column);
			// Column is written before row, the reverse of the order that AddressParser returns
			// them.
			WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(column));
			WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(row));
		}
		layout = format.GetRowLayout();
		// Without a layout, only left and top are emitted, with two fixed values between them.
		if(layout == null)
		{
			WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(format.GetLeft()));
			WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
			WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
			WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(format.GetTop()));
		}
		else
		{
			// Kind is 1 for absolute formats and 2 for relative ones; each branch below writes it
			// into one or two elements.
			short kind = 1;
			if(format.IsRelative())
			{
				kind = 2;
			}
			// Three cases follow: padding zero; padding and spacing both nonzero; and padding
			// nonzero with spacing zero.
			if(layout.ReadPadding() == 0)
			{
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(kind));
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
				if(format.IsRelative())
				{
					WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(layout.ReadLength()));
				}
				else
				{
					// Scales spacing by 4/60 and adds 0.5 before truncating, which rounds
					// non-negative values to nearest; spacing 20 gives 80/60, about 1.33, plus 0.5
					// is 1.83, so 1 is written.
					WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText((int)(layout.ReadSpacing() * 4 / 60f + 0.5)));
				}
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
				// Only modes 1 and 3 add an element here; any other mode adds nothing.
				switch(layout.GetMode())
				{
					case 1:
						WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
						break;
					case 3:
						WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
						break;
				}
			}
			else if(layout.ReadSpacing() != 0)
			{
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(kind));
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(kind));
				if(format.IsRelative())
				{
					WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(layout.ReadLength()));
					WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(layout.ReadOffset()));
				}
				else
				{
					// Absolute formats convert both spacing and padding with the same 4/60
					// rounding; for example, padding 900 gives 60.5, which truncates to 60.
					WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText((int)(layout.ReadSpacing() * 4 / 60f + 0.5)));
					WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText((int)(layout.ReadPadding() * 4 / 60f + 0.5)));
				}
				// Modes 0 through 3 each add their own element, and any other mode adds none.
				switch(layout.GetMode())
				{
					case 0:
						WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
						break;
					case 1:
						WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
						break;
					case 2:
						WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
						break;
					case 3:
						WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
						break;
				}
			}
			else
			{
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(kind));
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
				if(format.IsRelative())
				{
					WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(layout.ReadOffset()));
				}
				else
				{
					WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText((int)(layout.ReadPadding() * 4 / 60f + 0.5)));
				}
				// In this branch only modes 2 and 3 produce an element.
				switch(layout.GetMode())
				{
					case 2:
						WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
						break;
					case 3:
						WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
						break;
				}
			}
			WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(format.GetLeft()));
			WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(format.GetTop()));
			// Relative formats derive the far edge as left plus spacing and top plus padding, so
			// left 10 with spacing 5 gives 15; absolute formats write the layout's length and
			// offset as they are.
			if(format.IsRelative())
			{
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(format.GetLeft() + layout.ReadSpacing()));
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(format.GetTop() + layout.ReadPadding()));
			}
			else
			{
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(layout.ReadLength()));
				WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(layout.ReadOffset()));
			}
		}
		// This tail is written for every format, with or without a layout.
		WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), FilePassRecord.b("", 3));
		WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(format.GetBorderWidth()));
		WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), NumberToText.ToText(format.GetBorderWidth()));
		WriteElement(FilePassRecord.b("", 3), FilePassRecord.b("", 3), 
			format.IsBold() ? FilePassRecord.b("", 3) : FilePassRecord.b("", 3));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Every leaf uses the same element name, carries the name and type as attributes and the value
	/// as text, which WriteString escapes.
	/// </summary>
	internal void WriteElement(string name, string type, string value)
	{
		writer.WriteStartElement(FilePassRecord.b("", 14));
		writer.WriteAttributeString(FilePassRecord.b("", 14), FilePassRecord.b("", 14), null, name);
		writer.WriteAttributeString(FilePassRecord.b("", 14), FilePassRecord.b("", 14), null, type);
		writer.WriteString(value);
		writer.WriteEndElement();
	}
}

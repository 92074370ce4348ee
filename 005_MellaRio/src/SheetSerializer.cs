/*
 * Builds deduplicated font, border and cell-format tables from every style in the sheet reached
 * through the writer's abtr chain. Create seeds two default fonts and one default border set,
 * writes styles 0 and 15 first, then passes each remaining style to WriteCell. WriteCell reuses or
 * adds font and border entries, then files its record in borders with a sharedStrings entry when
 * apcp is true, or in cellFormats with a formatIndexes entry and possibly a name. Because the apcp
 * branch looks up formatIndexes, a style can only reference styles written before it.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using System;
using System.Collections;
using System.Drawing;

internal class SheetSerializer
{
	private WorkbookWriter2 writer;

	internal System.Collections.ArrayList fonts = new System.Collections.ArrayList();

	internal System.Collections.ArrayList formats = new System.Collections.ArrayList();

	internal System.Collections.ArrayList cellFormats = new System.Collections.ArrayList();

	internal System.Collections.ArrayList borders = new System.Collections.ArrayList();

	internal System.Collections.ArrayList names = new System.Collections.ArrayList();

	internal System.Collections.Hashtable sharedStrings = new System.Collections.Hashtable();

	internal System.Collections.Hashtable formatIndexes = new System.Collections.Hashtable();

	internal static SheetSerializer Create(WorkbookWriter2 workbookWriter)
	{
		SheetSerializer serializer = new SheetSerializer();
		serializer.writer = workbookWriter;
		// The defaults take positions 0 and 1 in fonts and 0 in formats, so the 0 that
		// GetFontIndex and GetBorderIndex return for "none" points at a default entry.
		serializer.AddDefaultNames();
		serializer.AddDefaultFormats();
		Sheet sheet = workbookWriter.abtr.afos().tev();
		CellStyle2 style = sheet.aazj(0);
		style.apcq(false);
		serializer.WriteCell(style, 0);
		style = sheet.aazj(15);
		style.apcq(true);
		serializer.WriteCell(style, 15);
		// The loop starts at 1 and skips 15 because both were already written; writing them again
		// would make Hashtable.Add throw on a duplicate key.
		for (int i = 1; i < sheet.Count; i++)
		{
			if (i == 15)
			{
				continue;
			}
			style = sheet.aazj(i);
			serializer.WriteCell(style, i);
		}
		return serializer;
	}

	internal void AddDefaultNames()
	{
		int num = 19;
		FontRecord3 first = new FontRecord3();
		first.Font = new FontInfo2();
		first.Font.afaf = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
		// ArrayList.Add returns the new position, so Index equals the record's place in fonts.
		first.Index = this.fonts.Add(first);
		FontRecord3 second = new FontRecord3();
		second.Font = new FontInfo2();
		second.Font.afaf = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
		second.Index = this.fonts.Add(second);
	}

	internal void AddDefaultFormats()
	{
		CellBorders cellBorders = new CellBorders();
		cellBorders.Left = new BorderLine2();
		cellBorders.Right = new BorderLine2();
		cellBorders.Top = new BorderLine2();
		cellBorders.Bottom = new BorderLine2();
		cellBorders.Diagonal = new BorderLine2();
		// Flags holds this border set's position in formats, the role Index plays for fonts.
		cellBorders.Flags = this.formats.Add(cellBorders);
	}

	internal void WriteCell(CellStyle2 style, int index)
	{
		int num = 17;
		CellRecord13 record = new CellRecord13();
		record.hvj = style;
		record.hut = style.apcp();
		// hvd is true only for values other than -1 and 0; huw is copied either way.
		if (style.apdn() != -1 && style.apdn() != 0)
		{
			record.hvd = true;
		}
		record.huw = (short)style.apdn();
		if (style.apdf() != null)
		{
			record.hux = (short)style.apdg().xqm();
			record.hve = true;
		}
		// This condition matches GetFontIndex's early return, so that method's 0 shortcut is never
		// reached from here.
		if ((int)style.apcj() != 0 || style.apdv())
		{
			record.huy = this.GetFontIndex(style);
			record.hvf = true;
		}
		if (style.apck() != null)
		{
			record.huz = this.GetBorderIndex(style);
			record.hvg = true;
		}
		record.huu = ItemState2.Read(style);
		if (record.huu != null)
		{
			record.hvh = true;
		}
		record.huv = AlignmentInfo.absz(style);
		if (record.huv != null)
		{
			record.hvi = true;
		}
		record.hvb = (short)index;
		if (style.apcp())
		{
			// hva is set only for a nonzero apcr naming a style already placed in cellFormats;
			// otherwise it keeps its default.
			if (style.apcr() != 0 && this.formatIndexes.ContainsKey(style.apcr()))
			{
				record.hva = ValueConverter3.ToInt16((int)this.formatIndexes[style.apcr()]);
			}
			// In either branch, hus ends up as the record's position in the list that received it.
			int key = this.borders.Add(record);
			record.hus = key;
			// When the writer's abui is set, the stored value is the position passed through
			// CodeTranslator.anil instead of the raw position.
			if (this.writer.abui)
			{
				this.sharedStrings.Add(index, CodeTranslator.anil(key));
			}
			else
			{
				this.sharedStrings.Add(index, key);
			}
			return;
		}
		int position = this.cellFormats.Add(record);
		record.hus = position;
		// The key is the style index and the value its cellFormats position, later found by styles
		// that name this one through apcr.
		this.formatIndexes.Add(index, position);
		// Style 0 always gets a name record under a fixed name; other styles get one only when
		// apcg returns a name.
		if (index == 0)
		{
			this.AddNameRecord(style, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), record.hus);
		}
		else if (style.apcg() != null)
		{
			this.AddNameRecord(style, style.apcg(), record.hus);
		}
	}

	/// <summary>
	/// Appends a CellAddress with the name in SheetName and the cellFormats position in RowIndex.
	/// </summary>
	internal void AddNameRecord(CellStyle2 style, string name, int index)
	{
		CellAddress address = new CellAddress();
		address.SheetName = name;
		address.RowIndex = index;
		this.names.Add(address);
	}

	private short GetFontIndex(CellStyle2 style)
	{
		if ((int)style.apcj() == 0 && !style.apdv())
		{
			return 0;
		}
		FontRecord3 font = FontRecord3.ReadFont(style);
		// A linear search covers every font, defaults included, so equal fonts share one entry; a
		// style whose font matches the first default gets 0.
		for (int i = 0; i < this.fonts.Count; i++)
		{
			FontRecord3 existing = (FontRecord3)this.fonts[i];
			if (FontRecord3.IsSameFont(font, existing))
			{
				return (short)existing.Index;
			}
		}
		int added = this.fonts.Add(font);
		font.Index = added;
		return (short)added;
	}

	private short GetBorderIndex(CellStyle2 style)
	{
		// When apco is false, the default border set at position 0 is used.
		if (!style.apco())
		{
			return 0;
		}
		CellBorders cellBorders = CellBorders.ReadBorders(style);
		// Same reuse as in GetFontIndex, over formats, returning the position stored in Flags.
		for (int i = 0; i < this.formats.Count; i++)
		{
			CellBorders existing = (CellBorders)this.formats[i];
			if (CellBorders.AreEquivalent(cellBorders, existing))
			{
				return (short)existing.Flags;
			}
		}
		int added = this.formats.Add(cellBorders);
		cellBorders.Flags = added;
		return (short)added;
	}
}

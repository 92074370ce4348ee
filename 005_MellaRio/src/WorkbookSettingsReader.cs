/*
 * Reads one XML settings record from a RecordSource and applies what it finds to the workbook
 * taken from a WorkbookLoader. ParseRecord must run first, because it creates the XmlTextReader
 * that every private method then advances as a shared cursor. Control descends through nested
 * elements: ReadDocument and ReadWorkbookSection hand option elements to ReadWorkbookOption and
 * sheet-view groups to ReadSheetViews and ReadSheetView. Option and view names are turned into
 * switch indexes through lookup tables in SettingTables, which are built on first use and then
 * reused by later calls.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorkbookSettingsReader
{
	/// <summary>
	/// Loader that supplied the workbook; it is kept only so the constructor can read the workbook
	/// from it.
	/// </summary>
	private WorkbookLoader owner;

	/// <summary>
	/// Target of every setting applied here, captured once from owner.ᜁ when the reader is
	/// constructed.
	/// </summary>
	private Workbook2 workbook;

	/// <summary>
	/// Cursor created in ParseRecord. Each method leaves it past the element it handled, through
	/// Skip or ReadElementString, so the caller's loop resumes at the next sibling.
	/// </summary>
	private XmlTextReader reader;

	internal WorkbookSettingsReader(WorkbookLoader loader)
	{
		owner = loader;
		workbook = owner.ᜁ;
	}

	/// <summary>
	/// Confirms the expected record exists, walks down to the element of interest, checks one
	/// attribute on it, and calls ReadDocument only when that attribute matches; in every other
	/// case it skips or returns.
	/// </summary>
	internal void ParseRecord(RecordSource source)
	{
		int num = 8;
		// A result of -1 means the record is absent, so nothing is read and reader stays unset.
		if (source.ᜃ(RecordTableEnumerator.b("", num), true) == -1)
		{
			return;
		}
		reader = ElementReaderFactory.ᜀ(source, RecordTableEnumerator.b("", num));
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Advances exactly three times, returning as soon as ReaderHelper.ᜀ rejects the reader's
		// position.
		for (int i = 0; i < 3; i++)
		{
			reader.Read();
			if (!ReaderHelper.ᜀ(reader))
			{
				return;
			}
		}
		// Lower-casing makes this name check case-insensitive; the attribute checks below compare
		// exactly.
		string text = reader.LocalName.ToLower();
		if (text != RecordTableEnumerator.b("", num))
		{
			reader.Skip();
			return;
		}
		string value = null;
		if (reader.HasAttributes)
		{
			// When the attribute appears more than once, the last occurrence wins. MoveToElement
			// then puts the reader back on the element so Skip acts on the whole element.
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("", num))
				{
					value = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		if (value == null)
		{
			reader.Skip();
			return;
		}
		if (value.StartsWith(RecordTableEnumerator.b("", num)))
		{
			// Drops the four-character prefix, so a 10-character value is compared using only its
			// last 6 characters.
			value = value.Substring(4);
		}
		if (value == RecordTableEnumerator.b("", num))
		{
			ReadDocument();
		}
		else
		{
			reader.Skip();
		}
	}

	/// <summary>
	/// Visits each child while ReaderHelper.ᜀ accepts the position, sending recognised names to
	/// ReadWorkbookOption or ReadWorkbookSection and skipping all others.
	/// </summary>
	private void ReadDocument()
	{
		int num = 12;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (ReaderHelper.ᜀ(reader))
		{
			string text = reader.LocalName;
			if (text == RecordTableEnumerator.b("", num))
			{
				ReadWorkbookOption();
			}
			else if (text == RecordTableEnumerator.b("", num))
			{
				ReadWorkbookSection();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Enters the section only when its attribute matches. It then requires a specific first child
	/// and dispatches that child's children.
	/// </summary>
	private void ReadWorkbookSection()
	{
		int num = 16;
		bool flag = false;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("", num))
				{
					flag = reader.Value == RecordTableEnumerator.b("", num);
				}
			}
			reader.MoveToElement();
		}
		// A missing or non-matching attribute skips the whole section, and so does an empty
		// element.
		if (!flag || reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		if (!ReaderHelper.ᜀ(reader))
		{
			return;
		}
		if (reader.LocalName != RecordTableEnumerator.b("", num))
		{
			// Skips the unexpected child and then consumes the section's end tag.
			reader.Skip();
			reader.ReadEndElement();
			return;
		}
		reader.Read();
		while (ReaderHelper.ᜀ(reader))
		{
			string text = reader.LocalName;
			if (text == RecordTableEnumerator.b("", num))
			{
				ReadWorkbookOption();
			}
			else if (text == RecordTableEnumerator.b("", num))
			{
				ReadSheetViews();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Sends each matching child to ReadSheetView and skips any other child.
	/// </summary>
	private void ReadSheetViews()
	{
		int num = 15;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (ReaderHelper.ᜀ(reader))
		{
			if (reader.LocalName == RecordTableEnumerator.b("", num))
			{
				ReadSheetView();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Collects named integer settings for one sheet view, then applies gridlines, zoom, panes and
	/// the active cell to the sheet chosen by the element's attribute.
	/// </summary>
	private void ReadSheetView()
	{
		int num = 3;
		SheetContext3 sheet = null;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", num))
				{
					sheet = workbook.ola().ᜈ(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		string name = null;
		string value = null;
		// These are the defaults used for any setting that never appears, such as zoom 100 and
		// pageBreakZoom 60.
		int activeColumn = 0;
		int activeRow = 0;
		int split = 0;
		int frozen = 0;
		int splitColumns = 0;
		int splitRows = 0;
		int activePane = 2;
		int pageBreakPreview = 0;
		int zoom = 100;
		int pageBreakZoom = 60;
		int leftColumn = 0;
		int topRow = 0;
		int firstRow = 0;
		int rightColumn = 0;
		// -1 marks gridlines as never seen, so the sheet's gridline setting is left unchanged.
		int gridlines = -1;
		reader.Read();
		while (ReaderHelper.ᜀ(reader))
		{
			if (reader.IsEmptyElement)
			{
				// An empty child ends the whole method, so nothing gathered so far is applied.
				reader.Skip();
				return;
			}
			if (reader.LocalName != RecordTableEnumerator.b("", num))
			{
				reader.Skip();
				continue;
			}
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", num))
					{
						name = reader.Value;
					}
				}
				reader.MoveToElement();
			}
			// Reads the text content and moves past the end tag. The name is kept from any earlier
			// child that lacked the attribute.
			value = reader.ReadElementString();
			if (name == null)
			{
				continue;
			}
			if (SettingTables.ᨣ == null)
			{
				// Built on the first call and then shared by all later calls; names missing from
				// the table are ignored.
				Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
				dictionary.Add(RecordTableEnumerator.b("", num), 0);
				dictionary.Add(RecordTableEnumerator.b("", num), 1);
				dictionary.Add(RecordTableEnumerator.b("", num), 2);
				dictionary.Add(RecordTableEnumerator.b("", num), 3);
				dictionary.Add(RecordTableEnumerator.b("", num), 4);
				dictionary.Add(RecordTableEnumerator.b("", num), 5);
				dictionary.Add(RecordTableEnumerator.b("", num), 6);
				dictionary.Add(RecordTableEnumerator.b("", num), 7);
				dictionary.Add(RecordTableEnumerator.b("", num), 8);
				dictionary.Add(RecordTableEnumerator.b("", num), 9);
				dictionary.Add(RecordTableEnumerator.b("", num), 10);
				dictionary.Add(RecordTableEnumerator.b("", num), 11);
				dictionary.Add(RecordTableEnumerator.b("", num), 12);
				dictionary.Add(RecordTableEnumerator.b("", num), 13);
				dictionary.Add(RecordTableEnumerator.b("", num), 14);
				SettingTables.ᨣ = dictionary;
			}
			int index;
			if (!SettingTables.ᨣ.TryGetValue(name, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				// int.Parse throws on any non-numeric text, which aborts the rest of the record.
				frozen = int.Parse(value);
				break;
			case 1:
				split = int.Parse(value);
				break;
			case 2:
				activeColumn = int.Parse(value);
				break;
			case 3:
				activeRow = int.Parse(value);
				break;
			case 4:
				activePane = int.Parse(value);
				break;
			case 5:
				splitRows = int.Parse(value);
				break;
			case 6:
				splitColumns = int.Parse(value);
				break;
			case 7:
				leftColumn = int.Parse(value);
				break;
			case 8:
				topRow = int.Parse(value);
				break;
			case 9:
				topRow = int.Parse(value);
				break;
			case 10:
				rightColumn = int.Parse(value);
				break;
			case 11:
				pageBreakPreview = int.Parse(value);
				break;
			case 12:
				zoom = int.Parse(value);
				break;
			case 13:
				// Copies the zoom value read so far, so its result depends on whether the zoom
				// entry came earlier.
				pageBreakZoom = zoom;
				break;
			case 14:
				// Stores 1 only for an exact match; any other text stores 0.
				gridlines = (value == RecordTableEnumerator.b("", num)) ? 1 : 0;
				break;
			}
		}
		if (gridlines != -1)
		{
			sheet.ᜌ(gridlines == 1);
		}
		// With page-break preview off, zoom is passed; otherwise preview is enabled and
		// pageBreakZoom is used.
		if (pageBreakPreview == 0)
		{
			sheet.ᜈ(zoom);
		}
		else
		{
			sheet.ᜎ(true);
			sheet.ᜈ(pageBreakZoom);
		}
		// With neither split nor frozen set, the active cell and the column values are applied and
		// no pane is configured.
		if (split == 0 && frozen == 0)
		{
			sheet.ᜇ(DateConverter.ᜀ(activeRow, activeColumn));
			sheet.ᜁ(rightColumn);
			sheet.ᜇ(leftColumn);
			return;
		}
		// Only the exact value 1 for either setting counts. For example, frozen 2 with split 0
		// gives flag false, and that value goes to sheet.ᜁ negated.
		bool flag = frozen == 1 || split == 1;
		sheet.ᜁ(!flag);
		HeaderInfo pane = sheet.ᜁ();
		if (frozen == 0)
		{
			if (flag)
			{
				// In the pixel-style branch columns are scaled by 15, so 3 columns become 45. The
				// other branch passes a count instead: splitColumns 5 with leftColumn 2 gives 4.
				pane.ᜂ(splitColumns * 15, 0, rightColumn, 0);
			}
			else
			{
				pane.ᜁ(splitColumns, 0, splitColumns - leftColumn + 1, 0);
			}
			pane.ᜄ();
			// Maps the stored activePane onto a pane byte. Values with no case leave the pane byte
			// unchanged.
			switch (activePane)
			{
			case 2:
				pane.ᜀ((byte)3);
				break;
			case 3:
				pane.ᜀ((byte)1);
				break;
			}
		}
		else if (split == 0)
		{
			if (flag)
			{
				// This branch uses only row values, scaling rows by 15 in the same way.
				pane.ᜂ(0, splitRows * 15, 0, topRow);
			}
			else
			{
				pane.ᜁ(0, splitRows, 0, splitRows - firstRow + 1);
			}
			pane.ᜄ();
			switch (activePane)
			{
			case 0:
				pane.ᜀ((byte)3);
				break;
			case 2:
				pane.ᜀ((byte)2);
				break;
			}
		}
		else
		{
			if (flag)
			{
				pane.ᜂ(splitColumns * 15, splitRows * 15, rightColumn, topRow);
			}
			else
			{
				pane.ᜁ(splitColumns, splitRows, splitColumns - leftColumn, splitRows - firstRow);
			}
			pane.ᜄ();
			switch (activePane)
			{
			case 0:
				pane.ᜀ((byte)3);
				break;
			case 1:
				pane.ᜀ((byte)1);
				break;
			case 2:
				pane.ᜀ((byte)2);
				break;
			case 3:
				pane.ᜀ((byte)0);
				break;
			}
		}
		// The active cell is set on sheet.gwr() after any pane setup.
		sheet.gwr().ᜀ(DateConverter.ᜀ(activeRow, activeColumn));
	}

	/// <summary>
	/// Reads one named option and changes either the calculation context or every sheet. Table
	/// indexes 2 through 5 are recognised but have no case, so they do nothing.
	/// </summary>
	private void ReadWorkbookOption()
	{
		int num = 2;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		string name = null;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", num))
				{
					name = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		// ReadElementString moves past the element, so a missing name attribute can return safely.
		string value = reader.ReadElementString();
		if (name == null)
		{
			return;
		}
		if (SettingTables.ᨤ == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
			dictionary.Add(RecordTableEnumerator.b("", num), 0);
			dictionary.Add(RecordTableEnumerator.b("", num), 1);
			dictionary.Add(RecordTableEnumerator.b("", num), 2);
			dictionary.Add(RecordTableEnumerator.b("", num), 3);
			dictionary.Add(RecordTableEnumerator.b("", num), 4);
			dictionary.Add(RecordTableEnumerator.b("", num), 5);
			dictionary.Add(RecordTableEnumerator.b("", num), 6);
			dictionary.Add(RecordTableEnumerator.b("", num), 7);
			dictionary.Add(RecordTableEnumerator.b("", num), 8);
			dictionary.Add(RecordTableEnumerator.b("", num), 9);
			dictionary.Add(RecordTableEnumerator.b("", num), 10);
			dictionary.Add(RecordTableEnumerator.b("", num), 11);
			dictionary.Add(RecordTableEnumerator.b("", num), 12);
			dictionary.Add(RecordTableEnumerator.b("", num), 13);
			SettingTables.ᨤ = dictionary;
		}
		int index;
		if (!SettingTables.ᨤ.TryGetValue(name, out index))
		{
			return;
		}
		switch (index)
		{
		case 0:
			if (value != RecordTableEnumerator.b("", num))
			{
				for (int i = 0; i < workbook.ola().Count; i++)
				{
					workbook.ola().ᜊ(i).ᜄ(false);
				}
			}
			break;
		case 1:
		{
			CalcContext calc = workbook.ᜧ();
			// An exact match selects manual calculation; any other text selects AutoNoTable.
			calc.ᜀ((value == RecordTableEnumerator.b("", num)) ? ColorRole2.Manual : ColorRole2.AutoNoTable);
			break;
		}
		case 6:
		{
			// An unknown sheet name returns null and leaves the workbook unchanged.
			SheetContext3 sheet = workbook.ola().ᜈ(value);
			if (sheet != null)
			{
				workbook.ola().ᜁ(sheet.gwu());
			}
			break;
		}
		case 7:
			if (value == RecordTableEnumerator.b("", num))
			{
				workbook.ᜧ().ᜋ(false);
			}
			break;
		case 8:
			if (value == RecordTableEnumerator.b("", num))
			{
				workbook.ᜧ().ᜐ(false);
			}
			else
			{
				workbook.ᜧ().ᜆ(int.Parse(value));
			}
			break;
		case 9:
		{
			// A value of 0 is ignored. -16777216 becomes opaque black, because the int is read as
			// ARGB bits 0xFF000000.
			int argb = int.Parse(value);
			if (argb != 0)
			{
				Color color = Color.FromArgb(argb);
				for (int i = 0; i < workbook.ola().Count; i++)
				{
					workbook.ola().ᜊ(i).ᜀ(color);
				}
			}
			break;
		}
		case 10:
			if (value != RecordTableEnumerator.b("", num))
			{
				workbook.ᜧ().ᜊ(false);
			}
			break;
		case 11:
			if (value != RecordTableEnumerator.b("", num))
			{
				for (int i = 0; i < workbook.ola().Count; i++)
				{
					workbook.ola().ᜊ(i).ᜋ(false);
				}
			}
			break;
		case 12:
			if (value != RecordTableEnumerator.b("", num))
			{
				for (int i = 0; i < workbook.ola().Count; i++)
				{
					workbook.ola().ᜊ(i).ᜃ(false);
				}
			}
			break;
		case 13:
			if (value != RecordTableEnumerator.b("", num))
			{
				for (int i = 0; i < workbook.ola().Count; i++)
				{
					workbook.ola().ᜊ(i).ᜌ(false);
				}
			}
			break;
		}
	}
}

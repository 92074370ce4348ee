/*
 * Builds the header and footer sections for one page and writes each section through a CellWriter.
 * ApplyFormat picks the source cell settings, using the one reached through lnt().amml(0) when
 * lnc() is ReadMode.Chart. It then runs FormatPage once for the header and once for the footer,
 * and isHeader tells the shared methods which pass is active. FormatPage chooses one set of left,
 * center and right texts by page number, and WriteSections aligns each text and hands it to a
 * CellIterator.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetFormatter
{
	private Cell6 cell;
	private Workbook3 workbook;
	private Workbook2 sourceBook;
	/// <summary>
	/// Created once per formatter and handed to every CellIterator, so its entries persist across
	/// pages and sections.
	/// </summary>
	private Hashtable cache;
	private double sectionWidth;
	/// <summary>
	/// Set by ApplyFormat before each FormatPage call; FormatPage uses it to choose header or
	/// footer texts, and WriteSections uses it to choose top or bottom alignment.
	/// </summary>
	private bool isHeader;
	internal ChartRenderer2 Styles;
	private CellWriter writer;
	private CellIterator iterator;

	internal SheetFormatter(Workbook3 book, ChartRenderer2 renderer)
	{
		workbook = book;
		cache = new Hashtable();
		Styles = renderer;
	}

	internal void ApplyFormat(Workbook2 book, int page, int position, FormatOptions options)
	{
		sourceBook = book;
		cell = sourceBook.lop();
		if (book.lnc() == ReadMode.Chart)
		{
			cell = sourceBook.lnt().amml(0).rqn();
		}
		isHeader = true;
		if (cell.whs())
		{
			FormatPage(page, position, options);
		}
		isHeader = false;
		if (cell.wgf())
		{
			FormatPage(page, position, options);
		}
	}

	private void FormatPage(int page, int position, FormatOptions options)
	{
		string[] texts = null;
		string left = "";
		string center = "";
		string right = "";
		string[] alignments = null;
		string[] widths = null;
		int count = 0;

		// The page-1 check runs before the even-page check, so with whp() and who() both true,
		// page 1 uses the page-1 set, page 2 the even set and page 3 the default set.
		if (cell.whp() && page == 1)
		{
			if (isHeader)
			{
				left = cell.wfp(0);
				center = cell.wfp(1);
				right = cell.wfp(2);
			}
			else
			{
				left = cell.wfy(0);
				center = cell.wfy(1);
				right = cell.wfy(2);
			}
		}
		else if (cell.who() && page % 2 == 0)
		{
			if (isHeader)
			{
				left = cell.whh(0);
				center = cell.whh(1);
				right = cell.whh(2);
			}
			else
			{
				left = cell.wgh(0);
				center = cell.wgh(1);
				right = cell.wgh(2);
			}
		}
		else
		{
			if (isHeader)
			{
				left = cell.wfo(0);
				center = cell.wfo(1);
				right = cell.wfo(2);
			}
			else
			{
				left = cell.whk(0);
				center = cell.whk(1);
				right = cell.whk(2);
			}
		}

		// Only non-null texts are counted, and a right text also needs at least two characters, so
		// a one-character right text does not add to count.
		if (left != null)
		{
			count++;
		}
		if (center != null)
		{
			count++;
		}
		if (right != null && right.Length >= 2)
		{
			count++;
		}

		if (count == 0)
		{
			return;
		}

		if (count == 1)
		{
			texts = null;
			if (left != null)
			{
				texts = new string[] { left };
				alignments = new string[] { RecordTableEnumerator.b("", 0) };
			}
			if (center != null)
			{
				texts = new string[] { center };
				alignments = new string[] { RecordTableEnumerator.b("", 0) };
			}
			if (right != null)
			{
				texts = new string[] { right };
				alignments = new string[] { RecordTableEnumerator.b("", 0) };
			}
			widths = new string[] { sectionWidth.ToString(NumberFormatInfo.InvariantInfo) };
			WriteSections(texts, alignments, widths, page, position, options);
			return;
		}

		// Left and right without center split sectionWidth in half, rounded to two decimals, so a
		// width of 10.5 gives 5.25 for each side.
		if (count == 2 && left != null && right != null)
		{
			alignments = new string[] { RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0) };
			double half = Math.Round(sectionWidth / 2d, 2);
			widths = new string[] { half.ToString(NumberFormatInfo.InvariantInfo), half.ToString(NumberFormatInfo.InvariantInfo) };
			WriteSections(new string[] { left, right }, alignments, widths, page, position, options);
			return;
		}

		// Any other combination, such as center with one side, writes all three slots, so null
		// slots are also passed on to WriteSections.
		alignments = new string[] { RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0) };
		WriteSections(new string[] { left, center, right }, alignments, widths, page, position, options);
	}

	private void WriteSections(string[] texts, string[] alignments, string[] widths, int page, int position, FormatOptions options)
	{
		for (int index = 0; index < texts.Length; index++)
		{
			string text = texts[index];
			string alignment = alignments[index];
			FillKind2 vertical = isHeader ? FillKind2.Top : FillKind2.Bottom;
			FillKind2 horizontal;
			// A null alignment, or one that matches none of the compared strings, falls back to
			// Center.
			if (alignment == null)
			{
				horizontal = FillKind2.Center;
			}
			else if (alignment == RecordTableEnumerator.b("", 19))
			{
				horizontal = FillKind2.Left;
			}
			else if (alignment == RecordTableEnumerator.b("", 19))
			{
				horizontal = FillKind2.Center;
			}
			else if (alignment == RecordTableEnumerator.b("", 19))
			{
				horizontal = FillKind2.Right;
			}
			else
			{
				horizontal = FillKind2.Center;
			}

			// A new CellWriter is made for every slot, and pkx() runs even when the text is null;
			// a CellIterator result of NotFound ends the loop with a SpreadsheetException.
			writer = new CellWriter(Styles.aysp, options, cell, horizontal, vertical, workbook);
			if (text != null)
			{
				iterator = new CellIterator(writer, workbook.afnh().tbz(options.pjm), cache, page, position);
				if (iterator.ahvz(ref text) == SearchResult.NotFound)
				{
					throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 19));
				}
			}
			writer.pkx();
		}
	}
}

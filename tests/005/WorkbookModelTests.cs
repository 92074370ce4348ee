extern alias Part5;
using System;
using Xunit;

namespace Enterprise.Tests.Part5
{
	// The workbook's inner book (SheetContext3, which the first commit also calls Workbook3) as the workbook
	// reader fills it: sheets added in tab order, found by name; and the first commit's LevelBounds, which
	// covers a cell only on the sheet (Worksheet4, a sheet of that book) it was made for; the first commit's
	// text-section formatter writing a value into the number-format engine's FormatResult; the colour
	// palette's custom colours and the ring buffer (CircularBuffer).
	public class WorkbookModelTests
	{
		[Fact]
		public void Bounds_cover_a_cell_only_on_their_own_sheet_of_the_book()
		{
			SheetContext3 book = new SheetContext3();
			book.AddSheet("Data");
			book.AddSheet("Summary");
			Worksheet2 data = book.FindSheet("DATA");

			LevelBounds bounds = new LevelBounds(data, 2, 1, 5, 3);

			Assert.True(bounds.Covers(book.GetSheet(0), 3, 5));
			Assert.False(bounds.Covers(book.GetSheet(1), 3, 5));
			Assert.False(bounds.Covers(data, 4, 5));
		}

		[Fact]
		public void Sheets_are_numbered_in_tab_order_and_found_by_name_regardless_of_case()
		{
			SheetContext3 book = new SheetContext3();
			Assert.Equal(0, book.AddSheet("Data"));
			Assert.Equal(1, book.AddSheet("Summary"));

			Assert.Equal(2, book.Count);
			Assert.Equal(1, book.FindSheet("summary").GetIndex());
			Assert.Same(book, book.GetSheet(1).GetWorkbook());
			Assert.Null(book.FindSheet("Chart1"));
		}

		// The first commit's text-section formatter (Formatter, a CharScanner) writing into a FormatResult.
		private static string FormatText(string format, TypeCode typeCode, object value)
		{
			Formatter section = new Formatter(new FormatContext(), format);
			return section.Format(new FormatContext2(), typeCode, value).GetText();
		}

		[Fact]
		public void A_text_section_writes_its_literals_around_the_text()
		{
			Assert.Equal("<abc>", FormatText("\"<\"@\">\"", TypeCode.String, "abc"));
			Assert.Equal("abc and abc", FormatText("@\" and \"@", TypeCode.String, "abc"));
		}

		[Fact]
		public void A_section_of_literals_alone_shows_them_for_a_number_with_its_sign()
		{
			Assert.Equal("N/A", FormatText("\"N/A\"", TypeCode.Double, 5.0));
			Assert.Equal("-N/A", FormatText("\"N/A\"", TypeCode.Double, -5.0));
		}

		[Fact]
		public void A_fill_or_skip_mark_is_kept_out_of_the_text()
		{
			Formatter section = new Formatter(new FormatContext(), "@*-\"|\"");
			Assert.Equal("ab|", section.Format(new FormatContext2(), TypeCode.String, "ab").GetText());
			Assert.Single(section.PartFlags);
		}

		// RecordParser.17's clip of an area against removed columns (a CellRange4 the shifters of that version
		// named CellRange, with their bound names nwh/ᜁ/ᜂ/ᜃ).
		[Fact]
		public void Removing_columns_keeps_the_part_of_an_area_left_of_them_and_drops_an_area_inside()
		{
			CellRange4 removed = new CellRange4(0, 5, 65535, 255);

			CellRange4 kept = RecordParser.ClipByColumn(removed, 0, 1, 2, 9, 9, out bool clipped, out bool covered);
			Assert.True(clipped);
			Assert.False(covered);
			Assert.Equal(new[] { 1, 9, 2, 4 }, new[] { kept.FirstRow, kept.LastRow, kept.FirstColumn, kept.LastColumn });

			RecordParser.ClipByColumn(removed, 0, 1, 6, 9, 8, out clipped, out covered);
			Assert.True(covered);
		}

		[Fact]
		public void A_numbered_colour_is_the_palette_entry_seven_past_its_number()
		{
			FormatSettings settings = new FormatSettings();
			FormatContext context = new FormatContext { Source = settings };
			char[] code = "Color10]".ToCharArray();

			Assert.Equal(code.Length, context.ParseColorSpec(code, 0, code.Length, null, false));
			Assert.Equal(0x008000, context.Highlight.ToArgb() & 0xFFFFFF);

			settings.workbook = new Part5::MellaRio.Core.Spreadsheet.XlsWorkbook(null, null, Part5::MellaRio.ExcelVersion.Version97to2003);
			settings.workbook.InnerPalette[17] = System.Drawing.Color.Orange;
			context.ParseColorSpec(code, 0, code.Length, null, false);
			Assert.Equal(System.Drawing.Color.Orange.ToArgb(), context.Highlight.ToArgb());
		}

		[Fact]
		public void An_unclosed_two_digit_colour_at_the_end_is_skipped()
		{
			FormatContext context = new FormatContext { Source = new FormatSettings() };
			char[] code = "Color10".ToCharArray();

			Assert.Equal(code.Length, context.ParseColorSpec(code, 0, code.Length, null, false));
			Assert.Equal(System.Drawing.Color.Empty, context.Highlight);
		}

		// The palette's custom colours (entries 8 to 63) follow a palette copied over it.
		[Fact]
		public void Custom_colours_read_after_a_palette_copy_are_the_copied_ones()
		{
			Part5::ColorPalette source = new Part5::ColorPalette();
			source.SetColor(System.Drawing.Color.Orange, 10);
			Part5::ColorPalette palette = new Part5::ColorPalette();
			palette.GetCustomColors();

			palette.CopyFrom(source);
			Assert.Equal(System.Drawing.Color.Orange.ToArgb(), palette.GetCustomColors()[2].ToArgb());
		}

		// A ring buffer of three: cleared it is empty, and dropping the oldest entry from the last slot
		// leaves the rest, the oldest now in slot 0.
		[Fact]
		public void A_ring_buffer_is_empty_when_cleared_and_keeps_its_entries_when_the_oldest_wraps_out()
		{
			Part5::CircularBuffer ring = new Part5::CircularBuffer(3);
			Assert.True(ring.IsEmpty);
			ring.Remove("x");

			foreach (string value in new[] { "a", "b", "c", "d", "e" })
			{
				ring.Append(value);
			}
			ring.OpenGap(0);
			Assert.False(ring.IsEmpty);
			Assert.Equal(2, ring.Count);
			Assert.Equal("d", ring.Front);
		}
	}
}

using Xunit;

namespace Enterprise.Tests.Part5
{
	// The workbook's inner book (SheetContext3, which the first commit also calls Workbook3) as the workbook
	// reader fills it: sheets added in tab order, found by name; and the first commit's LevelBounds, which
	// covers a cell only on the sheet (Worksheet4, a sheet of that book) it was made for.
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
	}
}

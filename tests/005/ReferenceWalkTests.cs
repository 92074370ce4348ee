extern alias Part5;
using System.Collections;
using Xunit;

namespace Enterprise.Tests.Part5
{
	// The token walks of the reference shifters and scanners (see README, 005): each one steps over a
	// formula's tokens by their sizes, so a token stepped over by a wrong size hides every reference
	// after it; and the area clipping the row and column removal rests on.
	public class ReferenceWalkTests
	{
		// A choose attribute token (0x19, option 4) with one choice: its count, then a jump table of
		// count + 1 two-byte offsets, 8 bytes in all. The first offset is the table's own size.
		private static readonly byte[] Choose = { 0x19, 0x04, 0x01, 0x00, 0x04, 0x00, 0x09, 0x00 };

		// A token stream with its 32-bit length first: the choose token, then the given token.
		private static byte[] AfterChoose(params byte[] token)
		{
			byte[] data = new byte[4 + Choose.Length + token.Length];
			int length = Choose.Length + token.Length;
			data[0] = (byte)length;
			Choose.CopyTo(data, 4);
			token.CopyTo(data, 4 + Choose.Length);
			return data;
		}

		// A name token (0x23) with its one-based name index.
		private static byte[] Name(int oneBasedIndex)
		{
			return new byte[] { 0x23, (byte)oneBasedIndex, 0, 0, 0 };
		}

		// A 0x18 token of subtype 0x1D with its 32-bit value.
		private static byte[] Value(int value)
		{
			return new byte[] { 0x18, 0x1D, (byte)value, 0, 0, 0 };
		}

		[Fact]
		public void A_name_after_a_choose_token_is_found_by_the_name_scanners()
		{
			Assert.True(Part5::BinaryDecoder.FindMatchingRecord(AfterChoose(Name(3)), -1, 0, 2));
			Assert.True(Part5::BinaryRecordParser.ContainsTargetIndex(AfterChoose(Name(3)), -1, 0, 2));
		}

		[Fact]
		public void A_value_after_a_choose_token_is_listed()
		{
			ArrayList values = Part5::BinaryRecordParser.ReadIntegerList(AfterChoose(Value(42)), -1, 0);
			Assert.Equal(new object[] { 42 }, values.ToArray());
		}

		[Fact]
		public void A_value_after_a_relative_reference_is_listed()
		{
			// A relative reference (0x2C): 32-bit row, 16-bit column; then the value token.
			byte[] data = { 13, 0, 0, 0, 0x2C, 3, 0, 0, 0, 0, 0, 0x18, 0x1D, 42, 0, 0, 0 };
			Assert.Equal(new object[] { 42 }, Part5::BinaryDecoder.ParseValueList(data, -1, 0).ToArray());
		}

		[Fact]
		public void Moving_rows_shifts_a_reference_after_a_choose_token()
		{
			// Token 1 (32-bit row, 16-bit column) moves down by the row offset.
			byte[] data = AfterChoose(1, 5, 0, 0, 0, 0, 0);
			Part5::BinaryDecoder.DecodeRecords(0, 2, 0, 0, 0, 0, data, -1, 0);
			Assert.Equal(AfterChoose(1, 7, 0, 0, 0, 0, 0), data);
			data = AfterChoose(1, 5, 0, 0, 0, 0, 0);
			Part5::BinaryRecordParser.PatchBranchOffsets(null, true, 0, 2, 0, 0, -1, 0, ref data);
			Assert.Equal(AfterChoose(1, 7, 0, 0, 0, 0, 0), data);
		}

		[Fact]
		public void Removing_columns_moves_a_reference_after_a_choose_token()
		{
			// Columns 3..5 removed in rows 0..10: a reference in column 8 moves to column 5.
			byte[] data = AfterChoose(36, 4, 0, 0, 0, 8, 0);
			Part5::BinaryRecordParser.RewriteNode(new Part5::CellRange4(0, 3, 10, 5), 3, null, true, data, -1, 0);
			Assert.Equal(AfterChoose(36, 4, 0, 0, 0, 5, 0), data);
		}

		[Fact]
		public void Removing_columns_moves_a_reference_after_a_memory_area_token()
		{
			// A 16-bit length, a memory area token (0x26: 4 unused bytes, a 16-bit length of 0),
			// then a reference (36) in row 4, column 8; columns 3..5 removed in rows 0..10.
			byte[] data = { 12, 0, 0x26, 0, 0, 0, 0, 0, 0, 36, 4, 0, 8, 0 };
			Part5::RecordParser.RewriteRecords(new Part5::CellRange4(0, 3, 10, 5), 3, null, true, data, -1, 0);
			Assert.Equal(5, data[12]);
		}

		[Fact]
		public void A_removed_block_inside_a_ranges_columns_leaves_the_range_whole()
		{
			// Rows 5..8, columns 0..10; the block covers every row but only columns 3..6.
			Part5::CellRange4 block = new Part5::CellRange4(0, 3, 20, 6);
			bool changed;
			bool removed;
			Part5::BinaryDecoder.ClipRange(block, 4, 5, 0, 8, 10, out changed, out removed);
			Assert.False(changed);
			Assert.False(removed);
			Part5::BinaryRecordParser.ClipRectangle(block, 4, 5, 0, 8, 10, out changed, out removed);
			Assert.False(changed);
			Assert.False(removed);
		}

		[Fact]
		public void A_removed_3d_area_on_the_edited_sheet_becomes_the_3d_area_error_token()
		{
			Part5::SheetContext3 book = new Part5::SheetContext3();
			int editedSheet = book.tcx().FindOrAddEntry(0, 2, 2);
			Part5::SheetModel sheet = new Part5::SheetModel { workbook = book, sheetIndex = 2 };
			Part5::Bounds2 rows = new Part5::Bounds2();
			rows.adff = 2;
			rows.adfg = 5;
			rows.adfh = 0;
			rows.adfi = 255;
			// A 16-bit length, then a 3D area (0x3B): reference index, rows 3..4, columns 1..2.
			byte[] data = { 11, 0, 0x3B, (byte)editedSheet, 0, 3, 0, 4, 0, 1, 0, 2, 0 };
			Part5::BinaryRecordScanner.RelocateBlock(rows, 4, sheet, true, data, -1, 0);
			Assert.Equal(0x3D, data[2]);
		}

		[Fact]
		public void Inserting_columns_holds_a_shifted_reference_at_the_last_column()
		{
			Part5::Bounds2 inserted = new Part5::Bounds2();
			inserted.adff = 0;
			inserted.adfg = 10;
			inserted.adfh = 3;
			// A 16-bit length, then a reference (36): 16-bit row 4, column 250, column flags.
			byte[] data = { 5, 0, 36, 4, 0, 250, 0 };
			Part5::BinaryRecordScanner.RewriteRecords(inserted, 10, null, true, data, -1, 0, 0, 0, 0, 0);
			Assert.Equal(255, data[5]);
		}

		[Fact]
		public void A_value_after_a_choose_token_is_collected()
		{
			// Choose with 2 cases: header, then 3 two-byte offsets (the first is the table size), then a
			// 6-byte token 24 with sub-type 29 carrying the 32-bit value 42.
			byte[] data = { 0x19, 0x04, 2, 0, 6, 0, 8, 0, 10, 0, 0x18, 0x1D, 42, 0, 0, 0 };
			ArrayList values = Part5::BinaryRecordScanner.CollectValues(data, 0, data.Length);
			Assert.Equal(new ArrayList { 42 }, values);
		}

		// Choose with 2 cases (header, then 3 two-byte offsets, the first being the table size), then a
		// cell reference token 36: row, column, and the column's flag byte (0x80: row relative).
		private static byte[] ChooseThenReference(ushort row, byte column)
		{
			return new byte[] { 0x19, 0x04, 2, 0, 6, 0, 8, 0, 10, 0, 36, (byte)row, (byte)(row >> 8), column, 0x80 };
		}

		[Fact]
		public void A_reference_after_a_choose_token_is_shifted_when_rows_move()
		{
			byte[] data = ChooseThenReference(5, 1);
			Part5::BinaryRecordScanner.PatchCode(null, true, 0, 2, 0, 0, 0, data.Length, ref data);
			Assert.Equal(ChooseThenReference(7, 1), data);
		}

		[Fact]
		public void A_reference_after_a_choose_token_is_moved_with_its_block()
		{
			// The block of rows 2..5, columns 0..3 is moved to start at row 10, column 0.
			Part5::Bounds2 block = new Part5::Bounds2();
			block.adff = 2;
			block.adfg = 5;
			block.adfh = 0;
			block.adfi = 3;
			byte[] data = ChooseThenReference(4, 1);
			Part5::BinaryRecordScanner.RelocateStream(block, 10, 0, null, true, data, 0, data.Length);
			Assert.Equal(ChooseThenReference(12, 1), data);
		}
	}
}

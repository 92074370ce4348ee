extern alias Part5;
using Xunit;

namespace Enterprise.Tests.Part5
{
	// The formula-token reference rules that moving rows rests on (see README, 005): the first commit's
	// RecordPatcher scan over a token stream, its shift of a sheet-qualified reference through the workbook's
	// external-sheet table, and ValueCodec's shared-formula row resolution; and the PNG
	// chunk reader that takes embedded data out of a picture; a record read and written back through the
	// record layer, and the record collection's equality rule; an autofilter record's packed flags; the ROMAN
	// function's numerals; a correlation's error value; the column shifters of other versions (through a Worksheet2
	// sheet, and over a Bounds2 area); ISODD/ISEVEN's reading of a number written as text.
	public class FormulaModelTests
	{
		// A length-prefixed token stream (16-bit count, then the tokens) holding one relative
		// reference token (0x2C: row, then column with its row-relative bit 0x80 in the high byte).
		private static byte[] Stream(byte token, ushort row, byte columnFlags)
		{
			return new byte[] { 5, 0, token, (byte)row, (byte)(row >> 8), 1, columnFlags };
		}

		private static CellRange4 Rows(int first, int last)
		{
			return new CellRange4 { FirstRow = first, LastRow = last, FirstColumn = 0, LastColumn = 255 };
		}

		[Fact]
		public void A_relative_reference_moved_into_the_range_is_found()
		{
			Assert.True(RecordPatcher.CheckRecordBounds(Stream(0x2C, 3, 0x80), -1, -1, 2, 0, Rows(4, 6)));
			Assert.False(RecordPatcher.CheckRecordBounds(Stream(0x2C, 3, 0x80), -1, -1, 5, 0, Rows(4, 6)));
		}

		[Fact]
		public void A_reference_whose_row_is_not_relative_is_not_tested()
		{
			Assert.False(RecordPatcher.CheckRecordBounds(Stream(0x2C, 5, 0x00), -1, -1, 0, 0, Rows(4, 6)));
		}

		[Fact]
		public void An_unknown_token_ends_the_scan_without_a_match()
		{
			Assert.False(RecordPatcher.CheckRecordBounds(Stream(0xFF, 3, 0x80), -1, -1, 2, 0, Rows(4, 6)));
		}

		// A token stream with its 32-bit length first, holding one cell reference token (36: a 32-bit row, then
		// the column, whose high byte carries the relative-row bit 0x80 and the relative-column bit 0x40).
		private static byte[] CellReference(int row, byte column, byte flags)
		{
			return new byte[] { 7, 0, 0, 0, 36, (byte)row, 0, 0, 0, column, flags };
		}

		[Fact]
		public void Moving_rows_shifts_the_relative_parts_of_a_reference_and_one_moved_above_the_sheet_becomes_an_error()
		{
			byte[] data = CellReference(3, 2, 0xC0);
			RecordPatcher.WalkRecords(0, 2, 0, 0, 1, 0, data, -1, 0);
			Assert.Equal(CellReference(5, 3, 0xC0), data);
			data = CellReference(3, 2, 0x00);
			RecordPatcher.WalkRecords(0, 2, 0, 0, 1, 0, data, -1, 0);
			Assert.Equal(CellReference(3, 2, 0x00), data);
			data = CellReference(3, 2, 0x80);
			RecordPatcher.WalkRecords(0, -5, 0, 0, 0, 0, data, -1, 0);
			Assert.Equal(42, data[4]);
		}

		// A length-prefixed stream of one sheet-qualified reference token (0x3A: external-sheet reference
		// index, row, column, column flags).
		private static byte[] SheetReference(ushort referenceIndex, ushort row)
		{
			return new byte[] { 7, 0, 0x3A, (byte)referenceIndex, (byte)(referenceIndex >> 8), (byte)row, (byte)(row >> 8), 1, 0 };
		}

		[Fact]
		public void Removing_rows_shifts_a_reference_to_the_edited_sheet_through_the_external_sheet_table_and_keeps_one_to_another_sheet()
		{
			SheetContext3 book = new SheetContext3();
			int otherSheet = book.tcx().FindOrAddEntry(0, 0, 0);
			int editedSheet = book.tcx().FindOrAddEntry(0, 2, 2);
			WorkbookContext sheet = new WorkbookContext { workbook = book, sheetIndex = 2 };
			byte[] data = SheetReference((ushort)editedSheet, 10);
			RecordPatcher.RewriteRecord(new CellRange4(2, 0, 3, 255), 2, sheet, false, data, -1, 0);
			Assert.Equal(SheetReference((ushort)editedSheet, 8), data);
			data = SheetReference((ushort)otherSheet, 10);
			RecordPatcher.RewriteRecord(new CellRange4(2, 0, 3, 255), 2, sheet, false, data, -1, 0);
			Assert.Equal(SheetReference((ushort)otherSheet, 10), data);
		}

		[Fact]
		public void Removing_rows_that_cover_an_area_already_in_error_form_keeps_its_code()
		{
			// 0x2B: an area error token (rows 2..3, columns 1..1) wholly inside the removed rows.
			byte[] data = { 9, 0, 0x2B, 2, 0, 3, 0, 1, 0, 1, 0 };
			RecordPatcher.RewriteRecord(new CellRange4(2, 0, 3, 255), 2, null, true, data, -1, 0);
			Assert.Equal(0x2B, data[2]);
		}

		[Fact]
		public void Inserting_columns_caps_a_shifted_cell_reference_at_the_last_column()
		{
			byte[] data = { 5, 0, 36, 4, 0, 250, 0 };
			RecordPatcher.DecodeRecords(new CellRange4(0, 0, 10, 255), 10, null, true, data, -1, 0, 0, 0, 0, 0);
			Assert.Equal(255, data[5]);
		}

		// The same token in the layout of the column shifters of another version: reference index, a 16-bit
		// column, an 8-bit row, a spare byte.
		private static byte[] SheetReferenceByColumn(ushort referenceIndex, ushort column, byte row)
		{
			return new byte[] { 7, 0, 0x3A, (byte)referenceIndex, (byte)(referenceIndex >> 8), (byte)column, (byte)(column >> 8), row, 0 };
		}

		[Fact]
		public void Removing_columns_moves_or_voids_a_reference_to_the_edited_sheet_and_keeps_one_to_another_sheet()
		{
			SheetContext3 book = new SheetContext3();
			int otherSheet = book.tcx().FindOrAddEntry(0, 0, 0);
			int editedSheet = book.tcx().FindOrAddEntry(0, 2, 2);
			Worksheet2 sheet = new Worksheet2 { workbook = book, sheetIndex = 2 };
			MellaRio.Core.Spreadsheet.Collections.CellBounds removed = new MellaRio.Core.Spreadsheet.Collections.CellBounds { Left = 3, Right = 4, Top = 0, Bottom = 255 };
			byte[] data = SheetReferenceByColumn((ushort)editedSheet, 10, 5);
			InstructionPatcher.PatchRecords2(removed, 2, sheet, false, data, -1, 0);
			Assert.Equal(SheetReferenceByColumn((ushort)editedSheet, 8, 5), data);
			data = SheetReferenceByColumn((ushort)editedSheet, 3, 5);
			InstructionPatcher.PatchRecords2(removed, 2, sheet, false, data, -1, 0);
			Assert.Equal(0x3C, data[2]);
			data = SheetReferenceByColumn((ushort)otherSheet, 10, 5);
			InstructionPatcher.PatchRecords2(removed, 2, sheet, false, data, -1, 0);
			Assert.Equal(SheetReferenceByColumn((ushort)otherSheet, 10, 5), data);
		}

		[Fact]
		public void Removing_columns_voids_an_area_inside_them_once_and_keeps_an_area_error_token_valid()
		{
			MellaRio.Core.Spreadsheet.Collections.CellBounds removed = new MellaRio.Core.Spreadsheet.Collections.CellBounds { Left = 3, Right = 4, Top = 0, Bottom = 255 };
			// A 16-bit length, then an area (0x25) as these shifters read it: 16-bit columns 3 and 4,
			// 8-bit rows 5 and 6, each with a spare byte.
			byte[] data = { 9, 0, 0x25, 3, 0, 4, 0, 5, 0, 6, 0 };
			InstructionPatcher.PatchRecords2(removed, 2, null, true, data, -1, 0);
			Assert.Equal(0x2B, data[2]);
			InstructionPatcher.PatchRecords2(removed, 2, null, true, data, -1, 0);
			Assert.Equal(0x2B, data[2]);
		}

		[Fact]
		public void Removing_columns_keeps_an_area_that_is_already_an_error_token()
		{
			// Columns 0..2 removed in rows 0..10; a 16-bit length, then an area error token (43) whose
			// unused bytes read as row 0, column 0: it stays 43 rather than becoming the undefined 49.
			MellaRio.Core.Spreadsheet.Collections.CellBounds removed = new MellaRio.Core.Spreadsheet.Collections.CellBounds { Left = 0, Right = 10, Top = 0, Bottom = 2 };
			byte[] data = { 9, 0, 43, 0, 0, 0, 0, 0, 0, 0, 0 };
			InstructionPatcher.PatchRecords(removed, 3, null, true, data, -1, 0);
			Assert.Equal(43, data[2]);
		}

		[Fact]
		public void Inserting_columns_moves_a_reference_in_the_inserted_rows_and_keeps_its_flags_and_one_outside_them()
		{
			// Columns inserted at column 3 for rows 2..5, as the row/column shifters read a Bounds2
			// (first row, last row, first column).
			Part5::Bounds2 inserted = new Part5::Bounds2();
			inserted.adff = 2;
			inserted.adfg = 5;
			inserted.adfh = 3;
			byte[] data = CellReference(4, 6, 0xC0);
			RecordScanner.ParseRecords(inserted, 2, null, true, data, -1, 0, 0, 0, 0, 0);
			Assert.Equal(CellReference(4, 8, 0xC0), data);
			data = CellReference(9, 6, 0xC0);
			RecordScanner.ParseRecords(inserted, 2, null, true, data, -1, 0, 0, 0, 0, 0);
			Assert.Equal(CellReference(9, 6, 0xC0), data);
		}

		[Fact]
		public void Isodd_reads_a_number_written_as_text_and_other_text_is_the_value_error()
		{
			Assert.Equal(true, InfoFunctions.IsOdd("3", false));
			Assert.Equal(true, InfoFunctions.IsEven("$4", false));
			Assert.Equal(true, InfoFunctions.IsEven("250%", false));
			Assert.Equal(ErrorValue.Value, InfoFunctions.IsEven("three", false));
			Assert.Equal(true, InfoFunctions.IsEven(null, false));
		}

		[Fact]
		public void A_formula_string_constant_is_read_past_other_tokens_in_one_byte_or_utf16_characters()
		{
			// A number token (0x1E, 2 bytes), then a string token (0x17: length, flag, characters).
			Assert.Equal("ab", RecordPatcher.ReadStringAt(new byte[] { 8, 0, 0x1E, 5, 0, 0x17, 2, 0, (byte)'a', (byte)'b' }, -1));
			Assert.Equal("\u03A9b", RecordPatcher.ReadStringAt(new byte[] { 7, 0, 0x17, 2, 1, 0xA9, 0x03, (byte)'b', 0 }, -1));
		}

		[Fact]
		public void A_shared_row_past_the_last_sheet_row_wraps_and_an_absolute_row_stays()
		{
			byte[] data = System.BitConverter.GetBytes(1048570);
			Assert.Equal(4, ValueCodec.ResolveSharedRow(data, 0, 10, 0x80));
			Assert.Equal(1048570, ValueCodec.ResolveSharedRow(data, 0, 10, 0x00));
		}
			[Fact]
		public void The_data_of_an_msOG_chunk_is_read_out_of_a_png_stream_past_other_chunks()
		{
			// PNG signature; a 2-byte chunk of another type (skipped whole, with its CRC); an msOG chunk
			// of 14 bytes whose first 11 are its header, the rest the data; its CRC.
			byte[] png = {
				137, 80, 78, 71, 13, 10, 26, 10,
				0, 0, 0, 2, (byte)'a', (byte)'b', (byte)'c', (byte)'d', 9, 9, 0, 0, 0, 0,
				0, 0, 0, 14, (byte)'m', (byte)'s', (byte)'O', (byte)'G', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 2, 3, 0, 0, 0, 0 };
			BufferedStreamLoader loader = new BufferedStreamLoader();
			loader.Parse(new System.IO.MemoryStream(png));
			Assert.Equal(new byte[] { 1, 2, 3 }, loader.GetBuffer());
		}

		// A DEFCOLWIDTH record (0x55): its 16-bit column width after the number and the length.
		private static DefaultColWidthRecord ReadColumnWidth(byte width)
		{
			int size;
			return new DefaultColWidthRecord(new System.IO.MemoryStream(new byte[] { 0x55, 0, 2, 0, width, 0 }), out size);
		}

		[Fact]
		public void A_default_column_width_record_is_read_and_written_back()
		{
			DefaultColWidthRecord record = ReadColumnWidth(10);
			Assert.Equal(10, record.ColumnWidth);
			record.ColumnWidth = 12;
			System.IO.MemoryStream written = new System.IO.MemoryStream();
			Assert.Equal(6, record.FillStream(new System.IO.BinaryWriter(written), new MellaRio.Core.Parser.Biff_Records.DataProvider(), null, 0));
			Assert.Equal(new byte[] { 0x55, 0, 2, 0, 12, 0 }, written.ToArray());
		}

		[Fact]
		public void A_record_collection_adds_a_record_only_when_no_equal_one_stands_in_it()
		{
			BiffRecordCollection records = new BiffRecordCollection();
			records.AddIfAbsent(ReadColumnWidth(10));
			records.AddIfAbsent(ReadColumnWidth(10));
			records.AddIfAbsent(ReadColumnWidth(11));
			Assert.Equal(2, records.Count);
			Assert.Equal(11, ((DefaultColWidthRecord)records.GetRecord(1)).ColumnWidth);
		}

		[Fact]
		public void An_autofilter_record_keeps_its_display_index_above_its_flag_bits_when_written_back()
		{
			// AUTOFILTER (0x9E): column, flags (bit 3 and, from bit 7 on, the display index 1), two empty conditions.
			byte[] bytes = new byte[28];
			bytes[0] = 0x9E; bytes[2] = 24; bytes[4] = 2; bytes[6] = 0x88;
			int size;
			AutoFilterRecord record = new AutoFilterRecord(new System.IO.MemoryStream(bytes), out size);
			Assert.Equal(1, record.GetDisplayIndex());
			Assert.True(record.GetIsPercentEnabled());
			record.SetIsPercentEnabled(false);
			record.SetDisplayIndex(3);
			Assert.Throws<System.ArgumentOutOfRangeException>(() => record.SetDisplayIndex(501));
			System.IO.MemoryStream written = new System.IO.MemoryStream();
			record.FillStream(new System.IO.BinaryWriter(written), new MellaRio.Core.Parser.Biff_Records.DataProvider(), null, 0);
			byte[] result = written.ToArray();
			Assert.Equal(28, result.Length);
			Assert.Equal(0x0180, result[6] | result[7] << 8);
		}

		[Fact]
		public void A_roman_numeral_is_built_from_the_subtractive_pairs_and_zero_gives_an_empty_text()
		{
			Assert.Equal("MCMXCIV", ArithmeticFunctions.ToRoman(1994, 0));
			Assert.Equal("", ArithmeticFunctions.ToRoman(0, 0));
		}

		[Fact]
		public void A_correlation_with_a_constant_series_is_the_division_by_zero_error()
		{
			System.Collections.ArrayList x = new System.Collections.ArrayList { 1d, 2d, 3d };
			Assert.Equal(ErrorValue.Div0, MatrixMath.ComputePearsonCorrelation(x, new System.Collections.ArrayList { 5d, 5d, 5d }));
			Assert.Equal(1d, (double)MatrixMath.ComputePearsonCorrelation(x, new System.Collections.ArrayList { 2d, 4d, 6d }), 12);
		}

		[Fact]
		public void A_fit_beside_a_constant_column_reports_and_a_fit_through_the_origin_counts_n_minus_k_degrees_of_freedom()
		{
			double[][] withConstant = { new[] { 1d, 5d }, new[] { 2d, 5d }, new[] { 3d, 5d }, new[] { 4d, 5d } };
			object[][] report = MatrixMath.ComputeClusterReport(new[] { 3d, 5d, 8d, 9d }, withConstant);
			Assert.Equal(2.1d, (double)report[0][1], 12);
			double[][] single = { new[] { 1d }, new[] { 2d }, new[] { 3d } };
			object[][] origin = MatrixMath.ComputeLinearFitReport(new[] { 1d, 2d, 4d }, single);
			Assert.Equal(2d, (double)origin[3][1]);
		}

		[Fact]
		public void A_fit_on_two_equal_known_x_columns_reports_its_coefficients_with_and_without_an_intercept()
		{
			double[][] twin = { new[] { 1d, 1d }, new[] { 2d, 2d }, new[] { 3d, 3d }, new[] { 4d, 4d } };
			object[][] report = StatisticsHelpers.FitPrincipalComponents(new[] { 3d, 5d, 7d, 9d }, twin);
			Assert.Equal(2d, (double)report[0][1], 12);
			Assert.Equal(1d, (double)report[0][2], 12);
			object[][] origin = StatisticsHelpers.ComputeScoreMatrix(new[] { 2d, 4d, 6d, 8d }, twin);
			Assert.Equal(2d, (double)origin[0][1], 12);
		}

		// The first commit's text-to-tree formula parser (FormulaParser2.Parse) over the parse-tree node
		// FormulaNode: operands, operators and function calls are read into one level's NodeList, then built
		// into a tree by operator priority.
		private static FormulaNode Parse(string formula)
		{
			return new FormulaParser2(new SheetContext3()).Parse(formula, 0);
		}

		private static FormulaNode Child(FormulaNode node, int index)
		{
			return (FormulaNode)node.GetArguments()[index];
		}

		[Fact]
		public void A_function_call_times_a_number_parses_into_a_tree()
		{
			FormulaNode root = Parse("SUM(A1,B2)*2");
			Assert.Equal(Part5::NodeKind.Operator, root.rax());
			Assert.Equal(new byte[] { 0x05 }, root.rav());
			FormulaNode sum = Child(root, 0);
			Assert.Equal(Part5::NodeKind.Function, sum.rax());
			Assert.Equal("SUM", sum.rau());
			Assert.Equal(2, sum.rat().Count);
			Assert.Equal("A1", Child(sum, 0).rau());
			Assert.Equal("B2", Child(sum, 1).rau());
			Assert.Equal("2", Child(root, 1).rau());
		}

		[Fact]
		public void Operators_bind_by_priority_and_from_the_left()
		{
			FormulaNode sum = Parse("1+2*3");
			Assert.Equal("1", Child(sum, 0).rau());
			Assert.Equal(new byte[] { 0x05 }, Child(sum, 1).rav());

			FormulaNode difference = Parse("1-2-3");
			Assert.Equal("3", Child(difference, 1).rau());
			FormulaNode left = Child(difference, 0);
			Assert.Equal(Part5::NodeKind.Operator, left.rax());
			Assert.Equal("1", Child(left, 0).rau());
			Assert.Equal("2", Child(left, 1).rau());
		}

		[Fact]
		public void An_array_constant_holds_its_rows_of_cells()
		{
			FormulaNode array = Parse("{1,2;3,4}");
			Assert.Equal(Part5::NodeKind.Array, array.rax());
			FormulaNode[][] rows = (FormulaNode[][])array.rat()[0];
			Assert.Equal(2, rows.Length);
			Assert.Equal("4", rows[1][1].rau());
			Assert.Same(array, rows[1][1].ras());
		}

		[Fact]
		public void A_misspelt_error_literal_is_refused()
		{
			Assert.Throws<RecordException>(() => Parse("1+#DIV/1!"));
		}

		// A range with no sheet part stands on the formula's own sheet: it equals the same cells named with
		// the sheet's external-sheet entry (own book, one-sheet span), not with another sheet or a span.
		[Fact]
		public void A_range_without_a_sheet_equals_the_same_cells_on_the_formula_sheet_only()
		{
			EvalContext context = new EvalContext(new SheetContext3(), 2, 0, 0);
			DocumentRange plain = new DocumentRange(null, 1, 1, 4, 3);
			Assert.True(plain.EqualsWithComparer(new DocumentRange(new CellAddress(0, 2, 2), 1, 1, 4, 3), context));
			Assert.False(plain.EqualsWithComparer(new DocumentRange(new CellAddress(0, 1, 1), 1, 1, 4, 3), context));
			Assert.False(plain.EqualsWithComparer(new DocumentRange(new CellAddress(0, 2, 3), 1, 1, 4, 3), context));
			Assert.False(plain.EqualsWithComparer(new DocumentRange(new CellAddress(0, 2, 2), 1, 1, 4, 4), context));
			Assert.False(plain.Equals(new DocumentRange(new CellAddress(0, 2, 2), 1, 1, 4, 3)));
		}

		// Solving ln x = 1 from 10: the first Newton step lands on a negative x, where the function is NaN.
		private class LogSolver : NewtonRaphsonSolver
		{
			public override double Evaluate(double x) { return System.Math.Log(x) - 1; }

			public override double Derivative(double x) { return 1 / x; }
		}

		[Fact]
		public void A_newton_step_that_turns_nan_is_not_reported_as_converged()
		{
			int status;
			double root = new LogSolver().Solve(10, 1E-05, 60, out status);
			Assert.True(double.IsNaN(root));
			Assert.NotEqual(0, status);
		}
	}
}

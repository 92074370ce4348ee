/*
 * Renders record data into sheet output through a shared int array: values[1] carries a pass code,
 * values[2] a 1-based row number and values[3] bit flags. Each flag set on a record triggers one
 * writer call with its own code, and values[1] goes back to 0 afterwards. BuildCellTable writes
 * one bordered cell per tertiary record, and BuildColumnIndex sizes the same index table without
 * writing anything. CollectSharedFormulas gathers keys per column from several record sources and
 * keeps only the rows in the block's row list that match none of them.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer {
	/// <summary>
	/// A record that reports RecordFlags2.None makes no calls, and values[1] is left untouched.
	/// Otherwise WriteColumnSegments runs once for each set flag, and values[1] names the flag for
	/// that call.
	/// </summary>
	private void WriteRecordFlags(int[] values, int index, CellList cells, Record2 record) {
		if (record.qdf(RecordFlags2.None)) {
			return;
		}
		// asin or record.qed() gives a single pass with code 1 and skips the per-flag codes
		// entirely.
		if (asin || record.qed()) {
			values[1] = 1;
			WriteColumnSegments(values, index);
		} else {
			// Codes do not follow bit order: Bit1→2, Bit7→3, Bit2→4 … Bit6→8, then Bit8→9 through
			// Bit11→12. A record with Bit1 and Bit2 set makes two calls, with codes 2 and then 4.
			if (record.qdf(RecordFlags2.Bit1)) {
				values[1] = 2;
				WriteColumnSegments(values, index);
			}
			if (record.qdf(RecordFlags2.Bit7)) {
				values[1] = 3;
				WriteColumnSegments(values, index);
			}
			if (record.qdf(RecordFlags2.Bit2)) {
				values[1] = 4;
				WriteColumnSegments(values, index);
			}
			if (record.qdf(RecordFlags2.Bit3)) {
				values[1] = 5;
				WriteColumnSegments(values, index);
			}
			if (record.qdf(RecordFlags2.Bit4)) {
				values[1] = 6;
				WriteColumnSegments(values, index);
			}
			if (record.qdf(RecordFlags2.Bit5)) {
				values[1] = 7;
				WriteColumnSegments(values, index);
			}
			if (record.qdf(RecordFlags2.Bit6)) {
				values[1] = 8;
				WriteColumnSegments(values, index);
			}
			if (record.qdf(RecordFlags2.Bit8)) {
				values[1] = 9;
				WriteColumnSegments(values, index);
			}
			if (record.qdf(RecordFlags2.Bit9)) {
				values[1] = 10;
				WriteColumnSegments(values, index);
			}
			if (record.qdf(RecordFlags2.Bit10)) {
				values[1] = 11;
				WriteColumnSegments(values, index);
			}
			if (record.qdf(RecordFlags2.Bit11)) {
				values[1] = 12;
				WriteColumnSegments(values, index);
			}
		}
		// Resets the pass code so later writers reading values[1] do not see a leftover flag code.
		values[1] = 0;
	}
	/// <summary>
	/// Same flag-to-code scheme as WriteRecordFlags, but outside the asil/asim window it goes to
	/// AddIndexRowWithItems instead of WriteColumnSegments.
	/// </summary>
	private void WriteRowHeader(int[] values, int index, CellList cells, Record2 record, ArrayList items) {
		// For example, index 4 is written as row 5.
		values[2] = index + 1;
		// Bit 512 is set only while this header is being written.
		values[3] |= 512;
		if (cells.apmg() == asil && index < asim) {
			WriteRecordFlags(values, index, cells, record);
		} else if (!record.qdf(RecordFlags2.None)) {
			if (asin || record.qed()) {
				values[1] = 1;
				AddIndexRowWithItems(values, items);
			} else {
				if (record.qdf(RecordFlags2.Bit1)) {
					values[1] = 2;
					AddIndexRowWithItems(values, items);
				}
				if (record.qdf(RecordFlags2.Bit7)) {
					values[1] = 3;
					AddIndexRowWithItems(values, items);
				}
				if (record.qdf(RecordFlags2.Bit2)) {
					values[1] = 4;
					AddIndexRowWithItems(values, items);
				}
				if (record.qdf(RecordFlags2.Bit3)) {
					values[1] = 5;
					AddIndexRowWithItems(values, items);
				}
				if (record.qdf(RecordFlags2.Bit4)) {
					values[1] = 6;
					AddIndexRowWithItems(values, items);
				}
				if (record.qdf(RecordFlags2.Bit5)) {
					values[1] = 7;
					AddIndexRowWithItems(values, items);
				}
				if (record.qdf(RecordFlags2.Bit6)) {
					values[1] = 8;
					AddIndexRowWithItems(values, items);
				}
				if (record.qdf(RecordFlags2.Bit8)) {
					values[1] = 9;
					AddIndexRowWithItems(values, items);
				}
				if (record.qdf(RecordFlags2.Bit9)) {
					values[1] = 10;
					AddIndexRowWithItems(values, items);
				}
				if (record.qdf(RecordFlags2.Bit10)) {
					values[1] = 11;
					AddIndexRowWithItems(values, items);
				}
				if (record.qdf(RecordFlags2.Bit11)) {
					values[1] = 12;
					AddIndexRowWithItems(values, items);
				}
			}
		}
		// The 0xFDFF mask clears bit 512 and, because the constant is 16 bits wide, also zeroes
		// any bit above bit 15 of values[3].
		values[3] &= 0xFDFF;
		values[1] = 0;
	}
	private int[][] BuildCellTable() {
		int top = asie.Top;
		CellWriter writer = asie.Host.tab.lgb();
		Cell cell = null;
		CellRange range = null;
		// The records fill the rows just before asie.Left. For example, Left 10 with 3 records
		// uses rows 7, 8 and 9.
		int startRow = asie.Left - asie.Tertiary().apmf();
		int count = 0;
		int firstStyle = -1;
		int secondStyle = -1;
		object value = null;
		for (int n = 0; n < asie.Tertiary().apmf(); n++) {
			Record2 record = asie.Tertiary().apmg(n);
			cell = writer.afoy(startRow + n, top, false);
			cell.tpy(record.qea());
			// The border style is built once, on the first record. Each time the range is applied,
			// cell.trh() is read back as a style index that is reused for every later cell.
			if (firstStyle == -1) {
				range = cell.tqf();
				range.anwa(true);
				range.anwf().aaee(AttributeIndex.Left).azrx(RangeProperty.Thin);
				range.anwf().aaee(AttributeIndex.Top).azrx(RangeProperty.Thin);
				range.anwf().aaee(AttributeIndex.Right).azrx(RangeProperty.Thin);
				range.anwf().aaee(AttributeIndex.Bottom).azrx(RangeProperty.Thin);
				cell.tpx(range);
				secondStyle = cell.trh();
				range.anwa(true);
				cell.tpx(range);
				firstStyle = cell.trh();
			}
			cell.tpx(firstStyle);
			// This cell sits at startRow in every iteration, so each record overwrites the same
			// cell in column top + 1.
			cell = writer.afoy(startRow, top + 1, false);
			cell.tpx(secondStyle);
			// The bound is inclusive of qcg(). Only records that pass this check are counted
			// toward the index table.
			if (record.qfb() >= 0 && record.qfb() <= record.qdd().qcg()) {
				value = record.qdd().qcf((int)record.qfb()).nww();
				// A null entry value falls back to the text from RecordTableEnumerator.b.
				if (value == null) {
					value = RecordTableEnumerator.b("", 10);
				}
				cell.tqf(value);
				count++;
			} else {
				cell.tpy(RecordTableEnumerator.b("", 10));
			}
		}
		// When no record had an index in range, the result is null rather than an empty table.
		if (count != 0) {
			return BuildIndexTable(count);
		}
		return null;
	}
	/// <summary>
	/// Applies the same range test as BuildCellTable, so both return a table of the same size. This
	/// one writes no cells.
	/// </summary>
	private int[][] BuildColumnIndex() {
		int count = 0;
		for (int i = 0; i < asie.Tertiary().apmf(); i++) {
			Record2 record = asie.Tertiary().apmg(i);
			if (record.qfb() >= 0 && record.qfb() <= record.qdd().qcg()) {
				count++;
			}
		}
		if (count != 0) {
			return BuildIndexTable(count);
		}
		return null;
	}
	/// <summary>
	/// The border edge comes from style.azry(). Horizontal and any unlisted value leave the range
	/// without an edge call.
	/// </summary>
	private void WriteCellValue(CellRange range, StyleSheet style, int color) {
		range.anwj(true);
		style.azru.gyc(ColorType.Rgb, color);
		AttributeIndex index = style.azry();
		switch (index) {
		case AttributeIndex.Left:
			range.anvx(BorderEdge.Left);
			break;
		case AttributeIndex.Right:
			range.anvx(BorderEdge.Right);
			break;
		case AttributeIndex.Horizontal:
			break;
		case AttributeIndex.Top:
			range.anvx(BorderEdge.Top);
			break;
		case AttributeIndex.Bottom:
			range.anvx(BorderEdge.Bottom);
			break;
		}
	}
	internal void CollectSharedFormulas() {
		asik = asie.Block.alal.qfk;
		PendingRecords = new ArrayList();
		ArrayList rows = asie.Block.alal.qfj;
		int tableCount = 0;
		// One table per entry of asik, indexed by record.qcr.qdk(). A table is created only when
		// its column first gets a key, and tableCount counts the tables created.
		Hashtable[] tables = new Hashtable[asik.Length];
		for (int i = 0; i < asie.Secondary().apmf(); i++) {
			Record2 record = asie.Secondary().apmg(i);
			if (record.qdt()) {
				continue;
			}
			for (int j = 0; j < record.qdd().qcg(); j++) {
				CellEntry2 entry = record.qdd().qcf(j);
				if (!entry.nwn()) {
					continue;
				}
				Hashtable table = tables[record.qcr.qdk()];
				if (table == null) {
					table = new Hashtable();
					tables[record.qcr.qdk()] = table;
					tableCount++;
				}
				// Hashtable.Add throws if the same key arrives twice for one column, including
				// across the secondary, primary, tertiary and note passes.
				table.Add(entry.nwo(), true);
			}
		}
		for (int i = 0; i < asie.Primary().apmf(); i++) {
			Record2 record = asie.Primary().apmg(i);
			if (record.qdt()) {
				continue;
			}
			for (int j = 0; j < record.qdd().qcg(); j++) {
				CellEntry2 entry = record.qdd().qcf(j);
				if (!entry.nwn()) {
					continue;
				}
				Hashtable table = tables[record.qcr.qdk()];
				if (table == null) {
					table = new Hashtable();
					tables[record.qcr.qdk()] = table;
					tableCount++;
				}
				table.Add(entry.nwo(), true);
			}
		}
		// Unlike the secondary and primary passes, tertiary records are not skipped when qdt() is
		// true.
		for (int i = 0; i < asie.Tertiary().apmf(); i++) {
			Record2 record = asie.Tertiary().apmg(i);
			for (int j = 0; j < record.qdd().qcg(); j++) {
				CellEntry2 entry = record.qdd().qcf(j);
				if (!entry.nwn()) {
					continue;
				}
				Hashtable table = tables[record.qcr.qdk()];
				if (table == null) {
					table = new Hashtable();
					tables[record.qcr.qdk()] = table;
					tableCount++;
				}
				table.Add(entry.nwo(), true);
			}
		}
		// Shared formulas add keys only for entries whose value lies inside the formula's address
		// range. Formulas that FormulaHelper.fxg accepts are skipped.
		if (asie.Notes() != null && asie.Notes().Count > 0) {
			for (int i = 0; i < asie.Notes().Count; i++) {
				SharedFormula formula = asie.Notes().acky(i);
				if (FormulaHelper.fxg(formula.avqt)) {
					continue;
				}
				int recordIndex = formula.avqs;
				RangeAddress address = formula.avrc();
				Record2 record = asie.Records().apmg(recordIndex);
				if (record.qdt()) {
					continue;
				}
				for (int j = 0; j < record.qdd().qcg(); j++) {
					CellEntry2 entry = record.qdd().qcf(j);
					if (!address.afrl(entry.nww())) {
						continue;
					}
					Hashtable table = tables[record.qcr.qdk()];
					if (table == null) {
						table = new Hashtable();
						tables[record.qcr.qdk()] = table;
						tableCount++;
					}
					table.Add(entry.nwo(), true);
				}
			}
		}
		for (int i = 0; i < rows.Count; i++) {
			object[] row = (object[])rows[i];
			bool include = true;
			// Each cellMap pair is {column, expected}. A null cell passes. With {2, 5}, a row
			// whose element 2 is 5 or null stays, and a row whose element 2 is 7 is dropped.
			if (cellMap != null) {
				for (int j = 0; j < cellMap.Length; j++) {
					int column = cellMap[j][0];
					int expected = cellMap[j][1];
					if (row[column] != null && (int)row[column] != expected) {
						include = false;
						break;
					}
				}
				if (!include) {
					continue;
				}
			}
			if (tableCount != 0) {
				for (int j = 0; j < tables.Length; j++) {
					Hashtable table = tables[j];
					// A row is dropped when any int it holds is a key in that column's table. For
					// example, if tables[1] holds 42, a row whose element 1 is 42 is excluded.
					if (table == null || row[j] == null || !(row[j] is int)) {
						continue;
					}
					if (table[(int)row[j]] != null) {
						include = false;
						break;
					}
				}
				if (!include) {
					continue;
				}
			}
			PendingRecords.Add(new ChildEntry(row));
		}
	}
	internal ArrayList CollectSharedRecords(ArrayList items, CellRecord2 record, bool flag, CellList cells) {
		return null;
	}
}

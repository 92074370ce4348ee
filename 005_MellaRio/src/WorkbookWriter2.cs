/*
 * Serializes a workbook's worksheets into a tagged binary stream held in class61_0. WriteSheets
 * loops over the sheets, and WriteSheet emits each sheet's parts in a fixed tag order, handing
 * rows, cells, formulas, views, page setup, comments, formats, bands, header/footer text and
 * breaks to the private writers below. Almost every value is written either through a tagged
 * helper on class61_0 or inside a WriterScope opened with a tag number, so the nesting of using
 * blocks follows the nesting of the output. Style lookups go through the session's WorkbookContext
 * hashtable, fetched from ServiceRegistry for class1580_0. The sharedFormulaCells list lives as
 * long as the writer, so shared formula indexes written for later cells depend on earlier cells
 * having been written first.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class WorkbookWriter2 : BinaryWriterBase
{
	/// <summary>
	/// Holds the cells that open a shared formula group, in the order they are written. A cell's
	/// position in this list is the shared index emitted under tag 10, and dependent cells find
	/// their master here with IndexOf. Nothing in this class removes entries, so indexes keep
	/// growing across every sheet written by one instance.
	/// </summary>
	private ArrayList sharedFormulaCells;

	/// <summary>
	/// The optional level, 4 unless given, is passed to the base writer together with the context
	/// and the workbook reference.
	/// </summary>
	internal WorkbookWriter2(ExportContext context, ref Workbook2 workbook, byte level = 4)
		: base(ref context, ref workbook, level)
	{
		// Starts empty, so the first shared formula master registered gets index 0.
		sharedFormulaCells = new ArrayList();
	}

	/// <summary>
	/// Writes every sheet in collection order, each inside its own tag 0 scope, between the
	/// BeginLengthPrefix and EndLengthPrefix calls. An empty collection still produces the
	/// begin/end pair with nothing between them.
	/// </summary>
	internal void WriteSheets(Workbook3 sheets)
	{
		class61_0.BeginLengthPrefix();
		for (int i = 0; i < sheets.Count; i++)
		{
			using (new WriterScope(ref class61_0, 0, 0))
			{
				WriteSheet(sheets.method_35(i));
			}
		}
		class61_0.EndLengthPrefix();
	}

	/// <summary>
	/// Emits one sheet's records in a fixed sequence: info (1), columns (2), views (22), properties
	/// (24), format properties (11), margins, setup and print options (14 to 16), rows (9), names
	/// (5), merged ranges (7), custom XML (12), comments (19), group (17), elements (18), cell
	/// formats (25), bands (21), header/footer (27), the two break lists (30, 31), the tag 29
	/// string and font options (32). A block whose source collection is empty or whose object is
	/// null is skipped, so its tag is absent.
	/// </summary>
	private void WriteSheet(Worksheet4 worksheet)
	{
		// Fetched once and passed to WriteColumns and WriteNames so both read the same session
		// data; it is also used for the tag 29 lookup at the end.
		WorkbookContext context = ServiceRegistry.GetSessionHandle(class1580_0);
		using (new WriterScope(ref class61_0, 1, 0))
		{
			WriteSheetInfo(worksheet);
		}
		// When the sheet has no column entries, the columns block is left out entirely rather than
		// written empty.
		if (worksheet.method_10().method_156().Count > 0)
		{
			using (new WriterScope(ref class61_0, 2, 0))
			{
				WriteColumns(worksheet, context);
			}
		}
		using (new WriterScope(ref class61_0, 22, 0))
		{
			WriteSheetViews(worksheet);
		}
		if (worksheet != null)
		{
			using (new WriterScope(ref class61_0, 24, 0))
			{
				WriteSheetProperties(worksheet);
			}
		}
		using (new WriterScope(ref class61_0, 11, 0))
		{
			WriteFormatProperties(worksheet);
		}
		// Margins, setup and print options all read the same page setup object, so these three
		// blocks appear together or not at all.
		if (worksheet.method_92() != null)
		{
			using (new WriterScope(ref class61_0, 14, 0))
			{
				WritePageMargins(worksheet.method_92());
			}
			using (new WriterScope(ref class61_0, 15, 0))
			{
				WritePageSetup(worksheet.method_92());
			}
			using (new WriterScope(ref class61_0, 16, 0))
			{
				WritePrintOptions(worksheet.method_92());
			}
		}
		// The rows scope is opened even for a sheet with no rows; each row is wrapped in its own
		// tag 10 block.
		using (new WriterScope(ref class61_0, 9, 0))
		{
			for (int i = 0; i < worksheet.method_10().method_7().Count; i++)
			{
				class61_0.BeginTaggedBlock(10);
				WriteRow(worksheet.method_10().method_7().method_2(i));
				class61_0.EndTaggedBlock();
			}
		}
		using (new WriterScope(ref class61_0, 5, 0))
		{
			WriteNames(worksheet, context);
		}
		using (new WriterScope(ref class61_0, 7, 0))
		{
			WriteMergedRanges(worksheet);
		}
		using (new WriterScope(ref class61_0, 12, 0))
		{
			WriteCustomXml(worksheet);
		}
		if (worksheet.method_9().Count > 0)
		{
			using (new WriterScope(ref class61_0, 19, 0))
			{
				WriteComments(worksheet);
			}
		}
		// A fresh SaveWriter is built here for the group and another below for the elements; each
		// shares class74_0 and the workbook reference with this writer.
		if (worksheet.method_93() != null && worksheet.method_93().method_34() > 0)
		{
			SaveWriter groupWriter = new SaveWriter(class74_0, ref class1580_0, 1);
			using (new WriterScope(ref class61_0, 17, 0))
			{
				groupWriter.WriteGroup(worksheet.method_93());
			}
		}
		if (worksheet.method_50().Count > 0)
		{
			SaveWriter elementWriter = new SaveWriter(class74_0, ref class1580_0, 1);
			using (new WriterScope(ref class61_0, 18, 0))
			{
				elementWriter.WriteElements(worksheet.method_50(), worksheet);
			}
		}
		if (worksheet.method_172().Count > 0)
		{
			using (new WriterScope(ref class61_0, 25, 0))
			{
				WriteCellFormats(worksheet.method_172());
			}
		}
		// Each band gets its own tag 21 scope, so a sheet with three bands writes tag 21 three
		// times.
		for (int i = 0; i < worksheet.method_165().Count; i++)
		{
			using (new WriterScope(ref class61_0, 21, 0))
			{
				WriteBand(worksheet.method_165().method_4(i));
			}
		}
		if (worksheet.method_92() != null)
		{
			using (new WriterScope(ref class61_0, 27, 0))
			{
				WriteHeaderFooter(worksheet.method_92());
			}
		}
		// Both break lists go through one method: isHLink true selects the method_60 list under
		// tag 30, and false selects the method_62 list under tag 31.
		if (worksheet.method_60() != null && worksheet.method_60().Count > 0)
		{
			using (new WriterScope(ref class61_0, 30, 0))
			{
				WriteBreaks(worksheet, isHLink: true);
			}
		}
		if (worksheet.method_62() != null && worksheet.method_62().Count > 0)
		{
			using (new WriterScope(ref class61_0, 31, 0))
			{
				WriteBreaks(worksheet, isHLink: false);
			}
		}
		// The sheet's method_127 value indexes the context list, and the entry is cast to
		// NameLink, so the list must hold a NameLink at that index or the index or the cast
		// throws. The tag 29 string is written only when string_2 is set, but its content comes
		// from string_3.
		NameLink nameLink = (NameLink)context.arrayList_0[worksheet.method_127()];
		if (nameLink.string_2 != null)
		{
			class61_0.WriteOptionalTaggedString(29, nameLink.string_3);
		}
		if (worksheet.method_129().Count > 0)
		{
			using (new WriterScope(ref class61_0, 32, 0))
			{
				WriteFontOptions(worksheet.method_129());
			}
		}
	}

	/// <summary>
	/// Writes one row's attributes as tagged fields, then its cells inside a tag 4 scope opened
	/// with 2 as its last argument, where most scopes use 0.
	/// </summary>
	private void WriteRow(Row2 row)
	{
		int styleKey = row.method_25();
		object value = null;
		WorkbookContext context = ServiceRegistry.GetSessionHandle(class1580_0);
		// A row whose style key has no entry in the context hashtable skips tag 1 altogether;
		// Contains is checked first so that value stays null for such rows.
		if (context.class2766_0.hashtable_0.Contains(styleKey))
		{
			value = context.class2766_0.hashtable_0[styleKey];
		}
		// The row value is stored plus one, so a row whose method_44 returns 0 is written as 1.
		class61_0.WriteTaggedIntWithSize(0, row.method_44() + 1);
		if (value != null)
		{
			int styleIndex = TextUtil.smethod_93((string)value);
			class61_0.WriteTaggedIntWithSize(1, styleIndex);
		}
		class61_0.WriteTaggedDoubleRaw(2, row.method_34());
		class61_0.WriteTaggedBoolWithSize(3, row.method_36());
		// Tag 6 holds the negation of method_49, so true on the row becomes false in the stream.
		class61_0.WriteTaggedBoolWithSize(6, !row.method_49());
		class61_0.WriteTaggedIntWithSize(7, row.method_46());
		class61_0.WriteTaggedBoolWithSize(8, row.method_30());
		using (new WriterScope(ref class61_0, 4, 2))
		{
			WriteRowCells(row);
		}
	}

	/// <summary>
	/// Each entry of the row's cell list is cast with as and passed to WriteCell inside its own tag
	/// 5 block.
	/// </summary>
	private void WriteRowCells(Row2 row)
	{
		for (int i = 0; i < row.method_1().Count; i++)
		{
			class61_0.BeginTaggedBlock(5);
			WriteCell(row.method_1()[i] as Cell);
			class61_0.EndTaggedBlock();
		}
	}

	/// <summary>
	/// Writes a cell as a position block (tag 5 holding row then column as raw Int32 values), an
	/// optional style index (tag 1), the value type code (tag 2), the formula block (tag 4, opened
	/// even when WriteFormula writes nothing into it) and, for some cells, the value (tag 3).
	/// </summary>
	private void WriteCell(Cell cell)
	{
		class61_0.BeginTaggedBlock(5);
		class61_0.WriteInt32(cell.GetRow());
		class61_0.WriteInt32(cell.GetColumn());
		class61_0.EndTaggedBlock();
		int styleKey = cell.GetCalcIndexRaw();
		// Hashtable returns null for a missing key, so a cell whose calc index has no mapping
		// simply gets no tag 1.
		string text = (string)ServiceRegistry.GetSessionHandle(class1580_0).class2766_0.hashtable_0[styleKey];
		if (text != null)
		{
			int styleIndex = TextUtil.smethod_93(text);
			class61_0.BeginTaggedBlock(1);
			class61_0.WriteInt32(styleIndex);
			class61_0.EndTaggedBlock();
		}
		class61_0.BeginTaggedBlock(2);
		class61_0.WriteByte(OfficeValueConverters.ToFillStyleCode(cell.GetValueType()));
		class61_0.EndTaggedBlock();
		class61_0.BeginTaggedBlock(4);
		WriteFormula(cell);
		class61_0.EndTaggedBlock();
		// The value is left out for cells of type const_3 and for any cell with a formula, so
		// formula cells carry only their formula fields here.
		if (cell.GetValueType() != CellValueType.const_3 && !cell.HasFormula())
		{
			class61_0.BeginTaggedBlock(3);
			WriteCellValue(cell);
			class61_0.EndTaggedBlock();
		}
	}

	/// <summary>
	/// Picks a text form of the cell's value according to its kind; the parse after the switch
	/// decides which number is finally written.
	/// </summary>
	private void WriteCellValue(Cell cell)
	{
		string text = null;
		switch (cell.GetValueKind())
		{
		case CellValueType.const_0:
			// Booleans become "1" or "0", which parse to 1.0 and 0.0.
			text = (cell.GetBoolValue() ? "1" : "0");
			break;
		case CellValueType.const_2:
			// A null evaluated value or the recursive-reference marker is replaced by "#VALUE!",
			// and because that text is not numeric such a cell ends up written as 0.0. An
			// evaluated value of 3.5 gives "3.5" and is written as 3.5.
			if (cell.GetEvaluatedValue() != null && "#Recursive Reference!" != cell.GetEvaluatedValue().ToString())
			{
				text = cell.GetEvaluatedValue().ToString();
			}
			else
			{
				text = "#VALUE!";
			}
			break;
		case CellValueType.const_1:
		case CellValueType.const_4:
		{
			double value2 = cell.GetDoubleValue();
			// Invariant culture is used here and in the parse below, so the round trip keeps the
			// decimal point: 1234.5 becomes "1234.5" and parses back to 1234.5 whatever the
			// machine's locale.
			text = value2.ToString(CultureInfo.InvariantCulture);
			break;
		}
		case CellValueType.const_5:
		{
			// A shared string value supplies its text from its int_1 field, while a plain string
			// goes through TextUtil.smethod_4.
			object obj = cell.GetRawOrValue();
			if (obj is SharedStringValue)
			{
				text = TextUtil.smethod_87(((SharedStringValue)obj).int_1);
			}
			else if (obj is string)
			{
				text = TextUtil.smethod_4((string)obj);
			}
			break;
		}
		}
		// Every branch ends up as a double. Null text (for example const_5 with neither a SharedStringValue
		// nor a string) and text that won't parse both fall back to 0.0 instead of failing the
		// save.
		try
		{
			double value = Convert.ToDouble(text, CultureInfo.InvariantCulture);
			class61_0.WriteDouble(value);
		}
		catch (Exception)
		{
			class61_0.WriteDouble(0.0);
		}
	}

	/// <summary>
	/// Writes the formula fields for one cell in one of four cases: a shared-formula master
	/// (written as an array formula when it has a shared formula), a cell with shared references
	/// (registered as a new shared group or pointed at an existing one), a cell with a data table,
	/// or an ordinary formula taken from its source text. A cell that matches none of these writes
	/// nothing.
	/// </summary>
	private void WriteFormula(Cell cell)
	{
		// A master without a shared formula writes nothing and returns, so it never reaches the
		// plain source-text path.
		if (cell.IsSharedFormulaMaster())
		{
			if (cell.HasSharedFormula())
			{
				WriteArrayOrSharedFormula(cell, isShared: false, -1);
			}
			return;
		}
		if (cell.HasSharedReferences())
		{
			// An array-flagged cell opens a new shared group. ArrayList.Add returns the new item's
			// position, so the first such cell gets 0 and the next gets 1, and that number is
			// written as its shared index.
			if (cell.IsArrayFormula())
			{
				int num = sharedFormulaCells.Add(cell);
				WriteArrayOrSharedFormula(cell, isShared: true, num);
				return;
			}
			// Other cells reuse the index of the cell they reference. If that cell was not
			// registered earlier, IndexOf gives -1 and no formula fields are written, because the
			// source-text path sits in the else branch. Registration therefore depends on write
			// order, rows first and then cells within each row.
			Cell referencedCell = cell.GetReferencedCell();
			int num2 = sharedFormulaCells.IndexOf(referencedCell);
			if (num2 != -1)
			{
				// Tag 2 is written only when cell.IsReferencedBy(referencedCell) is true; tags 11
				// and 10 follow in every case where the referenced cell is found.
				if (cell.IsReferencedBy(referencedCell))
				{
					class61_0.WriteTaggedBoolWithSize(2, true);
				}
				class61_0.WriteTaggedByteWithSize(11, OfficeValueConverters.ParseFormulaType("shared"));
				class61_0.WriteTaggedIntWithSize(10, num2);
				return;
			}
		}
		else
		{
			if (cell.IsSharedFormulaMember())
			{
				// A data table formula writes its range text (tag 9), two flags (tags 5 and 6) and
				// one or two input strings under tags 7 and 8. A member with no data table writes
				// nothing and still returns.
				DataTableFormula dataTable = cell.GetFormulaTable();
				if (dataTable != null)
				{
					string value = TextUtil.smethod_18(dataTable.struct80_0);
					class61_0.WriteTaggedByteWithSize(11, OfficeValueConverters.ParseFormulaType("dataTable"));
					class61_0.WriteTaggedStringSized(9, value);
					class61_0.WriteTaggedBoolWithSize(5, dataTable.method_8());
					class61_0.WriteTaggedBoolWithSize(6, dataTable.method_10());
					// When method_8 is true, both inputs are written: method_13 under 7 and
					// method_15 under 8. Otherwise only one is written under tag 7, method_13 if
					// method_10 is true and method_15 if not.
					if (dataTable.method_8())
					{
						class61_0.WriteTaggedStringSized(7, dataTable.method_13());
						class61_0.WriteTaggedStringSized(8, dataTable.method_15());
					}
					else if (dataTable.method_10())
					{
						class61_0.WriteTaggedStringSized(7, dataTable.method_13());
					}
					else
					{
						class61_0.WriteTaggedStringSized(7, dataTable.method_15());
					}
					// Tags 3 and 4 appear only when their flags are true; a false flag leaves the
					// tag out.
					if (dataTable.method_4())
					{
						class61_0.WriteTaggedBoolWithSize(3, true);
					}
					if (dataTable.method_6())
					{
						class61_0.WriteTaggedBoolWithSize(4, true);
					}
				}
				return;
			}
			// A plain formula is written only when the source text is non-empty; null or "" leaves
			// the formula block empty.
			string text = cell.GetSourceText();
			if (text != null && text.Length > 0)
			{
				if (cell.IsReferencedBy(null) || cell.GetFormulaData().string_0 != null)
				{
					class61_0.WriteTaggedBoolWithSize(2, true);
				}
				string value2 = TextUtil.smethod_102(text);
				// Counts non-overlapping "''" pairs by repeatedly cutting the string after each
				// match. With an even count every pair collapses to a single quote: "a''b''c" has
				// two pairs and becomes "a'b'c", while "x''y" has one and is left as it is. "''''"
				// counts as two pairs and becomes "''".
				if (value2.Contains("''"))
				{
					string text2 = value2;
					int num3 = 0;
					while (text2.IndexOf("''") != -1)
					{
						text2 = text2.Substring(text2.IndexOf("''") + 2, text2.Length - text2.IndexOf("''") - 2);
						num3++;
					}
					if (num3 % 2 == 0)
					{
						value2 = value2.Replace("''", "'");
					}
				}
				class61_0.WriteTaggedStringSized(12, value2);
			}
		}
	}

	/// <summary>
	/// When isShared is true, the formula type "shared" and its index are written; otherwise the
	/// type is "array". Both paths set tag 0 to true and write the range text from the formula
	/// object under tag 9, and tag 12 carries the converted source text only when the cell has one.
	/// </summary>
	private void WriteArrayOrSharedFormula(Cell cell, bool isShared, int sharedIndex)
	{
		string value = cell.GetSourceText();
		class61_0.WriteTaggedBoolWithSize(0, true);
		if (cell.IsReferencedBy(null))
		{
			class61_0.WriteTaggedBoolWithSize(2, true);
		}
		if (isShared)
		{
			class61_0.WriteTaggedByteWithSize(11, OfficeValueConverters.ParseFormulaType("shared"));
			class61_0.WriteTaggedIntWithSize(10, sharedIndex);
		}
		else
		{
			class61_0.WriteTaggedByteWithSize(11, OfficeValueConverters.ParseFormulaType("array"));
		}
		string value2 = TextUtil.smethod_18(cell.GetFormulaObject().method_1());
		class61_0.WriteTaggedStringSized(9, value2);
		if (value != null)
		{
			string value3 = TextUtil.smethod_102(value);
			class61_0.WriteTaggedStringSized(12, value3);
		}
	}

	/// <summary>
	/// Writes the name (tag 0) and the method_56 value (tag 1), then a tag 2 byte that is 2 when
	/// method_109 is true and 0 otherwise, so tag 2 is present in both cases.
	/// </summary>
	private void WriteSheetInfo(Worksheet4 worksheet)
	{
		class61_0.WriteTaggedStringSized(0, worksheet.method_19());
		class61_0.WriteTaggedIntWithSize(1, worksheet.method_56());
		if (worksheet.method_109())
		{
			class61_0.WriteTaggedByteWithSize(2, 2);
		}
		else
		{
			class61_0.WriteTaggedByteWithSize(2, 0);
		}
	}

	/// <summary>
	/// Groups consecutive column entries into runs. The inner loop advances i while the next
	/// entry's method_0 continues the sequence and method_17 accepts it, and it steps back one on
	/// the first mismatch so the outer i++ lands on that entry. For example, entries at 3, 4 and 5
	/// that all match produce one tag 3 block with spanCount 2, and a following entry at 7 starts a
	/// new run.
	/// </summary>
	private void WriteColumns(Worksheet4 worksheet, WorkbookContext context)
	{
		ColumnCollection columns = worksheet.method_10().method_156();
		for (int i = 0; i < columns.Count; i++)
		{
			ColumnInfo column = columns.method_8(i);
			int spanCount = 0;
			for (i++; i < columns.Count; i++)
			{
				ColumnInfo nextColumn = columns.method_8(i);
				// The expected position is the run start plus spanCount plus one, so a gap in
				// method_0 ends the run even when method_17 would accept the entry.
				if (nextColumn.method_0() != column.method_0() + spanCount + 1 || !column.method_17(nextColumn))
				{
					i--;
					break;
				}
				spanCount++;
			}
			using (new WriterScope(ref class61_0, 3, 0))
			{
				WriteColumn(column, spanCount, context);
			}
		}
	}

	private void WriteColumn(ColumnInfo column, int spanCount, WorkbookContext context)
	{
		class61_0.WriteTaggedBoolWithSize(0, column.method_31());
		class61_0.WriteTaggedBoolWithSize(1, column.method_11());
		// Positions are written plus one: for a run starting at 3 with spanCount 2, tag 3 gets 4
		// and tag 2 gets 6.
		int lastColumn = column.method_0() + 1 + spanCount;
		class61_0.WriteTaggedIntWithSize(2, lastColumn);
		class61_0.WriteTaggedIntWithSize(3, column.method_0() + 1);
		string value = null;
		// The style string comes from the context hashtable keyed by method_9, and tag 4 is
		// written only when a string is found.
		switch (column.method_9())
		{
		default:
			if (column.method_9() != 0 && context.class2766_0.hashtable_0.ContainsKey(column.method_9()))
			{
				value = (string)context.class2766_0.hashtable_0[column.method_9()];
			}
			break;
		case 15:
		case 4095:
			break;
		}
		if (context.class2766_0.hashtable_0.ContainsKey(column.method_9()))
		{
			value = (string)context.class2766_0.hashtable_0[column.method_9()];
		}
		if (value != null)
		{
			// The mapped value must be text that Convert.ToInt32 accepts, or this call throws.
			class61_0.WriteTaggedIntWithSize(4, Convert.ToInt32(value));
		}
		// The width comes from method_22 applied to method_2; tag 6 is always written as true.
		double value2 = column.method_22(column.method_2());
		class61_0.WriteTaggedDoubleRaw(5, value2);
		class61_0.WriteTaggedBoolWithSize(6, true);
		// Tag 7 is left out when method_6 is 0 or negative.
		if (column.method_6() > 0)
		{
			class61_0.WriteTaggedIntWithSize(7, column.method_6());
		}
		class61_0.WriteTaggedBoolWithSize(8, column.method_29());
	}

	/// <summary>
	/// The views block holds a single view, written inside one tag 23 scope.
	/// </summary>
	private void WriteSheetViews(Worksheet4 worksheet)
	{
		using (new WriterScope(ref class61_0, 23, 0))
		{
			WriteSheetView(worksheet);
		}
	}

	/// <summary>
	/// Writes view settings mostly as optional fields. A boolean flag appears only when it differs
	/// from the value the code compares it with (written true when set, false when cleared), and
	/// the zoom-like numbers appear only when they differ from 100, 60 and 100.
	/// </summary>
	private void WriteSheetView(Worksheet4 worksheet)
	{
		// The pane and selection data come from a ParseContext built for this sheet by
		// ParseContext.smethod_2.
		ParseContext viewContext = ParseContext.smethod_2(worksheet);
		int num = worksheet.method_156();
		// Tag 0 (the value itself) and tag 1 (false) are written only when method_156 is below 64;
		// at 64 or more both are skipped.
		if (num < 64)
		{
			using (new WriterScope(ref class61_0, 0, 0))
			{
				class61_0.WriteInt32(num);
			}
		}
		if (num < 64)
		{
			using (new WriterScope(ref class61_0, 1, 0))
			{
				class61_0.WriteBool(false);
			}
		}
		if (worksheet.method_37())
		{
			using (new WriterScope(ref class61_0, 2, 0))
			{
				class61_0.WriteBool(true);
			}
		}
		if (worksheet.method_25())
		{
			using (new WriterScope(ref class61_0, 3, 0))
			{
				class61_0.WriteBool(true);
			}
		}
		if (!worksheet.method_27())
		{
			using (new WriterScope(ref class61_0, 4, 0))
			{
				class61_0.WriteBool(false);
			}
		}
		if (!worksheet.method_39())
		{
			using (new WriterScope(ref class61_0, 5, 0))
			{
				class61_0.WriteBool(false);
			}
		}
		if (!worksheet.method_29())
		{
			using (new WriterScope(ref class61_0, 6, 0))
			{
				class61_0.WriteBool(false);
			}
		}
		// Tag 7 is written as false only when the view mode is const_2 and method_146 is false.
		if (worksheet.method_142() == SheetViewMode.const_2 && !worksheet.method_146())
		{
			using (new WriterScope(ref class61_0, 7, 0))
			{
				class61_0.WriteBool(false);
			}
		}
		if (worksheet.method_41())
		{
			using (new WriterScope(ref class61_0, 10, 0))
			{
				class61_0.WriteBool(true);
			}
		}
		// Tag 11 is one string joined from two converted values; the second uses method_134 plus
		// one, so 0 goes in as 1.
		string value = DateConverter.smethod_7(worksheet.method_136()) + TextUtil.smethod_87(worksheet.method_134() + 1);
		using (new WriterScope(ref class61_0, 11, 0))
		{
			class61_0.WriteUnicodeBytes(value);
		}
		using (new WriterScope(ref class61_0, 12, 0))
		{
			class61_0.WriteByte((byte)worksheet.method_142());
		}
		// This flag is read from the workbook-level sheets object rather than the worksheet, so it
		// is the same for every sheet.
		if (class1580_0.Sheets().method_148())
		{
			using (new WriterScope(ref class61_0, 13, 0))
			{
				class61_0.WriteBool(true);
			}
		}
		// Tag 14 is always the constant 0.
		using (new WriterScope(ref class61_0, 14, 0))
		{
			class61_0.WriteInt32(0);
		}
		if (worksheet.method_140() != 100)
		{
			using (new WriterScope(ref class61_0, 15, 0))
			{
				class61_0.WriteInt32(worksheet.method_140());
			}
		}
		// Each of the three entries of method_138 is compared with its own default: 100 for entry
		// 0, 60 for entry 1 and 100 for entry 2.
		if (worksheet.method_138()[0] != 100)
		{
			using (new WriterScope(ref class61_0, 16, 0))
			{
				class61_0.WriteInt32(worksheet.method_138()[0]);
			}
		}
		if (worksheet.method_138()[1] != 60)
		{
			using (new WriterScope(ref class61_0, 17, 0))
			{
				class61_0.WriteInt32(worksheet.method_138()[1]);
			}
		}
		if (worksheet.method_138()[2] != 100)
		{
			using (new WriterScope(ref class61_0, 18, 0))
			{
				class61_0.WriteInt32(worksheet.method_138()[2]);
			}
		}
		// The pane is written only when the parse context has one; each selection then gets its
		// own tag 20 scope, in list order.
		if (viewContext.class2810_0 != null)
		{
			using (new WriterScope(ref class61_0, 19, 0))
			{
				WritePane(viewContext.class2810_0);
			}
		}
		ArrayList selections = viewContext.arrayList_0;
		for (int i = 0; i < selections.Count; i++)
		{
			using (new WriterScope(ref class61_0, 20, 0))
			{
				WriteSelection((SelectionInfo)selections[i]);
			}
		}
	}

	/// <summary>
	/// Tag 0 holds the corner code parsed from string_2. Both strings are always written, and each
	/// of the two doubles only when it is non-zero.
	/// </summary>
	private void WritePane(PaneInfo pane)
	{
		using (new WriterScope(ref class61_0, 0, 0))
		{
			class61_0.WriteByte(OfficeValueConverters.ParseCorner(pane.string_2));
		}
		using (new WriterScope(ref class61_0, 1, 0))
		{
			class61_0.WriteUnicodeBytes(pane.string_0);
		}
		using (new WriterScope(ref class61_0, 2, 0))
		{
			class61_0.WriteUnicodeBytes(pane.string_1);
		}
		if (pane.double_0 != 0.0)
		{
			using (new WriterScope(ref class61_0, 3, 0))
			{
				class61_0.WriteDouble(pane.double_0);
			}
		}
		if (pane.double_1 != 0.0)
		{
			using (new WriterScope(ref class61_0, 4, 0))
			{
				class61_0.WriteDouble(pane.double_1);
			}
		}
	}

	/// <summary>
	/// Optional fields are skipped when null or zero. Tag 3, holding the corner code, is always
	/// present and is written before tag 2.
	/// </summary>
	private void WriteSelection(SelectionInfo selection)
	{
		if (selection.string_1 != null)
		{
			using (new WriterScope(ref class61_0, 0, 0))
			{
				class61_0.WriteUnicodeBytes(selection.string_1);
			}
		}
		if (selection.int_0 != 0)
		{
			using (new WriterScope(ref class61_0, 1, 0))
			{
				class61_0.WriteInt32(selection.int_0);
			}
		}
		using (new WriterScope(ref class61_0, 3, 0))
		{
			class61_0.WriteByte(OfficeValueConverters.ParseCorner(selection.string_0));
		}
		if (selection.string_2 != null)
		{
			using (new WriterScope(ref class61_0, 2, 0))
			{
				class61_0.WriteUnicodeBytes(selection.string_2);
			}
		}
	}

	/// <summary>
	/// Writes sheet-level properties: fields backed by objects only when those objects exist, and
	/// tags 7 and 8 always.
	/// </summary>
	private void WriteSheetProperties(Worksheet4 worksheet)
	{
		if (worksheet.method_158() != null)
		{
			using (new WriterScope(ref class61_0, 0, 0))
			{
				class61_0.WriteUnicodeBytes(worksheet.method_158());
			}
		}
		// The string_3 text is turned into a bool with StringUtils.ParseBoolean before it is
		// written.
		if (worksheet.class2800_0 != null && worksheet.class2800_0.string_3 != null)
		{
			using (new WriterScope(ref class61_0, 3, 0))
			{
				class61_0.WriteBool(StringUtils.ParseBoolean(worksheet.class2800_0.string_3));
			}
		}
		using (new WriterScope(ref class61_0, 7, 0))
		{
			class61_0.WriteBool(worksheet.method_100());
		}
		using (new WriterScope(ref class61_0, 8, 0))
		{
			class61_0.WriteBool(worksheet.method_98());
		}
		if (worksheet.class2360_0 != null)
		{
			using (new WriterScope(ref class61_0, 9, 0))
			{
				// This object is written through class74_0.method_3 while the tag 9 scope on
				// class61_0 is open.
				class74_0.method_3(worksheet.class2360_0);
			}
		}
		if (worksheet.method_92() != null)
		{
			using (new WriterScope(ref class61_0, 10, 0))
			{
				WritePageSetupProperties(worksheet.method_92());
			}
		}
		if (worksheet.method_133() != null)
		{
			using (new WriterScope(ref class61_0, 13, 0))
			{
				WriteOutlineProperties(worksheet);
			}
		}
	}

	private void WritePageSetupProperties(PageSetup2 pageSetup)
	{
		using (new WriterScope(ref class61_0, 12, 0))
		{
			class61_0.WriteBool(pageSetup.GetPrintAllPages());
		}
	}

	/// <summary>
	/// Throws ArgumentNullException for a null sheet; otherwise it writes the two flags of
	/// method_133 as tags 16 and 17, so method_133 must not return null.
	/// </summary>
	private void WriteOutlineProperties(Worksheet4 worksheet)
	{
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		using (new WriterScope(ref class61_0, 16, 0))
		{
			class61_0.WriteBool(worksheet.method_133().bool_0);
		}
		using (new WriterScope(ref class61_0, 17, 0))
		{
			class61_0.WriteBool(worksheet.method_133().bool_1);
		}
	}

	/// <summary>
	/// Zero or non-positive values are treated as unset and left out, except tags 3 and 4, which
	/// are always written.
	/// </summary>
	private void WriteFormatProperties(Worksheet4 worksheet)
	{
		if (worksheet.method_10().method_156().method_1() != 0.0)
		{
			// The stored width is converted with ColumnInfo.smethod_5, using two workbook-level
			// values, before it is written.
			double value = ColumnInfo.smethod_5(worksheet.method_10().method_156().method_1(), class1580_0.Sheets().method_138(), class1580_0.Sheets().method_140());
			class61_0.WriteTaggedDoubleRaw(0, value);
		}
		if (worksheet.method_10().method_157() > 0)
		{
			class61_0.WriteTaggedIntWithSize(5, worksheet.method_10().method_157());
		}
		if (worksheet.method_10().method_43() != 0.0)
		{
			class61_0.WriteTaggedDoubleRaw(1, worksheet.method_10().method_43());
		}
		// Tag 3 is the negation of method_148.
		class61_0.WriteTaggedBoolWithSize(3, !worksheet.method_10().method_148());
		class61_0.WriteTaggedBoolWithSize(4, worksheet.method_10().method_154());
		if (worksheet.method_10().method_159() > 0)
		{
			class61_0.WriteTaggedIntWithSize(6, worksheet.method_10().method_159());
		}
	}

	/// <summary>
	/// Margins are written in tag order 0 to 5 as top, header, bottom, footer, right and left,
	/// using the inch getters.
	/// </summary>
	private void WritePageMargins(PageSetup2 pageSetup)
	{
		class61_0.WriteTaggedDoubleRaw(0, pageSetup.GetTopMarginInches());
		class61_0.WriteTaggedDoubleRaw(1, pageSetup.GetHeaderMarginInches());
		class61_0.WriteTaggedDoubleRaw(2, pageSetup.GetBottomMarginInches());
		class61_0.WriteTaggedDoubleRaw(3, pageSetup.GetFooterMarginInches());
		class61_0.WriteTaggedDoubleRaw(4, pageSetup.GetRightMarginInches());
		class61_0.WriteTaggedDoubleRaw(5, pageSetup.GetLeftMarginInches());
	}

	/// <summary>
	/// Most fields are optional and skipped when they equal the value the code compares against:
	/// paper kind const_0, print mode const_1, error mode const_2, first and last page 1, zero DPI
	/// and orientation 0.
	/// </summary>
	private void WritePageSetup(PageSetup2 pageSetup)
	{
		if (pageSetup.GetPaperKind() != LineStyle3.const_0)
		{
			class61_0.WriteTaggedByteWithSize(1, (byte)pageSetup.GetRawPaperKind());
		}
		class61_0.WriteTaggedBoolWithSize(2, pageSetup.GetPrintHeadings());
		if (pageSetup.GetPrintMode() != FillPattern.const_1)
		{
			class61_0.WriteTaggedByteWithSize(3, OfficeValueConverters.FromTriStateOption(pageSetup.GetPrintMode()));
		}
		// IndexChanged is written under tag 4 as an int, 1 or 0.
		class61_0.WriteTaggedIntWithSize(4, pageSetup.IndexChanged ? 1 : 0);
		class61_0.WriteTaggedBoolWithSize(5, pageSetup.GetCenterOnPageCopy());
		if (pageSetup.GetPrintErrors() != GradientDirection.const_2)
		{
			class61_0.WriteTaggedByteWithSize(6, OfficeValueConverters.FromGradientDirection(pageSetup.GetPrintErrors()));
		}
		// Copies (tag 7) are written only when zoom-auto is off, in step with tag 16 at the end,
		// which holds the negation of GetZoomAuto.
		if (!pageSetup.GetZoomAuto())
		{
			class61_0.WriteTaggedIntWithSize(7, pageSetup.GetCopies());
		}
		if (pageSetup.GetFirstPage() != 1)
		{
			class61_0.WriteTaggedIntWithSize(8, pageSetup.GetFirstPage());
		}
		if (pageSetup.GetLastPage() != 1)
		{
			class61_0.WriteTaggedIntWithSize(9, pageSetup.GetLastPage());
		}
		// A positive DPI is written twice, under tags 10 and 18.
		if (pageSetup.GetDpi() > 0)
		{
			class61_0.WriteTaggedIntWithSize(10, pageSetup.GetDpi());
			class61_0.WriteTaggedIntWithSize(18, pageSetup.GetDpi());
		}
		// Tag 0 is written here rather than first. Its byte is 1 when the print order enum is 0
		// and 0 for any other order.
		PacketBuffer buffer = class61_0;
		int tag = 0;
		int printOrderFlag = (((byte)pageSetup.GetPrintOrder() != 0) ? 0 : 1);
		buffer.WriteTaggedByteWithSize((byte)tag, (byte)printOrderFlag);
		if ((int)pageSetup.GetOrientation() != 0)
		{
			class61_0.WriteTaggedByteWithSize(11, (byte)pageSetup.GetOrientation());
		}
		class61_0.WriteTaggedIntWithSize(15, pageSetup.GetZoom());
		class61_0.WriteTaggedBoolWithSize(16, !pageSetup.GetZoomAuto());
	}

	/// <summary>
	/// All four flags are always written; tag 2 is not used.
	/// </summary>
	private void WritePrintOptions(PageSetup2 pageSetup)
	{
		class61_0.WriteTaggedBoolWithSize(0, pageSetup.GetPrintNotes());
		class61_0.WriteTaggedBoolWithSize(1, pageSetup.GetPrintComments());
		class61_0.WriteTaggedBoolWithSize(3, pageSetup.GetPrintGridlines());
		class61_0.WriteTaggedBoolWithSize(4, pageSetup.GetDraftQuality());
	}

	/// <summary>
	/// Uses the same context list entry as the tag 29 lookup in WriteSheet. Each series entry in
	/// the NameLink gets a tag 6 scope, and a null list writes nothing.
	/// </summary>
	private void WriteNames(Worksheet4 worksheet, WorkbookContext context)
	{
		NameLink nameLink = (NameLink)context.arrayList_0[worksheet.method_127()];
		if (nameLink.arrayList_0 != null)
		{
			for (int i = 0; i < nameLink.arrayList_0.Count; i++)
			{
				using (new WriterScope(ref class61_0, 6, 0))
				{
					WriteNameEntry((SeriesEntry)nameLink.arrayList_0[i]);
				}
			}
		}
	}

	/// <summary>
	/// Tag 0 is the entry's formatted area. The method_4 text goes under tag 1 when present and
	/// also under tag 2 when int_0 is 2, so one value can be written twice.
	/// </summary>
	private void WriteNameEntry(SeriesEntry entry)
	{
		class61_0.WriteOptionalTaggedString(0, TextUtil.smethod_18(entry.class1549_0.method_10()));
		if (entry.class1549_0.method_4() != null)
		{
			class61_0.WriteOptionalTaggedString(1, entry.class1549_0.method_4());
		}
		if (entry.int_0 == 2)
		{
			class61_0.WriteOptionalTaggedString(2, entry.class1549_0.method_4());
		}
		if (entry.class1549_0.method_12() != null)
		{
			class61_0.WriteOptionalTaggedString(3, entry.class1549_0.method_12());
		}
	}

	/// <summary>
	/// Each merged area is formatted as text with TextUtil.smethod_18 and written as its own tag 8
	/// string.
	/// </summary>
	private void WriteMergedRanges(Worksheet4 worksheet)
	{
		for (int i = 0; i < worksheet.method_10().method_130().Count; i++)
		{
			CellArea2 area = worksheet.method_10().method_130().method_0(i);
			class61_0.WriteOptionalTaggedString(8, TextUtil.smethod_18(area));
		}
	}

	private void WriteCustomXml(Worksheet4 worksheet)
	{
		ServiceRegistry.GetOrCreateQueryBuilder(class1580_0, worksheet);
		ServiceRegistry.GetOrCreateSessionStore(class1580_0);
		// Removes one exact declaration string and every CRLF pair before checking for content;
		// text that is empty after this writes nothing.
		string text = worksheet.method_176().Replace("<?xml version=\"1.0\" encoding=\"UTF - 8\" standalone=\"yes\"?>", "").Replace("\r\n", "");
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		// The XML is encoded by an XmlEncoder given class61_0's label, and the resulting bytes are
		// written at the current position.
		byte[] array = new XmlEncoder
		{
			string_0 = class61_0.label
		}.vmethod_2(text);
		long position = class61_0.GetCurrentPosition();
		class61_0.WriteBytesAtCursor(ref position, array);
	}

	/// <summary>
	/// Each comment cell gets its own tag 20 scope.
	/// </summary>
	private void WriteComments(Worksheet4 worksheet)
	{
		for (int i = 0; i < worksheet.method_9().Count; i++)
		{
			using (new WriterScope(ref class61_0, 20, 0))
			{
				WriteComment(worksheet.method_9().method_7(i));
			}
		}
	}

	/// <summary>
	/// The position comes first (tags 0 and 1), then the text block, and anchor fields follow only
	/// when a comment object exists. Tags 8 and 10 are start plus extent: a comment starting at 2
	/// with a method_107 of 3 gives tag 4 = 2 and tag 8 = 5.
	/// </summary>
	private void WriteComment(WorksheetCell comment)
	{
		class61_0.WriteTaggedIntWithSize(0, comment.get_Row());
		class61_0.WriteTaggedIntWithSize(1, comment.get_Column());
		using (new WriterScope(ref class61_0, 2, 2))
		{
			WriteCommentText(comment);
		}
		if (comment.get_Comment() != null)
		{
			class61_0.WriteTaggedIntWithSize(4, comment.get_Comment().method_143());
			class61_0.WriteTaggedIntWithSize(6, comment.get_Comment().method_141());
			class61_0.WriteTaggedIntWithSize(8, comment.get_Comment().method_143() + comment.get_Comment().method_107());
			class61_0.WriteTaggedIntWithSize(10, comment.get_Comment().method_141() + comment.get_Comment().method_117());
			// Tag 16 records whether method_86 is non-zero and tag 17 whether it equals Code2;
			// when it is zero, both are written as false.
			if (comment.get_Comment().method_86() != 0)
			{
				class61_0.WriteTaggedBoolWithSize(16, true);
				if (comment.get_Comment().method_86() == BorderStyle7.Code2)
				{
					class61_0.WriteTaggedBoolWithSize(17, true);
				}
				else
				{
					class61_0.WriteTaggedBoolWithSize(17, false);
				}
			}
			else
			{
				class61_0.WriteTaggedBoolWithSize(16, false);
				class61_0.WriteTaggedBoolWithSize(17, false);
			}
		}
	}

	private void WriteCommentText(WorksheetCell comment)
	{
		using (new WriterScope(ref class61_0, 3, 0))
		{
			WriteCommentTextContent(comment);
		}
	}

	private void WriteCommentTextContent(WorksheetCell comment)
	{
		string value = null;
		if (comment.GetFormat().method_38() != null && comment.GetFormat().method_38().Count != 0)
		{
			if (comment.GetFormat().method_38().Count > 0)
			{
				value = comment.GetFormat().method_21();
			}
		}
		else
		{
			value = comment.GetFormat().method_21();
		}
		// The text and the label are both optional strings, each skipped when null.
		if (value != null)
		{
			class61_0.WriteOptionalTaggedString(0, value);
		}
		if (comment.get_Label() != null)
		{
			class61_0.WriteOptionalTaggedString(3, comment.get_Label());
		}
	}

	/// <summary>
	/// Each format entry gets a tag 0 scope, in list order.
	/// </summary>
	private void WriteCellFormats(CellFormatList formats)
	{
		for (int i = 0; i < formats.Count; i++)
		{
			using (new WriterScope(ref class61_0, 0, 0))
			{
				WriteCellFormat(formats.method_1(i));
			}
		}
	}

	/// <summary>
	/// Writes tags 1 through 25 in fixed order, then the optional tags 26 and 27. Tag 5 is a
	/// presence marker, set to true only when method_46 has a string, and that string itself
	/// follows under tag 26.
	/// </summary>
	private void WriteCellFormat(CellFormat3 format)
	{
		using (new WriterScope(ref class61_0, 1, 0))
		{
			class61_0.WriteDouble(format.method_50());
		}
		using (new WriterScope(ref class61_0, 2, 0))
		{
			class61_0.WriteDouble(format.method_54());
		}
		using (new WriterScope(ref class61_0, 3, 0))
		{
			class61_0.WriteDouble(format.method_39());
		}
		using (new WriterScope(ref class61_0, 4, 0))
		{
			class61_0.WriteByte((byte)format.method_5());
		}
		if (format.method_46() != null)
		{
			using (new WriterScope(ref class61_0, 5, 0))
			{
				class61_0.WriteBool(true);
			}
		}
		using (new WriterScope(ref class61_0, 6, 0))
		{
			class61_0.WriteByte(OfficeValueConverters.FromOrientationKind(format.method_7()));
		}
		using (new WriterScope(ref class61_0, 7, 0))
		{
			class61_0.WriteBool(format.method_31());
		}
		using (new WriterScope(ref class61_0, 8, 0))
		{
			class61_0.WriteBool(format.method_11());
		}
		using (new WriterScope(ref class61_0, 9, 0))
		{
			class61_0.WriteBool(format.method_15());
		}
		using (new WriterScope(ref class61_0, 10, 0))
		{
			class61_0.WriteBool(format.method_23());
		}
		using (new WriterScope(ref class61_0, 11, 0))
		{
			class61_0.WriteBool(format.method_27());
		}
		using (new WriterScope(ref class61_0, 12, 0))
		{
			class61_0.WriteBool(format.method_19());
		}
		using (new WriterScope(ref class61_0, 13, 0))
		{
			class61_0.WriteBool(format.method_43());
		}
		using (new WriterScope(ref class61_0, 14, 0))
		{
			class61_0.WriteBool(format.method_9());
		}
		using (new WriterScope(ref class61_0, 15, 0))
		{
			class61_0.WriteByte((byte)format.method_52());
		}
		using (new WriterScope(ref class61_0, 16, 0))
		{
			class61_0.WriteByte((byte)format.method_48());
		}
		using (new WriterScope(ref class61_0, 17, 0))
		{
			class61_0.WriteBool(format.method_37());
		}
		using (new WriterScope(ref class61_0, 18, 0))
		{
			// Tags 18 to 25 each pass a class2360_0 object to class74_0.method_3 inside the scope,
			// so each of these eight getters must return a non-null object.
			class74_0.method_3(format.method_35().class2360_0);
		}
		using (new WriterScope(ref class61_0, 19, 0))
		{
			class74_0.method_3(format.method_21().class2360_0);
		}
		using (new WriterScope(ref class61_0, 20, 0))
		{
			class74_0.method_3(format.method_41().class2360_0);
		}
		using (new WriterScope(ref class61_0, 21, 0))
		{
			class74_0.method_3(format.method_33().class2360_0);
		}
		using (new WriterScope(ref class61_0, 22, 0))
		{
			class74_0.method_3(format.method_25().class2360_0);
		}
		using (new WriterScope(ref class61_0, 23, 0))
		{
			class74_0.method_3(format.method_29().class2360_0);
		}
		using (new WriterScope(ref class61_0, 24, 0))
		{
			class74_0.method_3(format.method_13().class2360_0);
		}
		using (new WriterScope(ref class61_0, 25, 0))
		{
			class74_0.method_3(format.method_17().class2360_0);
		}
		if (format.method_46() != null)
		{
			class61_0.WriteOptionalTaggedString(26, format.method_46());
		}
		// Conditional rules are written only when the list has entries.
		if (format.method_4().Count > 0)
		{
			using (new WriterScope(ref class61_0, 27, 0))
			{
				WriteConditionalRules(format.method_4());
			}
		}
	}

	private void WriteConditionalRules(ConditionalFormatRuleList rules)
	{
		for (int i = 0; i < rules.Count; i++)
		{
			using (new WriterScope(ref class61_0, 28, 0))
			{
				WriteConditionalRule(rules.method_3(i));
			}
		}
	}

	/// <summary>
	/// Both rule strings are optional. The second is built by DateConverter.smethod_6 from two rule
	/// values and skipped when that returns null.
	/// </summary>
	private void WriteConditionalRule(ConditionalFormatRule rule)
	{
		if (rule.method_1() != null)
		{
			class61_0.WriteOptionalTaggedString(29, rule.method_1());
		}
		string text = DateConverter.smethod_6(rule.method_4(), rule.method_6());
		if (text != null)
		{
			class61_0.WriteOptionalTaggedString(30, text);
		}
	}

	/// <summary>
	/// Writes the band's flag, then its joined range text when arrayList_1 has entries, then one
	/// tag 2 scope per cell, counted by method_19 and fetched by index with method_21.
	/// </summary>
	private void WriteBand(Band band)
	{
		using (new WriterScope(ref class61_0, 0, 0))
		{
			class61_0.WriteBool(band.bool_1);
		}
		if (band.arrayList_1 != null && band.arrayList_1.Count > 0)
		{
			// TextUtil.smethod_35 joins the whole list, from index 0 for Count items, into one
			// string.
			string value = TextUtil.smethod_35(band.arrayList_1, 0, band.arrayList_1.Count);
			using (new WriterScope(ref class61_0, 1, 0))
			{
				class61_0.WriteUnicodeBytes(value);
			}
		}
		for (int i = 0; i < band.method_19(); i++)
		{
			Cell4 bandCell = band.method_21(i);
			using (new WriterScope(ref class61_0, 2, 0))
			{
				WriteBandCell(bandCell);
			}
		}
	}

	/// <summary>
	/// Writes a band cell in two passes over its kind. The first switch adds kind-specific fields
	/// for const_16, const_5 and const_17, then the common fields follow, and the second switch
	/// writes either a formula string (tag 16) or a gradient, data bar or colour scale block. Kinds
	/// handled by the first switch still fall into the second switch's default case and also get a
	/// tag 16 formula.
	/// </summary>
	private void WriteBandCell(Cell4 bandCell)
	{
		switch (bandCell.enum612_0)
		{
		case CellKind4.const_16:
			using (new WriterScope(ref class61_0, 11, 0))
			{
				class61_0.WriteUnicodeBytes(TextUtil.smethod_153(bandCell.method_55()));
			}
			break;
		case CellKind4.const_5:
			using (new WriterScope(ref class61_0, 1, 0))
			{
				class61_0.WriteBool(bandCell.method_49().method_3());
			}
			using (new WriterScope(ref class61_0, 5, 0))
			{
				class61_0.WriteBool(bandCell.method_49().method_1());
			}
			using (new WriterScope(ref class61_0, 7, 0))
			{
				class61_0.WriteInt32(bandCell.method_49().method_5());
			}
			break;
		case CellKind4.const_17:
			using (new WriterScope(ref class61_0, 0, 0))
			{
				class61_0.WriteBool(bandCell.method_52().method_1());
			}
			using (new WriterScope(ref class61_0, 3, 0))
			{
				class61_0.WriteBool(bandCell.method_52().method_3());
			}
			using (new WriterScope(ref class61_0, 8, 0))
			{
				class61_0.WriteInt32(bandCell.method_52().method_5());
			}
			break;
		}
		// Tag 2 is left out when method_22 returns -1, and tag 4 is left out when method_16 is
		// const_6.
		if (bandCell.method_22() != -1)
		{
			using (new WriterScope(ref class61_0, 2, 0))
			{
				class61_0.WriteInt32(bandCell.method_22());
			}
		}
		if (bandCell.method_16() != CellFlag.const_6)
		{
			using (new WriterScope(ref class61_0, 4, 0))
			{
				class61_0.WriteByte(OfficeValueConverters.GetFillCode(bandCell));
			}
		}
		using (new WriterScope(ref class61_0, 6, 0))
		{
			class61_0.WriteInt32(bandCell.method_20());
		}
		using (new WriterScope(ref class61_0, 9, 0))
		{
			class61_0.WriteBool(bandCell.method_18());
		}
		if (bandCell.method_53() != null)
		{
			using (new WriterScope(ref class61_0, 10, 0))
			{
				class61_0.WriteUnicodeBytes(bandCell.method_53());
			}
		}
		using (new WriterScope(ref class61_0, 12, 0))
		{
			class61_0.WriteByte(OfficeValueConverters.FromFillKind(bandCell.method_27()));
		}
		switch (bandCell.enum612_0)
		{
		default:
			using (new WriterScope(ref class61_0, 16, 0))
			{
				class61_0.WriteUnicodeBytes(FormatCellFormula(bandCell.method_10()));
			}
			break;
		case CellKind4.const_2:
			using (new WriterScope(ref class61_0, 14, 0))
			{
				WriteGradientFill(bandCell.method_46());
			}
			break;
		case CellKind4.const_3:
			using (new WriterScope(ref class61_0, 15, 0))
			{
				WriteDataBar(bandCell.method_44());
			}
			break;
		case CellKind4.const_4:
			using (new WriterScope(ref class61_0, 17, 0))
			{
				WriteColorScale(bandCell.method_42());
			}
			break;
		}
	}

	/// <summary>
	/// Normalizes formula text for tag 16. Null gives "", an empty string gives a pair of quotes,
	/// "=" alone gives a quoted "=", "=A1" loses the leading sign and becomes "A1", text accepted
	/// by StringHelper.smethod_23 passes unchanged, and anything else is wrapped in double quotes,
	/// so abc becomes "abc".
	/// </summary>
	private string FormatCellFormula(string formula)
	{
		if (formula == null)
		{
			return "";
		}
		if (formula.Length == 0)
		{
			return "\"\"";
		}
		if (formula[0] == '=')
		{
			if (formula.Length == 1)
			{
				return "\"=\"";
			}
			return formula.Substring(1);
		}
		if (StringHelper.smethod_23(formula))
		{
			return formula;
		}
		return "\"" + formula + "\"";
	}

	/// <summary>
	/// The values go out as three or two tag 0 scopes in the order end, middle, start, followed by
	/// the matching data as tag 1 scopes in the same order, so only that order tells the repeated
	/// tags apart. Whether the middle value is written depends on HasMiddleStop, and whether its
	/// data is written depends on Middle being non-null.
	/// </summary>
	private void WriteGradientFill(GradientFill gradientFill)
	{
		using (new WriterScope(ref class61_0, 0, 0))
		{
			WriteArgumentValue(gradientFill.get_End());
		}
		if (gradientFill.HasMiddleStop())
		{
			using (new WriterScope(ref class61_0, 0, 0))
			{
				WriteArgumentValue(gradientFill.get_Middle());
			}
		}
		using (new WriterScope(ref class61_0, 0, 0))
		{
			WriteArgumentValue(gradientFill.get_Start());
		}
		using (new WriterScope(ref class61_0, 1, 0))
		{
			class74_0.method_3(gradientFill.get_EndData());
		}
		if (gradientFill.Middle != null)
		{
			using (new WriterScope(ref class61_0, 1, 0))
			{
				class74_0.method_3(gradientFill.get_MiddleData());
			}
		}
		using (new WriterScope(ref class61_0, 1, 0))
		{
			class74_0.method_3(gradientFill.get_StartData());
		}
	}

	/// <summary>
	/// Writes the argument's flag and mode code, plus its text under tag 3 when that is present.
	/// </summary>
	private void WriteArgumentValue(ArgumentValue argument)
	{
		using (new WriterScope(ref class61_0, 0, 0))
		{
			class61_0.WriteBool(argument.method_15());
		}
		using (new WriterScope(ref class61_0, 1, 0))
		{
			class61_0.WriteByte(OfficeValueConverters.FromBlipFillMode(argument.method_13()));
		}
		if (argument.method_6() != null)
		{
			using (new WriterScope(ref class61_0, 3, 0))
			{
				class61_0.WriteUnicodeBytes(argument.method_6());
			}
		}
	}

	/// <summary>
	/// Tags are written in the order 2, 3, 4, 9, 11, 10, 12, 13, 1, then the optional 5 and 6, then
	/// 8, 7 and two tag 0 arguments, so the sequence is not sorted by tag. Tags 11, 12 and 13 store
	/// comparisons against const_1 rather than the raw values.
	/// </summary>
	private void WriteDataBar(DataBar2 dataBar)
	{
		using (new WriterScope(ref class61_0, 2, 0))
		{
			class61_0.WriteInt32(dataBar.method_24());
		}
		using (new WriterScope(ref class61_0, 3, 0))
		{
			class61_0.WriteInt32(dataBar.method_22());
		}
		using (new WriterScope(ref class61_0, 4, 0))
		{
			class61_0.WriteBool(dataBar.method_26());
		}
		using (new WriterScope(ref class61_0, 9, 0))
		{
			class61_0.WriteInt32((int)dataBar.method_5());
		}
		using (new WriterScope(ref class61_0, 11, 0))
		{
			class61_0.WriteBool(dataBar.method_7() == CalcMode2.const_1);
		}
		using (new WriterScope(ref class61_0, 10, 0))
		{
			class61_0.WriteInt32((int)dataBar.method_9());
		}
		using (new WriterScope(ref class61_0, 12, 0))
		{
			class61_0.WriteBool(dataBar.method_12().method_11() == FlagState.const_1);
		}
		using (new WriterScope(ref class61_0, 13, 0))
		{
			class61_0.WriteBool(dataBar.method_12().method_5() == FlagState.const_1);
		}
		using (new WriterScope(ref class61_0, 1, 0))
		{
			class74_0.method_3(dataBar.method_20());
		}
		// Tag 5 is written only when method_12's method_11 is 0, and tag 6 only when the border
		// mode is const_1.
		if ((int)dataBar.method_12().method_11() == 0)
		{
			using (new WriterScope(ref class61_0, 5, 0))
			{
				class74_0.method_3(dataBar.method_12().method_7());
			}
		}
		if (dataBar.method_11().method_5() == DataBarBorderMode.const_1)
		{
			using (new WriterScope(ref class61_0, 6, 0))
			{
				class74_0.method_3(dataBar.method_11().method_1());
			}
		}
		using (new WriterScope(ref class61_0, 8, 0))
		{
			class74_0.method_3(dataBar.method_12().method_1());
		}
		using (new WriterScope(ref class61_0, 7, 0))
		{
			class74_0.method_3(dataBar.method_1());
		}
		// The two tag 0 arguments are method_14 and then method_15; their order is the only thing
		// that separates them.
		using (new WriterScope(ref class61_0, 0, 0))
		{
			WriteArgumentValue(dataBar.method_14());
		}
		using (new WriterScope(ref class61_0, 0, 0))
		{
			WriteArgumentValue(dataBar.method_15());
		}
	}

	/// <summary>
	/// Writes three settings, then one tag 0 scope per argument and one tag 5 scope per range.
	/// Either list may be null, in which case it is skipped.
	/// </summary>
	private void WriteColorScale(ColorScale2 colorScale)
	{
		using (new WriterScope(ref class61_0, 1, 0))
		{
			class61_0.WriteByte(OfficeValueConverters.FromTextureKind(colorScale.method_5()));
		}
		using (new WriterScope(ref class61_0, 3, 0))
		{
			class61_0.WriteBool(colorScale.method_12());
		}
		using (new WriterScope(ref class61_0, 4, 0))
		{
			class61_0.WriteBool(colorScale.method_10());
		}
		if (colorScale.method_4() != null)
		{
			for (int i = 0; i < colorScale.method_4().Count; i++)
			{
				ArgumentValue argument = colorScale.method_4().method_1(i);
				using (new WriterScope(ref class61_0, 0, 0))
				{
					WriteArgumentValue(argument);
				}
			}
		}
		if (colorScale.class2000_0 != null)
		{
			for (int i = 0; i < colorScale.class2000_0.Count; i++)
			{
				SharedFormulaRange range = colorScale.class2000_0.method_1(i);
				using (new WriterScope(ref class61_0, 5, 0))
				{
					WriteSharedFormulaRange(range);
				}
			}
		}
	}

	private void WriteSharedFormulaRange(SharedFormulaRange range)
	{
		using (new WriterScope(ref class61_0, 0, 0))
		{
			// The range's method_1 kind is converted to a code with FromTextureKind and written as
			// an Int32 rather than a byte.
			class61_0.WriteInt32(OfficeValueConverters.FromTextureKind(range.method_1()));
		}
		using (new WriterScope(ref class61_0, 1, 0))
		{
			class61_0.WriteInt32(range.method_3());
		}
	}

	/// <summary>
	/// Builds six strings, each by joining three sections with &amp;L, &amp;C and &amp;R prefixes,
	/// then writes four flags always and each string only when it is non-empty. If all three
	/// sections of one kind are null, the joined string is "" and its tag is left out.
	/// </summary>
	private void WriteHeaderFooter(PageSetup2 pageSetup)
	{
		string evenFooter = PrefixSection(pageSetup.GetEvenFooterSection(0), 0) + PrefixSection(pageSetup.GetEvenFooterSection(1), 1) + PrefixSection(pageSetup.GetEvenFooterSection(2), 2);
		string firstFooter = PrefixSection(pageSetup.GetFirstFooterSection(0), 0) + PrefixSection(pageSetup.GetFirstFooterSection(1), 1) + PrefixSection(pageSetup.GetFirstFooterSection(2), 2);
		string evenHeader = PrefixSection(pageSetup.GetEvenHeaderSection(0), 0) + PrefixSection(pageSetup.GetEvenHeaderSection(1), 1) + PrefixSection(pageSetup.GetEvenHeaderSection(2), 2);
		string firstHeader = PrefixSection(pageSetup.GetFirstHeaderSection(0), 0) + PrefixSection(pageSetup.GetFirstHeaderSection(1), 1) + PrefixSection(pageSetup.GetFirstHeaderSection(2), 2);
		string header = PrefixSection(pageSetup.GetHeaderSection(0), 0) + PrefixSection(pageSetup.GetHeaderSection(1), 1) + PrefixSection(pageSetup.GetHeaderSection(2), 2);
		string footer = PrefixSection(pageSetup.GetFooterSection(0), 0) + PrefixSection(pageSetup.GetFooterSection(1), 1) + PrefixSection(pageSetup.GetFooterSection(2), 2);
		using (new WriterScope(ref class61_0, 0, 0))
		{
			class61_0.WriteBool(pageSetup.GetPrintHeadingsFlag());
		}
		using (new WriterScope(ref class61_0, 1, 0))
		{
			class61_0.WriteBool(pageSetup.GetDraftFlag());
		}
		using (new WriterScope(ref class61_0, 2, 0))
		{
			class61_0.WriteBool(pageSetup.GetBlackAndWhiteFlag());
		}
		using (new WriterScope(ref class61_0, 3, 0))
		{
			class61_0.WriteBool(pageSetup.GetPrintNotesFlag());
		}
		if (firstHeader.Length > 0)
		{
			class61_0.WriteOptionalTaggedString(4, firstHeader);
		}
		if (evenHeader.Length > 0)
		{
			class61_0.WriteOptionalTaggedString(5, evenHeader);
		}
		if (firstFooter.Length > 0)
		{
			class61_0.WriteOptionalTaggedString(6, firstFooter);
		}
		if (evenFooter.Length > 0)
		{
			class61_0.WriteOptionalTaggedString(7, evenFooter);
		}
		if (footer.Length > 0)
		{
			class61_0.WriteOptionalTaggedString(8, footer);
		}
		if (header.Length > 0)
		{
			class61_0.WriteOptionalTaggedString(9, header);
		}
	}

	/// <summary>
	/// Adds the section code for the position only when the section does not already contain it,
	/// checked on an upper-cased copy: "Page" at position 1 becomes "&amp;CPage", while
	/// "&amp;cPage" is returned unchanged. Positions other than 0 to 2 return the text untouched,
	/// and null gives "".
	/// </summary>
	private string PrefixSection(string section, int position)
	{
		if (section == null)
		{
			return "";
		}
		return position switch
		{
			0 => (section.ToUpper().IndexOf("&L") == -1) ? ("&L" + section) : section, 
			1 => (section.ToUpper().IndexOf("&C") == -1) ? ("&C" + section) : section, 
			2 => (section.ToUpper().IndexOf("&R") == -1) ? ("&R" + section) : section, 
			_ => section, 
		};
	}

	/// <summary>
	/// Writes the list's count under tag 0 and again under tag 1, then one tag 2 scope per entry.
	/// isHLink true selects the method_60 list of Hyperlink2 items, and false selects the method_62
	/// list of ColumnBreak items.
	/// </summary>
	private void WriteBreaks(Worksheet4 worksheet, bool isHLink)
	{
		int num = 0;
		num = (isHLink ? worksheet.method_60().Count : worksheet.method_62().Count);
		using (new WriterScope(ref class61_0, 0, 0))
		{
			class61_0.WriteInt32(num);
		}
		using (new WriterScope(ref class61_0, 1, 0))
		{
			class61_0.WriteInt32(num);
		}
		for (int i = 0; i < num; i++)
		{
			using (new WriterScope(ref class61_0, 2, 0))
			{
				if (isHLink)
				{
					WriteHyperlinkBreak(worksheet.method_60().method_0(i));
				}
				else
				{
					WriteColumnBreak(worksheet.method_62().method_0(i));
				}
			}
		}
	}

	/// <summary>
	/// Both entry writers use the same layout: method_4 under 3, a constant true under 4, method_1
	/// under 5 and method_0 under 6.
	/// </summary>
	private void WriteHyperlinkBreak(Hyperlink2 pageBreak)
	{
		using (new WriterScope(ref class61_0, 3, 0))
		{
			class61_0.WriteInt32(pageBreak.method_4());
		}
		using (new WriterScope(ref class61_0, 4, 0))
		{
			class61_0.WriteBool(true);
		}
		using (new WriterScope(ref class61_0, 5, 0))
		{
			class61_0.WriteInt32(pageBreak.method_1());
		}
		using (new WriterScope(ref class61_0, 6, 0))
		{
			class61_0.WriteInt32(pageBreak.method_0());
		}
	}

	private void WriteColumnBreak(ColumnBreak pageBreak)
	{
		using (new WriterScope(ref class61_0, 3, 0))
		{
			class61_0.WriteInt32(pageBreak.method_4());
		}
		using (new WriterScope(ref class61_0, 4, 0))
		{
			class61_0.WriteBool(true);
		}
		using (new WriterScope(ref class61_0, 5, 0))
		{
			class61_0.WriteInt32(pageBreak.method_1());
		}
		using (new WriterScope(ref class61_0, 6, 0))
		{
			class61_0.WriteInt32(pageBreak.method_0());
		}
	}

	/// <summary>
	/// Tags 3 and 4 are written only when bool_1 is set. The tag 0 scope is always opened and holds
	/// one tag 1 scope per record, so an empty list still leaves an empty tag 0.
	/// </summary>
	private void WriteFontOptions(FontOptionList options)
	{
		using (new WriterScope(ref class61_0, 2, 0))
		{
			class61_0.WriteBool(options.bool_0);
		}
		if (options.bool_1)
		{
			using (new WriterScope(ref class61_0, 3, 0))
			{
				class61_0.WriteInt32(options.int_0);
			}
			using (new WriterScope(ref class61_0, 4, 0))
			{
				class61_0.WriteInt32(options.int_1);
			}
		}
		using (new WriterScope(ref class61_0, 0, 0))
		{
			for (int i = 0; i < options.Count; i++)
			{
				using (new WriterScope(ref class61_0, 1, 0))
				{
					WriteCellRecord(options.method_4(i));
				}
			}
		}
	}

	/// <summary>
	/// Writes one record's fields. The strings are optional and skipped when null or empty, except
	/// tag 17, which is always written from the joined ranges. Tag 14 holds the negation of
	/// get_Wrapped, and tag 11 is skipped when the mode is const_6.
	/// </summary>
	private void WriteCellRecord(CellRecord2 record)
	{
		class61_0.WriteTaggedBoolWithSize(6, record.get_Bordered());
		class61_0.WriteTaggedByteWithSize(5, OfficeValueConverters.FromLineJoinKind(record.get_FormatKind()));
		if (record.get_Comment() != null && record.get_Comment().Length > 0)
		{
			class61_0.WriteTaggedStringSized(7, record.get_Comment());
		}
		if (record.get_Tag() != null && record.get_Tag().Length > 0)
		{
			class61_0.WriteTaggedStringSized(8, record.get_Tag());
		}
		class61_0.WriteTaggedByteWithSize(9, OfficeValueConverters.FromAlignmentKind(record.get_Alignment()));
		class61_0.WriteTaggedByteWithSize(10, (byte)record.get_Origin());
		if (record.get_Mode() != CellFlag.const_6)
		{
			class61_0.WriteTaggedByteWithSize(11, OfficeValueConverters.FromFillPresetKind(record.get_Mode()));
		}
		if (record.get_Prefix() != null && record.get_Prefix().Length > 0)
		{
			class61_0.WriteTaggedStringSized(12, record.get_Prefix());
		}
		if (record.get_Suffix() != null && record.get_Suffix().Length > 0)
		{
			class61_0.WriteTaggedStringSized(13, record.get_Suffix());
		}
		class61_0.WriteTaggedBoolWithSize(14, !record.get_Wrapped());
		class61_0.WriteTaggedBoolWithSize(15, record.get_Enabled());
		class61_0.WriteTaggedBoolWithSize(16, record.get_Visible());
		string value = TextUtil.smethod_35(record.get_Ranges(), 0, record.get_Ranges().Count);
		class61_0.WriteTaggedStringSized(17, value);
		if (record.get_Text() != null && record.get_Text().Length > 0)
		{
			class61_0.WriteTaggedStringSized(18, record.get_Text());
		}
		if (record.get_AlternateText() != null && record.get_AlternateText().Length > 0)
		{
			// Alternate text goes through TextUtil.smethod_102, the same conversion applied to
			// formula source text, before it is written.
			string value2 = TextUtil.smethod_102(record.get_AlternateText());
			class61_0.WriteTaggedStringSized(19, value2);
		}
	}
}

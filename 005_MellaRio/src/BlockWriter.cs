/*
 * Turns one worksheet's rows and cells into binary records grouped in blocks of 32 rows. The
 * constructor resolves the sheet and sizes rowBlockOffsets. WriteTo then walks rows and their
 * cells through a RowIterator, writing row records into one memory buffer and cell records into
 * another. Each time a block ends, FlushBlock appends both buffers to the output and follows them
 * with an index record. Adjacent const_2 cells and adjacent blank-kind cells are held back and
 * written as one merged record, and formulas naming table columns are rewritten to absolute ranges
 * first. Afterwards firstRow, lastRow, firstColumn and columnCount describe the range that was
 * written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal class BlockWriter
{
	private Worksheet4 worksheet;

	private TempFileContext context;

	/// <summary>
	/// Row index of the first row that got at least one cell written; -1 while writing, 0 when no
	/// row had cells.
	/// </summary>
	internal int firstRow;

	/// <summary>
	/// After WriteRows, one past the last row that had cells, so rows 3 to 9 leave 10; 0 when no
	/// row had cells.
	/// </summary>
	internal int lastRow;

	/// <summary>
	/// Smallest first-cell column over all rows, taken before the 255-column cut-off; 0 when there
	/// are no rows.
	/// </summary>
	internal int firstColumn;

	/// <summary>
	/// One past the rightmost column written in any row, e.g. 8 when the furthest cell is in column
	/// 7.
	/// </summary>
	internal int columnCount;

	internal readonly int defaultIndex = -1;

	/// <summary>
	/// Per-block byte offsets from the start of the sheet's cell data. The constructor fills zero
	/// placeholders; WriteRows resets the list and FlushBlock adds one entry per block.
	/// </summary>
	internal Class916 rowBlockOffsets = new Class916();

	/// <summary>
	/// Looks up the sheet by index and reserves one offset entry per 32-row block, from the first
	/// row to the last row that is at most 65535; rows beyond that limit are never written.
	/// </summary>
	internal BlockWriter(TempFileContext context, int sheetIndex)
	{
		this.context = context;
		worksheet = context.converterContext.Source.Sheets().method_35(sheetIndex);
		defaultIndex = -1;
		RowCollection rows = worksheet.method_10().method_7();
		if (rows.Count <= 0)
		{
			return;
		}
		int lastRowIndex = -1;
		// Scans backwards so trailing rows past 65535 are skipped and lastRowIndex becomes the
		// highest writable row.
		for (int i = rows.Count - 1; i > -1; i--)
		{
			Row2 row = rows.GetRow(i);
			if (row.int_1 <= 65535)
			{
				lastRowIndex = row.int_1;
				break;
			}
		}
		if (lastRowIndex <= -1)
		{
			return;
		}
		// Counts blocks from the first row's block to the last row's block inclusive: first row 5
		// and last row 70 give 70/32 - 5/32 + 1 = 2 - 0 + 1 = 3.
		int blockCount = lastRowIndex / 32 - rows.GetRow(0).int_1 / 32 + 1;
		for (int i = 0; i < blockCount; i++)
		{
			rowBlockOffsets.method_0(0);
		}
	}

	internal void WriteTo(RecordWriter writer)
	{
		WriteRows(writer, new RowIterator(worksheet));
	}

	private void WriteRows(RecordWriter writer, IResourceLookup iterator)
	{
		// Must run before the GetCodeLength lookups below, which supply the fallback format for a
		// column.
		context.converterContext.BuildCodeLengths(worksheet);
		rowBlockOffsets.method_7();
		lastRow = 0;
		columnCount = 0;
		// GetStyleSheet yields the next row and GetTheme the next cell of the current row, each
		// returning null when exhausted.
		Row2 row = iterator.GetStyleSheet();
		if (row == null)
		{
			firstRow = (firstColumn = 0);
			return;
		}
		MemoryStream cellStream = new MemoryStream(128000);
		RecordWriter cellWriter = new RecordWriter(cellStream);
		MemoryStream rowStream = new MemoryStream(640);
		RecordWriter rowWriter = new RecordWriter(rowStream);
		// Output position where this sheet's cell data starts; FlushBlock stores each block's
		// offset relative to it.
		int blockStart = (int)writer.method_12();
		firstRow = -1;
		firstColumn = -1;
		int rowIndex = row.method_44();
		// Last row of the current block: row 70 gives 70 - 6 + 31 = 95, so the block spans rows 64
		// to 95.
		int blockEnd = rowIndex - rowIndex % 32 + 31;
		int column = -1;
		int firstCellColumn = 0;
		int nextColumn = 0;
		// Pending run buffers: numbers holds the values of consecutive const_2 cells, and formats
		// holds the format of each pending const_2 or blank cell; only one kind of run is pending
		// at a time.
		ArrayList numbers = new ArrayList();
		Class916 formats = new Class916();
		ArrayList numberTypes = new ArrayList();
		ArrayList blockInfo = new ArrayList();
		while (true)
		{
			worksheet.method_8().method_89();
			bool hasRowFormat = row.method_54();
			int rowFormat = row.method_25();
			// Format indexes of 4095 or more are replaced by 15, here and for cells below.
			if (rowFormat >= 4095)
			{
				rowFormat = 15;
			}
			rowIndex = row.method_44();
			// A row past the current block closes that block. If rows skip whole blocks, each
			// skipped block is flushed empty, so rows 5 and 70 produce an empty block for rows 32
			// to 63.
			while (rowIndex > blockEnd)
			{
				FlushBlock(blockInfo, cellStream, rowStream, writer, blockStart);
				blockEnd += 32;
			}
			if (rowIndex > 65535)
			{
				break;
			}
			firstCellColumn = 0;
			nextColumn = 0;
			Cell cell = iterator.GetTheme();
			if (cell != null)
			{
				firstCellColumn = cell.GetColumn();
				if (firstCellColumn < firstColumn || firstColumn < 0)
				{
					firstColumn = firstCellColumn;
				}
				while (true)
				{
					worksheet.method_8().method_89();
					column = cell.GetColumn();
					// A cell past column 255 ends the row's cell loop, and the rest of that row's
					// cells are not read.
					if (column > 255)
					{
						break;
					}
					// A column gap breaks a pending number run, since a merged record covers
					// contiguous columns only.
					if (column > nextColumn && numbers.Count > 0)
					{
						WriteNumbers(cellWriter, numbers, formats, numberTypes, rowIndex, nextColumn);
					}
					Enum546 kind = cell.GetNumericValue(out double value);
					// A pending number run continues only when this cell is also const_2;
					// otherwise the run is written out before this cell.
					if (numbers.Count > 0)
					{
						if (kind != Enum546.const_2)
						{
							WriteNumbers(cellWriter, numbers, formats, numberTypes, rowIndex, nextColumn);
						}
					}
					else if (formats.method_1() > 0)
					{
						// Pending blanks are written out when a non-blank follows. When another
						// blank follows after a gap of up to 3 columns, the gap is padded with
						// formats so the run stays contiguous: blanks at 2 and 5 become one run
						// from 2 to 5.
						if (kind != Enum546.const_6)
						{
							WriteBlanks(cellWriter, formats, rowIndex, nextColumn);
						}
						else if (column - nextColumn <= 3)
						{
							for (int i = nextColumn; i < column; i++)
							{
								// Padding uses the column's fallback format when the row format is
								// 15, and the row format otherwise.
								if (rowFormat == 15)
								{
									formats.method_0(context.converterContext.GetCodeLength(i));
								}
								else
								{
									formats.method_0(rowFormat);
								}
							}
						}
						else
						{
							WriteBlanks(cellWriter, formats, rowIndex, nextColumn);
						}
					}
					int cellFormat = cell.recordIndex;
					// A cell without its own format (-1) takes the row format when the row has
					// one, and otherwise the column's fallback format.
					if (cellFormat == -1)
					{
						if (hasRowFormat)
						{
							cellFormat = rowFormat;
						}
						else
						{
							cellFormat = context.converterContext.GetCodeLength(column);
						}
					}
					if (cellFormat >= 4095)
					{
						cellFormat = 15;
					}
					switch (kind)
					{
					case Enum546.const_0:
					case Enum546.const_1:
						// Record 517 has a body length of 8: row 2 + column 2 + format 2 + value
						// byte + flag byte.
						cellWriter.method_9(517);
						cellWriter.method_9(8);
						cellWriter.method_8((ushort)rowIndex);
						cellWriter.method_9((short)column);
						cellWriter.method_9((short)cellFormat);
						// After the value, truncated to a byte, the flag byte is 0 for const_0 and
						// 1 for const_1.
						if (kind == Enum546.const_0)
						{
							cellWriter.method_4((byte)value);
							cellWriter.method_4(0);
						}
						else
						{
							cellWriter.method_4((byte)value);
							cellWriter.method_4(1);
						}
						break;
					case Enum546.const_2:
						// Buffered rather than written; WriteNumbers emits the value once the run
						// ends.
						numbers.Add(value);
						formats.method_0(cellFormat);
						numberTypes.Add(kind);
						break;
					case Enum546.const_3:
						// Record 515 has a 14-byte body: row, column and format of 2 bytes each,
						// plus the 8-byte double.
						cellWriter.method_9(515);
						cellWriter.method_9(14);
						cellWriter.method_8((ushort)rowIndex);
						cellWriter.method_9((short)column);
						cellWriter.method_9((short)cellFormat);
						cellWriter.method_3(BitConverter.GetBytes(value));
						break;
					case Enum546.const_4:
					{
						cell.ResetSharedFormula();
						CellFormula formula = (CellFormula)cell.cellValue;
						// A formula without byte_0 produces no record at all.
						if (formula.byte_0 != null)
						{
							string formulaText = cell.GetFormulaString();
							string newFormula = cell.GetFormulaString();
							// Collects every table of every sheet in the workbook, with a parallel
							// list holding each table's sheet name from method_19.
							ArrayList sheetNames = new ArrayList();
							List<ListObject2> tables = new List<ListObject2>();
							for (int sheetIdx = 0; sheetIdx < cell.GetWorkbookSheet().method_7().Count; sheetIdx++)
							{
								if (cell.GetWorkbookSheet().method_7().method_35(sheetIdx).method_50()
									.Count <= 0)
								{
									continue;
								}
								for (int tableIdx = 0; tableIdx < cell.GetWorkbookSheet().method_7().method_35(sheetIdx).method_50()
									.Count; tableIdx++)
								{
									tables.Add(cell.GetWorkbookSheet().method_7().method_35(sheetIdx).method_50()
										.method_3(tableIdx));
									sheetNames.Add(cell.GetWorkbookSheet().method_7().method_35(sheetIdx).method_19());
								}
							}
							bool replaced = false;
							if (tables.Count > 0)
							{
								for (int t = 0; t < tables.Count; t++)
								{
									for (int columnIdx = 0; columnIdx < tables[t].GetColumns().Count; columnIdx++)
									{
										// Matches references such as Sales[Amount], built from the
										// table name and column name. The search runs on the
										// original text, while replacements accumulate in
										// newFormula.
										string columnRef = tables[t].GetName() + "[" + tables[t].GetColumns().method_2(columnIdx).method_3() + "]";
										if (formulaText.IndexOf(columnRef) <= -1)
										{
											continue;
										}
										replaced = true;
										CellArea2 area = default(CellArea2);
										// With a header row, the data range starts one row below
										// the top; in both cases it ends at the bottom row.
										if (tables[t].HasHeaderRow())
										{
											area.StartRow = tables[t].GetTop() + 1;
											area.EndRow = tables[t].GetBottom();
										}
										else
										{
											area.StartRow = tables[t].GetTop();
											area.EndRow = tables[t].GetBottom();
										}
										area.StartColumn = tables[t].GetLeft() + columnIdx;
										area.EndColumn = tables[t].GetLeft() + columnIdx;
										StringBuilder builder = new StringBuilder();
										string sheetName = sheetNames[t].ToString();
										// The sheet name is always quoted.
										sheetName = "'" + sheetName + "'";
										builder.Append(sheetName);
										builder.Append("!");
										builder.Append("$");
										builder.Append(DateConverter.smethod_7(area.StartColumn));
										builder.Append("$");
										// Rows are written one-based, so a header table with
										// zero-based top 2 and bottom 10 yields rows $4 through
										// $11.
										builder.Append(area.StartRow + 1);
										// A one-cell area is written as a single reference,
										// without the colon part.
										if (area.StartRow != area.EndRow || area.StartColumn != area.EndColumn)
										{
											builder.Append(":");
											builder.Append("$");
											builder.Append(DateConverter.smethod_7(area.EndColumn));
											builder.Append("$");
											builder.Append(area.EndRow + 1);
										}
										string newValue = builder.ToString();
										newFormula = newFormula.Replace(columnRef, newValue);
									}
									// Any Name[[#Headers reference replaces the whole formula text
									// with a reference to the table's top row, spanning its left
									// to right columns.
									string headerRef = tables[t].GetName() + "[[#Headers";
									if (newFormula.IndexOf(headerRef) <= -1)
									{
										continue;
									}
									replaced = true;
									CellArea2 headerArea = default(CellArea2);
									headerArea.StartRow = tables[t].GetTop();
									headerArea.EndRow = tables[t].GetTop();
									headerArea.StartColumn = tables[t].GetLeft();
									headerArea.EndColumn = tables[t].GetRight();
									StringBuilder headerBuilder = new StringBuilder();
									string headerSheetName = sheetNames[t].ToString();
									headerSheetName = "'" + headerSheetName + "'";
									headerBuilder.Append(headerSheetName);
									headerBuilder.Append("!");
									headerBuilder.Append("$");
									headerBuilder.Append(DateConverter.smethod_7(headerArea.StartColumn));
									headerBuilder.Append("$");
									headerBuilder.Append(headerArea.StartRow + 1);
									if (headerArea.StartRow != headerArea.EndRow || headerArea.StartColumn != headerArea.EndColumn)
									{
										headerBuilder.Append(":");
										headerBuilder.Append("$");
										headerBuilder.Append(DateConverter.smethod_7(headerArea.EndColumn));
										headerBuilder.Append("$");
										headerBuilder.Append(headerArea.EndRow + 1);
									}
									string headerValue = headerBuilder.ToString();
									newFormula = "=" + headerValue;
								}
							}
							if (replaced)
							{
								// Rewrites the formula while keeping the previous cached result. A
								// shared formula is refilled over its whole area, e.g. rows 4 to 9
								// and columns 2 to 3 give a 6 by 2 fill. A shared-formula master
								// cell is left unchanged.
								if (cell.HasSharedFormula())
								{
									object cachedValue = formula.object_0;
									CellArea2 range = formula.method_0().method_1();
									cell.FillFormulaRange(newFormula, range.EndRow - range.StartRow + 1, range.EndColumn - range.StartColumn + 1);
									formula = (CellFormula)cell.cellValue;
									formula.object_0 = cachedValue;
								}
								else if (!cell.IsSharedFormulaMaster())
								{
									object cachedValue = formula.object_0;
									cell.SetFormulaString(newFormula);
									formula = (CellFormula)cell.cellValue;
									formula.object_0 = cachedValue;
								}
							}
							object cachedResult = formula.object_0;
							// Writes the formula record with the cached result, then any companion
							// record taken from method_0 or method_2, then the cached text.
							Class1753 formulaRecord = new Class1753(formula.byte_0);
							formulaRecord.method_10((ushort)rowIndex, (byte)column, (ushort)cellFormat, cachedResult, cell.HasSharedReferences(), worksheet.method_8().method_2().byte_0, worksheet.method_8().method_2().method_1());
							formulaRecord.vmethod_0(cellWriter);
							if (formula.method_0() != null)
							{
								if (formula.method_0().method_3())
								{
									Class1691 sharedRecord = new Class1691();
									sharedRecord.method_10(formula.method_0());
									sharedRecord.vmethod_0(cellWriter);
								}
								else
								{
									DimensionRecord arrayRecord = new DimensionRecord();
									arrayRecord.Populate(formula.method_0());
									arrayRecord.vmethod_0(cellWriter);
								}
							}
							else if (formula.method_2() != null)
							{
								new RangeRecord(formula.method_2()).vmethod_0(cellWriter);
							}
							if (cachedResult != null)
							{
								string resultText = null;
								if (cachedResult is string textResult)
								{
									resultText = textResult;
									// Strings accepted by ErrorCodeConverter.smethod_8 are not
									// written as text.
									if (ErrorCodeConverter.smethod_8(resultText))
									{
										resultText = null;
									}
								}
								else if (cachedResult is SharedStringValue)
								{
									resultText = ((SharedStringValue)cachedResult).string_0;
								}
								if (resultText != null)
								{
									new StringRecord2(resultText).WriteTo(cellWriter);
								}
							}
						}
						break;
					}
					case Enum546.const_5:
						// Record 253 has a 10-byte body: row, column, format and a 4-byte index
						// taken from the value, with negative indexes becoming 0.
						cellWriter.method_9(253);
						cellWriter.method_9(10);
						cellWriter.method_8((ushort)rowIndex);
						cellWriter.method_9((short)column);
						cellWriter.method_9((short)cellFormat);
						int stringIndex = (int)value;
						if (stringIndex < 0)
						{
							stringIndex = 0;
						}
						cellWriter.method_7(stringIndex);
						break;
					case Enum546.const_6:
						formats.method_0(cellFormat);
						break;
					}
					// Next expected column, used to detect gaps and to find where a pending run
					// starts.
					nextColumn = column;
					nextColumn++;
					cell = iterator.GetTheme();
					if (cell == null)
					{
						break;
					}
				}
				// Flushes any run still pending at the end of the row, so runs never span rows.
				if (numbers.Count > 0)
				{
					WriteNumbers(cellWriter, numbers, formats, numberTypes, rowIndex, nextColumn);
				}
				else if (formats.method_1() > 0)
				{
					WriteBlanks(cellWriter, formats, rowIndex, nextColumn);
				}
			}
			Class1813 rowRecord = new Class1813();
			// When the row's format was clamped, the clamped value is put on the row only while
			// its record is written; the stored value is restored afterwards.
			if (rowFormat != row.method_25())
			{
				int storedFormat = row.method_25();
				row.method_26(rowFormat);
				rowFormat = storedFormat;
			}
			rowRecord.method_11(row, firstCellColumn, nextColumn);
			// The first row of a block starts blockInfo as [writer.method_12 value, size of that
			// row record, 0]. FlushBlock later turns the second entry into the size of the other
			// row records.
			if (blockInfo.Count < 1)
			{
				blockInfo.Add((uint)writer.method_12());
				long position = rowStream.Position;
				rowRecord.vmethod_0(rowWriter);
				blockInfo.Add((uint)(rowStream.Position - position));
				blockInfo.Add(0u);
			}
			else
			{
				rowRecord.vmethod_0(rowWriter);
			}
			if (rowFormat != row.method_25())
			{
				row.method_26(rowFormat);
			}
			// Only rows that received cells update the used range and add their end offset within
			// the cell buffer to blockInfo.
			if (nextColumn > 0)
			{
				if (nextColumn > columnCount)
				{
					columnCount = nextColumn;
				}
				if (firstRow < 0)
				{
					firstRow = rowIndex;
				}
				lastRow = rowIndex;
				blockInfo.Add((uint)cellStream.Position);
			}
			row = iterator.GetStyleSheet();
			// A row beyond 65535 ends the sheet.
			if (row == null || row.method_44() > 65535)
			{
				break;
			}
		}
		// Closes the last block, even when it holds no rows.
		FlushBlock(blockInfo, cellStream, rowStream, writer, blockStart);
		if (firstRow < 0)
		{
			firstRow = (firstColumn = 0);
		}
		else
		{
			// Makes lastRow exclusive.
			lastRow++;
		}
	}

	/// <summary>
	/// Appends the buffered row records and then the cell records to the output, resets both
	/// buffers, and records the block's offset from blockStart. It then writes the index record
	/// built from blockInfo. An empty blockInfo still yields an offset entry and an index record.
	/// </summary>
	private void FlushBlock(ArrayList blockInfo, MemoryStream cellStream, MemoryStream rowStream, RecordWriter writer, int blockStart)
	{
		if (blockInfo.Count > 0)
		{
			// Total row bytes minus the first row's size: 5 rows of 20 bytes give 100 - 20 = 80.
			blockInfo[1] = (uint)((ulong)rowStream.Position - (ulong)(uint)blockInfo[1]);
			// With no cell data, only the position and row-size entries remain. Otherwise the
			// final entry, the end of the last row's cells, is dropped, leaving the start offset
			// of each row's cells.
			if (cellStream.Length < 1)
			{
				blockInfo.RemoveRange(2, blockInfo.Count - 2);
			}
			else
			{
				blockInfo.RemoveAt(blockInfo.Count - 1);
			}
			Stream output = writer.method_0();
			rowStream.WriteTo(output);
			rowStream.SetLength(0L);
			cellStream.WriteTo(output);
			cellStream.SetLength(0L);
		}
		// The offset is taken after the block's data is written and before its index record.
		rowBlockOffsets.method_0((int)writer.method_12() - blockStart);
		Class1730 indexRecord = new Class1730();
		indexRecord.method_11(blockInfo);
		indexRecord.vmethod_0(writer);
		blockInfo.Clear();
	}

	/// <summary>
	/// Writes a pending run that ends just before column. One value gives record 515 with a full
	/// double; several give record 189, whose values go through Class1775.smethod_0. All three
	/// buffers are cleared afterwards.
	/// </summary>
	private void WriteNumbers(RecordWriter writer, ArrayList numbers, Class916 formats, ArrayList numberTypes, int row, int column)
	{
		int count = numbers.Count;
		// column is one past the run, so a 3-value run ending before column 9 starts at 6.
		column -= count;
		if (count == 1)
		{
			writer.method_9(515);
			writer.method_9(14);
			writer.method_8((ushort)row);
			writer.method_9((short)column);
			writer.method_9((short)formats.method_4(0));
			writer.method_3(BitConverter.GetBytes((double)numbers[0]));
		}
		else
		{
			writer.method_9(189);
			// Body length: row, first column and last column take 6 bytes, and each entry takes 6
			// (2-byte format plus 4-byte value), so 3 values give 24.
			writer.method_9((short)(6 + 6 * count));
			writer.method_8((ushort)row);
			writer.method_9((short)column);
			for (int i = 0; i < count; i++)
			{
				writer.method_9((short)formats.method_4(i));
				writer.method_3(Class1775.smethod_0((double)numbers[i]));
				column++;
			}
			// Last column of the run, 8 in that example.
			writer.method_9((short)(column - 1));
		}
		numbers.Clear();
		formats.method_7();
		numberTypes.Clear();
	}

	/// <summary>
	/// Same layout for blank runs, which carry formats only: one blank gives record 513 with a
	/// 6-byte body, and several give record 190 with 6 + 2 bytes per cell.
	/// </summary>
	private void WriteBlanks(RecordWriter writer, Class916 formats, int row, int column)
	{
		int count = formats.method_1();
		column -= count;
		if (count == 1)
		{
			writer.method_9(513);
			writer.method_9(6);
			writer.method_8((ushort)row);
			writer.method_9((short)column);
			writer.method_9((short)formats.method_4(0));
		}
		else
		{
			writer.method_9(190);
			writer.method_9((short)(6 + 2 * count));
			writer.method_8((ushort)row);
			writer.method_9((short)column);
			for (int i = 0; i < count; i++)
			{
				writer.method_9((short)formats.method_4(i));
				column++;
			}
			writer.method_9((short)(column - 1));
		}
		formats.method_7();
	}
}

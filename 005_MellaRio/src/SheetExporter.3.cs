/*
 * Turns a pivot-style table into chart series and prepares the sheet's cells and styles for
 * export. ExportTable, ExportAll and ExportCompact each return at once when workbook.Body.amdo is
 * null; otherwise they run the same chain of preparation steps (index map, lookup tables, outline
 * roots, buffers, bounds) in a fixed order. ExportRows then fills context.rpe() with series: each
 * series gets a values range, a categories range and a name reference built by FormatRangeRef,
 * plus cached label and value lists taken from workbook groups and rowRecords. CacheCells and
 * PopulateStyles work on the block bounded by workbook's row and column fields, with CacheCells
 * reading cell statuses before PopulateStyles replaces each cell's style.
 */
using System.Collections;
using System.Text;

internal partial class SheetExporter
{
	/// <summary>
	/// Walks all footer entries except the last, counting those where qnk() or qov() is false, and
	/// returns the index of the entry that pushes the count past limit. For example, with limit 0
	/// and the first qualifying entry at index 2, it returns 2. If no entry gets that far it
	/// returns the footer count minus one, which is -1 when there are no footers.
	/// </summary>
	int CountFilledColumns(int limit)
	{
		int filled = 0;
		int index = 0;
		while (index < workbook.Footers().aqsv() - 1)
		{
			if (!workbook.Footers().aqsu(index).qnk() || !workbook.Footers().aqsu(index).qov())
			{
				filled++;
				if (filled > limit)
				{
					return index;
				}
			}
			index++;
		}
		return workbook.Footers().aqsv() - 1;
	}

	/// <summary>
	/// Any flag without a case, including the default, maps to 1. The values are not in case order:
	/// Max maps to 256 while Min maps to 16.
	/// </summary>
	ushort ToBitMask(CellFlag flag)
	{
		ushort mask = 1;
		switch (flag)
		{
			case CellFlag.Sum:
				mask = 2;
				break;
			case CellFlag.Count:
				mask = 4;
				break;
			case CellFlag.Average:
				mask = 8;
				break;
			case CellFlag.Max:
				mask = 256;
				break;
			case CellFlag.Min:
				mask = 16;
				break;
			case CellFlag.Product:
				mask = 32;
				break;
			case CellFlag.CountNums:
				mask = 64;
				break;
			case CellFlag.StdDev:
				mask = 128;
				break;
			case CellFlag.StdDevP:
				mask = 512;
				break;
			case CellFlag.Var:
				mask = 1024;
				break;
			case CellFlag.VarP:
				mask = 2048;
				break;
			case CellFlag.Custom:
				mask = 4096;
				break;
		}
		return mask;
	}

	internal void ExportTable(WorkbookContext2 context, string sheetName)
	{
		if (workbook.Body.amdo == null)
		{
			return;
		}
		// These steps run in the same order as in ExportAll and ExportCompact, and ExportRows
		// comes only after ComputeBounds.
		columnIndexMap = BuildIndexMap(-1);
		BuildLookupTables();
		BuildOutlineRoots();
		InitBuffers();
		ComputeBounds();
		ExportRows(context, sheetName);
	}

	internal void ExportRows(WorkbookContext2 context, string sheetName)
	{
		int separatorKey = 17;
		// The special branches run only when headers or footers are missing. Headers present with
		// no footers, or footers absent with headers present, fall through to the per-column-field
		// loop below.
		if (workbook.Headers().aqsv() == 0 || workbook.Footers().aqsv() == 0)
		{
			if (workbook.DataRecords().aqsv() == 0)
			{
				// With no data records, all existing series are cleared and nothing is built.
				context.rpe().Clear();
				return;
			}
			if (workbook.Headers().aqsv() == 0)
			{
				if (workbook.Footers().aqsv() == 0)
				{
					// When more than one series exists, aksc is called with 1 and Count - 1, and
					// from then on only index 0 is used. An existing first series is reused, and
					// one is added only when none exists.
					if (context.rpe().Count > 1)
					{
						context.rpe().aksc(1, context.rpe().Count - 1);
					}
					RangeCell single;
					CellRange4 dataRange = workbook.gcd();
					string dataRef = FormatRangeRef(true, sheetName, dataRange.aedv, dataRange.aedx, dataRange.aedw, dataRange.aedy);
					if (context.rpe().Count >= 1)
					{
						single = context.rpe().aksa(0);
						single.SetFormula(dataRef);
					}
					else
					{
						context.rpe().aksc(dataRef, true);
						single = context.rpe().aksa(0);
					}
					// Categories and name both point at the row just above the data range. The
					// category reference spans the data columns, while the name reference, with
					// isRange false, covers only its first cell.
					single.SetComment(FormatRangeRef(true, sheetName, dataRange.aedv - 1, dataRange.aedx, dataRange.aedv - 1, dataRange.aedy));
					single.SetFormulaText(FormatRangeRef(false, sheetName, dataRange.aedv - 1, dataRange.aedx, dataRange.aedv - 1, dataRange.aedy));
					return;
				}

				if (context.rpe().Count > 1)
				{
					context.rpe().aksc(1, context.rpe().Count - 1);
				}
				CellRange4 valueRange = workbook.gcd();
				CellRange4 categoryRange = workbook.gcc();
				string valueRef = FormatRangeRef(true, sheetName, valueRange.aedv, valueRange.aedx, valueRange.aedw, valueRange.aedy);
				RangeCell series;
				if (context.rpe().Count >= 1)
				{
					series = context.rpe().aksa(0);
					series.SetFormula(valueRef);
				}
				else
				{
					context.rpe().aksc(valueRef, true);
					series = context.rpe().aksa(0);
				}
				// Categories use the value rows but the category area's columns.
				series.SetComment(FormatRangeRef(true, sheetName, valueRange.aedv, categoryRange.aedx, valueRange.aedw, categoryRange.aedy));
				series.SetFormulaText(FormatRangeRef(false, sheetName, valueRange.aedv - 1, valueRange.aedx, valueRange.aedv - 1, valueRange.aedy));
				ArrayList labelParts = new ArrayList();
				ArrayList labels = new ArrayList();
				ArrayList values = new ArrayList();
				// Groups that are valid, locked or totals are skipped. Each label is built from
				// the group's levels starting at RecordId. Parts are collected innermost-last with
				// a separator after each non-final part, then reversed. For example, parts [A,
				// sep, B] become "BsepA".
				for (int groupIndex = 0; groupIndex < workbook.Groups.Count; groupIndex++)
				{
					Record2 group = new Record2((int[])workbook.Groups[groupIndex]);
					if (group.IsValid() || group.IsLocked() || group.Kind == CellFlag.Total)
					{
						continue;
					}
					for (int level = group.RecordId; level < group.Offset; level++)
					{
						int itemIndex = group.Payload[level];
						CellRef item = workbook.Footers().aqsu(level).qmr().qlu(itemIndex);
						if (item.ofm() == null)
						{
							continue;
						}
						if (group.RecordId + 1 != workbook.Footers().aqsv())
						{
							labelParts.Add(item.ofm().ToString());
							labelParts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
						}
						else
						{
							labelParts.Add(item.ofm().ToString());
							labels.Add(ConcatenateReversed(labelParts));
							labelParts = new ArrayList();
						}
					}
				}
				series.GetCommentValue().__n5feceb66ffc86f38d952786c(labels);
				// Only leaf records give values: blanks, totals and records whose Offset differs
				// from the footer count are skipped. Records with no shared-string cell add
				// nothing, so the values list can be shorter than rowRecords.
				for (int recordIndex = 0; recordIndex < rowRecords.Count; recordIndex++)
				{
					Record2 record = (Record2)rowRecords[recordIndex];
					if (record.Kind == CellFlag.Blank || record.Offset != workbook.Footers().aqsv() || record.Kind == CellFlag.Total)
					{
						continue;
					}
					PivotField2 cell = LookupSharedString(record, null);
					ArrayList matches = CollectMatches(record.Items, record, mode == LayoutMode.Outline, workbook.Footers());
					if (cell == null)
					{
						continue;
					}
					object value = EvaluateBinding(null, null, matches, true, cell, 0, null);
					value = NormalizeValue(value);
					values.Add(value);
				}
				series.GetFormula().__n5feceb66ffc86f38d952786c(values);
				return;
			}
		}

		CellRange4 categoryArea = workbook.gcc();
		CellRange4 valueArea = workbook.gcd();
		CellRange4 nameArea = workbook.gcb();
		ArrayList columnFields = workbook.ColumnFieldList;
		int seriesIndex = 0;
		// Only fields with field[2] > 0 and field[1] == 0 become series. seriesIndex counts only
		// those fields, so series slots stay packed, while column offsets still use fieldIndex.
		// For example, if field 0 is skipped, field 1 fills series 0 from column aedx + 1.
		for (int fieldIndex = 0; fieldIndex < columnFields.Count; fieldIndex++)
		{
			ArrayList fieldValues = new ArrayList();
			int[] field = (int[])columnFields[fieldIndex];
			Record2 fieldRecord = new Record2(field);
			if (field[2] <= 0 || field[1] != 0)
			{
				continue;
			}
			RangeCell fieldSeries;
			string fieldRef = FormatRangeRef(true, sheetName, valueArea.aedv, valueArea.aedx + fieldIndex, valueArea.aedw, valueArea.aedx + fieldIndex);
			if (seriesIndex < context.rpe().Count)
			{
				fieldSeries = context.rpe().aksa(seriesIndex);
				fieldSeries.SetFormula(fieldRef);
			}
			else
			{
				context.rpe().aksc(fieldRef, true);
				fieldSeries = context.rpe().aksa(seriesIndex);
			}
			// The category range starts one row lower unless there are no footers or the only
			// header has qmo == -2.
			if (workbook.Footers().aqsv() == 0 || (workbook.Headers().aqsv() == 1 && workbook.Headers().aqsu(0).qmo == -2))
			{
				fieldSeries.SetComment(FormatRangeRef(true, sheetName, categoryArea.aedv, categoryArea.aedx, categoryArea.aedw, categoryArea.aedy));
			}
			else
			{
				fieldSeries.SetComment(FormatRangeRef(true, sheetName, categoryArea.aedv + 1, categoryArea.aedx, categoryArea.aedw, categoryArea.aedy));
			}
			fieldSeries.SetFormulaText(FormatRangeRef(true, sheetName, nameArea.aedv, nameArea.aedx + fieldIndex, nameArea.aedw, nameArea.aedx + fieldIndex));
			StringBuilder seriesName = new StringBuilder();
			// The name joins each header level's item with the separator between levels. Levels
			// with no item value fall back to the data record named by item.oez.qmo when that
			// index is in range.
			for (int level = 0; level < fieldRecord.Offset; level++)
			{
				int itemIndex = fieldRecord.Payload[level];
				CellRef item = workbook.Headers().aqsu(level).qmr().qlu(itemIndex);
				if (item.ofm() != null)
				{
					seriesName.Append(item.ofm().ToString());
					if (fieldRecord.Offset > 0 && level != fieldRecord.Offset - 1)
					{
						seriesName.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
					}
				}
				else if (item.oez != null && item.oez.qmo < workbook.DataRecords().aqsv())
				{
					seriesName.Append(workbook.DataRecords().aqsu(item.oez.qmo).qnp());
				}
			}
			fieldSeries.formulaText = seriesName.ToString();
			ArrayList fieldLabelParts = new ArrayList();
			ArrayList fieldLabels = new ArrayList();
			for (int groupIndex = 0; groupIndex < workbook.Groups.Count; groupIndex++)
			{
				Record2 group = new Record2((int[])workbook.Groups[groupIndex]);
				if (group.IsValid() || group.IsLocked() || group.Kind == CellFlag.Total)
				{
					continue;
				}
				for (int level = group.RecordId; level < group.Offset; level++)
				{
					int itemIndex = group.Payload[level];
					CellRef item = workbook.Footers().aqsu(level).qmr().qlu(itemIndex);
					if (item.ofm() == null)
					{
						continue;
					}
					if (group.RecordId + 1 != workbook.Footers().aqsv())
					{
						fieldLabelParts.Add(item.ofm().ToString());
						fieldLabelParts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
					}
					else
					{
						fieldLabelParts.Add(item.ofm().ToString());
						fieldLabels.Add(ConcatenateReversed(fieldLabelParts));
						fieldLabelParts = new ArrayList();
					}
				}
			}
			fieldSeries.GetCommentValue().__n5feceb66ffc86f38d952786c(fieldLabels);
			for (int recordIndex = 0; recordIndex < rowRecords.Count; recordIndex++)
			{
				Record2 record = (Record2)rowRecords[recordIndex];
				if (record.Kind == CellFlag.Blank || record.Offset != workbook.Footers().aqsv() || record.Kind == CellFlag.Total)
				{
					continue;
				}
				// columnRecords is indexed by fieldIndex, not seriesIndex, so it must hold an
				// entry for every field index that reaches this point.
				Record2 columnRecord = (Record2)columnRecords[fieldIndex];
				PivotField2 cell = LookupSharedString(record, columnRecord);
				ArrayList matches = CollectMatches(record.Items, columnRecord, mode == LayoutMode.Tabular, workbook.Headers());
				if (cell == null)
				{
					continue;
				}
				object value = EvaluateBinding(null, null, matches, true, cell, fieldIndex, columnRecord);
				value = NormalizeValue(value);
				fieldValues.Add(value);
			}
			fieldSeries.GetFormula().__n5feceb66ffc86f38d952786c(fieldValues);
			seriesIndex++;
		}
	}

	/// <summary>
	/// Reverses the order of the parts, not the characters within them. An empty list gives an
	/// empty string.
	/// </summary>
	string ConcatenateReversed(ArrayList parts)
	{
		StringBuilder builder = new StringBuilder();
		for (int index = parts.Count - 1; index >= 0; index--)
		{
			string part = (string)parts[index];
			builder.Append(part);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Produces "=" + sheetName + "!" + the start cell, and appends ":" + the end cell only when
	/// isRange is true. Cell text comes from DateConverter.avft. The sheet name is inserted exactly
	/// as passed in.
	/// </summary>
	string FormatRangeRef(bool isRange, string sheetName, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append('=');
		builder.Append(sheetName);
		builder.Append('!');
		builder.Append(DateConverter.avft(firstRow, firstColumn));
		if (isRange)
		{
			builder.Append(':');
			builder.Append(DateConverter.avft(lastRow, lastColumn));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Records, for each styled cell in the block, its status under a key of row and column offsets
	/// from the block's top-left corner joined by a separator. Only the first status for each key
	/// is kept.
	/// </summary>
	void CacheCells()
	{
		int separatorKey = 12;
		CellStyle5 style = null;
		KeyIndex.Clear();
		int rowOffset = 0;
		int columnOffset = 0;
		SheetContext3 sheet = workbook.Context.tke.lnk().afnx();
		for (int row = workbook.CaretRow; row <= workbook.ColumnLeft; row++)
		{
			for (int column = workbook.EndRow; column <= workbook.EndColumn; column++)
			{
				CellValue8 cell = cellGrid.agqd(row, column);
				// When the status is outside the sheet's style list, style keeps the value from
				// the previous cell.
				if (cell.GetStatus() >= 0 && cell.GetStatus() < sheet.tea().Count)
				{
					style = sheet.tea().aayo(cell.GetStatus());
				}
				// A cell counts as styled only when apcu() is non-null and either apcr() is
				// non-zero or apcu() is non-empty.
				if ((style.apcr() != 0 || style.apcu() != "") && style.apcu() != null)
				{
					rowOffset = row - workbook.CaretRow;
					columnOffset = column - workbook.EndRow;
					string key = string.Concat(rowOffset, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey), columnOffset);
					if (!KeyIndex.ContainsKey(key))
					{
						KeyIndex.Add(key, cell.GetStatus());
					}
				}
			}
		}
	}

	internal void ExportAll()
	{
		if (workbook.Body.amdo == null)
		{
			return;
		}
		// CacheCells must run before PopulateStyles, because PopulateStyles replaces every cell's
		// style. HasLinks is set only after the full chain completes.
		CacheCells();
		ApplyRowOutlineLevels();
		PopulateStyles();
		columnIndexMap = BuildIndexMap(-1);
		BuildLookupTables();
		BuildOutlineRoots();
		InitBuffers();
		ComputeBounds();
		WriteRows();
		InitializeLayout();
		Process();
		CopyCellValues();
		WriteAllRows();
		workbook.HasLinks = true;
	}

	internal void ExportCompact()
	{
		if (workbook.Body.amdo == null)
		{
			return;
		}
		// Unlike the other entry points, this one builds its map with BuildRecordTable and stops
		// after ComputeBounds, so no rows are written.
		columnIndexMap = BuildRecordTable();
		BuildLookupTables();
		BuildOutlineRoots();
		InitBuffers();
		ComputeBounds();
	}

	void PopulateStyles()
	{
		// Both cell caches are cleared first. Only cells that already exist, looked up with
		// agqe(..., false), get a fresh style. Empty positions are left alone.
		workbook.Cells = null;
		workbook.CellsCopy = null;
		for (int row = workbook.StartRow; row <= workbook.ColumnLeft; row++)
		{
			for (int column = workbook.EndRow; column <= workbook.EndColumn; column++)
			{
				CellValue8 cell = workbook.Context.tke.lnm().agqe(row, column, false);
				if (cell != null)
				{
					cell.Locate(new CellStyle5(workbook.Context.tke.lnj()));
				}
			}
		}
		if (workbook.Margins().aqsv() <= 0)
		{
			return;
		}
		// The margin area covers the margin count of rows ending two rows above StartRow, and two
		// columns starting at EndRow. For example, with StartRow 10 and three margins, rows 6 to 8
		// are restyled.
		int firstRow = workbook.StartRow - workbook.Margins().aqsv() - 1;
		int lastRow = workbook.StartRow - 2;
		int firstColumn = workbook.EndRow;
		int lastColumn = workbook.EndRow + 1;
		for (int row = firstRow; row <= lastRow; row++)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				CellValue8 cell = workbook.Context.tke.lnm().agqe(row, column, false);
				if (cell != null)
				{
					cell.Locate(new CellStyle5(workbook.Context.tke.lnj()));
				}
			}
		}
	}
}

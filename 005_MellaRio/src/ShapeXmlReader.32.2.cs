/*
 * Turns text values read from markup into spreadsheet records and enum values. The two Apply
 * methods parse formula text and A1-style addresses into array, shared and cell formula records
 * and store them on a worksheet, converting one-based row numbers to zero-based indices along the
 * way. The Parse methods map attribute strings to validation, alert, operator and filter enums and
 * to address lists. Three of them fill their lookup dictionaries on ElementIndexTable the first
 * time they run and reuse them afterwards. ApplyCellFormula reads the shared formula at its index,
 * so that index must be registered first.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
	#region Methods

	/// <summary>
	/// Builds an array record from the formula and attaches it, with the given format index, to the
	/// cells that the range text names. The range can be either "A1:C4" style or a single cell; a
	/// single cell gives a one-cell record.
	/// </summary>
	private void ApplyRangeFormula(XlsWorksheet sheet, string formula, string range, int xfIndex)
	{
		if (sheet == null)
			throw new ArgumentNullException("sheet");
		if (formula == null)
			throw new ArgumentNullException("formula");
		if (range == null)
			throw new ArgumentNullException("range");

		RangeRecord record = (RangeRecord)RecordFactory.GetRecord(TBIFFRecord.Array);
		formula = UtilityMethods.ReplaceFormulaString(formula);
		// The formula text is normalized first and then parsed against the sheet.
		record.SetFormula(formulaUtil.ParseFormula(formula, sheet, null));

		string firstRow = null;
		string firstColumn = null;
		string lastRow = null;
		string lastColumn = null;
		if (formulaUtil.IsCellRange(range, false, out firstRow, out firstColumn, out lastRow, out lastColumn))
		{
			// Row text is one-based, so "A3" gives row index 2; column letters are likewise
			// reduced by one after the letter lookup.
			record.SetFirstRow(Convert.ToInt32(firstRow) - 1);
			record.SetFirstColumn(CellRangeParser.GetIndexByLetter(firstColumn) - 1);
			record.SetLastRow(Convert.ToInt32(lastRow) - 1);
			record.SetFirstRow(CellRangeParser.GetIndexByLetter(lastColumn) - 1);
		}
		else
		{
			int row = 0;
			int column = 0;
			CellRangeParser.ParseCellIndex(range, out row, out column);
			record.SetFirstRow(row - 1);
			record.SetFirstColumn(column - 1);
			record.SetLastRow(row - 1);
			record.SetFirstRow(column - 1);
		}

		// The same range text selects the target cells; the cast expects the indexer to return an
		// XlsRange.
		XlsRange cells = (XlsRange)sheet.AllocatedRange[range];
		cells.SetFormulaRecord(record, xfIndex);
	}

	/// <summary>
	/// A shared formula is registered only when both range and formula are given; the formula cell
	/// is then built from the shared formula at sharedIndex in every case. A call without range or
	/// formula therefore needs an earlier call to have stored that index, or the list lookup fails.
	/// </summary>
	private void ApplyCellFormula(XlsWorksheet sheet, string formula, string range, uint sharedIndex, int row, int column, int xfIndex, bool calculateOnLoad)
	{
		XlsCellRecordCollection cellCollection = sheet.CellRecords;
		bool isShared = false;
		if (range != null && formula != null)
		{
			string firstRow = null;
			string firstColumn = null;
			string lastRow = null;
			string lastColumn = null;
			SharedFormulaRecord sharedFormula = (SharedFormulaRecord)RecordFactory.GetRecord(TBIFFRecord.SharedFormula2);
			// A range is tried first, then a single cell, whose last row and column are set equal
			// to the first so that it forms a one-cell region.
			if (!(isShared = formulaUtil.IsCellRange(range, false, out firstRow, out firstColumn, out lastRow, out lastColumn)))
			{
				if ((isShared = FormulaUtil.IsCell(range, false, out firstRow, out firstColumn)))
				{
					lastRow = firstRow;
					lastColumn = firstColumn;
				}
			}
			if (isShared)
			{
				// Unlike ApplyRangeFormula, these bounds are stored as parsed, without subtracting
				// one.
				int firstRowIndex = Convert.ToInt32(firstRow);
				int firstColumnIndex = CellRangeParser.GetIndexByLetter(firstColumn);
				sharedFormula.SetFirstRow(firstRowIndex);
				sharedFormula.SetFirstColumn(firstColumnIndex);
				sharedFormula.SetLastRow(Convert.ToInt32(lastRow));
				sharedFormula.SetFirstRow(CellRangeParser.GetIndexByLetter(lastColumn));
				formula = UtilityMethods.ReplaceFormulaString(formula);
				// The shared formula is parsed relative to the cell's own row and column.
				sharedFormula.SetFormula(formulaUtil.ParseFormula(formula, row, column, sheet));
				cellCollection.Table.SetSharedFormula(0, (int)sharedIndex, sharedFormula);
			}
		}

		FormulaRecord tcell = (FormulaRecord)RecordFactory.GetRecord(TBIFFRecord.Formula);
		SharedFormulaRecord actualCell = cellCollection.Table.GetSharedFormulas()[(int)sharedIndex];
		// Tokens come from the stored shared formula, evaluated at this cell's zero-based
		// position.
		tcell.SetTokens(FormulaUtil.ParsePTGs(actualCell, sheet.ParentWorkbook, row - 1, column - 1));
		tcell.SetRow(row - 1);
		tcell.SetColumn(column - 1);
		tcell.SetExtendedFormatIndex((ushort)xfIndex);
		tcell.SetCalculateOnLoad(calculateOnLoad);
		tcell.SharedFormulaIndex = (int)sharedIndex;
		// The flag is set only when this call registered the shared formula itself.
		if (isShared)
		{
			tcell.SharedFormulaFlag = 1;
		}
		// The record holds zero-based coordinates, but the collection is keyed by the one-based
		// row and column passed in.
		cellCollection.SetCellRecord(row, column, tcell);
	}

	/// <summary>
	/// The lookup is case-sensitive; null or empty names throw ArgumentNullException and unknown
	/// names throw ArgumentOutOfRangeException.
	/// </summary>
	private CellDataType ParseCellDataType(string name)
	{
		if (name == null || name == string.Empty)
			throw new ArgumentNullException("name");

		// The map is built once and kept in a static field shared by all readers.
		if (ElementIndexTable.cellDataTypeMap == null)
		{
			Dictionary<string, int> temp = new Dictionary<string, int>(8);
			temp.Add("custom", 0);
			temp.Add("date", 1);
			temp.Add("decimal", 2);
			temp.Add("list", 3);
			temp.Add("any", 4);
			temp.Add("textLength", 5);
			temp.Add("time", 6);
			temp.Add("user", 7);

			ElementIndexTable.cellDataTypeMap = temp;
		}

		int typeId;
		if (ElementIndexTable.cellDataTypeMap.TryGetValue(name, out typeId))
		{
			switch (typeId)
			{
				case 0:
					return CellDataType.Formula;

				case 1:
					return CellDataType.Date;

				case 2:
					return CellDataType.Decimal;

				case 3:
					return CellDataType.User;

				case 4:
					return CellDataType.Any;

				case 5:
					return CellDataType.TextLength;

				case 6:
					return CellDataType.Time;

				case 7:
					return CellDataType.Integer;
			}
		}

		throw new ArgumentOutOfRangeException("name");
	}

	/// <summary>
	/// Matching is exact and case-sensitive; an empty string throws ArgumentNullException and any
	/// other unknown value throws ArgumentOutOfRangeException.
	/// </summary>
	private AlertStyleType ParseAlertStyle(string name)
	{
		if (name == null)
			throw new ArgumentNullException("name");

		if (name == "information")
		{
			return AlertStyleType.Info;
		}
		else if (name == "warning")
		{
			return AlertStyleType.Warning;
		}
		else if (name == "stop")
		{
			return AlertStyleType.Stop;
		}
		else if (name == string.Empty)
			throw new ArgumentNullException("name");

		throw new ArgumentOutOfRangeException("name");
	}

	/// <summary>
	/// This uses the same lazy-map pattern as ParseCellDataType, with operatorMap as the shared
	/// cache.
	/// </summary>
	private ValidationComparisonOperator ParseComparisonOperator(string name)
	{
		if (name == null || name == string.Empty)
			throw new ArgumentNullException("name");

		if (ElementIndexTable.operatorMap == null)
		{
			Dictionary<string, int> temp = new Dictionary<string, int>(8);
			temp.Add("between", 0);
			temp.Add("equal", 1);
			temp.Add("greater", 2);
			temp.Add("geq", 3);
			temp.Add("less", 4);
			temp.Add("leq", 5);
			temp.Add("notBetween", 6);
			temp.Add("notEqual", 7);

			ElementIndexTable.operatorMap = temp;
		}

		int typeId;
		if (ElementIndexTable.operatorMap.TryGetValue(name, out typeId))
		{
			switch (typeId)
			{
				case 0:
					return ValidationComparisonOperator.Between;

				case 1:
					return ValidationComparisonOperator.Equal;

				case 2:
					return ValidationComparisonOperator.Greater;

				case 3:
					return ValidationComparisonOperator.GreaterOrEqual;

				case 4:
					return ValidationComparisonOperator.Less;

				case 5:
					return ValidationComparisonOperator.LessOrEqual;

				case 6:
					return ValidationComparisonOperator.NotBetween;

				case 7:
					return ValidationComparisonOperator.NotEqual;
			}
		}

		throw new ArgumentOutOfRangeException("name");
	}

	/// <summary>
	/// Splits on single spaces, so "A1 B2:C3" yields two addresses. Doubled spaces produce an empty
	/// piece, which ParseAddress rejects with ArgumentNullException.
	/// </summary>
	private TAddr[] ParseAddressList(string text)
	{
		if (text == null || text == string.Empty)
			throw new ArgumentNullException("text");

		string[] addresses = text.Split(' ');
		List<TAddr> ranges = new List<TAddr>();
		foreach (var line in addresses)
		{
			string data = line;
			ranges.Add(ParseAddress(data));
		}
		return ranges.ToArray();
	}

	/// <summary>
	/// Single-cell text is checked before range text. Text that matches neither returns a default
	/// TAddr rather than throwing. "C5" gives row 4 for both the first and the last row.
	/// </summary>
	private TAddr ParseAddress(string text)
	{
		if (text == null || text == string.Empty)
			throw new ArgumentNullException("text");

		string firstRow = string.Empty;
		string firstColumn = string.Empty;
		string lastRow = string.Empty;
		string lastColumn = string.Empty;

		TAddr range = new TAddr();
		if (FormulaUtil.IsCell(text, false, out firstRow, out firstColumn))
		{
			int row = Convert.ToInt32(firstRow) - 1;
			int column = CellRangeParser.GetIndexByLetter(firstColumn) - 1;
			range = new TAddr(row, column, row, column);
		}
		else if (formulaUtil.IsCellRange(text, false, out firstRow, out firstColumn, out lastRow, out lastColumn))
		{
			// Non-digit characters in the range's row text are stripped before conversion, because
			// Convert.ToInt32 accepts only the number.
			if (!Regex.IsMatch(firstRow, "^[0-9]+$"))
			{
				for (int i = 0; i < firstRow.Length; i++)
				{
					char c = firstRow[i];
					if (c < '0' || c > '9')
						firstRow = firstRow.Remove(i, 1);
				}
			}
			if (!Regex.IsMatch(lastRow, "^[0-9]+$"))
			{
				for (int i = 0; i < lastRow.Length; i++)
				{
					char c = lastRow[i];
					if (c < '0' || c > '9')
						lastRow = lastRow.Remove(i, 1);
				}
			}

			int firstRowIndex = Convert.ToInt32(firstRow) - 1;
			int firstColumnIndex = CellRangeParser.GetIndexByLetter(firstColumn) - 1;
			int lastRowIndex = Convert.ToInt32(lastRow) - 1;
			int lastColumnIndex = CellRangeParser.GetIndexByLetter(lastColumn) - 1;
			range = new TAddr(firstRowIndex, firstColumnIndex, lastRowIndex, lastColumnIndex);
		}
		return range;
	}

	/// <summary>
	/// A null name throws ArgumentOutOfRangeException here, not ArgumentNullException.
	/// </summary>
	private FilterConditionType ParseFilterCondition(string name)
	{
		if (name == null)
			throw new ArgumentOutOfRangeException("name");

		if (ElementIndexTable.conditionTypeMap == null)
		{
			Dictionary<string, int> temp = new Dictionary<string, int>(6);
			temp.Add("equal", 0);
			temp.Add("greater", 1);
			temp.Add("geq", 2);
			temp.Add("less", 3);
			temp.Add("leq", 4);
			// Keys are case-sensitive, so only lowercase "notequal" matches, unlike "notEqual" in
			// the operator map.
			temp.Add("notequal", 5);

			ElementIndexTable.conditionTypeMap = temp;
		}

		int typeId;
		if (ElementIndexTable.conditionTypeMap.TryGetValue(name, out typeId))
		{
			switch (typeId)
			{
				case 0:
					return FilterConditionType.Equal;

				case 1:
					return FilterConditionType.Greater;

				case 2:
					return FilterConditionType.GreaterOrEqual;

				case 3:
					return FilterConditionType.Less;

				case 4:
					return FilterConditionType.LessOrEqual;

				case 5:
					return FilterConditionType.NotEqual;
			}
		}

		throw new ArgumentOutOfRangeException("name");
	}

	#endregion Methods
}

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Stores a formula's cached result on sheet in the form that cellType names, at the given row
	/// and column. A null value throws NullReferenceException before any write, and a cellType that
	/// none of the four cases match writes nothing.
	/// </summary>
	private void SetFormulaValue(MellaRio.Core.IInternalWorksheet sheet, AttributePairWriter.CellType cellType, string value, int row, int column)
	{
		if (value == null)
		{
			throw new System.NullReferenceException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		switch (cellType)
		{
		case AttributePairWriter.CellType.Boolean:
			// XmlConvert.ToBoolean accepts "true", "false", "1" or "0", with surrounding
			// whitespace, and throws FormatException for any other text.
			sheet.SetFormulaBoolValue(row, column, System.Xml.XmlConvert.ToBoolean(value));
			break;
		case AttributePairWriter.CellType.Error:
			sheet.SetFormulaErrorValue(row, column, value);
			break;
		case AttributePairWriter.CellType.Number:
		{
			double result;
			// The invariant-culture Float test only picks the branch, so text that fails it, such
			// as "abc", is stored as a string result instead of throwing.
			if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
			{
				sheet.SetFormulaNumberValue(row, column, System.Xml.XmlConvert.ToDouble(value));
			}
			else
			{
				sheet.SetFormulaStringValue(row, column, value);
			}
			break;
		}
		case AttributePairWriter.CellType.String:
			sheet.SetFormulaStringValue(row, column, value);
			break;
		}
	}

	/// <summary>
	/// Builds an Array record from formula, sets its bounds from range, and attaches it to the
	/// range at that address in sheet.AllocatedRange at position index. Each of sheet, formula and
	/// range must be non-null or ArgumentNullException is thrown.
	/// </summary>
	private void SetFormulaAt(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, string formula, string range, int index)
	{
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		if (formula == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		if (range == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		ArrayFormulaRecord tFormula = (ArrayFormulaRecord)RecordFactory2.npt(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array);
		// The formula text goes through UtilityMethods.buc before asme.cmh gets it with sheet and
		// a null third argument, and the record is given that result.
		formula = MellaRio.Core.Spreadsheet.UtilityMethods.buc(formula);
		tFormula.__n5feceb66ffc86f38d952786c(asme.cmh(formula, sheet, null));
		string text = default(string);
		string text2 = default(string);
		string text3 = default(string);
		string text4 = default(string);
		// When asme.cmh returns false, range is handed to the two-out overload of AddressHelper.kr
		// instead. Both pairs of bounds are then taken from that one pair of values.
		if (!asme.cmh(range, false, out text, out text2, out text3, out text4))
		{
			int num = default(int);
			int num2 = default(int);
			AddressHelper.kr(range, out num, out num2);
			// The values taken from range are 1-based and are stored minus one, so 1 is stored as
			// 0.
			tFormula.__n4e07408562bedb8b60ce05c1(num - 1);
			tFormula.__nd4735e3a265e16eee03f5971(num2 - 1);
			tFormula.__n6b86b273ff34fce19d6b804e(num - 1);
			tFormula.__n4e07408562bedb8b60ce05c1(num2 - 1);
		}
		else
		{
			// Convert.ToInt32 throws FormatException if text or text3 holds anything but an
			// integer.
			tFormula.__n4e07408562bedb8b60ce05c1(System.Convert.ToInt32(text) - 1);
			tFormula.__nd4735e3a265e16eee03f5971(AddressHelper.kr(text2) - 1);
			tFormula.__n6b86b273ff34fce19d6b804e(System.Convert.ToInt32(text3) - 1);
			tFormula.__n4e07408562bedb8b60ce05c1(AddressHelper.kr(text4) - 1);
		}
		// The cast throws InvalidCastException if the indexer returns an object that is not an
		// XlsRange.
		MellaRio.Core.Spreadsheet.XlsRange xlsRange = (MellaRio.Core.Spreadsheet.XlsRange)sheet.AllocatedRange[range];
		xlsRange.apx(tFormula, index);
	}

	/// <summary>
	/// Adds a Formula record at row and column, whose content comes from the SharedFormula2 entry
	/// at formulaIndex in the sheet's cell table. When range and formula are both given and range
	/// parses, a new SharedFormula2 record is built and stored at that index first, so the read
	/// that follows returns it. Otherwise the entry at formulaIndex must already be in the table.
	/// Row and column are 1-based and are stored minus one in the record.
	/// </summary>
	private void AddFormulaCell(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, string formula, string range, uint formulaIndex, int row, int column, int options, bool calculate)
	{
		MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cellRecords = sheet.CellRecords;
		bool flag = false;
		if (range != null && formula != null)
		{
			CellRange8 tSharedFormula = (CellRange8)RecordFactory2.npt(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.SharedFormula2);
			string text = default(string);
			string text2 = default(string);
			string text3 = default(string);
			string text4 = default(string);
			// range is tried first in the two-corner form. If that fails, it is tried as one cell,
			// and that pair is copied into the second corner so that both corners are equal.
			flag = asme.cmh(range, false, out text, out text2, out text3, out text4);
			if (!flag)
			{
				flag = MellaRio.Core.Spreadsheet.FormulaUtil.IsCell(range, false, out text, out text2);
				if (flag)
				{
					text3 = text;
					text4 = text2;
				}
			}
			if (flag)
			{
				// Unlike SetFormulaAt, these bounds are stored as parsed, with no minus one.
				int num = System.Convert.ToInt32(text);
				int num2 = AddressHelper.kr(text2);
				tSharedFormula.__n4e07408562bedb8b60ce05c1(num);
				tSharedFormula.__nd4735e3a265e16eee03f5971(num2);
				tSharedFormula.__n6b86b273ff34fce19d6b804e(System.Convert.ToInt32(text3));
				tSharedFormula.__n4e07408562bedb8b60ce05c1(AddressHelper.kr(text4));
				formula = MellaRio.Core.Spreadsheet.UtilityMethods.buc(formula);
				// Here the formula is converted with row and column, where SetFormulaAt passes
				// sheet and null.
				tSharedFormula.__n5feceb66ffc86f38d952786c(asme.cmh(formula, row, column, sheet));
				CellRecordTable record = cellRecords.Table;
				// The shared record is written at position (0, formulaIndex) of the table, which
				// is the slot that the next lookup reads.
				record.__n5feceb66ffc86f38d952786c(0, (int)formulaIndex, tSharedFormula);
			}
		}
		FormulaRecord4 tFormula2 = (FormulaRecord4)RecordFactory2.npt(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula);
		CellRange8 tExcelFormula2 = cellRecords.Table.azup()[(int)formulaIndex];
		// The conversion is given the zero-based position, row - 1 and column - 1.
		tFormula2.vjj(MellaRio.Core.Spreadsheet.FormulaUtil.cmh(tExcelFormula2, sheet.ParentWorkbook, row - 1, column - 1));
		tFormula2.__n4e07408562bedb8b60ce05c1(row - 1);
		tFormula2.__n4b227777d4dd1fc61c6f884f(column - 1);
		// The cast keeps only the low 16 bits of options, so 65537 is stored as 1.
		tFormula2.__n6b86b273ff34fce19d6b804e((ushort)options);
		tFormula2.vjo(calculate);
		tFormula2.vjg = (int)formulaIndex;
		// vjh is set to 1 only when a shared record was built in this call. Otherwise it keeps the
		// value the factory gave it.
		if (flag)
		{
			tFormula2.vjh = 1;
		}
		// The record is added under the 1-based row and column that the caller passed.
		cellRecords.eqn(row, column, tFormula2);
	}

	/// <summary>
	/// Maps text to a CellDataType in two steps: a string key gives an integer in
	/// LookupTables2.bcyc, and a switch turns that integer into the enum. The dictionary is built
	/// on the first call and reused by later calls. Null or empty text throws
	/// ArgumentNullException, and an unknown key throws ArgumentOutOfRangeException. The default
	/// comparer makes the lookup case-sensitive.
	/// </summary>
	private MellaRio.CellDataType ParseCellDataType(string value)
	{
		if (value == null || value == string.Empty)
		{
			throw new System.ArgumentNullException("A");
		}
		if (LookupTables2.bcyc == null)
		{
			// The capacity of 8 matches the eight entries. Dictionary.Add throws ArgumentException
			// on a duplicate key, so all eight keys must differ.
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), 7);
			LookupTables2.bcyc = dictionary;
		}
		int index = default(int);
		if (!LookupTables2.bcyc.TryGetValue(value, out index))
		{
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("9", 1));
		}
		switch (index)
		{
		case 0:
			return MellaRio.CellDataType.Formula;
		case 1:
			return MellaRio.CellDataType.Date;
		case 2:
			return MellaRio.CellDataType.Decimal;
		case 3:
			return MellaRio.CellDataType.User;
		case 4:
			return MellaRio.CellDataType.Any;
		case 5:
			return MellaRio.CellDataType.TextLength;
		case 6:
			return MellaRio.CellDataType.Time;
		case 7:
			return MellaRio.CellDataType.Integer;
		// This case is reached only if the dictionary holds a value outside 0 to 7.
		default:
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("9", 1));
		}
	}

	/// <summary>
	/// Compares value with three strings in the order Stop, Info, Warning and returns the first one
	/// that matches. Null or empty text throws ArgumentNullException, and text that matches none of
	/// them throws ArgumentOutOfRangeException.
	/// </summary>
	private MellaRio.AlertStyleType ParseAlertStyle(string value)
	{
		if (value != null)
		{
			if (!(string.Empty == value))
			{
				string text;
				// text is never null here, because value was checked above.
				if ((text = value) != null)
				{
					if (!(text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("l*", 10)))
					{
						if (!(text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("l-", 10)))
						{
							if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("l^", 10))
							{
								return MellaRio.AlertStyleType.Warning;
							}
						}
						else
						{
							return MellaRio.AlertStyleType.Info;
						}
					}
					else
					{
						return MellaRio.AlertStyleType.Stop;
					}
				}
			}
			else
			{
				throw new System.ArgumentNullException("A");
			}
			throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("h.a", 10));
		}
		throw new System.ArgumentNullException("A");
	}

	/// <summary>
	/// Follows the same pattern as ParseCellDataType, with its own lazily built table in
	/// LookupTables2.bcyd. An unknown key and a stored value outside 0 to 7 both reach the final
	/// throw.
	/// </summary>
	private MellaRio.ValidationComparisonOperator ParseComparisonOperator(string value)
	{
		if (value == null || value == string.Empty)
		{
			throw new System.ArgumentNullException("A");
		}
		if (LookupTables2.bcyd == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), 7);
			LookupTables2.bcyd = dictionary;
		}
		int index = default(int);
		if (LookupTables2.bcyd.TryGetValue(value, out index))
		{
			switch (index)
			{
			case 0:
				return MellaRio.ValidationComparisonOperator.Between;
			case 1:
				return MellaRio.ValidationComparisonOperator.Equal;
			case 2:
				return MellaRio.ValidationComparisonOperator.Greater;
			case 3:
				return MellaRio.ValidationComparisonOperator.GreaterOrEqual;
			case 4:
				return MellaRio.ValidationComparisonOperator.Less;
			case 5:
				return MellaRio.ValidationComparisonOperator.LessOrEqual;
			case 6:
				return MellaRio.ValidationComparisonOperator.NotBetween;
			case 7:
				return MellaRio.ValidationComparisonOperator.NotEqual;
			}
		}
		throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("lj", 19));
	}

	/// <summary>
	/// Splits on single spaces and parses each piece in order, so the result keeps the input's
	/// order. A leading, trailing or doubled space yields an empty piece, which ParseAddress
	/// rejects. For example, "A1  B2" splits into "A1", "" and "B2", and the middle piece throws.
	/// </summary>
	private MellaRio.Core.Parser.Biff_Records.TAddr[] ParseAddressList(string addresses)
	{
		if (addresses == null || addresses == string.Empty)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		string[] array = addresses.Split(' ');
		System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.TAddr> list = new System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.TAddr>();
		string[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			string address = array2[i];
			list.Add(ParseAddress(address));
		}
		return list.ToArray();
	}

	/// <summary>
	/// Tries the one-cell form first, giving a TAddr whose two corners are equal, and then the
	/// two-corner form. Text that fits neither returns default(TAddr) and does not throw.
	/// </summary>
	private MellaRio.Core.Parser.Biff_Records.TAddr ParseAddress(string address)
	{
		if (address == null || address == string.Empty)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("OEWU", 11));
		}
		string text = string.Empty;
		string text2 = string.Empty;
		string text3 = string.Empty;
		string text4 = string.Empty;
		MellaRio.Core.Parser.Biff_Records.TAddr result = default(MellaRio.Core.Parser.Biff_Records.TAddr);
		if (MellaRio.Core.Spreadsheet.FormulaUtil.IsCell(address, false, out text, out text2))
		{
			int row = System.Convert.ToInt32(text) - 1;
			int num = AddressHelper.kr(text2) - 1;
			result = new MellaRio.Core.Parser.Biff_Records.TAddr(row, num, row, num);
		}
		else if (asme.cmh(address, false, out text, out text2, out text3, out text4))
		{
			// When the first row text does not match the pattern, characters outside 0 to 9 are
			// removed from it so that Convert.ToInt32 can read it.
			if (!System.Text.RegularExpressions.Regex.IsMatch(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("OEWU", 11)))
			{
				for (int num2 = 0; num2 < text.Length; num2++)
				{
					char c = text[num2];
					if (c < '0' || c > '9')
					{
						text = text.Remove(num2, 1);
					}
				}
			}
			// The second row text gets the same pattern check and character removal.
			if (!System.Text.RegularExpressions.Regex.IsMatch(text3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("OEWU", 11)))
			{
				for (int num3 = 0; num3 < text3.Length; num3++)
				{
					char c2 = text3[num3];
					if (c2 < '0' || c2 > '9')
					{
						text3 = text3.Remove(num3, 1);
					}
				}
			}
			// All four parsed values are reduced by one, so the TAddr holds zero-based bounds.
			int row2 = System.Convert.ToInt32(text) - 1;
			int num4 = AddressHelper.kr(text2) - 1;
			int row3 = System.Convert.ToInt32(text3) - 1;
			int num5 = AddressHelper.kr(text4) - 1;
			result = new MellaRio.Core.Parser.Biff_Records.TAddr(row2, num4, row3, num5);
		}
		return result;
	}
}

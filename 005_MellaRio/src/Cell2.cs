using System;
using System.Globalization;

/// <summary>
/// A worksheet cell as the row and table code hands it on (a row's ajbq/ajbw, a table's afqo or
/// GetCell): its zero-based row and column, its value, its format index and its formula. Values
/// are kept as Cell keeps them: true/false, an int, a double (a date as its 1900-system serial
/// number) or a string; NaN and infinity become the error text "#N/A". The callers name the same
/// members under the names of their version (trx/tda and GetRow, ttv/tdd and GetValue, ...).
/// </summary>
internal class Cell2
{
	private int row;

	private int column;

	private object value;

	private int formatIndex = -1;

	private byte[] formulaData;

	private string formulaText;

	internal Cell2(int row, int column)
	{
		this.row = row;
		this.column = column;
	}

	internal int trx() { return row; }
	internal int tda() { return row; }
	internal int GetRow() { return row; }
	internal int Row() { return row; }

	internal int trz() { return column; }
	internal int tdh() { return column; }
	internal int GetColumn() { return column; }
	internal int Column() { return column; }

	internal string GetAddress() { return DateConverter.smethod_6(row, column); }

	/// <summary>The format (XF) index; -1 when the cell has none of its own.</summary>
	internal int FormatIndex() { return formatIndex; }
	internal int tsz() { return formatIndex; }
	internal void SetFormatIndex(int index) { formatIndex = index; }
	internal void tro(int index) { formatIndex = index; }

	/// <summary>The stored value (a formula's cached result), or null.</summary>
	internal object ttv() { return value; }
	internal object tdd() { return value; }
	internal object GetValue() { return value; }
	internal object Value() { return value; }

	internal void trw(object data) { SetValue(data); }
	internal void tdd(object data) { SetValue(data); }

	/// <summary>
	/// Stores any value under the kind it reads back as: small integers as int, integers beyond
	/// 536870911 and other numbers as double, a date as its serial number, any other type as its text.
	/// A null or DBNull clears the cell.
	/// </summary>
	internal void SetValue(object data)
	{
		Clear();
		if (data == null)
		{
			return;
		}
		switch (Type.GetTypeCode(data.GetType()))
		{
			case TypeCode.Empty:
			case TypeCode.DBNull:
				break;
			case TypeCode.Boolean:
				value = (bool)data;
				break;
			case TypeCode.Char:
				trp(((char)data).ToString());
				break;
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
			{
				decimal number = Convert.ToDecimal(data, CultureInfo.InvariantCulture);
				if (number > 536870911m || number < -536870911m)
				{
					SetNumber((double)number);
				}
				else
				{
					value = (int)number;
				}
				break;
			}
			case TypeCode.Single:
			case TypeCode.Double:
			case TypeCode.Decimal:
				SetNumber(Convert.ToDouble(data, CultureInfo.InvariantCulture));
				break;
			case TypeCode.DateTime:
				SetDateTime((DateTime)data);
				break;
			case TypeCode.String:
				trp((string)data);
				break;
			default:
				trp(data.ToString());
				break;
		}
	}

	internal void tda(int number)
	{
		Clear();
		value = number;
	}

	internal void tda(double number)
	{
		Clear();
		SetNumber(number);
	}

	private void SetNumber(double number)
	{
		value = double.IsNaN(number) || double.IsInfinity(number) ? (object)"#N/A" : number;
	}

	/// <summary>A date with a negative serial number can't be a number: it is kept as its text.</summary>
	private void SetDateTime(DateTime date)
	{
		double serial = DateConverter.ToOADate(date, false);
		if (serial < 0.0)
		{
			value = date.ToString();
		}
		else
		{
			value = serial;
		}
	}

	/// <summary>Stores a text value; null clears the cell.</summary>
	internal void trp(string text)
	{
		Clear();
		value = text;
	}

	internal void tcz(string text) { trp(text); }
	internal void SetText(string text) { trp(text); }

	/// <summary>The text of a text cell; null for any other value.</summary>
	internal string tsj()
	{
		return value as string;
	}

	internal string tds() { return tsj(); }

	/// <summary>The value as it reads: "" when empty, TRUE/FALSE for a boolean, a number's digits.</summary>
	internal string GetText()
	{
		if (value == null)
		{
			return "";
		}
		if (value is bool)
		{
			return (bool)value ? "TRUE" : "FALSE";
		}
		return Convert.ToString(value, CultureInfo.CurrentCulture);
	}

	internal string GetString() { return GetText(); }
	internal string GetDisplayText() { return GetText(); }

	internal double tsq()
	{
		object data = Data();
		switch (Type.GetTypeCode(data.GetType()))
		{
			case TypeCode.Double:
				return (double)data;
			case TypeCode.Int32:
				return (int)data;
			default:
				throw new FormulaException(ErrorCode3.GeneralError, "Not a numeric value in Cell " + GetAddress());
		}
	}

	internal double tdy() { return tsq(); }
	internal double GetNumber() { return tsq(); }
	internal double GetDouble() { return tsq(); }

	internal int tsp()
	{
		double number = tsq();
		if (number <= 2147483647.0 && number >= -2147483648.0)
		{
			return (int)number;
		}
		throw new FormulaException(ErrorCode3.GeneralError, "Cell value type is double , but the value is out of integer range.");
	}

	internal bool tss()
	{
		object data = Data();
		if (!(data is bool))
		{
			throw new FormulaException(ErrorCode3.GeneralError, "Cell value must be boolean." + GetAddress());
		}
		return (bool)data;
	}

	internal bool GetBoolean() { return tss(); }

	/// <summary>A number read as a 1900-system serial date.</summary>
	internal DateTime trs()
	{
		object data = Data();
		switch (Type.GetTypeCode(data.GetType()))
		{
			case TypeCode.Double:
				return DateConverter.ToDateTime((double)data, false);
			case TypeCode.Int32:
				return DateConverter.ToDateTime((int)data, false);
			default:
				throw new FormulaException(ErrorCode3.GeneralError, "Not a DateTime value in Cell " + GetAddress());
		}
	}

	internal DateTime GetDateTime() { return trs(); }

	private object Data()
	{
		if (value == null)
		{
			throw new FormulaException(ErrorCode3.GeneralError, "Cell contains no data in Cell " + GetAddress());
		}
		return value;
	}

	/// <summary>True when the cell holds neither a value nor a formula.</summary>
	internal bool trt()
	{
		return value == null && !HasFormula();
	}

	internal bool HasFormula()
	{
		return formulaData != null || formulaText != null;
	}

	internal bool tsb() { return HasFormula(); }
	internal bool tdk() { return HasFormula(); }

	/// <summary>The formula's parsed tokens, or null.</summary>
	internal byte[] trk() { return formulaData; }
	internal byte[] tep() { return formulaData; }

	/// <summary>Sets the formula from its tokens; its cached value is dropped.</summary>
	internal void trl(byte[] formula)
	{
		value = null;
		formulaData = formula;
	}

	internal void tdd(byte[] formula) { trl(formula); }

	/// <summary>Sets the formula from its text (such as "=SUBTOTAL(9,B2:B5)"); its cached value is dropped.</summary>
	internal void trl(string formula)
	{
		value = null;
		formulaText = formula;
	}

	/// <summary>The formula's text, or null.</summary>
	internal string ttc() { return formulaText; }

	/// <summary>Takes the other cell's value, formula and format index; its own place stays.</summary>
	internal void trl(Cell2 source)
	{
		value = source.value;
		formulaData = source.formulaData;
		formulaText = source.formulaText;
		formatIndex = source.formatIndex;
	}

	private void Clear()
	{
		value = null;
		formulaData = null;
		formulaText = null;
	}
}

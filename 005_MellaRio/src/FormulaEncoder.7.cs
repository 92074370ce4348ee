/*
 * Turns a data-validation rule's text, or its precomputed bytes, into encoded formula byte arrays
 * and stores them back on the rule. WriteFormula first scans the rule's CellRange4 entries to set
 * the row and column that every formula parse receives through MaxRow and MaxColumn. It then fills
 * the first formula and, only for Between and NotBetween rules, the second. Text starting with '='
 * goes to the workbook's formula parser, and other text goes to EncodeValue, which picks a number,
 * list or date/time encoder by the rule's type.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEncoder
{
	private int maxRow;
	private int maxColumn;
	private WorkbookContext context;
	private string errorMessage;
	internal FormulaEncoder(WorkbookContext A_0)
	{
		int num = 6;
		maxRow = 1048575;
		maxColumn = 16383;
		// Reused as the message of the format errors thrown by EncodeDateTime and EncodeNumber.
		errorMessage = RecordTableEnumerator.b("", num);
		context = A_0;
	}
	internal int MaxRow()
	{
		return maxRow;
	}
	internal int MaxColumn()
	{
		return maxColumn;
	}
	internal void WriteFormula(CellRange6 validation)
	{
		if (validation.kdx())
		{
			return;
		}
		// Reset on each call so the row and column from an earlier rule never carry over.
		maxRow = 1048575;
		maxColumn = 16383;
		int rangeCount = 0;
		for (int i = 0; i < validation.ker().Count; i++)
		{
			object item = validation.ker()[i];
			if (!(item is CellRange4))
			{
				continue;
			}
			CellRange4 cellRange = (CellRange4)item;
			// The column is taken from the same range as the lowest aedv, not as a separate
			// minimum.
			if (cellRange.aedv < maxRow)
			{
				maxRow = cellRange.aedv;
				maxColumn = cellRange.aedx;
			}
			rangeCount++;
		}
		// With no CellRange4 entries, neither formula is written.
		if (rangeCount == 0)
		{
			return;
		}
		byte[] firstFormula = null;
		if (validation.keb() != FillStyle2.AnyValue)
		{
			if ((validation.kek() != null && validation.kek() != "") || validation.ket() != null)
			{
				// Precomputed bytes take priority, so kek() is indexed only after the earlier
				// check showed it is non-null and non-empty.
				if (validation.ket() != null)
				{
					firstFormula = validation.ket();
				}
				else if (validation.keb() != FillStyle2.List && validation.kek()[0] == '=')
				{
					firstFormula = context.lnj().tds().mcq(validation.kek(), MaxRow(), MaxColumn(), ParseOptions2.None, ElementDescriptor.Reference, true, false);
				}
				else
				{
					firstFormula = EncodeValue(validation, 1);
				}
				validation.kef(firstFormula);
			}
		}
		byte[] secondFormula = null;
		if (validation.kdy() != DataKind.Between && validation.kdy() != DataKind.NotBetween)
		{
			return;
		}
		// Rules that fail these checks return without calling kdz, so their second formula is left
		// as it was.
		if (validation.keb() == FillStyle2.List || validation.keb() == FillStyle2.User || validation.keb() == FillStyle2.AnyValue)
		{
			return;
		}
		if (validation.kel() != null)
		{
			secondFormula = validation.kel();
		}
		else if (validation.keo() != null)
		{
			if (validation.keo()[0] != '=')
			{
				secondFormula = EncodeValue(validation, 2);
			}
			else
			{
				secondFormula = context.lnj().tds().mcq(validation.keo(), MaxRow(), MaxColumn(), ParseOptions2.None, ElementDescriptor.Value, true, false);
			}
		}
		// Stores null when neither kel() nor keo() is set.
		validation.kdz(secondFormula);
	}
	private byte[] EncodeValue(CellRange6 validation, int formulaIndex)
	{
		int num = 13;
		string text = (formulaIndex == 1) ? validation.kek() : validation.keo();
		if (text == null || text == RecordTableEnumerator.b("", num))
		{
			// A null or marker value yields a 13-byte array with first byte 43 and the rest zero;
			// other empty text reaches the throw below.
			byte[] missing = new byte[13];
			missing[0] = 43;
			return missing;
		}
		if (text == "")
		{
			throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", num));
		}
		switch (validation.keb())
		{
		case FillStyle2.Integer:
		case FillStyle2.Decimal:
		case FillStyle2.TextLength:
			return EncodeNumber(text);
		case FillStyle2.List:
			return EncodeList(text);
		case FillStyle2.Date:
			return EncodeDateTime(text, false);
		case FillStyle2.Time:
			return EncodeDateTime(text, true);
		default:
			return null;
		}
	}
	private byte[] EncodeList(string A_0)
	{
		byte[] array = null;
		if (A_0[0] != '=')
		{
			// Commas become NUL characters, and the length field counts characters, not bytes:
			// "A,B" gives [23, 3, 0, 65, 0, 0, 0, 66, 0] on a little-endian machine.
			A_0 = A_0.Replace(',', '\0');
			byte[] bytes = Encoding.Unicode.GetBytes(A_0);
			array = new byte[3 + bytes.Length];
			array[0] = 23;
			Array.Copy(BitConverter.GetBytes(A_0.Length), 0, array, 1, 2);
			Array.Copy(bytes, 0, array, 3, bytes.Length);
			return array;
		}
		array = context.lnj().tds().mcq(A_0, MaxRow(), MaxColumn(), ParseOptions2.None, ElementDescriptor.Reference, true, false);
		return array;
	}
	private byte[] EncodeDateTime(string A_0, bool isTime)
	{
		if (A_0 == null || A_0.Length == 0)
		{
			return null;
		}
		byte[] array = null;
		if (A_0[0] == '=')
		{
			// The '=' is removed, and the rest is trimmed and upper-cased before parsing.
			A_0 = A_0.Substring(1).Trim().ToUpper();
			return context.lnj().tds().mcq(A_0, MaxRow(), MaxColumn(), ParseOptions2.None, ElementDescriptor.Reference, true, false);
		}
		try
		{
			DateTime dateTime = DateTime.Parse(A_0);
			double num;
			if (!isTime)
			{
				num = DateConverter.avft(dateTime, context.lnj().tcn().afnp().zqe());
			}
			else
			{
				// Only the time of day is kept: 06:00:00 gives 21600 / 86400 = 0.25.
				num = (dateTime.Hour * 3600 + dateTime.Minute * 60 + dateTime.Second) / 86400d;
			}
			// Whole values from 0 to 65535 take the 3-byte form, tag 30 plus a 16-bit value; all
			// others take 9 bytes, tag 31 plus the 8-byte double.
			if (Math.Abs(num - (int)num) < double.Epsilon)
			{
				int num2 = (int)num;
				if (num2 > 65535 || num2 < 0)
				{
					array = new byte[9];
					array[0] = 31;
					Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 8);
				}
				else
				{
					array = new byte[3];
					array[0] = 30;
					Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array, 1, 2);
				}
			}
			else
			{
				array = new byte[9];
				array[0] = 31;
				Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 8);
			}
		}
		catch
		{
			// Any failure in parsing or conversion is rethrown as InvalidFormat, and the inner
			// exception is discarded.
			throw new RecordException(ErrorCode.InvalidFormat, errorMessage);
		}
		return array;
	}
	private byte[] EncodeNumber(string A_0)
	{
		byte[] array = null;
		if (A_0[0] == '=')
		{
			return context.lnj().tds().mcq(A_0, MaxRow(), MaxColumn(), ParseOptions2.None, ElementDescriptor.Value, true, false);
		}
		// Text rejected by NameValidator2.bbjk throws before parsing.
		if (!NameValidator2.bbjk(A_0))
		{
			throw new RecordException(ErrorCode.InvalidArgument, errorMessage);
		}
		double num = double.Parse(A_0, CultureInfo.InvariantCulture);
		// For example, "12" gives [30, 12, 0], while "70000" and "1.5" each give a 9-byte array
		// tagged 31.
		if (Math.Abs(num - (int)num) < double.Epsilon)
		{
			int num2 = (int)num;
			if (num2 > 65535 || num2 < 0)
			{
				array = new byte[9];
				array[0] = 31;
				Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 8);
			}
			else
			{
				array = new byte[3];
				array[0] = 30;
				Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array, 1, 2);
			}
		}
		else
		{
			array = new byte[9];
			array[0] = 31;
			Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 8);
		}
		return array;
	}
}

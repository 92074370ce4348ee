/*
 * Compares two values of mixed type and reduces the result to Less, Equal or Greater. Null counts
 * as zero against a number and as an empty string otherwise; numbers compare as doubles, a
 * DateTime against a number uses its OLE Automation date, booleans and dates rank above null, and
 * any other pairing falls back to comparing ToString text.
 */
using System;
using Spire.Spreadsheet.Forms;

internal class ValueComparer
{
	public static ComparedResult Compare(object a, object b)
	{
		TypeCode typeCode;
		TypeCode typeCode2;
		int num = 0;

		if (a == null)
		{
			typeCode = TypeCode.Empty;
		}
		else
		{
			typeCode = Type.GetTypeCode(a.GetType());
		}

		if (b == null)
		{
			typeCode2 = TypeCode.Empty;
		}
		else
		{
			typeCode2 = Type.GetTypeCode(b.GetType());
		}

		switch (typeCode)
		{
		case TypeCode.Empty:
			// Relies on TypeCode values SByte through Decimal being contiguous; e.g. Compare(null,
			// 5) compares 0.0 with 5.0 and gives Less, while a Boolean b lies outside this range
			// and compares as text.
			if (typeCode2 >= TypeCode.SByte && typeCode2 <= TypeCode.Decimal)
			{
				num = 0.0.CompareTo(System.Convert.ToDouble(b, System.Globalization.CultureInfo.InvariantCulture));
			}
			else if (typeCode2 != TypeCode.Empty)
			{
				num = string.Empty.CompareTo(b.ToString());
			}
			else
			{
				num = 0;
			}
			break;
		case TypeCode.Boolean:
			if (typeCode2 == TypeCode.Empty)
			{
				num = 1;
			}
			else if (typeCode2 == TypeCode.Boolean)
			{
				bool flag = (bool)a;
				// Uses the object overload, which orders false before true.
				num = flag.CompareTo(b);
			}
			else
			{
				num = a.ToString().CompareTo(b.ToString());
			}
			break;
		case TypeCode.SByte:
		case TypeCode.Byte:
		case TypeCode.Int16:
		case TypeCode.UInt16:
		case TypeCode.Int32:
		case TypeCode.UInt32:
		case TypeCode.Int64:
		case TypeCode.UInt64:
		case TypeCode.Single:
		case TypeCode.Double:
		case TypeCode.Decimal:
			switch (typeCode2)
			{
			case TypeCode.Empty:
			{
				double double5 = System.Convert.ToDouble(a, System.Globalization.CultureInfo.InvariantCulture);
				num = double5.CompareTo(0.0);
				break;
			}
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
			case TypeCode.Single:
			case TypeCode.Double:
			case TypeCode.Decimal:
			{
				double double4 = System.Convert.ToDouble(a, System.Globalization.CultureInfo.InvariantCulture);
				num = double4.CompareTo(System.Convert.ToDouble(b, System.Globalization.CultureInfo.InvariantCulture));
				break;
			}
			default:
				// A number against text compares strings, so 10 against "9" compares "10" with "9"
				// and gives Less.
				num = a.ToString().CompareTo(b.ToString());
				break;
			}
			break;
		case TypeCode.DateTime:
			switch (typeCode2)
			{
			case TypeCode.Empty:
				num = 1;
				break;
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
			case TypeCode.Single:
			case TypeCode.Double:
			case TypeCode.Decimal:
			{
				double num2 = ((DateTime)a).ToOADate();
				num = num2.CompareTo(System.Convert.ToDouble(b, System.Globalization.CultureInfo.InvariantCulture));
				break;
			}
			case TypeCode.DateTime:
				num = ((DateTime)a).CompareTo(b);
				break;
			default:
				num = a.ToString().CompareTo(b.ToString());
				break;
			}
			break;
		case TypeCode.Char:
		case TypeCode.String:
		default:
			if (typeCode2 != TypeCode.Empty)
			{
				num = a.ToString().CompareTo(b.ToString());
			}
			else
			{
				num = a.ToString().CompareTo(string.Empty);
			}
			break;
		}

		// Only the sign of num matters: any negative value becomes Less and any positive value
		// Greater.
		return (num != 0) ? ((num <= 0) ? ComparedResult.Less : ComparedResult.Greater) : ComparedResult.Equal;
	}
}

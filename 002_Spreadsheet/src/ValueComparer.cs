/*
 * Orders two arbitrary cell values by their TypeCode and maps the sign of the comparison to
 * ComparedResult. Any two numeric types compare as doubles converted in the invariant culture. A
 * DateTime compares with a number through its OLE Automation date. Null counts as zero against
 * numbers and as an empty string against other values. Booleans and dates rank above null. Every
 * other mix falls back to a string comparison of ToString results, which is culture-sensitive.
 */
using System;
using Spire.Spreadsheet.Forms;

internal class ValueComparer 
{
	static public ComparedResult Compare(object x, object y)
	{
		int r;
		TypeCode xc, yc;

		if (x == null)
		{
			xc = TypeCode.Empty;
		}
		else
		{
			xc = Type.GetTypeCode(x.GetType());
		}
		if (y == null)
		{
			yc = TypeCode.Empty;
		}
		else
		{
			yc = Type.GetTypeCode(y.GetType());
		}

		switch(xc)
		{
		case TypeCode.Empty:
			if (yc == TypeCode.Empty)
			{
				r = 0;
				break;
			}
			// Null compares as 0 against a number and as an empty string against any other value.
			if (yc >= TypeCode.SByte && yc <= TypeCode.Decimal)
			{
				// Example: null against 5 gives 0.0.CompareTo(5.0) < 0, which is Less; null
				// against -2 gives Greater.
				r = 0.0.CompareTo( ((IConvertible)y).ToDouble(System.Globalization.CultureInfo.InvariantCulture) );
				break;
			}
			// Null equals only values whose text is empty, and sorts below any other text.
			r = string.Empty.CompareTo( y.ToString() );
			break;

		case TypeCode.Boolean:
			if (yc == TypeCode.Empty) 
			{
				// This matches the null-first branch, where null against a boolean compares an
				// empty string with "True" or "False" and yields Less.
				r = 1;
				break;
			}
			if ( yc != TypeCode.Boolean )
			{
				// A boolean against a number or text compares its text "True" or "False" with the
				// other value's text.
				r = x.ToString().CompareTo(y.ToString());
				break;	
			}
			// Here y is known to be a boolean, so false sorts before true.
			r = ((bool)x).CompareTo(y);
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
			switch(yc)
			{
			case TypeCode.Empty:
				r = ((IConvertible)x).ToDouble(System.Globalization.CultureInfo.InvariantCulture).CompareTo(0.0);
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
				// Converting to double can merge large Int64, UInt64 or Decimal values that differ
				// only beyond double precision.
				r = ((IConvertible)x).ToDouble(System.Globalization.CultureInfo.InvariantCulture).CompareTo(((IConvertible)y).ToDouble(System.Globalization.CultureInfo.InvariantCulture));
				break;

			default:
				r = x.ToString().CompareTo(y.ToString());
				break;
			}
			break;
			
		case TypeCode.DateTime:
			switch(yc)
			{
			case TypeCode.Empty:
				r = 1;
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
				// A date equals a number when its OLE Automation date matches it, for example
				// 45000.0.
				r = ((DateTime)x).ToOADate().CompareTo(((IConvertible)y).ToDouble(System.Globalization.CultureInfo.InvariantCulture) );
				break;

			case TypeCode.DateTime:
				// Two DateTime values compare by ticks through DateTime.CompareTo(object).
				r = ((DateTime)x).CompareTo(y);
				break;

			default:
				r = x.ToString().CompareTo(y.ToString());
				break;
			}
			break;

		default:
			if ( yc == TypeCode.Empty ) 
			{
				// Non-null text against null equals only when the text is empty.
				r = x.ToString().CompareTo(string.Empty);
				break;
			}
			r = x.ToString().CompareTo(y.ToString());
			break;
		}

		// Only the sign of r matters, so any positive or negative magnitude maps to Greater or
		// Less.
		if ( 0 == r )
		{
			return ComparedResult.Equal;
		}
		else if (r > 0 ) 
		{
			return ComparedResult.Greater;
		}
		else
		{
			return ComparedResult.Less;
		}
	}
}

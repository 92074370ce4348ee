/*
 * Converts cell and formula values between .NET types and the number, boolean, string, date and
 * error values used in formula evaluation, and compares them, including text matching with '*',
 * '?' and '~'. Failures come back as a returned FormulaException object rather than a thrown one,
 * so callers must check the result's type. CompareValues ranks two values by kind and falls back
 * to CompareWithWildcards, which calls FindWildcardPosition to place the text that follows a '*'.
 * EvaluateComparison maps an operator key to a CompareValues test, and serial day numbers and
 * dates are converted both ways, optionally in the 1904 system.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

using Spire.Spreadsheet.Forms.Formula.Operations;

internal class FormulaValueConverter
{
	/// <summary>
	/// Convert an object to a double.
	/// </summary>
	/// <param name="ob">The object to convert.</param>
	/// <returns>The converted value, or an error value if it can't be converted.</returns>
	internal static object ConvertToNumberOrError(object ob)
	{
		// Null and the empty string both count as zero; this zero is a boxed Int32, not a double.
		if (ob == null)
		    return 0;
		TypeCode obCode=Type.GetTypeCode(ob.GetType());
		switch (obCode)
		{
			case TypeCode.Double:
				return (double)ob;
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
			case TypeCode.Single:
			case TypeCode.Decimal:
				return Convert.ToDouble(ob, CultureInfo.InvariantCulture);
			default:
				// Booleans, dates, characters and non-empty strings land here and yield a
				// CellValue error instead of a number.
				if (ob.Equals(string.Empty))
                    return 0;
                else
					return new FormulaException(FormulaErrorType.CellValue, "");
		}
	}

	/// <summary>
	/// Get the value and the DataType of an object.
	/// </summary>
	/// <param name="ob">The object.</param>
	/// <param name="dataType">The data type.</param>
	/// <param name="num">The value.</param>
	internal static void GetDataTypeAndValue(object ob, out DataType dataType, out double num)
	{
		TypeCode obCode;
		if (ob == null)
			obCode=TypeCode.Empty;
		else
			obCode=Type.GetTypeCode(ob.GetType());

		// Null was mapped to TypeCode.Empty above, so it reaches the Empty case; booleans, strings
		// and the other non-numeric kinds report num as 0, so callers must check dataType before
		// using num.
		switch (obCode)
		{
			case TypeCode.Boolean:
				dataType=DataType.Boolean;
				num = 0;
				break;
			case TypeCode.Double:
				dataType=DataType.Number;
				num = (double)ob;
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
			case TypeCode.Decimal:
				dataType=DataType.Number;
				num = Convert.ToDouble(ob, CultureInfo.InvariantCulture);
				break;
			case TypeCode.DateTime:
				dataType=DataType.Number;
				// Dates become serial day numbers in the 1900 system, e.g. midnight on 1900-01-01
				// gives 1.
				num = ToSerialNumber((DateTime)ob, false);
				break;
			case TypeCode.String:
				dataType=DataType.String;
				num = 0;
				break;
			case TypeCode.DBNull:
			case TypeCode.Char:
			case TypeCode.Object:
			default:
				dataType=DataType.Other;
				num = 0;
				break;
			case TypeCode.Empty:
				dataType=DataType.Empty;
				num = 0;
				break;
		}
	}

	/// <summary>
	/// Find the position in charArrSrc where the pattern charArrReg matches.
	/// </summary>
	/// <param name="charArrReg">Pattern char array.</param>
	/// <param name="charArrSrc">Searched char array.</param>
	/// <param name="regStart">Start position in the pattern.</param>
	/// <param name="srcStart">Start position in the searched array.</param>
	/// <returns>Position of the last matched char. The length of charArrSrc, if there's no such position.</returns>
	internal static int FindWildcardPosition(char[] charArrReg, char[] charArrSrc, int regStart, int srcStart)
	{
		// Scans from srcStart for the first place where the pattern matches from regStart; chars
		// are compared literally here, and only '*' is treated specially.
		while (srcStart < charArrSrc.Length)
		{
			if (charArrReg[regStart] == charArrSrc[srcStart])
			{
				bool matched = true;
				int k = srcStart + 1;
				int k2 = regStart + 1;
				while (k2 < charArrReg.Length)
				{
					if (charArrReg[k2] == '*')
					{
						// A trailing '*' matches the rest of the searched array, so the match ends
						// at its last index.
						if (k2 + 1 == charArrReg.Length)
							return charArrSrc.Length - 1;
						return FindWildcardPosition(charArrReg, charArrSrc, k2 + 1, k);
					}
					// The searched array ran out before the pattern; a value at or past its length
					// tells the caller there was no full match.
					if (k >= charArrSrc.Length)
						return k;
					if (charArrReg[k2] != charArrSrc[k])
					{
						matched = false;
						break;
					}
					k++;
					k2++;
				}
				// The remaining pattern matched, so k - 1 is the last consumed index. Example:
				// pattern "A*C" from regStart 2 in "ABC" from srcStart 1 skips 'B', matches 'C'
				// and returns 2.
				if (matched)
					return k - 1;
			}
			srcStart++;
		}

		return srcStart;
	}

	/// <summary>
	/// Compare 2 strings, the first one may hold the wildcards '*', '?' and '~'.
	/// </summary>
	/// <param name="srcString">First string.</param>
	/// <param name="regString">Second string.</param>
	/// <param name="ignorecase">Ignore capital?</param>
	/// <returns>0, the 2 strings are the same./// -1, string srcString is less than regString./// 1, string srcString is bigger than regString.</returns>
	internal static int CompareWithWildcards(string srcString, string regString, bool ignorecase)
	{
		// srcString is the pattern and regString the text it is matched against; ignorecase
		// upper-cases both with the current culture.
		string a, b;
		if (ignorecase)
		{
			a=srcString.ToUpper();
			b=regString.ToUpper();
		}
		else
		{
			a=srcString;
			b=regString;
		}

		char[] charArrSrc=a.ToCharArray();
		char[] charArrReg=b.ToCharArray();
		int length = charArrSrc.Length;
		int length2 = charArrReg.Length;

		int i = 0;
		int j = 0;
        // Walks pattern index i and text index j together; the first plain char that differs from
        // the text char decides the order by char code, e.g. pattern "B" against text "A" gives 1.
        while(i < length)
        {
            if(j >= length2)
            {
                // Text is used up while pattern remains: only a single trailing '*' still matches,
                // otherwise the pattern counts as greater, e.g. "AB" against "A" gives 1.
                if(charArrSrc[i] == '*' && i + 1 == length)
                    return 0;
                return 1;
            }

            char ch = charArrSrc[i];
            if(ch == '*')
            {
                if(i + 1 == length)
                    return 0;
                // For a doubled '*', j is pulled back so the coming j++ leaves the text position
                // unchanged.
                if(charArrSrc[i + 1] == '*')
                {
                    j--;
                }
                else
                {
                    // The rest of the pattern is located in the text: a result past the text means
                    // no match (1), ending on the last text char means a match (0), and ending
                    // earlier leaves text unmatched (-1). Example: "A*C" against "ABC" gives 0.
                    j = FindWildcardPosition(charArrSrc, charArrReg, i + 1, j);
                    if(j >= length2)
                        return 1;
                    if(j == length2 - 1)
                        return 0;
                    return -1;
                }
            }
            else if(ch != '?')
            {
                // A '~' before '*' or '?' is skipped so that char is compared literally; a '?'
                // itself matches any single char without a check.
                if(ch == '~' && i + 1 < length && (charArrSrc[i + 1] == '*' || charArrSrc[i + 1] == '?'))
                    i++;
                if(charArrSrc[i] > charArrReg[j])
                    return 1;
                if(charArrSrc[i] < charArrReg[j])
                    return -1;
            }

            i++;
            j++;
        }
	    // Pattern used up: equal only if the text is used up too, so "AB" against "ABC" gives -1.
	    if (j>=length2)
	        return 0;
		return -1;
	}

	/// <summary>
	/// Compare 2 object values.
	/// </summary>
	/// <param name="objText">First value.</param>
	/// <param name="objValue">Second value.</param>
	/// <returns>0, the 2 values are the same./// Less than 0, value objText is less than objValue./// Greater than 0, value objText is bigger than objValue.</returns>
	internal static int CompareValues(object objText, object objValue)
	{
        TypeCode TextCodeObj = objText == null ? TypeCode.Empty : Type.GetTypeCode(objText.GetType());
        TypeCode valueCodeObj = objValue == null ? TypeCode.Empty : Type.GetTypeCode(objValue.GetType());
        // Ranked by the first value's kind; where kinds differ, both become strings and objValue's
        // text is the wildcard pattern matched against objText's text.
        switch (TextCodeObj)
        {
            case TypeCode.Empty:
                // An empty first value equals null or a zero stored as Double or Int32, and is
                // less than anything else, including an empty string.
                if (valueCodeObj == TypeCode.Double && (double)objValue == 0)
                    return 0;
                if (valueCodeObj == TypeCode.Int32 && (int)objValue == 0)
                    return 0;
                if (valueCodeObj == TypeCode.Empty)
                    return 0;
                return -1;
            case TypeCode.DateTime:
                switch (valueCodeObj)
                {
                    case TypeCode.Empty:
                        return 1;
                    case TypeCode.DateTime:
                        DateTime dt = (DateTime)objText;
                        return dt.CompareTo(objValue);
                    default:
                        return CompareWithWildcards(objValue.ToString(), objText.ToString(), false);
                }
            case TypeCode.Boolean:
                switch (valueCodeObj)
                {
                    case TypeCode.Empty:
                        return 1;
                    case TypeCode.Boolean:
                        bool bln = (bool)objText;
                        return bln.CompareTo(objValue);
                    default:
                        return CompareWithWildcards(objValue.ToString(), objText.ToString(), false);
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
                switch (valueCodeObj)
                {
                    case TypeCode.Empty:
                        // A number against an empty value is compared with zero, so -3 against
                        // null gives a negative result.
                        double valueCode = ((IConvertible)objText).ToDouble(CultureInfo.InvariantCulture);
                        return valueCode.CompareTo(0d);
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
                        // Any two numeric types are compared as doubles, so Int32 2 equals Double
                        // 2.0.
                        double valueCode1 = ((IConvertible)objText).ToDouble(CultureInfo.InvariantCulture);
                        double valueCode2 = ((IConvertible)objValue).ToDouble(CultureInfo.InvariantCulture);
                        return valueCode1.CompareTo(valueCode2);
                    default:
                        return CompareWithWildcards(objValue.ToString(), objText.ToString(), false);
                }
            default:
                // Against an empty value, String.CompareTo with the empty string gives 0 for an
                // empty string and a positive result otherwise.
                if (valueCodeObj == TypeCode.Empty)
                    return objText.ToString().CompareTo(string.Empty);
                return CompareWithWildcards(objValue.ToString(), objText.ToString(), false);
        }
	}

	internal static string ToStringOrEmpty(object ob)
	{
        if (ob != null)
        {
            // IConvertible values are formatted with the invariant culture, so 1.5 becomes "1.5"
            // whatever the current culture.
            IConvertible formattable = ob as IConvertible;
            if (formattable != null)
                return formattable.ToString(CultureInfo.InvariantCulture);
            return ob.ToString();
        }
        else
            return string.Empty;
	}

	internal static object ParseIntOrError(string InStr)
	{
		object o;
		// Any parsing exception, such as bad format, overflow or null input, becomes a returned
		// CellValue error; "2147483648" overflows Int32 here but parses in ParseLongOrError.
		try
		{
            o = int.Parse(InStr, CultureInfo.InvariantCulture);
		}
		catch
		{
			o=new FormulaException(FormulaErrorType.CellValue, "");
		}
		return o;
	}
	internal static object ParseLongOrError(string InStr)
	{
        object o;
        try
        {
            o = long.Parse(InStr, CultureInfo.InvariantCulture);
        }
        catch
        {
            o = new FormulaException(FormulaErrorType.CellValue, "");
        }
        return o;
	}
	internal static object ParseDoubleOrError(string InStr)
	{
        object o;
        try
		{
            o = double.Parse(InStr, CultureInfo.InvariantCulture);
		}
		catch
		{
			o=new FormulaException(FormulaErrorType.CellValue, "");
		}
		return o;
	}

	internal static object ParseScalarValue(string InStr)
	{
		int currentPosition;
		object obj;

		if (InStr == null)
			return null;

		//strip currency symbols
		currentPosition=InStr.IndexOf('$');
		// Only the first occurrence of each of the four currency characters is removed.
		if (currentPosition>=0)
			InStr=InStr.Remove(currentPosition,1);

		currentPosition=InStr.IndexOf('￡');
		if (currentPosition>=0)
			InStr=InStr.Remove(currentPosition,1);

		currentPosition=InStr.IndexOf('￥');
		if (currentPosition>=0)
			InStr=InStr.Remove(currentPosition,1);

		currentPosition=InStr.IndexOf('€');
		if (currentPosition>=0)
			InStr=InStr.Remove(currentPosition,1);

		try
		{
			// Tried in order int, double, bool, DateTime, the numeric ones with NumberStyles.Any
			// and the current culture; "12.0" parses as Int32 12, while "12.5" overflows Int32 and
			// becomes the double 12.5.
			obj=int.Parse(InStr,NumberStyles.Any);
		}
		catch
		{
			try
			{
				obj=double.Parse(InStr,NumberStyles.Any);
			}
			catch
			{
				try
				{
					obj=bool.Parse(InStr);
				}
				catch
				{
					try
					{
						obj = DateTime.Parse(InStr);
					}
					catch
					{
						// When nothing parses, the string comes back with the currency characters
						// already removed.
						return InStr;
					}
				}
			}
		}
		return obj;
	}

	/// <summary>
	/// Each character listed in the switch is replaced by the literal in its case, every other
	/// character is copied unchanged, and the closing literal is appended.
	/// </summary>
	internal static string UnescapeStringLiteral(string InStr)
	{
		StringBuilder builder = new StringBuilder("");
		for (int i = 0; i < InStr.Length; i++)
		{
			char ch = InStr[i];
			switch (ch)
			{
				case '\b':
					builder.Append("");
					break;
				case '\t':
					builder.Append("");
					break;
				case '\n':
					builder.Append("");
					break;
				case '\f':
					builder.Append("");
					break;
				case '\r':
					builder.Append("");
					break;
				case '"':
					builder.Append("");
					break;
				case '\\':
					builder.Append("");
					break;
				default:
					builder.Append(ch);
					break;
			}
		}
		builder.Append("");
		return builder.ToString();
	}

	/// <summary>
	/// Compiled once and shared: the first group takes a leading run free of '#', '0', '.' and ',';
	/// the next takes '#', '0', or one digit optionally followed by '.' and zeros; the last holds
	/// the rest.
	/// </summary>
	private static Regex s_rexIntl = new Regex(@"^([^#0.,]*)(#|0|[0-9](\.(0+))?)(.*)$", RegexOptions.Compiled);

	internal static void ExtractReferenceParts(object obj, out string text, out object value)
	{
		// For any non-string the text is empty and the object itself is the value, so null gives a
		// null value.
		if (obj is string)
		{
		    Match m = s_rexIntl.Match((string)obj);
		    if (m.Success)
		    {
		        Group textGroup = m.Groups[""];
		        Group valueGroup = m.Groups[""];
		        // Text defaults to empty when its group took no part in the match; the value text
		        // is parsed by ParseScalarValue.
		        if (textGroup.Success)
		            text = textGroup.Value;
		        else
		            text = string.Empty;
		        if (valueGroup.Success)
		            value = ParseScalarValue(valueGroup.Value);
		        else
		            value = null;
		    }
		    else
		    {
		        // A non-matching string gives null for both outputs, unlike the empty text of a
		        // non-string.
		        text = null;
		        value = null;
		    }
		}
		else
		{
		    text = string.Empty;
            value = obj;
		}
	}

	internal static bool EvaluateComparison(string szCrit, object comp1, object comp2)
	{
		if (szCrit == null)
		    return false;
		// The operator table is built on first use and kept in the shared
		// FormulaKeywordTables.FunctionIds, mapping seven keys to ids 0 to 6.
		if (FormulaKeywordTables.FunctionIds == null)
		{
		    Dictionary<string, int> ids = new Dictionary<string, int>(7);
		    ids.Add("", 0);
		    ids.Add("", 1);
		    ids.Add("", 2);
		    ids.Add("", 3);
		    ids.Add("", 4);
		    ids.Add("", 5);
		    ids.Add("", 6);
		    FormulaKeywordTables.FunctionIds = ids;
		}
		int id;
		// An unknown key, like a null one, yields false rather than an error.
		if (!FormulaKeywordTables.FunctionIds.TryGetValue(szCrit, out id))
		    return false;
        switch (id)
        {
            // Ids 0 and 1 both test equality; ids 2 to 6 test comp1 against comp2 as greater,
            // greater or equal, less, less or equal and not equal.
            case 0:
            case 1:
                return CompareValues(comp1, comp2) == 0;
            case 2:
                return CompareValues(comp1, comp2) > 0;
            case 3:
                return CompareValues(comp1, comp2) >= 0;
            case 4:
                return CompareValues(comp1, comp2) < 0;
            case 5:
                return CompareValues(comp1, comp2) <= 0;
            case 6:
                return CompareValues(comp1, comp2) != 0;
            default:
                return false;
        }
	}

	/// <summary>
	/// Both inputs are floored, then count descending integers from number are multiplied; e.g. 5
	/// and 2 give 5 × 4 = 20, and a count of 0 or less gives 1.
	/// </summary>
	internal static double RaiseToIntegerPower(double number, double count)
	{
		double fact=1;
		number=Math.Floor(number);
		count=Math.Floor(count);
		double counter=number;
		while (counter>number-count)
		{
			fact=fact*counter;
			counter--;
		}
		return fact;
	}
	
	/// <summary>
	/// Multiplies the floored value by every second smaller integer down to 1 or 2, e.g. 7 gives 7
	/// × 5 × 3 × 1 = 105; zero or negative input gives 1.
	/// </summary>
	internal static double Factorial(double counter)
	{
		double fact=1;
		counter=Math.Floor(counter);
		while (counter>0)
		{
			fact=fact*counter;
			counter-=2;
		}
		return fact;
	}

	#region Handle Date Time Here
    internal static DateTime ToDateTimeFromSerial(double value, bool _1904Enable)
    {
        const double Limit1 = 60;
        const double Limit2 = 2.95846599E6;
        // Serials above the upper limit are not converted and come back as DateTime.MaxValue.
        if (value > Limit2)
        {
            return DateTime.MaxValue;   //Error
        }

        if (_1904Enable)
        {
            value += 1462;
        }

        // Serials below 60 get one day added before DateTime.FromOADate, which counts from
        // 1899-12-30; e.g. 1 becomes 2, which gives 1900-01-01.
        if (value < Limit1)
        {
            value += 1;
        }

        return DateTime.FromOADate(value);
    }

    internal static double ToSerialNumber(DateTime value, bool _1904Enable)
    {
        if (_1904Enable)
        {
            // 1904 serials are days since 1904-01-01, including fractions; earlier dates give -1.
            TimeSpan _1904 = value - new DateTime(1904, 1, 1);
            double dd = _1904.TotalDays;
            return dd < 0 ? -1 : dd;
        }
        else
        {
            DateTime baseDate;
            TimeSpan t2 = value - new DateTime(1900, 3, 1);
            // Dates after 1900-03-01 count from 1899-12-30 and earlier ones from 1899-12-31, so
            // 1900-02-28 gives 59 and 1900-03-02 gives 62.
            if (t2.TotalDays > 0)
                baseDate = new DateTime(1899, 12, 30);
            else
                baseDate = new DateTime(1899, 12, 31);

            // Dates later than 9999-12-31 23:59:59.999 give -1.
            TimeSpan t3 = new DateTime(9999, 12, 31, 23, 59, 59, 999) - value;
            if (t3.TotalDays < 0)
                return -1;

            t3 = value - baseDate;
            if (t3.TotalDays < 0)
                return -1;

            double d1 = t3.TotalDays;
            // Midnight on 1900-03-01 takes the earlier base and gives 60, so it is raised to 61;
            // thus no date maps to 60.
            if (value.Year == 1900 && value.Month == 3 && value.Day == 1)
                d1++;
            return d1;
        }
    }
	#endregion
}

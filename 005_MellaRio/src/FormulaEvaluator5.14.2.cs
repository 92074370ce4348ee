/*
 * Spreadsheet-style functions each take their arguments as one string, split it with
 * SplitArguments, resolve each piece through ParseToken and read numbers with double.TryParse
 * before computing a result that is returned as text. Wrong argument counts return entries from
 * ErrorMessages rather than throwing. Some functions hand off to others:
 * AppendTerminatorAndEvaluate builds an argument string for EvaluateSeries, and
 * ConvertAndFormatRate passes its adjusted rate on to ValidateAndCompute. BuildReferenceString
 * shifts a cell or range reference by row and column offsets and either evaluates the single cell
 * or returns the new range text.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Text;

partial class FormulaEvaluator5 : IDisposable {
	public String ComputeFromThreeArgs(string A_0)
	{
		// Exactly three arguments are needed; if any of them fails to parse, retVal stays 0 and
		// the text "0" is returned rather than an error.
		string[] aValue;
		double vTenor, vNumPeriods, vPayment;
		double retVal;
		aValue = SplitArguments(A_0);
		int aLength = aValue.GetLength(0);
		if (aLength != 3)
		{
			return ErrorMessages[ahet];
		}
		retVal = 0;
		for (int i = 0; i < aLength; i++)
		{
			aValue[i] = ParseToken(aValue[i]);
		}
		if (double.TryParse(aValue[0], System.Globalization.NumberStyles.Any, null, out vNumPeriods) && double.TryParse(aValue[1], System.Globalization.NumberStyles.Any, null, out vTenor) && double.TryParse(aValue[2], System.Globalization.NumberStyles.Any, null, out vPayment))
		{
			// The first two values are truncated toward zero by the int casts, so 12.9 periods
			// becomes 12.
			retVal = FindNumberOfPeriods((int)(vNumPeriods), (int)(vTenor), vPayment);
		}

		return retVal.ToString();
	}

	public String EvaluateSeries(string A_0)
	{
		string[] aValue;
		double vTenor, vNumPeriods, vPayment;
		double vFuture = 0;
		bool vPayIn = false;

		aValue = SplitArguments(A_0);
		int aLength = aValue.GetLength(0);
		if (aLength < 3 || aLength > 4)
		{
			return ErrorMessages[ahet];
		}

		for (int i = 0; i < aLength; i++)
		{
			aValue[i] = ParseToken(aValue[i]);
		}
		if (double.TryParse(aValue[0], System.Globalization.NumberStyles.Any, null, out vNumPeriods) && double.TryParse(aValue[1], System.Globalization.NumberStyles.Any, null, out vTenor) && double.TryParse(aValue[2], System.Globalization.NumberStyles.Any, null, out vPayment))
		{
			// The optional fourth argument counts only when, after ParseToken, it equals trueText
			// exactly; anything else, or no fourth argument, selects ahft.
			if (aLength == 4 && aValue[3] == trueText)
			{
				vPayIn = true;
			}
			if (vPayIn == true)
			{
				vFuture = ahfd(vNumPeriods, vTenor, vPayment);
			}
			else
			{
				vFuture = ahft(vNumPeriods, vTenor, vPayment);
			}
		}

		return vFuture.ToString();
	}

	public String ValidateAndCompute(string A_0)
	{
		string[] aValue;
		double vTenor, vNumPeriods, vPayment;
		double retVal;
		aValue = SplitArguments(A_0);
		int aLength = aValue.GetLength(0);
		if (aLength != 3)
		{
			return ErrorMessages[ahet];
		}
		retVal = 0;
		for (int i = 0; i < aLength; i++)
		{
			aValue[i] = ParseToken(aValue[i]);
		}
		// The first argument must lie strictly between 0 and 1; outside that range ahfe is
		// skipped, retVal stays 0 and the check below reports the OverflowIndex error.
		if (double.TryParse(aValue[0], System.Globalization.NumberStyles.Any, null, out vTenor) && vTenor > 0 && vTenor < 1 && double.TryParse(aValue[1], System.Globalization.NumberStyles.Any, null, out vNumPeriods) && double.TryParse(aValue[2], System.Globalization.NumberStyles.Any, null, out vPayment))
		{
			retVal = ahfe(vTenor, vNumPeriods, vPayment);
		}
		if (retVal <= 0)
		{
			return ErrorMessages[OverflowIndex]; //NUM!
		}

		return retVal.ToString();
	}

	public string AppendTerminatorAndEvaluate(string A_0)
	{
		int dummyInt = 8;
		// The input is joined with the text from RecordTableEnumerator.b and then trueText, and
		// EvaluateSeries compares its fourth argument against trueText.
		string multiplerStr = A_0 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", dummyInt) + trueText;
		return EvaluateSeries(multiplerStr);
	}

	public String ConvertAndFormatRate(string A_0)
	{
		double vRate;
		string vFuture;
		bool vFlag;
		vFlag = false;
		A_0 = ParseToken(A_0);
		// When ahfb() holds, the token goes straight to the one-argument ahfe; double.Parse throws
		// here on non-numeric text.
		if (ahfb())
		{
			double vEffectiveRate = ahfe((double.Parse(A_0)));
			return vEffectiveRate.ToString();
		}

		// char.IsLetter with index 0 throws on an empty string, and non-letter text reaching
		// double.Parse must be numeric.
		if (!char.IsLetter(A_0, 0))
		{
			vRate = double.Parse(A_0);
			if (vRate < 0 || vRate > 1)
			{
				return "#NUM!";//NUM!
			}
			//subt from 1
			if (vRate < 0.5)
			{
				// Rates below one half are mirrored, so 0.2 becomes 0.8; exactly 0.5 has no mirror
				// and returns #NUM!.
				vRate = 1 - vRate;
				A_0 = vRate.ToString();
				vFlag = true;
			}
			else if (vRate == 0.5)
			{
				return "#NUM!";
			}
		}
		vFuture = A_0 + "%";
		if (vFlag == false)
		{
			return ValidateAndCompute(vFuture);
		}
		else
		{
			return string.Format("#NUM!", ValidateAndCompute(vFuture));
		}
	}

	public String ValidateReference(string A_0)
	{
		string pv = A_0;
		// Text that starts with a non-letter yet contains the list separator or a colon is
		// rejected with the NameErrorIndex2 error before any parsing.
		if (A_0.Length > 0 && !char.IsLetter(A_0[0]) && A_0.IndexOfAny(new char[] { ListSeparator(), ':' }) > -1)
			return ErrorMessages[NameErrorIndex2];

		try
		{
			pv = ParseToken(pv);
			// trueText and falseText swap; text that is neither and does not parse as a number is
			// returned as ParseToken resolved it.
			if (pv == trueText)
				pv = falseText;
			else if (pv == falseText)
				pv = trueText;
			else
			{
				double result = 0.0;
				// NumberStyles.Number with AllowExponent accepts signs, thousands separators, a
				// decimal point and an exponent, but not currency symbols.
				if (double.TryParse(pv, System.Globalization.NumberStyles.Number | System.Globalization.NumberStyles.AllowExponent, null, out result))
				{
					if (Math.Abs(result) > 0.0000000001)
						pv = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
					else
						pv = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
				}
			}
		}
		catch (Exception e)
		{
			// With rethrowErrors set and a stored LastError2, that stored error is thrown instead
			// of the caught exception; otherwise the caught message becomes the result.
			if (this.rethrowErrors && LastError2() != null) { throw LastError2(); }
			return e.Message;
		}

		return pv;
	}

	public string CurrentOADate(string A_0)
	{
		/* the argument is not used; the current date and time is returned as a numeric serial value */
		return DateTime.Now.ToOADate().ToString();
	}

	public String ComputeLogRate(string A_0)
	{
		double vRate, value, vValue;
		double retVal;
		double vMagicNumber;
		double vResult;
		string[] aValue = SplitArguments(A_0);
		int aLength = aValue.GetLength(0);
		// Three to five arguments: rate, then two values, an optional third value that defaults to
		// 0 and an optional flag.
		if (aLength < 3 || aLength > 5)
		{
			return ErrorMessages[ahet];
		}
		value = 0;
		retVal = 0;
		vValue = 0;
		vMagicNumber = 0;
		vResult = 0;
		for (int i = 0; i < aLength; i++)
		{
			aValue[i] = ParseToken(aValue[i]);
		}
		if (!double.TryParse(aValue[0], System.Globalization.NumberStyles.Any, null, out vRate) || !double.TryParse(aValue[1], System.Globalization.NumberStyles.Any, null, out value) || !double.TryParse(aValue[2], System.Globalization.NumberStyles.Any, null, out retVal))
		{
			return ErrorMessages[DefaultIndex];
		}
		if (aLength > 3 && !double.TryParse(aValue[3], System.Globalization.NumberStyles.Any, null, out vValue))
		{
			return ErrorMessages[DefaultIndex];
		}
		if (aLength > 4 && !double.TryParse(aValue[4], System.Globalization.NumberStyles.Any, null, out vMagicNumber))
		{
			return ErrorMessages[DefaultIndex];
		}
		// The flag collapses to 1 when its magnitude exceeds 0.5 and to 0 otherwise, so 0.7 and -1
		// both act as 1.
		if (Math.Abs(vMagicNumber) > 0.5)
		{
			vMagicNumber = 1;
		}
		else
		{
			vMagicNumber = 0;
		}
		// Example: rate 0.1, value -100, third argument 0, fourth 1000, flag 0 gives (-100 - 100)
		// / (-100 + 0) = 2, and log10(2) / log10(1.1) is about 7.27. A non-positive ratio makes
		// Math.Log10 yield NaN or negative infinity, which is returned as text.
		vResult = Math.Log10((value * (1 + vRate * vMagicNumber) - vValue * vRate) / (value * (1 + vRate * vMagicNumber) + retVal * vRate)) / Math.Log10(1 + vRate);
		return vResult.ToString();
	}

	/******
	 * NPV(rate,value1,value2,...)
	*/
	public String ParseRangeAndSum(string A_0)
	{
		double vRate, retVal;
		string[] aValue = SplitArguments(A_0);
		int aLength = aValue.GetLength(0);
		if (aLength < 2)
		{
			return ErrorMessages[ahet];
		}
		string vtmp = ParseToken(aValue[0]);
		// If the rate does not parse, TryParse leaves vRate at 0 and the values are summed
		// undiscounted.
		double.TryParse(vtmp, System.Globalization.NumberStyles.Any, null, out vRate);
		retVal = 0;
		double divider = 1;
		// Each value that parses, including each cell that ExpandRange yields for a colon range,
		// is divided by one more factor of (1 + rate). Skipped text uses no period. With rate 0.1,
		// values 110 and 121 give 110/1.1 + 121/1.21 = 200.
		for (int i = 1; i < aLength; i++)
		{
			vtmp = aValue[i];
			double vVal;
			if (vtmp.IndexOf(':') > -1)
			{
				string[] sArr = ExpandRange(vtmp);
				foreach (string s in sArr)
				{
					if (double.TryParse(ParseToken(s), System.Globalization.NumberStyles.Any, null, out vVal))
					{
						divider *= (1 + vRate);
						retVal += (vVal / divider);
					}
				}
			}
			else if (double.TryParse(ParseToken(vtmp), System.Globalization.NumberStyles.Any, null, out vVal))
			{
				divider *= (1 + vRate);
				retVal += (vVal / divider);
			}
		}

		return retVal.ToString();
	}

	public String ComputeSignedValue(string A_0)
	{
		double aValue;
		double multiplicand = 0;
		if (!double.TryParse(ParseToken(A_0), System.Globalization.NumberStyles.Any, null, out aValue))
		{
			return ErrorMessages[DefaultIndex];
		}
		int sign = Math.Sign(aValue);
		aValue = Math.Abs(aValue);
		// A fractional magnitude is rounded up by truncating value plus one, so 2.3 becomes 3.
		if ((int)(aValue) != aValue)
		{
			aValue = (int)(aValue + 1);
		}
		// Even magnitudes step up to the next odd number, so -4 gives -5. Zero has sign 0 and
		// yields 0.
		if (aValue % 2 == 0)
		{
			multiplicand = sign * (aValue + 1);
		}
		else
		{
			multiplicand = sign * aValue; //as we can take both +-, I will multiply by the sign to keep the sign.
		}

		return multiplicand.ToString();
	}

	public String BuildReferenceString(string A_0)
	{
		string cellstr;
		double aValue;
		int vRowRef, vRowDif, vColRef, vColDif;
		bool flag;
		string vSheet;
		int eDRef, eDColRef, eLibC, eLibR;
		string[] aValue1;
		int length;
		int dummyInt = 9;
		aValue1 = SplitArguments(A_0);
		length = aValue1.GetLength(0);
		// Arguments are the reference text, row offset, column offset and, with five arguments,
		// height and width.
		if (length != 3 && length != 5)
		{
			return ErrorMessages[ahet];
		}
		cellstr = aValue1[0];
		// NumberStyles.Integer rejects decimals, so "1.5" counts as unparsed and the offset
		// becomes -1.
		if (double.TryParse(ParseToken(aValue1[1]), System.Globalization.NumberStyles.Integer, null, out aValue))
		{
			vRowRef = (int)aValue;
		}
		else
		{
			vRowRef = -1;
		}
		if (double.TryParse(ParseToken(aValue1[2]), System.Globalization.NumberStyles.Integer, null, out aValue))
		{
			vColRef = (int)aValue;
		}
		else
		{
			vColRef = -1;
		}
		vRowDif = -1;
		vColDif = -1;
		if (length == 5)
		{
			if (double.TryParse(ParseToken(aValue1[3]), System.Globalization.NumberStyles.Integer, null, out aValue))
			{
				// Height and width are stored as one less than given: a height of 3 becomes 2, so
				// a start row of 5 ends at row 7. An unparsed height or width becomes 1.
				vRowDif = (int)aValue - 1;
			}
			else
			{
				vRowDif = 1;
			}
			if (double.TryParse(ParseToken(aValue1[4]), System.Globalization.NumberStyles.Integer, null, out aValue))
			{
				vColDif = (int)aValue - 1;
			}
			else
			{
				vColDif = 1;
			}
		}

		int offset = cellstr.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", dummyInt));
		flag = offset == -1;
		// Without the separator, the reference is joined to itself so both halves name the same
		// cell. The flag then stays set only if no extent above one cell was requested.
		if (flag)
		{
			cellstr = cellstr + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", dummyInt) + cellstr;
			offset = cellstr.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", dummyInt));
		}
		flag = flag && vColDif <= 0 && vRowDif <= 0;

		vSheet = NormalizeSheetReference(cellstr);
		// The start corner comes from the text before offset and the second corner from the text
		// after it, each shifted by the same row and column offsets.
		eDRef = ParseTokenIndex(cellstr.Substring(0, offset)) + vRowRef;
		eDColRef = ParseColumnIndex(cellstr.Substring(0, offset)) + vColRef;
		eLibC = ParseTokenIndex(cellstr.Substring(offset + 1)) + vRowRef;
		eLibR = ParseColumnIndex(cellstr.Substring(offset + 1)) + vColRef;
		// A missing or single-cell extent is replaced by the distance between the two shifted
		// corners.
		if (vRowDif < 1)
		{
			vRowDif = Math.Abs(eDRef - eLibC);
		}
		if (vColDif < 1)
		{
			vColDif = Math.Abs(eDColRef - eLibR);
		}
		if (flag)
		{
			return Evaluate(String.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", dummyInt), CellLabel.agxr(eDColRef), eDRef, vSheet));
		}
		// The end corner is the start plus the extent; the shifted second corner is used only to
		// measure a missing extent.
		return String.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", dummyInt), CellLabel.agxr(eDColRef), eDRef, CellLabel.agxr(eDColRef + vColDif), eDRef + vRowDif, vSheet);
	}
}

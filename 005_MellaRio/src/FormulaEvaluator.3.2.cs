/*
 * Implements spreadsheet functions that each take the raw argument text, split it with
 * SplitArguments, resolve each operand through ParseOperand, and return the result as a string.
 * Failures are also returned as strings, usually an entry of ErrorMessages, so a caller cannot
 * tell a result from an error by type. The counting functions walk ranges by taking each string
 * ahpm returns for an argument that contains a colon. The date functions convert between serial
 * numbers and DateTime through the ahhm overloads, and the IgnoreBlanks and UseEpochOffset flags
 * change how some of them behave.
 */
using System;

/// <summary>
/// functions
/// </summary>
internal partial class FormulaEvaluator:System.IDisposable
{
	/// <summary>
	/// Count function calculates the number of cells in a range which contain a value.
	/// 0 is counted, but empty cells are not counted 
	/// </summary>
	public string CountLetterTokens(string szParams)
	{
		int result=0;
		// szParams is passed by reference, so ahim may rewrite the argument text before it is
		// split.
		ahim(ref szParams);
		string [] szArray=SplitArguments(szParams);
		for(int i=0;i<szArray.Length;i++)
		{
			string cell=szArray[i];
			// An argument containing a colon is treated as a range and every cell in it is
			// resolved; a cell counts only when its resolved text is non-empty.
			if(cell.IndexOf(':')>-1)
			{
				string [] szSubCell=ahpm(cell);
				for(int j=0;j<szSubCell.Length;j++)
				{
					string subCell=szSubCell[j];
					string preVal;
					try
					{
						preVal=ParseOperand(subCell);
					}
					catch(Exception ex)
					{
						// When ParseOperand throws, ahii() is rethrown if ThrowOnError is set and
						// ahii() is non-null; otherwise the exception message itself becomes the
						// function's result.
						if(ThrowOnError && ahii()!=null)throw ahii();
						return ex.Message;
					}
					if(preVal.Length>0)
						result++;
				}
			}
			else if(cell.Equals(string.Empty) && IgnoreBlanks)
			{
				// With IgnoreBlanks set, an empty argument is still counted.
				result++;
			}
			else if(cell.Length>0 && char.IsLetter(cell,0) && IgnoreBlanks)
			{
				// An argument starting with a letter is resolved as a reference, but only when
				// IgnoreBlanks is set; otherwise it falls to the last branch and counts whenever
				// its text is non-empty.
				string preVal=ParseOperand(cell);
				if(preVal.Length>0)
					result++;
			}
			else
			{
				// Literal arguments are counted by text length alone, so any non-empty literal
				// adds one whether or not it is numeric.
				if(cell.Length>0)
					result++;
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Counts the empty values and the empty strings in the given cells and ranges.
	/// </summary>
	public string CountDoubledSeparators(string szParams)
	{
		int counter = 0;
		// A resolved value equal to two quote marks is a quoted empty string, which this function
		// counts the same as a truly empty value.
		string emptyText = quoteMark + quoteMark;	// double ""
		ahim(ref szParams);
		string[] szArray = SplitArguments(szParams);
		foreach (string cell in szArray)
		{
			string preVal;
			if (cell.IndexOf(':') > -1)
			{
				string[] szSubCell = ahpm(cell);
				foreach (string subCell in szSubCell)
				{
					try
					{
						preVal = ParseOperand(subCell);
					}
					catch (Exception ex)
					{
						if (ThrowOnError && ahii() != null)
							throw ahii();
						return ex.Message;
					}
					if (preVal.Length == 0 || preVal == emptyText)
					{
						counter++;
					}
				}
			}
			else
			{
				try
				{
					// Single arguments are always resolved here, unlike the letter test used in
					// CountLetterTokens, so a reference to a blank cell counts.
					preVal = ParseOperand(cell);
				}
				catch (Exception ex)
				{
					if (ThrowOnError && ahii() != null)
						throw ahii();
					return ex.Message;
				}
				if (preVal.Length == 0 || preVal == emptyText)
				{
					counter++;
				}
			}
		}
		return counter.ToString();
	}

	/// <summary>
	/// Counts the cells of a range that meet the given criteria.
	/// </summary>
	public string ConcatenateLabels(string szParams)
	{
		int result=0;
		string[] szArray=SplitArguments(szParams);
		// Exactly two arguments are required: the range and the criterion.
		if(szArray.GetLength(0)!=2)
		{
			return ErrorMessages[ValueErrorIndex];
		}

		string range=szArray[0];
		string criteria=szArray[1];
		// A quoted criterion whose second character does not appear in the string returned by the
		// b call gets that string prepended. Any other criterion just has its quote marks removed.
		if(criteria.Length>1 && criteria[0]==quoteMark[0]
			&& MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12).IndexOf(criteria[1])==-1)
		{
			criteria=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)+criteria;
		}
		else
		{
			criteria=criteria.Replace(quoteMark,"");
		}

		string[] szSubCell=ahpm(range);
		int cellCount=szSubCell.GetLength(0);
		for(int i=0;i<cellCount;i++)
		{
			// Each cell reference is joined with the criterion text into an expression such as A1
			// followed by the criterion, then parsed and evaluated, and the cell counts when the
			// result equals trueText.
			string preVal=szSubCell[i]+criteria;
			preVal=ParseFormula(preVal);
			preVal=EvaluateExpression(preVal);
			if(preVal==trueText)
				result++;
		}
		return result.ToString();
	}

	/// <summary>
	/// COVARIANCE function
	/// </summary>
	public string ComputeCovariance(string szParams)
	{
		int counter = 0;
		double dValueX = 0, dValueY = 0;
		string[] splitValue = SplitArguments(szParams);
		if (splitValue.GetLength(0) != 2)
		{
			return ErrorMessages[ValueErrorIndex];
		}

		// Both arguments are converted to number arrays by ahiz. The arrays must have the same
		// non-zero length, or the value error is returned.
		double[] dArrayX = ahiz(splitValue[0]);
		double[] dArrayY = ahiz(splitValue[1]);
		int elementCount = dArrayY.GetLength(0);
		if (elementCount != dArrayX.GetLength(0))
		{
			return ErrorMessages[ValueErrorIndex];
		}
		if (elementCount <= 0)
		{
			return ErrorMessages[ValueErrorIndex];
		}
		while (counter < elementCount)
		{
			dValueX += dArrayX[counter];
			dValueY += dArrayY[counter];
			counter++;
		}
		dValueX = dValueX / elementCount;
		dValueY = dValueY / elementCount;

		double dValueXY = 0;
		for (int i = 0; i < elementCount; i++)
		{
			dValueXY += ((dArrayY[i] - dValueY) * (dArrayX[i] - dValueX));
		}

		// The sum is divided by n, not n-1, so this is the population covariance. Example:
		// X={1,2,3}, Y={2,4,6} have means 2 and 4, the products are 2, 0 and 2, and the result is
		// 4/3 ≈ 1.333.
		dValueXY = dValueXY / elementCount;

		return dValueXY.ToString();
	}

	/// <summary>
	/// Finds the number of trials for the given trial count, probability and criterion value.
	/// </summary>
	public string ComputeInterestRate(string szParams)
	{
		double dValue,dValue1,dValue2;
		dValue=dValue1=dValue2=0d;
		int result=0;
		string[] szArray=SplitArguments(szParams);
		if(szArray.GetLength(0)!=3)
		{
			return ErrorMessages[ValueErrorIndex];
		}

		for(int i=0;i<szArray.Length;i++)
		{
			szArray[i]=ParseOperand(szArray[i]);
		}

		// An argument that does not parse as a number returns "0" rather than an error string.
		if(!double.TryParse(szArray[0],System.Globalization.NumberStyles.Any,null,out dValue1))
		{
			return result.ToString();
		}
		
		if(!double.TryParse(szArray[1],System.Globalization.NumberStyles.Any,null,out dValue2))
		{
			return result.ToString();
		}

		if(!double.TryParse(szArray[2],System.Globalization.NumberStyles.Any,null,out dValue))
		{
			return result.ToString();
		}

		// The second and third arguments must both lie strictly between 0 and 1. Zero, one or
		// anything outside that range returns the ahec error.
		if(!(dValue2>0d) || !(dValue2<1d) || !(dValue>0d) || !(dValue<1d))
		{
			return ErrorMessages[ahec];
		}
		
		// The first argument is truncated to an int. A return of int.MaxValue from FindTrialCount
		// is reported as the number error.
		result=FindTrialCount((int)dValue1,dValue2,dValue);
		if(result!=int.MaxValue)
		{
			return result.ToString();
		}
		else
		{
			return ErrorMessages[NumberErrorIndex];
		}
	}

	/// <summary>
	/// DATE function
	/// </summary>
	/// <param name="szParams">year month day</param>
	/// <returns></returns>
	public string FormatDateParts(string szParams)
	{
		double dValue1,dValue2,dValue3;
		dValue1=dValue2=dValue3=0d;
		int result=0;
		string[] szArray=SplitArguments(szParams);
		if(szArray.GetLength(0)!=3)
		{
			return ErrorMessages[ValueErrorIndex];
		}

		for(int i=0;i<szArray.Length;i++)
		{
			szArray[i]=ParseOperand(szArray[i]);
		}

		if(double.TryParse(szArray[0],System.Globalization.NumberStyles.Any,null,out dValue1)
			&& double.TryParse(szArray[1],System.Globalization.NumberStyles.Any,null,out dValue2)
			&& double.TryParse(szArray[2],System.Globalization.NumberStyles.Any,null,out dValue3))
		{
			// Months above 12 roll over into following years. For example, year 2020 with month 14
			// becomes year 2021, month 2. Months below 1 are not adjusted.
			while(dValue2>12d)
			{
				dValue2-=12d;
				dValue1++;
			}
			// When any of the three arguments fails to parse, result stays 0, and that is what is
			// returned unless the IgnoreBlanks path below succeeds.
			result=ahhm((int)dValue1,(int)dValue2,(int)dValue3);
		}

		// With IgnoreBlanks set, the three numbers are joined with the string from b and handed to
		// DateTime.TryParse. On success the short date string is returned instead of the serial
		// number.
		if(IgnoreBlanks)
		{
			string[] dateParts=new string[5];
			dateParts[0]=dValue1.ToString();
			dateParts[1]=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Different", 16);
			dateParts[2]=dValue2.ToString();
			dateParts[3]=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Different", 16);
			dateParts[4]=dValue3.ToString();
			System.DateTime dt;
			if(System.DateTime.TryParse(string.Concat(dateParts),out dt))
			{
				return dt.ToShortDateString();
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Returns the serial day number of a date.
	/// </summary>
	/// <param name="szParams">date</param>
	/// <returns>serial day number</returns>
	public string CountDaysSinceEpoch(string szParams)
	{
		// Quote marks are stripped so that a quoted literal date can be parsed. Any parse failure
		// maps to the ahec error.
		szParams=szParams.Replace(quoteMark,"");
		System.DateTime dtNow;
		int result=0;
		try
		{
			dtNow=System.DateTime.Parse(szParams);

		}
		catch
		{
			return ErrorMessages[ahec];
		}

		System.TimeSpan nowSpan=dtNow-EpochDate;
		// Serial numbers start at 1 on EpochDate itself. With UseEpochOffset set, every serial
		// after 59 is raised by one more.
		result= 1+ nowSpan.Days;
		if(UseEpochOffset && result>59)
		{
			result++;
		}
		return result.ToString();
	}

	/// <summary>
	/// DAY function. Returns day form the date
	/// </summary>
	/// <param name="szParams"></param>
	/// <returns></returns>
	public string ExtractDayOfMonth(string szParams)
	{
		System.DateTime dt=System.DateTime.Today;
		double result=1d;
		string preVal=ParseOperand(szParams);
		// Text that parses as a date gives its day directly; otherwise the operand is resolved
		// again and read as a serial number.
		if(System.DateTime.TryParse(preVal.Replace(quoteMark,""),out dt))
		{
			result=dt.Day;
		}
		else
		{
			double serial;
			if(!double.TryParse(ParseOperand(szParams),System.Globalization.NumberStyles.Any,null,out serial))
			{
				return ErrorMessages[ahec];
			}
			if(serial<1d)
			{
				// A serial below 1 yields day 0 instead of an error.
				result=0d;
			}
			else
			{
				dt=ahhm((int)serial);
				result=dt.Day;
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// DAYS360 function Calculates the number of days between two 
	/// dates based on a 360-day year (twelve 30-day months)
	/// </summary>
	public string CalculateDaysBetween360(string szParams)
	{
		double dValue1=0;
		double dValue2=0;
		System.DateTime dt2=System.DateTime.Today;
		System.DateTime dt1=System.DateTime.Today;
		bool bIsAmerican=false;
		int result=0;
		string[] szArray = SplitArguments(szParams);

		if(szArray.GetLength(0)!=2 && szArray.GetLength(0)!=3)
		{
			return ErrorMessages[ValueErrorIndex];
		}

		if(!double.TryParse(ParseOperand(szArray[0]),System.Globalization.NumberStyles.Any,null,out dValue1))
		{
			return ErrorMessages[ahec];
		}

		if(!double.TryParse(ParseOperand(szArray[1]),System.Globalization.NumberStyles.Any,null,out dValue2))
		{
			return ErrorMessages[ahec];
		}

		if(szArray.GetLength(0)==3)
		{
			// A third argument is accepted only when it equals trueText; any other value returns
			// the ahec error instead of selecting the other method.
			bIsAmerican=(szArray[2]==trueText);
			if(!bIsAmerican)
			{
				return ErrorMessages[ahec];
			}
		}

		dt2=ahhm((int)dValue1);
		dt1=ahhm((int)dValue2);

		bool swapped=false;
		// Day-31 adjustments run before the comparison. A start date on the 31st becomes the 30th.
		// An end date on the 31st moves back one day when the start day is 30 or later, or when
		// the third argument is trueText; otherwise it moves forward one day.
		if(dt2.Day==31)
		{
			dt2=dt2.AddDays(-1);
		}
		if(dt1.Day==31)
		{
			if(!bIsAmerican && dt2.Day<30)
			{
				dt1=dt1.AddDays(1);
			}
			else
			{
				dt1=dt1.AddDays(-1);
			}
		}

		// The dates are ordered so the formula works on a forward interval, and the sign is
		// restored afterwards, so a start after the end gives a negative count.
		if(dt1<dt2)
		{
			System.DateTime temp;
			temp=dt2;
			dt2=dt1;
			dt1=temp;
			swapped=true;
		}

		// Every month counts as 30 days and every year as 360. Example: Jan 31 to Mar 31 becomes
		// Jan 30 to Mar 30, giving 0 + 30×2 = 60.
		result=(dt1.Day-dt2.Day)+30*(dt1.Month-dt2.Month)+360*(dt1.Year-dt2.Year);
		if(swapped)
		{
			result=-result;
		}
		return result.ToString();
	}

	/// <summary>
	/// Returns the depreciation of an asset for a period by the fixed-declining balance method.
	/// </summary>
	public string ComputeDecliningDepreciation(string szParams)
	{
		double dValue, priceVal, redemptionVal, dDayVal, inDays;
		double discountVal, dTimes, result;
		priceVal = redemptionVal = dDayVal = inDays = 0d;

		string[] szArray = SplitArguments(szParams);
		if (szArray.GetLength(0) != 5 && szArray.GetLength(0) != 4)
		{
			return ErrorMessages[ValueErrorIndex];
		}

		// The optional fifth argument is the number of months in the first year and defaults to
		// 12, which makes the first and last partial-year adjustments vanish.
		dValue = 12d;
		result = 0d;
		for (int i = 0; i < szArray.Length; i++)
		{
			szArray[i] = ParseOperand(szArray[i]);
		}

		if (!double.TryParse(szArray[0], System.Globalization.NumberStyles.Any, null, out priceVal))
		{
			return ErrorMessages[ahec];
		}
		if (!double.TryParse(szArray[1], System.Globalization.NumberStyles.Any, null, out dDayVal))
		{
			return ErrorMessages[ahec];
		}
		if (!double.TryParse(szArray[2], System.Globalization.NumberStyles.Any, null, out inDays))
		{
			return ErrorMessages[ahec];
		}
		if (!double.TryParse(szArray[3], System.Globalization.NumberStyles.Any, null, out redemptionVal))
		{
			return ErrorMessages[ahec];
		}
		if (szArray.GetLength(0) != 4)
		{
			if (!double.TryParse(szArray[4], System.Globalization.NumberStyles.Any, null, out dValue))
			{
				return ErrorMessages[ahec];
			}
		}

		// The rate is 1 - (salvage/cost)^(1/life), rounded to three decimals. For cost 1000,
		// salvage 100 and life 5, (0.1)^0.2 ≈ 0.631, so the rate is 0.369 and the first full year
		// gives 369.
		discountVal = Math.Round((1 - Math.Pow((dDayVal / priceVal),
			(1d / inDays))), 3);
		dTimes = 0d;
		// Each period's depreciation is built from the running total in dTimes, so the periods
		// must be computed in order up to the requested one. Only the last one computed is
		// returned, and a requested period below 1 returns 0.
		for (int period = 1; period <= redemptionVal; period++)
		{
			if (period == 1)
			{
				result = priceVal * discountVal * dValue / 12d;
			}
			else if (period > inDays)
			{
				// A period beyond the life covers the months left over after a partial first year.
				result = (priceVal - dTimes) * discountVal * (12d - dValue) / 12d;
			}
			else
			{
				result = (priceVal - dTimes) * discountVal;
			}
			dTimes += result;
		}
		return result.ToString();
	}
}

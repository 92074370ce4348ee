/*
 * Computes spreadsheet worksheet functions over argument text: maximum, minimum, median, mode,
 * integer remainder, substring, a modified internal rate of return, and the minute and month of a
 * date. Most methods split the argument text with SplitArguments, expand any argument containing
 * ':' into single references with ExpandRange, and turn each reference or literal into text with
 * ParseToken before parsing numbers. Results are returned as strings, and many failures come back
 * as text (an ErrorMessages entry or an exception message) rather than as exceptions. The
 * rethrowErrors flag, checked together with LastError2, decides whether a ParseToken failure
 * escapes to the caller.
 */
using System;
using System.Collections;

using MellaRio.Core.Spreadsheet.Collections;

///<summary>
///ワークシート関数の計算を行います。
///</summary>
internal partial class FormulaEvaluator5 : IDisposable
{
	#region 計算メソッド

	///<summary>
	///MAX関数。引数のうち、最大値を返します。
	///</summary>
	public string ComputeMax(string value)
	{
		// Double.MinValue is a sentinel for "nothing counted yet"; if it survives the loop the
		// result is an empty string, which also happens when the only value seen equals
		// Double.MinValue.
		double max = Double.MinValue;
		this.NormalizeName(ref value);

		string[] valueArray = this.SplitArguments(value);

		for (int i = 0; i < valueArray.Length; i++)
		{
			double valueTemp = 0;
			string valueString = valueArray[i];
			string token;

			// Any argument containing ':' is treated as a range and expanded to one reference per
			// cell; every other argument is evaluated as a single token.
			if (valueString.IndexOf(':') > -1)
			{
				#region 引数が範囲参照の場合

				//範囲参照の場合
				string[] valueTempArray = this.ExpandRange(valueString);

				for (int rangeLoop = 0; rangeLoop < valueTempArray.Length; rangeLoop++)
				{
					try
					{
						token = this.ParseToken(valueTempArray[rangeLoop]);
					}
					catch (Exception ex)
					{
						// A token failure ends the whole function: with rethrowErrors set and a
						// stored LastError2, that error is thrown; otherwise the exception message
						// becomes the returned result.
						if (this.rethrowErrors)
						{
							if (this.LastError2() != null)
								throw this.LastError2();
						}

						return ex.Message;
					}

					// Empty tokens are skipped entirely, so blank cells never take part in the
					// maximum.
					if (token.Length <= 0)
					{
						continue;
					}

					// Text equal to trueText counts as 1. When TryParse fails, valueTemp is set to
					// 0 and still goes into Math.Max, so a range such as {-5, "abc"} yields 0, not
					// -5.
					if (token.ToUpper() == this.trueText)
					{
						valueTemp = 1;
					}
					else
					{
						double.TryParse(token,
							System.Globalization.NumberStyles.AllowLeadingWhite| 
							System.Globalization.NumberStyles.AllowTrailingWhite|
							System.Globalization.NumberStyles.AllowLeadingSign|
							System.Globalization.NumberStyles.AllowTrailingSign |
							System.Globalization.NumberStyles.AllowDecimalPoint | 
							System.Globalization.NumberStyles.AllowThousands |
							System.Globalization.NumberStyles.AllowExponent, 
							null, out valueTemp);
					}

					max = System.Math.Max(max, valueTemp);
				}

				#endregion
			}
			else
			{
				#region 引数がリテラルの場合
				try
				{
					token = this.ParseToken(valueString);
				}
				catch (Exception ex)
				{
					if (this.rethrowErrors && this.LastError2() != null)
						throw this.LastError2();

					return ex.Message;
				}

				if (token.Length <= 0)
				{
					continue;
				}

				if (token.ToUpper() == this.trueText)
				{
					valueTemp = 1;
				}
				else
				{
					double.TryParse(token,
						System.Globalization.NumberStyles.AllowLeadingWhite| 
						System.Globalization.NumberStyles.AllowTrailingWhite|
						System.Globalization.NumberStyles.AllowLeadingSign|
						System.Globalization.NumberStyles.AllowTrailingSign |
						System.Globalization.NumberStyles.AllowDecimalPoint | 
						System.Globalization.NumberStyles.AllowThousands |
						System.Globalization.NumberStyles.AllowExponent, 
						null, out valueTemp);
				}

				max = System.Math.Max(max, valueTemp);
				#endregion
			}
		}

		if (max == Double.MinValue)
		{
			return string.Empty;
		}

		return max.ToString();
	}

	///<summary>
	///Min関数。引数のうち、最小値を返します。
	///</summary>
	public string ComputeMin(string value)
	{
		// Double.MaxValue is the "nothing counted" sentinel; the result is empty if no value
		// replaced it.
		double min = Double.MaxValue;
		this.NormalizeName(ref value);
		
		string[] valueArray = this.SplitArguments(value);

		for (int i = 0; i < valueArray.Length; i++)
		{
			double valueTemp = 0;
			string valueString = valueArray[i];
			string token;

			if (valueString.IndexOf(':') > -1)
			{
				#region 引数が範囲参照の場合

				//範囲参照の場合
				string[] valueTempArray = this.ExpandRange(valueString);

				for (int rangeLoop = 0; rangeLoop < valueTempArray.Length; rangeLoop++)
				{
					try
					{
						token = this.ParseToken(valueTempArray[rangeLoop]);
					}
					catch (Exception ex)
					{
						if (this.rethrowErrors && this.LastError2() != null)
							throw this.LastError2();

						return ex.Message;
					}

					if (token.Length <= 0)
					{
						continue;
					}

					// Unlike ComputeMax, only tokens that parse as numbers reach Math.Min.
					// trueText is not mapped to 1, and unparsable text is ignored rather than
					// counted as 0.
					if (double.TryParse(token,
						System.Globalization.NumberStyles.AllowLeadingWhite| 
						System.Globalization.NumberStyles.AllowTrailingWhite|
						System.Globalization.NumberStyles.AllowLeadingSign|
						System.Globalization.NumberStyles.AllowTrailingSign |
						System.Globalization.NumberStyles.AllowDecimalPoint | 
						System.Globalization.NumberStyles.AllowThousands |
						System.Globalization.NumberStyles.AllowExponent, 
						null, out valueTemp))
					{
						min = System.Math.Min(min, valueTemp);
					}
				}
				#endregion
			}
			else
			{
				#region 引数がリテラルの場合
				try
				{
					// An empty literal argument is not passed to ParseToken; the token comes from
					// RecordTableEnumerator.b instead and goes through the same empty and numeric
					// checks.
					if (valueString == "")
					{
						token = RecordTableEnumerator.b("", 9);
					}
					else
					{
						token = this.ParseToken(valueString);
					}
				}
				catch (Exception ex)
				{
					if (this.rethrowErrors)
					{
						if (this.LastError2() != null)
							throw this.LastError2();
					}

					return ex.Message;
				}

				if (token.Length <= 0)
				{
					continue;
				}

				if (double.TryParse(token,
					System.Globalization.NumberStyles.AllowLeadingWhite| 
					System.Globalization.NumberStyles.AllowTrailingWhite|
					System.Globalization.NumberStyles.AllowLeadingSign|
					System.Globalization.NumberStyles.AllowTrailingSign |
					System.Globalization.NumberStyles.AllowDecimalPoint | 
					System.Globalization.NumberStyles.AllowThousands |
					System.Globalization.NumberStyles.AllowExponent, 
					null, out valueTemp))
				{
					min = System.Math.Min(min, valueTemp);
				}
				#endregion
			}
		}

		if (min == Double.MaxValue)
		{
			return string.Empty;
		}

		return min.ToString();
	}

	///<summary>
	///Min関数。引数のうち、最小値を返します。
	///</summary>
	public string ComputeMinOfColumn(string value)
	{
		double min = Double.MaxValue;
		this.NormalizeName(ref value);
		
		string[] valueArray = this.SplitArguments(value);

		for (int i = 0; i < valueArray.Length; i++)
		{
			double valueTemp = 0;
			string valueString = valueArray[i];
			string token;

			if (valueString.IndexOf(':') > -1)
			{
				#region 引数が範囲参照の場合

				//範囲参照の場合
				string[] valueTempArray = this.ExpandRange(valueString);

				for (int rangeLoop = 0; rangeLoop < valueTempArray.Length; rangeLoop++)
				{
					try
					{
						token = this.ParseToken(valueTempArray[rangeLoop]);
					}
					catch (Exception ex)
					{
						if (this.rethrowErrors)
						{
							if (this.LastError2() != null)
								throw this.LastError2();
						}

						return ex.Message;
					}

					if (token.Length <= 0)
					{
						continue;
					}

					// This variant maps trueText to 1 and counts unparsable tokens as 0, so {3,
					// "abc"} yields 0, whereas ComputeMin would yield 3.
					if (token.ToUpper() == this.trueText)
					{
						valueTemp = 1;
					}
					else
					{
						double.TryParse(token,
							System.Globalization.NumberStyles.AllowLeadingWhite| 
							System.Globalization.NumberStyles.AllowTrailingWhite|
							System.Globalization.NumberStyles.AllowLeadingSign|
							System.Globalization.NumberStyles.AllowTrailingSign |
							System.Globalization.NumberStyles.AllowDecimalPoint | 
							System.Globalization.NumberStyles.AllowThousands |
							System.Globalization.NumberStyles.AllowExponent, 
							null, out valueTemp);
					}

					min = System.Math.Min(min, valueTemp);
				}
				#endregion
			}
			else
			{
				#region 引数がリテラルの場合
				try
				{
					token = this.ParseToken(valueString);
				}
				catch (Exception ex)
				{
					if (this.rethrowErrors)
					{
						if (this.LastError2() != null)
							throw this.LastError2();
					}

					return ex.Message;
				}

				if (token.Length <= 0)
				{
					continue;
				}

				if (token.ToUpper() == this.trueText)
				{
					valueTemp = 1;
				}
				else
				{
					double.TryParse(token,
						System.Globalization.NumberStyles.AllowLeadingWhite| 
						System.Globalization.NumberStyles.AllowTrailingWhite|
						System.Globalization.NumberStyles.AllowLeadingSign|
						System.Globalization.NumberStyles.AllowTrailingSign |
						System.Globalization.NumberStyles.AllowDecimalPoint | 
						System.Globalization.NumberStyles.AllowThousands |
						System.Globalization.NumberStyles.AllowExponent, 
						null, out valueTemp);
				}

				min = System.Math.Min(min, valueTemp);
				#endregion
			}
		}

		if (min == Double.MaxValue)
		{
			return string.Empty;
		}

		return min.ToString();
	}

	///<summary>
	///MEDIAN関数。引数の中央値を返します。
	///</summary>
	public string ComputeMedian(string Values)
	{
		double[] array = this.ParseArgumentValues(Values);
		//データをソートします。
		Array.Sort(array);
		// For an even count the two middle elements are averaged: sorted {1,3,5,7} gives half = 2
		// and (5+3)/2 = 4. For an odd count the single middle element is taken: {1,3,5} gives
		// index 1, so 3.
		int half = array.GetLength(0) / 2;
		string ret = "";

		//計算対象の項目数
		if ((array.GetLength(0) % 2) != 1)
		{
			double Calc = (array[half] + array[half - 1]) / 2;
			ret = Calc.ToString();
		}
		else
		{
			ret = array[half].ToString();
		}
		return ret;
	}

	///<summary>
	///MODE関数。最頻値を返します。
	///</summary>
	public string ComputeMode(string values)
	{
		double[] target = this.ParseArgumentValues(values);
		// An unsorted copy is kept so that a tie between equally frequent values can be resolved
		// by the order of the original arguments.
		double[] values2 = target.Clone() as double[];
		int cnt = target.GetLength(0);

		// Fewer than two values cannot repeat, so the text from RecordTableEnumerator.b is
		// returned.
		if (cnt <= 1)
		{
			return RecordTableEnumerator.b("", 19);
		}

		Array.Sort(target);												//ソート

		ArrayList compList = new ArrayList();
		double mode = Double.NaN;
		int count = 0;
		int maxCount = 0;
		// count holds the repeats of the current run (run length minus one). When a run ends, its
		// value replaces compList if it is longer than the best so far, or joins compList if it
		// ties.
		for (int i = 1; i < cnt; i++)
		{
			if (target[i] == target[i - 1])
			{
				count++;
				continue;
			}

			if (count > maxCount)
			{
				maxCount = count;
				mode = target[i - 1];
				compList.Clear();
				compList.Add(mode);
			}
			else if (count == maxCount)
			{
				compList.Add(target[i - 1]);
			}

			count = 0;
		}

		// The last run has no following element to close it, so it is checked here. Example:
		// {3,1,3,2,2} sorts to {1,2,2,3,3}; 2 is set as mode inside the loop, and the final run of
		// 3 ties and is added below, giving compList {2,3}.
		if (count > maxCount)
		{
			maxCount = count;
			mode = target[cnt - 1];
			compList.Clear();
			compList.Add(mode);
		}

		// maxCount 0 means every value appears once, so there is no mode.
		if (maxCount <= 0)
		{
			return RecordTableEnumerator.b("", 19);
		}

		if (count == maxCount)
		{
			compList.Add(target[cnt - 1]);
		}

		// On a tie the first original-order value found in compList wins; for {3,1,3,2,2} that is
		// 3. ArrayList.IndexOf compares the boxed doubles with Equals.
		if (compList.Count > 1)
		{
			foreach (double Temp3 in values2)
			{
				if (compList.IndexOf(Temp3) > -1)
				{
					mode = Temp3;
					break;
				}
			}
		}

		return mode.ToString();
	}

	///<summary>
	///MOD関数。剰余を返します。
	///</summary>
	public string ComputeModulo(string value)
	{
		string[] values = this.SplitArguments(value);

		string modNumber = values[0];
		string devNumber = values[1];

		modNumber = this.ParseToken(modNumber);
		devNumber = this.ParseToken(devNumber);

		// int.Parse accepts only integers, and C# % keeps the sign of the dividend, so -7 and 3
		// give -1. A zero divisor throws DivideByZeroException.
		return (int.Parse(modNumber)%int.Parse(devNumber)).ToString();
	}

	///<summary>
	///MID関数。文字列の指定位置から指定文字数を返します。
	///</summary>
	public string ResolveToken(string value)
	{
		string[] values = this.SplitArguments(value);

		// Exactly three arguments are required: text, 1-based start and length.
		if (values.GetLength(0) != 3)
		{
			return this.ErrorMessages[this.ahet];
		}

		string text = values[0];
		text = this.ParseToken(text);

		// Quoted text keeps its ahed markers, so the opening marker already fills position 0. With
		// a one-character marker the 1-based start maps directly to an index (offset 0), while
		// unquoted text needs offset -1. For marker+"abcdef"+marker, start 2 and length 3 give
		// "bcd".
		bool quoted = text.StartsWith(this.ahed) && text.EndsWith(this.ahed);
		string numberText = this.ParseToken(values[2]);
		int length = int.Parse(numberText);

		// If the start argument contains the text from RecordTableEnumerator.b("", 14), that same
		// text is returned unchanged.
		if (values[1].IndexOf(RecordTableEnumerator.b("", 14)) > -1)
		{
			return RecordTableEnumerator.b("", 14);
		}

		numberText = this.ParseToken(values[1]);
		int start = int.Parse(numberText);
		int offset = quoted ? 0 : -1;
		int index = start + offset;

		if (index + length > text.Length)
		{
			return this.ErrorMessages[this.DefaultIndex];
		}

		text = text.Substring(index, length);

		// The extracted part of quoted text is rewrapped in ahed so that it is still recognised as
		// a string literal.
		if (quoted)
		{
			if (!text.StartsWith(this.ahed))
			{
				text = this.ahed + text;
			}

			if (!text.EndsWith(this.ahed))
			{
				text += this.ahed;
			}
		}

		return text;
	}
	#endregion

	#region 流動資産の応用処理
	///<summary>
	///MIRR関数。修正内部利益率を返す。
	///</summary>
	public string CompoundAnnualGrowth(string Values)
	{
		string[] values = this.SplitArguments(Values);
		int arrayCnt = values.GetLength(0);

		if (arrayCnt != 3)
		{
			return this.ErrorMessages[this.ahet];
		}

		// The 0.1 initial values do not act as defaults, because a failed TryParse sets its out
		// value to 0. values[1] is the finance rate applied to payments, and values[2] is the
		// reinvestment rate applied to receipts.
		double calc = 0;
		double def = 0.1;
		double compound = 0.1;

		double.TryParse(this.ParseToken(values[1]),
			System.Globalization.NumberStyles.Any,null, out def);

		double.TryParse(this.ParseToken(values[2]),
			System.Globalization.NumberStyles.Any,null, out compound);

		string testMoney = values[0];
		values = this.ExpandRange(testMoney);
		arrayCnt = values.GetLength(0);
		double[] array = new double[arrayCnt];

		int i = 0;
		foreach (string retWord in values)
		{
			double money;
			if (double.TryParse(this.ParseToken(retWord),
				System.Globalization.NumberStyles.Any,null, out money))
			{
				// A cell that does not parse keeps its 0 and counts as a zero flow in the period.
				array[i] = money;
			}
			i++;
		}

		double ruiRetMoney = 0;
		double ruiCostMoney = 0;
		//支払い税率
		double nextRate = 1;
		double total = 1 + def;

		// Each positive flow is divided by (1+compound)^(i+1) and later multiplied by
		// (1+compound)^n, which gives its future value at period n-1. Each other flow is divided
		// by (1+def)^(i+1) and later multiplied by (1+def), which gives its present value at
		// period 0.
		for (i = 0; i < arrayCnt; i++)
		{
			nextRate *= 1 + compound;

			if (array[i] > 0)
			{
				ruiRetMoney += array[i] / nextRate;
			}
			else
			{
				ruiCostMoney += array[i] / total;
			}

			total *= 1 + def;
		}

		ruiRetMoney = - ruiRetMoney * nextRate;
		ruiCostMoney *= 1 + def;

		// Result is (-FV/PV)^(1/(n-1)) - 1. Example: flows {-100, 60, 60} at 10% give FV 126 and
		// PV -100, so 1.26^(1/2) - 1 ≈ 0.1225.
		calc = Math.Pow(ruiRetMoney / ruiCostMoney, 1d / (arrayCnt - 1d)) - 1;
		return calc.ToString();
	}
	#endregion

	#region 日付時間処理
	///<summary>
	///Minute関数。分を返す。
	///</summary>
	///<param name="value">Minute関数内に囲まれた値</param>
	///<returns>値をDateTimeに変換した値の分</returns>
	public string ParseMinute(string value)
	{
		// DateTime.Now is what remains when an unquoted value parses neither as a date nor as a
		// number.
		DateTime data2 = DateTime.Now;
		value = this.ParseToken(value);

		// Quoted text is stripped of ahed and parsed directly, and a parse failure here is not
		// caught. Unquoted text falls back to an OLE Automation serial, where 0.5 is noon and
		// gives minute 0.
		if (value.IndexOf(this.ahed) > -1)
		{
			value = value.Replace(this.ahed, "");
			data2 = DateTime.Parse(value);
		}
		else
		{
			try
			{
				data2 = DateTime.Parse(value);
			}
			catch
			{
				double oaDataDouble;

				if (double.TryParse(value,
					System.Globalization.NumberStyles.Any,null, out oaDataDouble))
				{
					data2 = DateTime.FromOADate(oaDataDouble);
				}
			}
		}

		return data2.Minute.ToString();
	}

	///<summary>
	///Month関数。月を返す。
	///</summary>
	public string ParseMonth(string value)
	{
		// Stays 1.0 when a numeric value below 1 is given, so serials such as 0 or 0.5 report
		// month 1.
		double oaDataDouble = 1.0;
		string text = this.ParseToken(value);

		DateTime resultValue;

		if (DateTime.TryParse(text.Replace(this.ahed, ""), out resultValue))
		{
			oaDataDouble = resultValue.Month;
		}
		else
		{
			double oaTimeValue;

			// ParseToken runs again on the raw value here. Fractional serials are truncated to
			// whole days before DateFromSerial is called, and non-numeric text returns the
			// DefaultIndex error message.
			if (double.TryParse(this.ParseToken(value),
				System.Globalization.NumberStyles.Any,null, out oaTimeValue))
			{
				if (oaTimeValue < 1)
				{
					oaDataDouble = 1.0;
				}
				else
				{
					DateTime resultValue2 = this.DateFromSerial((int)oaTimeValue);
					oaDataDouble = resultValue2.Month;
				}
			}
			else
			{
				return this.ErrorMessages[this.DefaultIndex];
			}
		}
		return oaDataDouble.ToString();
	}
	#endregion
}

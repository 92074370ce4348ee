/*
 * Implements spreadsheet worksheet functions that take their whole argument list as one string and
 * return their result as a string, along with helpers for dependency bookkeeping, column letters
 * and combinations. Each function splits its arguments with SplitTokens, expands any token
 * containing ':' into cells with ExpandRangeCells, and resolves every operand through
 * EvaluateOperand. Values are parsed and results are formatted with the current culture. When
 * evaluating an operand throws, the error from GetLastError is rethrown if aift is set and an
 * error is stored; otherwise the exception message becomes the function's result. Invalid input
 * returns an entry of the aidp table.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4 : IDisposable
{
	/// <summary>
	/// Undoes the links recorded for a formula cell. The Hashtable stored for the cell in
	/// GetDependentFormulaCells lists, as its keys, the cells it refers to. For each key, the cell
	/// is taken out of that key's ArrayList in GetDependentCells, and a list left empty is removed
	/// so no empty entries build up.
	/// </summary>
	internal void RemoveDependencies(string cell)
	{
		Hashtable precedents = (Hashtable)GetDependentFormulaCells()[cell];
		if (precedents == null)
		{
			return;
		}
		ICollection keys = precedents.Keys;
		IEnumerator enumerator = keys.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				string key = current as string;
				ArrayList dependents = GetDependentCells()[key] as ArrayList;
				dependents.Remove(cell);
				if (dependents.Count == 0)
				{
					GetDependentCells().Remove(key);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Removed only after every referenced cell's list has been updated from it.
		GetDependentFormulaCells().Remove(cell);
	}

	/// <summary>
	/// Forgets any stored error in aien; if none is stored, nothing changes.
	/// </summary>
	internal void ClearError()
	{
		if (aien != null)
		{
			aien = null;
		}
	}

	/// <summary>
	/// Converts the column letters of a reference to a 1-based number, base 26 with A as 1.
	/// </summary>
	internal int ColumnNumber(string reference)
	{
		string text = reference.ToUpper(CultureInfo.InvariantCulture);
		int i = 0;
		// A leading '!' marks a prefix that runs to the next '!', and the whole prefix is skipped.
		// Without a closing '!', i runs past the end and no letters are read.
		if (i < text.Length && text[i] == '!')
		{
			i++;
			while (i < text.Length && text[i] != '!')
			{
				i++;
			}
			i++;
		}
		int column = 0;
		for (; i < text.Length && char.IsLetter(text[i]); i++)
		{
			// Characters have been upper-cased, so 'A' (65) maps to 1. For "AB12": A gives 1, then
			// 1*26 + 2 = 28, and the loop stops at the digit '1'.
			column = column * 26 + text[i] - 65 + 1;
		}
		// Zero means no letters were found, for example "12" or an empty string, so an
		// ArgumentException is thrown.
		if (column == 0)
		{
			throw new ArgumentException(aidp[aice]);
		}
		return column;
	}

	/// <summary>
	/// Returns total! / (chosen! * (total - chosen)!) without forming total! in full. For chosen=2,
	/// total=5: numerator 3*4*5 = 60, denominator 2*3 = 6, giving 10.
	/// </summary>
	private double Combinations(int chosen, int total)
	{
		double numerator = 1.0;
		double denominator = 1.0;
		for (int i = chosen + 1; i <= total; i++)
		{
			numerator *= (double)i;
		}
		for (int i = 2; i <= total - chosen; i++)
		{
			denominator *= (double)i;
		}
		return numerator / denominator;
	}

	public string Abs(string args)
	{
		return this.EvaluateWithFunction(args, new DoubleFunction(Math.Abs)).ToString();
	}

	public string Acos(string args)
	{
		return this.EvaluateWithFunction(args, new DoubleFunction(Math.Acos)).ToString();
	}

	public string Acosh(string args)
	{
		double value = 0.0;
		// Uses ln(x + sqrt(x*x - 1)). For x = 1 this gives ln(1) = 0.
		if (!double.TryParse(EvaluateOperand(args), NumberStyles.Any, null, out value))
		{
			return aidp[aiec];
		}
		// Written as a negated test so that NaN, which fails every comparison, is rejected along
		// with values below 1.
		if (!(value >= 1.0))
		{
			return aidp[aiec];
		}
		value = Math.Log(value + Math.Sqrt(value * value - 1.0));
		return value.ToString();
	}

	/// <summary>
	/// Returns trueText only when every value counts as true: either it equals trueText or it is a
	/// nonzero number. Otherwise it returns aidm. Text that is neither trueText nor a number counts
	/// as false.
	/// </summary>
	public string And(string args)
	{
		bool allTrue = true;
		AdjustRangeArgument(ref args);
		string[] tokens = SplitTokens(args);
		string[] items = tokens;
		for (int i = 0; i < items.Length; i++)
		{
			string item = items[i];
			if (item.IndexOf(':') > -1)
			{
				string[] cells = ExpandRangeCells(item);
				double number = default(double);
				for (int j = 0; j < cells.Length; j++)
				{
					string cellValue = cells[j];
					try
					{
						cellValue = EvaluateOperand(cellValue);
					}
					catch (Exception ex)
					{
						if (aift && GetLastError() != null)
						{
							throw GetLastError();
						}
						return ex.Message;
					}
					// An empty cell inside a range contributes bool.Parse(trueText), not false.
					// Loose arguments have no such case.
					allTrue &= cellValue.Equals(string.Empty) ? bool.Parse(trueText) : cellValue == trueText || double.TryParse(cellValue, NumberStyles.Any, null, out number) && number != 0.0;
				}
				continue;
			}
			string value;
			try
			{
				value = EvaluateOperand(item);
			}
			catch (Exception ex2)
			{
				if (aift && GetLastError() != null)
				{
					throw GetLastError();
				}
				return ex2.Message;
			}
			allTrue &= value == trueText || double.TryParse(value, NumberStyles.Any, null, out double number2) && number2 != 0.0;
		}
		if (!allTrue)
		{
			return aidm;
		}
		return trueText;
	}

	public string Asin(string args)
	{
		return this.EvaluateWithFunction(args, new DoubleFunction(Math.Asin)).ToString();
	}

	public string Asinh(string args)
	{
		double value = 0.0;
		if (!double.TryParse(EvaluateOperand(args), NumberStyles.Any, null, out value))
		{
			return aidp[aiec];
		}
		// Computing on |x| and restoring the sign with Math.Sign makes the result odd-symmetric,
		// so asinh(-x) = -asinh(x).
		value = Math.Sign(value) * Math.Log(Math.Abs(value) + Math.Sqrt(value * value + 1.0));
		return value.ToString();
	}

	public string Atan(string args)
	{
		return this.EvaluateWithFunction(args, new DoubleFunction(Math.Atan)).ToString();
	}

	/// <summary>
	/// The first argument is x and the second is y, passed to Math.Atan2 as (y, x). Arguments (1,
	/// 1) give about 0.785, which is π/4.
	/// </summary>
	public string Atan2(string args)
	{
		double x = default(double);
		double y = default(double);
		string[] tokens = SplitTokens(args);
		int length = tokens.GetLength(0);
		if (length != 2)
		{
			return aidp[DefaultResultIndex];
		}
		if (!double.TryParse(EvaluateOperand(tokens[0]), NumberStyles.Any, null, out x))
		{
			return aidp[aiec];
		}
		if (!double.TryParse(EvaluateOperand(tokens[1]), NumberStyles.Any, null, out y))
		{
			return aidp[aiec];
		}
		double angle = Math.Atan2(y, x);
		return angle.ToString();
	}

	public string Atanh(string args)
	{
		double value = 0.0;
		if (!double.TryParse(EvaluateOperand(args), NumberStyles.Any, null, out value))
		{
			return aidp[aiec];
		}
		double magnitude;
		// The negated test also rejects NaN. Values of ±1 and beyond are out of range because the
		// log argument would divide by zero or turn negative.
		if (!((magnitude = Math.Abs(value)) < 1.0))
		{
			return aidp[aiec];
		}
		// Uses 0.5 * ln((1+m)/(1-m)) with the sign restored. For 0.5: 0.5 * ln(3) ≈ 0.549.
		value = 0.5 * (double)Math.Sign(value) * Math.Log((1.0 + magnitude) / (1.0 - magnitude));
		return value.ToString();
	}

	/// <summary>
	/// Mean absolute deviation of the numeric values found. Empty and non-numeric values are
	/// skipped. For 2, 4 and 9: the mean is 5, the deviations are 3, 1 and 4, and 8/3 ≈ 2.667.
	/// </summary>
	public string AveDev(string args)
	{
		double sum = 0.0;
		ArrayList values = new ArrayList();
		AdjustRangeArgument(ref args);
		string[] tokens = SplitTokens(args);
		string[] items = tokens;
		for (int i = 0; i < items.Length; i++)
		{
			string item = items[i];
			if (item.IndexOf(':') > -1)
			{
				string[] cells = ExpandRangeCells(item);
				for (int j = 0; j < cells.Length; j++)
				{
					string cellValue;
					try
					{
						cellValue = EvaluateOperand(cells[j]);
					}
					catch (Exception ex)
					{
						if (aift && GetLastError() != null)
						{
							throw GetLastError();
						}
						return ex.Message;
					}
					if (cellValue.Length > 0 && double.TryParse(cellValue, NumberStyles.Any, null, out double number))
					{
						sum += number;
						values.Add(number);
					}
				}
				continue;
			}
			string value;
			try
			{
				value = EvaluateOperand(item);
			}
			catch (Exception ex2)
			{
				if (aift && GetLastError() != null)
				{
					throw GetLastError();
				}
				return ex2.Message;
			}
			if (value.Length > 0 && double.TryParse(value, NumberStyles.Any, null, out double number2))
			{
				sum += number2;
				values.Add(number2);
			}
		}
		// With no numeric values the sum is still 0, so "0" is returned.
		if (values.Count <= 0)
		{
			return sum.ToString();
		}
		double mean = sum / (double)values.Count;
		sum = 0.0;
		for (int k = 0; k < values.Count; k++)
		{
			sum += Math.Abs((double)values[k] - mean);
		}
		sum /= (double)values.Count;
		return sum.ToString();
	}

	/// <summary>
	/// Every non-empty value counts toward the divisor. Numbers add their value, the single text
	/// matched here adds 1 when ShowErrors is set, and any other text adds 0. For 2, a non-matching
	/// word, and 4, the result is 6/3 = 2.
	/// </summary>
	public string AverageA(string args)
	{
		double sum = 0.0;
		double count = 0.0;
		AdjustRangeArgument(ref args);
		string[] tokens = SplitTokens(args);
		string[] items = tokens;
		for (int i = 0; i < items.Length; i++)
		{
			string item = items[i];
			if (item.IndexOf(':') > -1)
			{
				string[] cells = ExpandRangeCells(item);
				for (int j = 0; j < cells.Length; j++)
				{
					string cellValue;
					try
					{
						cellValue = EvaluateOperand(cells[j]);
					}
					catch (Exception ex)
					{
						if (aift && GetLastError() != null)
						{
							throw GetLastError();
						}
						return ex.Message;
					}
					if (cellValue.Length > 0)
					{
						count += 1.0;
						if (double.TryParse(cellValue, NumberStyles.Any, null, out double number))
						{
							sum += number;
						}
						else if (ShowErrors && cellValue.ToLower().Equals(RecordTableEnumerator.b("ڭکھڙے", 14)))
						{
							sum += 1.0;
						}
					}
				}
				continue;
			}
			string value;
			try
			{
				value = EvaluateOperand(item);
			}
			catch (Exception ex2)
			{
				if (aift && GetLastError() != null)
				{
					throw GetLastError();
				}
				return ex2.Message;
			}
			if (value.Length > 0)
			{
				count += 1.0;
				if (double.TryParse(value, NumberStyles.Any, null, out double number2))
				{
					sum += number2;
				}
				else if (ShowErrors && value.ToLower().Equals(RecordTableEnumerator.b("ڭکھڙے", 14)))
				{
					sum += 1.0;
				}
			}
		}
		if (count > 0.0)
		{
			sum /= count;
		}
		return sum.ToString();
	}

	/// <summary>
	/// Only non-empty values that parse as numbers are summed and counted. For 2, "" and 4, the
	/// result is 6/2 = 3. With none found, "0" is returned.
	/// </summary>
	public string Average(string args)
	{
		double sum = 0.0;
		int count = 0;
		AdjustRangeArgument(ref args);
		string[] tokens = SplitTokens(args);
		string[] items = tokens;
		for (int i = 0; i < items.Length; i++)
		{
			string item = items[i];
			if (item.IndexOf(':') > -1)
			{
				string[] cells = ExpandRangeCells(item);
				for (int j = 0; j < cells.Length; j++)
				{
					string cellValue;
					try
					{
						cellValue = EvaluateOperand(cells[j]);
					}
					catch (Exception ex)
					{
						if (aift && GetLastError() != null)
						{
							throw GetLastError();
						}
						return ex.Message;
					}
					// This style set leaves out currency symbols and parentheses, which the
					// NumberStyles.Any used elsewhere accepts. Such values are skipped here.
					if (cellValue.Length > 0 && double.TryParse(cellValue, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingSign | NumberStyles.AllowTrailingWhite | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out double number))
					{
						sum += number;
						count++;
					}
				}
				continue;
			}
			string value;
			try
			{
				value = EvaluateOperand(item);
			}
			catch (Exception ex2)
			{
				if (aift && GetLastError() != null)
				{
					throw GetLastError();
				}
				return ex2.Message;
			}
			if (value.Length > 0 && double.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingSign | NumberStyles.AllowTrailingWhite | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out double number2))
			{
				sum += number2;
				count++;
			}
		}
		if (count > 0)
		{
			sum /= (double)count;
		}
		return sum.ToString();
	}

	/// <summary>
	/// The four arguments are successes, trials, probability and a cumulative flag. The flag is
	/// true only when it equals trueText exactly. Any number that fails to parse returns "0", and a
	/// wrong argument count returns aidp[ResultIndex].
	/// </summary>
	public string BinomDist(string args)
	{
		double result = 0.0;
		string[] tokens = SplitTokens(args);
		int length = tokens.GetLength(0);
		if (length != 4)
		{
			return aidp[ResultIndex];
		}
		for (int i = 0; i < length; i++)
		{
			tokens[i] = EvaluateOperand(tokens[i]);
		}
		if (!double.TryParse(tokens[0], NumberStyles.Any, null, out double successes))
		{
			return result.ToString();
		}
		if (!double.TryParse(tokens[1], NumberStyles.Any, null, out double trials))
		{
			return result.ToString();
		}
		if (!double.TryParse(tokens[2], NumberStyles.Any, null, out double probability))
		{
			return result.ToString();
		}
		double cumulative = (tokens[3] == trueText) ? 1.0 : 0.0;
		if (cumulative != 0.0)
		{
			// CumulativeBinomial is passed trials before successes, and counts are truncated by
			// the int casts.
			result = this.CumulativeBinomial((int)trials, (int)successes, probability);
		}
		else
		{
			// Computes C(n,k) * p^k * (1-p)^(n-k). For k=2, n=5, p=0.5: 10 * 0.25 * 0.125 =
			// 0.3125.
			result = this.Combinations((int)successes, (int)trials) * Math.Pow(probability, successes) * Math.Pow(1.0 - probability, trials - successes);
		}
		return result.ToString();
	}
}

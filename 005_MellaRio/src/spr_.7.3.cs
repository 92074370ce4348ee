/*
 * Evaluates spreadsheet function arguments and computes three functions from them: text formatting
 * of a number or date, an XIRR-style rate over values and dates, and an XNPV-style sum over a
 * rate, values and dates. Every method evaluates each child node of A_0 through ឫ with the context
 * A_1. CollectArguments records three parallel entries for each argument. The calculators turn
 * array arguments into flat numeric lists and pass them to bey.ᜀ or sprᾄ.ᜀ. Date and number
 * conversions use mpo.ᜧ().mcx().
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮦ
{
	/// <summary>
	/// Adds exactly one entry to each of A_2, A_3 and A_4 per child of A_0, so index i in all three
	/// refers to the same argument. A null child list leaves all three untouched.
	/// </summary>
	private void CollectArguments(wt A_0, abs A_1, ArrayList A_2, ArrayList A_3, aaq A_4)
	{
		if (A_0.ᜃ() == null)
		{
			return;
		}
		int num = 0;
		while (true)
		{
			if (num >= A_0.ᜃ().Count)
			{
				return;
			}
			wt wt = (wt)A_0.ᜃ()[num];
			object obj = ឫ(wt, A_1);
			// A bfg result is replaced by ahm.ᜀ's result. Arrays are converted in place through
			// SetValue, two levels deep only, so the array added to A_2 already holds the
			// converted entries.
			if (obj is bfg)
			{
				obj = ahm.ᜀ((bfg)obj);
			}
			else if (obj is Array)
			{
				Array array = (Array)obj;
				int num2 = 0;
				while (true)
				{
					if (num2 >= array.Length)
					{
						break;
					}
					object value = array.GetValue(num2);
					if (value is bfg)
					{
						array.SetValue(ahm.ᜀ((bfg)value), num2);
					}
					else if (value is Array)
					{
						Array array2 = (Array)value;
						int num3 = 0;
						while (true)
						{
							if (num3 >= array2.Length)
							{
								break;
							}
							object value2 = array2.GetValue(num3);
							if (value2 is bfg)
							{
								array2.SetValue(ahm.ᜀ((bfg)value2), num3);
							}
							num3++;
						}
					}
					num2++;
				}
			}
			A_2.Add(obj);
			StringBuilder stringBuilder = new StringBuilder();
			// Renders the child node back to text using the context's kci and ᜧ values; that
			// string becomes this argument's A_3 entry.
			mpo.oku().ᜫ().ᜀ(stringBuilder, wt, A_1.kci(), A_1.ᜧ(), false);
			A_3.Add(stringBuilder.ToString());
			// A_4 gets null when the child has no ᜁ value, or when parsing it does not yield
			// exactly one item.
			if (wt.ᜁ() == null)
			{
				A_4.ᜀ(null);
			}
			else
			{
				aaq aaq = new aaq();
				// Parses the whole of wt.ᜁ(), from 0 to Length-1, into a fresh aaq.
				sprↂ.ᜀ(wt.ᜁ(), 0, wt.ᜁ().Length - 1, A_1.kci(), A_1.ᜧ(), mpo.oku(), A_1.kch(), aaq, false, null, A_1.kch().ous().ᜮ());
				if (aaq.Count == 1)
				{
					A_4.ᜀ(aaq.ᜀ(0));
				}
				else
				{
					A_4.ᜀ(null);
				}
			}
			num++;
		}
	}

	/// <summary>
	/// Requires exactly two arguments, a value and a format, and throws xl otherwise.
	/// </summary>
	private object CalculateText(wt A_0, abs A_1)
	{
		if (A_0.ᜃ() == null || A_0.ᜃ().Count != 2)
		{
			throw new xl(bse.ᜅ, "The value of arg 1 is null" + A_1.kch().ous().ᜮ() + "Cell: " + A_1.ᝀ());
		}
		wt a = (wt)A_0.ᜃ()[0];
		object obj = ឫ(a, A_1);
		if (obj == null)
		{
			// A null first argument is formatted as the number 0.0.
			obj = 0.0;
		}
		else if (obj is bfg)
		{
			return obj;
		}
		// isNumber selects the final formatter; DateTime values and strings parsed as dates clear
		// it.
		bool isNumber = true;
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		case TypeCode.Boolean:
			if ((bool)obj)
			{
				return RecordTableEnumerator.b("", 17);
			}
			return RecordTableEnumerator.b("", 17);
		case TypeCode.Double:
			break;
		case TypeCode.DateTime:
			isNumber = false;
			break;
		case TypeCode.String:
		{
			string valueText = (string)obj;
			// A string is converted only if bxg.ᜇ or bxg.ᜊ accepts it. A failed parse, or any
			// other string, is returned unchanged and unformatted.
			if (bxg.ᜇ(valueText))
			{
				try
				{
					obj = double.Parse(valueText);
				}
				catch
				{
					return obj;
				}
			}
			else if (bxg.ᜊ(valueText))
			{
				try
				{
					obj = DateTime.Parse(valueText);
					isNumber = false;
				}
				catch
				{
					return obj;
				}
			}
			else
			{
				return obj;
			}
			break;
		}
		// Any other type is returned as its ToString without formatting.
		default:
			return obj.ToString();
		}
		a = (wt)A_0.ᜃ()[1];
		object o = ឫ(a, A_1);
		// A null format gives an empty string, and a Boolean format gives bfg.ᜈ.
		if (o == null)
		{
			return "";
		}
		if (o is bfg)
		{
			return o;
		}
		string text;
		TypeCode typeCode2 = Type.GetTypeCode(o.GetType());
		if (typeCode2 == TypeCode.Boolean)
		{
			return bfg.ᜈ;
		}
		if (typeCode2 == TypeCode.Double)
		{
			text = o.ToString();
		}
		else if (typeCode2 == TypeCode.String)
		{
			text = (string)o;
		}
		else
		{
			return o.ToString();
		}
		// A number whose format matches aqb.nvx is treated as a date. Negatives give bfg.ᜈ. One
		// specific format returns the whole part of the value times 24, e.g. 1.75 gives 42.
		if (isNumber && Regex.IsMatch(text, aqb.nvx, RegexOptions.IgnoreCase))
		{
			if (text == RecordTableEnumerator.b("", 17))
			{
				return (double)(int)((double)obj * 24.0);
			}
			if ((double)obj < 0.0)
			{
				return bfg.ᜈ;
			}
			obj = bpo.ᜀ((double)obj, mpo.ᜧ().mcx());
			isNumber = false;
		}
		if (isNumber)
		{
			double num = (double)obj;
			return aqb.ᜁ(text, num, mpo.ᜧ().mcx(), false);
		}
		DateTime dateTime = (DateTime)obj;
		// On the date path, the format text is first reworked by aqb.ᜀ, and its first element is
		// used.
		object[] array = aqb.ᜀ(text, mpo.ᜧ().ᜤ(), false);
		text = (string)array[0];
		return aqb.ᜁ(text, dateTime, mpo.ᜧ().ᜤ(), mpo.ᜧ().mcx());
	}

	private object CalculateXirr(wt A_0, abs A_1)
	{
		object values = ឫ((wt)A_0.ᜃ()[0], A_1);
		object dates = ឫ((wt)A_0.ᜃ()[1], A_1);
		// Default guess is 0.1. It stays in place when a third argument is absent or is not a
		// double.
		double guess = 0.1;
		if (A_0.ᜃ().Count == 3)
		{
			object guessValue = ឫ((wt)A_0.ᜃ()[2], A_1);
			if (guessValue != null && Type.GetTypeCode(guessValue.GetType()) == TypeCode.Double)
			{
				guess = (double)guessValue;
			}
		}
		if (values == null || dates == null)
		{
			return bfg.ᜂ;
		}
		if (!(values is Array))
		{
			if (values is bfg)
			{
				return values;
			}
			if (dates is Array)
			{
				return bfg.ᜅ;
			}
			return bfg.ᜂ;
		}
		if (!(dates is Array))
		{
			if (dates is bfg)
			{
				return dates;
			}
			return bfg.ᜅ;
		}
		Array valueRows = (Array)values;
		int rowCount = valueRows.Length;
		// Width comes from the first row. For 2 rows by 3 columns, cell (1,2) lands at index
		// 1*3+2=5.
		int columnCount = ((Array)valueRows.GetValue(0)).Length;
		double[] valueNumbers = new double[rowCount * columnCount];
		for (int row = 0; row < rowCount; row++)
		{
			Array valueRow = (Array)valueRows.GetValue(row);
			for (int column = 0; column < columnCount; column++)
			{
				object value = valueRow.GetValue(column);
				// Null cells are skipped and stay 0.0. Any cell that is not a double or a DateTime
				// returns bfg.ᜈ.
				if (value == null)
				{
					continue;
				}
				switch (Type.GetTypeCode(value.GetType()))
				{
				case TypeCode.Double:
					valueNumbers[row * columnCount + column] = (double)value;
					break;
				case TypeCode.DateTime:
					valueNumbers[row * columnCount + column] = bpo.ᜀ((DateTime)value, mpo.ᜧ().mcx());
					break;
				default:
					return bfg.ᜈ;
				}
			}
		}
		Array dateRows = (Array)dates;
		// Dates must match the value row count and first-row width, or the result is bfg.ᜅ.
		if (dateRows.Length != rowCount)
		{
			return bfg.ᜅ;
		}
		if (((Array)dateRows.GetValue(0)).Length != columnCount)
		{
			return bfg.ᜅ;
		}
		double[] dateNumbers = new double[valueNumbers.Length];
		for (int row = 0; row < rowCount; row++)
		{
			Array dateRow = (Array)dateRows.GetValue(row);
			for (int column = 0; column < columnCount; column++)
			{
				object value2 = dateRow.GetValue(column);
				if (value2 == null)
				{
					continue;
				}
				switch (Type.GetTypeCode(value2.GetType()))
				{
				case TypeCode.Double:
					dateNumbers[row * columnCount + column] = (double)value2;
					break;
				case TypeCode.DateTime:
					dateNumbers[row * columnCount + column] = bpo.ᜀ((DateTime)value2, mpo.ᜧ().mcx());
					break;
				default:
					return bfg.ᜈ;
				}
			}
		}
		bey bey = new bey();
		return bey.ᜀ(valueNumbers, dateNumbers, guess);
	}

	private object CalculateXnpv(wt A_0, abs A_1)
	{
		// A rate that bbc.ᜁ cannot turn into a double is returned as it stands.
		object rateValue = bbc.ᜁ(ឫ((wt)A_0.ᜃ()[0], A_1), mpo.ᜧ().mcx());
		if (!(rateValue is double))
		{
			return rateValue;
		}
		double rate = (double)rateValue;
		object values = ឫ((wt)A_0.ᜃ()[1], A_1);
		object dates = ឫ((wt)A_0.ᜃ()[2], A_1);
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		if (!(values is Array))
		{
			return bfg.ᜅ;
		}
		Array array = (Array)values;
		if (dates is Array)
		{
			Array array2 = (Array)dates;
			// A row count mismatch gives bfg.ᜅ, but a first-row width mismatch gives bfg.ᜈ.
			if (array.Length != array2.Length)
			{
				return bfg.ᜅ;
			}
			if (((Array)array.GetValue(0)).Length != ((Array)array2.GetValue(0)).Length)
			{
				return bfg.ᜈ;
			}
			for (int row = 0; row < array.Length; row++)
			{
				Array array5 = (Array)array.GetValue(row);
				Array array6 = (Array)array2.GetValue(row);
				for (int column = 0; column < array5.Length; column++)
				{
					object value = array5.GetValue(column);
					// Unlike XIRR, a null value or date cell here returns bfg.ᜈ rather than being
					// skipped.
					if (value == null)
					{
						return bfg.ᜈ;
					}
					value = bbc.ᜁ(value, mpo.ᜧ().mcx());
					if (!(value is double))
					{
						return value;
					}
					arrayList.Add(value);
					object value2 = array6.GetValue(column);
					if (value2 == null)
					{
						return bfg.ᜈ;
					}
					value2 = bbc.ᜁ(value2, mpo.ᜧ().mcx());
					if (!(value2 is double))
					{
						return value2;
					}
					// Dates are floored to whole days, e.g. 45000.75 becomes 45000.
					arrayList2.Add(Math.Floor((double)value2));
				}
			}
		}
		else
		{
			// With a single date, values must be one row. Only a one-cell row contributes a value;
			// a wider row leaves a date with no values.
			object date = bbc.ᜁ(dates, mpo.ᜧ().mcx());
			if (!(date is double))
			{
				return date;
			}
			arrayList2.Add(date);
			if (array.Length != 1)
			{
				return bfg.ᜅ;
			}
			Array array7 = (Array)array.GetValue(0);
			if (array7.Length == 1)
			{
				object value3 = bbc.ᜁ(array7.GetValue(0), mpo.ᜧ().mcx());
				if (!(value3 is double))
				{
					return value3;
				}
				arrayList.Add(value3);
			}
		}
		// sprᾄ.ᜀ receives the values and dates in matching order.
		return sprᾄ.ᜀ(rate, arrayList, arrayList2);
	}
}

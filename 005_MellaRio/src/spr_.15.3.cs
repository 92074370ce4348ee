/*
 * Evaluates spreadsheet-style functions over argument nodes: each method evaluates its arguments
 * one at a time through ឫ, using the same A_1 context, and folds the results into a double. ᜭ
 * discounts a series of values by a rate taken from its first argument. ᜬ, ᜫ and ᜪ gather up to
 * five numbers for sprᦘ, and these four methods return a bfg argument result at once. ᜩ and ᜨ
 * count values under different type rules, and ᜧ scores its single argument for emptiness.
 */
using System;

internal partial class sprᮦ
{
	private object ᜭ(wt A_0, abs A_1)
	{
		double total = 0.0;
		// The first argument is the rate, converted by bbc.ᜁ with the mpo.ᜧ().mcx() context before
		// any other argument is read.
		object value = ឫ((wt)A_0.ᜃ()[0], A_1);
		value = bbc.ᜁ(value, mpo.ᜧ().mcx());
		if (value is bfg)
		{
			return value;
		}
		double rate = (double)value;
		// A rate at or below -1 would make 1 + rate zero or negative, so Math.Pow would divide by
		// zero or flip signs; bfg.ᜀ is returned instead.
		if (rate + 1.0 < double.Epsilon)
		{
			return bfg.ᜀ;
		}
		// The period is the discount exponent, so the first value is already discounted once. For
		// example, rate 0.1 with values 110 and 121 gives 110/1.1 + 121/1.21 = 100 + 100 = 200.
		int period = 1;
		for (int i = 1; i < A_0.ᜃ().Count; i++)
		{
			value = ឫ((wt)A_0.ᜃ()[i], A_1);
			if (value == null)
			{
				continue;
			}
			if (value is bfg)
			{
				return value;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Object:
				// An array is read as an array of rows. Only its doubles and DateTimes are
				// discounted, other item types are skipped without advancing the period, and a bfg
				// item is returned.
				if (value is Array)
				{
					Array rows = (Array)value;
					for (int j = 0; j < rows.Length; j++)
					{
						Array row = (Array)rows.GetValue(j);
						for (int k = 0; k < row.Length; k++)
						{
							object item = row.GetValue(k);
							if (item == null)
							{
								continue;
							}
							if (item is bfg)
							{
								return item;
							}
							switch (Type.GetTypeCode(item.GetType()))
							{
							case TypeCode.Double:
								total += (double)item / Math.Pow(1.0 + rate, (double)period);
								period++;
								break;
							case TypeCode.DateTime:
								// A DateTime becomes a number through bpo.ᜀ, with the same mpo
								// context used for the rate.
								total += bpo.ᜀ((DateTime)item, mpo.ᜧ().mcx()) / Math.Pow(1.0 + rate, (double)period);
								period++;
								break;
							}
						}
					}
				}
				break;
			case TypeCode.Boolean:
			{
				// A boolean passed directly counts as 1 or 0, while booleans inside arrays are
				// skipped.
				double flag = (bool)value ? 1.0 : 0.0;
				total += flag / Math.Pow(1.0 + rate, (double)period);
				period++;
				break;
			}
			case TypeCode.Double:
				total += (double)value / Math.Pow(1.0 + rate, (double)period);
				period++;
				break;
			case TypeCode.DateTime:
				total += bpo.ᜀ((DateTime)value, mpo.ᜧ().mcx()) / Math.Pow(1.0 + rate, (double)period);
				period++;
				break;
			case TypeCode.String:
				// A string must pass bxg.ᜇ and then parse, or bfg.ᜈ is returned. Null arguments
				// are skipped without using up a period.
				if (!bxg.ᜇ((string)value))
				{
					return bfg.ᜈ;
				}
				try
				{
					total += double.Parse((string)value) / Math.Pow(1.0 + rate, (double)period);
					period++;
				}
				catch
				{
					return bfg.ᜈ;
				}
				break;
			}
		}
		return total;
	}

	private object ᜬ(wt A_0, abs A_1)
	{
		// The five slots start at 0.0, so missing arguments, nulls and values that are neither
		// double nor string, such as booleans, reach sprᦘ as zero. Any string returns bfg.ᜈ.
		double[] array = new double[5];
		for (int index = 0; index < A_0.ᜃ().Count; index++)
		{
			wt argument = (wt)A_0.ᜃ()[index];
			object value = ឫ(argument, A_1);
			if (value == null)
			{
				continue;
			}
			if (value is bfg)
			{
				return value;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Double)
			{
				array[index] = (double)value;
			}
			else if (typeCode == TypeCode.String)
			{
				return bfg.ᜈ;
			}
		}
		return sprᦘ.ᜄ(array[0], array[1], array[2], array[3], array[4]);
	}

	private object ᜫ(wt A_0, abs A_1)
	{
		double[] array = new double[5];
		for (int index = 0; index < A_0.ᜃ().Count; index++)
		{
			wt argument = (wt)A_0.ᜃ()[index];
			object value = ឫ(argument, A_1);
			if (value == null)
			{
				continue;
			}
			if (value is bfg)
			{
				return value;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Double)
			{
				array[index] = (double)value;
			}
			else if (typeCode == TypeCode.String)
			{
				return bfg.ᜈ;
			}
		}
		// When the first two numbers are both zero, bfg.ᜀ is returned without calling sprᦘ.ᜃ.
		if (array[0] == 0.0 && array[1] == 0.0)
		{
			return bfg.ᜀ;
		}
		return sprᦘ.ᜃ(array[0], array[1], array[2], array[3], array[4]);
	}

	private object ᜪ(wt A_0, abs A_1)
	{
		double[] array = new double[5];
		for (int index = 0; index < A_0.ᜃ().Count; index++)
		{
			wt argument = (wt)A_0.ᜃ()[index];
			object value = ឫ(argument, A_1);
			if (value == null)
			{
				continue;
			}
			if (value is bfg)
			{
				return value;
			}
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			if (typeCode == TypeCode.Double)
			{
				array[index] = (double)value;
			}
			else if (typeCode == TypeCode.String)
			{
				return bfg.ᜈ;
			}
		}
		return sprᦘ.ᜂ(array[0], array[1], array[2], array[3], array[4]);
	}

	private object ᜩ(wt A_0, abs A_1)
	{
		int messageKey = 8;
		// The call needs between 1 and 30 arguments, or xl is thrown with a message built from
		// A_1.
		if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
		{
			throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey) + A_1.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey) + A_1.ᝀ());
		}
		double count = 0.0;
		for (int index = 0; index < A_0.ᜃ().Count; index++)
		{
			wt argument = (wt)A_0.ᜃ()[index];
			object value = ឫ(argument, A_1);
			if (value == null)
			{
				continue;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
			case TypeCode.DateTime:
				count++;
				break;
			case TypeCode.Double:
				// When the argument's first code is in the listed set, the double's value is added
				// rather than 1, so one argument can add many to the count. Every other double
				// adds one.
				if (argument.ᜁ() == null || argument.ᜁ().Length <= 0)
				{
					count++;
					break;
				}
				switch (argument.ᜁ()[0])
				{
				case 23:
				case 35:
				case 36:
				case 37:
				case 45:
				case 59:
				case 67:
				case 68:
				case 69:
				case 77:
				case 91:
				case 99:
				case 100:
				case 101:
				case 109:
				case 123:
					count += (double)value;
					break;
				default:
					count++;
					break;
				}
				break;
			case TypeCode.String:
				// A string counts only when bxg.ᜇ accepts it.
				if (bxg.ᜇ((string)value))
				{
					count++;
				}
				break;
			default:
				// Arrays are counted by sprᩚ.ᜁ. A bfg value adds nothing, and any other object
				// counts as one.
				if (value is Array)
				{
					count += sprᩚ.ᜁ(value);
				}
				else if (!(value is bfg))
				{
					count++;
				}
				break;
			}
		}
		return count;
	}

	private object ᜨ(wt A_0, abs A_1)
	{
		int messageKey = 2;
		if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
		{
			throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey) + A_1.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey) + A_1.ᝀ());
		}
		double count = 0.0;
		for (int index = 0; index < A_0.ᜃ().Count; index++)
		{
			wt argument = (wt)A_0.ᜃ()[index];
			object value = ឫ(argument, A_1);
			if (value == null)
			{
				continue;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
			case TypeCode.DateTime:
			// Unlike ᜩ, every string counts here, with no bxg.ᜇ check.
			case TypeCode.String:
				count++;
				break;
			case TypeCode.Double:
				if (argument.ᜁ() == null || argument.ᜁ().Length <= 0)
				{
					count++;
					break;
				}
				// This code set differs from ᜩ's: it adds 44, 58, 76, 90, 108 and 122 and lacks
				// 23.
				switch (argument.ᜁ()[0])
				{
				case 35:
				case 36:
				case 37:
				case 44:
				case 45:
				case 58:
				case 59:
				case 67:
				case 68:
				case 69:
				case 76:
				case 77:
				case 90:
				case 91:
				case 99:
				case 100:
				case 101:
				case 108:
				case 109:
				case 122:
				case 123:
					count += (double)value;
					break;
				default:
					count++;
					break;
				}
				break;
			default:
				// Only arrays are counted here, through sprᩚ.ᜀ, so bfg values and other objects
				// add nothing.
				if (value is Array)
				{
					count += sprᩚ.ᜀ(value);
				}
				break;
			}
		}
		return count;
	}

	private object ᜧ(wt A_0, abs A_1)
	{
		object obj = ឫ((wt)A_0.ᜃ()[0], A_1);
		// A null or an empty string gives 1.0. Any other non-array value, including numbers and
		// non-empty strings, gives 0.0, and an array is scored by sprᩚ.ᜂ.
		if (obj == null)
		{
			return 1.0;
		}
		if (!(obj is Array))
		{
			if (obj is string)
			{
				if (((string)obj).Length == 0)
				{
					return 1.0;
				}
				return 0.0;
			}
			return 0.0;
		}
		double result = sprᩚ.ᜂ(obj);
		return result;
	}
}

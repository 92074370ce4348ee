/*
 * Evaluates spreadsheet-style functions in the partial FormulaCalculator: a logical AND, an
 * arithmetic mean, and six one-argument trigonometric and hyperbolic functions. Each method
 * evaluates its argument nodes through ឫ with the shared context. It passes back any bfg value it
 * meets as the result, and otherwise folds the values into a bool or a double. A wrong argument
 * count throws xl instead of returning a value. CalculateAverage also reads and zeroes the
 * instance field mpn while it counts values.
 */
using System;

internal partial class FormulaCalculator
{
	private object CalculateAnd(wt args, abs context)
	{
		// AND accepts 1 to 30 arguments, so a count of 0 or 31 throws.
		if (args.ᜃ().Count == 0 || args.ᜃ().Count > 30)
		{
			throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + context.ᝀ());
		}
		// count holds how many arguments gave a value; if none did, the result is bfg.ᜈ rather
		// than true.
		int count = 0;
		bool result = true;
		for (int i = 0; i < args.ᜃ().Count; i++)
		{
			wt arg = (wt)args.ᜃ()[i];
			object value = ឫ(arg, context);
			if (value == null)
			{
				// A null value counts as false only when the argument's first byte is 22; any
				// other null is skipped without being counted.
				if (arg.ᜁ()[0] == 22)
				{
					result = false;
					count++;
				}
				continue;
			}
			if (value is bfg)
			{
				return value;
			}
			// Once result is false, later scalars are only counted, not tested. The bfg check
			// above still runs first, so a later bfg value replaces the false result.
			if (!result)
			{
				count++;
				continue;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Boolean:
				if (!(bool)value)
				{
					result = false;
				}
				count++;
				break;
			// Numbers are false only at exactly zero: 0 makes result false, while 0.5 or -3 leave
			// it true.
			case TypeCode.Int32:
				if ((int)value == 0)
				{
					result = false;
				}
				count++;
				break;
			case TypeCode.Double:
				if ((double)value == 0.0)
				{
					result = false;
				}
				count++;
				break;
			// A DateTime counts as a value but never changes result.
			case TypeCode.DateTime:
				count++;
				break;
			// A string is neither counted nor tested. Unless its first byte is 34 or bbc.ᜂ accepts
			// that byte, AND returns bfg.ᜈ at once.
			case TypeCode.String:
				if (arg.ᜁ()[0] != 34 && !bbc.ᜂ(arg.ᜁ()[0]))
				{
					return bfg.ᜈ;
				}
				break;
			default:
				// Null rows and items are skipped, and only bool, int and double items are tested.
				// The whole array counts once, and only if at least one such item was tested.
				if (value is Array)
				{
					Array rows = (Array)value;
					bool hasValue = false;
					for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
					{
						Array row = (Array)rows.GetValue(rowIndex);
						if (row == null)
						{
							continue;
						}
						for (int column = 0; column < row.Length; column++)
						{
							object item = row.GetValue(column);
							if (item == null)
							{
								continue;
							}
							if (item is bfg)
							{
								return item;
							}
							if (!result)
							{
								continue;
							}
							TypeCode itemType = Type.GetTypeCode(item.GetType());
							if (itemType == TypeCode.Boolean)
							{
								if (!(bool)item)
								{
									result = false;
								}
								hasValue = true;
							}
							else if (itemType == TypeCode.Int32)
							{
								if ((int)item == 0)
								{
									result = false;
								}
								hasValue = true;
							}
							else if (itemType == TypeCode.Double)
							{
								if ((double)item == 0.0)
								{
									result = false;
								}
								hasValue = true;
							}
						}
					}
					if (hasValue)
					{
						count++;
					}
				}
				break;
			}
		}
		if (count == 0)
		{
			return bfg.ᜈ;
		}
		return result;
	}
	private object CalculateAverage(wt args, abs context)
	{
		// AVERAGE needs at least one argument and has no upper limit.
		if (args.ᜃ().Count == 0)
		{
			throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.ᝀ());
		}
		double result = 0.0;
		int num = 0;
		for (int i = 0; i < args.ᜃ().Count; i++)
		{
			wt arg = (wt)args.ᜃ()[i];
			object value = ឫ(arg, context);
			if (value == null)
			{
				continue;
			}
			// Only double and DateTime items are summed; other item types are ignored. For
			// example, a row {2.0, "x", 4.0} adds 6.0 and 2 to num.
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
							result += (double)item;
							num++;
							break;
						case TypeCode.DateTime:
							result += bpo.ᜀ((DateTime)item, mpo.ᜧ().mcx());
							num++;
							break;
						}
					}
				}
				// mpn is zeroed after an array so it cannot change the count of the next scalar
				// argument.
				mpn = 0;
				continue;
			}
			if (value is bfg)
			{
				return value;
			}
			// Conversion is non-strict when the first byte is 11, 23, 29, 33 or 34; an argument
			// with null bytes stays strict.
			bool strictConversion = true;
			if (arg.ᜁ() != null)
			{
				byte token = arg.ᜁ()[0];
				if (token == 11 || token == 23 || token == 29 || token == 33 || token == 34)
				{
					strictConversion = false;
				}
			}
			value = bbc.ᜁ(mpo, value, strictConversion);
			if (value is bfg)
			{
				return value;
			}
			result += (double)value;
			// Each scalar adds mpn + 1 to the count. With mpn at 0, the arguments 2 and 4 give 6 /
			// 2 = 3.
			num += mpn + 1;
			mpn = 0;
		}
		// If no value was counted, the method returns bfg.ᜀ instead of dividing by zero.
		if (num == 0)
		{
			return bfg.ᜀ;
		}
		result /= num;
		mpn = 0;
		return result;
	}
	private object CalculateCos(wt args, abs context)
	{
		if (args.ᜃ().Count == 1)
		{
			wt wt = (wt)args.ᜃ()[0];
			// A converted value that is not a double, such as a bfg value, is returned unchanged.
			object value = bbc.ᜁ(ឫ(wt, context), mpo.ᜧ().mcx());
			if (!(value is double))
			{
				return value;
			}
			return Math.Cos((double)value);
		}
		throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + context.ᝀ());
	}
	private object CalculateSin(wt args, abs context)
	{
		if (args.ᜃ().Count == 1)
		{
			wt wt = (wt)args.ᜃ()[0];
			object value = bbc.ᜁ(ឫ(wt, context), mpo.ᜧ().mcx());
			if (!(value is double))
			{
				return value;
			}
			return Math.Sin((double)value);
		}
		throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.ᝀ());
	}
	private object CalculateAcos(wt args, abs context)
	{
		if (args.ᜃ().Count == 1)
		{
			wt wt = (wt)args.ᜃ()[0];
			object value = bbc.ᜁ(ឫ(wt, context), mpo.ᜧ().mcx());
			if (value is double)
			{
				double num = (double)value;
				// Inputs outside [-1, 1] return bfg.ᜅ: 1.5 gives bfg.ᜅ, while 1.0 gives 0.
				if (Math.Abs(num) > 1.0)
				{
					return bfg.ᜅ;
				}
				return Math.Acos(num);
			}
			return value;
		}
		throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + context.ᝀ());
	}
	private object CalculateAsin(wt args, abs context)
	{
		if (args.ᜃ().Count == 1)
		{
			wt wt = (wt)args.ᜃ()[0];
			object value = bbc.ᜁ(ឫ(wt, context), mpo.ᜧ().mcx());
			if (value is double)
			{
				double num = (double)value;
				// Asin uses the same domain check, so -1.0 gives -π/2 and -1.01 gives bfg.ᜅ.
				if (num < -1.0 || num > 1.0)
				{
					return bfg.ᜅ;
				}
				return Math.Asin((double)value);
			}
			return value;
		}
		throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + context.ᝀ());
	}
	private object CalculateSinh(wt args, abs context)
	{
		if (args.ᜃ().Count == 1)
		{
			wt wt = (wt)args.ᜃ()[0];
			object value = bbc.ᜁ(ឫ(wt, context), mpo.ᜧ().mcx());
			// Sinh has no domain check, so any double is passed straight to Math.Sinh.
			if (value is double)
			{
				return Math.Sinh((double)value);
			}
			return value;
		}
		throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + context.ᝀ());
	}
	private object CalculateCosh(wt args, abs context)
	{
		if (args.ᜃ().Count == 1)
		{
			wt wt = (wt)args.ᜃ()[0];
			object value = bbc.ᜁ(ឫ(wt, context), mpo.ᜧ().mcx());
			if (!(value is double))
			{
				return value;
			}
			return Math.Cosh((double)value);
		}
		throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.ᝀ());
	}
}

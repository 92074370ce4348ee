/*
 * Evaluates function-call nodes. Each private method reads its arguments by position from node.ᜃ()
 * and evaluates them with ឫ under the same abl context. Most methods then coerce the arguments
 * with bbc.ᜁ, using the setting from mpu.ᜧ().mdd(). A bfh value or non-double coming back from a
 * coercion is returned at once, so the first failing argument decides the result and later
 * arguments are never evaluated. mqy and mqz turn an evaluated node into a double matrix or
 * vector, or null, and their callers pass a null straight back.
 */
using System;
using System.Collections;

internal partial class sprᮧ
{
	private object mqt(wn node, abl context)
	{
		// Only the first argument is read. A null value yields 0.0, and a bfh value passes through
		// unchanged.
		wn argument = (wn)node.ᜃ()[0];
		object value = ឫ(argument, context);
		if (value == null)
		{
			return 0.0;
		}
		if (value is bfh)
		{
			return value;
		}
		// Any non-string value, numbers included, gives bfh.ᜈ, so only text reaches
		// DateTime.Parse, which uses the current culture.
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode != TypeCode.String)
		{
			return bfh.ᜈ;
		}
		string text = (string)value;
		try
		{
			DateTime date = DateTime.Parse(text);
			double serial = bpk.ᜀ(date, mpu.ᜧ().mdd());
			if (serial <= 0.0)
			{
				return bfh.ᜈ;
			}
			// Keeps only the fractional part of the serial, so a serial of 45000.75 returns 0.75.
			// Non-positive serials and parse or conversion failures give bfh.ᜈ.
			return serial - (int)serial;
		}
		catch
		{
			return bfh.ᜈ;
		}
	}

	private object mqu(wn node, abl context)
	{
		// Start and end must coerce to doubles. Anything else returned by bbc.ᜁ becomes the result
		// as it is.
		object startValue = bbc.ᜁ(ឫ((wn)node.ᜃ()[0], context), mpu.ᜧ().mdd());
		if (!(startValue is double))
		{
			return startValue;
		}
		double start = (double)startValue;
		object endValue = bbc.ᜁ(ឫ((wn)node.ᜃ()[1], context), mpu.ᜧ().mdd());
		if (!(endValue is double))
		{
			return endValue;
		}
		double end = (double)endValue;
		object unitValue = ឫ((wn)node.ᜃ()[2], context);
		// A null or non-string unit gives bfh.ᜅ, and so does a unit that matches none of the
		// comparisons below.
		if (unitValue == null)
		{
			return bfh.ᜅ;
		}
		if (!(unitValue is string))
		{
			return bfh.ᜅ;
		}
		// The unit is upper-cased before the comparisons, and the first matching branch wins.
		string text = ((string)unitValue).ToUpper();
		if (text == "")
		{
			// Rounds the span up to whole days, so 10.25 to 12.5 gives ceiling(2.25) = 3. A
			// negative span gives bfh.ᜅ.
			double days = System.Math.Ceiling(end - start);
			if (days < 0.0)
			{
				return bfh.ᜅ;
			}
			return days;
		}
		if (text == "")
		{
			try
			{
				DateTime startDate = bpk.ᜀ(start, mpu.ᜧ().mdd());
				DateTime endDate = bpk.ᜀ(end, mpu.ᜧ().mdd());
				// Counts whole months as the year and month difference, less one when the end's
				// day of month is earlier. For example, 31 Jan to 28 Feb gives 1 - 1 = 0.
				int correction = (endDate.Day < startDate.Day) ? -1 : 0;
				return (double)((endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month) + (double)correction;
			}
			catch
			{
				return bfh.ᜈ;
			}
		}
		if (text == "")
		{
			try
			{
				DateTime startDate = bpk.ᜀ(start, mpu.ᜧ().mdd());
				DateTime endDate = bpk.ᜀ(end, mpu.ᜧ().mdd());
				// Counts whole years, less one when the end's month and day fall before the
				// start's. For example, 15 Jun 2020 to 14 Jun 2023 gives 3 - 1 = 2.
				int correction = 0;
				if (startDate.Month > endDate.Month)
				{
					correction = -1;
				}
				else if (startDate.Month == endDate.Month && startDate.Day > endDate.Day)
				{
					correction = -1;
				}
				return (double)(endDate.Year - startDate.Year) + (double)correction;
			}
			catch
			{
				return bfh.ᜈ;
			}
		}
		return bfh.ᜅ;
	}

	private object mqv(wn node, abl context)
	{
		// Exactly three arguments are evaluated. Nulls become 0.0, and the first bfh among them is
		// returned.
		object[] values = new object[3];
		for (int i = 0; i < 3; i++)
		{
			wn argument = (wn)node.ᜃ()[i];
			values[i] = ឫ(argument, context);
			if (values[i] == null)
			{
				values[i] = 0.0;
			}
			else if (values[i] is bfh)
			{
				return values[i];
			}
		}
		// bjb.ᜁ is used only when context.kdi() holds and all three values are jagged object
		// arrays; otherwise bjb.ᜀ receives them.
		if (context.kdi() && values[0] is object[][] && values[1] is object[][] && values[2] is object[][])
		{
			return bjb.ᜁ(values, mpu);
		}
		return bjb.ᜀ(values, mpu);
	}

	private object mqw(wn node, abl context)
	{
		object firstValue = bbc.ᜁ(ឫ((wn)node.ᜃ()[0], context), mpu.ᜧ().mdd());
		if (!(firstValue is double))
		{
			return firstValue;
		}
		double first = (double)firstValue;
		object secondValue = bbc.ᜁ(ឫ((wn)node.ᜃ()[1], context), mpu.ᜧ().mdd());
		if (!(secondValue is double))
		{
			return secondValue;
		}
		double second = (double)secondValue;
		// The optional third argument becomes a flag that is true for any nonzero number. With two
		// arguments the flag stays false.
		bool flag = false;
		if (node.ᜃ().Count > 2)
		{
			object thirdValue = bbc.ᜁ(ឫ((wn)node.ᜃ()[2], context), mpu.ᜧ().mdd());
			if (!(thirdValue is double))
			{
				return thirdValue;
			}
			flag = (double)thirdValue != 0.0;
		}
		return cu.ᜀ(first, second, flag, mpu.ᜧ().mdd());
	}

	private object mqx(wn node, abl context)
	{
		// Decimals default to 2 when only one argument is given.
		int decimals = 2;
		object value = bbc.ᜁ(ឫ((wn)node.ᜃ()[0], context), mpu.ᜧ().mdd());
		if (value is bfh)
		{
			return value;
		}
		double amount = (double)value;
		if (node.ᜃ().Count == 2)
		{
			value = bbc.ᜁ(ឫ((wn)node.ᜃ()[1], context), mpu.ᜧ().mdd());
			if (value is bfh)
			{
				return value;
			}
			decimals = (int)hp.ᜃ(value);
		}
		// Counts above 127 give bfh.ᜈ. Negative counts are allowed and handled below.
		if (decimals > 127)
		{
			return bfh.ᜈ;
		}
		bool negative = false;
		// The sign is stripped first so rounding works on the magnitude. It is added back around
		// the text by the literals in the negative branches.
		if (amount < 0.0)
		{
			negative = true;
			amount = Math.Abs(amount);
		}
		if (decimals < 0)
		{
			// Rounds to a power of ten by adding 0.5 and truncating through an int cast. For
			// example, 1234.5 with -2 gives (int)(12.345 + 0.5) * 100 = 1200.
			amount = (int)(amount / Math.Pow(10.0, -decimals) + 0.5) * Math.Pow(10.0, -decimals);
			if (negative)
			{
				return "" + amount.ToString() + "";
			}
			return "" + amount.ToString();
		}
		// The custom format is a literal followed by one '0' per decimal, or the other literal
		// alone when decimals is 0.
		string format = (decimals != 0) ? ("" + new string('0', decimals)) : "";
		if (negative)
		{
			return "" + amount.ToString(format) + "";
		}
		return "" + amount.ToString(format);
	}

	private double[][] mqy(wn node, abl context)
	{
		// Evaluates the node itself rather than its arguments. Null or non-Array values give null,
		// and everything else goes to bbc.ᜅ.
		object value = ឫ(node, context);
		if (value == null)
		{
			return null;
		}
		if (!(value is Array))
		{
			return null;
		}
		return bbc.ᜅ(value, mpu.ᜧ().mdd());
	}

	private double[] mqz(wn node, abl context)
	{
		object value = ឫ(node, context);
		if (value == null)
		{
			return null;
		}
		// Only a double[] result from bbc.ᜀ is kept; any other result becomes null.
		value = bbc.ᜀ(value, context, mpu.ᜧ().mdd(), true);
		if (value is double[])
		{
			return (double[])value;
		}
		return null;
	}

	private object mra(wn node, abl context)
	{
		wn argument = (wn)node.ᜃ()[0];
		double[][] matrix = mqy(argument, context);
		if (matrix == null)
		{
			return null;
		}
		return bbc.ᜀ(ata.ᜁ(matrix));
	}

	private object mrb(wn node, abl context)
	{
		// Arguments evaluating to null are skipped. A bfh return from bbc.ᜀ stops the loop, and
		// the (double) casts below require values to hold only doubles.
		ArrayList values = new ArrayList();
		for (int index = 0; index < node.ᜃ().Count; index++)
		{
			wn argument = (wn)node.ᜃ()[index];
			object value = ឫ(argument, context);
			if (value == null)
			{
				continue;
			}
			value = bbc.ᜀ(values, value, context, mpu.ᜧ().mdd());
			if (value is bfh)
			{
				return value;
			}
		}
		double[] numbers = new double[values.Count];
		for (int i = 0; i < numbers.Length; i++)
		{
			numbers[i] = (double)values[i];
		}
		// The node's name from node.ᜀ() selects the computation. A null or unmatched name gives
		// bfh.ᜃ.
		string name = node.ᜀ();
		if (name == null)
		{
			return bfh.ᜃ;
		}
		if (name == "")
		{
			return spr᱇.ᜀ(numbers);
		}
		if (name == "")
		{
			return spr᱇.ᜁ(numbers);
		}
		if (name == "")
		{
			int count = values.Count;
			if (count == 0)
			{
				return bfh.ᜅ;
			}
			// Sorts the list in place and takes the middle value. For example, [5,1,3,2] sorts to
			// [1,2,3,5] and gives (2+3)/2 = 2.5, while an odd count returns the centre element.
			values.Sort();
			if (count % 2 == 0)
			{
				double lower = (double)values[count / 2 - 1];
				double upper = (double)values[count / 2];
				return (lower + upper) / 2.0;
			}
			return values[count / 2];
		}
		return bfh.ᜃ;
	}

	private object mrc(wn node, abl context)
	{
		wn firstArgument = (wn)node.ᜃ()[0];
		object first = ឫ(firstArgument, context);
		if (first == null)
		{
			return bfh.ᜈ;
		}
		wn secondArgument = (wn)node.ᜃ()[1];
		object second = ឫ(secondArgument, context);
		if (second == null)
		{
			return bfh.ᜈ;
		}
		// When the first argument is not an array, both arguments are coerced only to surface a
		// bfh. A scalar pair ends in bfh.ᜀ, and a scalar mixed with an array gives bfh.ᜂ.
		if (!(first is Array))
		{
			first = bbc.ᜁ(first, mpu.ᜧ().mdd());
			if (first is bfh)
			{
				return first;
			}
			if (second is Array)
			{
				return bfh.ᜂ;
			}
			second = bbc.ᜁ(second, mpu.ᜧ().mdd());
			if (second is bfh)
			{
				return second;
			}
			return bfh.ᜀ;
		}
		if (!(second is Array))
		{
			return bfh.ᜂ;
		}
		Array array = (Array)first;
		Array array2 = (Array)second;
		if (!sprᩜ.ᜀ(array, array2))
		{
			return bfh.ᜂ;
		}
		ArrayList listA = new ArrayList();
		ArrayList listB = new ArrayList();
		// The five-argument sprᩜ.ᜀ fills listA and listB, and any non-null return is passed back.
		// Fewer than two entries in listA give bfh.ᜀ.
		object result = sprᩜ.ᜀ(mpu, array, array2, listA, listB);
		if (result != null)
		{
			return result;
		}
		if (listA.Count < 2)
		{
			return bfh.ᜀ;
		}
		return ata.ᜀ(listA, listB);
	}

	private object ᝑ(wn node, abl context)
	{
		wn firstArgument = (wn)node.ᜃ()[0];
		double[] array = mqz(firstArgument, context);
		if (array == null)
		{
			return null;
		}
		wn secondArgument = (wn)node.ᜃ()[1];
		double[] array2 = mqz(secondArgument, context);
		if (array2 == null)
		{
			return null;
		}
		// Unequal vector lengths give bfh.ᜂ before ata.ᜀ sees them.
		if (array.Length != array2.Length)
		{
			return bfh.ᜂ;
		}
		return ata.ᜀ(array, array2);
	}

	private object ᝐ(wn node, abl context)
	{
		object first = ឫ((wn)node.ᜃ()[0], context);
		object second = ឫ((wn)node.ᜃ()[1], context);
		// Both arguments go to spr⃐.ᜁ without coercion or bfh checks.
		return spr⃐.ᜁ(first, second, mpu.ᜧ());
	}

	private object ᝏ(wn node, abl context)
	{
		int count = node.ᜃ().Count;
		object value = bbc.ᜁ(ឫ((wn)node.ᜃ()[0], context), mpu.ᜧ().mdd());
		if (!(value is double))
		{
			return value;
		}
		double rate = (double)value;
		value = bbc.ᜁ(ឫ((wn)node.ᜃ()[1], context), mpu.ᜧ().mdd());
		if (!(value is double))
		{
			return value;
		}
		double startPeriod = (double)value;
		value = bbc.ᜁ(ឫ((wn)node.ᜃ()[2], context), mpu.ᜧ().mdd());
		if (!(value is double))
		{
			return value;
		}
		double endPeriod = (double)value;
		// The start period must be at least 1 and no larger than the end period, otherwise the
		// result is bfh.ᜅ. This check runs before the fourth argument is evaluated.
		if (startPeriod < 1.0)
		{
			return bfh.ᜅ;
		}
		if (startPeriod > endPeriod)
		{
			return bfh.ᜅ;
		}
		value = bbc.ᜁ(ឫ((wn)node.ᜃ()[3], context), mpu.ᜧ().mdd());
		if (!(value is double))
		{
			return value;
		}
		double fourthValue = (double)value;
		double fifthValue = 0.0;
		double mode = 0.0;
		// The fifth and sixth arguments are optional and default to 0.0. Any nonzero sixth value
		// is normalised to 1.0 before sprᦛ.ᜄ is called.
		if (count > 4)
		{
			value = bbc.ᜁ(ឫ((wn)node.ᜃ()[4], context), mpu.ᜧ().mdd());
			if (!(value is double))
			{
				return value;
			}
			fifthValue = (double)value;
			if (count > 5)
			{
				value = bbc.ᜁ(ឫ((wn)node.ᜃ()[5], context), mpu.ᜧ().mdd());
				if (!(value is double))
				{
					return value;
				}
				mode = (double)value;
				if (mode != 0.0)
				{
					mode = 1.0;
				}
			}
		}
		return sprᦛ.ᜄ(rate, startPeriod, endPeriod, fourthValue, fifthValue, mode);
	}
}

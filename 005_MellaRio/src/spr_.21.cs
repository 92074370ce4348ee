internal partial class sprᮧ
{
	/// <summary>
	/// Multiplies every numeric value from all arguments and returns the count-th root of the
	/// product. For example, arguments 2 and 8 give product 16 and count 2, so the result is
	/// Math.Pow(16, 0.5) = 4.
	/// </summary>
	private object GeoMean(wn A_0, abl A_1)
	{
		double product = 1d;
		int count = 0;
		for (int index = 0; index < A_0.ᜃ().Count; index++)
		{
			wn argument = (wn)A_0.ᜃ()[index];
			object value = ឫ(argument, A_1);
			// Array results are flattened by bbc.ᜀ into values, and their elements are multiplied
			// in without the zero and negative checks that single values go through below.
			if (value is System.Array)
			{
				System.Collections.ArrayList values = new System.Collections.ArrayList();
				value = bbc.ᜀ(values, value, A_1, false, false, false, false, mpu.ᜧ().mdd(), false);
				if (value is bfh)
				{
					return value;
				}
				for (int i = 0; i < values.Count; i++)
				{
					product *= (double)values[i];
				}
				count += values.Count;
				continue;
			}
			// A null argument becomes 0, which then reaches the zero check and ends the call with
			// bfh.ᜅ.
			if (value == null)
			{
				value = 0d;
			}
			else
			{
				value = bbc.ᜁ(mpu, value, false);
			}
			if (value is bfh)
			{
				return value;
			}
			double number = (double)value;
			// A zero or negative single value returns bfh.ᜅ at once, so later arguments are never
			// evaluated.
			if (number == 0d)
			{
				return bfh.ᜅ;
			}
			if (number < 0d)
			{
				return bfh.ᜅ;
			}
			product *= number;
			count++;
		}
		// With no values counted, 1d / count would divide by zero, so bfh.ᜅ is returned instead.
		if (count == 0)
		{
			return bfh.ᜅ;
		}
		return System.Math.Pow(product, 1d / count);
	}

	/// <summary>
	/// Reads three arguments in order: the x point, the known y values and the known x values;
	/// indexing fails if fewer are given.
	/// </summary>
	private object Forecast(wn A_0, abl A_1)
	{
		object x = ឫ((wn)A_0.ᜃ()[0], A_1);
		object xValue = bbc.ᜁ(x, mpu.ᜧ().mdd());
		// A null x counts as 0, and a bfh result from the conversion is passed back unchanged.
		if (xValue == null)
		{
			xValue = 0d;
		}
		else if (xValue is bfh)
		{
			return xValue;
		}
		object knownY = ឫ((wn)A_0.ᜃ()[1], A_1);
		object knownX = ឫ((wn)A_0.ᜃ()[2], A_1);
		// bbc.ᜀ pairs the two ranges into an object[] holding two double[] arrays, y first and
		// then x, which sprᲡ.ᜀ receives in that order after the x point.
		object pairs = bbc.ᜀ(knownY, knownX, mpu.ᜧ());
		if (pairs is bfh)
		{
			return pairs;
		}
		object[] arrays = (object[])pairs;
		return sprᲡ.ᜀ((double)xValue, (double[])arrays[0], (double[])arrays[1]);
	}

	/// <summary>
	/// Computes the sample standard deviation from a running sum and sum of squares as sqrt((n·Σx²
	/// − (Σx)²)/(n(n−1))). For 2, 4 and 6: n=3, Σx=12, Σx²=56, (168−144)/6 = 4, so the result is 2.
	/// </summary>
	private object StDev(wn A_0, abl A_1)
	{
		double sum = 0d;
		double sumOfSquares = 0d;
		int count = 0;
		for (int index = 0; index < A_0.ᜃ().Count; index++)
		{
			wn argument = (wn)A_0.ᜃ()[index];
			object value = ឫ(argument, A_1);
			if (value is bfh)
			{
				return value;
			}
			// Only doubles are counted. Inside arrays, only rows that are themselves arrays are
			// walked, and cells that are not doubles are skipped rather than converted.
			if (value is double)
			{
				double number = (double)value;
				sum += number;
				sumOfSquares += number * number;
				count++;
			}
			else if (value is System.Array)
			{
				foreach (object row in (System.Array)value)
				{
					if (!(row is System.Array))
					{
						continue;
					}
					foreach (object cell in (System.Array)row)
					{
						if (cell is double)
						{
							double number = (double)cell;
							sum += number;
							sumOfSquares += number * number;
							count++;
						}
					}
				}
			}
		}
		// The n−1 denominator needs at least two values, so with fewer bfh.ᜀ is returned.
		if (count < 2)
		{
			return bfh.ᜀ;
		}
		double deviation = System.Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * (count - 1)));
		return deviation;
	}

	/// <summary>
	/// Accumulates the same way as StDev but divides by n·n, which gives the population form. For
	/// 2, 4 and 6: (168−144)/9 ≈ 2.667, so the result is ≈ 1.633.
	/// </summary>
	private object StDevP(wn A_0, abl A_1)
	{
		double sum = 0d;
		double sumOfSquares = 0d;
		int count = 0;
		for (int index = 0; index < A_0.ᜃ().Count; index++)
		{
			wn argument = (wn)A_0.ᜃ()[index];
			object value = ឫ(argument, A_1);
			if (value is bfh)
			{
				return value;
			}
			if (value is double)
			{
				double number = (double)value;
				sum += number;
				sumOfSquares += number * number;
				count++;
			}
			else if (value is System.Array)
			{
				foreach (object row in (System.Array)value)
				{
					if (!(row is System.Array))
					{
						continue;
					}
					foreach (object cell in (System.Array)row)
					{
						if (cell is double)
						{
							double number = (double)cell;
							sum += number;
							sumOfSquares += number * number;
							count++;
						}
					}
				}
			}
		}
		// One value is enough here because the denominator is n·n; with no values bfh.ᜀ is
		// returned.
		if (count < 1)
		{
			return bfh.ᜀ;
		}
		double deviation = System.Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * count));
		return deviation;
	}

	/// <summary>
	/// Adds each argument after converting it with bbc.ᜁ. Null arguments are skipped, and any bfh
	/// stops the sum and is returned.
	/// </summary>
	private object Sum(wn A_0, abl A_1)
	{
		double total = 0d;
		for (int index = 0; index < A_0.ᜃ().Count; index++)
		{
			wn argument = (wn)A_0.ᜃ()[index];
			object value = ឫ(argument, A_1);
			if (value == null)
			{
				continue;
			}
			if (value is bfh)
			{
				return value;
			}
			// strict is passed to bbc.ᜁ. It is cleared when the argument's kind is spr᫁.ᜂ or when
			// the first byte of ᜁ() is one of the listed values, and it stays set when ᜁ() is
			// null.
			bool strict = true;
			if (argument.ᜁ() != null)
			{
				spr᫁ kind = argument.ᜄ();
				if (kind == spr᫁.ᜂ)
				{
					strict = false;
				}
				else
				{
					byte token = argument.ᜁ()[0];
					if (token == 11 || token == 23 || token == 29 || token == 33 || token == 34)
					{
						strict = false;
					}
				}
			}
			value = bbc.ᜁ(mpu, value, strict);
			if (value is bfh)
			{
				return value;
			}
			total += (double)value;
		}
		return total;
	}

	/// <summary>
	/// Picks a mode from 0 to 2 by comparing A_0.ᜀ() with three names from RecordTableEnumerator.b.
	/// Argument 0 is the tested range, argument 1 the criteria, and an optional argument 2 the
	/// range whose values are used, which defaults to the tested range.
	/// </summary>
	private object EvaluateCriteriaFunction(wn A_0, abl A_1)
	{
		int stringKey = 7;
		int mode = 0;
		string functionName;
		if ((functionName = A_0.ᜀ()) != null)
		{
			if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
			{
				mode = 0;
			}
			else if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
			{
				mode = 1;
			}
			else if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
			{
				mode = 2;
			}
		}
		// expandCriteria comes from A_1.kdi(), or else from sprᦎ.ᜀ when A_0.ᜅ() is present. Only
		// when it is set is an array of criteria split cell by cell.
		bool expandCriteria = A_1 != null && A_1.kdi();
		if (!expandCriteria && A_0.ᜅ() != null)
		{
			expandCriteria = sprᦎ.ᜀ(A_0);
		}
		object range = ឫ((wn)A_0.ᜃ()[0], A_1);
		if (range is bfh)
		{
			return range;
		}
		object valueRange = range;
		if (A_0.ᜃ().Count == 3)
		{
			valueRange = ឫ((wn)A_0.ᜃ()[2], A_1);
			if (valueRange is bfh)
			{
				return valueRange;
			}
		}
		object[] ranges = new object[] { range };
		string[] operators = new string[1];
		object[] operands = new object[1];
		object criteria = ឫ((wn)A_0.ᜃ()[1], A_1);
		// A null criteria returns 0 without reading either range.
		if (criteria == null)
		{
			return 0d;
		}
		if (criteria is bfh)
		{
			criteria = ahd.ᜀ((bfh)criteria);
		}
		else if (expandCriteria && criteria is System.Array)
		{
			System.Array criteriaArray = (System.Array)criteria;
			string[][] criteriaOperators = new string[criteriaArray.Length][];
			object[][] criteriaOperands = new object[criteriaArray.Length][];
			// Null rows leave their slots null in both jagged arrays. Every other cell is
			// converted with bbc.ᜀ and split by sprᩊ.ᜀ into an operator (index 0) and an operand
			// (index 1).
			for (int row = 0; row < criteriaArray.Length; row++)
			{
				object item = criteriaArray.GetValue(row);
				if (item == null)
				{
					continue;
				}
				if (item is System.Array)
				{
					System.Array items = (System.Array)item;
					criteriaOperators[row] = new string[items.Length];
					criteriaOperands[row] = new object[items.Length];
					for (int column = 0; column < items.Length; column++)
					{
						object text = items.GetValue(column);
						text = bbc.ᜀ(text);
						if (text is bfh)
						{
							return text;
						}
						object[] parsed = sprᩊ.ᜀ((string)text);
						criteriaOperators[row][column] = (string)parsed[0];
						criteriaOperands[row][column] = parsed[1];
					}
				}
				else
				{
					criteriaOperators[row] = new string[1];
					criteriaOperands[row] = new object[1];
					object text = bbc.ᜀ(item);
					if (text is bfh)
					{
						return text;
					}
					object[] parsed = sprᩊ.ᜀ((string)text);
					criteriaOperators[row][0] = (string)parsed[0];
					criteriaOperands[row][0] = parsed[1];
				}
			}
			// The expanded path passes the mode chosen at the top, while the single-criterion path
			// below matches the name again and passes a fixed mode.
			return wk.ᜀ(this, mpu.ola(), A_1, valueRange, ranges, criteriaOperators, criteriaOperands, mode);
		}
		else if (criteria is double)
		{
			// A numeric criteria keeps its number as the operand with a fixed operator instead of
			// being parsed as text.
			operators[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
			operands[0] = criteria;
		}
		else
		{
			object text = bbc.ᜀ(criteria);
			if (text is bfh)
			{
				return text;
			}
			object[] parsed = sprᩊ.ᜀ((string)text);
			operators[0] = (string)parsed[0];
			operands[0] = parsed[1];
		}
		string name;
		// If the name matches none of the three, null is returned.
		if ((name = A_0.ᜀ()) == null)
		{
			return null;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			return wk.ᜀ(A_0, this, mpu.ola(), A_1, valueRange, ranges, operators, operands, 0);
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			return wk.ᜀ(A_0, this, mpu.ola(), A_1, valueRange, ranges, operators, operands, 1);
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			return wk.ᜀ(A_0, this, mpu.ola(), A_1, valueRange, ranges, operators, operands, 2);
		}
		return null;
	}

	/// <summary>
	/// Argument 0 is the value range, followed by range and criteria pairs. (Count − 1)/2 drops an
	/// unpaired trailing argument, so 6 arguments give 2 pairs.
	/// </summary>
	private object EvaluateMultiCriteriaFunction(wn A_0, abl A_1)
	{
		object valueRange = ឫ((wn)A_0.ᜃ()[0], A_1);
		if (valueRange is bfh)
		{
			return valueRange;
		}
		int firstPair = 1;
		int pairCount = (A_0.ᜃ().Count - 1) / 2;
		object[] ranges = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] operands = new object[pairCount];
		for (int index = 0; index < pairCount; index++)
		{
			// Ranges are stored as they come, with no bfh check; only the criteria are checked
			// after text conversion.
			ranges[index] = ឫ((wn)A_0.ᜃ()[index * 2 + firstPair], A_1);
			object criteria = ឫ((wn)A_0.ᜃ()[index * 2 + firstPair + 1], A_1);
			criteria = bbc.ᜀ(criteria);
			if (criteria is bfh)
			{
				return criteria;
			}
			object[] parsed = sprᩊ.ᜀ((string)criteria);
			operators[index] = (string)parsed[0];
			operands[index] = parsed[1];
		}
		return wk.ᜀ(A_0, this, mpu.ola(), A_1, valueRange, ranges, operators, operands, 0);
	}
}

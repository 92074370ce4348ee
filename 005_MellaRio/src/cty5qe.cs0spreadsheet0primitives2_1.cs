/*
 * Computes criteria-based aggregates and a few logical and statistical spreadsheet functions for
 * the evaluator. Each method evaluates its argument expressions through ឫ with the shared context
 * and returns any bfg result at once, so later arguments are never evaluated. Criteria are
 * normalised by bbc.ᜀ and split by sprᩈ.ᜀ into an operator string and a comparison value. These
 * are held in parallel arrays indexed by criterion pair and handed to wq.ᜀ with a mode of 0, 1 or
 * 2. Numeric functions convert each argument with bbc.ᜁ, check its range, then delegate to sprᾄ or
 * spr⃑.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FunctionEvaluator
{
	private object EvaluateSingleCriterionAggregate(wt expression, abs context)
	{
		int stringKey = 12;
		// The mode is used only on the array-criteria path below. Its values match those passed by
		// EvaluateSumIfs (0), EvaluateAverageIfs (1) and EvaluateCountIfs (2).
		int mode = 0;

		string functionName = expression.ᜀ();
		if (functionName != null)
		{
			if (functionName == RecordTableEnumerator.b("", stringKey))
				mode = 0;
			else if (functionName == RecordTableEnumerator.b("", stringKey))
				mode = 1;
			else if (functionName == RecordTableEnumerator.b("", stringKey))
				mode = 2;
		}

		// Criteria are expanded element by element when the context requests it or when sprᦋ.ᜀ
		// accepts an expression whose ᜅ() is non-null.
		bool arrayMode = context != null && context.kdb();
		if (!arrayMode && expression.ᜅ() != null)
			arrayMode = sprᦋ.ᜀ(expression);

		object range = ឫ((wt)expression.ᜃ()[0], context);
		if (range is bfg)
			return range;

		// With only two arguments, the criteria range is also the range whose values are
		// aggregated.
		object valueRange = range;
		if (expression.ᜃ().Count == 3)
		{
			valueRange = ឫ((wt)expression.ᜃ()[2], context);
			if (valueRange is bfg)
				return valueRange;
		}

		object[] ranges = new object[1];
		ranges[0] = range;
		string[] operators = new string[1];
		object[] criteria = new object[1];
		object criterion = ឫ((wt)expression.ᜃ()[1], context);
		// A null criterion ends evaluation with 0 rather than an error.
		if (criterion == null)
			return 0d;

		if (criterion is bfg)
		{
			criterion = ahm.ᜀ((bfg)criterion);
		}
		else if (arrayMode && criterion is Array)
		{
			Array criteriaArray = (Array)criterion;
			// The criteria array becomes jagged rows of operators and values. A null element
			// leaves its row null, and a non-array element becomes a row of one.
			string[][] operatorRows = new string[criteriaArray.Length][];
			object[][] criteriaRows = new object[criteriaArray.Length][];

			for (int row = 0; row < criteriaArray.Length; row++)
			{
				object item = criteriaArray.GetValue(row);
				if (item == null)
					continue;

				if (item is Array)
				{
					Array items = (Array)item;
					operatorRows[row] = new string[items.Length];
					criteriaRows[row] = new object[items.Length];
					for (int column = 0; column < items.Length; column++)
					{
						object value = bbc.ᜀ(items.GetValue(column));
						if (value is bfg)
							return value;
						// The cast requires bbc.ᜀ to yield a string whenever it does not yield a
						// bfg. parts[0] is the operator and parts[1] is the value.
						object[] parts = sprᩈ.ᜀ((string)value);
						operatorRows[row][column] = (string)parts[0];
						criteriaRows[row][column] = parts[1];
					}
				}
				else
				{
					operatorRows[row] = new string[1];
					criteriaRows[row] = new object[1];
					object value = bbc.ᜀ(item);
					if (value is bfg)
						return value;
					object[] parts = sprᩈ.ᜀ((string)value);
					operatorRows[row][0] = (string)parts[0];
					criteriaRows[row][0] = parts[1];
				}
			}

			// This overload takes no expression and receives whole rows instead of one criterion.
			return wq.ᜀ(this, mpo.oku(), context, valueRange, ranges, operatorRows, criteriaRows, mode);
		}
		else if (criterion is double)
		{
			// A numeric criterion skips string parsing. The operator comes from a keyed string and
			// the number is compared as is.
			operators[0] = RecordTableEnumerator.b("", stringKey);
			criteria[0] = criterion;
		}
		else
		{
			object value = bbc.ᜀ(criterion);
			if (value is bfg)
				return value;
			object[] parts = sprᩈ.ᜀ((string)value);
			operators[0] = (string)parts[0];
			criteria[0] = parts[1];
		}

		// The function name is read again to choose the final mode, as in the multi-criteria
		// methods below.
		string name = expression.ᜀ();
		if (name == null)
			return null;
		if (name == RecordTableEnumerator.b("", stringKey))
			return wq.ᜀ(expression, this, mpo.oku(), context, valueRange, ranges, operators, criteria, 0);
		if (name == RecordTableEnumerator.b("", stringKey))
			return wq.ᜀ(expression, this, mpo.oku(), context, valueRange, ranges, operators, criteria, 1);
		if (name == RecordTableEnumerator.b("", stringKey))
			return wq.ᜀ(expression, this, mpo.oku(), context, valueRange, ranges, operators, criteria, 2);
		return null;
	}

	private object EvaluateSumIfs(wt expression, abs context)
	{
		object valueRange = ឫ((wt)expression.ᜃ()[0], context);
		if (valueRange is bfg)
			return valueRange;

		int offset = 1;
		// The first argument is the value range, and the rest are range/criterion pairs. For 5
		// arguments, (5-1)/2 = 2 pairs: ranges at indexes 1 and 3, criteria at 2 and 4. A trailing
		// unpaired argument is dropped by integer division.
		int pairCount = (expression.ᜃ().Count - 1) / 2;
		object[] ranges = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] criteria = new object[pairCount];
		for (int index = 0; index < pairCount; index++)
		{
			ranges[index] = ឫ((wt)expression.ᜃ()[index * 2 + offset], context);
			object criterion = ឫ((wt)expression.ᜃ()[index * 2 + offset + 1], context);
			criterion = bbc.ᜀ(criterion);
			if (criterion is bfg)
				return criterion;
			object[] parts = sprᩈ.ᜀ((string)criterion);
			operators[index] = (string)parts[0];
			criteria[index] = parts[1];
		}

		return wq.ᜀ(expression, this, mpo.oku(), context, valueRange, ranges, operators, criteria, 0);
	}

	private object EvaluateCountIfs(wt expression, abs context)
	{
		int offset = 0;
		// There is no separate value range, so pairs start at index 0. For 4 arguments, 2 pairs:
		// ranges at 0 and 2, criteria at 1 and 3.
		int pairCount = expression.ᜃ().Count / 2;
		object[] ranges = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] criteria = new object[pairCount];
		for (int index = 0; index < pairCount; index++)
		{
			ranges[index] = ឫ((wt)expression.ᜃ()[index * 2 + offset], context);
			object criterion = ឫ((wt)expression.ᜃ()[index * 2 + offset + 1], context);
			criterion = bbc.ᜀ(criterion);
			if (criterion is bfg)
				return criterion;
			object[] parts = sprᩈ.ᜀ((string)criterion);
			operators[index] = (string)parts[0];
			criteria[index] = parts[1];
		}

		// The first criteria range doubles as the value range.
		return wq.ᜀ(expression, this, mpo.oku(), context, ranges[0], ranges, operators, criteria, 2);
	}

	private object EvaluateAverageIfs(wt expression, abs context)
	{
		object valueRange = ឫ((wt)expression.ᜃ()[0], context);
		if (valueRange is bfg)
			return valueRange;

		int offset = 1;
		int pairCount = (expression.ᜃ().Count - 1) / 2;
		object[] ranges = new object[pairCount];
		string[] operators = new string[pairCount];
		object[] criteria = new object[pairCount];
		for (int index = 0; index < pairCount; index++)
		{
			ranges[index] = ឫ((wt)expression.ᜃ()[index * 2 + offset], context);
			object criterion = ឫ((wt)expression.ᜃ()[index * 2 + offset + 1], context);
			criterion = bbc.ᜀ(criterion);
			if (criterion is bfg)
				return criterion;
			object[] parts = sprᩈ.ᜀ((string)criterion);
			operators[index] = (string)parts[0];
			criteria[index] = parts[1];
		}

		return wq.ᜀ(expression, this, mpo.oku(), context, valueRange, ranges, operators, criteria, 1);
	}

	private object EvaluateNot(wt expression, abs context)
	{
		int stringKey = 11;
		// Anything other than exactly one argument throws an xl built from context details rather
		// than returning a value.
		if (expression.ᜃ() == null || expression.ᜃ().Count != 1)
			throw new xl(bse.ᜅ, RecordTableEnumerator.b("", stringKey) + context.kch().ous().ᜮ() + RecordTableEnumerator.b("", stringKey) + context.ᝀ());

		object value = ឫ((wt)expression.ᜃ()[0], context);
		// An empty argument is negated as false, giving true.
		if (value == null)
			return true;
		if (value is bfg)
			return value;

		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
			return !(bool)value;

		switch (typeCode)
		{
			case TypeCode.Double:
				// Any nonzero number counts as true. For example, 3.5 gives false and 0 gives
				// true.
				return (double)value == 0d;
			case TypeCode.DateTime:
				// A date is first turned into a number with the setting from mpo.ᜧ().mcx(), and
				// then tested against zero.
				return bpo.ᜀ((DateTime)value, mpo.ᜧ().mcx()) == 0d;
			default:
				return bfg.ᜈ;
		}
	}

	private object EvaluateInverseDistribution(wt expression, abs context)
	{
		// Any non-double from the conversion, including a bfg, is passed back as the result.
		object value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[0], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		double probability = (double)value;
		// The bounds are inclusive, so 0 and 1 are accepted and 1.2 yields bfg.ᜅ.
		if (probability < 0d || probability > 1d)
			return bfg.ᜅ;

		value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[1], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		double mean = (double)value;

		value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[2], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		double deviation = (double)value;
		// Only a negative deviation is rejected here; zero passes through to sprᾄ.ᜇ.
		if (deviation < 0d)
			return bfg.ᜅ;

		return sprᾄ.ᜇ(probability, mean, deviation);
	}

	private object EvaluatePoisson(wt expression, abs context)
	{
		object value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[0], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		// Later the count is truncated by the int cast. For example, 2.7 becomes 2.
		double count = (double)value;
		if (count < 0d)
			return bfg.ᜅ;

		value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[1], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		double mean = (double)value;
		// Unlike the count, a mean of exactly zero is rejected.
		if (mean <= 0d)
			return bfg.ᜅ;

		value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[2], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		// Any nonzero fourth value selects the cumulative form.
		bool cumulative = (double)value != 0d;

		return spr⃑.ᜀ((int)count, mean, cumulative);
	}

	private object EvaluateDistribution(wt expression, abs context)
	{
		object value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[0], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		double x = (double)value;

		value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[1], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		double mean = (double)value;

		value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[2], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		double deviation = (double)value;
		// As in EvaluateInverseDistribution, zero deviation is allowed and only negatives yield
		// bfg.ᜅ.
		if (deviation < 0d)
			return bfg.ᜅ;

		value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[3], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		bool cumulative = (double)value != 0d;

		return sprᾄ.ᜀ(x, mean, deviation, cumulative);
	}

	private object EvaluateFirstUnaryStatistic(wt expression, abs context)
	{
		// There is no range check. Validation of x is left to sprᾄ.ᜅ.
		object value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[0], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		double x = (double)value;
		return sprᾄ.ᜅ(x);
	}

	private object EvaluateSecondUnaryStatistic(wt expression, abs context)
	{
		// This is the same conversion as the previous method, but the value goes to sprᾄ.ᜆ.
		object value = bbc.ᜁ(ឫ((wt)expression.ᜃ()[0], context), mpo.ᜧ().mcx());
		if (!(value is double))
			return value;
		double x = (double)value;
		return sprᾄ.ᜆ(x);
	}
}

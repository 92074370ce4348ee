/*
 * Evaluates database-style functions over a table range: it picks one column of a
 * header-plus-records table, keeps the records that satisfy a criteria table, and then counts,
 * returns or aggregates that column's values, with the function's name text choosing which. Each
 * argument is evaluated through ឫ before use, and any bfg value met along the way is returned at
 * once as the result. A second method evaluates a scalar and a numeric array argument and hands
 * both to sprᦘ.ᜁ.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮦ
{
	private object ᜊ(wt node, abs context, bool countNonEmpty)
	{
		// Argument 0 must evaluate to a jagged array whose row 0 holds the headers and whose later
		// rows are records; null or any non-array value gives bfg.ᜈ.
		object database = ឫ((wt)node.ᜃ()[0], context);
		if (database == null)
		{
			return bfg.ᜈ;
		}
		if (database is bfg)
		{
			return database;
		}
		if (!(database is Array))
		{
			return bfg.ᜈ;
		}
		object[][] rows = (object[][])database;
		object field = ឫ((wt)node.ᜃ()[1], context);
		if (field == null)
		{
			return bfg.ᜈ;
		}
		if (field is bfg)
		{
			return field;
		}
		int fieldIndex = -1;
		bool fieldFound = false;
		// Upper-cased headers are kept in both branches, because criteria headers are matched
		// against this array later, whichever way the field was given.
		string[] headers = new string[rows[0].Length];
		if (field is double)
		{
			// A numeric field is a 1-based column position, so a field of 3 selects index 2; a
			// position outside the header row gives bfg.ᜈ.
			fieldIndex = (int)hr.ᜃ(field) - 1;
			if (fieldIndex < 0 || fieldIndex >= rows[0].Length)
			{
				return bfg.ᜈ;
			}
			for (int i = 0; i < rows[0].Length; i++)
			{
				if (rows[0][i] != null)
				{
					headers[i] = rows[0][i].ToString().ToUpper();
				}
			}
		}
		else
		{
			string fieldName = field.ToString().ToUpper();
			for (int i = 0; i < rows[0].Length; i++)
			{
				if (rows[0][i] == null)
				{
					continue;
				}
				headers[i] = rows[0][i].ToString().ToUpper();
				// Text fields match headers without regard to case, and the first matching column
				// wins when headers repeat.
				if (!fieldFound && headers[i] == fieldName)
				{
					fieldFound = true;
					fieldIndex = i;
				}
			}
			if (!fieldFound)
			{
				return bfg.ᜈ;
			}
		}
		object criteria = ឫ((wt)node.ᜃ()[2], context);
		if (criteria == null)
		{
			return bfg.ᜈ;
		}
		if (criteria is bfg)
		{
			return criteria;
		}
		if (!(criteria is Array))
		{
			return bfg.ᜈ;
		}
		// Cells of the criteria table are rewritten in place below, so the work is done on the
		// array atg.ᜀ returns.
		object[][] conditions = atg.ᜀ((object[][])criteria);
		int[] columnMap = new int[conditions[0].Length];
		for (int t = 0; t < conditions[0].Length; t++)
		{
			if (conditions[0][t] == null)
			{
				continue;
			}
			string criteriaHeader = conditions[0][t].ToString().ToUpper();
			bool matched = false;
			for (int y = 0; y < headers.Length; y++)
			{
				if (headers[y] == criteriaHeader)
				{
					columnMap[t] = y;
					matched = true;
					break;
				}
			}
			if (matched)
			{
				continue;
			}
			// A criteria header that names no table column makes the result depend on the function
			// name: names found in byi.ᡅ (built once, on first use) map to bfg.ᜈ or bfg.ᜀ, and any
			// other name gives 0.
			string text = node.ᜀ();
			if (text == null)
			{
				return 0d;
			}
			if (byi.ᡅ == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(6);
				names.Add(RecordTableEnumerator.b("", 15), 0);
				names.Add(RecordTableEnumerator.b("", 15), 1);
				names.Add(RecordTableEnumerator.b("", 15), 2);
				names.Add(RecordTableEnumerator.b("", 15), 3);
				names.Add(RecordTableEnumerator.b("", 15), 4);
				names.Add(RecordTableEnumerator.b("", 15), 5);
				byi.ᡅ = names;
			}
			int missingKind;
			if (!byi.ᡅ.TryGetValue(text, out missingKind))
			{
				return 0d;
			}
			switch (missingKind)
			{
				case 0:
					return bfg.ᜈ;
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					return bfg.ᜀ;
				default:
					return 0d;
			}
		}
		for (int row = 1; row < conditions.Length; row++)
		{
			object[] conditionRow = conditions[row];
			for (int column = 0; column < conditionRow.Length; column++)
			{
				if (conditions[row][column] == null)
				{
					continue;
				}
				string cellText = conditions[row][column].ToString();
				// Cells beginning with '=', '<' or '>' are parsed by sprᩈ.ᜀ into an
				// operator/operand pair. Other cells are first converted by sprᩈ.ᜁ when that
				// yields a non-error value, then wrapped with a fixed operator string.
				if (cellText[0] == '=' || cellText[0] == '<' || cellText[0] == '>')
				{
					object[] condition = sprᩈ.ᜀ(cellText);
					conditions[row][column] = condition;
					continue;
				}
				if (conditions[row][column] is string)
				{
					object parsed = sprᩈ.ᜁ((string)conditions[row][column]);
					if (parsed != null && !(parsed is bfg))
					{
						conditions[row][column] = parsed;
					}
				}
				conditions[row][column] = new object[] { RecordTableEnumerator.b("", 15), conditions[row][column] };
			}
		}
		ArrayList values = new ArrayList();
		int nonEmptyCount = 0;
		for (int recordIndex = 1; recordIndex < rows.Length; recordIndex++)
		{
			object[] record = rows[recordIndex];
			bool isMatch = true;
			// Conditions in one criteria row must all hold, while any one criteria row may admit
			// the record. With only a header row in the criteria, the loop never runs and every
			// record matches.
			for (int conditionIndex = 1; conditionIndex < conditions.Length; conditionIndex++)
			{
				object[] conditionRow = conditions[conditionIndex];
				isMatch = true;
				for (int k = 0; k < conditionRow.Length; k++)
				{
					if (conditionRow[k] == null)
					{
						continue;
					}
					object[] condition = (object[])conditionRow[k];
					// Each condition compares the record's cell in the mapped column with its
					// operand, using the operator stored at index 0.
					object result = sprᩈ.ᜁ(rows[recordIndex][columnMap[k]], condition[1], (string)condition[0], mpo.ᜧ().mcx());
					if (result is bfg)
					{
						return result;
					}
					if (!(bool)result)
					{
						isMatch = false;
						break;
					}
				}
				if (isMatch)
				{
					break;
				}
			}
			if (!isMatch)
			{
				continue;
			}
			object value = record[fieldIndex];
			if (value == null)
			{
				continue;
			}
			// nonEmptyCount grows only when countNonEmpty is set, whereas values also holds
			// entries for the other functions.
			if (countNonEmpty)
			{
				nonEmptyCount++;
			}
			// For this one function name, the raw value is kept and a second matching value ends
			// evaluation with bfg.ᜅ. Every other name converts the value through bbc.ᜁ and
			// silently drops conversion errors.
			if (node.ᜀ() == RecordTableEnumerator.b("", 15))
			{
				values.Add(value);
				if (values.Count > 1)
				{
					return bfg.ᜅ;
				}
			}
			else
			{
				value = bbc.ᜁ(value, mpo.ᜧ().mcx());
				if (!(value is bfg))
				{
					values.Add(value);
				}
			}
		}
		string text2 = node.ᜀ();
		if (text2 != null)
		{
			if (byi.ᡆ == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(8);
				names.Add(RecordTableEnumerator.b("", 15), 0);
				names.Add(RecordTableEnumerator.b("", 15), 1);
				names.Add(RecordTableEnumerator.b("", 15), 2);
				names.Add(RecordTableEnumerator.b("", 15), 3);
				names.Add(RecordTableEnumerator.b("", 15), 4);
				names.Add(RecordTableEnumerator.b("", 15), 5);
				names.Add(RecordTableEnumerator.b("", 15), 6);
				names.Add(RecordTableEnumerator.b("", 15), 7);
				byi.ᡆ = names;
			}
			int countKind;
			if (byi.ᡆ.TryGetValue(text2, out countKind))
			{
				switch (countKind)
				{
					case 0:
						return (double)values.Count;
					case 1:
						return (double)nonEmptyCount;
					// No match gives bfg.ᜈ, exactly one returns that value, and more give bfg.ᜅ.
					case 2:
						if (values.Count == 0)
						{
							return bfg.ᜈ;
						}
						if (values.Count <= 1)
						{
							return values[0];
						}
						return bfg.ᜅ;
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
						// These functions report bfg.ᜀ when nothing matched. Otherwise they fall
						// through to the numeric aggregation below.
						if (values.Count == 0)
						{
							return bfg.ᜀ;
						}
						break;
				}
			}
		}
		if (values.Count == 0)
		{
			return 0d;
		}
		// The collected values are unboxed as double for the aggregate functions in sprᲢ. Names
		// absent from byi.ᡇ give null.
		double[] numbers = new double[values.Count];
		for (int i = 0; i < values.Count; i++)
		{
			numbers[i] = (double)values[i];
		}
		string text3 = node.ᜀ();
		if (text3 == null)
		{
			return null;
		}
		if (byi.ᡇ == null)
		{
			Dictionary<string, int> names = new Dictionary<string, int>(9);
			names.Add(RecordTableEnumerator.b("", 15), 0);
			names.Add(RecordTableEnumerator.b("", 15), 1);
			names.Add(RecordTableEnumerator.b("", 15), 2);
			names.Add(RecordTableEnumerator.b("", 15), 3);
			names.Add(RecordTableEnumerator.b("", 15), 4);
			names.Add(RecordTableEnumerator.b("", 15), 5);
			names.Add(RecordTableEnumerator.b("", 15), 6);
			names.Add(RecordTableEnumerator.b("", 15), 7);
			names.Add(RecordTableEnumerator.b("", 15), 8);
			byi.ᡇ = names;
		}
		int aggregate;
		if (!byi.ᡇ.TryGetValue(text3, out aggregate))
		{
			return null;
		}
		switch (aggregate)
		{
			case 0:
				return sprᲢ.ᜁ(numbers, 1, numbers.Length);
			case 1:
				return sprᲢ.ᜋ(numbers);
			case 2:
				return sprᲢ.ᜌ(numbers);
			case 3:
				return sprᲢ.ᜊ(numbers);
			case 4:
				return sprᲢ.ᜉ(numbers);
			case 5:
				return sprᲢ.ᜇ(numbers);
			case 6:
				return sprᲢ.ᜅ(numbers);
			case 7:
				return sprᲢ.ᜈ(numbers);
			case 8:
				return sprᲢ.ᜆ(numbers);
			default:
				return null;
		}
	}

	/// <summary>
	/// Errors from either argument are returned unchanged. The second argument is converted by
	/// bbc.ᜀ into a double array before the call.
	/// </summary>
	private object ឝ(wt A_0, abs A_1)
	{
		object obj = ដ((wt)A_0.ᜃ()[0], A_1);
		if (obj is bfg)
		{
			return obj;
		}
		wt a_ = (wt)A_0.ᜃ()[1];
		object obj2 = ឫ(a_, A_1);
		obj2 = bbc.ᜀ(obj2, A_1, mpo.ᜧ().mcx(), true);
		if (obj2 is bfg)
		{
			return obj2;
		}
		double[] array = (double[])obj2;
		return sprᦘ.ᜁ((double)obj, array);
	}
}

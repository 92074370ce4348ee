internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Applies a criteria table to a database table and reduces the chosen column of the matching
	/// rows according to node.Name. Child 0 is the database, child 1 is the field and child 2 is
	/// the criteria. Both tables are jagged arrays whose row 0 holds headers. When countValues is
	/// true, matched non-null field values are tallied separately from the collected list.
	/// </summary>
	private object EvaluateArray(RecordNode node, Cell4 cell, bool countValues)
	{
		object database = EvaluateOperand((RecordNode)node.Children[0], cell);
		if (database == null)
		{
			return ErrorValue.Value;
		}
		if (database is ErrorValue)
		{
			return database;
		}
		if (!(database is System.Array))
		{
			return ErrorValue.Value;
		}
		// Row 0 is treated as the header row from here on, so the field and criteria lookups below
		// depend on it.
		object[][] rows = (object[][])database;
		object field = EvaluateOperand((RecordNode)node.Children[1], cell);
		if (field == null)
		{
			return ErrorValue.Value;
		}
		if (field is ErrorValue)
		{
			return field;
		}
		int fieldIndex = -1;
		bool found = false;
		// Header texts are upper-cased so that both field names and criteria headers match
		// regardless of case. Null header cells stay null in this array.
		string[] headers = new string[rows[0].Length];
		if (field is double)
		{
			// A numeric field is a 1-based column number truncated toward zero. For example, 2.7
			// becomes 2 and then index 1. Values below 1 or past the header width give a Value
			// error.
			fieldIndex = (int)ValueConverter3.ToDouble(field) - 1;
			if (fieldIndex < 0 || fieldIndex >= rows[0].Length)
			{
				return ErrorValue.Value;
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
				// The !found check keeps the first matching header when names repeat. The loop
				// still runs to the end so that headers is fully filled for the criteria mapping.
				if (!found && headers[i] == fieldName)
				{
					found = true;
					fieldIndex = i;
				}
			}
			if (!found)
			{
				return ErrorValue.Value;
			}
		}
		object criteria = EvaluateOperand((RecordNode)node.Children[2], cell);
		if (criteria == null)
		{
			return ErrorValue.Value;
		}
		if (criteria is ErrorValue)
		{
			return criteria;
		}
		if (!(criteria is System.Array))
		{
			return ErrorValue.Value;
		}
		// Criteria cells are rewritten in place below, so the work is done on the array returned
		// by CopyJaggedArray rather than on the evaluated operand.
		object[][] criteriaRows = ArrayHelper2.CopyJaggedArray((object[][])criteria);
		// columnMap[c] gives the database column tested by criteria column c. A criteria column
		// with a null header is skipped and its entry stays 0.
		int[] columnMap = new int[criteriaRows[0].Length];
		for (int column = 0; column < criteriaRows[0].Length; column++)
		{
			if (criteriaRows[0][column] == null)
			{
				continue;
			}
			string header = criteriaRows[0][column].ToString().ToUpper();
			bool matched = false;
			for (int x = 0; x < headers.Length; x++)
			{
				if (headers[x] == header)
				{
					columnMap[column] = x;
					matched = true;
					break;
				}
			}
			if (!matched)
			{
				// A criteria header with no matching database header ends the evaluation. The
				// result depends on the function name: code 0 gives a Value error, codes 1 to 5
				// give DivisionByZero, and a null or unlisted name gives 0.
				string functionName = node.Name;
				if (functionName == null)
				{
					return 0d;
				}
				// The name table is built on first use and cached in a static field, so later
				// calls reuse it.
				if (LookupTables.bcjd == null)
				{
					System.Collections.Generic.Dictionary<string, int> missingHeaderCodes = new System.Collections.Generic.Dictionary<string, int>(6);
					missingHeaderCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 0);
					missingHeaderCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 1);
					missingHeaderCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 2);
					missingHeaderCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 3);
					missingHeaderCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 4);
					missingHeaderCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 5);
					LookupTables.bcjd = missingHeaderCodes;
				}
				int code;
				if (!LookupTables.bcjd.TryGetValue(functionName, out code))
				{
					return 0d;
				}
				switch (code)
				{
				case 0:
					return ErrorValue.Value;
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					return ErrorValue.DivisionByZero;
				}
				return 0d;
			}
		}
		for (int y = 1; y < criteriaRows.Length; y++)
		{
			object[] criteriaRow = criteriaRows[y];
			for (int k = 0; k < criteriaRow.Length; k++)
			{
				if (criteriaRows[y][k] == null)
				{
					continue;
				}
				string text = criteriaRows[y][k].ToString();
				// Text beginning with a comparison sign is handed to ParseCriteria, and its result
				// is kept as the condition. Other cells fall through to be wrapped as a
				// two-element array of an operator string and a value.
				if (text[0] == '=' || text[0] == '<' || text[0] == '>')
				{
					criteriaRows[y][k] = CellValueComparer.ParseCriteria(text);
					continue;
				}
				// A string criterion is converted to a typed value when parsing succeeds. If
				// parsing returns null or an error, the original text is kept.
				if (criteriaRows[y][k] is string)
				{
					object parsed = CellValueComparer.ParseCellValue((string)criteriaRows[y][k]);
					if (parsed != null && !(parsed is ErrorValue))
					{
						criteriaRows[y][k] = parsed;
					}
				}
				criteriaRows[y][k] = new object[2]
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15),
					criteriaRows[y][k]
				};
			}
		}
		System.Collections.ArrayList values = new System.Collections.ArrayList();
		int count = 0;
		for (int rowIndex = 1; rowIndex < rows.Length; rowIndex++)
		{
			object[] row = rows[rowIndex];
			bool isMatch = true;
			// Criteria rows are OR-ed: the first row whose conditions all pass stops the loop.
			// Cells within a row are AND-ed. With only a header row in the criteria, this loop
			// never runs and every database row matches.
			for (int criteriaIndex = 1; criteriaIndex < criteriaRows.Length; criteriaIndex++)
			{
				object[] criteriaRow = criteriaRows[criteriaIndex];
				isMatch = true;
				for (int column = 0; column < criteriaRow.Length; column++)
				{
					if (criteriaRow[column] == null)
					{
						continue;
					}
					object[] condition = (object[])criteriaRow[column];
					object result = CellValueComparer.EvaluateCriteriaValues(rows[rowIndex][columnMap[column]], condition[1], (string)condition[0], ApplicationContext.afok().zqz());
					if (result is ErrorValue)
					{
						// An error from a comparison aborts the whole evaluation rather than just
						// failing this row.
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
			object value = row[fieldIndex];
			// Null field values in matching rows are neither counted nor collected.
			if (value == null)
			{
				continue;
			}
			if (countValues)
			{
				// count includes every non-null matched value, even one that the conversion below
				// later drops as an error.
				count++;
			}
			// For this one function name, raw values are kept unconverted, and a second matching
			// value returns a Number error at once.
			if (node.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
			{
				values.Add(value);
				if (values.Count > 1)
				{
					return ErrorValue.Number;
				}
			}
			else
			{
				// All other names convert the value, and values that convert to an error are
				// dropped silently.
				value = ValueConverter.amjs(value, ApplicationContext.afok().zqz());
				if (!(value is ErrorValue))
				{
					values.Add(value);
				}
			}
		}
		string name = node.Name;
		if (name != null)
		{
			if (LookupTables.bcje == null)
			{
				System.Collections.Generic.Dictionary<string, int> resultKinds = new System.Collections.Generic.Dictionary<string, int>(8);
				resultKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 0);
				resultKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 1);
				resultKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 2);
				resultKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 3);
				resultKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 4);
				resultKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 5);
				resultKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 6);
				resultKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 7);
				LookupTables.bcje = resultKinds;
			}
			int kind;
			if (LookupTables.bcje.TryGetValue(name, out kind))
			{
				// Kind 0 returns the number of collected values and kind 1 returns count. Kind 2
				// returns the single value, a Value error when there are none, or a Number error
				// when there are several. Kinds 3 to 7 give DivisionByZero when nothing was
				// collected and otherwise fall through to the aggregates.
				switch (kind)
				{
				case 0:
					return (double)values.Count;
				case 1:
					return (double)count;
				case 2:
					if (values.Count == 0)
					{
						return ErrorValue.Value;
					}
					if (values.Count <= 1)
					{
						return values[0];
					}
					return ErrorValue.Number;
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
					if (values.Count == 0)
					{
						return ErrorValue.DivisionByZero;
					}
					break;
				}
			}
		}
		// Any other name with no collected values yields 0.
		if (values.Count == 0)
		{
			return 0d;
		}
		double[] numbers = new double[values.Count];
		for (int i = 0; i < values.Count; i++)
		{
			// Each collected value is unboxed as a double here.
			numbers[i] = (double)values[i];
		}
		name = node.Name;
		if (name == null)
		{
			return null;
		}
		if (LookupTables.bcjf == null)
		{
			System.Collections.Generic.Dictionary<string, int> aggregates = new System.Collections.Generic.Dictionary<string, int>(9);
			aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 0);
			aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 1);
			aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 2);
			aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 3);
			aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 4);
			aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 5);
			aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 6);
			aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 7);
			aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 8);
			LookupTables.bcjf = aggregates;
		}
		int aggregate;
		// A name missing from the aggregate table yields null, as does a null name.
		if (!LookupTables.bcjf.TryGetValue(name, out aggregate))
		{
			return null;
		}
		switch (aggregate)
		{
		case 0:
			return ArrayFunctions.apap(numbers, 1, numbers.Length);
		case 1:
			return ArrayFunctions.apaz(numbers);
		case 2:
			return ArrayFunctions.apay(numbers);
		case 3:
			return ArrayFunctions.apba(numbers);
		case 4:
			return ArrayFunctions.apbb(numbers);
		case 5:
			return ArrayFunctions.apas(numbers);
		case 6:
			return ArrayFunctions.apau(numbers);
		case 7:
			return ArrayFunctions.apar(numbers);
		case 8:
			return ArrayFunctions.apat(numbers);
		}
		return null;
	}

	private object EvaluateOperand2(RecordNode node, Cell4 cell)
	{
		// The first child is evaluated through aatf, and an error there is returned without
		// evaluating the second child.
		object rate = aatf((RecordNode)node.Children[0], cell);
		if (!(rate is ErrorValue))
		{
			RecordNode valuesNode = (RecordNode)node.Children[1];
			object values = EvaluateOperand(valuesNode, cell);
			// The second child is converted through amju before use. An error from that conversion
			// is returned; otherwise the result is passed on as a double array.
			values = ValueConverter.amju(values, cell, ApplicationContext.afok().zqz(), true);
			if (values is ErrorValue)
			{
				return values;
			}
			return FinancialFunctions.ComputeGrowthFactor((double)rate, (double[])values);
		}
		return rate;
	}
}

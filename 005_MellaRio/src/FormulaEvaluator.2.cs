/*
 * Evaluates a group of spreadsheet functions and operators. These are: database functions over a
 * header-row table filtered by a criteria table; finance helpers fed a rate with a value list, or
 * cost, salvage, life and period; two-array statistics; comparison, negation, multiplication and
 * addition operators; building a time from parts; truncation; case change; trimming; and
 * text-to-number reading. Each method reads its argument nodes by position from node.method_8()
 * and evaluates them through Evaluate. For operators it uses EvaluateToken, EvaluateOperator or
 * EvaluateFunction, chosen by the operand's method_12() flag. Values are converted by
 * ValueConverter helpers with this.Context.Options().method_1(). Argument errors are returned as
 * the result as soon as each value is checked, except where raw values are handed on to
 * ArithmeticHelper or ArrayHelper, and null (empty) arguments get a default chosen per method.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Runs the database-style functions named by node.method_4() over a table whose row 0 holds
	/// headers. It resolves the field column, rewrites the criteria table into operator and value
	/// pairs, keeps the field values of matching records and then reduces them. When countAll is
	/// true it also counts every non-null matched value, which only the DCOUNTA branch reads.
	/// </summary>
	private object EvaluateDatabaseFunction(FormulaNode node, Cell cell, bool countAll)
	{
		// Each of the three arguments must be non-null and the database and criteria must be
		// arrays. A FormulaError argument is returned as is, and every other failure gives
		// FormulaError.const_8.
		object database = this.Evaluate((FormulaNode) node.method_8()[0], cell);
		if (database == null)
		{
			return FormulaError.const_8;
		}
		if (database is FormulaError)
		{
			return database;
		}
		if (!(database is Array))
		{
			return FormulaError.const_8;
		}
		// Row 0 is the header row and rows 1 onward are records; the cast expects the evaluated
		// array to be a jagged object[][].
		object[][] cell_Value = (object[][]) database;
		object field = this.Evaluate((FormulaNode) node.method_8()[1], cell);
		if (field == null)
		{
			return FormulaError.const_8;
		}
		if (field is FormulaError)
		{
			return field;
		}
		int columnIndex = -1;
		bool found = false;
		// Upper-cased headers are collected in both branches because the criteria mapping below
		// needs them, not only the field lookup. Null headers stay null and match no criteria
		// header.
		string[] headers = new string[cell_Value[0].Length];
		if (field is double)
		{
			// A numeric field is a 1-based column number: 3 selects index 2, while 0 or a number
			// past the last column gives const_8.
			columnIndex = (int) NumberConverter.smethod_1(field) - 1;
			if ((columnIndex < 0) || (columnIndex >= cell_Value[0].Length))
			{
				return FormulaError.const_8;
			}
			for (int j = 0; j < cell_Value[0].Length; j++)
			{
				if (cell_Value[0][j] != null)
				{
					headers[j] = cell_Value[0][j].ToString().ToUpper();
				}
			}
		}
		else
		{
			// A text field is matched against the headers ignoring case, and when header names
			// repeat the first equal one wins.
			string fieldName = field.ToString().ToUpper();
			for (int k = 0; k < cell_Value[0].Length; k++)
			{
				if (cell_Value[0][k] != null)
				{
					headers[k] = cell_Value[0][k].ToString().ToUpper();
					if (!found && (headers[k] == fieldName))
					{
						found = true;
						columnIndex = k;
					}
				}
			}
			if (!found)
			{
				return FormulaError.const_8;
			}
		}
		object criteriaValue = this.Evaluate((FormulaNode) node.method_8()[2], cell);
		int[] criteriasMap = null;
		if (criteriaValue == null)
		{
			return FormulaError.const_8;
		}
		if (criteriaValue is FormulaError)
		{
			return criteriaValue;
		}
		if (!(criteriaValue is Array))
		{
			return FormulaError.const_8;
		}
		object[][] criterias = ArrayConverter.smethod_0((object[][]) criteriaValue);
		// criteriasMap[i] is the database column that criteria column i tests; a criteria column
		// with a null header keeps the default 0.
		criteriasMap = new int[criterias[0].Length];
		for (int i = 0; i < criterias[0].Length; i++)
		{
			if (criterias[0][i] != null)
			{
				string header = criterias[0][i].ToString().ToUpper();
				found = false;
				int index = 0;
				while (index < headers.Length)
				{
					if (headers[index] == header)
					{
						criteriasMap[i] = index;
						found = true;
						break;
					}
					index++;
				}
				if (found)
				{
					continue;
				}
				// A criteria header with no matching database header ends evaluation at once. DGET
				// gives const_8, DAVERAGE and the deviation and variance functions give const_0,
				// and the rest give 0.0.
				switch (node.method_4())
				{
					case "DGET":
						return FormulaError.const_8;

					case "DAVERAGE":
					case "DSTDEV":
					case "DSTDEVP":
					case "DVAR":
					case "DVARP":
						return FormulaError.const_0;

					default:
						return 0.0;
				}
			}
		}
		// Criteria cells holding empty text are treated as an equality test against that text.
		for (int j = 1; j < criterias.Length; j++)
		{
			// Each non-null criteria cell is rewritten in place into an object[] pair whose index
			// 0 is the operator text and index 1 the comparison value, as the matching loop reads
			// them.
			object[] criteriaRow = criterias[j];
			for (int k = 0; k < criteriaRow.Length; k++)
			{
				if (criterias[j][k] != null)
				{
					string criterion = criterias[j][k].ToString();
					// A cell not starting with '=', '<' or '>' becomes an equality test. Text is
					// first replaced by what ParseCellValue returns, unless that is null or a
					// FormulaError, in which case the original text is kept.
					if ((criterion.Length == 0) || ((criterion[0] != '=') && (criterion[0] != '<') && (criterion[0] != '>')))
					{
						if (criterias[j][k] is string)
						{
							object parsed = CriteriaComparer.ParseCellValue((string) criterias[j][k]);
							if ((parsed != null) && !(parsed is FormulaError))
							{
								criterias[j][k] = parsed;
							}
						}
						criterias[j][k] = new object[] { "=", criterias[j][k] };
						continue;
					}
					// A cell starting with a comparison sign is split by SplitCriterion, whose
					// result must hold the operator text at index 0 and the value at index 1.
					object[] parts = CriteriaComparer.SplitCriterion(criterion);
					criterias[j][k] = parts;
				}
			}
		}
		ArrayList list = new ArrayList();
		int nonEmptyCount = 0;
		// A record is kept when any criteria row has all of its non-null conditions true:
		// conditions on one row are ANDed and rows are ORed. For example, with criteria rows
		// (">10", "A") and ("<0", empty), a record whose first tested column is 12 and second is A
		// is kept, and so is one whose first tested column is -5.
		for (int i = 1; i < cell_Value.Length; i++)
		{
			object[] record = cell_Value[i];
			bool matches = true;
			if (criterias != null)
			{
				// With only a header row in the criteria this loop never runs and matches stays
				// true, so every record is kept. When every criteria row fails, the false from the
				// last row remains.
				for (int k = 1; k < criterias.Length; k++)
				{
					matches = true;
					for (int m = 0; m < criterias[k].Length; m++)
					{
						if (criterias[k][m] != null)
						{
							object[] condition = (object[]) criterias[k][m];
							// A FormulaError from any single comparison aborts the whole function
							// with that error.
							object result = CriteriaComparer.EvaluateCriterionUnwrapEnums(cell_Value[i][criteriasMap[m]], condition[1], (string) condition[0], this.Context.Options().method_1());
							if (result is FormulaError)
							{
								return result;
							}
							if (!((bool) result))
							{
								matches = false;
								break;
							}
						}
					}
					if (matches)
					{
						break;
					}
				}
			}
			if (matches)
			{
				// Null field values are skipped by every function, so empty cells are neither
				// counted nor reduced.
				object value = record[columnIndex];
				if (value != null)
				{
					if (countAll)
					{
						nonEmptyCount++;
					}
					// DGET keeps the raw value and fails with const_5 as soon as a second match
					// appears. The other functions keep only values that smethod_31 converts
					// without a FormulaError, so DCOUNT counts just those.
					if (node.method_4() == "DGET")
					{
						list.Add(value);
						if (list.Count > 1)
						{
							return FormulaError.const_5;
						}
					}
					else
					{
						value = ValueConverter.smethod_31(value, this.Context.Options().method_1());
						if (!(value is FormulaError))
						{
							list.Add(value);
						}
					}
				}
			}
		}
		// DGET, DCOUNT and DCOUNTA finish here without numeric reduction. DCOUNTA reports
		// nonEmptyCount, which stays 0 unless the caller passed countAll.
		switch (node.method_4())
		{
			case "DGET":
				if (list.Count == 0)
				{
					return FormulaError.const_8;
				}
				if (list.Count > 1)
				{
					return FormulaError.const_5;
				}
				return list[0];

			case "DCOUNT":
				return (double) list.Count;

			case "DCOUNTA":
				return (double) nonEmptyCount;
		}
		// With no kept values, DAVERAGE and the deviation and variance functions return const_0,
		// while DMAX, DMIN, DPRODUCT and DSUM return 0.0.
		if (list.Count == 0)
		{
			switch (node.method_4())
			{
				case "DAVERAGE":
				case "DSTDEV":
				case "DSTDEVP":
				case "DVAR":
				case "DVARP":
					return FormulaError.const_0;

				default:
					return 0.0;
			}
		}
		// Each kept value is unboxed as double, which requires smethod_31 to have produced a
		// double for every value that was not a FormulaError.
		double[] numbers = new double[list.Count];
		for (int k = 0; k < list.Count; k++)
		{
			numbers[k] = (double) list[k];
		}
		switch (node.method_4())
		{
			case "DAVERAGE":
				return DistributionFunctions.ComputeStridedMean(numbers, 1, numbers.Length);

			case "DMAX":
				return DistributionFunctions.ComputeMaximum(numbers);

			case "DMIN":
				return DistributionFunctions.ComputeMinimum(numbers);

			case "DPRODUCT":
				return DistributionFunctions.ComputeProduct(numbers);

			case "DSTDEV":
				return DistributionFunctions.ComputeSampleStandardDeviation(numbers);

			case "DSTDEVP":
				return DistributionFunctions.ComputePopulationStandardDeviation(numbers);

			case "DSUM":
				return DistributionFunctions.ComputeTotal(numbers);

			case "DVAR":
				return DistributionFunctions.ComputeSampleVariance(numbers);

			case "DVARP":
				return DistributionFunctions.ComputePopulationVariance(numbers);
		}
		// A function name matching none of the cases reaches here and yields null.
		return null;
	}

	/// <summary>
	/// Reads method_8()[0] as a number through ToNumberValue and method_8()[1] through smethod_16
	/// as a double[], then returns FinanceFunctions.ProductOfRates of the two. Only these two
	/// arguments are read.
	/// </summary>
	private object EvaluateNpv(FormulaNode node, Cell cell)
	{
		object rate = this.ToNumberValue((FormulaNode) node.method_8()[0], cell);
		if (rate is FormulaError)
		{
			return rate;
		}
		FormulaNode valuesNode = (FormulaNode) node.method_8()[1];
		object cellValue = this.Evaluate(valuesNode, cell);
		cellValue = ValueConverter.smethod_16(cellValue, cell, this.Context.Options().method_1(), true);
		if (cellValue is FormulaError)
		{
			return cellValue;
		}
		double[] values = (double[]) cellValue;
		return FinanceFunctions.ProductOfRates((double) rate, values);
	}

	/// <summary>
	/// Converts the first argumentCount arguments into double[] arrays through smethod_16 and
	/// dispatches on node.method_4(). The first FormulaError stops the loop, so later arguments are
	/// not evaluated. Functions that also take scalars evaluate those later arguments again through
	/// ToNumberValue, separately from the array conversion.
	/// </summary>
	private object EvaluateStatisticalArrayFunction(FormulaNode node, Cell cell, int argumentCount)
	{
		object[] arguments = new object[argumentCount];
		for (int index = 0; index < argumentCount; index++)
		{
			FormulaNode argument = (FormulaNode) node.method_8()[index];
			object value = this.Evaluate(argument, cell);
			value = ValueConverter.smethod_16(value, cell, this.Context.Options().method_1(), true);
			if (value is FormulaError)
			{
				return value;
			}
			arguments[index] = value;
		}
		switch (node.method_4())
		{
			case "INTERCEPT":
				return DistributionFunctions.ComputeRegressionIntercept((double[]) arguments[0], (double[]) arguments[1]);

			case "COVAR":
				return DistributionFunctions.ComputeCovariance((double[]) arguments[0], (double[]) arguments[1]);

			case "SLOPE":
				return DistributionFunctions.ComputeRegressionSlope((double[]) arguments[0], (double[]) arguments[1]);

			case "SUMXMY2":
				// The paired-sum functions need arrays of equal length; lengths 3 and 4, for
				// instance, give const_2 before any arithmetic.
				if (((double[]) arguments[0]).Length != ((double[]) arguments[1]).Length)
				{
					return FormulaError.const_2;
				}
				return ArithmeticFunctions.SumSquaredDeviations((double[]) arguments[0], (double[]) arguments[1]);

			case "STEYX":
				return DistributionFunctions.ComputeRegressionStandardError((double[]) arguments[0], (double[]) arguments[1]);

			case "SUMX2MY2":
				if (((double[]) arguments[0]).Length != ((double[]) arguments[1]).Length)
				{
					return FormulaError.const_2;
				}
				return ArithmeticFunctions.SumOfSquareDifferences((double[]) arguments[0], (double[]) arguments[1]);

			case "PERCENTRANK":
			{
				object x = this.ToNumberValue((FormulaNode) node.method_8()[1], cell);
				if (x is FormulaError)
				{
					return x;
				}
				// A third argument selects ComputePercentile with that value; without it
				// ComputeRoundedPercentile is used on the array and x alone.
				if (node.method_8().Count >= 3)
				{
					object significance = this.ToNumberValue((FormulaNode) node.method_8()[2], cell);
					if (significance is FormulaError)
					{
						return significance;
					}
					return DistributionFunctions.ComputePercentile((double[]) arguments[0], (double) x, (double) significance);
				}
				return DistributionFunctions.ComputeRoundedPercentile((double[]) arguments[0], (double) x);
			}
			case "SUMX2PY2":
				if (((double[]) arguments[0]).Length != ((double[]) arguments[1]).Length)
				{
					return FormulaError.const_2;
				}
				return ArithmeticFunctions.SumOfSquareSums((double[]) arguments[0], (double[]) arguments[1]);

			case "ZTEST":
			{
				object x = this.ToNumberValue((FormulaNode) node.method_8()[1], cell);
				if (x is FormulaError)
				{
					return x;
				}
				// With a sigma argument ComputeZTestPValue is used; without one the result comes
				// from ComputeTTestPValue on the sample and x.
				if (node.method_8().Count >= 3)
				{
					object sigma = this.ToNumberValue((FormulaNode) node.method_8()[2], cell);
					if (sigma is FormulaError)
					{
						return sigma;
					}
					return DistributionFunctions.ComputeZTestPValue((double[]) arguments[0], (double) x, (double) sigma);
				}
				return DistributionFunctions.ComputeTTestPValue((double[]) arguments[0], (double) x);
			}
			case "TRIMMEAN":
			{
				object percent = this.ToNumberValue((FormulaNode) node.method_8()[1], cell);
				if (percent is FormulaError)
				{
					return percent;
				}
				return DistributionFunctions.ComputeTrimmedMean((double[]) arguments[0], (double) percent);
			}
			case "MIRR":
			{
				object financeRate = this.ToNumberValue((FormulaNode) node.method_8()[1], cell);
				if (financeRate is FormulaError)
				{
					return financeRate;
				}
				object reinvestRate = this.ToNumberValue((FormulaNode) node.method_8()[2], cell);
				if (reinvestRate is FormulaError)
				{
					return reinvestRate;
				}
				return FinanceFunctions.ModifiedInternalRateOfReturn((double[]) arguments[0], (double) financeRate, (double) reinvestRate);
			}
		}
		return null;
	}

	/// <summary>
	/// All four required arguments are evaluated before any check. Empty cost, salvage and period
	/// count as 0, and an empty or zero life gives const_0. Errors are then reported in the order
	/// cost, salvage, life, period, and an empty life wins over an error in cost because the null
	/// test runs first.
	/// </summary>
	private object EvaluateDdb(FormulaNode node, Cell cell)
	{
		FormulaNode costNode = (FormulaNode) node.method_8()[0];
		FormulaNode salvageNode = (FormulaNode) node.method_8()[1];
		FormulaNode lifeNode = (FormulaNode) node.method_8()[2];
		FormulaNode periodNode = (FormulaNode) node.method_8()[3];
		object cost = this.Evaluate(costNode, cell);
		object salvage = this.Evaluate(salvageNode, cell);
		object life = this.Evaluate(lifeNode, cell);
		object period = this.Evaluate(periodNode, cell);
		if (cost == null)
		{
			cost = 0.0;
		}
		if (salvage == null)
		{
			salvage = 0.0;
		}
		if (life == null)
		{
			return FormulaError.const_0;
		}
		if (period == null)
		{
			period = 0.0;
		}
		cost = ValueConverter.smethod_31(cost, this.Context.Options().method_1());
		if (cost is FormulaError)
		{
			return cost;
		}
		salvage = ValueConverter.smethod_31(salvage, this.Context.Options().method_1());
		if (salvage is FormulaError)
		{
			return salvage;
		}
		life = ValueConverter.smethod_31(life, this.Context.Options().method_1());
		if (life is FormulaError)
		{
			return life;
		}
		period = ValueConverter.smethod_31(period, this.Context.Options().method_1());
		if (period is FormulaError)
		{
			return period;
		}
		double costValue = (double) cost;
		double salvageValue = (double) salvage;
		double lifeValue = (double) life;
		if (lifeValue == 0.0)
		{
			return FormulaError.const_0;
		}
		double periodValue = (double) period;
		// The optional fifth argument replaces the default factor of 2; if it converts to null the
		// factor becomes 0.
		double factor = 2.0;
		if (node.method_8().Count > 4)
		{
			FormulaNode factorNode = (FormulaNode) node.method_8()[4];
			object factorValue = this.Evaluate(factorNode, cell);
			factorValue = ValueConverter.smethod_31(factorValue, this.Context.Options().method_1());
			if (factorValue == null)
			{
				factor = 0.0;
			}
			else
			{
				if (factorValue is FormulaError)
				{
					return factorValue;
				}
				factor = (double) factorValue;
			}
		}
		return FinanceFunctions.VariableDecliningBalance(costValue, salvageValue, lifeValue, periodValue, factor);
	}

	/// <summary>
	/// When method_10()[0] is 3, both operands are evaluated and ArithmeticHelper.smethod_5
	/// combines them with true as its last argument. Otherwise the single operand's value is
	/// returned, a token being passed through smethod_31 first. An operand whose flag matches none
	/// of the three cases stays null.
	/// </summary>
	private object EvaluateLogicalCompare(FormulaNode node, Cell cell)
	{
		if (node.method_10()[0] == 3)
		{
			FormulaNode left = (FormulaNode) node.method_8()[0];
			FormulaNode right = (FormulaNode) node.method_8()[1];
			object leftValue = null;
			switch (left.method_12())
			{
				case FormulaFlags.const_1:
					leftValue = this.EvaluateToken(left, cell);
					break;

				case FormulaFlags.const_2:
					leftValue = this.EvaluateOperator(left, cell);
					break;

				case FormulaFlags.const_3:
					leftValue = this.EvaluateFunction(left, cell);
					break;
			}
			object rightValue = null;
			switch (right.method_12())
			{
				case FormulaFlags.const_1:
					rightValue = this.EvaluateToken(right, cell);
					break;

				case FormulaFlags.const_2:
					rightValue = this.EvaluateOperator(right, cell);
					break;

				case FormulaFlags.const_3:
					rightValue = this.EvaluateFunction(right, cell);
					break;
			}
			// When the worksheet's method_8().method_97() is set, text operands are replaced by
			// 0.0, so text "abc" against 0 reaches smethod_5 as 0.0 against 0.
			if ((cell != null) && cell.GetWorksheet().method_8().method_97())
			{
				if ((leftValue != null) && (leftValue is string))
				{
					leftValue = 0.0;
				}
				if ((rightValue != null) && (rightValue is string))
				{
					rightValue = 0.0;
				}
			}
			return ArithmeticHelper.smethod_5(this.Context, leftValue, rightValue, true);
		}
		FormulaNode operand = (FormulaNode) node.method_8()[0];
		switch (operand.method_12())
		{
			case FormulaFlags.const_1:
				return ValueConverter.smethod_31(this.EvaluateToken(operand, cell), this.Context.Options().method_1());

			case FormulaFlags.const_2:
				return this.EvaluateOperator(operand, cell);

			case FormulaFlags.const_3:
				return this.EvaluateFunction(operand, cell);
		}
		return null;
	}

	/// <summary>
	/// When method_10()[0] is 4, both operands go to ArithmeticHelper.smethod_5 with false.
	/// Otherwise the single operand is negated: empty and false give 0, true gives -1, and doubles
	/// change sign. Dates are converted by DateConverter.smethod_15 and negated, and text is
	/// negated only when StringHelper.smethod_24 accepts it.
	/// </summary>
	private object EvaluateNegation(FormulaNode node, Cell cell)
	{
		if (node.method_10()[0] == 4)
		{
			FormulaNode left = (FormulaNode) node.method_8()[0];
			FormulaNode right = (FormulaNode) node.method_8()[1];
			object leftValue = null;
			switch (left.method_12())
			{
				case FormulaFlags.const_1:
					leftValue = this.EvaluateToken(left, cell);
					break;

				case FormulaFlags.const_2:
					leftValue = this.EvaluateOperator(left, cell);
					break;

				case FormulaFlags.const_3:
					leftValue = this.EvaluateFunction(left, cell);
					break;
			}
			object rightValue = null;
			switch (right.method_12())
			{
				case FormulaFlags.const_1:
					rightValue = this.EvaluateToken(right, cell);
					break;

				case FormulaFlags.const_2:
					rightValue = this.EvaluateOperator(right, cell);
					break;

				case FormulaFlags.const_3:
					rightValue = this.EvaluateFunction(right, cell);
					break;
			}
			return ArithmeticHelper.smethod_5(this.Context, leftValue, rightValue, false);
		}
		FormulaNode operand = (FormulaNode) node.method_8()[0];
		switch (operand.method_12())
		{
			case FormulaFlags.const_1:
			{
				object tokenValue = this.EvaluateToken(operand, cell);
				if (tokenValue == null)
				{
					return 0.0;
				}
				if (tokenValue is FormulaError)
				{
					return tokenValue;
				}
				switch (Type.GetTypeCode(tokenValue.GetType()))
				{
					case TypeCode.Boolean:
						if (!((bool) tokenValue))
						{
							return 0.0;
						}
						return -1.0;

					case TypeCode.Double:
						return (-1.0 * Convert.ToDouble(tokenValue));

					case TypeCode.DateTime:
						return (-1.0 * DateConverter.smethod_15((DateTime) tokenValue, this.Context.Options().method_1()));

					case TypeCode.String:
						if (!StringHelper.smethod_24((string) tokenValue))
						{
							return FormulaError.const_8;
						}
						return (-1.0 * double.Parse((string) tokenValue));
				}
				// Only object[][] arrays are negated element by element; any other type gives
				// const_8. Null elements stay null, and text elements become const_8 because array
				// elements are not parsed.
				if (!(tokenValue is object[][]))
				{
					return FormulaError.const_8;
				}
				// Each array element is negated in the converted copy, and an unsupported element
				// becomes an error. The converted copy is returned.
				tokenValue = ArrayConverter.smethod_0((object[][]) tokenValue);
				foreach (object[] row in (object[][]) tokenValue)
				{
					for (int i = 0; i < row.Length; i++)
					{
						object item = row[i];
						if (item != null)
						{
							switch (Type.GetTypeCode(item.GetType()))
							{
								case TypeCode.Boolean:
									if (!((bool) item))
									{
										row[i] = 0.0;
										continue;
									}
									row[i] = -1.0;
									continue;

								case TypeCode.Double:
									row[i] = -1.0 * Convert.ToDouble(item);
									continue;

								case TypeCode.DateTime:
									row[i] = -1.0 * DateConverter.smethod_15((DateTime) item, this.Context.Options().method_1());
									continue;
							}
							row[i] = FormulaError.const_8;
						}
					}
				}
				return tokenValue;
			}
			case FormulaFlags.const_2:
			{
				object operatorValue = this.EvaluateOperator(operand, cell);
				if (operatorValue == null)
				{
					return 0.0;
				}
				if (operatorValue is FormulaError)
				{
					return operatorValue;
				}
				switch (Type.GetTypeCode(operatorValue.GetType()))
				{
					case TypeCode.Boolean:
						if (!((bool) operatorValue))
						{
							return 0;
						}
						return -1.0;

					case TypeCode.Double:
						return (-1.0 * Convert.ToDouble(operatorValue));

					case TypeCode.DateTime:
						return (-1.0 * DateConverter.smethod_15((DateTime) operatorValue, this.Context.Options().method_1()));

					case TypeCode.String:
						if (!StringHelper.smethod_24((string) operatorValue))
						{
							return FormulaError.const_8;
						}
						return (-1.0 * double.Parse((string) operatorValue));
				}
				// An operator's array result is negated only when HasSumProductAncestor(operand)
				// is true; otherwise it gives const_8 like any other unsupported type.
				if (!(operatorValue is object[][]) || !this.HasSumProductAncestor(operand))
				{
					return FormulaError.const_8;
				}
				operatorValue = ArrayConverter.smethod_0((object[][]) operatorValue);
				foreach (object[] row in (object[][]) operatorValue)
				{
					for (int j = 0; j < row.Length; j++)
					{
						object item = row[j];
						if (item != null)
						{
							switch (Type.GetTypeCode(item.GetType()))
							{
								case TypeCode.Boolean:
									if (!((bool) item))
									{
										row[j] = 0.0;
										continue;
									}
									row[j] = -1.0;
									continue;

								case TypeCode.Double:
									row[j] = -1.0 * Convert.ToDouble(item);
									continue;

								case TypeCode.DateTime:
									row[j] = -1.0 * DateConverter.smethod_15((DateTime) item, this.Context.Options().method_1());
									continue;
							}
							row[j] = FormulaError.const_8;
						}
					}
				}
				return operatorValue;
			}
			case FormulaFlags.const_3:
			{
				object functionValue = this.EvaluateFunction(operand, cell);
				if (functionValue == null)
				{
					return 0.0;
				}
				if (functionValue is FormulaError)
				{
					return functionValue;
				}
				// A function result is negated only when it is a boolean or a double; dates, text
				// and arrays all give const_8.
				switch (Type.GetTypeCode(functionValue.GetType()))
				{
					case TypeCode.Boolean:
						if (!((bool) functionValue))
						{
							return 0;
						}
						return -1.0;

					case TypeCode.Double:
						return (-1.0 * Convert.ToDouble(functionValue));

					case TypeCode.String:
						return FormulaError.const_8;
				}
				return FormulaError.const_8;
			}
		}
		return null;
	}

	/// <summary>
	/// Both operands are evaluated before either is checked. An empty left side counts as 0 and an
	/// empty right side returns 0 at once. An array on either side sends both raw values to
	/// ArrayHelper.smethod_3 before any scalar conversion, while scalars are converted by
	/// smethod_31 and multiplied.
	/// </summary>
	private object EvaluateMultiplication(FormulaNode node, Cell cell)
	{
		FormulaNode left = (FormulaNode) node.method_8()[0];
		FormulaNode right = (FormulaNode) node.method_8()[1];
		object leftValue = null;
		switch (left.method_12())
		{
			case FormulaFlags.const_1:
				leftValue = this.EvaluateToken(left, cell);
				break;

			case FormulaFlags.const_2:
				leftValue = this.EvaluateOperator(left, cell);
				break;

			case FormulaFlags.const_3:
				leftValue = this.EvaluateFunction(left, cell);
				break;
		}
		object rightValue = null;
		switch (right.method_12())
		{
			case FormulaFlags.const_1:
				rightValue = this.EvaluateToken(right, cell);
				break;

			case FormulaFlags.const_2:
				rightValue = this.EvaluateOperator(right, cell);
				break;

			case FormulaFlags.const_3:
				rightValue = this.EvaluateFunction(right, cell);
				break;
		}
		if (leftValue == null)
		{
			leftValue = 0.0;
		}
		else
		{
			if (leftValue is Array)
			{
				return ArrayHelper.smethod_3(this.Context, leftValue, rightValue);
			}
			leftValue = ValueConverter.smethod_31(leftValue, this.Context.Options().method_1());
		}
		if (leftValue is FormulaError)
		{
			return leftValue;
		}
		if (rightValue == null)
		{
			return 0.0;
		}
		if (rightValue is Array)
		{
			return ArrayHelper.smethod_3(this.Context, leftValue, rightValue);
		}
		rightValue = ValueConverter.smethod_31(rightValue, this.Context.Options().method_1());
		if (rightValue is FormulaError)
		{
			return rightValue;
		}
		double factor1 = (double) leftValue;
		double factor2 = (double) rightValue;
		double value = factor1 * factor2;
		// Products within the range decimal can hold are rounded through decimal.
		// Convert.ToDecimal(double) keeps 15 significant digits, so 0.1 * 3 = 0.30000000000000004
		// comes back as 0.3. Larger products skip this step, because Convert.ToDecimal would throw
		// OverflowException for them.
		if (System.Math.Abs(value) < 7.922816251426434E+28)
		{
			value = (double) Convert.ToDecimal(value);
		}
		return value;
	}

	/// <summary>
	/// The left operand is checked for an error before the right one is evaluated. An empty left
	/// side counts as 0, while an empty right side gives const_0. Two scalars go to
	/// ArithmeticHelper.smethod_7, and an array on either side sends both values to
	/// ArrayHelper.smethod_4.
	/// </summary>
	private object EvaluateAddition(FormulaNode node, Cell cell)
	{
		FormulaNode left = (FormulaNode) node.method_8()[0];
		FormulaNode right = (FormulaNode) node.method_8()[1];
		object leftValue = null;
		switch (left.method_12())
		{
			case FormulaFlags.const_1:
				leftValue = this.EvaluateToken(left, cell);
				break;

			case FormulaFlags.const_2:
				leftValue = this.EvaluateOperator(left, cell);
				break;

			case FormulaFlags.const_3:
				leftValue = this.EvaluateFunction(left, cell);
				break;
		}
		if (leftValue == null)
		{
			leftValue = 0.0;
		}
		else if (leftValue is FormulaError)
		{
			return leftValue;
		}
		object rightValue = null;
		switch (right.method_12())
		{
			case FormulaFlags.const_1:
				rightValue = this.EvaluateToken(right, cell);
				break;

			case FormulaFlags.const_2:
				rightValue = this.EvaluateOperator(right, cell);
				break;

			case FormulaFlags.const_3:
				rightValue = this.EvaluateFunction(right, cell);
				break;
		}
		if (rightValue == null)
		{
			return FormulaError.const_0;
		}
		if (rightValue is FormulaError)
		{
			return rightValue;
		}
		if (!(leftValue is Array) && !(rightValue is Array))
		{
			return ArithmeticHelper.smethod_7(this.Context, leftValue, rightValue);
		}
		return ArrayHelper.smethod_4(this.Context, leftValue, rightValue);
	}

	/// <summary>
	/// Builds a fraction of a day from hour, minute and second arguments. Each is converted by
	/// smethod_31 and truncated to int by NumberConverter.smethod_1, or, if it is a DateTime,
	/// replaced by its own Hour, Minute or Second according to its position. Any other type gives
	/// const_8.
	/// </summary>
	private object EvaluateTime(FormulaNode node, Cell cell)
	{
		object[] parts = new object[3];
		for (int index = 0; index < 3; index++)
		{
			FormulaNode argument = (FormulaNode) node.method_8()[index];
			parts[index] = this.Evaluate(argument, cell);
			parts[index] = ValueConverter.smethod_31(parts[index], this.Context.Options().method_1());
			if (parts[index] is FormulaError)
			{
				return parts[index];
			}
			switch (Type.GetTypeCode(parts[index].GetType()))
			{
				case TypeCode.Double:
					parts[index] = (int) NumberConverter.smethod_1(parts[index]);
					break;

				case TypeCode.DateTime:
					switch (index)
					{
						case 0:
							parts[0] = ((DateTime) parts[0]).Hour;
							break;

						case 1:
							parts[1] = ((DateTime) parts[1]).Minute;
							break;

						case 2:
							parts[2] = ((DateTime) parts[2]).Second;
							break;
					}
					break;

				default:
					return FormulaError.const_8;
			}
		}
		int hours = (int) parts[0];
		int minutes = (int) parts[1];
		int seconds = (int) parts[2];
		// Overflow carries upward. Hours 1, minutes 90 and seconds 75 become minutes 91 and
		// seconds 15, then 2 hours and 31 minutes, giving (7200 + 1860 + 15) / 86400 = 0.10503….
		// Hours wrap modulo 24, so 25 acts as 1.
		minutes += seconds / 60;
		seconds %= 60;
		int totalHours = hours + (minutes / 60);
		minutes %= 60;
		double time = ((((totalHours % 0x18) * 3600) + (minutes * 60)) + seconds) / 86400.0;
		// C# remainders keep the sign of the dividend, so hours -1 stays -1 after the modulo, the
		// total turns negative and the result is const_5.
		if (time < 0.0)
		{
			return FormulaError.const_5;
		}
		return time;
	}

	/// <summary>
	/// Cuts a number toward zero at a number of decimal places, taken from an optional second
	/// argument truncated to int and defaulting to 0. Zero returns at once. With 0 places,
	/// negatives use Ceiling and positives Floor, so -2.7 gives -2.
	/// </summary>
	private object EvaluateTruncate(FormulaNode node, Cell cell)
	{
		int digits = 0;
		FormulaNode numberNode = (FormulaNode) node.method_8()[0];
		object numberValue = this.Evaluate(numberNode, cell);
		numberValue = ValueConverter.smethod_31(numberValue, this.Context.Options().method_1());
		if (numberValue is FormulaError)
		{
			return numberValue;
		}
		object digitsValue = null;
		if (node.method_8().Count == 2)
		{
			digitsValue = this.Evaluate((FormulaNode) node.method_8()[1], cell);
			digitsValue = ValueConverter.smethod_31(digitsValue, this.Context.Options().method_1());
			if (digitsValue is FormulaError)
			{
				return digitsValue;
			}
		}
		double number = (double) numberValue;
		if (number == 0.0)
		{
			return number;
		}
		if (digitsValue != null)
		{
			digits = (int) NumberConverter.smethod_1(digitsValue);
		}
		if (digits == 0)
		{
			if (number <= 0.0)
			{
				return System.Math.Ceiling(number);
			}
			return System.Math.Floor(number);
		}
		if (digits > 0)
		{
			// For positive places the kept digits are read from the invariant-culture text of the
			// absolute value. For example, -3.14159 with 2 places reads "3.14159", adds 1/10 and
			// 4/100 to 3 and returns -3.14. If the text has no more decimals than requested, the
			// number is returned unchanged.
			double absolute = System.Math.Abs(number);
			string input = absolute.ToString(CultureInfo.InvariantCulture);
			if (input.IndexOf('E') == -1)
			{
				int index = input.IndexOf('.');
				if ((index != -1) && ((index + digits) < input.Length))
				{
					double truncated = System.Math.Floor(absolute);
					double divisor = 10.0;
					for (int i = 1; i <= digits; i++)
					{
						truncated += (input[i + index] - '0') / divisor;
						divisor *= 10.0;
					}
					if (number > 0.0)
					{
						return truncated;
					}
					return -truncated;
				}
				return number;
			}
		}
		// Text in exponent form and negative places fall through to scaling: 1234.5 with -2 places
		// uses scale 0.01, Floor(12.345) = 12, and 12 / 0.01 = 1200. digits is clamped to 0 only
		// after scale is computed, because Math.Round rejects a negative digit count.
		double scale = System.Math.Pow(10.0, (double) digits);
		if (digits < 0)
		{
			digits = 0;
		}
		if (number > 0.0)
		{
			return System.Math.Round((double) (System.Math.Floor((double) (number * scale)) / scale), digits);
		}
		return System.Math.Round((double) (System.Math.Ceiling((double) (number * scale)) / scale), digits);
	}

	/// <summary>
	/// Returns the first argument's ToString() text in upper or lower case, as chosen by toUpper,
	/// using the current culture's rules. An empty argument gives an empty string, errors pass
	/// through, and a number comes back as text.
	/// </summary>
	private object EvaluateCase(FormulaNode node, Cell cell, bool toUpper)
	{
		FormulaNode textNode = (FormulaNode) node.method_8()[0];
		object text = this.Evaluate(textNode, cell);
		if (text == null)
		{
			return "";
		}
		if (text is FormulaError)
		{
			return text;
		}
		if (toUpper)
		{
			return text.ToString().ToUpper();
		}
		return text.ToString().ToLower();
	}

	/// <summary>
	/// An empty argument gives an empty string and errors pass through. An array is trimmed in
	/// place: every non-null element is replaced by its trimmed ToString() text, so numbers in it
	/// become strings, and the same array is returned. A scalar is converted by
	/// ValueConverter.smethod_29 and, unless that gives an error, handed as a string to
	/// TextFunctions.smethod_0.
	/// </summary>
	private object EvaluateTrim(FormulaNode node, Cell cell)
	{
		FormulaNode textNode = (FormulaNode) node.method_8()[0];
		object text = this.Evaluate(textNode, cell);
		if (text == null)
		{
			return "";
		}
		if (text is FormulaError)
		{
			return text;
		}
		if (text is Array rows)
		{
			for (int i = 0; i < rows.Length; i++)
			{
				// Each element of the outer array is cast to Array, so a jagged array of rows is
				// expected; a null row is skipped.
				Array row = (Array) rows.GetValue(i);
				if (row != null)
				{
					for (int j = 0; j < row.Length; j++)
					{
						object item = row.GetValue(j);
						if (item != null)
						{
							row.SetValue(item.ToString().Trim(), j);
						}
					}
				}
			}
			return rows;
		}
		text = ValueConverter.smethod_29(text);
		if (text is FormulaError)
		{
			return text;
		}
		return TextFunctions.smethod_0((string) text);
	}

	/// <summary>
	/// An empty argument yields 0. Text has every comma removed before StringHelper.smethod_46
	/// reads it, so "1,234" is read as "1234" and "," becomes empty text, giving const_8. A result
	/// that is still a string also gives const_8. Booleans give const_8, and every other type,
	/// including numbers, dates, errors and arrays, is returned as evaluated.
	/// </summary>
	private object EvaluateNumberValue(FormulaNode node, Cell cell)
	{
		FormulaNode textNode = (FormulaNode) node.method_8()[0];
		object value = this.Evaluate(textNode, cell);
		if (value == null)
		{
			return 0.0;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.String:
			{
				string str = value.ToString().Replace(",", null);
				if ((str == null) || (str == ""))
				{
					return FormulaError.const_8;
				}
				value = StringHelper.smethod_46(str, true);
				if (value is string)
				{
					return FormulaError.const_8;
				}
				return value;
			}
			case TypeCode.Boolean:
				return FormulaError.const_8;
		}
		return value;
	}
}

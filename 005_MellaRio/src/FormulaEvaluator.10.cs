/*
 * Evaluates a group of spreadsheet functions over a parsed formula tree. Each method takes its
 * argument nodes from the FormulaNode and evaluates them recursively through Evaluate with the
 * same cell. It then turns the results into numbers, vectors or matrices with ValueConverter,
 * using the 1904 date option from Context, and passes them to helper classes for the arithmetic. A
 * FormulaError is returned in place of a result, and the first one met usually stops any further
 * argument evaluation. The regression-style methods follow a shared path: flatten the known-y
 * matrix row by row, default known-x to 1..n, reshape by transposing where needed, then fit.
 */
using System;

internal partial class FormulaEvaluator {
	/// <summary>
	/// Gathers numbers from every argument into one list, then dispatches on the function name: GCD
	/// goes to GcdOfArray, LCM to ArithmeticFunctions.MultinomialCoefficient, MEDIAN is computed
	/// here, and any other name yields #NAME?.
	/// </summary>
	private object EvaluateSeriesFunction(FormulaNode node, Cell cell) {
		System.Collections.ArrayList values = new System.Collections.ArrayList();
		for (int i = 0; i < node.GetArguments().Count; i++) {
			FormulaNode argument = (FormulaNode)node.GetArguments()[i];
			object result = this.Evaluate(argument, cell);
			// Null argument results are skipped, so empty arguments add no numbers.
			if (result != null) {
				// CollectNumbers appends to values and returns an error when an argument cannot
				// contribute; that error ends evaluation before later arguments are read.
				result = ValueConverter.CollectNumbers(values, result, cell, this.Context.Options().IsDate1904());
				if (result != null && result is FormulaError) {
					return result;
				}
			}
		}
		// The unboxing cast below relies on CollectNumbers adding only boxed doubles; any other
		// entry would throw.
		double[] numbers = new double[values.Count];
		for (int j = 0; j < numbers.Length; j++) {
			numbers[j] = (double)values[j];
		}
		string functionName = node.GetFunctionName();
		if (functionName == "GCD") {
			return ArithmeticFunctions.GcdOfArray(numbers);
		}
		if (!(functionName == "LCM")) {
			if (!(functionName == "MEDIAN")) {
				return FormulaError.Name;
			}
			// Median works on the list, not the copied array. Example: {5,1,3,9} sorts to
			// {1,3,5,9}; count 4 is even, so indexes 1 and 2 give (3+5)/2 = 4. {3,1,2} sorts to
			// {1,2,3} and index 1 gives 2.
			int count = values.Count;
			// With no numbers collected there is no middle value, so the result is #NUM!.
			if (count == 0) {
				return FormulaError.Number;
			}
			values.Sort();
			if (count % 2 == 0) {
				double lower = (double)values[count / 2 - 1];
				double upper = (double)values[count / 2];
				return (lower + upper) / 2.0;
			}
			return values[count / 2];
		} else {
			return ArithmeticFunctions.MultinomialCoefficient(numbers);
		}
	}

	/// <summary>
	/// Needs two arguments. Two arrays of the same shape are paired element by element and passed
	/// to ArrayHelper2.Correlation. Two scalars are only converted, so that a conversion error can
	/// surface; a valid scalar pair still gives #DIV/0!.
	/// </summary>
	private object EvaluateCorrelation(FormulaNode node, Cell cell) {
		FormulaNode firstNode = (FormulaNode)node.GetArguments()[0];
		object first = this.Evaluate(firstNode, cell);
		// A null first or second argument yields #VALUE! rather than being treated as empty.
		if (first == null) {
			return FormulaError.Value;
		}
		FormulaNode secondNode = (FormulaNode)node.GetArguments()[1];
		object second = this.Evaluate(secondNode, cell);
		if (second == null) {
			return FormulaError.Value;
		}
		if (first is System.Array) {
			// An array paired with a scalar gives #N/A, whichever side holds the array.
			if (!(second is System.Array)) {
				return FormulaError.NotAvailable;
			}
			System.Array firstArray = (System.Array)first;
			System.Array secondArray = (System.Array)second;
			if (!ArrayHelper.HaveSameShape(firstArray, secondArray)) {
				return FormulaError.NotAvailable;
			}
			System.Collections.ArrayList xValues = new System.Collections.ArrayList();
			System.Collections.ArrayList yValues = new System.Collections.ArrayList();
			// CollectNumericPairs fills xValues and yValues in step; a non-null return is an error
			// that is passed straight back.
			object error = ArrayHelper.CollectNumericPairs(this.Context, firstArray, secondArray, xValues, yValues);
			if (error != null) {
				return error;
			}
			// One pair or none cannot give a correlation, so the result is #DIV/0!.
			if (xValues.Count < 2) {
				return FormulaError.DivideByZero;
			}
			return ArrayHelper2.Correlation(xValues, yValues);
		} else {
			// The first scalar is converted before the second is checked for being an array, so a
			// conversion error in the first argument takes precedence over #N/A.
			first = ValueConverter.ToNumber(first, this.Context.Options().IsDate1904());
			if (first is FormulaError) {
				return first;
			}
			if (second is System.Array) {
				return FormulaError.NotAvailable;
			}
			second = ValueConverter.ToNumber(second, this.Context.Options().IsDate1904());
			if (second is FormulaError) {
				return second;
			}
			return FormulaError.DivideByZero;
		}
	}

	/// <summary>
	/// Resolves both arguments to double vectors through ResolveVector and returns the
	/// ArrayHelper2.Pearson result. A null vector makes the whole result null, and unequal lengths
	/// give #N/A.
	/// </summary>
	private object EvaluateSumProduct(FormulaNode node, Cell cell) {
		FormulaNode xNode = (FormulaNode)node.GetArguments()[0];
		double[] xValues = this.ResolveVector(xNode, cell);
		if (xValues == null) {
			return null;
		}
		FormulaNode yNode = (FormulaNode)node.GetArguments()[1];
		double[] yValues = this.ResolveVector(yNode, cell);
		if (yValues == null) {
			return null;
		}
		if (xValues.Length != yValues.Length) {
			return FormulaError.NotAvailable;
		}
		return ArrayHelper2.Pearson(xValues, yValues);
	}

	/// <summary>
	/// Both operands are evaluated before the comparison, with no short-circuit.
	/// BinomialFunctions.Compare receives the options so it can apply workbook-wide settings.
	/// </summary>
	private object EvaluateComparisonOperator(FormulaNode node, Cell cell) {
		object left = this.Evaluate((FormulaNode)node.GetArguments()[0], cell);
		object right = this.Evaluate((FormulaNode)node.GetArguments()[1], cell);
		return BinomialFunctions.Compare(left, right, this.Context.Options());
	}

	/// <summary>
	/// Reads four required numeric arguments and two optional ones in order, then passes all six to
	/// FinanceFunctions.CumulativePrincipal. Any conversion result that is not a double is returned
	/// unchanged.
	/// </summary>
	private object EvaluateBetaDistribution(FormulaNode node, Cell cell) {
		int count = node.GetArguments().Count;
		object value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[0], cell), this.Context.Options().IsDate1904());
		if (!(value is double)) {
			return value;
		}
		double value1 = (double)value;
		value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[1], cell), this.Context.Options().IsDate1904());
		if (!(value is double)) {
			return value;
		}
		double value2 = (double)value;
		value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[2], cell), this.Context.Options().IsDate1904());
		if (!(value is double)) {
			return value;
		}
		double value3 = (double)value;
		// The second value must be at least 1 and no greater than the third. The negated <= also
		// rejects NaN. Example: 1 and 12 pass, while 0 and 12 give #NUM!. This check runs before
		// the fourth argument is evaluated, so an error in that argument is never reported when
		// the range fails.
		if (value2 < 1.0 || !(value2 <= value3)) {
			return FormulaError.Number;
		}
		value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[3], cell), this.Context.Options().IsDate1904());
		if (!(value is double)) {
			return value;
		}
		double value4 = (double)value;
		// Missing fifth and sixth arguments default to 0.
		double value5 = 0.0;
		double value6 = 0.0;
		if (count > 4) {
			value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[4], cell), this.Context.Options().IsDate1904());
			if (!(value is double)) {
				return value;
			}
			value5 = (double)value;
			if (count > 5) {
				value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[5], cell), this.Context.Options().IsDate1904());
				if (!(value is double)) {
					return value;
				}
				value6 = (double)value;
				// Any nonzero sixth argument is reduced to the flag 1. Example: 7 becomes 1, and 0
				// stays 0.
				if (value6 != 0.0) {
					value6 = 1.0;
				}
			}
		}
		return FinanceFunctions.CumulativePrincipal(value1, value2, value3, value4, value5, value6);
	}

	/// <summary>
	/// Multiplies every numeric value found in the arguments, including numbers nested inside
	/// two-level arrays. A factor of exactly zero returns the integer 0 at once, so errors in later
	/// arguments are not seen.
	/// </summary>
	private object EvaluateProduct(FormulaNode node, Cell cell) {
		double product = 1.0;
		// Stays true until some factor has been multiplied in; it distinguishes "no numbers" from
		// a genuine product.
		bool isEmpty = true;
		for (int i = 0; i < node.GetArguments().Count; i++) {
			FormulaNode argument = (FormulaNode)node.GetArguments()[i];
			object value = this.Evaluate(argument, cell);
			if (value != null) {
				if (value is FormulaError) {
					return value;
				}
				switch (System.Type.GetTypeCode(value.GetType())) {
				// Decimal and single values are ignored and contribute no factor.
				case System.TypeCode.Decimal:
				case System.TypeCode.Single:
					break;
				case System.TypeCode.Double:
				{
					double factor = (double)value;
					if (factor == 0.0) {
						return 0;
					}
					product *= factor;
					if (isEmpty) {
						isEmpty = false;
					}
					break;
				}
				case System.TypeCode.DateTime:
				{
					// A date counts as its serial number under the workbook's 1904 setting.
					double factor = DateConverter.ToSerialNumber((System.DateTime)value, this.Context.Options().IsDate1904());
					if (factor == 0.0) {
						return 0;
					}
					product *= factor;
					if (isEmpty) {
						isEmpty = false;
					}
					break;
				}
				case System.TypeCode.String:
					// Text counts only when the argument node's first token is 23; text from any
					// other argument kind is ignored.
					if (argument.GetTokens()[0] == 23) {
						// Numeric text is parsed and multiplied in; non-numeric text gives
						// #VALUE!.
						if (StringHelper.IsNumeric((string)value)) {
							// If parsing throws despite the IsNumeric check, the exception is
							// swallowed and the text adds no factor.
							try {
								product *= double.Parse((string)value);
								if (isEmpty)
								{
									isEmpty = false;
								}
							}
							catch {
							}
							break;
						}
						return FormulaError.Value;
					}
					break;
				default:
					// Each array element is cast to an inner array and walked as rows. Inside it,
					// only doubles and dates count and errors are returned; text, booleans and
					// other values are skipped.
					if (value is System.Array) {
						System.Array rows = (System.Array)value;
						for (int j = 0; j < rows.Length; j++) {
							System.Array row = (System.Array)rows.GetValue(j);
							for (int k = 0; k < row.Length; k++) {
								value = row.GetValue(k);
								if (value != null) {
									if (value is FormulaError) {
										return value;
									}
									switch (System.Type.GetTypeCode(value.GetType())) {
									case System.TypeCode.Double:
									{
										double factor = (double)value;
										if (factor == 0.0) {
											return 0;
										}
										product *= factor;
										if (isEmpty) {
											isEmpty = false;
										}
										break;
									}
									case System.TypeCode.DateTime:
									{
										double factor = DateConverter.ToSerialNumber((System.DateTime)value, this.Context.Options().IsDate1904());
										if (factor == 0.0) {
											return 0;
										}
										product *= factor;
										if (isEmpty) {
											isEmpty = false;
										}
										break;
									}
									}
								}
							}
						}
					}
					break;
				}
			}
		}
		// When nothing numeric was found the result is 0.0, not the starting product 1.0. Example:
		// 2, text from a reference, and 3 give 6, while only ignored text gives 0.0.
		if (isEmpty) {
			return 0.0;
		}
		return product;
	}

	/// <summary>
	/// Follows the same path as EvaluateSumProduct but squares the Pearson result. Example: 0.5
	/// gives 0.25 and -0.8 gives 0.64. An error from Pearson passes through before the cast.
	/// </summary>
	private object EvaluateSumProductSquared(FormulaNode node, Cell cell) {
		FormulaNode xNode = (FormulaNode)node.GetArguments()[0];
		double[] xValues = this.ResolveVector(xNode, cell);
		if (xValues == null) {
			return null;
		}
		FormulaNode yNode = (FormulaNode)node.GetArguments()[1];
		double[] yValues = this.ResolveVector(yNode, cell);
		if (yValues == null) {
			return null;
		}
		if (xValues.Length != yValues.Length) {
			return FormulaError.NotAvailable;
		}
		object result = ArrayHelper2.Pearson(xValues, yValues);
		if (result is FormulaError) {
			return result;
		}
		double coefficient = (double)result;
		return coefficient * coefficient;
	}

	/// <summary>
	/// Evaluates both operands first and lets BinomialFunctions.Calculate apply the operator with
	/// the workbook options.
	/// </summary>
	private object EvaluateArithmeticOperator(FormulaNode node, Cell cell) {
		object left = this.Evaluate((FormulaNode)node.GetArguments()[0], cell);
		object right = this.Evaluate((FormulaNode)node.GetArguments()[1], cell);
		return BinomialFunctions.Calculate(left, right, this.Context.Options());
	}

	/// <summary>
	/// Ranks a number within a range. Two or three arguments are accepted; any other count, or a
	/// null list, throws. The range must be a jagged object array, otherwise #NUM!, and the value
	/// must be a double, otherwise #VALUE!.
	/// </summary>
	private object EvaluateRankOfValue(FormulaNode node, Cell cell) {
		if (node.GetArguments() != null) {
			if (node.GetArguments().Count == 2 || node.GetArguments().Count == 3) {
				FormulaNode valueNode = (FormulaNode)node.GetArguments()[0];
				object value = this.Evaluate(valueNode, cell);
				FormulaNode rangeNode = (FormulaNode)node.GetArguments()[1];
				object range = this.Evaluate(rangeNode, cell);
				if (range is object[][]) {
					object[][] rows = (object[][])range;
					if (value is double) {
						object[] firstRow = rows[0];
						System.Collections.ArrayList numbers = new System.Collections.ArrayList();
						int i;
						for (i = 0; i < rows.Length; i++) {
							// Every row is read using the first row's width, and only double cells
							// are kept.
							for (int j = 0; j < firstRow.Length; j++) {
								object item = rows[i][j];
								if (item is double) {
									numbers.Add(item);
								}
							}
						}
						// The numbers are sorted ascending, so equal values sit together and the
						// first match is the lowest index of a tie.
						numbers.Sort();
						double number = (double)value;
						i = 0;
						while (i < numbers.Count) {
							if ((double)numbers[i] != number) {
								i++;
							} else {
								// The optional third argument is evaluated only once a match is
								// found. A non-double gives #VALUE!. A value that truncates to 0
								// (for example 0.5) ranks descending; any other value ranks
								// ascending as i + 1.
								if (node.GetArguments().Count == 3) {
									FormulaNode orderNode = (FormulaNode)node.GetArguments()[2];
									object order = this.Evaluate(orderNode, cell);
									if (!(order is double)) {
										return FormulaError.Value;
									}
									if ((int)NumberConverter.ToDouble(order) == 0) {
										i++;
										// Skipping past the tied values leaves i after the last
										// equal entry, and count - i + 1 is the descending rank.
										// Example: {1,3,3,7} with value 3 stops at i = 3, giving 4
										// - 3 + 1 = 2; the ascending rank would be 1 + 1 = 2.
										while (i < numbers.Count && (double)numbers[i] == number) {
											i++;
										}
										return (double)(numbers.Count - i + 1);
									}
									return (double)(i + 1);
								} else {
									i++;
									while (i < numbers.Count && (double)numbers[i] == number) {
										i++;
									}
									return (double)(numbers.Count - i + 1);
								}
							}
						}
						// The value does not occur among the numeric cells of the range, so the
						// result is #N/A.
						return FormulaError.NotAvailable;
					}
					return FormulaError.Value;
				}
				return FormulaError.Number;
			}
		}
		// The message names the parent of the cell's worksheet and the cell address.
		throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetParent().GetName() + ":" + cell.GetAddress());
	}

	/// <summary>
	/// Validates that there are 3 to 6 arguments, converts each to a number, and calls
	/// FinanceFunctions.InterestPortion. The fifth argument becomes a 0/1 flag, and the sixth is a
	/// guess that defaults to 0.1. The order in which arguments are evaluated decides which
	/// conversion error is reported.
	/// </summary>
	private object EvaluateFinancialFunction(FormulaNode node, Cell cell) {
		int count = node.GetArguments().Count;
		if (node.GetArguments() == null || count < 3 || count > 6) {
			throw new FormulaException(ErrorCode2.InvalidFormula, "Invalid formula in " + cell.GetWorksheet().GetParent().GetName() + ":" + cell.GetAddress());
		}
		object value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[0], cell), this.Context.Options().IsDate1904());
		if (value is double) {
			double value1 = (double)value;
			double value2 = 0.0;
			double value4 = 0.0;
			bool hasFourth = false;
			value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[1], cell), this.Context.Options().IsDate1904());
			if (value is double) {
				value2 = (double)value;
				// When the second value is non-negative and a fourth argument exists, the fourth
				// is evaluated before the third. Its error then wins over one in the third
				// argument.
				if (value2 >= 0.0 && count > 3) {
					value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[3], cell), this.Context.Options().IsDate1904());
					if (value is double) {
						value4 = (double)value;
						hasFourth = true;
					}
					else {
						return value;
					}
				}
				double value3 = 0.0;
				value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[2], cell), this.Context.Options().IsDate1904());
				if (value is double) {
					value3 = (double)value;
					// hasFourth prevents the fourth argument from being evaluated twice.
					if (count > 3 && !hasFourth) {
						value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[3], cell), this.Context.Options().IsDate1904());
						if (value is double) {
							value4 = (double)value;
						}
						else {
							return value;
						}
					}
					double value5 = 0.0;
					if (count > 4) {
						value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[4], cell), this.Context.Options().IsDate1904());
						if (value is double) {
							value5 = (double)value;
							// Any nonzero fifth value is reduced to the flag 1.
							if (value5 != 0.0) {
								value5 = 1.0;
							}
						}
						else {
							return value;
						}
					}
					double guess = 0.1;
					if (count > 5) {
						value = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[5], cell), this.Context.Options().IsDate1904());
						if (value is double) {
							guess = (double)value;
							// A zero guess is replaced by the default 0.1.
							if (guess == 0.0) {
								guess = 0.1;
							}
						}
						else {
							return value;
						}
					}
					// A zero first value gives #NUM!, but only after all arguments are converted,
					// so argument errors are reported first. A guess at or below -1 then gives
					// #VALUE!.
					if (value1 == 0.0) {
						return FormulaError.Number;
					}
					if (guess <= -1.0) {
						return FormulaError.Value;
					}
					return FinanceFunctions.InterestPortion(value1, value2, value3, value4, value5, guess);
				}
				// The remaining returns pass back a conversion result that was not a double, which
				// is an error.
				return value;
			}
			return value;
		}
		return value;
	}

	/// <summary>
	/// Takes known y from the second argument and known x from the first. It builds a 7-row table
	/// whose width equals the number of x columns: a title row, coefficient labels, coefficients,
	/// "Intercept", the intercept, "Std Error", and regression[2][1]. Cells not assigned stay null.
	/// A non-array y gives null.
	/// </summary>
	private object EvaluateRegressionStatistics(FormulaNode node, Cell cell) {
		FormulaNode argument = (FormulaNode)node.GetArguments()[1];
		object value = this.Evaluate(argument, cell);
		if (value == null) {
			return null;
		}
		if (value is System.Array) {
			double[][] matrix = ValueConverter.ToDoubleMatrix(value, this.Context.Options().IsDate1904());
			double[] row = matrix[0];
			int rowCount = matrix.Length;
			int columnCount = row.Length;
			// The y matrix is flattened row by row. Example: in a 2x3 matrix, element (1,2) lands
			// at 1*3+2 = 5.
			double[] knownY = new double[rowCount * columnCount];
			for (int i = 0; i < rowCount; i++) {
				row = matrix[i];
				for (int j = 0; j < columnCount; j++) {
					knownY[i * columnCount + j] = row[j];
				}
			}
			argument = (FormulaNode)node.GetArguments()[0];
			double[][] knownX = ValueConverter.ToDoubleMatrix(this.Evaluate(argument, cell), this.Context.Options().IsDate1904());
			object[][] regression = ArrayHelper2.LinearRegression(knownY, knownX);
			object[][] result = new object[7][];
			int variableCount = knownX[0].Length;
			for (int k = 0; k < 7; k++) {
				result[k] = new object[variableCount];
				if (k == 0) {
					// The title includes the column count. Example: two x columns give "Regressn
					// Array ... 7 Rows x 2 Columns".
					result[0][0] = "Regressn Array ... 7 Rows x " + variableCount.ToString() + " Columns";
				}
				else {
					if (k == 1) {
						for (int l = 0; l < variableCount; l++) {
							result[1][l] = "X(" + (l + 1).ToString() + ") Coefficient";
						}
					}
					else {
						if (k == 2) {
							for (int m = 0; m < variableCount; m++) {
								// The coefficients are read in reverse from regression row 0, and
								// the intercept follows them at index variableCount. Example: with
								// 2 variables, result[2] = {regression[0][1], regression[0][0]}
								// and the intercept comes from regression[0][2].
								result[2][m] = regression[0][variableCount - m - 1];
							}
						}
						else {
							if (k == 3) {
								result[3][0] = "Intercept";
							}
							else {
								if (k == 4) {
									result[4][0] = regression[0][variableCount];
								}
								else {
									if (k == 5) {
										result[5][0] = "Std Error";
									}
									else {
										if (k == 6) {
											result[6][0] = regression[2][1];
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}
		return null;
	}

	/// <summary>
	/// Fits ln(y) linearly against x and exponentiates row 0 of the fit. Example: y {2,4,8} with
	/// default x {1,2,3} gives ln(y) = ln2·x + 0, which exponentiates to 2 and 1.
	/// </summary>
	private object EvaluateLogRegression(FormulaNode node, Cell cell) {
		double[][] knownX = null;
		FormulaNode argument = (FormulaNode)node.GetArguments()[0];
		object value = this.Evaluate(argument, cell);
		if (value == null) {
			return null;
		}
		if (value is System.Array) {
			double[][] matrix = ValueConverter.ToDoubleMatrix(value, this.Context.Options().IsDate1904());
			double[] row = matrix[0];
			int rowCount = matrix.Length;
			int columnCount = row.Length;
			double[] knownY = new double[rowCount * columnCount];
			for (int i = 0; i < rowCount; i++) {
				row = matrix[i];
				for (int j = 0; j < columnCount; j++) {
					knownY[i * columnCount + j] = row[j];
				}
			}
			// Every y must be strictly positive, because the log needs it; zero, negatives and NaN
			// give #NUM!. Each value is replaced in place by its natural log.
			for (int k = 0; k < knownY.Length; k++) {
				if (!(knownY[k] > 0.0)) {
					return FormulaError.Number;
				}
				knownY[k] = System.Math.Log(knownY[k]);
			}
			if (node.GetArguments().Count > 1) {
				argument = (FormulaNode)node.GetArguments()[1];
				knownX = ValueConverter.ToDoubleMatrix(this.Evaluate(argument, cell), this.Context.Options().IsDate1904());
			}
			// With no usable known x, a single column 1..n is built, one row per y value.
			if (knownX == null || knownX.Length == 0) {
				knownX = new double[knownY.Length][];
				for (int l = 0; l < knownY.Length; l++) {
					knownX[l] = new double[1];
					knownX[l][0] = (double)(l + 1);
				}
			}
			else {
				// A single row whose length matches y is transposed into one column per
				// observation.
				if (knownX.Length == 1 && knownX[0].Length == knownY.Length) {
					knownX = ArrayHelper2.Transpose(knownX);
				}
			}
			object[][] result = ArrayHelper2.LinearRegression(knownY, knownX);
			for (int m = 0; m < result[0].Length; m++) {
				result[0][m] = System.Math.Exp((double)result[0][m]);
			}
			// Rows 2 to 4 get the text "#N/A" from column 2 onward, filling the statistics cells
			// the fit leaves unused.
			for (int n = 2; n < 5; n++) {
				object[] resultRow = result[n];
				for (int column = 2; column < resultRow.Length; column++) {
					resultRow[column] = "#N/A";
				}
			}
			return result;
		}
		return null;
	}

	/// <summary>
	/// Converts the first two arguments to double arrays, treated as values and weights, and a
	/// required lower bound. With a fourth argument it sums weights in the range from lower to
	/// upper through ComputeWeightedSumInRange; otherwise it asks ComputeWeightAtValue about the
	/// single value. A null array argument makes the result null.
	/// </summary>
	private object EvaluateWeightedSeries(FormulaNode node, Cell cell) {
		object value = this.Evaluate((FormulaNode)node.GetArguments()[0], cell);
		if (value == null) {
			return null;
		}
		object converted = ValueConverter.ToDoubleArray(value, cell, this.Context.Options().IsDate1904(), true);
		if (converted is FormulaError) {
			return converted;
		}
		double[] values = (double[])converted;
		value = this.Evaluate((FormulaNode)node.GetArguments()[1], cell);
		if (value == null) {
			return null;
		}
		object convertedWeights = ValueConverter.ToDoubleArray(value, cell, this.Context.Options().IsDate1904(), true);
		if (convertedWeights is FormulaError) {
			return convertedWeights;
		}
		double[] weights = (double[])convertedWeights;
		object lowerValue = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[2], cell), this.Context.Options().IsDate1904());
		if (lowerValue is FormulaError) {
			return lowerValue;
		}
		// The cast relies on ToNumber producing a double whenever the result is not a
		// FormulaError.
		double lower = (double)lowerValue;
		if (node.GetArguments().Count > 3) {
			object upperValue = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[3], cell), this.Context.Options().IsDate1904());
			if (upperValue is FormulaError) {
				return upperValue;
			}
			double upper = (double)upperValue;
			return DistributionFunctions.ComputeWeightedSumInRange(values, weights, lower, upper);
		}
		else {
			return DistributionFunctions.ComputeWeightAtValue(values, weights, lower);
		}
	}

	private object EvaluateNumericConversion(FormulaNode node, Cell cell) {
		object value = this.Evaluate((FormulaNode)node.GetArguments()[0], cell);
		return NumberHelper.ToNumericValue(value);
	}

	/// <summary>
	/// Returns the character code of the first character of the value's text. Example: "Apple"
	/// gives 65.0, and the number 12 gives 49.0 for '1'. Null or empty text gives #VALUE!.
	/// </summary>
	private object EvaluateFirstCharacter(FormulaNode node, Cell cell) {
		object value = this.Evaluate((FormulaNode)node.GetArguments()[0], cell);
		if (value == null) {
			return FormulaError.Value;
		}
		if (value is FormulaError) {
			return value;
		}
		string text = value.ToString();
		if (text.Length == 0) {
			return FormulaError.Value;
		}
		return (double)text[0];
	}

	private object EvaluateTextConversion(FormulaNode node, Cell cell) {
		object value = this.Evaluate((FormulaNode)node.GetArguments()[0], cell);
		return TextConverter.ToText(value);
	}

	/// <summary>
	/// Converts the two samples to double arrays. Tails and type are truncated to integers, so 2.9
	/// becomes 2. Tails must be 1 or 2 and type 1, 2 or 3, otherwise #NUM!. Errors are returned in
	/// argument order before TTestHelper runs.
	/// </summary>
	private object EvaluateTTest(FormulaNode node, Cell cell) {
		object value = this.Evaluate((FormulaNode)node.GetArguments()[0], cell);
		if (value == null) {
			return null;
		}
		value = ValueConverter.ToDoubleArray(value, cell, this.Context.Options().IsDate1904(), true);
		if (value is FormulaError) {
			return value;
		}
		double[] firstSample = (double[])value;
		value = this.Evaluate((FormulaNode)node.GetArguments()[1], cell);
		if (value == null) {
			return null;
		}
		value = ValueConverter.ToDoubleArray(value, cell, this.Context.Options().IsDate1904(), true);
		if (value is FormulaError) {
			return value;
		}
		double[] secondSample = (double[])value;
		object tailsValue = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[2], cell), this.Context.Options().IsDate1904());
		if (tailsValue is FormulaError) {
			return tailsValue;
		}
		int tails = (int)NumberConverter.ToDouble(tailsValue);
		if (tails != 1 && tails != 2) {
			return FormulaError.Number;
		}
		object typeValue = ValueConverter.ToNumber(this.Evaluate((FormulaNode)node.GetArguments()[3], cell), this.Context.Options().IsDate1904());
		if (typeValue is FormulaError) {
			return typeValue;
		}
		int testType = (int)NumberConverter.ToDouble(typeValue);
		if (testType != 1 && testType != 2 && testType != 3) {
			return FormulaError.Number;
		}
		return TTestHelper.TTest(firstSample, secondSample, tails, testType);
	}

	/// <summary>
	/// The caller's argumentCount sets how many arguments are converted to matrices; each may be
	/// null or an error, and an error ends evaluation. Dispatch is by name (CHITEST, MDETERM,
	/// MINVERSE, MMULT), and any other name returns null. Matrix results are wrapped back into
	/// object matrices.
	/// </summary>
	private object EvaluateMatrixFunction(FormulaNode node, Cell cell, int argumentCount) {
		FormulaNode argument = (FormulaNode)node.GetArguments()[0];
		object value = this.Evaluate(argument, cell);
		value = ValueConverter.ToMatrixOrError(value, this.Context.Options().IsDate1904());
		if (value != null && value is FormulaError) {
			return value;
		}
		object[] arguments = new object[argumentCount];
		arguments[0] = value;
		for (int i = 1; i < argumentCount; i++) {
			argument = (FormulaNode)node.GetArguments()[i];
			value = this.Evaluate(argument, cell);
			value = ValueConverter.ToMatrixOrError(value, this.Context.Options().IsDate1904());
			if (value != null && value is FormulaError) {
				return value;
			}
			arguments[i] = value;
		}
		// The casts rely on ToMatrixOrError returning a double[][] or null whenever the result is
		// not an error.
		double[][] firstMatrix = (double[][])arguments[0];
		double[][] secondMatrix = null;
		if (argumentCount > 1) {
			secondMatrix = (double[][])arguments[1];
		}
		string functionName = node.GetFunctionName();
		if (functionName == "CHITEST") {
			return DistributionFunctions.ComputeChiSquareTest(firstMatrix, secondMatrix);
		}
		if (!(functionName == "MDETERM")) {
			if (!(functionName == "MINVERSE")) {
				if (!(functionName == "MMULT")) {
					return null;
				}
				// The first matrix's column count must equal the second's row count, otherwise
				// #VALUE!. Example: 2x3 times 3x4 passes and yields 2x4.
				if (secondMatrix != null && firstMatrix[0].Length != secondMatrix.Length) {
					return FormulaError.Value;
				}
				return ValueConverter.ToObjectMatrix(ArrayHelper2.Multiply(firstMatrix, secondMatrix));
			}
			else {
				return ValueConverter.ToObjectMatrix(ArrayHelper2.Inverse(firstMatrix));
			}
		}
		else {
			if (firstMatrix == null) {
				return null;
			}
			// A determinant needs a square matrix, so a 2x3 input gives #VALUE!.
			if (firstMatrix.Length != firstMatrix[0].Length) {
				return FormulaError.Value;
			}
			return ArrayHelper2.Determinant(firstMatrix);
		}
	}

	/// <summary>
	/// Runs a linear fit of y against x. The optional third argument (constant term, default true)
	/// and fourth (statistics, default false) count only when they are booleans. The known x is
	/// evaluated early so its error surfaces before the flags are read, but it is converted to a
	/// matrix only afterwards.
	/// </summary>
	private object EvaluateLinestMatrix(FormulaNode node, Cell cell) {
		double[][] knownX = null;
		FormulaNode argument = (FormulaNode)node.GetArguments()[0];
		object value = this.Evaluate(argument, cell);
		if (value == null) {
			return null;
		}
		if (value is FormulaError) {
			return value;
		}
		if (value is System.Array) {
			double[][] matrix = ValueConverter.ToDoubleMatrix(value, this.Context.Options().IsDate1904());
			double[] row = matrix[0];
			int rowCount = matrix.Length;
			int columnCount = row.Length;
			double[] knownY = new double[rowCount * columnCount];
			for (int i = 0; i < rowCount; i++) {
				row = matrix[i];
				for (int j = 0; j < columnCount; j++) {
					knownY[i * columnCount + j] = row[j];
				}
			}
			object knownXValue = null;
			if (node.GetArguments().Count > 1) {
				argument = (FormulaNode)node.GetArguments()[1];
				knownXValue = this.Evaluate(argument, cell);
				if (knownXValue != null && knownXValue is FormulaError) {
					return knownXValue;
				}
			}
			bool useConstant = true;
			if (node.GetArguments().Count > 2) {
				argument = (FormulaNode)node.GetArguments()[2];
				object constantValue = this.Evaluate(argument, cell);
				if (constantValue != null && constantValue is bool) {
					useConstant = (bool)constantValue;
				}
			}
			bool withStatistics = false;
			if (node.GetArguments().Count > 3) {
				argument = (FormulaNode)node.GetArguments()[3];
				object statisticsValue = this.Evaluate(argument, cell);
				if (statisticsValue != null && statisticsValue is bool) {
					withStatistics = (bool)statisticsValue;
				}
			}
			if (knownXValue != null) {
				knownX = ValueConverter.ToDoubleMatrix(knownXValue, this.Context.Options().IsDate1904());
			}
			// With no usable known x, a single column 1..n is built.
			if (knownX == null || knownX.Length == 0) {
				knownX = new double[knownY.Length][];
				for (int k = 0; k < knownY.Length; k++) {
					knownX[k] = new double[1];
					knownX[k][0] = (double)(k + 1);
				}
			}
			else {
				// When the x row count differs from the y count but its column count matches, x is
				// transposed. Example: 4 y values with a 1x4 x become 4x1. Any other mismatch
				// gives #REF!.
				if (knownX.Length != knownY.Length) {
					if (knownX[0].Length == knownY.Length) {
						knownX = ArrayHelper2.Transpose(knownX);
					}
					else {
						return FormulaError.Reference;
					}
				}
			}
			object[][] result;
			if (useConstant) {
				result = ArrayHelper2.LinearRegression(knownY, knownX);
			}
			else
			{
				result = ArrayHelper2.LinearRegressionNoConstant(knownY, knownX);
			}
			// Without statistics, and outside a shared-formula master, only coefficient row 0 is
			// returned, reshaped into a column with one value per row. Otherwise the full table is
			// returned with "#N/A" text filling rows 2 to 4 from column 2.
			if (cell != null && !cell.IsSharedFormulaMaster() && !withStatistics) {
				object[] coefficients = result[0];
				result = new object[coefficients.Length][];
				for (int l = 0; l < coefficients.Length; l++) {
					result[l] = new object[]
					{
						coefficients[l]
					};
				}
				return result;
			}
			for (int m = 2; m < 5; m++) {
				object[] resultRow = result[m];
				for (int column = 2; column < resultRow.Length; column++) {
					resultRow[column] = "#N/A";
				}
			}
			return result;
		}
		return null;
	}

	/// <summary>
	/// Transposes double matrices with Transpose and other arrays as object matrices; a non-array
	/// value comes back unchanged.
	/// </summary>
	private object EvaluateTranspose(FormulaNode node, Cell cell) {
		FormulaNode argument = (FormulaNode)node.GetArguments()[0];
		object value = this.Evaluate(argument, cell);
		if (value is System.Array) {
			if (value is double[][]) {
				return ArrayHelper2.Transpose((double[][])value);
			}
			return ArrayHelper2.TransposeObjects((object[][])value);
		}
		else {
			return value;
		}
	}

	/// <summary>
	/// Fits y = line[0]·x + line[1] and evaluates it at new x, producing a result shaped like new
	/// x. New x (third argument) is evaluated before the constant flag (fourth) and known x
	/// (second). Example: y {3,5,7} with default x {1,2,3} fits slope 2 and intercept 1, so new x 4
	/// gives 9.
	/// </summary>
	private object EvaluateTrend(FormulaNode node, Cell cell) {
		FormulaNode argument = (FormulaNode)node.GetArguments()[0];
		object value = this.Evaluate(argument, cell);
		if (value == null) {
			return null;
		}
		if (value is FormulaError) {
			return value;
		}
		if (value is System.Array) {
			double[][] matrix = ValueConverter.ToDoubleMatrix(value, this.Context.Options().IsDate1904());
			double[] row = matrix[0];
			int rowCount = matrix.Length;
			int columnCount = row.Length;
			double[] knownY = new double[rowCount * columnCount];
			for (int i = 0; i < rowCount; i++) {
				row = matrix[i];
				for (int j = 0; j < columnCount; j++) {
					knownY[i * columnCount + j] = row[j];
				}
			}
			double[][] newX = null;
			if (node.GetArguments().Count > 2) {
				argument = (FormulaNode)node.GetArguments()[2];
				object newXValue = this.Evaluate(argument, cell);
				if (newXValue != null && newXValue is FormulaError) {
					return newXValue;
				}
				newX = ValueConverter.ToDoubleMatrix(newXValue, this.Context.Options().IsDate1904());
			}
			bool useConstant = true;
			if (node.GetArguments().Count > 3) {
				argument = (FormulaNode)node.GetArguments()[3];
				object constantValue = this.Evaluate(argument, cell);
				if (constantValue != null && constantValue is bool) {
					useConstant = (bool)constantValue;
				}
			}
			double[][] knownXMatrix = null;
			if (node.GetArguments().Count > 1) {
				argument = (FormulaNode)node.GetArguments()[1];
				object knownXValue = this.Evaluate(argument, cell);
				if (knownXValue != null && knownXValue is FormulaError) {
					return knownXValue;
				}
				knownXMatrix = ValueConverter.ToDoubleMatrix(knownXValue, this.Context.Options().IsDate1904());
			}
			double[] knownX;
			if (knownXMatrix != null && knownXMatrix.Length != 0) {
				// A known x given as a column matching y is transposed to a single row, and only
				// its first row is used as knownX.
				if (knownXMatrix.Length == knownY.Length && knownXMatrix[0].Length == 1) {
					knownXMatrix = ArrayHelper2.Transpose(knownXMatrix);
				}
				knownX = knownXMatrix[0];
				if (knownX == null || knownX.Length == 0) {
					knownX = new double[knownY.Length];
					for (int k = 0; k < knownY.Length; k++) {
						knownX[k] = (double)(k + 1);
					}
				}
			}
			else {
				// Default x is 1..n, stored as a one-row matrix so it can also serve as new x.
				knownX = new double[knownY.Length];
				for (int m = 0; m < knownY.Length; m++) {
					knownX[m] = (double)(m + 1);
				}
				knownXMatrix = new double[1][];
				knownXMatrix[0] = knownX;
			}
			// Known x and y must have equal counts, otherwise #REF!.
			if (knownX.Length != knownY.Length) {
				return FormulaError.Reference;
			}
			double[] line = ArrayHelper2.FitLine(knownY, knownX, useConstant);
			if (newX == null) {
				// Without new x the known x matrix, possibly transposed, is reused, so the output
				// follows its shape.
				newX = knownXMatrix;
			}
			object[][] result = new object[newX.Length][];
			for (int r = 0; r < newX.Length; r++) {
				if (newX != null && newX.Length != 0) {
					result[r] = new object[newX[r].Length];
					for (int c = 0; c < newX[r].Length; c++) {
						result[r][c] = line[0] * newX[r][c] + line[1];
					}
				}
			}
			return result;
		}
		return null;
	}

	/// <summary>
	/// Follows the same path as EvaluateTrend but fits ln(y) and returns exp of the line at each
	/// new x. Example: y {2,4,8} fits ln2·x + 0, so new x 4 gives exp(4·ln2) = 16. Known x (second
	/// argument) is evaluated before new x and the constant flag.
	/// </summary>
	private object EvaluateGrowth(FormulaNode node, Cell cell) {
		FormulaNode argument = (FormulaNode)node.GetArguments()[0];
		object value = this.Evaluate(argument, cell);
		if (value == null) {
			return null;
		}
		if (value is FormulaError) {
			return value;
		}
		if (value is System.Array) {
			double[][] matrix = ValueConverter.ToDoubleMatrix(value, this.Context.Options().IsDate1904());
			double[] row = matrix[0];
			int rowCount = matrix.Length;
			int columnCount = row.Length;
			double[] knownY = new double[rowCount * columnCount];
			for (int i = 0; i < rowCount; i++) {
				row = matrix[i];
				for (int j = 0; j < columnCount; j++) {
					knownY[i * columnCount + j] = row[j];
				}
			}
			object knownXValue = null;
			if (node.GetArguments().Count > 1) {
				argument = (FormulaNode)node.GetArguments()[1];
				knownXValue = this.Evaluate(argument, cell);
				if (knownXValue != null && knownXValue is FormulaError) {
					return knownXValue;
				}
			}
			double[][] newX = null;
			if (node.GetArguments().Count > 2) {
				argument = (FormulaNode)node.GetArguments()[2];
				object newXValue = this.Evaluate(argument, cell);
				if (newXValue != null && newXValue is FormulaError) {
					return newXValue;
				}
				newX = ValueConverter.ToDoubleMatrix(newXValue, this.Context.Options().IsDate1904());
			}
			bool useConstant = true;
			if (node.GetArguments().Count > 3) {
				argument = (FormulaNode)node.GetArguments()[3];
				object constantValue = this.Evaluate(argument, cell);
				if (constantValue != null && constantValue is bool) {
					useConstant = (bool)constantValue;
				}
			}
			double[][] knownXMatrix = null;
			if (knownXValue != null) {
				knownXMatrix = ValueConverter.ToDoubleMatrix(knownXValue, this.Context.Options().IsDate1904());
			}
			double[] knownX;
			if (knownXMatrix != null && knownXMatrix.Length != 0) {
				if (knownXMatrix.Length == knownY.Length && knownXMatrix[0].Length == 1) {
					knownXMatrix = ArrayHelper2.Transpose(knownXMatrix);
				}
				knownX = knownXMatrix[0];
				if (knownX == null || knownX.Length == 0) {
					knownX = new double[knownY.Length];
					for (int k = 0; k < knownY.Length; k++) {
						knownX[k] = (double)(k + 1);
					}
				}
			}
			else {
				knownX = new double[knownY.Length];
				for (int l = 0; l < knownY.Length; l++) {
					knownX[l] = (double)(l + 1);
				}
			}
			// The length check runs before the positivity check, so a mismatch gives #REF! even
			// when some y value would also fail with #NUM!.
			if (knownX.Length != knownY.Length) {
				return FormulaError.Reference;
			}
			// Every y must be strictly positive, otherwise #NUM!; each value is replaced in place
			// by its log before the fit.
			for (int m = 0; m < knownY.Length; m++) {
				if (!(knownY[m] > 0.0)) {
					return FormulaError.Number;
				}
				knownY[m] = System.Math.Log(knownY[m]);
			}
			double[] line = ArrayHelper2.FitLine(knownY, knownX, useConstant);
			if (newX == null) {
				newX = knownXMatrix;
				// When neither new x nor known x was given, the output row is 1..n, so the fit is
				// evaluated back at the default x positions.
				if (newX == null) {
					newX = new double[1][];
					newX[0] = new double[knownY.Length];
					for (int n = 0; n < knownY.Length; n++) {
						newX[0][n] = (double)(n + 1);
					}
				}
			}
			object[][] result = new object[newX.Length][];
			for (int r = 0; r < newX.Length; r++) {
				if (newX != null && newX.Length != 0) {
					result[r] = new object[newX[r].Length];
					for (int c = 0; c < newX[r].Length; c++) {
						result[r][c] = System.Math.Exp(line[0] * newX[r][c] + line[1]);
					}
				}
			}
			return result;
		}
		return null;
	}
}

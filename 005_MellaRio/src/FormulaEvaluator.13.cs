/*
 * Evaluates a group of spreadsheet functions for a formula node: SUBTOTAL, SUBSTITUTE, several
 * statistical, finance, complex-number and conversion functions, text passthrough and
 * parenthesized expressions. Each method evaluates the node's argument nodes through Evaluate with
 * the current cell and returns the first FormulaError it meets. It converts values with
 * ValueConverter or NumberConverter, using the context's 1904 date system option where dates can
 * occur. It then hands the numbers or strings to a static helper class, often chosen by function
 * name. The methods that switch on a name return null for names they do not handle.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// The first argument selects the aggregate. The remaining arguments are references, scalars or
	/// arrays, whose numbers are collected, or whose items are counted for 2 and 3, before the
	/// final dispatch.
	/// </summary>
	private object EvaluateSubtotal(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.GetArguments()[0];
		object value = Evaluate(argument, cell);
		value = ValueConverter.ToNumber(value, Context.Options().Use1904DateSystem());
		if (value is FormulaError)
		{
			return value;
		}

		// The cast truncates, so 9.7 selects 9 (sum).
		int functionNumber = (int)NumberConverter.ToDouble(value);
		bool skipHidden = false;
		// Numbers from 101 through 111 mark hidden rows for skipping and are reduced modulo 100,
		// so 109 becomes a sum that ignores hidden rows. Exactly 100 becomes 0, which passes the
		// check below and reaches the default #VALUE! branch of the final switch.
		if (functionNumber <= 111 && functionNumber >= 1)
		{
			if (functionNumber >= 100)
			{
				skipHidden = true;
			}

			functionNumber %= 100;
			if (functionNumber > 11)
			{
				return FormulaError.Value;
			}

			ArrayList values = new ArrayList();
			int count = 0;
			// Index 0 is the function number, so the data arguments start at 1.
			for (int i = 1; i < node.GetArguments().Count; i++)
			{
				int firstRow = 0;
				int lastRow = 0;
				int firstColumn = 0;
				int lastColumn = 0;
				Worksheet4 sheet = null;
				object argumentValue = Evaluate((FormulaNode)node.GetArguments()[i], cell);
				if (argumentValue == null)
				{
					continue;
				}

				// Only a ViewState2 reference yields a sheet, looked up by its Y index, and the
				// inclusive row and column bounds. Every other argument keeps sheet null and takes
				// the scalar and array path.
				if (argumentValue is ViewState2)
				{
					ViewState2 reference = (ViewState2)argumentValue;
					sheet = Context.Sheets().GetSheetByIndex(reference.Y);
					firstRow = reference.Bounds.FirstRow;
					firstColumn = reference.Bounds.FirstColumn;
					lastRow = reference.Bounds.LastRow;
					lastColumn = reference.Bounds.LastColumn;
				}

				if (sheet == null)
				{
					if (argumentValue is FormulaError)
					{
						return argumentValue;
					}

					// For direct arguments, 3 counts any non-null value and 2 counts only doubles
					// and DateTimes. Either way the loop continues, so for these two functions an
					// array argument counts as at most one item and its elements are not
					// inspected.
					switch (functionNumber)
					{
						case 3:
							count++;
							continue;
						case 2:
							{
								TypeCode countCode = Type.GetTypeCode(argumentValue.GetType());
								if (countCode != TypeCode.Double && countCode != TypeCode.DateTime)
								{
									continue;
								}

								count++;
								continue;
							}
					}

					// DateTimes become date serials under the workbook's date system and doubles
					// are kept as they are. Other scalar types are not collected here.
					TypeCode typeCode = Type.GetTypeCode(argumentValue.GetType());
					switch (typeCode)
					{
						case TypeCode.DateTime:
							values.Add(DateConverter.ToSerial((DateTime)argumentValue, Context.Options().Use1904DateSystem()));
							continue;
						case TypeCode.Double:
							values.Add(argumentValue);
							continue;
					}

					if (argumentValue is double[][])
					{
						double[][] matrix = (double[][])argumentValue;
						// The column count comes from the first row and is applied to every
						// non-null row.
						int width = matrix[0].Length;
						for (int row = 0; row < matrix.Length; row++)
						{
							if (matrix[row] == null)
							{
								continue;
							}

							for (int column = 0; column < width; column++)
							{
								switch (functionNumber)
								{
									case 3:
									case 2:
										count++;
										break;
									default:
										values.Add(matrix[row][column]);
										break;
								}
							}
						}
					}

					// Each inner array is walked. Null items are skipped and the first error item
					// ends the whole evaluation. The other items are counted or collected by the
					// same type rules as scalar arguments.
					if (argumentValue is Array)
					{
						Array outer = (Array)argumentValue;
						for (int row = 0; row < outer.Length; row++)
						{
							Array inner = (Array)outer.GetValue(row);
							for (int column = 0; column < inner.Length; column++)
							{
								object item = inner.GetValue(column);
								if (item == null)
								{
									continue;
								}

								if (item is FormulaError)
								{
									return item;
								}

								switch (functionNumber)
								{
									case 3:
										count++;
										break;
									case 2:
										{
											TypeCode itemCode = Type.GetTypeCode(item.GetType());
											if (itemCode == TypeCode.Double || itemCode == TypeCode.DateTime)
											{
												count++;
											}

											break;
										}
									default:
										{
											TypeCode itemCode = Type.GetTypeCode(item.GetType());
											switch (itemCode)
											{
												case TypeCode.DateTime:
													values.Add(DateConverter.ToSerial((DateTime)item, Context.Options().Use1904DateSystem()));
													break;
												case TypeCode.Double:
													values.Add(item);
													break;
											}

											break;
										}
								}
							}
						}
					}
				}
				else
				{
					// Range path: rows and columns are walked inclusively. Rows that do not exist
					// are skipped, and hidden rows are skipped only for numbers 101 to 111.
					Worksheet3 innerSheet = sheet.GetInnerSheet();
					for (int row = firstRow; row <= lastRow; row++)
					{
						Row2 rowData = innerSheet.Rows().GetRow(row);
						if (rowData == null || (skipHidden && rowData.IsHidden()))
						{
							continue;
						}

						for (int column = firstColumn; column <= lastColumn; column++)
						{
							Cell target = rowData.GetCell(column, true, false);
							if (target == null)
							{
								continue;
							}

							// Cells whose formula text begins with "=SUBTOTAL(" are left out, so a
							// subtotal over a range holding other subtotals does not count their
							// results a second time.
							if (target.HasFormula() && target.GetFormulaString().StartsWith("=SUBTOTAL("))
							{
								continue;
							}

							object cellValue = GetCellValue(target);
							if (cellValue == null)
							{
								continue;
							}

							// An error in any referenced cell stops the evaluation and becomes the
							// result.
							if (cellValue is FormulaError)
							{
								return cellValue;
							}

							switch (functionNumber)
							{
								case 3:
									count++;
									break;
								case 2:
									{
										TypeCode cellCode = Type.GetTypeCode(cellValue.GetType());
										if (cellCode == TypeCode.Double || cellCode == TypeCode.DateTime)
										{
											count++;
										}

										break;
									}
								default:
									{
										TypeCode cellCode = Type.GetTypeCode(cellValue.GetType());
										switch (cellCode)
										{
											case TypeCode.DateTime:
												values.Add(DateConverter.ToSerial((DateTime)cellValue, Context.Options().Use1904DateSystem()));
												break;
											case TypeCode.Double:
												values.Add(cellValue);
												break;
										}

										break;
									}
							}
						}
					}
				}
			}

			// Counts are returned as doubles without building the numeric array.
			switch (functionNumber)
			{
				case 2:
				case 3:
					return (double)count;
			}

			// Every collected element must be a double for this typed conversion to succeed.
			double[] numbers = (double[])values.ToArray(typeof(double));
			// 1 is the mean, 4 the maximum, 5 the minimum, 6 the product, 7 and 8 the sample and
			// population standard deviation, 9 the sum, and 10 and 11 the sample and population
			// variance. Any other value, such as 0, gives #VALUE!.
			switch (functionNumber)
			{
				default:
					return FormulaError.Value;
				case 1:
					return DistributionFunctions.ComputeMean(numbers);
				case 4:
					return DistributionFunctions.ComputeMaximum(numbers);
				case 5:
					return DistributionFunctions.ComputeMinimum(numbers);
				case 6:
					return DistributionFunctions.ComputeProduct(numbers);
				case 7:
					return DistributionFunctions.ComputeSampleStandardDeviation(numbers);
				case 8:
					return DistributionFunctions.ComputePopulationStandardDeviation(numbers);
				case 9:
					return DistributionFunctions.ComputeSum(numbers);
				case 10:
					return DistributionFunctions.ComputeSampleVariance(numbers);
				case 11:
					return DistributionFunctions.ComputePopulationVariance(numbers);
			}
		}

		// Reached for function numbers below 1 or above 111, for example 0 or 112.
		return FormulaError.Value;
	}

	/// <summary>
	/// The text, the old text and the new text are each converted to text. With only three
	/// arguments, every occurrence is replaced. A fourth argument picks which single occurrence to
	/// replace.
	/// </summary>
	private object EvaluateSubstitute(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.GetArguments()[0];
		object value = Evaluate(argument, cell);
		value = ValueConverter.ToText(value);
		if (value is FormulaError)
		{
			return value;
		}

		string text = value.ToString();
		argument = (FormulaNode)node.GetArguments()[1];
		value = Evaluate(argument, cell);
		value = ValueConverter.ToText(value);
		if (value is FormulaError)
		{
			return value;
		}

		string oldText = value.ToString();
		argument = (FormulaNode)node.GetArguments()[2];
		value = Evaluate(argument, cell);
		value = ValueConverter.ToText(value);
		if (value is FormulaError)
		{
			return value;
		}

		string newValue = value.ToString();
		if (node.GetArguments().Count == 3)
		{
			return text.Replace(oldText, newValue);
		}

		argument = (FormulaNode)node.GetArguments()[3];
		value = Evaluate(argument, cell);
		// A boolean instance is rejected before numeric conversion is tried.
		if (value != null && value is bool)
		{
			return FormulaError.Value;
		}

		value = ValueConverter.ToNumber(value, Context.Options().Use1904DateSystem());
		if (value is FormulaError)
		{
			return value;
		}

		// The instance is truncated to an integer, and zero or a negative value gives #VALUE!.
		int instance = (int)NumberConverter.ToDouble(value);
		if (instance <= 0)
		{
			return FormulaError.Value;
		}

		int end = 0;
		// Each search starts at the end of the previous match, so matches never overlap. If there
		// are fewer matches than the instance asks for, the text comes back unchanged. Example:
		// "a-b-c" with "-" to "+" and instance 2 finds index 1 (end 2), then index 3 (end 4),
		// which gives "a-b" + "+" + "c" = "a-b+c".
		for (int i = 0; i < instance; i++)
		{
			int index = text.IndexOf(oldText, end);
			if (index == -1)
			{
				return text;
			}

			end = index + oldText.Length;
		}

		return text.Substring(0, end - oldText.Length) + newValue + text.Substring(end);
	}

	/// <summary>
	/// The four flags tell CollectNumbers whether text and logicals count when given directly or
	/// through references. CollectNumbers appends the accepted numbers to the shared list, and the
	/// function name then picks the statistic.
	/// </summary>
	private object EvaluateStatistic(FormulaNode node, Cell cell, bool includeText, bool includeLogicals, bool includeReferencedText, bool includeReferencedLogicals)
	{
		ArrayList values = new ArrayList();
		for (int i = 0; i < node.GetArguments().Count; i++)
		{
			object value = Evaluate((FormulaNode)node.GetArguments()[i], cell);
			// The return value of CollectNumbers is only checked for an error. The numbers
			// themselves arrive through the values list.
			value = ValueConverter.CollectNumbers(values, value, cell, includeText, includeLogicals, includeReferencedText, includeReferencedLogicals, Context.Options().Use1904DateSystem(), false);
			if (value != null && value is FormulaError)
			{
				return value;
			}
		}

		double[] array = new double[values.Count];
		for (int i = 0; i < values.Count; i++)
		{
			array[i] = (double)values[i];
		}

		string text = node.GetFunctionName();
		switch (text)
		{
			case "HARMEAN":
				return DistributionFunctions.ComputeHarmonicMean(array);
			case "STDEVPA":
				return DistributionFunctions.ComputePopulationStandardDeviation(array);
			case "VAR":
			case "VARA":
				return DistributionFunctions.ComputeSampleVariance(array);
			case "SKEW":
				return DistributionFunctions.ComputeSkewness(array);
			case "VARP":
			case "VARPA":
				return DistributionFunctions.ComputePopulationVariance(array);
			case "KURT":
				return DistributionFunctions.ComputeExcessKurtosis(array);
			case "SUMSQ":
				return ArithmeticFunctions.SumOfSquares(array);
			case "MULTINOMIAL":
				{
					// MULTINOMIAL truncates each value, so 2.9 is taken as 2.
					int[] integers = new int[array.Length];
					for (int j = 0; j < integers.Length; j++)
					{
						integers[j] = (int)array[j];
					}

					return ArithmeticFunctions.Multinomial(integers);
				}
			case "STDEVA":
				return DistributionFunctions.ComputeSampleStandardDeviation(array);
			case "DEVSQ":
				return DistributionFunctions.ComputeSumOfSquaredDeviations(array);
			case "AVEDEV":
				return DistributionFunctions.ComputeMeanAbsoluteDeviation(array);
		}

		return null;
	}

	/// <summary>
	/// The first five arguments are required numbers, and a null argument counts as 0. An optional
	/// factor (default 2.0) and an optional boolean switch flag (default false) follow. All of them
	/// go to VariableDecliningBalanceWithSwitch in that order.
	/// </summary>
	private object EvaluateSecurityPrice(FormulaNode node, Cell cell)
	{
		double[] array = new double[5];
		for (int i = 0; i < 5; i++)
		{
			object value = Evaluate((FormulaNode)node.GetArguments()[i], cell);
			if (value == null)
			{
				array[i] = 0.0;
				continue;
			}

			if (value is FormulaError)
			{
				return value;
			}

			object number = ValueConverter.ToDouble(Context, value, false);
			if (number is FormulaError)
			{
				return number;
			}

			array[i] = (double)number;
		}

		double factor = 2.0;
		if (node.GetArguments().Count > 5)
		{
			object factorValue = ToNumberValue((FormulaNode)node.GetArguments()[5], cell);
			if (factorValue is FormulaError)
			{
				return factorValue;
			}

			// The result of ToNumberValue is cast straight to double once it is known not to be an
			// error.
			factor = (double)factorValue;
		}

		bool noSwitch = false;
		if (node.GetArguments().Count > 6)
		{
			object switchValue = Evaluate((FormulaNode)node.GetArguments()[6], cell);
			switchValue = ValueConverter.ToBoolean(switchValue, Context.Options().Use1904DateSystem());
			if (switchValue is FormulaError)
			{
				return switchValue;
			}

			noSwitch = (bool)switchValue;
		}

		return FinanceFunctions.VariableDecliningBalanceWithSwitch(array[0], array[1], array[2], array[3], array[4], factor, noSwitch);
	}

	/// <summary>
	/// The array is sized to the number of arguments supplied. A null fifth argument becomes 12
	/// instead of 0, and when fewer than five arguments are given, 12 is passed as well.
	/// </summary>
	private object EvaluateCouponValue(FormulaNode node, Cell cell)
	{
		double[] array = new double[node.GetArguments().Count];
		for (int i = 0; i < node.GetArguments().Count; i++)
		{
			object value = Evaluate((FormulaNode)node.GetArguments()[i], cell);
			if (value == null)
			{
				array[i] = 0.0;
				if (i == 4)
				{
					array[4] = 12.0;
				}

				continue;
			}

			if (value is FormulaError)
			{
				return value;
			}

			object number = ValueConverter.ToDouble(Context, value, false);
			if (number is FormulaError)
			{
				return number;
			}

			array[i] = (double)number;
		}

		return FinanceFunctions.DecliningBalanceDepreciation(array[0], array[1], array[2], array[3], (array.Length > 4) ? array[4] : 12.0);
	}

	/// <summary>
	/// The two numeric parts treat null as 0. The suffix defaults to "i" when it is absent or
	/// evaluates to null. Otherwise its ToString form is passed on unchecked.
	/// </summary>
	private object EvaluateRateWithBase(FormulaNode node, Cell cell)
	{
		double[] array = new double[2];
		for (int i = 0; i < 2; i++)
		{
			object value = Evaluate((FormulaNode)node.GetArguments()[i], cell);
			if (value == null)
			{
				array[i] = 0.0;
				continue;
			}

			if (value is FormulaError)
			{
				return value;
			}

			object number = ValueConverter.ToDouble(Context, value, false);
			if (number is FormulaError)
			{
				return number;
			}

			array[i] = (double)number;
		}

		string text = "i";
		if (node.GetArguments().Count > 2)
		{
			object suffix = Evaluate((FormulaNode)node.GetArguments()[2], cell);
			if (suffix != null)
			{
				if (suffix is FormulaError)
				{
					return suffix;
				}

				text = suffix.ToString();
			}
		}

		return ComplexFunctions.CreateComplex(array[0], array[1], text);
	}

	/// <summary>
	/// Only the value is converted to a number. The two unit arguments are used through ToString,
	/// after an error check.
	/// </summary>
	private object EvaluateBaseConversion(FormulaNode node, Cell cell)
	{
		object value = Evaluate((FormulaNode)node.GetArguments()[0], cell);
		value = ValueConverter.ToDouble(Context, value, false);
		if (value is FormulaError)
		{
			return value;
		}

		double number = (double)value;
		value = Evaluate((FormulaNode)node.GetArguments()[1], cell);
		if (value is FormulaError)
		{
			return value;
		}

		string fromUnit = value.ToString();
		value = Evaluate((FormulaNode)node.GetArguments()[2], cell);
		if (value is FormulaError)
		{
			return value;
		}

		string toUnit = value.ToString();
		return ComplexFunctions.ConvertUnits(number, fromUnit, toUnit);
	}

	/// <summary>
	/// Null arguments default to 0, except the position that depends on the name: index 4 for
	/// ACCRINT and index 3 for ACCRINTM, which default to 1000.
	/// </summary>
	private object EvaluateAccruedInterest(FormulaNode node, Cell cell)
	{
		double[] array = new double[node.GetArguments().Count];
		string text;
		for (int i = 0; i < node.GetArguments().Count; i++)
		{
			object value = Evaluate((FormulaNode)node.GetArguments()[i], cell);
			if (value == null)
			{
				array[i] = 0.0;
				text = node.GetFunctionName();
				if (!(text == "ACCRINT"))
				{
					if (text == "ACCRINTM" && i == 3)
					{
						array[i] = 1000.0;
					}
				}
				else if (i == 4)
				{
					array[i] = 1000.0;
				}

				continue;
			}

			if (value is FormulaError)
			{
				return value;
			}

			object number = ValueConverter.ToDouble(Context, value, false);
			if (number is FormulaError)
			{
				return number;
			}

			array[i] = (double)number;
		}

		text = node.GetFunctionName();
		if (!(text == "ACCRINT"))
		{
			if (!(text == "ACCRINTM"))
			{
				return null;
			}

			// ACCRINTM converts two date serials, takes the value at index 2, then an optional
			// 1000 default and an optional integer basis defaulting to 0, and passes them to
			// SecurityDiscountRate.
			return FinanceFunctions.SecurityDiscountRate(DateConverter.FromSerial(array[0], Context.Options().Use1904DateSystem()), DateConverter.FromSerial(array[1], Context.Options().Use1904DateSystem()), array[2], (array.Length > 3) ? array[3] : 1000.0, (array.Length > 4) ? ((int)array[4]) : 0);
		}

		// ACCRINT reads indices 0 through 5 unconditionally, so it needs at least six arguments.
		// The first three are converted from date serials, the basis at index 5 is truncated, and
		// an optional seventh argument defaults to 0.
		return FinanceFunctions.AccruedInterestPeriodic(DateConverter.FromSerial(array[0], Context.Options().Use1904DateSystem()), DateConverter.FromSerial(array[1], Context.Options().Use1904DateSystem()), DateConverter.FromSerial(array[2], Context.Options().Use1904DateSystem()), array[3], array[4], (int)array[5], (int)((array.Length > 6) ? array[6] : 0.0));
	}

	/// <summary>
	/// At most argumentCount arguments are read. Null arguments are skipped, and the rest are
	/// flattened into strings by CollectStrings before IMSUM or IMPRODUCT combine them.
	/// </summary>
	private object EvaluateComplexAggregate(FormulaNode node, Cell cell, int argumentCount)
	{
		ArrayList values = new ArrayList();
		for (int i = 0; i < argumentCount && i < node.GetArguments().Count; i++)
		{
			object value = Evaluate((FormulaNode)node.GetArguments()[i], cell);
			if (value != null)
			{
				if (value is FormulaError)
				{
					return value;
				}

				ValueConverter.CollectStrings(values, value);
			}
		}

		string[] array = new string[values.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (string)values[i];
		}

		string text = node.GetFunctionName();
		if (!(text == "IMPRODUCT"))
		{
			if (text == "IMSUM")
			{
				return ComplexFunctions.ComplexSum(array);
			}

			return null;
		}

		return ComplexFunctions.ComplexProduct(array);
	}

	/// <summary>
	/// A string argument is returned as it is and an error propagates. Null, numbers, booleans and
	/// every other value give the empty string.
	/// </summary>
	private object EvaluateTextValue(FormulaNode node, Cell cell)
	{
		object value = Evaluate((FormulaNode)node.GetArguments()[0], cell);
		if (value != null)
		{
			if (value is FormulaError)
			{
				return value;
			}

			if (value is string)
			{
				return value;
			}
		}

		return "";
	}

	/// <summary>
	/// The first argumentCount arguments are turned into strings, with null becoming the empty
	/// string, before dispatch. Two-operand functions such as IMSUB and IMDIV therefore need
	/// argumentCount of at least 2.
	/// </summary>
	private object EvaluateComplexFunction(FormulaNode node, Cell cell, int argumentCount)
	{
		string[] array = new string[argumentCount];
		for (int i = 0; i < argumentCount; i++)
		{
			object value = Evaluate((FormulaNode)node.GetArguments()[i], cell);
			if (value == null)
			{
				array[i] = "";
				continue;
			}

			if (value is FormulaError)
			{
				return value;
			}

			array[i] = value.ToString();
		}

		string text = node.GetFunctionName();
		switch (text)
		{
			case "IMSIN":
				return ComplexFunctions.ImSin(array[0]);
			case "IMPOWER":
				{
					// IMPOWER evaluates its second argument again as a number rather than using
					// the string in the array, and a null power becomes 0.
					object power = Evaluate((FormulaNode)node.GetArguments()[1], cell);
					if (power != null)
					{
						power = ValueConverter.ToDouble(Context, power, false);
						if (power is FormulaError)
						{
							return power;
						}
					}
					else
					{
						power = 0.0;
					}

					return ComplexFunctions.ImPower(array[0], (double)power);
				}
			case "IMABS":
				return ComplexFunctions.ImAbs(array[0]);
			case "IMSUB":
				return ComplexFunctions.ImSub(array[0], array[1]);
			case "IMCOS":
				return ComplexFunctions.ImCos(array[0]);
			case "IMREAL":
				return ComplexFunctions.ImReal(array[0]);
			case "IMLOG10":
				return ComplexFunctions.ImLog10(array[0]);
			case "HEX2OCT":
				// A places argument, if present, chooses the padded conversion, and a null places
				// value becomes 0. The places value is truncated to an integer.
				if (node.GetArguments().Count > 1)
				{
					object places = Evaluate((FormulaNode)node.GetArguments()[1], cell);
					if (places != null)
					{
						places = ValueConverter.ToDouble(Context, places, false);
						if (places is FormulaError)
						{
							return places;
						}
					}
					else
					{
						places = 0.0;
					}

					return ComplexFunctions.HexToOctalPadded(array[0], (int)NumberConverter.ToDouble(places));
				}

				return ComplexFunctions.HexToOctal(array[0]);
			case "IMDIV":
				return ComplexFunctions.ImDiv(array[0], array[1]);
			case "IMARGUMENT":
				return ComplexFunctions.ImArgument(array[0]);
			case "IMLN":
				return ComplexFunctions.ImLn(array[0]);
			case "HEX2DEC":
				return ComplexFunctions.HexToDecimal(array[0]);
			case "HEX2BIN":
				if (node.GetArguments().Count > 1)
				{
					object places = Evaluate((FormulaNode)node.GetArguments()[1], cell);
					if (places != null)
					{
						places = ValueConverter.ToDouble(Context, places, false);
						if (places is FormulaError)
						{
							return places;
						}
					}
					else
					{
						places = 0.0;
					}

					return ComplexFunctions.HexToBinaryPadded(array[0], (int)NumberConverter.ToDouble(places));
				}

				return ComplexFunctions.HexToBinary(array[0]);
			case "IMEXP":
				return ComplexFunctions.ImExp(array[0]);
			case "IMAGINARY":
				return ComplexFunctions.ImAginary(array[0]);
			case "IMCONJUGATE":
				return ComplexFunctions.ImConjugate(array[0]);
			case "IMLOG2":
				return ComplexFunctions.ImLog2(array[0]);
			case "IMSQRT":
				return ComplexFunctions.ImSqrt(array[0]);
		}

		return null;
	}

	/// <summary>
	/// Returns the value of the single inner expression unchanged, errors included.
	/// </summary>
	private object EvaluateParenthesized(FormulaNode node, Cell cell)
	{
		FormulaNode argument = (FormulaNode)node.GetArguments()[0];
		return Evaluate(argument, cell);
	}
}

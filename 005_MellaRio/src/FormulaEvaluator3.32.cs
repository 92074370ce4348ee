/*
 * Evaluates the arguments of formula nodes for a group of financial and engineering functions.
 * Each method reads operands from the RecordNode's children through EvaluateOperand for the given
 * cell, turns them into numbers or text, and passes them to FinancialFunctions or
 * EngineeringFunctions. The first ErrorValue from an operand or a conversion is returned at once,
 * so later operands are not evaluated. Null operands usually become 0 or empty text, and some
 * positions get fixed defaults. The methods that choose a branch by node.Name return null when no
 * branch matches.
 */
using System;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Converts every child to a double and passes the first four values, plus a fifth value or 12
	/// when there is none, to SolveRateForPrice; fewer than four children makes array[3] go out of
	/// range.
	/// </summary>
	private object EvaluateNumericArguments4(RecordNode node, Cell4 cell)
	{
		double[] array = new double[node.Children.Count];
		for (int i = 0; i < node.Children.Count; i++)
		{
			object obj = EvaluateOperand((RecordNode)node.Children[i], cell);
			if (obj == null)
			{
				array[i] = 0.0;
				// A blank fifth operand gets the same 12 that an omitted one gets below, so blank
				// and missing behave alike; blank operands at other positions stay 0.
				if (i == 4)
				{
					array[i] = 12.0;
				}
			}
			else
			{
				// An evaluated error is returned unchanged, and an error produced by the numeric
				// conversion is returned in the same way.
				if (!(obj is ErrorValue))
				{
					object obj2 = ValueConverter.ToNumber(ApplicationContext, obj, false);
					if (obj2 is ErrorValue)
					{
						return obj2;
					}
					array[i] = (double)obj2;
					continue;
				}
				return obj;
			}
		}
		double startDate = array[0];
		double firstDate = array[1];
		double annualCouponRate = array[2];
		double redeemDate;
		if (array.Length > 4)
		{
			redeemDate = array[4];
		}
		else
		{
			redeemDate = 12.0;
		}
		return FinancialFunctions.SolveRateForPrice(startDate, firstDate, annualCouponRate, array[3], redeemDate);
	}

	/// <summary>
	/// Always reads exactly two numeric operands, so the node needs at least two children; an
	/// optional third operand is used as text and stays empty when it is absent or evaluates to
	/// null.
	/// </summary>
	private object EvaluateTextArguments(RecordNode node, Cell4 cell)
	{
		double[] array = new double[2];
		for (int i = 0; i < 2; i++)
		{
			object obj = EvaluateOperand((RecordNode)node.Children[i], cell);
			if (obj == null)
			{
				array[i] = 0.0;
			}
			else
			{
				if (!(obj is ErrorValue))
				{
					object obj2 = ValueConverter.ToNumber(ApplicationContext, obj, false);
					if (obj2 is ErrorValue)
					{
						return obj2;
					}
					array[i] = (double)obj2;
					continue;
				}
				return obj;
			}
		}
		string name = "";
		if (node.Children.Count > 2)
		{
			object obj = EvaluateOperand((RecordNode)node.Children[2], cell);
			if (obj != null)
			{
				if (obj is ErrorValue)
				{
					return obj;
				}
				name = obj.ToString();
			}
		}
		return EngineeringFunctions.BuildComplexText(array[0], array[1], name);
	}

	/// <summary>
	/// Chains three operands: the first is converted to a number and the second and third are
	/// turned into text; each step returns the first error it meets, before the next operand is
	/// evaluated.
	/// </summary>
	private object EvaluateMixedArguments(RecordNode node, Cell4 cell)
	{
		object obj = EvaluateOperand((RecordNode)node.Children[0], cell);
		obj = ValueConverter.ToNumber(ApplicationContext, obj, false);
		if (!(obj is ErrorValue))
		{
			double washRate = (double)obj;
			obj = EvaluateOperand((RecordNode)node.Children[1], cell);
			if (!(obj is ErrorValue))
			{
				string idaProg = obj.ToString();
				obj = EvaluateOperand((RecordNode)node.Children[2], cell);
				if (!(obj is ErrorValue))
				{
					string code = obj.ToString();
					return EngineeringFunctions.ConvertUnitValue(washRate, idaProg, code);
				}
				return obj;
			}
			return obj;
		}
		return obj;
	}

	/// <summary>
	/// A blank operand becomes 0 unless node.Name and its position call for the 1000 default; the
	/// array then goes to one of two financial routines chosen by the same name.
	/// </summary>
	private object EvaluateRateArguments(RecordNode node, Cell4 cell)
	{
		double[] array = new double[node.Children.Count];
		for (int i = 0; i < node.Children.Count; i++)
		{
			object obj = EvaluateOperand((RecordNode)node.Children[i], cell);
			if (obj == null)
			{
				array[i] = 0.0;
				string name = node.Name;
				if (name != null)
				{
					if (name == "")
					{
						if (i == 4)
						{
							array[i] = 1000.0;
						}
					}
					else if (name == "")
					{
						if (i == 3)
						{
							array[i] = 1000.0;
						}
					}
				}
			}
			else
			{
				if (obj is ErrorValue)
				{
					return obj;
				}
				obj = ValueConverter.ToNumber(ApplicationContext, obj, false);
				if (obj is ErrorValue)
				{
					return obj;
				}
				array[i] = (double)obj;
			}
		}
		string text = node.Name;
		if (text != null)
		{
			if (text == "")
			{
				// Needs at least six values; the first three are read as date serials using the
				// workbook's 1904 setting, the sixth is truncated to an int, and an omitted
				// seventh becomes 0.
				return FinancialFunctions.ComputeOddCouponPrice(DateConverter.ToDateTime(array[0], ApplicationContext.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(array[1], ApplicationContext.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(array[2], ApplicationContext.GetWorkbook().IsDate1904()), array[3], array[4], (int)array[5], (int)((array.Length > 6) ? array[6] : 0.0));
			}
			if (text == "")
			{
				// An omitted fourth value defaults to 1000 and an omitted fifth to 0, so only
				// three values are required; for example, a three-value call uses par 1000 and
				// basis 0.
				return FinancialFunctions.AccruedInterestAmount(DateConverter.ToDateTime(array[0], ApplicationContext.GetWorkbook().IsDate1904()), DateConverter.ToDateTime(array[1], ApplicationContext.GetWorkbook().IsDate1904()), array[2], (array.Length > 3) ? array[3] : 1000.0, (array.Length > 4) ? ((int)array[4]) : 0);
			}
		}
		return null;
	}

	/// <summary>
	/// Null operands are skipped entirely, so they add nothing to the list; AddValues may add
	/// several entries for one operand, and each entry must be a string for the cast below to
	/// succeed.
	/// </summary>
	private object EvaluateStringList(RecordNode node, Cell4 cell, int argumentCount)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < argumentCount && i < node.Children.Count; i++)
		{
			object obj = EvaluateOperand((RecordNode)node.Children[i], cell);
			if (obj != null)
			{
				if (obj is ErrorValue)
				{
					return obj;
				}
				ValueConverter.AddValues(arrayList, obj);
			}
		}
		string[] array = new string[arrayList.Count];
		for (int j = 0; j < array.Length; j++)
		{
			array[j] = (string)arrayList[j];
		}
		string text = node.Name;
		if (text != null)
		{
			if (text == "")
			{
				return EngineeringFunctions.MultiplyComplexNumbers(array);
			}
			if (text == "")
			{
				return EngineeringFunctions.SumComplexNumbers(array);
			}
		}
		return null;
	}

	/// <summary>
	/// Passes through only string values and errors; null or any non-string result, such as a
	/// number, becomes empty text.
	/// </summary>
	private object EvaluateSingleArgument2(RecordNode node, Cell4 cell)
	{
		object obj = EvaluateOperand((RecordNode)node.Children[0], cell);
		if (obj == null)
		{
			return "";
		}
		if (obj is ErrorValue)
		{
			return obj;
		}
		if (!(obj is string))
		{
			return "";
		}
		return obj;
	}

	/// <summary>
	/// Turns the first argumentCount operands into text, with null as empty text, so the node must
	/// have at least that many children; the name is then mapped to a case number through a shared
	/// table.
	/// </summary>
	private object EvaluateNamedFunction(RecordNode node, Cell4 cell, int argumentCount)
	{
		string[] array = new string[argumentCount];
		for (int i = 0; i < argumentCount; i++)
		{
			object obj = EvaluateOperand((RecordNode)node.Children[i], cell);
			if (obj == null)
			{
				array[i] = "";
			}
			else
			{
				if (!(obj is ErrorValue))
				{
					array[i] = obj.ToString();
					continue;
				}
				return obj;
			}
		}
		string text = node.Name;
		if (text != null)
		{
			// The index table is built lazily on the first call and kept in a static field, so
			// later calls reuse it.
			if (LookupTables.EngineeringFunctionIndex == null)
			{
				LookupTables.EngineeringFunctionIndex = new System.Collections.Generic.Dictionary<string, int>(18)
				{
					{
						"",
						0
					},
					{
						"",
						1
					},
					{
						"",
						2
					},
					{
						"",
						3
					},
					{
						"",
						4
					},
					{
						"",
						5
					},
					{
						"",
						6
					},
					{
						"",
						7
					},
					{
						"",
						8
					},
					{
						"",
						9
					},
					{
						"",
						10
					},
					{
						"",
						11
					},
					{
						"",
						12
					},
					{
						"",
						13
					},
					{
						"",
						14
					},
					{
						"",
						15
					},
					{
						"",
						16
					},
					{
						"",
						17
					}
				};
			}
			object obj2;
			// A name missing from the table returns null rather than an error.
			if (!LookupTables.EngineeringFunctionIndex.TryGetValue(text, out int num))
			{
				return null;
			}
			switch (num)
			{
			case 0:
			{
				// The pad width is optional and read from the second child only when one exists; a
				// null width becomes 0 and a fractional width is truncated, so 3.7 becomes 3.
				if (node.Children.Count <= 1)
				{
					return EngineeringFunctions.HexToBinary(array[0]);
				}
				obj2 = EvaluateOperand((RecordNode)node.Children[1], cell);
				if (obj2 == null)
				{
					obj2 = 0.0;
				}
				else
				{
					obj2 = ValueConverter.ToNumber(ApplicationContext, obj2, false);
					if (obj2 is ErrorValue)
					{
						return obj2;
					}
				}
				return EngineeringFunctions.HexToBinaryPadded(array[0], (int)ValueConverter3.ToDouble(obj2));
			}
			case 1:
				return EngineeringFunctions.HexToDecimal(array[0]);
			case 2:
			{
				if (node.Children.Count <= 1)
				{
					return EngineeringFunctions.HexToOctal(array[0]);
				}
				obj2 = EvaluateOperand((RecordNode)node.Children[1], cell);
				if (obj2 == null)
				{
					obj2 = 0.0;
				}
				else
				{
					obj2 = ValueConverter.ToNumber(ApplicationContext, obj2, false);
					if (obj2 is ErrorValue)
					{
						return obj2;
					}
				}
				return EngineeringFunctions.HexToOctalPadded(array[0], (int)ValueConverter3.ToDouble(obj2));
			}
			case 3:
				return EngineeringFunctions.ComplexModulus(array[0]);
			case 4:
				return EngineeringFunctions.ComplexArgument(array[0]);
			case 5:
				return EngineeringFunctions.ComplexPower(array[0]);
			case 6:
				return EngineeringFunctions.ComplexExponential(array[0]);
			case 7:
				return EngineeringFunctions.ComplexTangent(array[0]);
			case 8:
				// Cases 8 and 17 read array[1], so they need argumentCount to be at least 2.
				return EngineeringFunctions.SubtractComplexNumbers(array[0], array[1]);
			case 9:
				return EngineeringFunctions.ComplexInverse(array[0]);
			case 10:
				return EngineeringFunctions.ComplexSquareRoot(array[0]);
			case 11:
				return EngineeringFunctions.ComplexLog10(array[0]);
			case 12:
				return EngineeringFunctions.ComplexLog2(array[0]);
			case 13:
			{
				// The scalar is read straight from the second child whatever argumentCount is, so
				// this case needs two children; null becomes 0.
				obj2 = EvaluateOperand((RecordNode)node.Children[1], cell);
				if (obj2 == null)
				{
					obj2 = 0.0;
				}
				else
				{
					obj2 = ValueConverter.ToNumber(ApplicationContext, obj2, false);
					if (obj2 is ErrorValue)
					{
						return obj2;
					}
				}
				return EngineeringFunctions.MultiplyComplexByScalar(array[0], (double)obj2);
			}
			case 14:
				return EngineeringFunctions.ComplexConjugate(array[0]);
			case 15:
				return EngineeringFunctions.ComplexCosine(array[0]);
			case 16:
				return EngineeringFunctions.ComplexSine(array[0]);
			case 17:
				return EngineeringFunctions.AddComplexNumbers(array[0], array[1]);
			}
			return null;
		}
		return null;
	}
}

/*
 * Evaluates numeric formula functions and operators by turning AST child nodes into values and
 * handing them to ArrayStatistics, RangeMath, PairedArrayMath or OperatorHelper. EvalBase converts
 * each argument to a double array, looks up the function name in a name-to-index table that is
 * built on first use and kept in FunctionTables, and then dispatches on that index, evaluating
 * some later arguments again as scalars. VAREvalBase converts four or five arguments to doubles,
 * filling in defaults, before making one RangeMath call. EvalOperator evaluates one or two
 * operands depending on the node's first token kind. Each method returns the first FormulaError it
 * meets instead of going on, and all conversions use the workbook's conversion options taken from
 * mpu.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Formula;
using MellaRio.Core.Spreadsheet.Formula.Exceptions;
using MellaRio.Core.Spreadsheet.Formula.Expressions;

namespace MellaRio.Core.Spreadsheet.Formula.Functions
{
    internal partial class MathFunction
    {
		/// <param name="paramCount">The count of expected parameters</param>
		private object EvalBase(AstNode eval, CFEvaluationContext iEv, int paramCount)
		{
			// Only the first paramCount children are converted, so callers must not pass a count
			// larger than the node's child count.
			object[] parameter = new object[paramCount];
			for (int index = 0; index < paramCount; index++)
			{
				AstNode tempNode = (AstNode)eval.GetChildren()[index];
				object value = EvaluateArgument(tempNode, iEv);
				// A FormulaError from any argument ends evaluation at once, so later arguments are
				// never evaluated.
				value = ValueConverter.ToDoubleArray(value, iEv, mpu.GetBook().GetConversionOptions(), true);
				if (value is FormulaError)
				{
					return value;
				}
				parameter[index] = value;
			}

			string name = eval.GetName();
			// A node with no name gives null rather than an error, as does a name missing from the
			// table or an index with no matching case.
			if (name == null)
			{
				return null;
			}
			// The table is built on the first call and stored in FunctionTables, so later calls
			// reuse it. Each entry maps a decoded name to one of the switch cases below.
			if (FunctionTables.ArrayFunctionIndex == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(11);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13), 0);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13), 1);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13), 2);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13), 3);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13), 4);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13), 5);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13), 6);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13), 7);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13), 8);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13), 9);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 13), 10);
				FunctionTables.ArrayFunctionIndex = table;
			}

			int functionIndex;
			if (!FunctionTables.ArrayFunctionIndex.TryGetValue(name, out functionIndex))
			{
				return null;
			}

			switch (functionIndex)
			{
				case 0:
					return ArrayStatistics.Evaluate((double[])parameter[0], (double[])parameter[1]);
				case 1:
					return ArrayStatistics.EvaluateAlternate((double[])parameter[0], (double[])parameter[1]);
				case 2:
				{
					// Besides its array conversion in the loop, the second argument is evaluated
					// again here as a scalar and cast to double, and so is the third.
					object secondValue = EvaluateScalar((AstNode)eval.GetChildren()[1], iEv);
					if (secondValue is FormulaError)
					{
						return secondValue;
					}
					object thirdValue = EvaluateScalar((AstNode)eval.GetChildren()[2], iEv);
					if (thirdValue is FormulaError)
					{
						return thirdValue;
					}
					return RangeMath.Evaluate((double[])parameter[0], (double)secondValue, (double)thirdValue);
				}
				case 3:
				{
					object secondValue = EvaluateScalar((AstNode)eval.GetChildren()[1], iEv);
					if (secondValue is FormulaError)
					{
						return secondValue;
					}
					// Cases 3 and 10 take an optional third argument: with two children the
					// two-argument overload is used, otherwise the three-argument one, so three
					// children call EvaluateAlternate(array, second, third).
					if (eval.GetChildren().Count < 3)
					{
						return ArrayStatistics.EvaluateAlternate((double[])parameter[0], (double)secondValue);
					}
					object thirdValue = EvaluateScalar((AstNode)eval.GetChildren()[2], iEv);
					if (thirdValue is FormulaError)
					{
						return thirdValue;
					}
					return ArrayStatistics.EvaluateAlternate((double[])parameter[0], (double)secondValue, (double)thirdValue);
				}
				case 4:
					return ArrayStatistics.EvaluatePaired((double[])parameter[0], (double[])parameter[1]);
				case 5:
					return ArrayStatistics.EvaluateSingle((double[])parameter[0], (double[])parameter[1]);
				case 6:
					// Cases 6, 7 and 8 pair elements by position, so arrays of different lengths
					// never reach PairedArrayMath. For example, lengths 3 and 4 return
					// FormulaError.NotAvailable.
					if (((double[])parameter[0]).Length != ((double[])parameter[1]).Length)
					{
						return FormulaError.NotAvailable;
					}
					return PairedArrayMath.CombineThird((double[])parameter[0], (double[])parameter[1]);
				case 7:
					if (((double[])parameter[0]).Length != ((double[])parameter[1]).Length)
					{
						return FormulaError.NotAvailable;
					}
					return PairedArrayMath.CombineSecond((double[])parameter[0], (double[])parameter[1]);
				case 8:
					if (((double[])parameter[0]).Length != ((double[])parameter[1]).Length)
					{
						return FormulaError.NotAvailable;
					}
					return PairedArrayMath.Combine((double[])parameter[0], (double[])parameter[1]);
				case 9:
				{
					object secondValue = EvaluateScalar((AstNode)eval.GetChildren()[1], iEv);
					if (secondValue is FormulaError)
					{
						return secondValue;
					}
					return ArrayStatistics.EvaluateSingle((double[])parameter[0], (double)secondValue);
				}
				case 10:
				{
					object secondValue = EvaluateScalar((AstNode)eval.GetChildren()[1], iEv);
					if (secondValue is FormulaError)
					{
						return secondValue;
					}
					if (eval.GetChildren().Count < 3)
					{
						return ArrayStatistics.Evaluate((double[])parameter[0], (double)secondValue);
					}
					object thirdValue = EvaluateScalar((AstNode)eval.GetChildren()[2], iEv);
					if (thirdValue is FormulaError)
					{
						return thirdValue;
					}
					return ArrayStatistics.Evaluate((double[])parameter[0], (double)secondValue, (double)thirdValue);
				}
				default:
					return null;
			}
		}

		private object VAREvalBase(AstNode eval, CFEvaluationContext iEv)
		{
			// Expects at least four children and reads the fifth only when it is present.
			AstNode firstNode = (AstNode)eval.GetChildren()[0];
			AstNode secondNode = (AstNode)eval.GetChildren()[1];
			AstNode thirdNode = (AstNode)eval.GetChildren()[2];
			AstNode fourthNode = (AstNode)eval.GetChildren()[3];
			object first = EvaluateArgument(firstNode, iEv);
			object second = EvaluateArgument(secondNode, iEv);
			object third = EvaluateArgument(thirdNode, iEv);
			object fourth = EvaluateArgument(fourthNode, iEv);

			// Empty first, second and fourth arguments count as 0, but an empty third argument
			// returns InvalidNumber, and a third argument that converts to zero is rejected the
			// same way further down.
			if (first == null) first = 0d;
			if (second == null) second = 0d;
			if (third == null)
			{
				return FormulaError.InvalidNumber;
			}
			if (fourth == null) fourth = 0d;

			first = ValueConverter.ToDouble(first, mpu.GetBook().GetConversionOptions());
			if (first is FormulaError)
			{
				return first;
			}
			second = ValueConverter.ToDouble(second, mpu.GetBook().GetConversionOptions());
			if (second is FormulaError)
			{
				return second;
			}
			third = ValueConverter.ToDouble(third, mpu.GetBook().GetConversionOptions());
			if (third is FormulaError)
			{
				return third;
			}
			fourth = ValueConverter.ToDouble(fourth, mpu.GetBook().GetConversionOptions());
			if (fourth is FormulaError)
			{
				return fourth;
			}

            double number = (double)first;
            double secondNumber = (double)second;
            double thirdNumber = (double)third;
			if (thirdNumber == 0d)
			{
				return FormulaError.InvalidNumber;
			}
            double fourthNumber = (double)fourth;
            // The fifth value defaults to 2 when only four arguments are given, and becomes 0 when
            // a fifth argument converts to null. For example, a fifth argument converting to 1.5
            // passes 1.5 to RangeMath.
            double result = 2d;
			if (eval.GetChildren().Count > 4)
			{
				AstNode fifthNode = (AstNode)eval.GetChildren()[4];
				object fifth = EvaluateArgument(fifthNode, iEv);
				fifth = ValueConverter.ToDouble(fifth, mpu.GetBook().GetConversionOptions());
				if (fifth == null)
				{
					result = 0d;
				}
				else if (fifth is FormulaError)
				{
					return fifth;
				}
				else
				{
					result = (double)fifth;
				}
			}
            return RangeMath.Evaluate(number, secondNumber, thirdNumber, fourthNumber, result);
		}

		private object EvalOperator(AstNode eval, CFEvaluationContext iEv)
		{
			// When the first token kind is anything other than 3, only the first child is
			// evaluated. A constant is converted to double, reference and expression results are
			// returned unconverted, and any other node kind gives null.
			if (eval.GetTokenKinds()[0] != 3)
			{
				AstNode tempNode = (AstNode)eval.GetChildren()[0];
				switch (tempNode.GetKind())
				{
					case NodeKind.Constant:
						object tempNumber = EvaluateConstant(tempNode, iEv);
						tempNumber = ValueConverter.ToDouble(tempNumber, mpu.GetBook().GetConversionOptions());
						return tempNumber;
					case NodeKind.Reference:
						return EvaluateReference(tempNode, iEv);
					case NodeKind.Expression:
						return EvaluateExpression(tempNode, iEv);
					default:
						return null;
				}
			}

			AstNode tempNode1 = (AstNode)eval.GetChildren()[0];
			AstNode tempNode2 = (AstNode)eval.GetChildren()[1];
			object tempNumber1;
			object tempNumber2;

			// Both operands are evaluated, left then right, before any setting is checked, and an
			// operand of any other node kind is passed on as null.
			switch (tempNode1.GetKind())
			{
				case NodeKind.Constant:
					tempNumber1 = EvaluateConstant(tempNode1, iEv);
					break;
				case NodeKind.Reference:
					tempNumber1 = EvaluateReference(tempNode1, iEv);
					break;
				case NodeKind.Expression:
					tempNumber1 = EvaluateExpression(tempNode1, iEv);
					break;
				default:
					tempNumber1 = null;
					break;
			}

			switch (tempNode2.GetKind())
			{
				case NodeKind.Constant:
					tempNumber2 = EvaluateConstant(tempNode2, iEv);
					break;
				case NodeKind.Reference:
					tempNumber2 = EvaluateReference(tempNode2, iEv);
					break;
				case NodeKind.Expression:
					tempNumber2 = EvaluateExpression(tempNode2, iEv);
					break;
				default:
					tempNumber2 = null;
					break;
			}

			// With the sheet's text-as-zero setting on, string operands become 0 before the
			// operator is applied, so "abc" and 5 reach OperatorHelper as 0 and 5. Without a
			// context the setting is not read and strings pass through unchanged.
			if (iEv != null && iEv.GetSheet().GetSettings().IsTextTreatedAsZero())
			{
				if (tempNumber1 is string)
				{
					tempNumber1 = 0d;
				}
				if (tempNumber2 is string)
				{
					tempNumber2 = 0d;
				}
			}

			return OperatorHelper.Apply(mpu, tempNumber1, tempNumber2, true);
		}
    }
}

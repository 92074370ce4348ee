/*
 * Evaluates several spreadsheet functions for FormulaEvaluator: each method takes a function-call
 * node and its EvalContext, evaluates the child argument nodes through zuf, and returns a double,
 * an ErrorValue, null or a jagged result array. Child errors found while scanning arguments are
 * returned at once instead of being combined. Date values are turned into numbers with the
 * workbook setting from Context.aely().ytl(), and vector and matrix work is passed on to
 * MatrixZalnenor and Calculator.
 */
using MellaRio.Core;
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Multiplies every numeric argument and every number or date inside array arguments. Nulls and
	/// other types are skipped, so 2, TRUE and 3 give 6.
	/// </summary>
	private object ProductOfNumbers(FormulaNode3 A_0, EvalContext A_1)
	{
		double num = 1.0;
		// Stays true until a factor is used, so a call with no numeric factor returns 0.0 rather
		// than the starting 1.0.
		bool flag = true;
		for (int num3 = 0; num3 < A_0.qqd().Count; num3++)
		{
			FormulaNode3 node = (FormulaNode3)A_0.qqd()[num3];
			object obj = zuf(node, A_1);
			if (obj == null)
			{
				continue;
			}
			if (obj is ErrorValue)
			{
				return obj;
			}
			TypeCode typeCode = Type.GetTypeCode(obj.GetType());
			if (typeCode == TypeCode.Object)
			{
				// Array results are read as arrays of row arrays; each cell goes through the same
				// null, error and zero checks as a scalar.
				if (!(obj is Array))
				{
					continue;
				}
				Array array = (Array)obj;
				for (int num5 = 0; num5 < array.Length; num5++)
				{
					Array array2 = (Array)array.GetValue(num5);
					for (int num6 = 0; num6 < array2.Length; num6++)
					{
						object value = array2.GetValue(num6);
						if (value == null)
						{
							continue;
						}
						if (value is ErrorValue)
						{
							return value;
						}
						TypeCode typeCode2 = Type.GetTypeCode(value.GetType());
						switch (typeCode2)
						{
						case TypeCode.Double:
						{
							double num7 = (double)value;
							if (num7 == 0.0)
							{
								// A zero factor returns 0 at once and leaves the other arguments
								// unevaluated, so an error in a later argument is not reported.
								return 0;
							}
							num *= num7;
							flag = false;
							break;
						}
						case TypeCode.DateTime:
						{
							double num8 = DateConverter2.atwy((DateTime)value, Context.aely().ytl());
							if (num8 == 0.0)
							{
								return 0;
							}
							num *= num8;
							flag = false;
							break;
						}
						}
					}
				}
				continue;
			}
			switch (typeCode)
			{
			case TypeCode.Double:
			{
				double num4 = (double)obj;
				if (num4 == 0.0)
				{
					return 0;
				}
				num *= num4;
				flag = false;
				break;
			}
			case TypeCode.DateTime:
			{
				double num2 = DateConverter2.atwy((DateTime)obj, Context.aely().ytl());
				if (num2 == 0.0)
				{
					return 0;
				}
				num *= num2;
				flag = false;
				break;
			}
			case TypeCode.String:
				// A string counts only when the node's first qqb entry is 23; all other strings
				// are ignored.
				if (node.qqb()[0] != 23)
				{
					break;
				}
				if (!NameValidator.azym((string)obj))
				{
					return (ErrorValue)8;
				}
				// A string that passes azym but fails double.Parse is skipped, and the product is
				// left as it was.
				try
				{
					num *= double.Parse((string)obj);
					flag = false;
				}
				catch
				{
				}
				break;
			}
		}
		if (flag)
		{
			return 0.0;
		}
		return num;
	}

	/// <summary>
	/// Takes two number vectors of equal length and returns the square of the value
	/// MatrixZalnenor.aeyh gives for them. A null vector makes the result null, and unequal lengths
	/// give error 2.
	/// </summary>
	private object MultiplyArrays(FormulaNode3 A_0, EvalContext A_1)
	{
		FormulaNode3 node = (FormulaNode3)A_0.qqd()[0];
		double[] array = ToNumberVector(node, A_1);
		if (array == null)
		{
			return null;
		}
		FormulaNode3 node2 = (FormulaNode3)A_0.qqd()[1];
		double[] array2 = ToNumberVector(node2, A_1);
		if (array2 == null)
		{
			return null;
		}
		if (array.Length != array2.Length)
		{
			return (ErrorValue)2;
		}
		object obj = MatrixZalnenor.aeyh(array, array2);
		if (obj is ErrorValue)
		{
			return obj;
		}
		return (double)obj * (double)obj;
	}

	/// <summary>
	/// Evaluates both operands first and then lets ArithmeticFunctions.qqj combine them with the
	/// context.
	/// </summary>
	private object CombineOperands(FormulaNode3 A_0, EvalContext A_1)
	{
		object obj = zuf((FormulaNode3)A_0.qqd()[0], A_1);
		object obj2 = zuf((FormulaNode3)A_0.qqd()[1], A_1);
		return ArithmeticFunctions.qqj(obj, obj2, Context.aely());
	}

	/// <summary>
	/// Finds the rank of the first argument among the doubles in the second. Other cell types do
	/// not count toward the list's size.
	/// </summary>
	private object RankValues(FormulaNode3 A_0, EvalContext A_1)
	{
		if (A_0.qqd() == null || (A_0.qqd().Count != 2 && A_0.qqd().Count != 3))
		{
			throw new FormulaException((ErrorCode)5, RecordTableEnumerator.b("423567138141cf1cad47523a7641dc3f", 16) + A_1.tov().afnx().lfg() + RecordTableEnumerator.b("8a9830e3a8876fd657f2059ff222b55d", 16) + A_1.tpl());
		}
		FormulaNode3 node = (FormulaNode3)A_0.qqd()[0];
		object obj = zuf(node, A_1);
		FormulaNode3 node2 = (FormulaNode3)A_0.qqd()[1];
		object obj2 = zuf(node2, A_1);
		if (!(obj2 is object[][]))
		{
			return (ErrorValue)5;
		}
		object[][] array = (object[][])obj2;
		if (!(obj is double))
		{
			return (ErrorValue)8;
		}
		object[] array2 = array[0];
		ArrayList list = new ArrayList();
		for (int i = 0; i < array.Length; i++)
		{
			// Every row is read to the width of the first row.
			for (int j = 0; j < array2.Length; j++)
			{
				object value = array[i][j];
				if (value is double)
				{
					list.Add(value);
				}
			}
		}
		list.Sort();
		double num = (double)obj;
		int index = 0;
		// The linear search stops at the first equal value in the ascending list; if the value is
		// not found, error 2 is returned.
		while (index < list.Count && (double)list[index] != num)
		{
			index++;
		}
		if (index >= list.Count)
		{
			return (ErrorValue)2;
		}
		if (A_0.qqd().Count == 3)
		{
			FormulaNode3 node3 = (FormulaNode3)A_0.qqd()[2];
			object obj3 = zuf(node3, A_1);
			if (!(obj3 is double))
			{
				return (ErrorValue)8;
			}
			int order = (int)NumberConverter.jtg(obj3);
			// A nonzero third argument ranks in ascending order. For the list [1,3,3,5] and the
			// value 3, the index is 1, so the rank is 2.
			if (order != 0)
			{
				return (double)(index + 1);
			}
		}
		// This skips the run of equal values. For [1,3,3,5] and 3, index reaches 3, so 4-3+1=2;
		// for 5 the result is 1.
		index++;
		while (index < list.Count && (double)list[index] == num)
		{
			index++;
		}
		return (double)(list.Count - index + 1);
	}

	/// <summary>
	/// Reads three to six arguments, converts each to a double, and returns any value that does not
	/// convert as it is.
	/// </summary>
	private object ComputeWeightedResult(FormulaNode3 A_0, EvalContext A_1)
	{
		int count = A_0.qqd().Count;
		if (A_0.qqd() == null || count < 3 || count > 6)
		{
			throw new FormulaException((ErrorCode)5, RecordTableEnumerator.b("8f6e5c4dec5985d5f536c671554f5383", 10) + A_1.tov().afnx().lfg() + RecordTableEnumerator.b("8a9830e3a8876fd657f2059ff222b55d", 10) + A_1.tpl());
		}
		object obj = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[0], A_1), Context.aely().ytl());
		if (!(obj is double))
		{
			return obj;
		}
		double num = (double)obj;
		double num2 = 0.0;
		double num3 = 0.0;
		bool flag = false;
		object obj2 = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[1], A_1), Context.aely().ytl());
		if (!(obj2 is double))
		{
			return obj2;
		}
		num2 = (double)obj2;
		// A non-negative second argument makes the fourth argument be evaluated before the third.
		// Which conversion failure is returned first depends on this order.
		if (num2 >= 0.0 && count > 3)
		{
			object obj3 = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[3], A_1), Context.aely().ytl());
			if (!(obj3 is double))
			{
				return obj3;
			}
			num3 = (double)obj3;
			flag = true;
		}
		double num4 = 0.0;
		object obj4 = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[2], A_1), Context.aely().ytl());
		if (!(obj4 is double))
		{
			return obj4;
		}
		num4 = (double)obj4;
		if (count > 3 && !flag)
		{
			object obj5 = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[3], A_1), Context.aely().ytl());
			if (!(obj5 is double))
			{
				return obj5;
			}
			num3 = (double)obj5;
		}
		double num5 = 0.0;
		if (count > 4)
		{
			object obj6 = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[4], A_1), Context.aely().ytl());
			if (!(obj6 is double))
			{
				return obj6;
			}
			num5 = (double)obj6;
			// Any nonzero fifth argument becomes 1, so 3 is passed as 1.
			if (num5 != 0.0)
			{
				num5 = 1.0;
			}
		}
		// The sixth argument defaults to 0.1, and an explicit 0 is also replaced by 0.1.
		double num6 = 0.1;
		if (count > 5)
		{
			object obj7 = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[5], A_1), Context.aely().ytl());
			if (!(obj7 is double))
			{
				return obj7;
			}
			num6 = (double)obj7;
			if (num6 == 0.0)
			{
				num6 = 0.1;
			}
		}
		if (num == 0.0)
		{
			return (ErrorValue)5;
		}
		if (num6 <= -1.0)
		{
			return (ErrorValue)8;
		}
		// The third argument is passed before the fourth.
		return Calculator.jtt(num, num2, num4, num3, num5, num6);
	}

	/// <summary>
	/// Returns null when the second argument is null or not an array.
	/// </summary>
	private object BuildLookupTable(FormulaNode3 A_0, EvalContext A_1)
	{
		object obj = zuf((FormulaNode3)A_0.qqd()[1], A_1);
		if (obj == null)
		{
			return null;
		}
		if (!(obj is Array))
		{
			return null;
		}
		double[][] array = ValueConverter.aleq(obj, Context.aely().ytl());
		double[] array2 = array[0];
		int num = array.Length;
		int num2 = array2.Length;
		// The second argument is flattened row by row, with cell (r,c) stored at r*width+c. In a
		// 2×3 range, (1,2) lands at 5.
		double[] array3 = new double[num * num2];
		for (int num3 = 0; num3 < num; num3++)
		{
			double[] array4 = array[num3];
			for (int num4 = 0; num4 < num2; num4++)
			{
				array3[num3 * num2 + num4] = array4[num4];
			}
		}
		double[][] array5 = ValueConverter.aleq(zuf((FormulaNode3)A_0.qqd()[0], A_1), Context.aely().ytl());
		object[][] array6 = MatrixZalnenor.aeyg(array3, array5);
		// The result has seven rows, each as wide as the first argument's first row. Cells that
		// are not set stay null.
		object[][] array7 = new object[7][];
		int num5 = array5[0].Length;
		for (int i = 0; i < 7; i++)
		{
			array7[i] = new object[num5];
			switch (i)
			{
			case 0:
				array7[0][0] = RecordTableEnumerator.b("", 12) + num5.ToString() + RecordTableEnumerator.b("", 12);
				break;
			case 1:
				for (int j = 0; j < num5; j++)
				{
					array7[1][j] = RecordTableEnumerator.b("8ae8ff610c704ff61dd5f93e54f884dc", 12) + (j + 1).ToString() + RecordTableEnumerator.b("3af8546e0d8b1c3b829a35d004df4f62", 12);
				}
				break;
			case 2:
				for (int k = 0; k < num5; k++)
				{
					// The first num5 entries of aeyh's first row are written in reverse order.
					array7[2][k] = array6[0][num5 - k - 1];
				}
				break;
			case 3:
				array7[3][0] = RecordTableEnumerator.b("d71b5c173d09c4438220202ac89d89b1", 12);
				break;
			case 4:
				// This is the entry just after those num5 entries.
				array7[4][0] = array6[0][num5];
				break;
			case 5:
				array7[5][0] = RecordTableEnumerator.b("f9f47fa20776f2d80fbc205d2026f268", 12);
				break;
			case 6:
				array7[6][0] = array6[2][1];
				break;
			}
		}
		return array7;
	}
}

/*
 * Evaluates several spreadsheet functions from a parsed formula node, one method per function.
 * Each method reads the arguments from A_0.rat() and evaluates each one with aaqy against cell
 * A_1. Most methods then convert the result with ValueConverter.amix using the context's zqe()
 * value and return any non-double result unchanged. Methods either return ErrorValue codes
 * themselves or pass the checked numbers to StatisticsFunctions, ArrayMath or
 * StatisticalFunctions. RANK and EvaluateStatistics throw RecordException, naming the sheet and
 * cell address, when the argument count is wrong.
 */
using System;
using System.Web;
using System.Data;
using System.Collections;
using System.Windows.Forms;

internal partial class FormulaEvaluator2
{
	/// <summary>
	/// Needs four arguments, with a fifth and sixth that default to 0.0 when absent; a non-double
	/// from any argument is returned as the result.
	/// </summary>
	private object EvaluateVariance(FormulaNode A_0, CellValue8 A_1)
	{
		double c;
		double d;
		double e;
		double g;
		double i;
		double l;
		int a = A_0.rat().Count;
		object b = ValueConverter.amix(this.aaqy(A_0.rat()[0] as FormulaNode, A_1), this.Context.afnp().zqe());
		if (!(b is double))
		{
			return b;
		}
		c = (double)b;
		b = ValueConverter.amix(this.aaqy(A_0.rat()[1] as FormulaNode, A_1), this.Context.afnp().zqe());
		if (!(b is double))
		{
			return b;
		}
		d = (double)b;
		b = ValueConverter.amix(this.aaqy(A_0.rat()[2] as FormulaNode, A_1), this.Context.afnp().zqe());
		if (!(b is double))
		{
			return b;
		}
		e = (double)b;
		// The second argument must lie in the range 1 to the third; this check runs before the
		// fourth argument is evaluated, so its error takes precedence.
		if (d < 1.0 || d > e)
		{
			return ErrorValue.Number;
		}
		b = ValueConverter.amix(this.aaqy(A_0.rat()[3] as FormulaNode, A_1), this.Context.afnp().zqe());
		if (!(b is double))
		{
			return b;
		}
		g = (double)b;
		i = 0.0;
		l = 0.0;
		if (a > 4)
		{
			b = ValueConverter.amix(this.aaqy(A_0.rat()[4] as FormulaNode, A_1), this.Context.afnp().zqe());
			if (!(b is double))
			{
				return b;
			}
			i = (double)b;
			if (a > 5)
			{
				b = ValueConverter.amix(this.aaqy(A_0.rat()[5] as FormulaNode, A_1), this.Context.afnp().zqe());
				if (!(b is double))
				{
					return b;
				}
				l = (double)b;
				// Any nonzero sixth argument becomes 1.0, so passing 5 is the same as passing 1.
				if (l != 0.0)
				{
					l = 1.0;
				}
			}
		}
		return StatisticsFunctions.kco(c, d, e, g, i, l);
	}
	/// <summary>
	/// Multiplies every numeric argument, flattening array results one row at a time, and returns
	/// the first ErrorValue it meets; nulls, non-numeric array elements and other types are
	/// skipped. For example, 2 and {3,4} give 24.
	/// </summary>
	private object EvaluateProduct(FormulaNode A_0, CellValue8 A_1)
	{
		double num = 1.0;
		bool flag = true;
		int num2 = 0;
		int num3 = A_0.rat().Count;
		while (num2 < num3)
		{
			FormulaNode sPR = (FormulaNode)A_0.rat()[num2];
			object obj = this.aaqy(sPR, A_1);
			if (obj != null)
			{
				if (obj is ErrorValue)
				{
					return obj;
				}
				TypeCode typeCode = Type.GetTypeCode(obj.GetType());
				if (typeCode == TypeCode.Object)
				{
					Array array = obj as Array;
					if (array != null)
					{
						for (int i = 0; i < array.Length; i++)
						{
							// Array results are treated as arrays of rows, so each outer element
							// is cast to Array.
							Array array2 = (Array)array.GetValue(i);
							for (int j = 0; j < array2.Length; j++)
							{
								object value = array2.GetValue(j);
								if (value == null)
								{
									continue;
								}
								if (value is ErrorValue)
								{
									return value;
								}
								TypeCode valueCode = Type.GetTypeCode(value.GetType());
								double num4;
								if (valueCode == TypeCode.Double)
								{
									num4 = (double)value;
								}
								else if (valueCode == TypeCode.DateTime)
								{
									num4 = DateConverter.avft((DateTime)value, this.Context.afnp().zqe());
								}
								else
								{
									continue;
								}
								// A zero factor ends the scan at once and returns 0, so later
								// arguments, including errors, are never evaluated.
								if (num4 == 0.0)
								{
									return 0;
								}
								num *= num4;
								flag = false;
							}
						}
					}
				}
				else if (typeCode == TypeCode.Double || typeCode == TypeCode.DateTime)
				{
					double num4;
					if (typeCode == TypeCode.Double)
					{
						num4 = (double)obj;
					}
					else
					{
						num4 = DateConverter.avft((DateTime)obj, this.Context.afnp().zqe());
					}
					if (num4 == 0.0)
					{
						return 0;
					}
					num *= num4;
					flag = false;
				}
				else if (typeCode == TypeCode.String && sPR.rav()[0] == 23)
				{
					if (!NameValidator2.bbjl((string)obj))
					{
						return ErrorValue.Value;
					}
					try
					{
						num *= double.Parse((string)obj);
						flag = false;
					}
					catch
					{
					}
				}
			}
			num2++;
		}
		// With no numeric factor seen, the result is 0.0 rather than the empty product 1.0.
		if (flag)
		{
			return 0.0;
		}
		return num;
	}
	/// <summary>
	/// A null from EvaluateNumberArray for either argument is returned as null. Arrays of different
	/// lengths give NotAvailable. Otherwise the afzz result is multiplied by itself, so a result of
	/// 3 becomes 9.
	/// </summary>
	private object EvaluateSumProduct(FormulaNode A_0, CellValue8 A_1)
	{
		double[] y = this.EvaluateNumberArray(A_0.rat()[0] as FormulaNode, A_1);
		if (y == null)
		{
			return null;
		}
		double[] y2 = this.EvaluateNumberArray(A_0.rat()[1] as FormulaNode, A_1);
		if (y2 == null)
		{
			return null;
		}
		if (y.Length != y2.Length)
		{
			return ErrorValue.NotAvailable;
		}
		object obj = ArrayMath.afzz(y, y2);
		if (obj is ErrorValue)
		{
			return obj;
		}
		return (double)obj * (double)obj;
	}
	/// <summary>
	/// Both arguments are evaluated without type checks, and ResolveValue handles them together
	/// with the context's afnp() object.
	/// </summary>
	private object EvaluatePairOperation(FormulaNode A_0, CellValue8 A_1)
	{
		object value = this.aaqy(A_0.rat()[0] as FormulaNode, A_1);
		object value2 = this.aaqy(A_0.rat()[1] as FormulaNode, A_1);
		return StatisticalFunctions.ResolveValue(value, value2, this.Context.afnp());
	}
	private object EvaluateRank(FormulaNode A_0, CellValue8 A_1)
	{
		if (A_0.rat() == null || (A_0.rat().Count != 2 && A_0.rat().Count != 3))
		{
			throw new RecordException(ErrorCode.InvalidArgument, "Wrong number of arguments for function RANK in worksheet " + A_1.Sheet().agpp().lns() + ", cell " + A_1.ToAddress());
		}
		FormulaNode sPR = (FormulaNode)A_0.rat()[0];
		object obj = this.aaqy(sPR, A_1);
		FormulaNode sPR2 = (FormulaNode)A_0.rat()[1];
		object obj2 = this.aaqy(sPR2, A_1);
		// The range argument is checked before the value argument, so a bad range reports Number
		// even when the value is also invalid.
		if (!(obj2 is object[][]))
		{
			return ErrorValue.Number;
		}
		object[][] array = (object[][])obj2;
		if (!(obj is double))
		{
			return ErrorValue.Value;
		}
		// Every row is read up to the width of the first row, so each row must be at least that
		// long.
		object[] array2 = array[0];
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < array.Length; i++)
		{
			for (int j = 0; j < array2.Length; j++)
			{
				object value = array[i][j];
				if (value is double)
				{
					arrayList.Add(value);
				}
			}
		}
		// After the ascending sort, k stops at the first copy of the value; a value not in the
		// range gives NotAvailable.
		arrayList.Sort();
		double num = (double)obj;
		int k = 0;
		while (k < arrayList.Count && (double)arrayList[k] != num)
		{
			k++;
		}
		if (k >= arrayList.Count)
		{
			return ErrorValue.NotAvailable;
		}
		if (A_0.rat().Count == 3)
		{
			FormulaNode sPR3 = (FormulaNode)A_0.rat()[2];
			object obj3 = this.aaqy(sPR3, A_1);
			if (!(obj3 is double))
			{
				return ErrorValue.Value;
			}
			int num2 = (int)ValueConverter4.ToDouble(obj3);
			// A nonzero third argument ranks in ascending order: with sorted {1,3,3,7} and value
			// 3, k is 1, so the rank is 2.
			if (num2 != 0)
			{
				return (double)(k + 1);
			}
		}
		// Descending rank skips past the last duplicate. In the same example k ends at 3, giving 4
		// - 3 + 1 = 2.
		k++;
		while (k < arrayList.Count && (double)arrayList[k] == num)
		{
			k++;
		}
		return (double)(arrayList.Count - k + 1);
	}
	/// <summary>
	/// Takes 3 to 6 arguments; the numeric checks on the first and sixth arguments run only after
	/// every argument has been evaluated.
	/// </summary>
	private object EvaluateStatistics(FormulaNode A_0, CellValue8 A_1)
	{
		if (A_0.rat() == null)
		{
			throw new RecordException(ErrorCode.InvalidArgument, "Wrong number of arguments in worksheet " + A_1.Sheet().agpp().lns() + ", cell " + A_1.ToAddress());
		}
		int num = A_0.rat().Count;
		if (num < 3 || num > 6)
		{
			throw new RecordException(ErrorCode.InvalidArgument, "Wrong number of arguments in worksheet " + A_1.Sheet().agpp().lns() + ", cell " + A_1.ToAddress());
		}
		object obj = ValueConverter.amix(this.aaqy((FormulaNode)A_0.rat()[0], A_1), this.Context.afnp().zqe());
		if (!(obj is double))
		{
			return obj;
		}
		double num2 = (double)obj;
		double num3 = 0.0;
		double num4 = 0.0;
		bool flag = false;
		obj = ValueConverter.amix(this.aaqy((FormulaNode)A_0.rat()[1], A_1), this.Context.afnp().zqe());
		if (!(obj is double))
		{
			return obj;
		}
		num3 = (double)obj;
		// When the second argument is non-negative, the fourth argument is evaluated before the
		// third, so its error is returned first; flag stops it being evaluated twice.
		if (num3 >= 0.0 && num > 3)
		{
			obj = ValueConverter.amix(this.aaqy((FormulaNode)A_0.rat()[3], A_1), this.Context.afnp().zqe());
			if (!(obj is double))
			{
				return obj;
			}
			num4 = (double)obj;
			flag = true;
		}
		obj = ValueConverter.amix(this.aaqy((FormulaNode)A_0.rat()[2], A_1), this.Context.afnp().zqe());
		if (!(obj is double))
		{
			return obj;
		}
		double num5 = (double)obj;
		if (num > 3 && !flag)
		{
			obj = ValueConverter.amix(this.aaqy((FormulaNode)A_0.rat()[3], A_1), this.Context.afnp().zqe());
			if (!(obj is double))
			{
				return obj;
			}
			num4 = (double)obj;
		}
		double num6 = 0.0;
		if (num > 4)
		{
			obj = ValueConverter.amix(this.aaqy((FormulaNode)A_0.rat()[4], A_1), this.Context.afnp().zqe());
			if (!(obj is double))
			{
				return obj;
			}
			num6 = (double)obj;
			if (num6 != 0.0)
			{
				num6 = 1.0;
			}
		}
		// The sixth argument defaults to 0.1, and an explicit zero is also replaced by 0.1.
		double num7 = 0.1;
		if (num > 5)
		{
			obj = ValueConverter.amix(this.aaqy((FormulaNode)A_0.rat()[5], A_1), this.Context.afnp().zqe());
			if (!(obj is double))
			{
				return obj;
			}
			num7 = (double)obj;
			if (num7 == 0.0)
			{
				num7 = 0.1;
			}
		}
		if (num2 == 0.0)
		{
			return ErrorValue.Number;
		}
		if (num7 <= -1.0)
		{
			return ErrorValue.Value;
		}
		return StatisticsFunctions.kcj(num2, num3, num5, num4, num6, num7);
	}
}

/*
 * Evaluates spreadsheet-style statistical functions from a parsed node's child arguments in the
 * context of a cell. Each method evaluates its arguments through xgw or EvaluateToDoubleArray,
 * passes back the first ErrorValue it meets, and converts values into double arrays with
 * ValueConverter. It then hands the numbers to StatisticsToolkit or ArrayFunctions. Two methods
 * fit a line to known values and project it over new x values, one of them on a log scale. Another
 * multiplies values for a geometric mean.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator4
{
	/// <summary>
	/// Child 0 holds the known y values. Child 1 optionally holds the known x values, child 2 the
	/// new x values, and child 3 an optional bool passed to the fit, which defaults to true. The
	/// result is a grid of fitted values shaped like the new x values.
	/// </summary>
	private object EvaluateScaledMatrix(RecordNode A_0, Cell4 A_1)
	{
		RecordNode node = (RecordNode)A_0.Children[0];
		object obj = this.xgw(node, A_1);
		if (obj == null)
		{
			return null;
		}
		if (obj is ErrorValue)
		{
			return obj;
		}
		if (!(obj is System.Array))
		{
			return null;
		}
		double[][] array = ValueConverter.amjv(obj, this.Context.afok().zqz());
		double[] array2 = array[0];
		int num = array.Length;
		int num2 = array2.Length;
		// Flattens row by row using the first row's length: in a 2x3 grid, the element at row 1,
		// column 2 lands at index 1*3+2 = 5.
		double[] array3 = new double[num * num2];
		int i = 0;
		while (i < num)
		{
			array2 = array[i];
			for (int j = 0; j < num2; j++)
			{
				array3[i * num2 + j] = array2[j];
			}
			i++;
		}
		double[][] array6 = null;
		if (A_0.Children.Count > 2)
		{
			node = (RecordNode)A_0.Children[2];
			object obj3 = this.xgw(node, A_1);
			if (obj3 != null && obj3 is ErrorValue)
			{
				return obj3;
			}
			array6 = ValueConverter.amjv(obj3, this.Context.afok().zqz());
		}
		bool flag = true;
		// Children 2 and 3 are evaluated before child 1, so an error in child 2 is returned ahead
		// of one in child 1.
		if (A_0.Children.Count > 3)
		{
			node = (RecordNode)A_0.Children[3];
			object obj4 = this.xgw(node, A_1);
			if (obj4 != null && obj4 is bool)
			{
				flag = (bool)obj4;
			}
		}
		double[][] array5 = null;
		if (A_0.Children.Count > 1)
		{
			node = (RecordNode)A_0.Children[1];
			object obj2 = this.xgw(node, A_1);
			if (obj2 != null && obj2 is ErrorValue)
			{
				return obj2;
			}
			array5 = ValueConverter.amjv(obj2, this.Context.afok().zqz());
		}
		double[] array4;
		if (array5 != null && array5.Length != 0)
		{
			// A column of x values as long as the y list is turned into a single row, because only
			// the first row is used below.
			if (array5.Length == array3.Length && array5[0].Length == 1)
			{
				array5 = StatisticsToolkit.TransposeMatrix(array5);
			}
			array4 = array5[0];
			if (array4 == null || array4.Length == 0)
			{
				array4 = new double[array3.Length];
				for (int k = 0; k < array3.Length; k++)
				{
					array4[k] = (double)(k + 1);
				}
			}
		}
		else
		{
			array4 = new double[array3.Length];
			int k = 0;
			while (k < array3.Length)
			{
				array4[k] = (double)(k + 1);
				k++;
			}
			// The default x values 1..n are also stored as array5, so they become the new x values
			// when child 2 is absent.
			array5 = new double[1][];
			array5[0] = array4;
		}
		// For example, six y values against four x values give #N/A.
		if (array4.Length != array3.Length)
		{
			return ErrorValue.NotAvailable;
		}
		double[] array7 = StatisticsToolkit.FitLinearRegression(array3, array4, flag);
		if (array6 == null)
		{
			array6 = array5;
		}
		object[][] array8 = new object[array6.Length][];
		for (int l = 0; l < array6.Length; l++)
		{
			array8[l] = new object[array6[l].Length];
			for (int m = 0; m < array6[l].Length; m++)
			{
				// The first fit coefficient multiplies x and the second is added: coefficients [2,
				// 1] at x = 3 give 7.
				array8[l][m] = array7[0] * array6[l][m] + array7[1];
			}
		}
		return array8;
	}

	/// <summary>
	/// Same argument layout as EvaluateScaledMatrix, but it takes the log of each y value before
	/// fitting and exponentiates each projection. For y = e^x, the fit gives coefficients [1, 0],
	/// so x = 4 yields e^4.
	/// </summary>
	private object EvaluateExpTransform(RecordNode A_0, Cell4 A_1)
	{
		RecordNode node = (RecordNode)A_0.Children[0];
		object obj = this.xgw(node, A_1);
		if (obj == null)
		{
			return null;
		}
		if (obj is ErrorValue)
		{
			return obj;
		}
		if (!(obj is System.Array))
		{
			return null;
		}
		double[][] array = ValueConverter.amjv(obj, this.Context.afok().zqz());
		double[] array2 = array[0];
		int num = array.Length;
		int num2 = array2.Length;
		double[] array3 = new double[num * num2];
		for (int i = 0; i < num; i++)
		{
			array2 = array[i];
			for (int j = 0; j < num2; j++)
			{
				array3[i * num2 + j] = array2[j];
			}
		}
		object obj2 = null;
		if (A_0.Children.Count > 1)
		{
			node = (RecordNode)A_0.Children[1];
			obj2 = this.xgw(node, A_1);
			if (obj2 != null && obj2 is ErrorValue)
			{
				return obj2;
			}
		}
		double[][] array6 = null;
		if (A_0.Children.Count > 2)
		{
			node = (RecordNode)A_0.Children[2];
			object obj3 = this.xgw(node, A_1);
			if (obj3 != null && obj3 is ErrorValue)
			{
				return obj3;
			}
			array6 = ValueConverter.amjv(obj3, this.Context.afok().zqz());
		}
		bool flag = true;
		if (A_0.Children.Count > 3)
		{
			node = (RecordNode)A_0.Children[3];
			object obj4 = this.xgw(node, A_1);
			if (obj4 != null && obj4 is bool)
			{
				flag = (bool)obj4;
			}
		}
		double[][] array5 = null;
		if (obj2 != null)
		{
			// Child 1 was evaluated before children 2 and 3, but it is converted only here.
			array5 = ValueConverter.amjv(obj2, this.Context.afok().zqz());
		}
		double[] array4;
		if (array5 != null && array5.Length != 0)
		{
			if (array5.Length == array3.Length && array5[0].Length == 1)
			{
				array5 = StatisticsToolkit.TransposeMatrix(array5);
			}
			array4 = array5[0];
			if (array4 == null || array4.Length == 0)
			{
				array4 = new double[array3.Length];
				for (int l = 0; l < array3.Length; l++)
				{
					array4[l] = (double)(l + 1);
				}
			}
		}
		else
		{
			array4 = new double[array3.Length];
			for (int l = 0; l < array3.Length; l++)
			{
				array4[l] = (double)(l + 1);
			}
		}
		if (array4.Length != array3.Length)
		{
			return ErrorValue.NotAvailable;
		}
		for (int k = 0; k < array3.Length; k++)
		{
			array3[k] = Math.Log(array3[k]);
		}
		double[] array7 = StatisticsToolkit.FitLinearRegression(array3, array4, flag);
		if (array6 == null)
		{
			// array5 stays null when child 1 is absent, so new x values default to 1..n here.
			array6 = array5;
			if (array6 == null)
			{
				array6 = new double[1][];
				array6[0] = new double[array3.Length];
				for (int n = 0; n < array3.Length; n++)
				{
					array6[0][n] = (double)(n + 1);
				}
			}
		}
		object[][] array8 = new object[array6.Length][];
		for (int num3 = 0; num3 < array6.Length; num3++)
		{
			array8[num3] = new object[array6[num3].Length];
			for (int num4 = 0; num4 < array6[num3].Length; num4++)
			{
				array8[num3][num4] = Math.Exp(array7[0] * array6[num3][num4] + array7[1]);
			}
		}
		return array8;
	}

	/// <summary>
	/// Evaluates every child as a matrix and returns the first error found. A child that does not
	/// convert gives #REF!, as does a child whose row count differs from the first child's. Column
	/// counts are not compared here.
	/// </summary>
	private object EvaluateStackedMatrices(RecordNode A_0, Cell4 A_1)
	{
		double[][][] array = new double[A_0.Children.Count][][];
		for (int i = 0; i < A_0.Children.Count; i++)
		{
			RecordNode node = (RecordNode)A_0.Children[i];
			object obj = this.xgw(node, A_1);
			if (obj != null && obj is ErrorValue)
			{
				return obj;
			}
			double[][] array2 = ValueConverter.amjv(obj, this.Context.afok().zqz());
			array[i] = array2;
		}
		int num = -1;
		for (int j = 0; j < array.Length; j++)
		{
			double[][] array3 = array[j];
			if (array3 == null)
			{
				return ErrorValue.Reference;
			}
			if (j == 0)
			{
				num = array3.Length;
			}
			else if (num != array3.Length)
			{
				return ErrorValue.Reference;
			}
		}
		return StatisticsToolkit.SumOfRowProducts(array);
	}

	private object EvaluateWithPairResult(RecordNode A_0, Cell4 A_1)
	{
		RecordNode node = (RecordNode)A_0.Children[0];
		double[] array = this.EvaluateToDoubleArray(node, A_1);
		if (array != null)
		{
			node = (RecordNode)A_0.Children[1];
			double[] array2 = this.EvaluateToDoubleArray(node, A_1);
			if (array2 != null)
			{
				bool flag = false;
				// The bool output of apan is discarded.
				return ValueConverter.amju(ArrayFunctions.apan(array, array2, out flag));
			}
		}
		return null;
	}

	/// <summary>
	/// Multiplies every value and counts them, then takes the count-th root of the product.
	/// </summary>
	private object EvaluateGeometricMean(RecordNode A_0, Cell4 A_1)
	{
		double num = 1.0;
		int num2 = 0;
		int num3 = 0;
		while (num3 < A_0.Children.Count)
		{
			RecordNode node = (RecordNode)A_0.Children[num3];
			object obj = this.xgw(node, A_1);
			if (obj is System.Array)
			{
				ArrayList arrayList = new ArrayList();
				obj = ValueConverter.amju(arrayList, obj, A_1, false, false, false, false, this.Context.afok().zqz(), false);
				if (obj != null && obj is ErrorValue)
				{
					return obj;
				}
				// A zero inside an array does not return early; it makes the product zero while
				// counting continues.
				for (int i = 0; i < arrayList.Count; i++)
				{
					if ((double)arrayList[i] < 0.0)
					{
						return ErrorValue.Num;
					}
					num *= (double)arrayList[i];
				}
				num2 += arrayList.Count;
			}
			else
			{
				if (obj != null)
				{
					obj = ValueConverter.amjs(this.Context, obj, false);
				}
				else
				{
					// A null scalar counts as zero, so the check below returns 0.
					obj = 0.0;
				}
				if (obj is ErrorValue)
				{
					return obj;
				}
				double num4 = (double)obj;
				// A zero scalar returns 0 at once, so later arguments are never evaluated and
				// their errors or negatives go unreported.
				if (num4 == 0.0)
				{
					return 0.0;
				}
				if (num4 < 0.0)
				{
					return ErrorValue.Num;
				}
				num *= num4;
				num2++;
			}
			num3++;
		}
		// No values at all, for example only empty arrays, give #NUM!.
		if (num2 == 0)
		{
			return ErrorValue.Num;
		}
		// For the values 2 and 8, the product is 16 and the result is 16^(1/2) = 4.
		return Math.Pow(num, 1.0 / (double)num2);
	}

	/// <summary>
	/// Child 0 is converted to a scalar, with null becoming 0, before children 1 and 2 are
	/// evaluated. An error in child 0 therefore returns without evaluating them.
	/// </summary>
	private object EvaluateCombined(RecordNode A_0, Cell4 A_1)
	{
		RecordNode node = (RecordNode)A_0.Children[0];
		object obj = this.xgw(node, A_1);
		object obj2 = ValueConverter.amjs(obj, this.Context.afok().zqz());
		if (obj2 == null)
		{
			obj2 = 0.0;
		}
		else if (obj2 is ErrorValue)
		{
			return obj2;
		}
		node = (RecordNode)A_0.Children[1];
		object obj3 = this.xgw(node, A_1);
		node = (RecordNode)A_0.Children[2];
		object obj4 = this.xgw(node, A_1);
		// Children 1 and 2 are converted together. On success, the result is read as an object
		// array holding two double arrays.
		object obj5 = ValueConverter.amju(obj3, obj4, this.Context.afok());
		if (obj5 != null && obj5 is ErrorValue)
		{
			return obj5;
		}
		object[] array = (object[])obj5;
		return ArrayFunctions.apan((double)obj2, (double[])array[0], (double[])array[1]);
	}
}

/*
 * Brings two operands, each a jagged object array or a single value, to one common row-and-column
 * shape for element-by-element pairing. NormalizeJaggedPair copies jagged inputs, spreads a lone
 * value into a grid shaped like the other operand, then calls AlignArrays. AlignArrays picks
 * shared counts, and ResizeArray rebuilds each grid to them.
 */
using System;
internal partial class ArrayHelper2
{
	/// <summary>
	/// Copies the outer array and each row; elements are not cloned and null rows stay null.
	/// </summary>
	internal static object[][] CopyJaggedArray(object[][] A_0)
	{
		object[][] array = new object[A_0.Length][];
		for (int i = 0; i < A_0.Length; i++)
		{
			if (A_0[i] == null)
			{
				continue;
			}
			array[i] = new object[A_0[i].Length];
			for (int j = 0; j < A_0[i].Length; j++)
			{
				array[i][j] = A_0[i][j];
			}
		}
		return array;
	}

	/// <summary>
	/// A dimension of length one stretches to the other's length, otherwise the shorter wins;
	/// widths come from row 0 only. Example: 3x1 against 1x4 gives 3x4 for both.
	/// </summary>
	private static void AlignArrays(ref Array A_0, ref Array A_1)
	{
		int num;
		if (A_0.Length > A_1.Length)
		{
			num = ((A_1.Length != 1) ? A_1.Length : A_0.Length);
		}
		else if (A_0.Length < A_1.Length)
		{
			num = ((A_0.Length != 1) ? A_0.Length : A_1.Length);
		}
		else
		{
			num = A_0.Length;
		}
		Array array = (Array)A_0.GetValue(0);
		Array array2 = (Array)A_1.GetValue(0);
		int num2;
		if (array.Length > array2.Length)
		{
			num2 = ((array2.Length != 1) ? array2.Length : array.Length);
		}
		else if (array.Length < array2.Length)
		{
			num2 = ((array.Length != 1) ? array.Length : array2.Length);
		}
		else
		{
			num2 = array.Length;
		}
		A_0 = ResizeArray(A_0, num, num2);
		A_1 = ResizeArray(A_1, num, num2);
	}

	private static Array ResizeArray(Array A_0, int A_1, int A_2)
	{
		Array array;
		object[] array2;
		// Already matching row count and row 0 width returns the input itself.
		if (A_0.Length == A_1)
		{
			array = (Array)A_0.GetValue(0);
			if (array.Length == A_2)
			{
				return A_0;
			}
		}
		object[] array3 = new object[A_1];
		bool flag = false;
		array = (Array)A_0.GetValue(0);
		// When row 0 has one element, each output row repeats element 0 of its source row.
		if (array.Length == 1)
		{
			flag = true;
		}
		if (A_0.Length != 1)
		{
			for (int i = 0; i < A_1; i++)
			{
				array2 = new object[A_2];
				array = (Array)A_0.GetValue(i);
				if (flag)
				{
					for (int j = 0; j < A_2; j++)
					{
						array2[j] = array.GetValue(0);
					}
				}
				else
				{
					Array.Copy(array, array2, A_2);
				}
				array3[i] = array2;
			}
			return array3;
		}
		// A single source row is built once and that same row object fills all A_1 slots.
		array2 = new object[A_2];
		if (flag)
		{
			for (int k = 0; k < A_2; k++)
			{
				array2[k] = array.GetValue(0);
			}
		}
		else
		{
			array = (Array)A_0.GetValue(0);
			Array.Copy(array, array2, A_2);
		}
		for (int l = 0; l < A_1; l++)
		{
			array3[l] = array2;
		}
		return array3;
	}

	internal static void NormalizeJaggedPair(ref object A_0, ref object A_1)
	{
		Array array;
		Array array2;
		Array array3;
		Array array4;
		if (A_0 is object[][])
		{
			A_0 = CopyJaggedArray((object[][])A_0);
		}
		if (A_1 is object[][])
		{
			A_1 = CopyJaggedArray((object[][])A_1);
		}
		array = null;
		array2 = null;
		// A non-array A_0 becomes a grid of itself with A_1's row count and row 0's width.
		if (!(A_0 is Array))
		{
			array2 = (Array)A_1;
			array = new object[array2.Length];
			array4 = (Array)array2.GetValue(0);
			for (int i = 0; i < array.Length; i++)
			{
				array3 = new object[array4.Length];
				for (int j = 0; j < array3.Length; j++)
				{
					array3.SetValue(A_0, j);
				}
				array.SetValue(array3, i);
			}
			AlignArrays(ref array, ref array2);
		}
		else
		{
			array = (Array)A_0;
			if (A_1 is Array)
			{
				array2 = (Array)A_1;
				AlignArrays(ref array, ref array2);
			}
			else
			{
				array2 = new object[array.Length];
				array3 = (Array)array.GetValue(0);
				array4 = new object[array3.Length];
				for (int k = 0; k < array4.Length; k++)
				{
					array4.SetValue(A_1, k);
				}
				for (int l = 0; l < array2.Length; l++)
				{
					array2.SetValue(array4, l);
				}
				AlignArrays(ref array, ref array2);
			}
		}
		A_0 = array;
		A_1 = array2;
	}
}

/*
 * Static helpers that let code holding a plain object treat it as a System.Array: test for an
 * array, cast it, read one element or the length, build an array of arrays, view it as double[],
 * and read the upper bound of a two-dimensional object, int or double array.
 */
using System;
using System.Security.Cryptography;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Collections;
using Spire.License;
using System.Data;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Drawings;

partial class ArrayHelper
		{
			internal static bool  IsArray(object  value)
			{
				return (value  is  System.Array);
			}

			internal static System.Array AsArray(object value)
			{
				// The cast throws InvalidCastException when value is not an array.
				return (System.Array)value;
			}

			internal static object GetElement(object value, int  index)
			{
				// GetValue takes a single index, so this works only on one-dimensional arrays.
				return ((System.Array)value).GetValue(index);
			}

			internal static System.Int32 GetLength(object value)
			{
				return ((System.Array)value).Length;
			}

			internal static System.Array CreateArray(System.Int32 length)
			{
				// Each of the length slots starts as a null System.Array reference, and a negative
				// length throws.
				return new System.Array[length];
			}

			internal static double[] ToDoubleArray(System.Array value)
			{
				// The cast succeeds only when the runtime array really is double[]; any other
				// element type throws InvalidCastException.
				return (System.Double[])(object)value;
			}

			internal static int GetUpperBound(object[, ] array, int  dimension)
			{
				return (array as object[,]).GetUpperBound(dimension);
			}

			internal static int GetUpperBound(int[, ] array, int  dimension)
			{
				return (array as int[,]).GetUpperBound(dimension);
			}

			internal static int GetUpperBound(double[, ] array, int  dimension)
			{
				return (array as System.Double[,]).GetUpperBound(dimension);
			}

		}

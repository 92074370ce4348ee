/*
 * Implements statistical spreadsheet functions that read their arguments from a call node `A_0`
 * through `ឫ` or `mqz`, using `A_1` for evaluation. `ᝀ` and `mrd` flatten a range of y values and
 * pair it with x values, or with the default sequence 1..n. They take two coefficients from
 * `ata.ᜀ` and map every new-x cell to `coefficients[0]*x + coefficients[1]`; `mrd` fits on ln y
 * and returns `Math.Exp` of that line. `mre` turns each argument into a jagged double array,
 * checks that the row counts agree and passes them to an `ata.ᜀ` overload, or sums the cells when
 * given a single argument. `mrf` combines two double arrays through `sprᲡ.ᜀ` and converts the
 * outcome with `bbc.ᜀ`.
 */
using System;

namespace MellaRio.Core.GeneratedSpreadsheetFunctions.Statistical
{
	internal partial class sprᮧ
	{
		/// <summary>
		/// Argument 0 holds y values, 1 x values, 2 new x values and 3 a flag. Arguments 2 and 3
		/// are evaluated before argument 1, so a `bfh` in argument 2 is returned even when argument
		/// 1 also evaluates to one.
		/// </summary>
		private object ᝀ(wn A_0, abl A_1)
		{
			wn argument = (wn)A_0.ᜃ()[0];
			object knownYValue = ឫ(argument, A_1);
			// A null or non-array y argument yields null rather than a `bfh` value.
			if (knownYValue == null)
			{
				return null;
			}
			if (knownYValue is bfh)
			{
				return knownYValue;
			}
			if (!(knownYValue is System.Array))
			{
				return null;
			}
			// Rows are flattened row by row, with the width taken from the first row:
			// {{1,2},{3,4}} becomes {1,2,3,4}.
			double[][] knownYRows = bbc.ᜅ(knownYValue, mpu.ᜧ().mdd());
			double[] row = knownYRows[0];
			int rowCount = knownYRows.Length;
			int columnCount = row.Length;
			double[] yValues = new double[rowCount * columnCount];
			for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
			{
				row = knownYRows[rowIndex];
				for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
				{
					yValues[rowIndex * columnCount + columnIndex] = row[columnIndex];
				}
			}
			double[][] newX = null;
			if (A_0.ᜃ().Count > 2)
			{
				argument = (wn)A_0.ᜃ()[2];
				object newXValue = ឫ(argument, A_1);
				if (newXValue is bfh)
				{
					return newXValue;
				}
				newX = bbc.ᜅ(newXValue, mpu.ᜧ().mdd());
			}
			bool useConstant = true;
			if (A_0.ᜃ().Count > 3)
			{
				argument = (wn)A_0.ᜃ()[3];
				object constantValue = ឫ(argument, A_1);
				// Only a bool changes the flag; a number such as 0 leaves `useConstant` true.
				if (constantValue is bool)
				{
					useConstant = (bool)constantValue;
				}
			}
			double[][] knownX = null;
			if (A_0.ᜃ().Count > 1)
			{
				argument = (wn)A_0.ᜃ()[1];
				object knownXValue = ឫ(argument, A_1);
				if (knownXValue is bfh)
				{
					return knownXValue;
				}
				knownX = bbc.ᜅ(knownXValue, mpu.ᜧ().mdd());
			}
			double[] xValues = null;
			if (knownX != null && knownX.Length != 0)
			{
				// A single column with one cell per y value is passed through `ata.ᜂ`. Afterwards
				// only the first row is read, so for other shapes only row 0 supplies the x
				// values.
				if (knownX.Length == yValues.Length && knownX[0].Length == 1)
				{
					knownX = ata.ᜂ(knownX);
				}
				xValues = knownX[0];
			}
			if (xValues == null || xValues.Length == 0)
			{
				// The default x values are 1..n, so four y values get x = {1,2,3,4}.
				xValues = new double[yValues.Length];
				for (int index = 0; index < yValues.Length; index++)
				{
					xValues[index] = index + 1;
				}
				// Storing the defaults in `knownX` makes a missing argument 2 produce results at
				// 1..n.
				if (knownX == null || knownX.Length == 0)
				{
					knownX = new double[1][];
					knownX[0] = xValues;
				}
			}
			// The y count and the x count must match, for example 6 y cells against a 6×1 x
			// column; otherwise `bfh.ᜆ` is returned.
			if (xValues.Length != yValues.Length)
			{
				return bfh.ᜆ;
			}
			double[] coefficients = ata.ᜀ(yValues, xValues, useConstant);
			if (newX == null)
			{
				newX = knownX;
			}
			// The output has the same jagged shape as `newX`. With coefficients {2,1}, a new x of
			// 3 gives 2*3+1 = 7.
			object[][] result = new object[newX.Length][];
			for (int rowIndex = 0; rowIndex < newX.Length; rowIndex++)
			{
				result[rowIndex] = new object[newX[rowIndex].Length];
				for (int columnIndex = 0; columnIndex < newX[rowIndex].Length; columnIndex++)
				{
					result[rowIndex][columnIndex] = coefficients[0] * newX[rowIndex][columnIndex] + coefficients[1];
				}
			}
			return result;
		}


		/// <summary>
		/// Follows the same flow as `ᝀ`, but evaluates arguments in index order. It converts
		/// argument 1 only after the flag is read, and fits the line to the logarithm of y.
		/// </summary>
		private object mrd(wn A_0, abl A_1)
		{
			wn argument = (wn)A_0.ᜃ()[0];
			object knownYValue = ឫ(argument, A_1);
			if (knownYValue == null)
			{
				return null;
			}
			if (knownYValue is bfh)
			{
				return knownYValue;
			}
			if (!(knownYValue is System.Array))
			{
				return null;
			}
			double[][] knownYRows = bbc.ᜅ(knownYValue, mpu.ᜧ().mdd());
			double[] row = knownYRows[0];
			int rowCount = knownYRows.Length;
			int columnCount = row.Length;
			double[] yValues = new double[rowCount * columnCount];
			for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
			{
				row = knownYRows[rowIndex];
				for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
				{
					yValues[rowIndex * columnCount + columnIndex] = row[columnIndex];
				}
			}
			object knownXValue = null;
			if (A_0.ᜃ().Count > 1)
			{
				argument = (wn)A_0.ᜃ()[1];
				knownXValue = ឫ(argument, A_1);
				if (knownXValue is bfh)
				{
					return knownXValue;
				}
			}
			double[][] newX = null;
			if (A_0.ᜃ().Count > 2)
			{
				argument = (wn)A_0.ᜃ()[2];
				object newXValue = ឫ(argument, A_1);
				if (newXValue is bfh)
				{
					return newXValue;
				}
				newX = bbc.ᜅ(newXValue, mpu.ᜧ().mdd());
			}
			bool useConstant = true;
			if (A_0.ᜃ().Count > 3)
			{
				argument = (wn)A_0.ᜃ()[3];
				object constantValue = ឫ(argument, A_1);
				if (constantValue is bool)
				{
					useConstant = (bool)constantValue;
				}
			}
			double[][] knownX = null;
			if (knownXValue != null)
			{
				knownX = bbc.ᜅ(knownXValue, mpu.ᜧ().mdd());
			}
			double[] xValues = null;
			if (knownX != null && knownX.Length != 0)
			{
				if (knownX.Length == yValues.Length && knownX[0].Length == 1)
				{
					knownX = ata.ᜂ(knownX);
				}
				xValues = knownX[0];
			}
			if (xValues == null || xValues.Length == 0)
			{
				xValues = new double[yValues.Length];
				for (int index = 0; index < yValues.Length; index++)
				{
					xValues[index] = index + 1;
				}
			}
			if (xValues.Length != yValues.Length)
			{
				return bfh.ᜆ;
			}
			// Every y value must be positive before taking its natural log; a single value ≤ 0
			// returns `bfh.ᜅ`. The logs overwrite `yValues` in place.
			for (int index = 0; index < yValues.Length; index++)
			{
				if (yValues[index] <= 0)
				{
					return bfh.ᜅ;
				}
				yValues[index] = System.Math.Log(yValues[index]);
			}
			double[] coefficients = ata.ᜀ(yValues, xValues, useConstant);
			if (newX == null)
			{
				newX = knownX;
			}
			// Here `knownX` stays null when argument 1 is absent, so the default row 1..n is built
			// again for the output.
			if (newX == null)
			{
				newX = new double[1][];
				newX[0] = new double[yValues.Length];
				for (int index = 0; index < yValues.Length; index++)
				{
					newX[0][index] = index + 1;
				}
			}
			object[][] result = new object[newX.Length][];
			for (int rowIndex = 0; rowIndex < newX.Length; rowIndex++)
			{
				result[rowIndex] = new object[newX[rowIndex].Length];
				for (int columnIndex = 0; columnIndex < newX[rowIndex].Length; columnIndex++)
				{
					// The fitted line is exponentiated. If `ata.ᜀ` gives {1,0} from y = {e, e²}
					// and x = {1,2}, a new x of 3 yields exp(3).
					result[rowIndex][columnIndex] = System.Math.Exp(coefficients[0] * newX[rowIndex][columnIndex] + coefficients[1]);
				}
			}
			return result;
		}


		/// <summary>
		/// Builds one `double[][]` per argument, returning early on a `bfh` or on the
		/// single-argument path. Only then does it compare row counts and call the array overload
		/// of `ata.ᜀ`.
		/// </summary>
		private object mre(wn A_0, abl A_1)
		{
			double[][][] arrays = new double[A_0.ᜃ().Count][][];
			for (int argumentIndex = 0; argumentIndex < A_0.ᜃ().Count; argumentIndex++)
			{
				wn argument = (wn)A_0.ᜃ()[argumentIndex];
				object value = ឫ(argument, A_1);
				// With exactly one argument, a non-array value is returned as is; an array is
				// summed instead of being passed to `ata.ᜀ`.
				if (A_0.ᜃ().Count == 1)
				{
					if (!(value is System.Array))
					{
						return value;
					}
					System.Array sumRows = (System.Array)value;
					double sum = 0.0;
					for (int rowIndex = 0; rowIndex < sumRows.Length; rowIndex++)
					{
						// Elements that are not arrays are wrapped, so a flat array is summed too.
						// Non-double cells are skipped, so {{1, true, 2}} sums to 3.
						System.Array sumRow = sumRows.GetValue(rowIndex) as System.Array ?? new object[] { sumRows.GetValue(rowIndex) };
						for (int columnIndex = 0; columnIndex < sumRow.Length; columnIndex++)
						{
							if (sumRow.GetValue(columnIndex) is double)
							{
								sum += (double)sumRow.GetValue(columnIndex);
							}
						}
					}
					return sum;
				}
				if (value is System.Array)
				{
					System.Array rows = (System.Array)value;
					// The first element decides whether the value is read as nested rows or as a
					// single flat row.
					object first = rows.GetValue(0);
					if (first is System.Array)
					{
						System.Array row = (System.Array)first;
						arrays[argumentIndex] = new double[rows.Length][];
						for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
						{
							arrays[argumentIndex][rowIndex] = new double[row.Length];
							row = (System.Array)rows.GetValue(rowIndex);
							for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
							{
								object cell = row.GetValue(columnIndex);
								if (cell == null)
								{
									arrays[argumentIndex][rowIndex][columnIndex] = 0.0;
								}
								else if (cell is bfh)
								{
									return cell;
								}
								else
								{
									// Blank and unrecognised cells count as 0, booleans as 1 or 0,
									// and a `bfh` cell is returned as the result.
									switch (System.Type.GetTypeCode(cell.GetType()))
									{
										case System.TypeCode.Boolean:
											arrays[argumentIndex][rowIndex][columnIndex] = (bool)cell ? 1.0 : 0.0;
											break;
										case System.TypeCode.Double:
											arrays[argumentIndex][rowIndex][columnIndex] = (double)cell;
											break;
										case System.TypeCode.DateTime:
											// Dates become numbers through `bpk.ᜀ` with the same
											// `mpu.ᜧ().mdd()` setting that the other conversions
											// use.
											arrays[argumentIndex][rowIndex][columnIndex] = bpk.ᜀ((System.DateTime)cell, mpu.ᜧ().mdd());
											break;
										default:
											arrays[argumentIndex][rowIndex][columnIndex] = 0.0;
											break;
									}
								}
							}
						}
					}
					else
					{
						arrays[argumentIndex] = new double[1][];
						// A flat array becomes a single row and must be a `double[]` for this
						// cast.
						arrays[argumentIndex][0] = (double[])rows;
					}
				}
				else if (value is bfh)
				{
					return value;
				}
				else if (value is double)
				{
					arrays[argumentIndex] = new double[1][];
					arrays[argumentIndex][0] = new double[] { (double)value };
				}
				else
				{
					// Any other scalar, such as a string, returns `bfh.ᜈ`.
					return bfh.ᜈ;
				}
			}
			// Only the outer row counts are compared, not column widths: three rows against two
			// returns `bfh.ᜈ`.
			int length = -1;
			for (int index = 0; index < arrays.Length; index++)
			{
				double[][] current = arrays[index];
				if (index == 0)
				{
					length = current.Length;
				}
				else if (length != current.Length)
				{
					return bfh.ᜈ;
				}
			}
			return ata.ᜀ(arrays);
		}


		/// <summary>
		/// Needs at least two arguments, each read as a `double[]` through `mqz`. A null from
		/// either one returns null before `sprᲡ.ᜀ` is called.
		/// </summary>
		private object mrf(wn A_0, abl A_1)
		{
			double[] dv = null;
			double[] id = null;
			wn me;
			{
				me = (wn)A_0.ᜃ()[0];
				dv = mqz(me, A_1);
			}
			if (dv == null) return null;
			{
				me = (wn)A_0.ᜃ()[1];
				id = mqz(me, A_1);
			}
			if (id == null) return null;
			var dz = false;
			var ylxfo = bbc.ᜀ(sprᲡ.ᜀ(dv, id, out dz));
			return ylxfo;
		}
	}
}

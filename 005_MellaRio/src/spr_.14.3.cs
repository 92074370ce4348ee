/*
 * Evaluates argument nodes of a parsed expression with ឫ and reduces them to numbers: sums, matrix
 * input for ath.ᜀ, a geometric mean, two standard deviations and a sum whose coercion depends on
 * the argument node. Each method walks node.ᜃ() in order and evaluates each argument against the
 * same context. Most of them hand back a bfg value as soon as one appears, so it becomes the
 * method's result. Scalars arrive as double, and ranges arrive as arrays of row arrays.
 */
using System;
using System.Collections;

internal partial class sprᮦ
{
	/// <summary>
	/// With several arguments, each one becomes a jagged double matrix. All matrices must have the
	/// same number of rows before ath.ᜀ receives them, and bfg.ᜈ is returned otherwise.
	/// </summary>
	private object mqy(wt node, abs context)
	{
		double[][][] matrices = new double[node.ᜃ().Count][][];
		for (int index = 0; index < node.ᜃ().Count; index++)
		{
			wt argument = (wt)node.ᜃ()[index];
			object value = ឫ(argument, context);
			// With a single argument no matrix is built: a non-array value is returned unchanged,
			// and an array is reduced to the sum of its double cells.
			if (node.ᜃ().Count == 1)
			{
				if (!(value is Array))
				{
					return value;
				}
				Array outerRows = (Array)value;
				double total = 0.0;
				for (int i = 0; i < outerRows.Length; i++)
				{
					// A row that is not itself an array is wrapped as a one-cell row, so a flat
					// array is summed as well.
					Array cells = outerRows.GetValue(i) as Array ?? new object[] { outerRows.GetValue(i) };
					for (int j = 0; j < cells.Length; j++)
					{
						if (cells.GetValue(j) is double)
						{
							total += (double)cells.GetValue(j);
						}
					}
				}
				return total;
			}
			if (value is Array)
			{
				Array rows = (Array)value;
				object first = rows.GetValue(0);
				if (first is Array)
				{
					Array row = (Array)first;
					matrices[index] = new double[rows.Length][];
					for (int t = 0; t < rows.Length; t++)
					{
						matrices[index][t] = new double[row.Length];
						row = (Array)rows.GetValue(t);
						for (int x = 0; x < row.Length; x++)
						{
							object cell = row.GetValue(x);
							if (cell != null)
							{
								if (cell is bfg)
								{
									return cell;
								}
								// DateTime cells are converted by bpo.ᜀ using the setting from
								// mpo.ᜧ().mcx(), and booleans become 1 or 0. Null cells and cells
								// of any other type count as 0.
								switch (Type.GetTypeCode(cell.GetType()))
								{
								case TypeCode.DateTime:
									matrices[index][t][x] = bpo.ᜀ((DateTime)cell, mpo.ᜧ().mcx());
									break;
								case TypeCode.Double:
									matrices[index][t][x] = (double)cell;
									break;
								case TypeCode.Boolean:
									matrices[index][t][x] = (((bool)cell) ? 1.0 : 0.0);
									break;
								default:
									matrices[index][t][x] = 0.0;
									break;
								}
							}
							else
							{
								matrices[index][t][x] = 0.0;
							}
						}
					}
				}
				else
				{
					matrices[index] = new double[1][];
					matrices[index][0] = (double[])rows;
				}
				continue;
			}
			if (value is bfg)
			{
				return value;
			}
			if (!(value is double))
			{
				return bfg.ᜈ;
			}
			matrices[index] = new double[1][];
			matrices[index][0] = new double[] { (double)value };
		}
		// Only row counts are compared, not row widths. For example, matrices with 3 and 2 rows
		// give bfg.ᜈ.
		int length = -1;
		for (int i = 0; i < matrices.Length; i++)
		{
			double[][] matrix = matrices[i];
			if (i == 0)
			{
				length = matrix.Length;
			}
			else if (length != matrix.Length)
			{
				return bfg.ᜈ;
			}
		}
		return ath.ᜀ(matrices);
	}

	private object mqz(wt node, abs context)
	{
		wt argument = (wt)node.ᜃ()[0];
		double[] first = mqt(argument, context);
		if (first != null)
		{
			argument = (wt)node.ᜃ()[1];
			double[] second = mqt(argument, context);
			if (second != null)
			{
				bool flag = false;
				// The out flag from sprᲢ.ᜀ is discarded, and only its return value is wrapped by
				// bbc.ᜀ.
				return bbc.ᜀ(sprᲢ.ᜀ(first, second, out flag));
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Computes product^(1/count) over all numbers. For example, 2 and 8 give a product of 16 and a
	/// count of 2, so the result is √16 = 4.
	/// </summary>
	private object mra(wt node, abs context)
	{
		double product = 1.0;
		int count = 0;
		for (int index = 0; index < node.ᜃ().Count; index++)
		{
			wt argument = (wt)node.ᜃ()[index];
			object value = ឫ(argument, context);
			if (value is Array)
			{
				ArrayList values = new ArrayList();
				// bbc.ᜀ flattens the array into values. Those values are multiplied without the
				// zero or negative checks that scalars get.
				value = bbc.ᜀ(values, value, context, false, false, false, false, mpo.ᜧ().mcx(), false);
				if (value is bfg)
				{
					return value;
				}
				for (int j = 0; j < values.Count; j++)
				{
					product *= (double)values[j];
				}
				count += values.Count;
				continue;
			}
			if (value != null)
			{
				value = bbc.ᜁ(mpo, value, false);
			}
			else
			{
				// A null scalar becomes 0.0, so it ends up returning bfg.ᜅ through the zero check.
				value = 0.0;
			}
			if (value is bfg)
			{
				return value;
			}
			double number = (double)value;
			// A zero scalar is not a valid input, so an error value is returned at once.
			if (number == 0.0)
			{
				return bfg.ᜅ;
			}
			if (number < 0.0)
			{
				return bfg.ᜅ;
			}
			product *= number;
			count++;
		}
		if (count == 0)
		{
			return bfg.ᜅ;
		}
		// With no arguments, or only empty arrays, count stays 0, and bfg.ᜅ is returned before
		// this division by count.
		return Math.Pow(product, 1.0 / count);
	}

	/// <summary>
	/// Converts the first argument to a number, treating null as 0. It pairs the second and third
	/// arguments into two double arrays through bbc.ᜀ, then passes all three to sprᲢ.ᜀ.
	/// </summary>
	private object mrb(wt node, abs context)
	{
		object obj = ឫ((wt)node.ᜃ()[0], context);
		object target = bbc.ᜁ(obj, mpo.ᜧ().mcx());
		if (target == null)
		{
			target = 0.0;
		}
		else if (target is bfg)
		{
			return target;
		}
		object knownY = ឫ((wt)node.ᜃ()[1], context);
		object knownX = ឫ((wt)node.ᜃ()[2], context);
		object series = bbc.ᜀ(knownY, knownX, mpo.ᜧ());
		if (series is bfg)
		{
			return series;
		}
		object[] pair = (object[])series;
		return sprᲢ.ᜀ((double)target, (double[])pair[0], (double[])pair[1]);
	}

	/// <summary>
	/// Accumulates n, Σx and Σx² from double scalars and from double cells of nested arrays. Cells
	/// of a flat array are skipped.
	/// </summary>
	private object mrc(wt node, abs context)
	{
		double sumOfSquares = 0.0;
		double sum = 0.0;
		int count = 0;
		for (int i = 0; i < node.ᜃ().Count; i++)
		{
			wt argument = (wt)node.ᜃ()[i];
			object value = ឫ(argument, context);
			if (value is bfg)
			{
				return value;
			}
			if (value is double)
			{
				double number = (double)value;
				sum += number;
				sumOfSquares += number * number;
				count++;
			}
			else if (value is Array)
			{
				foreach (object row in (Array)value)
				{
					if (row is Array)
					{
						foreach (object cell in (Array)row)
						{
							if (cell is double)
							{
								double number = (double)cell;
								sum += number;
								sumOfSquares += number * number;
								count++;
							}
						}
					}
				}
			}
		}
		if (count < 2)
		{
			return bfg.ᜀ;
		}
		// This is the n−1 form. For example, 2 and 4 give (2·20 − 36)/(2·1) = 2, so the result is
		// √2 ≈ 1.414.
		double result = Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * (count - 1)));
		return result;
	}

	/// <summary>
	/// Uses the same accumulation as mrc but divides by n², and it accepts a single value.
	/// </summary>
	private object mrd(wt node, abs context)
	{
		double sumOfSquares = 0.0;
		double sum = 0.0;
		int count = 0;
		for (int i = 0; i < node.ᜃ().Count; i++)
		{
			wt argument = (wt)node.ᜃ()[i];
			object value = ឫ(argument, context);
			if (value is bfg)
			{
				return value;
			}
			if (value is double)
			{
				double number = (double)value;
				sum += number;
				sumOfSquares += number * number;
				count++;
			}
			else if (value is Array)
			{
				foreach (object row in (Array)value)
				{
					if (row is Array)
					{
						foreach (object cell in (Array)row)
						{
							if (cell is double)
							{
								double number = (double)cell;
								sum += number;
								sumOfSquares += number * number;
								count++;
							}
						}
					}
				}
			}
		}
		if (count < 1)
		{
			return bfg.ᜀ;
		}
		// For example, 2 and 4 give (2·20 − 36)/4 = 1, so the result is 1.
		double result = Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * count));
		return result;
	}

	/// <summary>
	/// Adds every non-null argument after bbc.ᜁ converts it, with a flag chosen per argument.
	/// </summary>
	private object mre(wt node, abs context)
	{
		double sum = 0.0;
		for (int i = 0; i < node.ᜃ().Count; i++)
		{
			wt argument = (wt)node.ᜃ()[i];
			object value = ឫ(argument, context);
			if (value == null)
			{
				continue;
			}
			if (value is bfg)
			{
				return value;
			}
			bool flag = true;
			// The flag is cleared when the argument node's ᜄ() equals sprᫀ.ᜂ, or when the first
			// entry of ᜁ() is one of the listed codes. Otherwise it stays true.
			if (argument.ᜁ() != null)
			{
				if (argument.ᜄ() == sprᫀ.ᜂ)
				{
					flag = false;
				}
				else
				{
					switch (argument.ᜁ()[0])
					{
					case 11:
					case 23:
					case 29:
					case 33:
					case 34:
						flag = false;
						break;
					}
				}
			}
			value = bbc.ᜁ(mpo, value, flag);
			if (value is bfg)
			{
				return value;
			}
			sum += (double)value;
		}
		return sum;
	}
}

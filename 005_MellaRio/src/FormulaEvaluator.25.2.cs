/*
 * Evaluates aggregate formula functions on a parsed node: geometric mean, a two-sample statistic,
 * sample and population standard deviation, a summation, and criteria-driven record lookups. Each
 * method reads its argument nodes from node.qqd() and gets each argument's value from zuf, passing
 * the same evalContext. Most methods return the first ErrorValue they meet, before any later
 * argument is evaluated. The record lookups split each criterion into a name and a value with
 * LookupHelper.asvc, then hand the work to FunctionInvoker.qpg.
 */
using System;
using System.Collections;
using Spire;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Charts;
internal partial class FormulaEvaluator
{
	// Methods
	private object GeometricMean(FormulaNode3 node, EvalContext evalContext)
	{
		// Running product and count of accepted values; the result is the count-th root of the
		// product, so 2 and 8 give product 16, count 2, and 16^(1/2) = 4.
		double product = 1.0;
		int count = 0;
		for (int index = 0; index < node.qqd().Count; index++)
		{
			FormulaNode3 child = (FormulaNode3) node.qqd()[index];
			object value = this.zuf(child, evalContext);
			// Array arguments are flattened into list by alep; an ErrorValue it returns ends the
			// whole evaluation.
			if (value is Array)
			{
				ArrayList list = new ArrayList();
				value = ValueConverter.alep(list, value, evalContext, false, false, false, false, this.Context.aely().ytl(), false);
				if (value is ErrorValue)
				{
					return value;
				}
				for (int i = 0; i < list.Count; i++)
				{
					// Any flattened entry of zero or below makes the result #NUM, because a root
					// of such a product is not taken.
					if ((double) list[i] <= 0.0)
					{
						return ErrorValue.Num;
					}
					product *= (double) list[i];
				}
				count += list.Count;
				continue;
			}
			// A null argument becomes 0.0, which the zero check below then rejects with #NUM.
			if (value == null)
			{
				value = 0.0;
			}
			else
			{
				value = ValueConverter.alen(this.Context, value, false);
			}
			if (value is ErrorValue)
			{
				return value;
			}
			double number = (double) value;
			// Zero and negative scalars both give #NUM, the same rule the array branch applies.
			if (number == 0.0)
			{
				return ErrorValue.Num;
			}
			if (number < 0.0)
			{
				return ErrorValue.Num;
			}
			product *= number;
			count++;
		}
		// With no accepted values there is no root to take, so #NUM is returned rather than
		// dividing by zero in the exponent.
		if (count == 0)
		{
			return ErrorValue.Num;
		}
		return Math.Pow(product, 1.0 / count);
	}

	private object TwoSampleStatistic(FormulaNode3 node, EvalContext evalContext)
	{
		// The first child is a scalar parameter; a null value is treated as 0.0.
		object first = this.zuf((FormulaNode3) node.qqd()[0], evalContext);
		object parameter = ValueConverter.alen(first, this.Context.aely().ytl());
		if (parameter == null)
		{
			parameter = 0.0;
		}
		else if (parameter is ErrorValue)
		{
			return parameter;
		}
		object left = this.zuf((FormulaNode3) node.qqd()[1], evalContext);
		object right = this.zuf((FormulaNode3) node.qqd()[2], evalContext);
		// alep combines the two sample arguments into an object[] whose two entries are double
		// arrays, which antc receives together with the parameter.
		object samples = ValueConverter.alep(left, right, this.Context.aely());
		if (samples is ErrorValue)
		{
			return samples;
		}
		object[] pair = (object[]) samples;
		return ArrayConverter2.antc((double) parameter, (double[]) pair[0], (double[]) pair[1]);
	}

	private object SampleStandardDeviation(FormulaNode3 node, EvalContext evalContext)
	{
		// One pass keeps the sum and the sum of squares, so the deviation needs no second walk
		// over the data.
		double sumOfSquares = 0.0;
		double sum = 0.0;
		int count = 0;
		for (int index = 0; index < node.qqd().Count; index++)
		{
			FormulaNode3 child = (FormulaNode3) node.qqd()[index];
			object value = this.zuf(child, evalContext);
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is double)
			{
				double number = (double) value;
				sum += number;
				sumOfSquares += number * number;
				count++;
			}
			else if (value is Array)
			{
				foreach (object row in (Array) value)
				{
					if (!(row is Array))
					{
						continue;
					}
					foreach (object cell in (Array) row)
					{
						if (cell is double)
						{
							double number = (double) cell;
							sum += number;
							sumOfSquares += number * number;
							count++;
						}
					}
				}
			}
		}
		// The n-1 divisor needs at least two values, so fewer gives #DIV/0!.
		if (count < 2)
		{
			return ErrorValue.Div0;
		}
		// For 1, 2, 3: count 3, sum 6, sum of squares 14, so (3*14 - 36) / (3*2) = 1 and the
		// result is 1.
		double result = Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * (count - 1)));
		return result;
	}

	/// <summary>
	/// Accumulates exactly as the sample version, but divides by count squared instead of
	/// count*(count-1).
	/// </summary>
	private object PopulationStandardDeviation(FormulaNode3 node, EvalContext evalContext)
	{
		double sumOfSquares = 0.0;
		double sum = 0.0;
		int count = 0;
		for (int index = 0; index < node.qqd().Count; index++)
		{
			FormulaNode3 child = (FormulaNode3) node.qqd()[index];
			object value = this.zuf(child, evalContext);
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is double)
			{
				double number = (double) value;
				sum += number;
				sumOfSquares += number * number;
				count++;
			}
			else if (value is Array)
			{
				foreach (object row in (Array) value)
				{
					if (!(row is Array))
					{
						continue;
					}
					foreach (object cell in (Array) row)
					{
						if (cell is double)
						{
							double number = (double) cell;
							sum += number;
							sumOfSquares += number * number;
							count++;
						}
					}
				}
			}
		}
		// One value is enough here, since the divisor is count squared.
		if (count < 1)
		{
			return ErrorValue.Div0;
		}
		// For 1, 2, 3: (42 - 36) / 9 is about 0.667, giving about 0.816.
		double result = Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * count));
		return result;
	}

	private object SumMatchingValues(FormulaNode3 node, EvalContext evalContext)
	{
		double total = 0;
		for (int index = 0; index < node.qqd().Count; index++)
		{
			FormulaNode3 exp = (FormulaNode3) node.qqd()[index];
			object value = this.zuf(exp, evalContext);
			// Null arguments are skipped and add nothing.
			if (value == null)
			{
				continue;
			}
			if (value is ErrorValue)
			{
				return value;
			}
			// flag is passed to alen and starts true; it is cleared for reference nodes and when
			// the node's first qqb byte is one of the listed token values.
			bool flag = true;
			if (exp.qqb() != null)
			{
				if (exp.qqe() == NodeKind.Reference)
				{
					flag = false;
				}
				else
				{
					byte token = exp.qqb()[0];
					switch (token)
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
			value = ValueConverter.alen(this.Context, value, flag);
			if (value is ErrorValue)
			{
				return value;
			}
			total += (double) value;
		}
		return total;
	}

	private object ExtractRecordTable(FormulaNode3 node, EvalContext evalContext)
	{
		// key is the second argument of every RecordTableEnumerator.b call below.
		int key = 15;
		int mode = 0;
		// mode is chosen by comparing the node's qqa name; with no match or a null name it stays
		// 0.
		string name = node.qqa();
		if (name != null)
		{
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x129d\x15ac\x1faf\x2ab1\x3553\x402f\x4b14\x5510\x6ece\x7bef\x8da0\x9b82\xa582\xb48f\xc299\xd1d2\xe02a\xef18\xffc7\x10faa\x11fcf\x130b2\x141cf\x15100\x16034\x17036\x18025\x19027\x1a06b\x1be69\x1c871\x1d55d\x1e55b", key))
			{
				mode = 0;
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x129d\x15ac\x1faf\x2ab1\x3553\x402f\x4b14\x5510\x6ece\x7bef\x8da0\x9b82\xa582\xb48f\xc299\xd1d2\xe02a\xef18\xffc7\x10faa\x11fcf\x130b2\x141cf\x15100\x16034\x17036\x18025\x19027\x1a06b\x1be69\x1c871\x1d55d\x1e55b", key))
			{
				mode = 1;
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x129d\x15ac\x1faf\x2ab1\x3553\x402f\x4b14\x5510\x6ece\x7bef\x8da0\x9b82\xa582\xb48f\xc299\xd1d2\xe02a\xef18\xffc7\x10faa\x11fcf\x130b2\x141cf\x15100\x16034\x17036\x18025\x19027\x1a06b\x1be69\x1c871\x1d55d\x1e55b", key))
			{
				mode = 2;
			}
		}
		// flag decides whether an array criterion is handled row by row; it comes from tqp on the
		// context, or from ContextFlags.acsm when the node has qqc.
		bool flag = evalContext != null && evalContext.tqp();
		if (!flag && node.qqc() != null)
		{
			flag = ContextFlags.acsm(node);
		}
		object database = this.zuf((FormulaNode3) node.qqd()[0], evalContext);
		if (database is ErrorValue)
		{
			return database;
		}
		// With three children the third is the field argument; otherwise the database value itself
		// is passed as the field.
		object field = database;
		if (node.qqd().Count == 3)
		{
			field = this.zuf((FormulaNode3) node.qqd()[2], evalContext);
			if (field is ErrorValue)
			{
				return field;
			}
		}
		object[] sources = new object[1];
		sources[0] = database;
		string[] names = new string[1];
		object[] values = new object[1];
		object criteria = this.zuf((FormulaNode3) node.qqd()[1], evalContext);
		// A null criterion gives 0.0 before any lookup is attempted.
		if (criteria == null)
		{
			return 0.0;
		}
		// An error criterion is converted by ErrorFromCode.xlm and the lookup still proceeds, with
		// names[0] and values[0] left null.
		if (criteria is ErrorValue)
		{
			criteria = ErrorFromCode.xlm((ErrorValue) criteria);
		}
		else if (flag && criteria is Array)
		{
			// Each row yields parallel arrays of names and values; a null row leaves a null entry,
			// and a non-array row is treated as a single criterion.
			Array rows = (Array) criteria;
			string[][] rowNames = new string[rows.Length][];
			object[][] rowValues = new object[rows.Length][];
			for (int row = 0; row < rows.Length; row++)
			{
				object item = rows.GetValue(row);
				if (item == null)
				{
					continue;
				}
				if (item is Array)
				{
					Array cells = (Array) item;
					rowNames[row] = new string[cells.Length];
					rowValues[row] = new object[cells.Length];
					for (int cell = 0; cell < cells.Length; cell++)
					{
						object cellValue = cells.GetValue(cell);
						cellValue = ValueConverter.alep(cellValue);
						if (cellValue is ErrorValue)
						{
							return cellValue;
						}
						object[] cellParts = LookupHelper.asvc((string) cellValue);
						rowNames[row][cell] = (string) cellParts[0];
						rowValues[row][cell] = cellParts[1];
					}
				}
				else
				{
					rowNames[row] = new string[1];
					rowValues[row] = new object[1];
					object converted = ValueConverter.alep(item);
					if (converted is ErrorValue)
					{
						return converted;
					}
					object[] itemParts = LookupHelper.asvc((string) converted);
					rowNames[row][0] = (string) itemParts[0];
					rowValues[row][0] = itemParts[1];
				}
			}
			// This path calls the qpg overload without the node and passes the mode picked from
			// the name above.
			return FunctionInvoker.qpg(this, this.Context.aemh(), evalContext, field, sources, rowNames, rowValues, mode);
		}
		else if (criteria is double)
		{
			names[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x129d\x15ac\x1faf\x2ab1\x3553\x402f\x4b14\x5510\x6ece\x7bef\x8da0\x9b82\xa582\xb48f\xc299\xd1d2\xe02a\xef18\xffc7\x10faa\x11fcf\x130b2\x141cf\x15100\x16034\x17036\x18025\x19027\x1a06b\x1be69\x1c871\x1d55d\x1e55b", key);
			values[0] = criteria;
		}
		else
		{
			// Other criteria are converted with alep and split by asvc into name and value parts;
			// a failed conversion returns its ErrorValue.
			object converted = ValueConverter.alep(criteria);
			if (converted is ErrorValue)
			{
				return converted;
			}
			object[] parts = LookupHelper.asvc((string) converted);
			names[0] = (string) parts[0];
			values[0] = parts[1];
		}
		// The final call is chosen by the same name comparisons as mode, passing 0, 1 or 2; if no
		// name matches, null is returned.
		string functionName = node.qqa();
		if (functionName == null)
		{
			return null;
		}
		if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x129d\x15ac\x1faf\x2ab1\x3553\x402f\x4b14\x5510\x6ece\x7bef\x8da0\x9b82\xa582\xb48f\xc299\xd1d2\xe02a\xef18\xffc7\x10faa\x11fcf\x130b2\x141cf\x15100\x16034\x17036\x18025\x19027\x1a06b\x1be69\x1c871\x1d55d\x1e55b", key))
		{
			return FunctionInvoker.qpg(node, this, this.Context.aemh(), evalContext, field, sources, names, values, 0);
		}
		if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x129d\x15ac\x1faf\x2ab1\x3553\x402f\x4b14\x5510\x6ece\x7bef\x8da0\x9b82\xa582\xb48f\xc299\xd1d2\xe02a\xef18\xffc7\x10faa\x11fcf\x130b2\x141cf\x15100\x16034\x17036\x18025\x19027\x1a06b\x1be69\x1c871\x1d55d\x1e55b", key))
		{
			return FunctionInvoker.qpg(node, this, this.Context.aemh(), evalContext, field, sources, names, values, 1);
		}
		if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x129d\x15ac\x1faf\x2ab1\x3553\x402f\x4b14\x5510\x6ece\x7bef\x8da0\x9b82\xa582\xb48f\xc299\xd1d2\xe02a\xef18\xffc7\x10faa\x11fcf\x130b2\x141cf\x15100\x16034\x17036\x18025\x19027\x1a06b\x1be69\x1c871\x1d55d\x1e55b", key))
		{
			return FunctionInvoker.qpg(node, this, this.Context.aemh(), evalContext, field, sources, names, values, 2);
		}
		return null;
	}

	private object InvokeCustomFunction(FormulaNode3 node, EvalContext evalContext)
	{
		object target = this.zuf((FormulaNode3) node.qqd()[0], evalContext);
		if (target is ErrorValue)
		{
			return target;
		}
		int offset = 1;
		// The arguments after the first are taken as pairs; 5 children give (5-1)/2 = 2 pairs at
		// indices 1-2 and 3-4, while 4 children give 1 pair and the last child is not read.
		int pairCount = (node.qqd().Count - 1) / 2;
		object[] arguments = new object[pairCount];
		string[] names = new string[pairCount];
		object[] values = new object[pairCount];
		for (int i = 0; i < pairCount; i++)
		{
			// The first child of each pair is kept as evaluated; the second is converted and split
			// into a name and a value.
			arguments[i] = this.zuf((FormulaNode3) node.qqd()[i * 2 + offset], evalContext);
			object criterion = this.zuf((FormulaNode3) node.qqd()[i * 2 + offset + 1], evalContext);
			criterion = ValueConverter.alep(criterion);
			if (criterion is ErrorValue)
			{
				return criterion;
			}
			object[] parts = LookupHelper.asvc((string) criterion);
			names[i] = (string) parts[0];
			values[i] = parts[1];
		}
		// The first child's value is passed as the target, with mode 0.
		return FunctionInvoker.qpg(node, this, this.Context.aemh(), evalContext, target, arguments, names, values, 0);
	}
}

/*
 * Evaluates the maximum and minimum of formula arguments for a cell, in two kinds. ComputeMaximum
 * and ComputeMinimum take only numbers out of arrays, and they count a direct boolean only for
 * certain argument tokens. ComputeMaximumOfArray and ComputeMinimumOfArray convert every scalar
 * and array item through ValueConverter.amiz. Each method checks the argument count, evaluates
 * each argument with aaqy against the same cell, skips null results and returns the first
 * ErrorValue it meets. A running result plus a first flag tracks the extreme, and 0.0 comes back
 * when nothing counted.
 */
using System;

internal partial class FormulaEvaluator2
{
	#region Methods

	/// <summary>
	/// Walks each argument in order and keeps the largest number found. Arrays are read as an outer
	/// array of row arrays, and inside them only double items count, so text or boolean items in a
	/// range are ignored.
	/// </summary>
	private object ComputeMaximum(FormulaNode node, CellValue8 cell)
	{
		// Between 1 and 30 arguments are accepted. A null or empty list, or more than 30, throws
		// RecordException with WrongArgumentCount and a message that includes the sheet value and
		// the cell address.
		if (node.rat() == null || node.rat().Count == 0 || node.rat().Count > 30)
			throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + cell.ToAddress());

		// The first flag lets the first counted value replace the 0.0 seed; without it, arguments
		// -4 and -7 would yield 0.0 instead of -4.
		double result = 0.0;
		bool first = true;
		for (int index = 0; index < node.rat().Count; ++index)
		{
			FormulaNode argument = (FormulaNode)node.rat()[index];
			object value = this.aaqy(argument, cell);
			if (value == null)
				continue;
			// An error stops the scan at once, so later arguments are never evaluated.
			if (value is ErrorValue)
				return value;

			Array rows = value as Array;
			if (rows != null)
			{
				for (int rowIndex = 0; rowIndex < rows.Length; ++rowIndex)
				{
					// A null row is skipped rather than treated as an error.
					Array row = (Array)rows.GetValue(rowIndex);
					if (row == null)
						continue;
					for (int columnIndex = 0; columnIndex < row.Length; ++columnIndex)
					{
						object item = row.GetValue(columnIndex);
						if (!(item is double))
							continue;
						double number = (double)item;
						if (first)
						{
							result = number;
							first = false;
						}
						else if (number > result)
							result = number;
					}
				}
				continue;
			}

			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Boolean:
				{
					// A boolean counts only when the argument has a token list whose first byte is
					// 9 to 14, 29, 33 or 34; otherwise it is ignored like a null.
					if (argument.rav() == null)
						break;
					byte token = argument.rav()[0];
					if (!((token >= 9 && token <= 14) || token == 29 || token == 33 || token == 34))
						break;
					// True acts as 1.0 and false as 0.0. For example, arguments -3 then true give
					// -3 and then 1.0. A false as the first counted value leaves the 0.0 seed in
					// place, which equals its value.
					if ((bool)value)
					{
						if (result < 1.0 || first)
							result = 1.0;
					}
					else if (result < 0.0)
					{
						result = 0.0;
					}
					first = false;
					break;
				}
				case TypeCode.Double:
				{
					double number = (double)value;
					if (first)
					{
						result = number;
						first = false;
					}
					else if (number > result)
						result = number;
					break;
				}
				case TypeCode.DateTime:
				{
					// Dates are turned into numbers by DateConverter.avft using a setting from the
					// context, then compared like any other double.
					double number = (double)DateConverter.avft((DateTime)value, this.Context.afnp().zqe());
					if (first)
					{
						result = number;
						first = false;
					}
					else if (number > result)
						result = number;
					break;
				}
				case TypeCode.String:
					// Text is ignored unless the argument's first token byte is 23, in which case
					// the whole call returns ErrorValue.Value.
					if (argument.rav() != null && argument.rav()[0] == 23)
						return ErrorValue.Value;
					break;
			}
		}
		// With no counted values, for example only nulls or ignored text, the result is 0.0.
		return first ? 0.0 : result;
	}

	/// <summary>
	/// Mirror of ComputeMaximum with the comparisons reversed: keeps the smallest number, with the
	/// same skipping of nulls, non-double array items and booleans without a matching token.
	/// </summary>
	private object ComputeMinimum(FormulaNode node, CellValue8 cell)
	{
		if (node.rat() == null || node.rat().Count == 0 || node.rat().Count > 30)
			throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.ToAddress());

		double result = 0.0;
		bool first = true;
		for (int index = 0; index < node.rat().Count; ++index)
		{
			FormulaNode argument = (FormulaNode)node.rat()[index];
			object value = this.aaqy(argument, cell);
			if (value == null)
				continue;
			if (value is ErrorValue)
				return value;

			Array rows = value as Array;
			if (rows != null)
			{
				for (int rowIndex = 0; rowIndex < rows.Length; ++rowIndex)
				{
					Array row = (Array)rows.GetValue(rowIndex);
					if (row == null)
						continue;
					for (int columnIndex = 0; columnIndex < row.Length; ++columnIndex)
					{
						object item = row.GetValue(columnIndex);
						if (!(item is double))
							continue;
						double number = (double)item;
						if (first)
						{
							result = number;
							first = false;
						}
						else if (number < result)
							result = number;
					}
				}
				continue;
			}

			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Boolean:
				{
					if (argument.rav() == null)
						break;
					byte token = argument.rav()[0];
					if (!((token >= 9 && token <= 14) || token == 29 || token == 33 || token == 34))
						break;
					if ((bool)value)
					{
						// True lowers the result to 1.0 only if it is above 1.0 or nothing has
						// counted yet. For example, arguments 5 then true give 1.0, while 0.5 then
						// true stay at 0.5.
						if (result > 1.0 || first)
							result = 1.0;
					}
					else if (result > 0.0)
					{
						result = 0.0;
					}
					first = false;
					break;
				}
				case TypeCode.Double:
				{
					double number = (double)value;
					if (first)
					{
						result = number;
						first = false;
					}
					else if (number < result)
						result = number;
					break;
				}
				case TypeCode.DateTime:
				{
					double number = (double)DateConverter.avft((DateTime)value, this.Context.afnp().zqe());
					if (first)
					{
						result = number;
						first = false;
					}
					else if (number < result)
						result = number;
					break;
				}
				case TypeCode.String:
					if (argument.rav() != null && argument.rav()[0] == 23)
						return ErrorValue.Value;
					break;
			}
		}
		return first ? 0.0 : result;
	}

	/// <summary>
	/// Unlike ComputeMaximum, every value, whether direct or inside an array, goes through
	/// ValueConverter.amiz, so array items of any type count once converted. A conversion that
	/// yields an ErrorValue ends the call with that error.
	/// </summary>
	private object ComputeMaximumOfArray(FormulaNode node, CellValue8 cell)
	{
		if (node.rat() == null || node.rat().Count == 0 || node.rat().Count > 30)
			throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.ToAddress());

		double result = 0.0;
		bool first = true;
		for (int index = 0; index < node.rat().Count; ++index)
		{
			FormulaNode argument = (FormulaNode)node.rat()[index];
			object value = this.aaqy(argument, cell);
			if (value == null)
				continue;
			if (value is ErrorValue)
				return value;

			Array rows = value as Array;
			if (rows == null)
			{
				// The converted value is cast to double, so this path depends on amiz returning
				// either a double or an ErrorValue.
				value = ValueConverter.amiz(value, this.Context.afnp().zqe());
				if (value is ErrorValue)
					return value;
				double number = (double)value;
				if (first)
				{
					result = number;
					first = false;
				}
				else if (number > result)
					result = number;
				continue;
			}

			for (int rowIndex = 0; rowIndex < rows.Length; ++rowIndex)
			{
				Array row = (Array)rows.GetValue(rowIndex);
				if (row == null)
					continue;
				for (int columnIndex = 0; columnIndex < row.Length; ++columnIndex)
				{
					// Each array item is converted with the same context setting as scalars, and a
					// null row is still skipped.
					object item = ValueConverter.amiz(row.GetValue(columnIndex), this.Context.afnp().zqe());
					if (item is ErrorValue)
						return item;
					double number = (double)item;
					if (first)
					{
						result = number;
						first = false;
					}
					else if (number > result)
						result = number;
				}
			}
		}
		return first ? 0.0 : result;
	}

	/// <summary>
	/// Mirror of ComputeMaximumOfArray that keeps the smallest converted value; for arguments 4 and
	/// an array {{2, 9}} the result is 2.
	/// </summary>
	private object ComputeMinimumOfArray(FormulaNode node, CellValue8 cell)
	{
		if (node.rat() == null || node.rat().Count == 0 || node.rat().Count > 30)
			throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.ToAddress());

		double result = 0.0;
		bool first = true;
		for (int index = 0; index < node.rat().Count; ++index)
		{
			FormulaNode argument = (FormulaNode)node.rat()[index];
			object value = this.aaqy(argument, cell);
			if (value == null)
				continue;
			if (value is ErrorValue)
				return value;

			Array rows = value as Array;
			if (rows == null)
			{
				value = ValueConverter.amiz(value, this.Context.afnp().zqe());
				if (value is ErrorValue)
					return value;
				double number = (double)value;
				if (first)
				{
					result = number;
					first = false;
				}
				else if (number < result)
					result = number;
				continue;
			}

			for (int rowIndex = 0; rowIndex < rows.Length; ++rowIndex)
			{
				Array row = (Array)rows.GetValue(rowIndex);
				if (row == null)
					continue;
				for (int columnIndex = 0; columnIndex < row.Length; ++columnIndex)
				{
					object item = ValueConverter.amiz(row.GetValue(columnIndex), this.Context.afnp().zqe());
					if (item is ErrorValue)
						return item;
					double number = (double)item;
					if (first)
					{
						result = number;
						first = false;
					}
					else if (number < result)
						result = number;
				}
			}
		}
		// As in the other three methods, 0.0 is returned when no argument produced a value.
		return first ? 0.0 : result;
	}

	#endregion
}

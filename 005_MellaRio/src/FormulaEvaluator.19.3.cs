/*
 * Resolves a text value into a cell, range or defined-name reference and returns that reference's
 * value, position or size, depending on which function encloses the node; it also validates and
 * forwards arguments for a repayment calculation. EvaluateFormula evaluates the first argument to
 * a string and routes it to one of three paths: a sheet-qualified reference, a plain cell
 * reference, or a named range. On each path, the name returned by node.ᜅ().ᜀ() chooses between
 * returning a LayoutEntry, a one-based number, a count, or the referenced values.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Lazily built table that maps enclosing-function names to the cases of the switch in
	/// EvaluateFormula; it stays null until a non-array formula first reaches that switch.
	/// </summary>
	private static Dictionary<string, int> parentFunctionIndexes;

	private object EvaluateFormula(FormulaNode node, EvaluationContext context, bool isA1Style)
	{
		// Key passed to every RecordTableEnumerator.b call in this method.
		int textKey = 6;
		// Is false whenever context is null, so a null context always takes the non-array branch
		// further down.
		bool isArrayFormula = context != null && context.kdi();

		// Only the first child node is evaluated; an ErrorValue result is passed through
		// unchanged, and any other non-string yields ErrorValue.ᜆ.
		FormulaNode argument = (FormulaNode)node.ᜃ()[0];
		object value = EvaluateOperand2(argument, context);
		if (value is ErrorValue)
			return value;
		if (!(value is string))
			return ErrorValue.ᜆ;

		string reference = ((string)value).Trim();
		// Text that is not in A1 style must contain an 'R' or a 'C'. It is then rewritten by
		// ReferenceAdjuster relative to context.kcp() and context.ᜧ() before any further parsing.
		if (!isA1Style)
		{
			if (reference.IndexOf('R') == -1 && reference.IndexOf('C') == -1)
				return ErrorValue.ᜆ;
			reference = ReferenceAdjuster.ᜁ(reference, context.kcp(), context.ᜧ());
		}

		if (reference.IndexOf(RecordTableEnumerator.b("", textKey)) != -1)
		{
			// Splitting on '!' must give exactly two parts with a non-empty first part, so text
			// like "A!B!C" (three parts) yields ErrorValue.ᜆ.
			string[] parts = reference.Split(new char[] { '!' });
			if (parts[0] == null || parts[0] == "")
				return ErrorValue.ᜆ;
			if (parts.Length != 2)
				return ErrorValue.ᜆ;

			string sheetName = parts[0];
			// A quoted sheet name loses its first and last characters, so "'My Sheet'" becomes "My
			// Sheet".
			if (sheetName[0] == '\'')
				sheetName = sheetName.Substring(1, sheetName.Length - 2);

			int sheetIndex = Engine.ola().ᜉ(sheetName);
			if (sheetIndex == -1)
				return ErrorValue.ᜆ;

			SheetContext3 sheet = Engine.ola().ᜊ(sheetIndex);
			// The reference part is upper-cased before parsing, so lower-case input such as "a1"
			// matches in the same way.
			parts[1] = parts[1].ToUpper();

			if (parts[1].IndexOf(RecordTableEnumerator.b("", textKey)) != -1)
			{
				string[] bounds = parts[1].Split(new char[] { ':' });
				bool firstFlagA = false;
				bool firstFlagB = false;
				bool firstRowOnly = false;
				bool firstColumnOnly = false;
				bool lastFlagA = false;
				bool lastFlagB = false;
				bool lastRowOnly = false;
				bool lastColumnOnly = false;
				int firstRow, firstColumn, lastRow, lastColumn;
				bool firstValid = FormulaEncoder.TryParseCellReference(bounds[0], out firstRow, out firstColumn, true, ref firstFlagA, ref firstFlagB, ref firstRowOnly, ref firstColumnOnly);
				bool lastValid = FormulaEncoder.TryParseCellReference(bounds[1], out lastRow, out lastColumn, true, ref lastFlagA, ref lastFlagB, ref lastRowOnly, ref lastColumnOnly);
				if (!firstValid || !lastValid)
					return ErrorValue.ᜆ;
				// Both bounds must be of the same kind, so pairing a row-only bound with a full
				// cell bound yields ErrorValue.ᜆ.
				if (firstRowOnly != lastRowOnly || firstColumnOnly != lastColumnOnly)
					return ErrorValue.ᜆ;

				// Row-only bounds span every column, from column 0 to a last column taken from
				// sheet.gvx(). Column-only bounds likewise span row 0 to a last row taken from
				// sheet.gvx().
				if (firstRowOnly)
					firstColumn = 0;
				if (lastRowOnly)
					lastColumn = sheet.gvx().ᜂ((short)0);
				if (firstColumnOnly)
					firstRow = 0;
				if (lastColumnOnly)
					lastRow = sheet.gvx().ᜆ(0);

				return ReadObjectMatrix(node, sheet, context, firstRow, lastRow, firstColumn, lastColumn, true);
			}

			if (ReferenceEncoder.IsValidReference(parts[1]))
			{
				int row, column;
				DateConverter.ᜀ(parts[1].Replace(RecordTableEnumerator.b("", textKey), ""), out row, out column);

				string parentName;
				// The enclosing function decides the result: a one-cell LayoutEntry on the
				// resolved sheet, the row or column plus one (row index 4 gives 5), or 1 for
				// either of the last two names.
				if (node.ᜅ() != null && (parentName = node.ᜅ().ᜀ()) != null)
				{
					if (parentName == RecordTableEnumerator.b("", textKey) || parentName == RecordTableEnumerator.b("", textKey))
					{
						LayoutEntry entry = new LayoutEntry();
						entry.ᜃ = new CellRange();
						entry.ᜃ.nwh = row;
						entry.ᜃ.ᜁ = row;
						entry.ᜃ.ᜂ = column;
						entry.ᜃ.ᜃ = column;
						entry.ᜁ = sheet.gwu();
						return entry;
					}
					if (parentName == RecordTableEnumerator.b("", textKey))
						return row + 1d;
					if (parentName == RecordTableEnumerator.b("", textKey))
						return column + 1d;
					if (parentName == RecordTableEnumerator.b("", textKey) || parentName == RecordTableEnumerator.b("", textKey))
						return 1d;
				}

				return ReadCellValue(null, sheet, context, row, column);
			}

			// Any text that is neither a range nor a cell is looked up as a defined name scoped to
			// sheetIndex. Element 1 of the result is the name index, and -1 means that no name was
			// found.
			int[] nameInfo = Engine.ola().ᝐ().ᜀ(sheetIndex, parts[1], false, false);
			int nameIndex = nameInfo[1];
			if (nameIndex == -1)
				return ErrorValue.ᜆ;

			Cell nameCell = Engine.ola().ᝐ().ᜁ(nameIndex);
			if (!nameCell.mjz())
				return ErrorValue.ᜆ;

			// The area array holds, in order: the encoded sheet, first row, first column, last row
			// and last column. The encoded sheet is then split through ᜋ() into a book index and a
			// sheet index.
			int[] area = nameCell.ᜀ(0, 0, false);
			int areaSheet = area[0];
			int areaFirstRow = area[1];
			int areaFirstColumn = area[2];
			int areaLastRow = area[3];
			int areaLastColumn = area[4];
			int bookIndex = Engine.ola().ᜋ().ᜃ(areaSheet);
			int areaSheetIndex = Engine.ola().ᜋ().ᜂ(areaSheet);

			string parentFunctionName;
			if (node.ᜅ() != null && (parentFunctionName = node.ᜅ().ᜀ()) != null)
			{
				if (parentFunctionName == RecordTableEnumerator.b("", textKey))
				{
					LayoutEntry entry = new LayoutEntry();
					entry.ᜃ = new CellRange();
					entry.ᜃ.nwh = areaFirstRow;
					entry.ᜃ.ᜁ = areaLastRow;
					entry.ᜃ.ᜂ = areaFirstColumn;
					entry.ᜃ.ᜃ = areaLastColumn;
					entry.ᜁ = areaSheetIndex;
					return entry;
				}
				if (parentFunctionName == RecordTableEnumerator.b("", textKey))
					return areaFirstRow + 1d;
				if (parentFunctionName == RecordTableEnumerator.b("", textKey))
					return areaFirstColumn + 1d;
				if (parentFunctionName == RecordTableEnumerator.b("", textKey))
					return (double)areaLastRow - (double)areaFirstRow + 1d;
				if (parentFunctionName == RecordTableEnumerator.b("", textKey))
					return (double)areaLastColumn - (double)areaFirstColumn + 1d;
			}

			// A one-cell area returns a single value. It is fetched through RangeEvaluator when
			// its book index differs from Engine.ola().juu(), and otherwise read from the sheet.
			if (areaFirstRow == areaLastRow && areaFirstColumn == areaLastColumn)
			{
				if (bookIndex != Engine.ola().juu())
					return RangeEvaluator.FetchRangeElement(Engine.ola(), bookIndex, areaSheetIndex, areaFirstRow, areaFirstColumn);
				return ReadCellValue(node, Engine.ola().ᜊ(areaSheetIndex), context, areaFirstRow, areaFirstColumn);
			}

			if (bookIndex != Engine.ola().juu())
				return RangeEvaluator.BuildRangeValues(node, bookIndex, Engine.ola(), areaSheetIndex, areaFirstRow, areaFirstColumn, areaLastRow, areaLastColumn, cachedValues, null);
			return ResolveCellValue(node, Engine.ola().ᜊ(areaSheetIndex), context, areaFirstRow, areaLastRow, areaFirstColumn, areaLastColumn, isArrayFormula, true);
		}

		// A reference without a sheet part is resolved against the sheet returned by
		// context.kco().ouz().
		if (ReferenceEncoder.IsValidReference(reference))
		{
			int row, column;
			DateConverter.ᜀ(reference.Replace(RecordTableEnumerator.b("", textKey), ""), out row, out column);

			string parentName;
			if (node.ᜅ() != null && (parentName = node.ᜅ().ᜀ()) != null)
			{
				if (parentName == RecordTableEnumerator.b("", textKey))
				{
					LayoutEntry entry = new LayoutEntry();
					entry.ᜃ = new CellRange();
					entry.ᜃ.nwh = row;
					entry.ᜃ.ᜁ = row;
					entry.ᜃ.ᜂ = column;
					entry.ᜃ.ᜃ = column;
					entry.ᜁ = context.kco().ouz().gwu();
					return entry;
				}
				if (parentName == RecordTableEnumerator.b("", textKey))
					return row + 1d;
				if (parentName == RecordTableEnumerator.b("", textKey))
					return column + 1d;
			}

			return ReadCellValue(null, context.kco().ouz(), context, row, column);
		}

		// Engine-level names are tried first, and context.kco().ᜀ is only a fallback for them;
		// when both return null, the result is ErrorValue.ᜆ.
		CellRange5 range = Engine.ola().ᜅ(reference);
		if (range == null)
			range = context.kco().ᜀ(reference);
		if (range == null)
			return ErrorValue.ᜆ;

		bool useFirstCell = false;
		if (!isArrayFormula)
		{
			if (context == null)
				return new LayoutEntry { ᜃ = range.ᜆ(), ᜁ = range.ᜇ().gwu() };

			if (node.ᜅ() == null || node.ᜅ().ᜀ() == null)
			{
				useFirstCell = true;
			}
			else
			{
				string parentFunction = node.ᜅ().ᜀ();
				int functionIndex = -1;
				bool isKnownFunction = false;
				if (parentFunction != null)
				{
					// The table is filled in a local variable and assigned to the field only once
					// all 11 entries have been added.
					if (parentFunctionIndexes == null)
					{
						Dictionary<string, int> indexes = new Dictionary<string, int>(11);
						indexes.Add(RecordTableEnumerator.b("", textKey), 0);
						indexes.Add(RecordTableEnumerator.b("", textKey), 1);
						indexes.Add(RecordTableEnumerator.b("", textKey), 2);
						indexes.Add(RecordTableEnumerator.b("", textKey), 3);
						indexes.Add(RecordTableEnumerator.b("", textKey), 4);
						indexes.Add(RecordTableEnumerator.b("", textKey), 5);
						indexes.Add(RecordTableEnumerator.b("", textKey), 6);
						indexes.Add(RecordTableEnumerator.b("", textKey), 7);
						indexes.Add(RecordTableEnumerator.b("", textKey), 8);
						indexes.Add(RecordTableEnumerator.b("", textKey), 9);
						indexes.Add(RecordTableEnumerator.b("", textKey), 10);
						parentFunctionIndexes = indexes;
					}
					isKnownFunction = parentFunctionIndexes.TryGetValue(parentFunction, out functionIndex);
				}

				if (isKnownFunction)
				{
					switch (functionIndex)
					{
						// Cases 0 through 3 leave useFirstCell false, so the whole range is read
						// at the end of the method.
						case 0:
						case 1:
						case 2:
						case 3:
							break;
						case 4:
						case 5:
							return new LayoutEntry { ᜃ = range.ᜆ(), ᜁ = range.ᜇ().gwu() };
						case 6:
							// The range is returned as a LayoutEntry only when this node is the
							// enclosing call's first argument; in any other argument position,
							// only the first cell's value is used.
							if (object.ReferenceEquals(node.ᜅ().ᜃ()[0], node))
								return new LayoutEntry { ᜃ = range.ᜆ(), ᜁ = range.ᜇ().gwu() };
							useFirstCell = true;
							break;
						case 7:
							return (double)(range.ᜊ() + 1);
						case 8:
							return (double)(range.ᜉ() + 1);
						case 9:
							return (double)range.ᜍ();
						case 10:
							return (double)range.ᜀ();
					}
				}
				else
				{
					// For enclosing functions not in the table, CellWalker.MatchesNode decides
					// whether only the first cell is read.
					useFirstCell = CellWalker.MatchesNode(node, true);
				}
			}
		}

		if (useFirstCell)
		{
			EvaluationContext firstCell = range.ᜃ(0, 0);
			return ReadCellValue(null, firstCell.kco().ouz(), context, firstCell.kcp(), firstCell.ᜧ());
		}

		// The end indices are start + count − 1, so a range starting at 2 with 3 rows ends at 4.
		return ReadRangeValue(node, range.ᜇ(), context, range.ᜊ(), range.ᜊ() + range.ᜍ() - 1, range.ᜉ(), range.ᜉ() + range.ᜀ() - 1);
	}

	private object EvaluateSingleArgument(FormulaNode node, EvaluationContext context)
	{
		FormulaNode argument = (FormulaNode)node.ᜃ()[0];
		object value = EvaluateOperand2(argument, context);
		// Converts the first argument's value using ValueConverter.ᜂ with the engine setting
		// Engine.ᜧ().mdd().
		return ValueConverter.ᜂ(value, Engine.ᜧ().mdd());
	}

	private object EvaluateSixArguments2(FormulaNode node, EvaluationContext context)
	{
		// Arguments are converted to numbers in order. The first one that is not a double is
		// returned as-is, and none of the later arguments are evaluated.
		int argumentCount = node.ᜃ().Count;

		object value = ValueConverter.ᜁ(EvaluateOperand2((FormulaNode)node.ᜃ()[0], context), Engine.ᜧ().mdd());
		if (!(value is double))
			return value;
		double firstValue = (double)value;

		value = ValueConverter.ᜁ(EvaluateOperand2((FormulaNode)node.ᜃ()[1], context), Engine.ᜧ().mdd());
		if (!(value is double))
			return value;
		double secondValue = (double)value;

		value = ValueConverter.ᜁ(EvaluateOperand2((FormulaNode)node.ᜃ()[2], context), Engine.ᜧ().mdd());
		if (!(value is double))
			return value;
		double thirdValue = (double)value;

		// This check runs before the fourth argument is evaluated. For example, a second value of
		// 13 with a third value of 12 returns ErrorValue.ᜅ even if the fourth argument is an
		// error.
		if (secondValue < 1d || secondValue > thirdValue)
			return ErrorValue.ᜅ;

		value = ValueConverter.ᜁ(EvaluateOperand2((FormulaNode)node.ᜃ()[3], context), Engine.ᜧ().mdd());
		if (!(value is double))
			return value;
		double fourthValue = (double)value;

		// The fifth and sixth arguments are optional and default to 0. A negative sixth value
		// returns ErrorValue.ᜅ.
		double fifthValue = 0d;
		double sixthValue = 0d;
		if (argumentCount > 4)
		{
			value = ValueConverter.ᜁ(EvaluateOperand2((FormulaNode)node.ᜃ()[4], context), Engine.ᜧ().mdd());
			if (!(value is double))
				return value;
			fifthValue = (double)value;

			if (argumentCount > 5)
			{
				value = ValueConverter.ᜁ(EvaluateOperand2((FormulaNode)node.ᜃ()[5], context), Engine.ᜧ().mdd());
				if (!(value is double))
					return value;
				sixthValue = (double)value;
			}
		}

		if (sixthValue < 0d)
			return ErrorValue.ᜅ;

		return FinancialFunctions.CalculateRepaymentAmount(firstValue, secondValue, thirdValue, fourthValue, fifthValue, sixthValue);
	}
}

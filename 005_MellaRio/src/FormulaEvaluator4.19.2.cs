/*
 * Recalculates one formula cell by re-resolving its formula until the numeric result settles, and
 * expands 3-D sheet-span references (First:Last!Range) into one reference per sheet.
 * RecalculateCell raises the aiea flag for the duration and keeps the cell's latest value in the
 * value table under key aico. ExpandReferences rewrites the formula in place using the sheet name
 * to position map in the SheetContext.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet;

partial class FormulaEvaluator4 : IDisposable
{
	#region Methods

	/// <summary>
	/// The first pass always runs. Later passes repeat while fewer than depth passes have run and
	/// HasConverged rejects the last two parsed results. If depth is 1 or less, no pass runs.
	/// </summary>
	private void RecalculateCell(CalculatedCell cell)
	{
		aiea = true;

		double ldblOrigValue = 0;
		double ldblValue = 0;

		int llngLevel = 1;
		bool lblnNoValueYet = true;
		while (llngLevel < depth && (lblnNoValueYet || !HasConverged(ldblValue, ldblOrigValue)))
		{
			lblnNoValueYet = false;

			if (!GetValueTable().ContainsKey(aico))
			{
				GetValueTable().Add(aico, "");
			}
			// Stores the value from before this pass under aico, ahead of resolving the formula
			// again.
			GetValueTable()[aico] = (cell.GetValue().Length == 0 ? "" : cell.GetValue());

			cell.SetValue(ResolveReference(cell.GetFormula()));
			ldblOrigValue = ldblValue;
			// A result that does not parse leaves ldblValue at 0, so convergence is judged against
			// 0.
			Double.TryParse(cell.GetValue(), System.Globalization.NumberStyles.Any, null, out ldblValue);
			llngLevel++;
		}
		// Records the final value, which also covers the case where the loop never ran.
		GetValueTable()[aico] = (cell.GetValue().Length == 0 ? "" : cell.GetValue());
		aiea = false;
	}

	/// <summary>
	/// Handles a reference like Sheet1:Sheet3!B2. It expands to each sheet whose position falls
	/// between the two named sheets, each paired with B2 and joined by the list separator.
	/// </summary>
	private void ExpandReferences(ref string formula, SheetContext context)
	{
		int lngIndex;

		int lngStartingIndex;

		int lngSheetNameIndex;

		string lstrCellCovered;
		string lstrRange;
		string lstrStartingCell;
		string lstrEndingCell;

		string lstrInFormula;

		lngIndex = formula.IndexOf('!');
		lngSheetNameIndex = 0;

		while (lngIndex > 0)
		{
			lngStartingIndex = formula.Substring(lngSheetNameIndex, lngIndex).LastIndexOf(':');
			if (lngStartingIndex == -1)
			{
				lngSheetNameIndex = lngIndex + lngSheetNameIndex;
				lngIndex = formula.Substring(lngSheetNameIndex + 1).IndexOf('!') + 1;
				continue;
			}

			// The text between the colon and '!' is the last sheet name, uppercased with '$'
			// removed.
			lstrCellCovered = formula.Substring(lngSheetNameIndex + lngStartingIndex + 1, lngIndex - lngStartingIndex - 1).ToUpper().Replace("$", "");

			//Find out the Range object involved
			if (!context.sheetNames.ContainsKey(lstrCellCovered.Trim()))
			{
				lngSheetNameIndex = lngIndex + lngSheetNameIndex;
				lngIndex = formula.Substring(lngSheetNameIndex + 1).IndexOf('!') + 1;
				continue;
			}

			int llngEndingIndex = lngSheetNameIndex + lngStartingIndex - 1;
			// Walks back from just before the colon to a delimiter in aier to find where the first
			// sheet name starts.
			while (llngEndingIndex > 0 && aier.IndexOf(formula[llngEndingIndex]) == -1)
			{
				llngEndingIndex--;
			}

			string lstrSheetName = formula.Substring(llngEndingIndex + 1, lngStartingIndex - llngEndingIndex + lngSheetNameIndex - 1).ToUpper().Replace("$", "");

			if (!context.sheetNames.ContainsKey(lstrSheetName.Trim()))
			{
				lngSheetNameIndex = lngIndex + lngSheetNameIndex;
				lngIndex = formula.Substring(lngSheetNameIndex + 1).IndexOf('!') + 1;
				continue;
			}

			int llngIndex = lngIndex + lngSheetNameIndex + 1;
			while (llngIndex < formula.Length && aier.IndexOf(formula[llngIndex]) == -1)
			{
				llngIndex++;
			}

			lstrRange = formula.Substring(lngSheetNameIndex + lngIndex + 1, llngIndex - lngSheetNameIndex - lngIndex - 1);

			lstrStartingCell = context.sheetNames[lstrSheetName.Trim()].ToString();
			lstrEndingCell = context.sheetNames[lstrCellCovered.Trim()].ToString();

			// Puts the two sheet positions in order.
			if (lstrEndingCell.CompareTo(lstrStartingCell) == -1)
			{
				string lstrSwap = lstrStartingCell;
				lstrStartingCell = lstrEndingCell;
				lstrEndingCell = lstrSwap;
			}

			lstrInFormula = "";
			foreach (string lstrCell in GetSheetNameKeys())
			{
				// Positions are stored as text containing "A"; stripping it leaves the sheet
				// ordinal.
				int ll = int.Parse(context.sheetNames[lstrCell].ToString().Replace("A", string.Empty));
				int llngStart = int.Parse(lstrStartingCell.Replace("A", string.Empty));
				int llngEnd = int.Parse(lstrEndingCell.Replace("A", string.Empty));
				if (ll.CompareTo(llngStart) >= 0 && ll.CompareTo(llngEnd) <= 0)
				{
					if (lstrInFormula.Length > 0)
					{
						lstrInFormula = lstrInFormula + GetListSeparator();
					}
					// Char 131 stands in for '!' so the '!' search does not match the inserted
					// references. It is turned back into '!' after the loop.
					lstrInFormula = lstrInFormula + lstrCell + (char)131 + lstrRange;
				}
			}
			formula = formula.Substring(0, llngEndingIndex + 1) + lstrInFormula + formula.Substring(llngIndex);
			lngSheetNameIndex = formula.Length - llngIndex;
			lngIndex = formula.Substring(lngSheetNameIndex + 1).IndexOf('!') + 1;
		}
		formula = formula.Replace((char)131, '!');
	}
	#endregion
}

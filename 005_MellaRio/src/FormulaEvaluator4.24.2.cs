/*
 * Evaluates and recalculates spreadsheet formulas: it turns stacked operands into numbers or text,
 * reads cell and range identifiers, and resolves sheet names into the sheet keys that select an
 * IFormulaEngine from the context's formulaEngines. Public entry points save aidw and aico, switch
 * to the target sheet's engine, recalculate or copy the cell value, then restore both.
 * RecalculateDependents walks the dependents map recursively, using aide as depth and aifg as the
 * set of cells already visited in the current pass.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4 : IDisposable
{
	/// <summary>
	/// Pearson correlation of the first count pairs. For x={1,2,3} and y={2,4,6}, sumXY=4, sumXX=2,
	/// sumYY=8, giving 4/sqrt(16)=1. A count of zero or a constant series yields 0/0, which is NaN.
	/// </summary>
	private double Correlation(double[] valuesX, double[] valuesY, int count)
	{
		double meanX = 0d;
		double meanY = 0d;
		for (int i = 0; i < count; i++)
		{
			meanX += valuesX[i];
			meanY += valuesY[i];
		}
		meanX /= count;
		meanY /= count;

		double sumXY = 0d;
		double sumXX = 0d;
		double sumYY = 0d;
		for (int j = 0; j < count; j++)
		{
			double deltaX = valuesX[j] - meanX;
			double deltaY = valuesY[j] - meanY;
			sumXY += deltaX * deltaY;
			sumXX += deltaX * deltaX;
			sumYY += deltaY * deltaY;
		}
		return sumXY / Math.Sqrt(sumXX * sumYY);
	}

	public string ResolveReference3(string text)
	{
		// Each pass rescans from the start, so a replacement that itself contains SecondDelimiter
		// is resolved again.
		int start = text.IndexOf(SecondDelimiter);
		while (start > -1)
		{
			int end = text.IndexOf(aifu, start);
			if (end <= -1)
				return "";

			// Names are matched lower-cased and trimmed, so the lookup in aigy ignores case and
			// surrounding spaces.
			string name = text.Substring(start + 1, end - start - 1).ToLower().Trim();
			object resolved = aigy[name];
			name = resolved != null ? resolved.ToString() : null;
			// An unterminated or unknown name makes the whole text empty rather than partly
			// resolved.
			if (name == null)
				return "";

			string rest = "";
			if (end < text.Length - 1)
				rest = text.Substring(end + 1);

			if (start > 0)
				text = text.Substring(0, start) + name + rest;
			else
				text = name + rest;

			start = text.IndexOf(SecondDelimiter);
		}
		return text;
	}

	private double EvaluateOperand(Stack stack)
	{
		object operand = stack.Pop();
		if (operand != null)
		{
			string text = operand.ToString().Replace(aigl, "");
			if (text.StartsWith(RecordTableEnumerator.b("", 4)) || text.Length == 0)
				return 0d;
			if (text == trueText)
				return 1d;
			if (text == aidm)
				return 0d;

			double number;
			if (double.TryParse(text, NumberStyles.Any, null, out number))
				return number;

			// With aigt set, unparsable text is tried as a date and otherwise becomes 0, so the
			// autoCalc rule below is skipped.
			if (aigt)
			{
				DateTime date;
				if (TryParseDate(operand, out date))
					return DateTimeToSerial(date);
				return 0d;
			}
		}

		// Reached for null operands or unparsed text without aigt: autoCalc gives 0, otherwise
		// non-empty text gives NaN and null gives 0.
		if (autoCalc)
			return 0d;
		if (operand != null && operand.ToString().Length > 0)
			return double.NaN;
		return 0d;
	}

	public bool GetAutoCalculate()
	{
		return autoCalc;
	}

	public void SetAutoCalculate(bool value)
	{
		autoCalc = value;
	}

	private string StackToText(Stack stack)
	{
		object operand = stack.Pop();
		if (operand == null)
			operand = "";

		DateTime date;
		// Dates become their serial number text so later arithmetic can parse them.
		if (aigt && TryParseDate(operand, out date))
		{
			double serial = DateTimeToSerial(date);
			return serial.ToString();
		}
		return FormatResultText(operand.ToString());
	}

	private string ReadIdentifier(ref string text, ref int position, ref string prefix)
	{
		string identifier = "";

		// Reads uppercase letters then digits, e.g. "B12", advancing position through the ref.
		while (position < text.Length && char.IsUpper(text[position]))
		{
			identifier += text[position];
			position++;
		}
		while (position < text.Length && char.IsDigit(text[position]))
		{
			identifier += text[position];
			position++;
		}

		if (aigh && position < text.Length && text[position] == ':')
		{
			identifier += text[position];
			position++;

			// An optional "!sheet" part is copied up to, but not including, the closing '!'.
			if (position < text.Length && text[position] == '!')
			{
				identifier += text[position];
				position++;
				while (position < text.Length && text[position] != '!')
				{
					identifier += text[position];
					position++;
				}
			}

			while (position < text.Length && char.IsUpper(text[position]))
			{
				identifier += text[position];
				position++;
			}
			while (position < text.Length && char.IsDigit(text[position]))
			{
				identifier += text[position];
				position++;
			}

			// Both paths prepend and then clear prefix, so it applies to one identifier only;
			// "A1:B5" goes to BuildRangeText.
			identifier = prefix + identifier;
			prefix = "";
			return BuildRangeText(identifier);
		}

		identifier = prefix + identifier;
		prefix = "";
		return identifier;
	}

	public string GetFormulaValue(string cellName)
	{
		ignoreErrors = true;
		IFormulaEngine previousEngine = aidw;
		string previousCell = aico;
		SheetContext context = GetContext(aidw);
		string reference = cellName.ToUpper();
		string value;

		int separator = reference.IndexOf('!');
		// A bare name borrows the sheet part of aico; the search starts at index 1 to skip the
		// key's leading '!'.
		if (separator == -1 && aico != string.Empty)
		{
			separator = aico.IndexOf('!', 1);
			if (separator > -1 && context.formulaEngines != null)
			{
				reference = aico.Substring(0, separator + 1) + reference;
				aidw = (IFormulaEngine)context.formulaEngines[aico.Substring(0, separator + 1)];
			}
		}
		else if (separator > 0 && context.sheetNames != null && context.formulaEngines != null)
		{
			// A name such as "SHEET2!A1" maps the sheet name through sheetNames to its key and
			// targets that sheet's engine.
			string sheetKey = context.sheetNames[reference.Substring(0, separator)] as string;
			reference = sheetKey + reference.Substring(separator + 1);
			aidw = (IFormulaEngine)context.formulaEngines[sheetKey];
			aico = reference;
		}

		BeginCalculation();
		if (GetArrayCells().ContainsKey(reference) || GetFormulaCells().ContainsKey(reference))
		{
			// aife is cleared both before and after Recalculate, so each call starts and ends with
			// it empty.
			aife.Clear();
			Recalculate(reference);
			aife.Clear();
			value = GetCellText(reference);
		}
		else
		{
			value = GetCellText(reference);
			bool previousFlag = aidx;
			// aidx is forced true only around the write, then restored.
			aidx = true;
			int row = RowNumber(reference);
			int column = ColumnNumber(reference);

			// Without a sheet prefix, the value comes from the cached CalculatedCell stored under
			// the quoted ResolveCellInteger key.
			if (HasSheetKeys() && GetSheetKey(cellName).Equals(string.Empty))
			{
				string quote = RecordTableEnumerator.b("", 2);
				string sheetKey = string.Concat(quote, ResolveCellInteger(aidw), quote);
				CalculatedCell cell = GetFormulaCells()[sheetKey + reference] as CalculatedCell;
				aidw.SetCaculateValue(cell.GetCachedValue(), row, column);
			}
			else
			{
				aidw.SetCaculateValue(value, row, column);
			}
			aidx = previousFlag;
		}

		// Restores the engine and current cell saved on entry.
		aidw = previousEngine;
		aico = previousCell;
		ignoreErrors = false;
		return value;
	}

	public void UpdateCellValue(int sheetIndex, int row, int column)
	{
		IFormulaEngine previousEngine = aidw;
		SheetContext context = GetContext(aidw);
		// Sheet keys have the form "!index!", so sheet 3 gives "!3!" before the column name and
		// row.
		string sheetKey = "!" + sheetIndex.ToString() + "!";
		aidw = context.formulaEngines[sheetKey] as IFormulaEngine;
		ignoreErrors = true;
		string cellName = sheetKey + Margins2.ToColumnName(column) + row.ToString();
		BeginCalculation();

		if (GetArrayCells().ContainsKey(cellName) || GetFormulaCells().ContainsKey(cellName))
		{
			aife.Clear();
			Recalculate(cellName);
			aife.Clear();
		}
		else
		{
			string value = GetCellText(cellName);
			bool previousFlag = aidx;
			aidx = true;
			aidw.SetCaculateValue(value, row, column);
			aidx = previousFlag;
		}

		aidw = previousEngine;
		ignoreErrors = false;
	}

	public void ReplaceSheetNames(ref string formula)
	{
		SheetContext context = GetContext(aidw);
		if (HasExternalReferences())
			ExpandReferences(ref formula, context);

		if (GetSheetNameKeys() != null)
		{
			foreach (string sheetName in GetSheetNameKeys())
			{
				string replacement = (string)context.sheetNames[sheetName];
				// '!' in inserted keys is swapped for escapeChar so later searches cannot match
				// text inside an earlier replacement; it is swapped back at the end.
				replacement = replacement.Replace('!', escapeChar);
				string quote = RecordTableEnumerator.b("", 19);
				string search = quote + sheetName.ToUpper() + quote + "!";
				// The quoted form is preferred; only when absent is the bare "NAME!" form
				// replaced.
				if (formula.IndexOf(search) == -1)
					search = sheetName.ToUpper() + "!";
				formula = formula.Replace(search, replacement);
			}
		}

		formula = formula.Replace(escapeChar, '!');
	}

	internal void FillRangeValues(Margins2 range, IFormulaEngine engine)
	{
		// aieb is true only while each cell's value is written back onto itself.
		aieb = true;
		for (int row = range.Left(); row <= range.Right(); row++)
		{
			for (int column = range.Top(); column <= range.Bottom(); column++)
			{
				engine.SetCaculateValue(engine.GetCaculateValue(row, column), row, column);
			}
		}
		aieb = false;
	}

	public void RecalculateDependents(string cellName)
	{
		if (IsCalculationSuspended())
			return;
		// At depth zero aifg is cleared, starting a fresh visited set.
		if (aide == 0)
			aifg.Clear();
		if (!GetDependents().ContainsKey(cellName) || GetDependents()[cellName] == null)
			return;

		aide++;
		try
		{
			SheetContext context = GetContext(aidw);
			ArrayList dependents = (ArrayList)GetDependents()[cellName];
			bool previousUpdating = aiep;
			aiep = true;

			foreach (object item in dependents)
			{
				string dependent = item as string;
				if (dependent == null)
					continue;

				IFormulaEngine previousEngine = aidw;
				string sheetKey = GetSheetKey(dependent);
				if (sheetKey.Length > 0)
					aidw = context.formulaEngines[sheetKey] as IFormulaEngine;

				int row = RowNumber(dependent);
				int column = ColumnNumber(dependent);
				CalculatedCell cell = GetFormulaCells()[dependent] as CalculatedCell;
				if (cell != null)
				{
					string previousCell = aico;
					aico = dependent;
					// The formula is re-evaluated only when forced, when its CalcStamp differs
					// from aick, or when it has no value.
					if (IsForcedRecalculation() || cell.CalcStamp != aick || cell.GetValue().Length == 0)
						cell.SetValue(ResolveReference(cell.GetFormula()));

					cell.CalcStamp = aick;
					aico = previousCell;
					bool previousFlag = aidx;
					aidx = true;
					aidw.SetCaculateValue(cell.GetValue(), row, column);
					aidx = previousFlag;

					// aifg makes each dependent recurse at most once per pass, which also stops
					// cycles.
					if (!aifg.ContainsKey(dependent))
					{
						aifg.Add(dependent, 0);
						RecalculateDependents(dependent);
					}
				}
				aidw = previousEngine;
			}

			aiep = previousUpdating;
		}
		finally
		{
			// The finally block marks the cell visited and unwinds the depth even when an
			// exception escapes, clearing aifg once back at zero.
			if (!aifg.ContainsKey(cellName))
				aifg.Add(cellName, 0);
			aide--;
			if (aide == 0)
				aifg.Clear();
		}
	}

	internal void ApplyRangeCells(Margins2 range)
	{
		for (int row = range.Left(); row <= range.Right(); row++)
		{
			for (int column = range.Top(); column <= range.Bottom(); column++)
			{
				string cellName = Margins2.ToColumnName(column) + row.ToString();
				// Resetting aide makes every cell in the range start its own pass.
				aide = 0;
				RecalculateDependents(cellName);
			}
		}
	}
}

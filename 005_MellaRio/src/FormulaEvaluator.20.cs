/*
 * Evaluates spreadsheet cells: a cell's raw value is read from a sheet engine, and text starting
 * with the formula character gets a cached entry whose formula is prepared and whose result is
 * resolved. ParseOperand turns each operand into a value and sends cell references through
 * ResolveAddress, which switches the shared formulaEngine and CurrentKey to the referenced cell,
 * checks the value cache when nested, and calls EvaluateCell. OnValueChanged handles edits: it
 * stores or removes the cell's entry, writes the calculated text back with CalculationActive set,
 * and then recalculates dependents.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;

internal partial class FormulaEvaluator : IDisposable
{
	/// <summary>
	/// Calculates the value of the cell at the given position for the current key.
	/// </summary>
	private string EvaluateCell(int row, int col, IFormulaEngine engine)
	{
		// The caller must already have set CurrentKey to this cell's key; a null entry means the
		// cell has not been cached yet.
		CellEntry2 calRow = Entries()[CurrentKey] as CellEntry2;

		object calculateValue = engine.GetCaculateValue(row, col);

		string text = calculateValue != null ? calculateValue.ToString() : "";

		// Only a formula without an entry gets a new one; plain values fall through as their text.
		if (text.Length > 0 && text[0] == FormulaEngine.FormulaCharacter && calRow == null)
		{
			calRow = new CellEntry2();

			calRow.Text(calculateValue.ToString());

			// A precedents table is created for the key before the formula is prepared.
			if (!Precedents().ContainsKey(CurrentKey))
				Precedents().Add(CurrentKey, new Hashtable());

			bool parsed = true;

			try
			{
				calRow.Formula(PrepareFormula(calculateValue.ToString()));
			}
			catch (Exception e)
			{
				// In strict mode the error message becomes the returned text and no entry is
				// stored; otherwise the message is kept as the entry's result.
				if (IsStrict)
				{
					text = e.Message;

					calRow = null;
				}
				else
				{
					calRow.Result(e.Message);
				}

				parsed = false;
			}

			if (parsed)
				calRow.Result(ResolveCachedValue(calRow.Result()));

			if (calRow != null)
			{
				calRow.Version = FormulaVersion;

				Entries().Add(CurrentKey, calRow);

				text = calRow.Text() ?? "";
			}
		}

		// Strict mode resolves the result again on every call and stamps the current version;
		// otherwise the stored Text is returned.
		if (calRow != null)
		{
			if (IsStrict)
			{
				text = ResolveCachedValue(calRow.Result());

				calRow.Result(text);

				calRow.Version = FormulaVersion;
			}
			else
			{
				text = calRow.Text() ?? "";
			}
		}

		if (text == null)
			text = "";

		// A trailing percent becomes a fraction, e.g. "50%" gives 0.5; text that does not parse is
		// returned unchanged.
		if (text.EndsWith("%"))
		{
			double percent;

			if (double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Any, null, out percent))
			{
				percent = percent / 100d;
				text = percent.ToString();
			}
		}

		return text;
	}

	/// <summary>
	/// Turns an operand of a formula into its value.
	/// </summary>
	public virtual string ParseOperand(string text)
	{
		if (IsBlank(text))
			return "";

		// A quoted literal is returned with its quotes kept.
		if (text[0] == quoteMark[0])
			return text;

		// Braces in these operands stand for parentheses and are converted before the expression
		// is evaluated.
		if (text[0] == '\u0092' || text[0] == 'q')
		{
			text = text.Replace('{', '(');
			text = text.Replace('}', ')');

			return EvaluateExpression(text);
		}

		if (text.Length > 1 && text.Substring(0, 2) == "")
		{
			text = text.Replace('{', '(');
			text = text.Replace('}', ')');

			string _FormulaEx = text.Substring(1);

			_FormulaEx = EvaluateExpression(_FormulaEx);

			double m = 0.0;

			if (double.TryParse(_FormulaEx, out m))
			{
				m = -m;

				return m.ToString();
			}

			return EvaluateExpression(text);
		}

		if (text.StartsWith("+"))
			text = "" + text.Substring(3);
		else if (text.StartsWith("n"))
			text = "" + text.Substring(2);

		// Every 'u' becomes '-', so a leading 'u' reaches the numeric test below as a minus sign.
		text = text.Replace('u', '-');

		if (!char.IsUpper(text[0]))
		{
			char c1 = text[0];

			// When KeepsNumberText is true, a number keeps its own spelling; otherwise it is
			// reformatted, e.g. "1.50" gives "1.5".
			if (char.IsDigit(c1) || c1 == UnaryMinusChar() || c1 == '-' || c1 == 'n')
			{
				if (text[0] == 'n')
					text = text.Substring(1);

				double d;

				if (double.TryParse(text, NumberStyles.Number | NumberStyles.AllowExponent, null, out d))
				{
					if (KeepsNumberText())
						return text;

					return d.ToString();
				}

				if (text.StartsWith(trueText) || text.StartsWith(falseText))
					return text;
			}
		}

		// An operand counts as a reference when it has no operator or bracket and starts with an
		// uppercase letter, or when it starts with '!'.
		bool isReference = (text.IndexOfAny(new char[] { '+', '-', '/', '*', ')', ')', '{' }) == -1 && char.IsUpper(text[0])) || text[0] == '!';

		if (isReference)
		{
			// A cell referring to itself loses its own dependents link and entry, then an
			// exception carrying the configured message and the key is thrown.
			if (text == CurrentKey)
			{
				ArrayList dRow = (ArrayList)Dependents()[text];

				if (dRow != null && dRow.IndexOf(text) > -1)
					dRow.Remove(text);

				RemoveEntry(CurrentKey);

				throw new ArgumentException(ErrorMessages[ErrorIndex] + text);
			}

			string value = ResolveAddress(text);

			if (text != trueText && text != falseText)
			{
				// A numeric referenced value has its quote marks stripped and is reformatted, e.g.
				// "3.0" gives "3".
				if (!KeepsNumberText() && value.Length > 0)
				{
					double n;

					if (double.TryParse(value.Replace(quoteMark, ""), NumberStyles.Any, null, out n))
						value = n.ToString();
				}

				RegisterReference(text);
			}

			return value;
		}

		text = text.Replace('{', '(');
		text = text.Replace('}', ')');

		// Anything else is parsed as a formula, percent-converted, and evaluated; an empty parse
		// result yields empty text.
		text = ParseFormula(text);

		if (text.EndsWith("%"))
		{
			double s;

			if (double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Any, null, out s))
			{
				s = s / 100d;
				text = s.ToString();
			}
		}

		if (text == "")
			return "";

		return EvaluateExpression(text);
	}

	/// <summary>
	/// Resolves a cell address, possibly on another sheet, to its value.
	/// </summary>
	public string ResolveAddress(string text)
	{
		if (text == trueText || text == falseText)
			return text;

		// The prefix up to and including the last '!' names the sheet, and that prefix is the key
		// into SheetEngines.
		int index1 = text.LastIndexOf('!');

		IFormulaEngine tfEngine = formulaEngine;

		SheetRegistry fCell = GetSheetRegistry(formulaEngine);

		int row;
		int col;

		if (index1 > -1 && fCell.SheetEngines != null)
		{
			formulaEngine = (IFormulaEngine)fCell.SheetEngines[text.Substring(0, index1 + 1)];

			row = ParseTrailingNumber(text);
			col = ParseColumnIndex(text);
		}
		else
		{
			row = ParseTrailingNumber(text);
			col = ParseColumnIndex(text);

			// Local references get the current sheet's prefix, so the key matches the keys used
			// for entries and the cache.
			if (UsesSheetPrefix() && fCell.SheetPrefixes != null)
				text = fCell.SheetPrefixes[formulaEngine] + text;
		}

		string str = CurrentKey;

		CurrentKey = text;

		if (MaxRange > 0)
		{
			// While nested, a key that is still pending counts as circular: state is restored and
			// the caller's cached value, created empty if absent, is returned.
			if (PendingKeys.IndexOf(CurrentKey) > -1 && Depth > 0)
			{
				formulaEngine = tfEngine;

				CurrentKey = str;

				if (!ValueCache().ContainsKey(CurrentKey))
					ValueCache().Add(CurrentKey, "");

				return ValueCache()[CurrentKey].ToString();
			}

			if (ValueCache().ContainsKey(CurrentKey) && Depth > 0)
				return ValueCache()[CurrentKey].ToString();
		}

		// formulaEngine and CurrentKey are restored afterwards, so the caller's evaluation
		// continues with its own cell.
		string result = EvaluateCell(row, col, formulaEngine);

		formulaEngine = tfEngine;

		CurrentKey = str;

		return result;
	}

	/// <summary>
	/// Calculates the cell at row and col of the given sheet engine.
	/// </summary>
	public string EvaluateKeyed(IFormulaEngine cell, int row, int col)
	{
		SheetRegistry ET = GetSheetRegistry(cell);

		string FC, in_dex;

		// The key is the sheet prefix, then the column name, then the row number, the same form
		// OnValueChanged builds.
		string tailor = ET.SheetPrefixes == null ? "" : ET.SheetPrefixes[cell].ToString();

		tailor = tailor + CellAddressFormatter2.GetColumnName(col) + row.ToString();

		IFormulaEngine engine = formulaEngine;

		in_dex = CurrentKey;

		CurrentKey = tailor;

		formulaEngine = cell;

		FC = this.EvaluateCell(row, col, cell);

		formulaEngine = engine;

		CurrentKey = in_dex;

		return FC;
	}

	/// <summary>
	/// Calculates the cell at the given position of the current sheet engine.
	/// </summary>
	public string EvaluateDefault(int R, int RI)
	{
		return EvaluateCell(R, RI, formulaEngine);
	}

	/// <summary>
	/// Stores the formula of a changed cell and writes its calculated value back.
	/// </summary>
	internal void OnValueChanged(object sender, ValueChangedEventArgs e)
	{
		// CalculationActive is set around the write-back below, so a change raised while it is
		// true is ignored.
		if (CalculationActive)
			return;

		IFormulaEngine engine = sender as IFormulaEngine;

		formulaEngine = sender as IFormulaEngine;

		bool changed = true;

		SheetRegistry registry = GetSheetRegistry(engine);

		string index = CellAddressFormatter2.GetColumnName(e.Column) + e.Row.ToString();

		if (registry.Sheets != null && registry.Sheets.Count > 0)
		{
			string prefix = registry.SheetPrefixes[engine] as string;

			index = prefix + index;
		}

		if (e.Value.Length > 0 && e.Value[0] == FormulaEngine.FormulaCharacter)
		{
			CellEntry2 dataRow;

			CurrentKey = index;

			bool parsed = true;

			if (Entries().ContainsKey(index))
			{
				dataRow = Entries()[index] as CellEntry2;

				// The formula is prepared again only when the new text differs from the stored
				// formula or no result exists yet.
				if (e.Value != dataRow.Formula() || dataRow.Result() == null)
				{
					dataRow.Text(e.Value);

					try
					{
						dataRow.Formula(PrepareFormula(e.Value));
					}
					catch (Exception ex)
					{
						dataRow.Result(ex.Message);

						parsed = false;
					}
				}

				if (parsed)
				{
					string result = ResolveCachedValue(dataRow.Result());

					// changed is false only when the resolved result equals the stored text and
					// KeepValue is false; it gates the dependents recalculation at the end.
					changed = result != dataRow.Text() || KeepValue;

					dataRow.Result(result);
				}

				dataRow.Version = FormulaVersion;
			}
			else
			{
				dataRow = new CellEntry2();

				dataRow.Text(e.Value);

				if (!Precedents().ContainsKey(index))
					Precedents().Add(index, new Hashtable());

				try
				{
					dataRow.Formula(PrepareFormula(e.Value));
				}
				catch (Exception ex)
				{
					dataRow.Result(ex.Message);

					parsed = false;
				}

				if (parsed)
					dataRow.Result(ResolveCachedValue(dataRow.Result()));

				dataRow.Version = FormulaVersion;

				if (!Entries().ContainsKey(index))
					Entries().Add(index, dataRow);
				else
					Entries()[index] = dataRow;
			}

			// index == CurrentKey is false when resolving the formula left CurrentKey on another
			// cell.
			if (MaxRange > 0 && parsed && !ahea && index == CurrentKey)
				this.UpdateCell(dataRow);

			bool je = CalculationActive;

			CalculationActive = true;

			engine.SetCaculateValue(dataRow.Text(), e.Row, e.Column);

			CalculationActive = je;
		}
		else if (!IsSuspended && Entries().ContainsKey(index))
		{
			Entries().Remove(index);

			RemoveEntry(index);
		}

		// ahde is reset to 0 before dependents of the changed cell are recalculated.
		if (changed && Dependents().ContainsKey(index))
		{
			ahde = 0;

			RecalculateDependents(index);
		}
	}
}

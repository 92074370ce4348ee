/*
 * Keeps a table of uppercase string keys, each holding a plain value or a formula, and evaluates
 * them through a FormulaEngine that is registered as one sheet. Each new key gets the next 1-based
 * index in columnIndexes and the matching entry in reverseIndexes. Formulas refer to other keys as
 * [key]; ReplaceKeys rewrites these into index-based references or a stored index range before the
 * engine parses them. SetCellContent stores formula text, and GetCellValue parses and computes it
 * lazily, once per engine calc id. In suspended mode, content changes go through
 * RecalculateDependents, and CalculateAllCells recomputes all formula cells.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Threading;
using MellaRio.Calculation;

[DefaultMember("Item")]
internal partial class FormulaEvaluator3 : IFormulaEngine, IDisposable
{
	/// <summary>
	/// Leading character of the hidden keys created for the items of an array value, so the item at
	/// index 4 is stored under "{4".
	/// </summary>
	private const string ArrayKeyPrefix = "{";

	private const char OpenBracket = '[';

	private const char CloseBracket = ']';

	private const string LeadingOperators = "+-*/><=^(,&";

	private const string TrailingOperators = "+-*/><=^),&";

	private int sheetIdCounter;

	private Hashtable constantTable;

	private CellTable cells;

	private FormulaEngine engine;

	/// <summary>
	/// Maps each key to its 1-based index, assigned as Count + 1 when the key is added; the engine
	/// only ever sees keys as these indexes.
	/// </summary>
	private Hashtable columnIndexes;

	/// <summary>
	/// Maps a name to the "first:last" index range of its array items; the entry is empty while the
	/// array is being built.
	/// </summary>
	private Hashtable rangeNames;

	private Hashtable rangeCache;

	/// <summary>
	/// Inverse of columnIndexes. Both tables are grown together, so their counts stay equal and
	/// index n maps back to the key that received it.
	/// </summary>
	private Hashtable reverseIndexes;

	private bool suspended;

	/// <summary>
	/// "ReferencedSheet" plus this instance's sheet family id; prefixed to an index to form the
	/// cell name that the engine uses for dependencies and CurrentCell.
	/// </summary>
	private string sheetPrefix;

	private bool active;

	private bool tracking;

	/// <summary>
	/// Set while content is rewritten during recalculation, so that SetCellContent skips clearing
	/// dependent formula cells.
	/// </summary>
	protected bool loading;

	private ValueChangedEventHandler valueChanged;

	private StateChangedHandler formulaSetHandler;

	public FormulaEvaluator3()
	{
		active = true;
		tracking = true;
		InitializeState(false);
	}

	public FormulaEvaluator3(bool resetEngine)
	{
		active = true;
		tracking = true;
		InitializeState(resetEngine);
	}

	event ValueChangedEventHandler IFormulaEngine.CaculateValueChanged
	{
		add
		{
			ValueChangedEventHandler current;
			ValueChangedEventHandler valueChangedEventHandler;
			// Lock-free subscribe: if another thread replaced the delegate between the read and
			// the exchange, the combine is retried on the new value.
			do
			{
				current = this.valueChanged;
				valueChangedEventHandler = (ValueChangedEventHandler)Delegate.Combine(current, value);
			}
			while (Interlocked.CompareExchange(ref this.valueChanged, valueChangedEventHandler, current) != current);
		}
		remove
		{
			ValueChangedEventHandler current;
			ValueChangedEventHandler valueChangedEventHandler;
			do
			{
				current = this.valueChanged;
				valueChangedEventHandler = (ValueChangedEventHandler)Delegate.Remove(current, value);
			}
			while (Interlocked.CompareExchange(ref this.valueChanged, valueChangedEventHandler, current) != current);
		}
	}

	public void AddFormulaSetHandler(StateChangedHandler handler)
	{
		StateChangedHandler current;
		StateChangedHandler value;
		do
		{
			current = formulaSetHandler;
			value = (StateChangedHandler)Delegate.Combine(current, handler);
		}
		while (Interlocked.CompareExchange(ref formulaSetHandler, value, current) != current);
	}

	public void RemoveFormulaSetHandler(StateChangedHandler handler)
	{
		StateChangedHandler current;
		StateChangedHandler value;
		do
		{
			current = formulaSetHandler;
			value = (StateChangedHandler)Delegate.Remove(current, handler);
		}
		while (Interlocked.CompareExchange(ref formulaSetHandler, value, current) != current);
	}

	public bool IsSuspended()
	{
		return suspended;
	}

	/// <summary>
	/// Suspending turns the engine's dependency tracking off and its suspended flag on, and also
	/// drops the computation cache.
	/// </summary>
	public void SetSuspended(bool value)
	{
		suspended = value;
		GetEngine().Core.EnableDependencyUpdates(!value);
		GetEngine().Core.UseDependencies = !value;
		GetEngine().Core.SetSuspended(value);
		if (value)
		{
			ClearEngineState();
		}
	}

	/// <summary>
	/// Wraps back to 1 rather than reaching int.MaxValue, so ids stay in the range 1 to
	/// int.MaxValue - 1.
	/// </summary>
	private int NextSheetId()
	{
		sheetIdCounter++;
		if (sheetIdCounter == int.MaxValue)
		{
			sheetIdCounter = 1;
		}
		return sheetIdCounter;
	}

	public bool IsActive()
	{
		return active;
	}

	public void SetActive(bool value)
	{
		active = value;
	}

	protected Hashtable GetConstantTable()
	{
		return constantTable;
	}

	protected CellTable GetCells()
	{
		return cells;
	}

	public bool IsTracking()
	{
		return tracking;
	}

	public void SetTracking(bool value)
	{
		tracking = value;
	}

	public FormulaEngine GetEngine()
	{
		return engine;
	}

	public char GetFormulaCharacter()
	{
		return FormulaEngine.FormulaCharacter;
	}

	public void SetFormulaCharacter(char value)
	{
		FormulaEngine.FormulaCharacter = value;
	}

	protected Hashtable GetColumnIndexes()
	{
		return columnIndexes;
	}

	protected Hashtable GetRangeNames()
	{
		return rangeNames;
	}

	protected Hashtable GetRangeCache()
	{
		return rangeCache;
	}

	protected Hashtable GetReverseIndexes()
	{
		return reverseIndexes;
	}

	/// <summary>
	/// A key that is not a cell but is a name returns its range text, for example "4:5"; an unknown
	/// key returns an empty string.
	/// </summary>
	public string GetCellValue(string key)
	{
		key = key.ToUpper();
		if (!GetCells().ContainsKey(key))
		{
			if (GetRangeNames().ContainsKey(key))
			{
				return GetRangeNames()[key].ToString();
			}
			return string.Empty;
		}
		CellEntry2 entry = GetCells().GetEntry(key);
		string text = entry.GetFormulaText();
		// A formula is parsed and computed only if its CalcId differs from the engine's current
		// calc id, so repeated reads within one calculation reuse the stored value.
		if (text.Length > 0 && text[0] == FormulaEngine.FormulaCharacter && entry.CalcId != GetEngine().Core.GetCalcId())
		{
			// CurrentCell is set before parsing so the engine attributes the references it finds
			// to this cell.
			GetEngine().Core.CurrentCell = sheetPrefix + GetColumnIndexes()[key];
			text = text.Substring(1);
			try
			{
				entry.SetParsedFormula(GetEngine().Core.ParseFormula(ReplaceKeys(text)));
			}
			catch (Exception ex)
			{
				// When active, a parse error becomes the cell's value and is returned at once.
				// When inactive, control falls through and computes the previously parsed formula.
				if (IsActive())
				{
					entry.SetFormulaValue(ex.Message);
					entry.CalcId = GetEngine().Core.GetCalcId();
					if (formulaSetHandler != null)
					{
						formulaSetHandler(this, new FormulaInfoSetEventArgs(key, entry.GetFormulaValue(), FormulaInfoSetAction.CalculatedValueSet));
					}
					string result = GetCells().GetEntry(key).GetFormulaValue();
					return result;
				}
			}
			try
			{
				entry.SetFormulaValue(GetEngine().Core.ComputeFormula(entry.GetParsedFormula()));
			}
			catch (Exception ex2)
			{
				// Only a circular-reference error is rethrown, and only when circular exceptions
				// are enabled. Any other error leaves the old value in place, but CalcId is still
				// updated.
				if (IsCalculationEnabled() && ex2.Message.StartsWith(GetEngine().Core.FormulaErrorStrings[GetEngine().Core.CircularReferenceErrorIndex]))
				{
					throw ex2;
				}
			}
			entry.CalcId = GetEngine().Core.GetCalcId();
			if (formulaSetHandler != null)
			{
				formulaSetHandler(this, new FormulaInfoSetEventArgs(key, entry.GetFormulaValue(), FormulaInfoSetAction.CalculatedValueSet));
			}
		}
		string result2 = GetCells().GetEntry(key).GetFormulaValue();
		return result2;
	}

	public void SetCellContent(string key, string value)
	{
		key = key.ToUpper();
		string text = value.ToString().Trim();
		// Text starting with ']' is treated as an array: it is stored under a name and its items
		// go into hidden cells, so no regular cell is created for that key.
		if (!GetCells().ContainsKey(key) && !text.StartsWith(CloseBracket + ""))
		{
			GetCells().Add(key, new CellEntry2());
			GetColumnIndexes().Add(key, GetColumnIndexes().Count + 1);
			GetReverseIndexes().Add(GetReverseIndexes().Count + 1, key);
		}
		if (text.StartsWith(CloseBracket + ""))
		{
			if (!GetRangeNames().ContainsKey(key))
			{
				GetRangeNames().Add(key, string.Empty);
			}
			// Drops the first and last characters and splits on the engine's argument separator.
			// With 3 keys already present and two items, the range is "4:5" and the items are
			// stored at "{4" and "{5", each resolved at once.
			text = text.Substring(1, text.Length - 2);
			int firstIndex = GetColumnIndexes().Count + 1;
			string[] array = text.Split(FormulaEngine.ParseArgumentSeparator);
			string range = string.Format("{0}:{1}", firstIndex, firstIndex + array.GetLength(0) - 1);
			GetRangeNames()[key] = range;
			string[] array2 = array;
			foreach (string text2 in array2)
			{
				string key2 = string.Format("{0}{1}", ArrayKeyPrefix, GetColumnIndexes().Count + 1);
				GetCells().Add(key2, new CellEntry2());
				GetColumnIndexes().Add(key2, GetColumnIndexes().Count + 1);
				GetReverseIndexes().Add(GetReverseIndexes().Count + 1, key2);
				CellEntry2 entry2 = GetCells().GetEntry(key2);
				entry2.SetFormulaText(string.Empty);
				entry2.SetParsedFormula(string.Empty);
				entry2.SetFormulaValue(ResolveFormula(text2));
			}
			return;
		}
		// A non-array value replaces any earlier array name held under the same key.
		if (GetRangeNames().ContainsKey(key))
		{
			GetRangeNames().Remove(key);
		}
		CellEntry2 entry = GetCells().GetEntry(key);
		// If a formula's text changes outside loading, the engine's dependency record for this
		// cell is cleared so that stale references are not kept.
		if (!loading && entry.GetFormulaText() != null && entry.GetFormulaText().Length > 0 && entry.GetFormulaText() != text)
		{
			string cellName = sheetPrefix + GetColumnIndexes()[key];
			object dependents = GetEngine().Core.GetDependentFormulaCells()[cellName];
			if (dependents != null)
			{
				GetEngine().Core.ClearFormulaDependentCells(cellName);
			}
		}
		// Formulas are only stored here and computed later by GetCellValue. Plain text replaces
		// the value and clears any formula, and the handler fires only if the value actually
		// changed.
		if (text.Length > 0 && text[0] == FormulaEngine.FormulaCharacter)
		{
			entry.SetFormulaText(text);
			if (formulaSetHandler != null)
			{
				formulaSetHandler(this, new FormulaInfoSetEventArgs(key, text, FormulaInfoSetAction.FormulaSet));
			}
		}
		else if (entry.GetFormulaValue() != text)
		{
			entry.SetFormulaText(string.Empty);
			entry.SetParsedFormula(string.Empty);
			entry.SetFormulaValue(text);
			if (formulaSetHandler != null)
			{
				formulaSetHandler(this, new FormulaInfoSetEventArgs(key, text, FormulaInfoSetAction.NonFormulaSet));
			}
		}
		if (IsSuspended())
		{
			RecalculateDependents(key);
		}
	}

	public bool IsCalculationEnabled()
	{
		return GetEngine().Core.GetThrowCircularException();
	}

	public void SetCalculationEnabled(bool value)
	{
		GetEngine().Core.SetThrowCircularException(value);
	}

	/// <summary>
	/// Returns true for empty or whitespace-only text, so a reference at the start or end of a
	/// formula passes. Otherwise it tests the first character (checkFirst) or the last character
	/// against the given set.
	/// </summary>
	private bool IsAdjacentToOperator(string text, string operators, bool checkFirst)
	{
		bool result = true;
		text = text.Trim();
		if (text.Length > 0)
		{
			result = operators.IndexOf(text[checkFirst ? 0 : (text.Length - 1)]) > -1;
		}
		return result;
	}

	public virtual FormulaEngine CreateEngine()
	{
		return new FormulaEngine(this);
	}

	/// <summary>
	/// The engine's dependency tables are cleared and the engine is disposed only when tracking is
	/// on.
	/// </summary>
	public void Dispose()
	{
		cells = null;
		reverseIndexes = null;
		columnIndexes = null;
		rangeNames = null;
		constantTable = null;
		rangeCache = null;
		((IFormulaEngine)this).CaculateValueChanged -= engine.Core.OnValueChanged;
		if (IsTracking())
		{
			engine.Core.GetDependentFormulaCells().Clear();
			engine.Core.GetDependentCells().Clear();
			if (engine != null)
			{
				engine.Dispose();
			}
			engine = null;
		}
	}

	public string EvaluateFormula(string formula)
	{
		string result = "";
		try
		{
			result = ResolveFormula(formula);
		}
		catch (Exception ex)
		{
			result = ex.Message;
		}
		return result;
	}

	public string GetCalculatedValue(string key)
	{
		key = key.ToUpper();
		if (GetCells().ContainsKey(key))
		{
			return GetCells().GetEntry(key).GetFormulaText();
		}
		return string.Empty;
	}

	/// <summary>
	/// Only row is used, as an index into reverseIndexes. A value such as "50%" is returned as
	/// "0.5"; parsing and formatting use the current culture.
	/// </summary>
	public object GetCaculateValue(int row, int col)
	{
		string arg = GetReverseIndexes()[row].ToString();
		string text = GetCellValue(arg).ToString();
		if (text != null && text.Length > 1 && text.EndsWith("%") && double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Any, null, out double result))
		{
			double num = result / 100.0;
			text = num.ToString();
		}
		return text;
	}

	/// <summary>
	/// The engine must exist before the sheet is registered. A reset restarts the sheet family ids
	/// and clears the shared dependency tables before this instance takes a new id.
	/// </summary>
	protected void InitializeState(bool resetEngine)
	{
		cells = new CellTable();
		reverseIndexes = new Hashtable();
		columnIndexes = new Hashtable();
		rangeNames = new Hashtable();
		constantTable = new Hashtable();
		rangeCache = new Hashtable();
		engine = CreateEngine();
		if (resetEngine)
		{
			FormulaEngine.ResetSheetFamilyId();
			engine.Core.GetDependentFormulaCells().Clear();
			engine.Core.GetDependentCells().Clear();
		}
		int num = FormulaEngine.CreateSheetFamilyId();
		sheetPrefix = $"ReferencedSheet{num}";
		engine.Core.RegisterSheet(EngineFactory.CreateSheetName(NextSheetId()), this, num);
		engine.Core.EnableDependencyUpdates(true);
		engine.Core.UseDependencies = true;
	}

	/// <summary>
	/// For "[a]+1": the '[' is at 0, the ']' is at relative position 2, so i becomes 1, the key is
	/// "A" and the tail is "+1". A missing ']' or an empty "[]" makes i &lt; 1 and stops the loop.
	/// When active, the text around each reference must end and begin with an operator.
	/// </summary>
	private string ReplaceKeys(string formula)
	{
		int num = formula.IndexOf(OpenBracket);
		while (num > -1)
		{
			int i = formula.Substring(num).IndexOf(CloseBracket);
			i--;
			string key = string.Empty;
			if (i > 0)
			{
				key = formula.Substring(num + 1, i).ToUpper();
				// A name is replaced by its stored range text, for example "4:5".
				if (GetRangeNames().Contains(key))
				{
					string text3 = (num + i + 2 < formula.Length) ? formula.Substring(num + i + 2) : string.Empty;
					if (IsActive() && !IsAdjacentToOperator(text3, "+-*/><=^),&", true))
					{
						throw new ArgumentException(string.Format("Expression Error: Token {0} reference a non-existing named range", key));
					}
					string text = (num > 0) ? formula.Substring(0, num) : string.Empty;
					if (IsActive() && !IsAdjacentToOperator(text, "+-*/><=^(,&", false))
					{
						throw new ArgumentException(string.Format("Expression Error: Token {0} reference a non-existing named range", key));
					}
					string text4 = GetRangeNames()[key].ToString();
					formula = text + text4 + text3;
				}
				else
				{
					// An unknown key throws even when inactive. A known key becomes
					// "accordingColumn" followed by its index.
					if (!GetColumnIndexes().Contains(key))
					{
						throw new ArgumentException("Expression Error: Token {0} reference a non-existing named range" + key);
					}
					string text5 = (num + i + 2 < formula.Length) ? formula.Substring(num + i + 2) : string.Empty;
					if (IsActive() && !IsAdjacentToOperator(text5, "+-*/><=^),&", true))
					{
						throw new ArgumentException(string.Format("Expression Error: Token {0} reference a non-existing named range", key));
					}
					string text = (num > 0) ? formula.Substring(0, num) : string.Empty;
					if (IsActive() && !IsAdjacentToOperator(text, "+-*/><=^(,&", false))
					{
						throw new ArgumentException(string.Format("Expression Error: Token {0} reference a non-existing named range", key));
					}
					string text2 = "accordingColumn";
					formula = text + text2 + GetColumnIndexes()[key].ToString() + text5;
				}
			}
			else
			{
				break;
			}
			num = formula.IndexOf(OpenBracket);
		}
		return formula;
	}

	/// <summary>
	/// Strips one leading formula character, rewrites the [key] references, then parses and
	/// computes in one engine call without storing a result.
	/// </summary>
	public string ResolveFormula(string formula)
	{
		if (formula.Length > 0 && formula[0] == FormulaEngine.FormulaCharacter)
		{
			formula = formula.Substring(1);
		}
		return GetEngine().Core.ParseAndComputeFormula(ReplaceKeys(formula));
	}

	/// <summary>
	/// Runs only while suspended. Each formula not yet computed for the current calc id is
	/// recomputed, and valueChanged receives the key's index and 1. The formula-set handler fires
	/// for every cell, including plain values.
	/// </summary>
	public void CalculateAllCells()
	{
		if (IsSuspended())
		{
			ClearEngineState();
			loading = true;
			foreach (string key in GetCells().Keys)
			{
				CellEntry2 entry = GetCells().GetEntry(key);
				string text = entry.GetFormulaText();
				if (text.Length > 0 && text[0] == FormulaEngine.FormulaCharacter && entry.CalcId != GetEngine().Core.GetCalcId())
				{
					text = text.Substring(1);
					GetEngine().Core.CurrentCell = sheetPrefix + GetColumnIndexes()[key];
					entry.SetParsedFormula(GetEngine().Core.ParseFormula(ReplaceKeys(text)));
					entry.SetFormulaValue(GetEngine().Core.ComputeFormula(entry.GetParsedFormula()));
					entry.CalcId = GetEngine().Core.GetCalcId();
					if (valueChanged != null)
					{
						int value = (int)GetColumnIndexes()[key];
						valueChanged(this, new ValueChangedEventArgs(value, 1, entry.GetFormulaValue()));
					}
				}
				if (formulaSetHandler != null)
				{
					formulaSetHandler(this, new FormulaInfoSetEventArgs(key, entry.GetFormulaValue(), FormulaInfoSetAction.CalculatedValueSet));
				}
			}
			loading = false;
		}
	}

	public void ClearEngineState()
	{
		GetEngine().Core.ClearComputationCache();
	}

	public void SetCaculateValue(object value, int row, int col)
	{
	}

	public void RecalculateDependents(string key)
	{
		if (!IsSuspended())
		{
			return;
		}
		// The digits after the first 'A' in each dependent cell name are read as an index and
		// mapped back to a key through reverseIndexes. That key's content is then set again from
		// GetCellValue, with loading set.
		string cellName = sheetPrefix + GetColumnIndexes()[key];
		ArrayList dependents = GetEngine().Core.GetDependentCells()[cellName] as ArrayList;
		// The cache is cleared before the dependents are revisited, so GetCellValue recomputes
		// rather than returning cached results.
		ClearEngineState();
		if (dependents == null)
		{
			return;
		}
		foreach (string item in dependents)
		{
			int num = item.IndexOf('A');
			if (num > -1)
			{
				num = int.Parse(item.Substring(num + 1));
				key = GetReverseIndexes()[num].ToString();
				loading = true;
				SetCellContent(key, GetCellValue(key));
				loading = false;
			}
		}
	}

	public void NoOperation()
	{
	}
}

// EvaluationContext2 is the same context under the name the evaluating tokens of another version use
// (SheetReferenceToken, CellReference, ValueArrayRecord, ExpressionHelper): the formula cell's workbook,
// sheet, row and column, and the values of the defined names evaluated so far.
global using EvaluationContext2 = EvalContext;
using System.Collections;

internal partial class EvalContext
{
	// The context this one is a copy of, for a nested evaluation (a defined name's formula).
	private EvalContext parent;

	// The values of the defined names evaluated so far, shared by a context and its copies.
	private Hashtable nameValues;

	private object currentName;

	/// <summary>A copy shares the name values and knows the names being evaluated around it.</summary>
	private void CopyEvaluation(EvalContext other)
	{
		parent = other;
		nameValues = other.NameValues;
	}

	private Hashtable NameValues
	{
		get
		{
			if (nameValues == null)
				nameValues = new Hashtable();
			return nameValues;
		}
	}

	/// <summary>The defined name whose formula this context evaluates, if any.</summary>
	internal object CurrentName
	{
		get { return currentName; }
		set { currentName = value; }
	}

	/// <summary>The value evaluated for a defined name, or null.</summary>
	internal ArrayElement GetCachedValue(object name)
	{
		return (ArrayElement)NameValues[name];
	}

	internal void SetCachedValue(object name, ArrayElement value)
	{
		NameValues[name] = value;
	}

	internal void RemoveCachedValue(object name)
	{
		NameValues.Remove(name);
	}

	/// <summary>
	/// Whether the name's formula is being evaluated in this context or one it was copied from: a name
	/// that refers to itself through its own formula.
	/// </summary>
	internal bool IsCalculating(object name)
	{
		for (EvalContext context = this; context != null; context = context.parent)
		{
			if (context.currentName != null && context.currentName == name)
				return true;
		}
		return false;
	}

	// The same, under the names the name token of the Operand version (ReferenceToken.7) calls.
	internal object Owner
	{
		get { return currentName; }
		set { currentName = value; }
	}
	internal ArrayElement GetCached(object name) => GetCachedValue(name);
	internal void SetCached(object name, ArrayElement value) => SetCachedValue(name, value);
	internal void RemoveCached(object name) => RemoveCachedValue(name);
	internal bool IsEvaluating(object name) => IsCalculating(name);

	/// <summary>
	/// A sheet or book name as a reference prints it: in apostrophes, its own apostrophes doubled, where
	/// the bare name would not read back as a name ('Sheet 1'!A1).
	/// </summary>
	internal string QuoteName(string name)
	{
		if (name == null || !NameValidator.NeedsQuotes(name))
			return name;
		return "'" + name.Replace("'", "''") + "'";
	}

	internal string FormatName(string name) => QuoteName(name);

	// The workbook, under the names these tokens call.
	internal SheetContext3 GetWorkbook() => workbook;
	internal SheetContext3 Workbook() => workbook;
	internal SheetContext3 ᜅ() => workbook;

	// The formula cell's row and column, which a shared formula's relative references are moved by.
	internal int few => row;
	internal int fex => column;
}

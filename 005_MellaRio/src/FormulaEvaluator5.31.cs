/*
 * Keeps a dependency map between formula cells and recalculates cells through it, alongside small
 * string and numeric helpers. TrackDependency records the current cell held in ahag as a dependent
 * of a referenced name in the ahfp() lists, and also under each key of that name's ahfj() table.
 * Recalculate refreshes a cached ValueHolder, marks its dependents stale, writes the value to the
 * engine, and then recurses into the name's ahfj() keys. Both methods share formulaEngine, ahag
 * and the registry prefixes, and Recalculate restores ahag, IsCalculating and formulaEngine after
 * use.
 */
using System;
using System.Collections;
using MellaRio.Calculation;

internal partial class FormulaEvaluator5 : IDisposable
{
	internal void TrackDependency(string A_0)
	{
		// Nothing is recorded while suspended or when the formula is not volatile.
		if (IsSuspended || !IsVolatile())
		{
			return;
		}
		EngineRegistry registry = GetThreadContext(formulaEngine);
		string cell = ahag;
		// When registry.ahnx is set, a name without '!' gets the prefix stored in ahnt for this
		// engine, so both keys use one qualified form.
		if (registry.ahnx != null && cell.IndexOf('!') == -1)
		{
			cell = (registry.ahnt[formulaEngine] as string) + cell;
		}
		if (registry.ahnx != null && A_0.IndexOf('!') == -1)
		{
			A_0 = (registry.ahnt[formulaEngine] as string) + A_0;
		}
		// For a name already in the map, the cell is added once, and is added again under every
		// key of the name's ahfj() table, with missing lists created as needed.
		if (ahfp().ContainsKey(A_0))
		{
			ArrayList dependents = (ArrayList)ahfp()[A_0];
			if (dependents.IndexOf(cell) == -1)
			{
				dependents.Add(cell);
			}
			AddDependency(A_0);
			if (!ahfj().ContainsKey(A_0))
			{
				return;
			}
			Hashtable precedents = (Hashtable)ahfj()[A_0];
			if (precedents == null)
			{
				return;
			}
			foreach (object key in precedents.Keys)
			{
				string name = key as string;
				ArrayList list = (ArrayList)ahfp()[name];
				if (list == null)
				{
					list = new ArrayList();
					ahfp().Add(name, list);
				}
				if (list.IndexOf(cell) == -1)
				{
					list.Add(cell);
				}
			}
			return;
		}
		// For a new name, the list starts with the current cell, and later gets the dependents
		// already recorded for the cell itself.
		ArrayList created = new ArrayList();
		ahfp().Add(A_0, created);
		created.Add(cell);
		if (ahfj().ContainsKey(A_0))
		{
			Hashtable precedents = (Hashtable)ahfj()[A_0];
			if (precedents != null)
			{
				foreach (object key in precedents.Keys)
				{
					string name = key as string;
					ArrayList list = (ArrayList)ahfp()[name];
					if (list == null)
					{
						list = new ArrayList();
						ahfp().Add(name, list);
					}
					if (list.IndexOf(cell) == -1)
					{
						list.Add(cell);
					}
				}
			}
		}
		AddDependency(A_0);
		if (!ahfp().ContainsKey(cell))
		{
			return;
		}
		ArrayList cellDependents = (ArrayList)ahfp()[cell];
		// This check also stops when cell and A_0 are the same key, which would otherwise copy a
		// list into itself while enumerating it.
		if (cellDependents == null || cellDependents == created)
		{
			return;
		}
		foreach (object item in cellDependents)
		{
			created.Add(item as string);
		}
	}

	public void Recalculate(string A_0)
	{
		IFormulaEngine previousEngine = formulaEngine;
		EngineRegistry registry = GetThreadContext(formulaEngine);
		// A non-empty leading token selects that sheet's engine from ahnz for the duration of the
		// call.
		string sheetName = this.ExtractLeadingToken(A_0);
		if (sheetName.Length > 0)
		{
			formulaEngine = registry.ahnz[sheetName] as IFormulaEngine;
		}
		if (!Cache().ContainsKey(A_0))
		{
			return;
		}
		ValueHolder holder = Cache()[A_0] as ValueHolder;
		// A Sentinel equal to ahac marks the holder as already refreshed. Otherwise it is
		// recomputed with ahag set to A_0 for the duration.
		if (holder.Sentinel != ahac)
		{
			string previousCell = ahag;
			ahag = A_0;
			if (CellCount > 0 && ActiveChain.IndexOf(ahag) > -1)
			{
				this.StoreCellValues(holder);
			}
			else
			{
				holder.SecondValue = ResolveCachedValue(holder.ThirdValue);
			}
			if (ahfp().ContainsKey(A_0))
			{
				foreach (string dependent in (ArrayList)ahfp()[A_0])
				{
					ValueHolder dependentHolder = Cache()[dependent] as ValueHolder;
					if (dependentHolder != null)
					{
						// Unless ahac is int.MinValue, this value differs from ahac, so a later
						// Recalculate refreshes each dependent.
						dependentHolder.Sentinel = int.MinValue;
					}
				}
			}
			holder.Sentinel = ahac;
			ahag = previousCell;
		}
		bool wasCalculating = IsCalculating;
		IsCalculating = true;
		int row = ParseTokenIndex(A_0);
		int column = ParseColumnIndex(A_0);
		if (IsFinalized())
		{
			formulaEngine.SetCaculateValue(holder.FirstValue, row, column);
		}
		IsCalculating = wasCalculating;
		formulaEngine = previousEngine;
		// Each name expands its precedents only once, so cycles in ahfj() terminate.
		if (PendingNames.Contains(A_0))
		{
			return;
		}
		PendingNames.Add(A_0);
		if (!ahfj().ContainsKey(A_0))
		{
			return;
		}
		foreach (string precedent in ((Hashtable)ahfj()[A_0]).Keys)
		{
			Recalculate(precedent);
		}
	}

	private double ComputeVariance(double[] A_0)
	{
		// Two passes: the mean first, then the squared deviations summed and divided by n−1. For
		// {2,4,6}: mean 4, sum 4+0+4=8, result 4.
		double num = 0.0;
		int num2 = A_0.GetLength(0);
		int num3 = 0;
		while (num3 < num2)
		{
			num += A_0[num3];
			num3++;
		}
		num /= num2;
		double num4 = 0.0;
		int num5 = 0;
		while (num5 < num2)
		{
			double num7 = A_0[num5] - num;
			num4 += num7 * num7;
			num5++;
		}
		return num4 / (num2 - 1);
	}

	private string RemoveMarkers(string A_0)
	{
		// Scans right to left tracking depth: CloseMarker raises it and CloseParenReplacement
		// lowers it. Markers are removed only at depth zero, and a removal leaves the earlier,
		// unscanned indices unchanged.
		if (A_0.IndexOf('\u0092') > -1)
		{
			int num = 0;
			int i = A_0.Length - 1;
			while (i > 0)
			{
				if (A_0[i] == CloseParenReplacement)
				{
					num--;
				}
				else if (A_0[i] == CloseMarker)
				{
					num++;
				}
				else if (A_0[i] == '\u0092' && num == 0)
				{
					A_0 = A_0.Remove(i, 1);
				}
				i--;
			}
		}
		return A_0;
	}

	private string NormalizeRangeReference(string A_0)
	{
		// Between a pair of ahed delimiters, each ':' is replaced by '~', so A:B inside the pair
		// becomes A~B while colons outside stay.
		int num = A_0.IndexOf(this.ahed);
		while (num > -1)
		{
			int num3 = A_0.Substring(num + 1).IndexOf(this.ahed);
			if (num3 > -1)
			{
				int num2 = A_0.Substring(num + 1).IndexOf(':');
				while (num2 > -1 && num2 < num3)
				{
					A_0 = A_0.Substring(0, num + 1 + num2) + "~" + A_0.Substring(num + num2 + 2);
					num2 = A_0.Substring(num + 1).IndexOf(':');
				}
				num = A_0.IndexOf(this.ahed, num + 1);
			}
			else
			{
				num = num3;
			}
		}
		return A_0;
	}

	private class KeyComparer : IComparer
	{
		public int Compare(object A_0, object A_1)
		{
			// Sorts longer strings first, and equal lengths compare as 0.
			return A_1.ToString().Length - A_0.ToString().Length;
		}

		public KeyComparer()
		: base(){
		}
	}

	public delegate string Evaluator(string A_0);

	private delegate double MathFunction(double A_0);
}

/// <summary>
/// Setters are internal, so only code in this assembly fills the old and new values.
/// </summary>
internal class ValueChangedEventArgs2 : EventArgs
{
	private string oldValue;

	private string newValue;

	public string OldValue
	{
		get { return oldValue; }
		internal set { oldValue = value; }
	}

	public string NewValue
	{
		get { return newValue; }
		internal set { newValue = value; }
	}

	public ValueChangedEventArgs2()
	:base(){
	}
}

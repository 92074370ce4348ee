/*
 * Tracks which formula keys depend on which cell ranges, and recalculates a key together with
 * everything that depends on it. RegisterReference runs while a formula is evaluated under
 * CurrentKey and adds that key to the reference map entry for each range it reads, also under the
 * ranges in that range's dependency map entry. RecalculateReference re-evaluates an entry whose
 * Version differs from FormulaVersion, marks the keys listed for it as stale, writes its value
 * into the engine, and then recurses through the dependency map. Both methods share the reference
 * and dependency maps, CurrentKey and formulaEngine, which is temporarily switched per sheet.
 */
using System;
using System.Collections;
using MellaRio.Calculation;

internal partial class FormulaEvaluator : IDisposable
{
	#region Methods

	internal void RegisterReference(string range)
	{
		if (this.registrationSuspended)
			return;

		if (!this.IsDependencyTrackingEnabled())
			return;

		SheetRegistry rangeProxy = this.GetSheetRegistry(this.formulaEngine);
		string ruleName = this.CurrentKey;

		// Names without '!' get the current engine's sheet prefix, so the same cell address on two
		// sheets maps to different keys.
		if (rangeProxy.Owner != null && ruleName.IndexOf('!') == -1)
		{
			string sheetPrefix = rangeProxy.SheetPrefixes[this.formulaEngine] as string;
			ruleName = sheetPrefix + ruleName;
		}

		if (rangeProxy.Owner != null && range.IndexOf('!') == -1)
		{
			string sheetPrefix = rangeProxy.SheetPrefixes[this.formulaEngine] as string;
			range = sheetPrefix + range;
		}

		// For a range already known, the rule is added only once, and is also added under every
		// key of the range's dependency map entry.
		if (this.GetReferenceMap().ContainsKey(range))
		{
			ArrayList lstTemp = (ArrayList)this.GetReferenceMap()[range];
			if (lstTemp.IndexOf(ruleName) == -1)
			{
				lstTemp.Add(ruleName);
			}

			this.TrackReference(range);

			if (!this.GetDependencyMap().ContainsKey(range))
				return;

			Hashtable htTemp = (Hashtable)this.GetDependencyMap()[range];
			if (htTemp == null)
				return;

			foreach (string key in htTemp.Keys)
			{
				ArrayList keyList = (ArrayList)this.GetReferenceMap()[key];
				if (keyList == null)
				{
					keyList = new ArrayList();
					this.GetReferenceMap().Add(key, keyList);
				}

				if (keyList.IndexOf(ruleName) == -1)
				{
					keyList.Add(ruleName);
				}
			}
		}
		else
		{
			ArrayList lstTemp = new ArrayList();
			this.GetReferenceMap().Add(range, lstTemp);
			lstTemp.Add(ruleName);

			if (this.GetDependencyMap().ContainsKey(range))
			{
				Hashtable htTemp = (Hashtable)this.GetDependencyMap()[range];
				if (htTemp != null)
				{
					foreach (string key in htTemp.Keys)
					{
						ArrayList keyList = (ArrayList)this.GetReferenceMap()[key];
						if (keyList == null)
						{
							keyList = new ArrayList();
							this.GetReferenceMap().Add(key, keyList);
						}

						if (keyList.IndexOf(ruleName) == -1)
						{
							keyList.Add(ruleName);
						}
					}
				}
			}

			this.TrackReference(range);

			// For a new range, the keys already recorded as depending on the rule are appended to
			// the range's list too, with no duplicate check.
			if (!this.GetReferenceMap().ContainsKey(ruleName))
				return;

			ArrayList ruleList = (ArrayList)this.GetReferenceMap()[ruleName];
			if (ruleList == null || ruleList == lstTemp)
				return;

			foreach (string item in ruleList)
			{
				lstTemp.Add(item);
			}
		}
	}

	public void RecalculateReference(string methodName)
	{
		// The caller's engine is saved and restored at the end, while a non-empty first token of
		// the name selects that sheet's engine.
		IFormulaEngine formulaEngine = this.formulaEngine;
		SheetRegistry rangeProxy = this.GetSheetRegistry(this.formulaEngine);
		string rule = this.ExtractFirstToken(methodName);
		if (rule.Length > 0)
		{
			this.formulaEngine = rangeProxy.Engines[rule] as IFormulaEngine;
		}

		if (!this.GetCellEntries().ContainsKey(methodName))
			return;

		CellEntry2 loPDF = this.GetCellEntries()[methodName] as CellEntry2;
		if (loPDF.Version != this.FormulaVersion)
		{
			string previousKey = this.CurrentKey;
			// CurrentKey is set to this name during evaluation, so references registered meanwhile
			// are recorded against it.
			this.CurrentKey = methodName;

			if (this.MaxRange > 0 && this.PendingKeys.IndexOf(this.CurrentKey) > -1)
			{
				this.UpdateCell(loPDF);
			}
			else
			{
				loPDF.SetFormula(this.ResolveCachedValue(loPDF.GetFormula()));
			}

			if (this.GetReferenceMap().ContainsKey(methodName))
			{
				ArrayList lstTemp = (ArrayList)this.GetReferenceMap()[methodName];
				foreach (string name in lstTemp)
				{
					CellEntry2 entry = this.GetCellEntries()[name] as CellEntry2;
					if (entry != null)
					{
						// Setting Version to int.MinValue makes each listed dependent differ from
						// FormulaVersion, so its next recalculation re-evaluates it.
						entry.Version = int.MinValue;
					}
				}
			}

			loPDF.Version = this.FormulaVersion;
			this.CurrentKey = previousKey;
		}

		bool bModify = this.CalculationActive;
		// CalculationActive is forced on while the value is written and then restored to its
		// previous state.
		this.CalculationActive = true;
		int row = this.ParseTrailingNumber(methodName);
		int column = this.ParseColumnIndex(methodName);
		if (this.CanAssignValues())
		{
			this.formulaEngine.SetCaculateValue(loPDF.GetValue(), row, column);
		}
		this.CalculationActive = bModify;
		this.formulaEngine = formulaEngine;

		// A name already in pendingNames stops here, so each name recurses into its dependents at
		// most once and a dependency cycle cannot loop forever.
		if (this.pendingNames.Contains(methodName))
			return;

		this.pendingNames.Add(methodName);

		if (!this.GetDependencyMap().ContainsKey(methodName))
			return;

		Hashtable htTemp = (Hashtable)this.GetDependencyMap()[methodName];
		foreach (string key in htTemp.Keys)
		{
			this.RecalculateReference(key);
		}
	}

	/// <summary>
	/// Returns the sample variance, dividing by count minus one: for {1, 2, 3} the mean is 2, the
	/// squared deviations sum to 2, and the result is 1. A single value gives 0/0, which is NaN.
	/// </summary>
	private double ComputeVariance(double[] arrayData)
	{
		double result = 0;
		int lngCount = arrayData.GetLength(0);
		double dbAverageValue = 0;

		for (int i = 0; i < lngCount; i++)
		{
			dbAverageValue = dbAverageValue + arrayData[i];
		}

		dbAverageValue = dbAverageValue / (double)lngCount;

		result = 0;

		for (int i = 0; i < lngCount; i++)
		{
			double var = arrayData[i] - dbAverageValue;
			result = result + var * var;
		}

		return result / (double)(lngCount - 1);
	}

	private string StripDelimitedText(string name)
	{
		if (name.IndexOf('\u0092') <= -1)
			return name;

		int iInde = 0;

		for (int i = name.Length - 1; i > 0; i--)
		{
			if (name[i] == this.OpenBracket)
			{
				iInde--;
			}
			else if (name[i] == this.closeDelimiter)
			{
				iInde++;
			}
			else if (name[i] == 146 && iInde == 0)
			{
				name = name.Remove(i, 1);
			}
		}

		return name;
	}

	private string NormalizeRangeSeparators(string name)
	{
		int index = name.IndexOf(this.quoteMark);
		while (index > -1)
		{
			int iNum = name.Substring(index + 1).IndexOf(this.quoteMark);
			if (iNum > -1)
			{
				int iCount = name.Substring(index + 1).IndexOf(':');
				while (iCount > -1 && iCount < iNum)
				{
					name = name.Substring(iCount + index) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + name.Substring(iCount + index + 1);
					iCount = name.Substring(index + 1).IndexOf(':');
				}
			}
			index = iNum;
		}
		return name;
	}

	private class LengthComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			// Longer strings sort first: for "abc" and "a" this returns -2, so "abc" comes before
			// "a".
			return y.ToString().Length - x.ToString().Length;
		}
	}

	public delegate string FunctionHandler(string name);

	private delegate double DoubleFunction(double variance);
	#endregion
}

/*
 * Keeps per-engine name registries, a normalized name table and small parsing helpers for
 * formulas. RegisterEngine and UnregisterEngine keep four hashtables on a SheetRegistry in step,
 * linking upper-cased names, generated "!n!" keys and engines. ClearThreadState empties the static
 * engine table and registry and can reset the counter that numbers those keys. ExtractQuotedParts
 * swaps quoted spans in a formula for numbered placeholders and returns that map; ReplaceNames
 * writes each key of a table back as its value. Other members strip quotes, read reference
 * prefixes, compute a sample standard deviation and advance a wrapping revision number.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator : IDisposable
{
	public void RegisterEngine(string name, IFormulaEngine engine, int index)
	{
		// The value-changed handler is attached only when ahey already exists, so the call that
		// first creates ahey does not subscribe its engine.
		if (ahey != null)
		{
			engine.CaculateValueChanged += new ValueChangedEventHandler(OnValueChanged);
		}
		if (ahey == null)
		{
			ahey = new Hashtable();
		}
		// The Hashtable indexer gives null for a missing key, so an engine already present keeps
		// its first index.
		if (ahey[engine] == null)
		{
			ahey.Add(engine, index);
		}

		SheetRegistry registry = GetRegistry(engine);
		registry.IsActive = true;
		string upperName = name.ToUpper();
		if (registry.EnginesByName == null)
		{
			registry.EnginesByName = new Hashtable();
		}
		if (registry.EnginesByKey == null)
		{
			registry.EnginesByKey = new Hashtable();
		}
		if (registry.KeysByName == null)
		{
			registry.KeysByName = new Hashtable();
		}
		if (registry.KeysByEngine == null)
		{
			registry.KeysByEngine = new Hashtable();
		}

		// Re-registering a name reuses its key and points EnginesByKey and KeysByEngine at the new
		// engine; EnginesByName keeps its earlier entry.
		if (registry.EnginesByName.ContainsKey(upperName))
		{
			string existingKey = (string)registry.KeysByName[upperName];
			registry.EnginesByKey[existingKey] = engine;
			registry.KeysByEngine[engine] = existingKey;
			return;
		}

		// NameCounter is static, so keys run "!0!", "!1!", … across all registries until
		// ResetNameCounter sets it back to zero.
		string key = "!" + NameCounter.ToString() + "!";
		NameCounter++;
		registry.EnginesByKey.Add(key, engine);
		registry.KeysByName.Add(upperName, key);
		registry.EnginesByName.Add(upperName, engine);
		registry.KeysByEngine.Add(engine, key);
		PendingEngines = null;
	}

	public void LoadNameTable(string[] names)
	{
		if (NameToKey == null)
		{
			NameToKey = new Hashtable();
			KeyToValue = new Hashtable();
		}
		foreach (string name in names)
		{
			// Lookup uses the trimmed, lower-cased name, while KeyToValue keeps the original
			// spelling; the first spelling of a name wins.
			string normalized = name.Trim().ToLower();
			if (!NameToKey.ContainsKey(normalized))
			{
				string prefix = RecordTableEnumerator.GetString("", 9);
				// Numbering starts at 1 and follows insertion order, so the third new name gets
				// the prefix plus "3".
				int number = NameToKey.Count + 1;
				string key = prefix + number.ToString();
				NameToKey.Add(normalized, key);
				KeyToValue.Add(key, name);
			}
		}
	}

	public bool RemoveKey(string key)
	{
		if (GetKeyTable()[key] != null)
		{
			GetKeyTable().Remove(key);
			return true;
		}
		return false;
	}

	public bool RemoveNormalized(string name)
	{
		// Names are matched upper-cased with the invariant culture; RefreshNamedTable runs only
		// after a real removal.
		name = name.ToUpper(CultureInfo.InvariantCulture);
		if (GetNamedTable()[name] == null)
		{
			return false;
		}
		GetNamedTable().Remove(name);
		RefreshNamedTable();
		return true;
	}

	public static void ClearThreadState()
	{
		ThreadCounter = 0;
		if (ahey != null)
		{
			ahey.Clear();
			ahey = null;
		}
		if (ThreadRegistry != null)
		{
			ThreadRegistry.Clear();
			ThreadRegistry = null;
			// The key counter is reset only when a registry existed to clear.
			ResetNameCounter();
		}
	}

	public static void ResetNameCounter()
	{
		NameCounter = 0;
	}

	public void ClearNameTables()
	{
		if (NameToKey != null)
		{
			NameToKey.Clear();
			NameToKey = null;
			KeyToValue.Clear();
			KeyToValue = null;
		}
	}

	/// <summary>
	/// Skips an optional "!…!" prefix and any letters, then parses the rest; "!3!AB12" gives 12. An
	/// empty remainder or an unclosed prefix throws ArgumentException.
	/// </summary>
	public int ParseTrailingNumber(string reference)
	{
		int i = 0;
		if (i < reference.Length && reference[i] == '!')
		{
			i++;
			while (i < reference.Length && reference[i] != '!')
			{
				i++;
			}
			i++;
		}
		while (i < reference.Length && char.IsLetter(reference[i]))
		{
			i++;
		}
		if (i >= reference.Length)
		{
			throw new ArgumentException(ErrorMessages[ArgumentErrorIndex]);
		}
		return int.Parse(reference.Substring(i));
	}

	/// <summary>
	/// Returns null when the formula holds no quote mark; otherwise the map from placeholder to the
	/// quoted text it replaced.
	/// </summary>
	private Hashtable ExtractQuotedParts(ref string formula)
	{
		Hashtable parts = null;
		int count = 0;
		int start = formula.IndexOf(quoteMark);
		while (start > -1 && start < formula.Length)
		{
			if (parts == null)
			{
				parts = new Hashtable();
			}
			int end = -1;
			if (start + 1 < formula.Length)
			{
				end = formula.IndexOf(quoteMark, start + 1);
			}
			if (end > -1)
			{
				string placeholder = quoteMark + SeparatorChar + count.ToString() + quoteMark;
				// A quote directly after the closing quote extends the span to the next quote
				// after that pair; if there is none, it is a syntax error.
				if (end < formula.Length - 2 && formula[end + 1] == quoteMark[0])
				{
					end = formula.IndexOf(quoteMark, end + 2);
					if (end == -1)
					{
						throw new ArgumentException(ErrorMessages[SyntaxErrorIndex]);
					}
				}
				string part = formula.Substring(start, end - start + 1);
				parts.Add(placeholder, part);
				count++;
				formula = formula.Substring(0, start) + placeholder + formula.Substring(end + 1);
				// Searching resumes after the placeholder so its own quote marks are not matched
				// again.
				start += placeholder.Length;
				if (start < formula.Length)
				{
					start = formula.IndexOf(quoteMark, start);
				}
			}
			else
			{
				// An unmatched quote is accepted only before a '!': the text back to the previous
				// delimiter must be wrapped in the marker string and, without it and upper-cased,
				// name a known sheet.
				if (formula.IndexOf('!') <= -1 || start >= formula.IndexOf('!', start))
				{
					throw new ArgumentException(ErrorMessages[SyntaxErrorIndex]);
				}
				string sheetName = string.Empty;
				int pos = formula.IndexOf('!', start) - 1;
				while (pos > -1 && !GetDelimiterChars().Contains(formula[pos].ToString()))
				{
					sheetName = formula[pos] + sheetName;
					pos--;
				}
				string bracket = RecordTableEnumerator.GetString("", 0);
				if (!sheetName.StartsWith(bracket) || !sheetName.EndsWith(bracket))
				{
					throw new ArgumentException(ErrorMessages[SyntaxErrorIndex]);
				}
				if (sheetName.StartsWith(bracket))
				{
					sheetName = sheetName.Remove(0, 1);
				}
				if (sheetName.EndsWith(bracket))
				{
					sheetName = sheetName.Remove(sheetName.Length - 1, 1);
				}
				if (!GetSheetNames().Contains(sheetName.ToUpper()))
				{
					throw new ArgumentException(ErrorMessages[ahex]);
				}
				// The formula is left unchanged here and the search moves past this quote.
				if (start + 1 < formula.Length)
				{
					start = formula.IndexOf(quoteMark, start + 1);
				}
			}
		}
		return parts;
	}

	/// <summary>
	/// Divides by n−1 (sample deviation): {2,4,6} gives mean 4, squared deviations 8, 8/2=4, result
	/// 2. One value yields NaN from 0/0.
	/// </summary>
	private double ComputeStdDev(double[] values, out double mean)
	{
		int length = values.GetLength(0);
		mean = 0.0;
		for (int i = 0; i < length; i++)
		{
			mean += values[i];
		}
		mean /= length;
		double sum = 0.0;
		for (int i = 0; i < length; i++)
		{
			double diff = values[i] - mean;
			sum += diff * diff;
		}
		return Math.Sqrt(sum / (length - 1));
	}

	private void ReplaceNames(ref string text, Hashtable names)
	{
		// Each key is replaced everywhere in text, in the hashtable's enumeration order.
		foreach (string key in names.Keys)
		{
			text = text.Replace(key, (string)names[key]);
		}
	}

	/// <summary>
	/// Returns the "!n!" prefix with both marks, so "!3!A1" gives "!3!", or "" when there is no
	/// prefix; empty input or an unclosed prefix throws.
	/// </summary>
	private string ExtractFirstToken(string reference)
	{
		int i = 0;
		string result = "";
		if (i < reference.Length && reference[i] == '!')
		{
			i++;
			while (i < reference.Length && reference[i] != '!')
			{
				i++;
			}
			if (i < reference.Length)
			{
				result = reference.Substring(0, i + 1);
			}
		}
		if (i >= reference.Length)
		{
			throw new ArgumentException(ErrorMessages[ArgumentErrorIndex]);
		}
		return result;
	}

	/// <summary>
	/// Strips the outer quotes only when no quote mark is left inside, so a string with inner
	/// quotes comes back whole.
	/// </summary>
	public string Unquote(string text)
	{
		if (text.Length <= 1)
		{
			return text;
		}
		if (text[0] != quoteMark[0])
		{
			return text;
		}
		if (text[text.Length - 1] != quoteMark[0])
		{
			return text;
		}
		if (text.Substring(1, text.Length - 2).IndexOf(quoteMark) != -1)
		{
			return text;
		}
		return text.Substring(1, text.Length - 2);
	}

	/// <summary>
	/// Unlike Unquote, strips the outer quotes even when quote marks remain inside.
	/// </summary>
	private string TrimDelimiters(string text)
	{
		if (text.Length <= 1)
		{
			return text;
		}
		if (text[0] != quoteMark[0])
		{
			return text;
		}
		if (text[text.Length - 1] != quoteMark[0])
		{
			return text;
		}
		return text.Substring(1, text.Length - 2);
	}

	private static bool IsBlank(string text)
	{
		if (text != null)
		{
			return text.Length == 0;
		}
		return true;
	}

	public string ToString2()
	{
		int index = 19;
		string[] parts = new string[5];
		parts[0] = RecordTableEnumerator.GetString("", index);
		parts[1] = (CurrentKey != null) ? CurrentKey.ToString() : RecordTableEnumerator.GetString("", index);
		parts[2] = RecordTableEnumerator.GetString("", index);
		// A null entry list is shown as -1.
		int count = (GetEntries() != null) ? GetEntries().Count : -1;
		parts[3] = count.ToString();
		parts[4] = RecordTableEnumerator.GetString("", index);
		return string.Concat(parts);
	}

	/// <summary>
	/// Does nothing for an unknown name; otherwise removes the name, its key and the passed engine
	/// from all four tables.
	/// </summary>
	public static void UnregisterEngine(string name, IFormulaEngine engine)
	{
		SheetRegistry registry = GetRegistry(engine);
		string upperName = name.ToUpper();
		if (registry.EnginesByName == null)
		{
			return;
		}
		if (!registry.EnginesByName.ContainsKey(upperName))
		{
			return;
		}
		registry.EnginesByName.Remove(upperName);
		string key = (string)registry.KeysByName[upperName];
		registry.KeysByName.Remove(upperName);
		registry.EnginesByKey.Remove(key);
		registry.KeysByEngine.Remove(engine);
	}

	public void IncrementRevision()
	{
		// On reaching int.MaxValue the value wraps to -int.MaxValue, so incrementing never
		// overflows.
		FormulaVersion++;
		if (FormulaVersion == int.MaxValue)
		{
			FormulaVersion = -int.MaxValue;
		}
	}
}

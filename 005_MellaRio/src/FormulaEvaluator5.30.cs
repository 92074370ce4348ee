/*
 * Keeps per-context tables that link formula engines and uppercase cell names to generated "!n!"
 * tokens, and rewrites formula text around those tokens. RegisterCell and UnregisterCell keep four
 * hashtables of the context from GetThreadContext in step. The static counter ahee gives each new
 * token its number until ClearThreadState or ResetKeyCounter sets it back to zero. ExtractTokens
 * swaps each ahed-delimited segment of a formula for a numbered placeholder and returns a map, and
 * ReplaceTokens uses that map to restore the segments.
 */
using System;
using System.Globalization;
using System.Collections;
using MellaRio.Calculation;


#nullable disable
internal partial class FormulaEvaluator5 : IDisposable
  {
    public void RegisterCell(string cellName, IFormulaEngine engine, int index)
    {
      EngineRegistry context;
      string key;
      // The handler is attached only when CellRegistry already exists before this call, so the
      // call that creates the registry makes no subscription.
      if (FormulaEvaluator5.CellRegistry != null)
        engine.CaculateValueChanged += new ValueChangedEventHandler(this.OnValueChanged);
      if (FormulaEvaluator5.CellRegistry == null)
        FormulaEvaluator5.CellRegistry = new Hashtable();
      // The first index stored for an engine is kept; registering the same engine again never
      // overwrites it.
      if (FormulaEvaluator5.CellRegistry[(object) engine] == null)
        FormulaEvaluator5.CellRegistry.Add((object) engine, (object) index);
      context = FormulaEvaluator5.GetThreadContext(engine);
      context.ahns = true;
      key = cellName.ToUpper();
      if (context.ahnx == null)
        context.ahnx = new Hashtable();
      if (context.ahnz == null)
        context.ahnz = new Hashtable();
      if (context.ahny == null)
        context.ahny = new Hashtable();
      if (context.ahnt == null)
        context.ahnt = new Hashtable();
      // A name seen before keeps its old token, and that token now points at the new engine. The
      // ahnx entry still holds the engine first registered under the name.
      if (context.ahnx.ContainsKey((object) key))
      {
        string str = (string) context.ahny[(object) key];
        context.ahnz[(object) str] = (object) engine;
        context.ahnt[(object) engine] = (object) str;
        return;
      }
      // For example, with ahee at 3 the token is "!3!" and the counter moves to 4, so tokens stay
      // unique until the counter is reset.
      string token = "!" + FormulaEvaluator5.ahee.ToString() + "!";
      ++FormulaEvaluator5.ahee;
      context.ahnz.Add((object) token, (object) engine);
      context.ahny.Add((object) key, (object) token);
      context.ahnx.Add((object) key, (object) engine);
      context.ahnt.Add((object) engine, (object) token);
      this.DirtyCells = (ArrayList) null;
    }

    /// <summary>
    /// Keys are trimmed and lowercased, while aher maps each token back to the name as given. Names
    /// that are equal after this are skipped, so the first spelling wins. Numbering starts at 1, so
    /// the first new name gets "#REF!1".
    /// </summary>
    public void TokenizeNames(string[] names)
    {
      if (this.NameToToken == null)
      {
        this.NameToToken = new Hashtable();
        this.aher = new Hashtable();
      }
      string[] strArray = names;
      for (int index = 0; index < strArray.Length; ++index)
      {
        string name = strArray[index];
        string key = name.Trim().ToLower();
        if (!this.NameToToken.ContainsKey((object) key))
        {
          string token = "#" + "REF" + "!" + (this.NameToToken.Count + 1).ToString();
          this.NameToToken.Add((object) key, (object) token);
          this.aher.Add((object) token, (object) name);
        }
      }
    }

    /// <summary>
    /// The name is looked up exactly as passed, with no case change. A missing entry and a null
    /// value both return false.
    /// </summary>
    public bool RemoveName(string name)
    {
      if (Bindings()[(object) name] == null)
        return false;
      Bindings().Remove((object) name);
      return true;
    }

    /// <summary>
    /// The tables are rebuilt only when an entry was actually removed.
    /// </summary>
    public bool RemoveFormula(string name)
    {
      string upper = name.ToUpper(CultureInfo.InvariantCulture);
      if (Names()[(object) upper] == null)
        return false;
      Names().Remove((object) upper);
      RebuildResolvedNames();
      return true;
    }

    /// <summary>
    /// ResetKeyCounter runs only when PendingCells is non-null; if it is null the method returns
    /// early and ahee keeps its value.
    /// </summary>
    public static void ClearThreadState()
    {
      FormulaEvaluator5.BatchDepth = 0;
      if (FormulaEvaluator5.CellRegistry != null)
      {
        FormulaEvaluator5.CellRegistry.Clear();
        FormulaEvaluator5.CellRegistry = (Hashtable) null;
      }
      if (FormulaEvaluator5.PendingCells == null)
        return;
      FormulaEvaluator5.PendingCells.Clear();
      FormulaEvaluator5.PendingCells = (Hashtable) null;
      FormulaEvaluator5.ResetKeyCounter();
    }

    public static void ResetKeyCounter() => FormulaEvaluator5.ahee = 0;

    public void ClearNameTables()
    {
      if (this.NameToToken == null)
        return;
      this.NameToToken.Clear();
      this.NameToToken = (Hashtable) null;
      this.aher.Clear();
      this.aher = (Hashtable) null;
    }

    /// <summary>
    /// Skips a leading "!...!" block and then any letters, and parses the rest as an integer. For
    /// example, "!3!A12" skips "!3!" and "A" and returns 12. int.Parse throws if the rest is not a
    /// plain number.
    /// </summary>
    public int ParseTokenIndex(string reference)
    {
      int startIndex = 0;
      if (startIndex < reference.Length && reference[startIndex] == '!')
      {
        ++startIndex;
        while (startIndex < reference.Length && reference[startIndex] != '!')
          ++startIndex;
        ++startIndex;
      }
      while (startIndex < reference.Length && char.IsLetter(reference[startIndex]))
        ++startIndex;
      if (startIndex >= reference.Length)
        throw new ArgumentException(this.ErrorMessages[this.MessageIndex]);
      return int.Parse(reference.Substring(startIndex));
    }

    /// <summary>
    /// Returns null when the formula has no ahed. Otherwise formula is rewritten in place through
    /// the ref parameter. A delimiter with no partner must be followed later by '!', and the text
    /// just before that '!' must name a known sheet.
    /// </summary>
    private Hashtable ExtractTokens(ref string formula)
    {
      Hashtable hashtable = (Hashtable) null;
      string doubled = this.ahed + this.ahed;
      int count = 0;
      string marker = "";
      int start = formula.IndexOf(this.ahed);
      while (start > -1 && start < formula.Length)
      {
        if (hashtable == null)
          hashtable = new Hashtable();
        int end = start + 1 < formula.Length ? formula.IndexOf(this.ahed, start + 1) : -1;
        if (end > -1)
        {
          string token = this.ahed + this.EscapeChar.ToString() + count.ToString() + this.ahed;
          // A closing delimiter followed directly by another one is treated as part of the
          // segment, and the search goes on to the next delimiter after the pair.
          if (end < formula.Length - 2 && formula[end + 1] == this.ahed[0])
          {
            end = formula.IndexOf(this.ahed, end + 2);
            if (end == -1)
              throw new ArgumentException(this.ErrorMessages[this.ParseErrorIndex]);
          }
          string key = formula.Substring(start, end - start + 1);
          hashtable.Add((object) token, (object) key);
          ++count;
          // For count 0, the segment is replaced by ahed + EscapeChar + "0" + ahed. Advancing
          // start past the placeholder keeps its own delimiters from being scanned again.
          formula = formula.Substring(0, start) + token + formula.Substring(end + 1);
          start += token.Length;
          if (start < formula.Length)
            start = formula.IndexOf(this.ahed, start);
        }
        else
        {
          if (formula.IndexOf('!') <= -1 || start >= formula.IndexOf('!', start))
            throw new ArgumentException(this.ErrorMessages[this.ParseErrorIndex]);
          string sheetName = string.Empty;
          int index = formula.IndexOf('!', start) - 1;
          // Reads characters backwards from the '!' until a character in KeyPrefix() is found,
          // which gives the candidate sheet name.
          while (index > -1 && !KeyPrefix().Contains(formula[index].ToString()))
          {
            sheetName = formula[index].ToString() + sheetName;
            --index;
          }
          if (!sheetName.StartsWith(marker) || !sheetName.EndsWith(marker))
            throw new ArgumentException(this.ErrorMessages[this.ParseErrorIndex]);
          if (sheetName.StartsWith(marker))
            sheetName = sheetName.Remove(0, 1);
          if (sheetName.EndsWith(marker))
            sheetName = sheetName.Remove(sheetName.Length - 1, 1);
          if (!GetSortedKeys().Contains((object) sheetName.ToUpper()))
            throw new ArgumentException(this.ErrorMessages[this.NameErrorIndex]);
          if (start + 1 < formula.Length)
            start = formula.IndexOf(this.ahed, start + 1);
        }
      }
      return hashtable;
    }

    /// <summary>
    /// Sample standard deviation with an n−1 divisor, with the mean returned through out. For
    /// {2,4,6} the mean is 4, the squared deviations add up to 8, and 8/2 = 4 gives 2. A single
    /// value gives 0/0, which is NaN.
    /// </summary>
    private double StandardDeviation(double[] values, out double mean)
    {
      int length = values.GetLength(0);
      mean = 0.0;
      for (int index = 0; index < length; ++index)
        mean += values[index];
      mean /= (double) length;
      double num = 0.0;
      for (int index = 0; index < length; ++index)
      {
        double d = values[index] - mean;
        num += d * d;
      }
      return Math.Sqrt(num / (double) (length - 1));
    }

    /// <summary>
    /// Hashtable order is unspecified, but each placeholder ends with ahed, so the placeholder for
    /// 1 never matches inside the placeholder for 10.
    /// </summary>
    private void ReplaceTokens(ref string formula, Hashtable tokens)
    {
      IEnumerator enumerator = tokens.Keys.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          string key = (string) enumerator.Current;
          formula = formula.Replace(key, (string) tokens[(object) key]);
        }
      }
      finally
      {
        if (enumerator is IDisposable disposable)
          disposable.Dispose();
      }
    }

    /// <summary>
    /// Returns the leading "!n!" including both marks, or "" when text does not start with '!'.
    /// Throws when text is empty or the closing '!' is missing. For example, "!3!A1" gives "!3!".
    /// </summary>
    private string ExtractLeadingToken(string text)
    {
      int startIndex = 0;
      string str = "";
      if (startIndex < text.Length && text[startIndex] == '!')
      {
        ++startIndex;
        while (startIndex < text.Length && text[startIndex] != '!')
          ++startIndex;
        str = text.Substring(0, startIndex + 1);
      }
      if (startIndex >= text.Length)
        throw new ArgumentException(this.ErrorMessages[this.MessageIndex]);
      return str;
    }

    /// <summary>
    /// Strips one outer pair of ahed only when the inner text has no further ahed. UnwrapKey strips
    /// the pair either way.
    /// </summary>
    public string UnwrapToken(string text)
    {
      if (text.Length > 1)
      {
        if (text[0] == this.ahed[0])
        {
          if (text[text.Length - 1] == this.ahed[0])
          {
            if (text.Substring(1, text.Length - 2).IndexOf(this.ahed) == -1)
              text = text.Substring(1, text.Length - 2);
          }
        }
      }
      return text;
    }

    private string UnwrapKey(string text)
    {
      if (text.Length > 1)
      {
        if (text[0] == this.ahed[0])
        {
          if (text[text.Length - 1] == this.ahed[0])
            text = text.Substring(1, text.Length - 2);
        }
      }
      return text;
    }

    private static bool IsNullOrEmptyName(string name) => name == null || name.Length == 0;

    /// <summary>
    /// Builds "[ahag,count]", using an empty string for a null ahag and -1 when ahfp() is null. For
    /// example, "[x,3]".
    /// </summary>
    public string ToString2()
    {
      string[] strArray = new string[5]
      {
        "[",
        null,
        null,
        null,
        null
      };
      string text = this.ahag != null ? this.ahag.ToString() : "";
      strArray[1] = text;
      strArray[2] = ",";
      string[] values = strArray;
      int index = 3;
      int count = ahfp() == null ? -1 : ahfp().Count;
      string countText = count.ToString();
      values[index] = countText;
      strArray[4] = "]";
      return string.Concat(values);
    }

    /// <summary>
    /// Removes the name from all four tables, but leaves CellRegistry and the event subscription as
    /// they are. ahee is not decremented, so freed token numbers are not reused.
    /// </summary>
    public static void UnregisterCell(string cellName, IFormulaEngine engine)
    {
      EngineRegistry context = FormulaEvaluator5.GetThreadContext(engine);
      string key = cellName.ToUpper();
      if (context.ahnx != null && context.ahnx.ContainsKey((object) key))
      {
        context.ahnx.Remove((object) key);
        string str = (string) context.ahny[(object) key];
        context.ahny.Remove((object) key);
        context.ahnz.Remove((object) str);
        context.ahnt.Remove((object) engine);
      }
    }

    /// <summary>
    /// When the increment reaches int.MaxValue the value wraps to int.MinValue + 1, so neither
    /// int.MaxValue nor int.MinValue is left stored after this call.
    /// </summary>
    public void AdvanceGeneration()
    {
      ++this.ahac;
      if (this.ahac == int.MaxValue)
        this.ahac = int.MinValue + 1;
    }
  }

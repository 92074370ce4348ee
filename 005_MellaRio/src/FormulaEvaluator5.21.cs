/*
 * Keeps per-thread lookup tables that tie formula engines and user names to generated tokens, and
 * converts formula text to and from those tokens. Register and Unregister maintain four linked
 * tables in the thread's WorkbookContext: uppercase name to engine, uppercase name to token, token
 * to engine, and engine to token. TokenizeNames builds a separate name-to-token table on the
 * instance that ClearTokens discards. ExtractQuotedStrings swaps quoted literals out of formula
 * text for numbered placeholders, and ReplaceTokens can put them back. TokenCounter and the static
 * aift table persist across registrations until ResetThreadState or ResetTokenCounter clears them.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// The name is matched case-insensitively by uppercasing it, and each new name gets a token of
    /// the form '!n!'. Registering a name that already exists keeps its token and only points it at
    /// the new engine.
    /// </summary>
    public void Register(string A_0, IFormulaEngine A_1, int A_2)
    {
        if (aift != null)
        {
            A_1.CaculateValueChanged += new ValueChangedEventHandler(this.ProcessCell);
        }
        if (aift == null)
        {
            aift = new Hashtable();
        }
        // A duplicate engine keeps the A_2 value it was first stored with.
        if (aift[A_1] == null)
        {
            aift.Add(A_1, A_2);
        }
        WorkbookContext quavivo = GetThreadContext(A_1);
        quavivo.isCalculated = true;
        string text = A_0.ToUpper();
        if (quavivo.aira == null)
        {
            quavivo.aira = new Hashtable();
        }
        if (quavivo.airc == null)
        {
            quavivo.airc = new Hashtable();
        }
        if (quavivo.formulaCache == null)
        {
            quavivo.formulaCache = new Hashtable();
        }
        if (quavivo.engineNames == null)
        {
            quavivo.engineNames = new Hashtable();
        }
        // On re-registration the token is reused, so earlier formula text that contains it still
        // resolves, now to A_1.
        if (quavivo.aira.ContainsKey(text))
        {
            string key = (string)quavivo.formulaCache[text];
            quavivo.airc[key] = A_1;
            quavivo.engineNames[A_1] = key;
            return;
        }
        // For example, with TokenCounter at 3 the token is "!3!" and the next new name gets "!4!".
        string text2 = '!' + TokenCounter.ToString() + '!';
        TokenCounter++;
        quavivo.airc.Add(text2, A_1);
        quavivo.formulaCache.Add(text, text2);
        quavivo.aira.Add(text, A_1);
        quavivo.engineNames.Add(A_1, text2);
        pendingList = null;
    }

    /// <summary>
    /// Keys are trimmed and lowercased, so entries differing only in case or outer spaces are added
    /// once. Each token is a fixed prefix plus a 1-based count, and nameByToken maps it back to the
    /// untrimmed original text.
    /// </summary>
    public void TokenizeNames(string[] A_0)
    {
        if (nameTable == null)
        {
            nameTable = new Hashtable();
            nameByToken = new Hashtable();
        }
        foreach (string text in A_0)
        {
            string key = text.Trim().ToLower();
            if (!nameTable.ContainsKey(key))
            {
                string text2 = RecordTableEnumerator.b("笹", 16) + (nameTable.Count + 1).ToString();
                nameTable.Add(key, text2);
                nameByToken.Add(text2, text);
            }
        }
    }

    public bool RemoveEntry(string A_0)
    {
        if (aiji()[A_0] != null)
        {
            aiji().Remove(A_0);
            return true;
        }
        return false;
    }

    public bool RemoveNamedEntry(string A_0)
    {
        // Keys are compared in invariant uppercase, and aiiy runs only when something was actually
        // removed.
        A_0 = A_0.ToUpper(CultureInfo.InvariantCulture);
        if (aijk()[A_0] != null)
        {
            aijk().Remove(A_0);
            aiiy();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 清除 
    /// </summary>
    public static void ResetThreadState()
    {
        aigu = 0;
        if (aift != null)
        {
            aift.Clear();
            aift = null;
        }
        // The token counter is reset only when aigt existed, so it keeps counting if aigt is
        // already null.
        if (aigt != null)
        {
            aigt.Clear();
            aigt = null;
            ResetTokenCounter();
        }
    }

    public static void ResetTokenCounter()
    {
        TokenCounter = 0;
    }

    public void ClearTokens()
    {
        if (nameTable != null)
        {
            nameTable.Clear();
            nameTable = null;
            nameByToken.Clear();
            nameByToken = null;
        }
    }

    /// <summary>
    /// The method skips a leading '!…!' token and any letters after it, then parses the rest as an
    /// integer. For example, "!2!ab17" gives 17. It throws ArgumentException if nothing remains,
    /// and int.Parse throws if what remains isn't numeric.
    /// </summary>
    public int ParseTokenId(string A_0)
    {
        int num = 0;
        if (num < A_0.Length && A_0[num] == '!')
        {
            num++;
            while (num < A_0.Length && A_0[num] != '!')
            {
                num++;
            }
            num++;
        }
        while (num < A_0.Length && char.IsLetter(A_0[num]))
        {
            num++;
        }
        if (num >= A_0.Length)
        {
            throw new ArgumentException(aiek[ParseErrorIndex]);
        }
        return int.Parse(A_0.Substring(num));
    }

    /// <summary>
    /// Each literal from one QuoteText to the next is replaced in A_0 by QuoteText + delimiterChar
    /// + index + QuoteText. The method returns a map from placeholder to original literal, or null
    /// when A_0 contains no QuoteText.
    /// </summary>
    private Hashtable ExtractQuotedStrings(ref string A_0)
    {
        Hashtable constantFormulaTable = null;
        int num = 0;
        int num2 = A_0.IndexOf(QuoteText);
        if (num2 <= -1)
        {
            return null;
        }
        string marker = RecordTableEnumerator.b("ံ", 13);
        while (num2 > -1 && num2 < A_0.Length)
        {
            if (constantFormulaTable == null)
            {
                constantFormulaTable = new Hashtable();
            }
            int num3 = (num2 + 1 < A_0.Length) ? A_0.IndexOf(QuoteText, num2 + 1) : -1;
            if (num3 <= -1)
            {
                // An unmatched quote is accepted only if a '!' follows it. The text read back from
                // that '!' to the nearest character in aijo() must be wrapped in the marker and,
                // with the marker removed, be listed in aiis().
                if (A_0.IndexOf('!') <= -1 || num2 >= A_0.IndexOf('!', num2))
                {
                    throw new ArgumentException(aiek[syntaxErrorIndex]);
                }
                string text = string.Empty;
                for (int i = A_0.IndexOf('!', num2) - 1; i > -1; i--)
                {
                    if (aijo().Contains(A_0[i].ToString()))
                    {
                        break;
                    }
                    text = A_0[i] + text;
                }
                if (!text.StartsWith(marker) || !text.EndsWith(marker))
                {
                    throw new ArgumentException(aiek[syntaxErrorIndex]);
                }
                text = text.Remove(0, 1);
                if (text.EndsWith(marker))
                {
                    text = text.Remove(text.Length - 1, 1);
                }
                if (!aiis().Contains(text.ToUpper()))
                {
                    throw new ArgumentException(aiek[aifs]);
                }
                if (num2 + 1 < A_0.Length)
                {
                    num2 = A_0.IndexOf(QuoteText, num2 + 1);
                }
                continue;
            }
            string key = QuoteText + delimiterChar + num.ToString() + QuoteText;
            // A quote that immediately follows the closing quote is taken as part of the literal,
            // and the search jumps to the next closing quote.
            if (num3 < A_0.Length - 2 && A_0[num3 + 1] == QuoteText[0])
            {
                num3 = A_0.IndexOf(QuoteText, num3 + 2);
                if (num3 == -1)
                {
                    throw new ArgumentException(aiek[syntaxErrorIndex]);
                }
            }
            string str = A_0.Substring(num2, num3 - num2 + 1);
            constantFormulaTable.Add(key, str);
            num++;
            A_0 = A_0.Substring(0, num2) + key + A_0.Substring(num3 + 1);
            // Moving past the inserted placeholder stops its own quote characters from being read
            // as the start of a new literal.
            num2 += key.Length;
            if (num2 < A_0.Length)
            {
                num2 = A_0.IndexOf(QuoteText, num2);
            }
        }
        return constantFormulaTable;
    }

    /// <summary>
    /// The mean is returned through A_1 and the sample standard deviation is the result, dividing
    /// by n−1. For example, [1,3] has mean 2 and squared deviations summing to 2, which gives
    /// sqrt(2/1) ≈ 1.414. With one element the division is 0/0, so the result is NaN.
    /// </summary>
    private double CalculateStdDev(double[] A_0, out double A_1)
    {
        int num = A_0.GetLength(0);
        A_1 = 0.0;
        for (int i = 0; i < num; i++)
        {
            A_1 += A_0[i];
        }
        A_1 /= (double)num;
        double num2 = 0.0;
        for (int j = 0; j < num; j++)
        {
            double num4 = A_0[j] - A_1;
            num2 += num4 * num4;
        }
        return Math.Sqrt(num2 / (double)(num - 1));
    }

    private void ReplaceTokens(ref string A_0, Hashtable A_1)
    {
        // Hashtable key order is unspecified, so replacements happen in no fixed order.
        foreach (string text in A_1.Keys)
        {
            A_0 = A_0.Replace(text, (string)A_1[text]);
        }
    }

    /// <summary>
    /// The method returns the leading '!…!' token including both '!' characters, so "!3!A1" gives
    /// "!3!". It returns "" when there is no leading '!'. It throws when nothing follows the token,
    /// when the closing '!' is missing, or when the input is empty.
    /// </summary>
    private string ExtractLeadingToken(string A_0)
    {
        int num = 0;
        string result = "";
        if (num < A_0.Length && A_0[num] == '!')
        {
            num++;
            while (num < A_0.Length && A_0[num] != '!')
            {
                num++;
            }
            result = A_0.Substring(0, num + 1);
        }
        if (num >= A_0.Length)
        {
            throw new ArgumentException(this.aiek[this.ParseErrorIndex]);
        }
        return result;
    }

    public string TrimDelimiters(string A_0)
    {
        // Unlike UnwrapDelimiters, the outer quotes are removed only when the inner text contains
        // no further QuoteText.
        if (A_0.Length > 1 && A_0[0] == this.QuoteText[0] && A_0[A_0.Length - 1] == this.QuoteText[0])
        {
            string text = A_0.Substring(1, A_0.Length - 2);
            if (text.IndexOf(this.QuoteText) == -1)
            {
                A_0 = text;
            }
        }
        return A_0;
    }

    private string UnwrapDelimiters(string A_0)
    {
        if (A_0.Length > 1 && A_0[0] == this.QuoteText[0] && A_0[A_0.Length - 1] == this.QuoteText[0])
        {
            A_0 = A_0.Substring(1, A_0.Length - 2);
        }
        return A_0;
    }

    private static bool IsEmpty(string A_0)
    {
        return A_0 == null || A_0.Length == 0;
    }

    public string ToString2()
    {
        // The result joins CurrentKey, or fixed text when it is null, with the count of aiit(),
        // using -1 when aiit() is null.
        return string.Concat(new string[]
        {
            string.Empty,
            (this.CurrentKey != null) ? this.CurrentKey.ToString() : RecordTableEnumerator.b("匼䨾ⵀ⽂", 19),
            RecordTableEnumerator.b("ᴼ", 19),
            (this.aiit() != null) ? this.aiit().Count.ToString() : "-1",
            RecordTableEnumerator.b("䀼", 19)
        });
    }

    public static void Unregister(string A_0, IFormulaEngine A_1)
    {
        WorkbookContext quavivo = GetThreadContext(A_1);
        string text = A_0.ToUpper();
        // Nothing changes unless the uppercased name is registered. The engine-to-token entry is
        // removed by the engine passed in.
        if (quavivo.aira != null && quavivo.aira.ContainsKey(text))
        {
            quavivo.aira.Remove(text);
            string key = (string)quavivo.formulaCache[text];
            quavivo.formulaCache.Remove(text);
            quavivo.airc.Remove(key);
            quavivo.engineNames.Remove(A_1);
        }
    }

    public void NextSequence()
    {
        aidf += 1;
        // On reaching int.MaxValue the value wraps to -2147483647, which is int.MinValue + 1, so
        // int.MaxValue is never kept and int.MinValue is never used.
        if (aidf == int.MaxValue)
        {
            aidf = -2147483647;
        }
    }
}

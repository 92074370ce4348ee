/*
 * Tracks which keys depend on which names and recalculates a key along with the keys reached from
 * it; it also holds small text and statistics helpers. RegisterDependency adds CurrentKey to the
 * list stored under a name in aiit(). It also adds CurrentKey under each key of that name's aiio()
 * table. Recalculate evaluates a record from aija(), resets the records listed under it in aiit(),
 * passes the value to aier, then recurses through its aiio() keys. Recalculate puts back aier,
 * aies and CurrentKey before it returns.
 */
using System;
using System.Collections;
using MellaRio.Calculation;

internal partial class FormulaEvaluator5 : IDisposable
{
    private delegate double DoubleFunction(double value);

    public delegate string HandlerCallback(string text);

    /// <summary>
    /// Nothing is recorded while isDirty is set or aijv() is false.
    /// </summary>
    internal void RegisterDependency(string name)
    {
        if (isDirty)
        {
            return;
        }
        if (!this.aijv())
        {
            return;
        }
        WorkbookContext context = this.GetThreadContext(aier);
        string dependent = CurrentKey;
        // When context.aira exists, a key without '!' is prefixed with the sheet name stored for
        // aier in engineNames, so stored keys share one qualified form.
        if (context.aira != null && dependent.IndexOf('!') == -1)
        {
            string sheetName = context.engineNames[aier] as string;
            dependent = sheetName + dependent;
        }
        if (context.aira != null && name.IndexOf('!') == -1)
        {
            string sheetName = context.engineNames[aier] as string;
            name = sheetName + name;
        }
        // For a known name, the dependent is added once, both under the name and under every key
        // of its aiio() table, and a key without a list gets a new one.
        if (this.aiit().ContainsKey(name))
        {
            ArrayList dependents = (ArrayList)this.aiit()[name];
            if (dependents.IndexOf(dependent) == -1)
            {
                dependents.Add(dependent);
            }
            this.aijl(name);
            if (!this.aiio().ContainsKey(name))
            {
                return;
            }
            Hashtable precedents = (Hashtable)this.aiio()[name];
            if (precedents == null)
            {
                return;
            }
            foreach (string key in precedents.Keys)
            {
                ArrayList list = (ArrayList)this.aiit()[key];
                if (list == null)
                {
                    list = new ArrayList();
                    this.aiit().Add(key, list);
                }
                if (list.IndexOf(dependent) == -1)
                {
                    list.Add(dependent);
                }
            }
            return;
        }
        // For a new name, the list starts with the dependent and is then filled the same way.
        ArrayList newList = new ArrayList();
        this.aiit().Add(name, newList);
        newList.Add(dependent);
        if (this.aiio().ContainsKey(name))
        {
            Hashtable hashtable = (Hashtable)this.aiio()[name];
            if (hashtable != null)
            {
                foreach (string key in hashtable.Keys)
                {
                    ArrayList list = (ArrayList)this.aiit()[key];
                    if (list == null)
                    {
                        list = new ArrayList();
                        this.aiit().Add(key, list);
                    }
                    if (list.IndexOf(dependent) == -1)
                    {
                        list.Add(dependent);
                    }
                }
            }
        }
        this.aijl(name);
        if (!this.aiit().ContainsKey(dependent))
        {
            return;
        }
        // Keys already listed under the dependent are copied in without a duplicate check. With
        // CurrentKey B1 and A1 listed under B1, a first registration of C1 gives C1 the list [B1,
        // A1].
        ArrayList inherited = (ArrayList)this.aiit()[dependent];
        if (inherited == null || inherited == newList)
        {
            return;
        }
        foreach (string item in inherited)
        {
            newList.Add(item);
        }
    }

    public void Recalculate(string name)
    {
        IFormulaEngine previousEngine = aier;
        WorkbookContext context = this.GetThreadContext(aier);
        // A non-empty leading token picks the engine from context.airc for this call, and aier is
        // restored on every return path.
        string sheetToken = this.ExtractLeadingToken(name);
        if (sheetToken.Length > 0)
        {
            aier = context.airc[sheetToken] as IFormulaEngine;
        }
        if (!this.aija().ContainsKey(name))
        {
            aier = previousEngine;
            return;
        }
        TextRecord2 record = this.aija()[name] as TextRecord2;
        // The record is evaluated only when its aiam differs from aidf. Setting aiam to aidf
        // afterwards makes a repeat call skip evaluation.
        if (record.aiam != aidf)
        {
            string previousKey = CurrentKey;
            // While the record is evaluated, RegisterDependency reads name as CurrentKey.
            CurrentKey = name;
            // A key found in aidr while aife is positive goes through ProcessCell; any other key
            // gets its Title from its Category.
            if (aife > 0 && aidr.IndexOf(CurrentKey) > -1)
            {
                this.ProcessCell(record);
            }
            else
            {
                record.Title = this.ResolveNamedValue(record.Category);
            }
            if (this.aiit().ContainsKey(name))
            {
                ArrayList dependents = (ArrayList)this.aiit()[name];
                foreach (string dependentName in dependents)
                {
                    TextRecord2 dependentRecord = this.aija()[dependentName] as TextRecord2;
                    if (dependentRecord != null)
                    {
                        // Listed names that have no TextRecord2 in aija() are skipped.
                        dependentRecord.aiam = int.MinValue;
                    }
                }
            }
            record.aiam = aidf;
            CurrentKey = previousKey;
        }
        bool flag = aies;
        // aies is forced true only around the SetCaculateValue call.
        aies = true;
        int row = ParseTokenId(name);
        int column = ColumnLetterToNumber(name);
        if (aijy())
        {
            aier.SetCaculateValue(record.Name, row, column);
        }
        aies = flag;
        aier = previousEngine;
        // This method never clears pendingNames, so each name recurses into its aiio() keys at
        // most once, which ends cycles. The evaluation above still runs on repeat calls.
        if (pendingNames.Contains(name))
        {
            return;
        }
        pendingNames.Add(name);
        if (!this.aiio().ContainsKey(name))
        {
            return;
        }
        Hashtable precedents = (Hashtable)this.aiio()[name];
        foreach (string key in precedents.Keys)
        {
            Recalculate(key);
        }
    }

    /// <summary>
    /// Returns the sample variance, dividing by count - 1. For {2, 4, 6} the mean is 4 and the
    /// squares sum to 8, so the result is 8/2 = 4. A single value gives 0/0, which is NaN, and an
    /// empty array returns -0.0.
    /// </summary>
    private double ComputeVariance(double[] values)
    {
        double mean = 0;
        double sumOfSquares = 0;
        int count = values.GetLength(0);
        for (int i = 0; i < count; i++)
        {
            mean += values[i];
        }
        mean /= count;
        sumOfSquares = 0;
        for (int j = 0; j < count; j++)
        {
            double difference = values[j] - mean;
            sumOfSquares += difference * difference;
        }
        return sumOfSquares / (((double)count) - 1);
    }

    private string RemoveMarkers(string text)
    {
        if (text.IndexOf('\u0092') > -1)
        {
            int depth = 0;
            int index = text.Length - 1;
            while (index > 0)
            {
                if (text[index] == ListSeparator)
                {
                    depth--;
                }
                else if (text[index] == closeChar)
                {
                    depth++;
                }
                else if (text[index] == '\u0092' && depth == 0)
                {
                    text = text.Remove(index, 1);
                }
                index--;
            }
        }
        return text;
    }

    /// <summary>
    /// Replaces each ':' that lies between a QuoteText and the next one with '༮'. With QuoteText
    /// "'", the text "'A:B'!C1" becomes "'A༮B'!C1".
    /// </summary>
    private string NormalizeSheetReference(string text)
    {
        int start = text.IndexOf(QuoteText);
        while (start > -1)
        {
            int end = text.Substring(start + 1).IndexOf(QuoteText);
            // Each pass searches again from just after the opening quote, because a replaced colon
            // no longer matches. When there is no closing quote, end is -1 and nothing is
            // replaced.
            for (int colon = text.Substring(start + 1).IndexOf(':'); colon >= 0 && colon < end; colon = text.Substring(start + 1).IndexOf(':'))
            {
                text = text.Substring(0, start + colon + 1) + '༮' + text.Substring(start + colon + 2);
            }
            start = text.IndexOf(QuoteText, start + end + 2);
        }
        return text;
    }

    /// <summary>
    /// Sorts longer strings first, since Compare("abc", "ab") returns 2 - 3 = -1.
    /// </summary>
    private class LengthDescendingComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return y.ToString().Length - x.ToString().Length;
        }
    }
}

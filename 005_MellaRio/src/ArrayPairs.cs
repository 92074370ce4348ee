/*
 * Pairs two operands, each either a jagged array of rows or a single value, so that both become
 * row arrays of one shape. A dimension of length 1 is broadcast, and otherwise the shorter length
 * wins. NormalizePair copies jagged inputs and turns a lone value into rows shaped like the other
 * operand. It then hands both to MatchSizes, which picks the row and column counts from each
 * operand's outer length and first row and calls Expand on each.
 */
using System;

class ArrayPairs
{
    /// <summary>
    /// Creates a new outer array and new rows; null rows stay null, and elements are assigned as
    /// they are, so the objects they refer to are shared with the input.
    /// </summary>
    internal static object[][] CloneJagged(object[][] A_0)
    {
        int rowlen;
        int collen;
        object[][] narr = new object[A_0.Length][];
        for(rowlen = 0; rowlen  < A_0.Length; rowlen ++)
        {   if (A_0[rowlen] == null)
                continue;
            narr[rowlen] = new object[A_0[rowlen].Length];
            for (collen = 0; collen < A_0[rowlen].Length; collen++)
            {
                narr[rowlen][collen] = A_0[rowlen][collen];
            }
        }
        return narr;
    }

    /// <summary>
    /// Each dimension follows one rule: equal lengths stay, otherwise the shorter wins unless it is
    /// 1, which broadcasts to the longer. For example, 3 rows against 1 gives 3, 3 against 2 gives
    /// 2, and first-row widths of 1 and 4 give 4 columns.
    /// </summary>
    private static void MatchSizes(ref Array fj, ref Array fk)
    {
        int hr;
        int rowlen;
        Array farr1;
        Array farr2;
        if (fj.Length > fk.Length)
        {
            if (fk.Length != 1)
                hr = fk.Length;
            else
                hr = fj.Length;
        }
        else if (fj.Length < fk.Length)
        {
            if (fj.Length != 1)
                hr = fj.Length;
            else
                hr = fk.Length;
        }
        else
        {
            hr = fj.Length;
        }
        // Row 0 of each operand stands in for the width of all its rows.
        farr1 = (Array)fj.GetValue(0);
        farr2 = (Array)fk.GetValue(0);
        if (farr1.Length > farr2.Length)
        {
            if (farr2.Length != 1)
                rowlen = farr2.Length;
            else
                rowlen = farr1.Length;
        }
        else if (farr1.Length < farr2.Length)
        {
            if (farr1.Length != 1)
                rowlen = farr1.Length;
            else
                rowlen = farr2.Length;
        }
        else
        {
            rowlen = farr1.Length;
        }
        // Both operands come back through ref, so the caller sees the reshaped arrays.
        fj = Expand(fj, hr, rowlen);
        fk = Expand(fk, hr, rowlen);
    }

    private static Array Expand(Array Arr1, int firstsize, int secondsize)
    {
        Array Arr2;
        object[] cp;
        object[] oarr;
        bool hj;
        int u, v, i;

        Arr2 = (Array)Arr1.GetValue(0);

        // An operand already at the target size is returned as the same object, not copied.
        if (Arr1.Length == firstsize && Arr2.Length == secondsize)
        {
            return Arr1;
        }
        oarr = new object[firstsize];
        // Whether to broadcast is decided from row 0 alone and then applied to every row.
        hj = Arr2.Length == 1;
        // A single source row is built once, and that same row object fills every slot, so all
        // result rows share one instance.
        if (Arr1.Length == 1)
        {
            cp = new object[secondsize];
            if (hj)
            {
                for (v = 0; v < secondsize; v++)
                {
                    cp[v] = Arr2.GetValue(0);
                }
            }
            else
            {
                // Array.Copy takes only the first secondsize elements, trimming longer rows.
                Array.Copy(Arr2, (Array)cp, secondsize);
            }
            for (u = 0; u < firstsize; u++)
            {
                oarr[u] = cp;
            }
        }
        else
        {
            // Row i of the source feeds row i of the result; source rows past firstsize are
            // dropped.
            for (i = 0; i < firstsize; i++)
            {
                cp = new object[secondsize];
                Arr2 = (Array)Arr1.GetValue(i);
                if (hj)
                {
                    for (v = 0; v < secondsize; v++)
                    {
                        cp[v] = Arr2.GetValue(0);
                    }
                }
                else
                {
                    Array.Copy(Arr2, (Array)cp, secondsize);
                }
                oarr[i] = cp;
            }
        }
        return oarr;
    }

    /// <summary>
    /// Replaces both arguments through ref with jagged arrays of equal shape, and a non-array value
    /// becomes the content of every cell.
    /// </summary>
    internal static void NormalizePair(ref object df, ref object dd)
    {
        Array sparr, dparr, farr, sarr;
        int i, j;

        if (df is object[][])
        {
            df = CloneJagged((object[][])df);
        }
        if (dd is object[][])
        {
            dd = CloneJagged((object[][])dd);
        }
        sparr = null;
        dparr = null;
        if (df is Array)
        {
            sparr = (Array)df;
            if (dd is Array)
            {
                dparr = (Array)dd;
            }
            else
            {
                // dd is a single value here. It fills one row as wide as df's first row, and that
                // row object is repeated for each of df's rows.
                dparr = new object[sparr.Length];
                farr = (Array)sparr.GetValue(0);
                sarr = new object[farr.Length];
                for (i = 0; i < sarr.Length; i++)
                {
                    sarr.SetValue(dd, i);
                }
                for (j = 0; j < dparr.Length; j++)
                {
                    dparr.SetValue(sarr, j);
                }
            }
        }
        else
        {
            // df is a single value here, so dd is cast to Array. Each new row is a separate
            // instance filled with df.
            dparr = (Array)dd;
            sparr = new object[dparr.Length];
            sarr = (Array)dparr.GetValue(0);
            for (i = 0; i < sparr.Length; i++)
            {
                farr = new object[sarr.Length];
                for (j = 0; j < farr.Length; j++)
                {
                    farr.SetValue(df, j);
                }
                sparr.SetValue(farr, i);
            }
        }
        MatchSizes(ref sparr, ref dparr);
        df = sparr;
        dd = dparr;
    }
}

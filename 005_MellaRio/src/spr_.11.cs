/*
 * Formula helpers for the partial class sprᮧ. Some evaluate one argument and reshape it as text or
 * a number. One answers a cell query as a scalar or a location value. Three copy a rectangle of
 * cells into a jagged double array. The single-argument helpers evaluate the token's first child
 * through ឫ and return any bfh result unchanged, so errors flow through. The query helper turns
 * the key string from the token's parent into an index 0–13 through a static dictionary built on
 * first use, then answers from the indexes, the sheet or the cell value. The three range readers
 * share one fill loop and differ only in how missing, error and non-numeric cells are handled.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;

internal partial class sprᮧ
{
    /// <summary>
    /// Evaluates the first child with ឫ. A null result becomes an empty string, and any other
    /// non-bfh value is upper- or lower-cased by toUpper. ToUpper and ToLower without an argument
    /// use the current culture, so results can vary by locale.
    /// </summary>
    private object ᜉ(wn execToken, abl c, bool toUpper)
    {
        // Only the first child is used; any further children are ignored.
        wn argument = (wn)execToken.ᜃ()[0];
        object obj = this.ឫ(argument, c);
        if (obj == null)
        {
            return "";
        }
        if (obj is bfh)
        {
            return obj;
        }
        if (toUpper)
        {
            return obj.ToString().ToUpper();
        }
        return obj.ToString().ToLower();
    }

    /// <summary>
    /// Trims text. An array result is treated as a sequence of row arrays and each non-null item is
    /// trimmed. A scalar goes through bbc.ᜁ and then bbd.ᜃ.
    /// </summary>
    private object ផ(wn execToken, abl c)
    {
        wn argument = (wn)execToken.ᜃ()[0];
        object obj = this.ឫ(argument, c);
        if (obj == null)
        {
            return "";
        }
        if (obj is bfh)
        {
            return obj;
        }
        if (obj is System.Array)
        {
            System.Array rows = (System.Array)obj;
            for (int i = 0; i < rows.Length; i++)
            {
                // Each element must itself be an array: a null row is skipped, while a non-array
                // element makes this cast throw InvalidCastException.
                System.Array row = (System.Array)rows.GetValue(i);
                if (row == null)
                {
                    continue;
                }
                for (int j = 0; j < row.Length; j++)
                {
                    object item = row.GetValue(j);
                    if (item != null)
                    {
                        // Writes back into the array that ឫ returned rather than into a copy.
                        // Every non-null item becomes a string, so a number such as 3.0 is stored
                        // as its ToString text.
                        row.SetValue(item.ToString().Trim(), j);
                    }
                }
            }
            return rows;
        }
        // bbc.ᜁ may report a bfh error; any other result must be a string, because the cast below
        // throws for other types.
        obj = bbc.ᜁ(obj);
        if (obj is bfh)
        {
            return obj;
        }
        return bbd.ᜃ((string)obj);
    }

    /// <summary>
    /// Converts the argument to a number. Null gives 0.0, a Boolean gives bfh.ᜈ, and any other
    /// non-string value (a double, for instance) is returned as it is. Strings are cleaned and
    /// parsed.
    /// </summary>
    private object ប(wn execToken, abl c)
    {
        wn argument = (wn)execToken.ᜃ()[0];
        object obj = this.ឫ(argument, c);
        if (obj == null)
        {
            return 0.0;
        }
        System.TypeCode typeCode = System.Type.GetTypeCode(obj.GetType());
        if (typeCode == System.TypeCode.Boolean)
        {
            return bfh.ᜈ;
        }
        if (typeCode != System.TypeCode.String)
        {
            return obj;
        }
        // String.Replace with a null replacement removes every occurrence of the searched text.
        string text = obj.ToString().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), null);
        if (text == null || text == "")
        {
            return bfh.ᜈ;
        }
        // bxf.ᜀ hands back a string when the text cannot be parsed, and that case is reported as
        // bfh.ᜈ.
        obj = bxf.ᜀ(text, true);
        if (obj is string)
        {
            return bfh.ᜈ;
        }
        return obj;
    }

    /// <summary>
    /// Answers a query about the cell at rowIndex, columnIndex. With no token or no parent token,
    /// it returns the cell value. Otherwise the parent's key string picks the answer. Row and
    /// column results are 1-based.
    /// </summary>
    private object ᜀ(wn execToken, ln workbookEvent, abl c, int rowIndex, int columnIndex)
    {
        abl cell;
        object obj;
        if (execToken == null || execToken.ᜅ() == null)
        {
            cell = workbookEvent.gvx().ᜄ(rowIndex, columnIndex, false);
            // Every branch that reads a cell calls ᜁ(c, cell) before taking its value; keep that
            // order when adding branches.
            this.ᜁ(c, cell);
            return this.ᜀ(cell);
        }
        string infoType = execToken.ᜅ().ᜀ();
        int infoIndex;
        if (infoType != null)
        {
            // The table is built once and cached in spr៝.ᡉ for later calls. Keys must stay
            // distinct, because Dictionary.Add throws ArgumentException on a duplicate.
            if (spr៝.ᡉ == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 0);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 1);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 2);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 3);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 4);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 5);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 6);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 7);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 8);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 9);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 10);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 11);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 12);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), 13);
                spr៝.ᡉ = dictionary;
            }
            // An unknown key, or a case that breaks, falls through to the read at the end of the
            // method.
            if (spr៝.ᡉ.TryGetValue(infoType, out infoIndex))
            {
                switch (infoIndex)
                {
                    case 0:
                        // The cast to object makes this a reference comparison: it succeeds only
                        // when this token is the parent's second child.
                        if (execToken.ᜅ().ᜃ()[1] == (object)execToken)
                        {
                            sprᵚ location = default(sprᵚ);
                            location.ᜃ.ᜁ = rowIndex;
                            location.ᜃ.nwh = rowIndex;
                            location.ᜃ.ᜃ = columnIndex;
                            location.ᜃ.ᜂ = columnIndex;
                            location.ᜁ = workbookEvent.gwu();
                            return location;
                        }
                        break;
                    case 1:
                        // Converts the index to a 1-based column number, so columnIndex 2 returns
                        // 3.0.
                        return (double)(columnIndex + 1);
                    case 2:
                    case 3:
                        return 1.0;
                    case 4:
                        cell = workbookEvent.gvx().ᜄ(rowIndex, columnIndex, false);
                        this.ᜁ(c, cell);
                        return this.ᜀ(cell);
                    case 5:
                    case 6:
                        cell = workbookEvent.gvx().ᜄ(rowIndex, columnIndex, false);
                        this.ᜁ(c, cell);
                        obj = this.ᜀ(cell);
                        // A null value counts as 0.0 for both keys.
                        if (obj == null)
                        {
                            return 0.0;
                        }
                        if (execToken.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                        {
                            return 1.0;
                        }
                        // For the other key, a non-null value gives 1.0 only when it is a double;
                        // text, Booleans and dates give 0.0.
                        if (System.Type.GetTypeCode(obj.GetType()) == System.TypeCode.Double)
                        {
                            return 1.0;
                        }
                        return 0.0;
                    case 7:
                    case 8:
                        {
                            // This overload can return null, which is checked here, whereas the
                            // three-argument calls elsewhere are used without a null check.
                            cell = workbookEvent.gvx().ᜄ(rowIndex, columnIndex);
                            if (cell == null)
                            {
                                return null;
                            }
                            this.ᜁ(c, cell);
                            obj = this.ᜀ(cell);
                            // For the matching key, the raw value is returned unless this token is
                            // the parent's first child.
                            if (execToken.ᜅ().ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) && execToken.ᜅ().ᜃ()[0] != (object)execToken)
                            {
                                return obj;
                            }
                            if (obj == null)
                            {
                                return false;
                            }
                            if (obj is bfh)
                            {
                                return obj;
                            }
                            System.TypeCode typeCode = System.Type.GetTypeCode(obj.GetType());
                            if (typeCode == System.TypeCode.Double)
                            {
                                double number = (double)obj;
                                // double.Epsilon is the smallest positive double, so only an exact
                                // zero gives false: 0.0 returns false and 1e-300 returns true.
                                return !(Math.Abs(number) < double.Epsilon);
                            }
                            if (typeCode == System.TypeCode.Boolean)
                            {
                                return (bool)obj;
                            }
                            // Other values are compared as upper-cased text against two fixed
                            // strings. Text matching neither gives null.
                            string text = obj.ToString().ToUpper();
                            if (text == null)
                            {
                                return null;
                            }
                            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                return true;
                            }
                            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                            {
                                return false;
                            }
                            return null;
                        }
                    case 9:
                        // Converts the index to a 1-based row number, so rowIndex 0 returns 1.0.
                        return (double)(rowIndex + 1);
                    case 10:
                        break;
                    case 11:
                    case 12:
                        {
                            // Builds a single-cell location on the sheet from gwu(). It also
                            // stores the value from mpu.ola().juu() and workbookEvent itself,
                            // which case 0 leaves at their defaults.
                            sprᵚ location = default(sprᵚ);
                            location.ᜃ.nwh = rowIndex;
                            location.ᜃ.ᜁ = rowIndex;
                            location.ᜃ.ᜂ = columnIndex;
                            location.ᜃ.ᜃ = columnIndex;
                            location.ᜀ = this.mpu.ola().juu();
                            location.ᜁ = workbookEvent.gwu();
                            location.ᜂ = workbookEvent;
                            return location;
                        }
                    case 13:
                        // Same location as cases 11 and 12, but only when this token is the
                        // parent's second child.
                        if (execToken.ᜅ().ᜃ()[1] == (object)execToken)
                        {
                            sprᵚ location = default(sprᵚ);
                            location.ᜃ.nwh = rowIndex;
                            location.ᜃ.ᜁ = rowIndex;
                            location.ᜃ.ᜂ = columnIndex;
                            location.ᜃ.ᜃ = columnIndex;
                            location.ᜁ = workbookEvent.gwu();
                            location.ᜀ = this.mpu.ola().juu();
                            location.ᜂ = workbookEvent;
                            return location;
                        }
                        break;
                }
            }
        }
        cell = workbookEvent.gvx().ᜄ(rowIndex, columnIndex, false);
        this.ᜁ(c, cell);
        // Unlike the early path at the top, this fallback returns null when the cell's kcs()
        // equals xe.ᜇ.
        if (cell.kcs() == xe.ᜇ)
        {
            return null;
        }
        return this.ᜀ(cell);
    }

    /// <summary>
    /// Strict range reader over the inclusive bounds. isPrecsMode turns missing or empty cells into
    /// 0.0 instead of failing with bfh.ᜈ. isArrayimpl turns bfh cells and non-numeric cells into
    /// 0.0 instead of failing.
    /// </summary>
    private object ᜁ(wn execToken, ln workbookEvent, abl c, int rowMin, int rowMax, int columnMin, int columnMax, bool isArrayimpl, bool isPrecsMode)
    {
        // The size is inclusive on both axes, so rows 2..4 and columns 0..1 give a 3 by 2 array.
        // rowMax must be at least rowMin - 1, and columnMax at least columnMin - 1, or array
        // creation throws OverflowException.
        double[][] array = new double[rowMax - rowMin + 1][];
        for (int i = 0; i <= rowMax - rowMin; i++)
        {
            array[i] = new double[columnMax - columnMin + 1];
        }
        for (int j = rowMin; j <= rowMax; j++)
        {
            sprᴠ row = workbookEvent.gvx().ᜇ().ᜂ(j);
            if (row == null)
            {
                // A missing row is skipped and keeps the default zeros, whatever the flags are;
                // only missing cells inside a present row are checked.
                continue;
            }
            for (int k = columnMin; k <= columnMax; k++)
            {
                abl cell = row.ᜄ(k);
                if (cell == null)
                {
                    if (!isPrecsMode)
                    {
                        return bfh.ᜈ;
                    }
                    array[j - rowMin][k - columnMin] = 0.0;
                    continue;
                }
                object obj = this.ᜀ(cell);
                if (obj == null)
                {
                    if (!isPrecsMode)
                    {
                        return bfh.ᜈ;
                    }
                    array[j - rowMin][k - columnMin] = 0.0;
                    continue;
                }
                if (obj is bfh)
                {
                    if (!isArrayimpl)
                    {
                        // Without isArrayimpl, the first bfh cell found is returned as the whole
                        // result.
                        return obj;
                    }
                    array[j - rowMin][k - columnMin] = 0.0;
                    continue;
                }
                switch (System.Type.GetTypeCode(obj.GetType()))
                {
                    case System.TypeCode.Double:
                        array[j - rowMin][k - columnMin] = (double)obj;
                        break;
                    case System.TypeCode.DateTime:
                        // Dates are stored as numbers through bpk.ᜀ, using the value from
                        // mpu.ᜧ().mdd().
                        array[j - rowMin][k - columnMin] = bpk.ᜀ((DateTime)obj, this.mpu.ᜧ().mdd());
                        break;
                    default:
                        if (!isArrayimpl)
                        {
                            return bfh.ᜈ;
                        }
                        array[j - rowMin][k - columnMin] = 0.0;
                        break;
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Lenient range reader. Missing rows, missing cells and empty values all stay 0.0. Doubles and
    /// dates are stored. The first bfh cell found is returned in place of the array.
    /// </summary>
    private object ᜂ(wn execToken, ln workbookEvent, abl c, int rowMin, int rowMax, int columnMin, int columnMax)
    {
        double[][] array = new double[rowMax - rowMin + 1][];
        for (int i = 0; i <= rowMax - rowMin; i++)
        {
            array[i] = new double[columnMax - columnMin + 1];
        }
        for (int j = rowMin; j <= rowMax; j++)
        {
            sprᴠ row = workbookEvent.gvx().ᜇ().ᜂ(j);
            if (row == null)
            {
                continue;
            }
            for (int k = columnMin; k <= columnMax; k++)
            {
                abl cell = row.ᜄ(k);
                if (cell == null)
                {
                    array[j - rowMin][k - columnMin] = 0.0;
                    continue;
                }
                object obj = this.ᜀ(cell);
                if (obj == null)
                {
                    array[j - rowMin][k - columnMin] = 0.0;
                    continue;
                }
                if (obj is bfh)
                {
                    return obj;
                }
                switch (System.Type.GetTypeCode(obj.GetType()))
                {
                    case System.TypeCode.Double:
                        array[j - rowMin][k - columnMin] = (double)obj;
                        break;
                    case System.TypeCode.DateTime:
                        array[j - rowMin][k - columnMin] = bpk.ᜀ((DateTime)obj, this.mpu.ᜧ().mdd());
                        break;
                    default:
                        // Values that are neither doubles nor dates, such as text or Booleans, are
                        // skipped and keep the default 0.0.
                        break;
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Most lenient range reader: it never returns an error. Only values whose runtime type is
    /// double are copied. Everything else, including bfh values and dates, becomes 0.0, and missing
    /// rows and cells keep their default zeros.
    /// </summary>
    private object ᜁ(wn execToken, ln workbookEvent, abl c, int rowMin, int rowMax, int columnMin, int columnMax)
    {
        double[][] array = new double[rowMax - rowMin + 1][];
        for (int i = 0; i <= rowMax - rowMin; i++)
        {
            array[i] = new double[columnMax - columnMin + 1];
        }
        for (int j = rowMin; j <= rowMax; j++)
        {
            sprᴠ row = workbookEvent.gvx().ᜇ().ᜂ(j);
            if (row == null)
            {
                continue;
            }
            for (int k = columnMin; k <= columnMax; k++)
            {
                abl cell = row.ᜄ(k);
                if (cell == null)
                {
                    continue;
                }
                object obj = this.ᜀ(cell);
                if (obj is double)
                {
                    array[j - rowMin][k - columnMin] = (double)obj;
                }
                else
                {
                    array[j - rowMin][k - columnMin] = 0.0;
                }
            }
        }
        return array;
    }
}

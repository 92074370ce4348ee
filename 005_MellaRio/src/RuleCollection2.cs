/*
 * Holds a list of CellValue5 filter conditions and tests either a raw value or a Cell4 against
 * them. Each condition pairs a CellType operator (keys) with an operand (values). IsRef sets how
 * results combine: when false, any one matching condition is enough; when true, every condition
 * must match. Comparison operators go through CellValueComparer.CompareValuesWithCulture, while
 * Contains and NotContains build a regex from the lowercased operand and match it against
 * lowercased text.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class RuleCollection2 : CollectionBase
{
    /// <summary>
    /// Defaults to false, so a new collection combines its conditions with "any matches".
    /// </summary>
    private bool isRef = false;

    public bool IsRef
    {
        get { return isRef; }
        set { isRef = value; }
    }

    /// <summary>
    /// Items are cast back to CellValue5; the Add shown here only accepts that type.
    /// </summary>
    public CellValue5 this[int index]
    {
        get { return (CellValue5)InnerList[index]; }
    }

    #region Method

    /// <summary>
    /// Appends deep copies of the source's conditions made through CellValue5.Copy, so later edits
    /// to the source items do not reach this list. Existing items are kept, not cleared; only the
    /// IsRef mode is overwritten.
    /// </summary>
    internal void Copy(RuleCollection2 recordTableEnumerator)
    {
        this.isRef = recordTableEnumerator.isRef;
        for(int i = 0; i < recordTableEnumerator.Count; i++)
        {
            CellValue5 recordTableItemEnumerator = recordTableEnumerator[i];               
            CellValue5 item = new CellValue5();
            item.Copy(recordTableItemEnumerator);                
            this.InnerList.Add(item);    
        }           
    }

    internal void Add(CellValue5 item)
    {
        this.InnerList.Add(item);
    }

    /// <summary>
    /// Stops at the first result that decides the outcome. Example with conditions A (matches) and
    /// B (fails): with IsRef false it returns true at A; with IsRef true it returns false at B.
    /// </summary>
    internal bool ContainsKey(object key, bool checkForNull)
    {
        for (int i = 0; i != Count; i++)
        {
            CellValue5 funcitem = this[i];
            if (!IsRef)
            {
                if (RecordTableDic(key, funcitem.keys, funcitem.values, checkForNull))
                    return true;
            }
            else
            {
                if (!RecordTableDic(key, funcitem.keys, funcitem.values, checkForNull))
                    return false;
            }
        }
        // Reached only when nothing ended the loop early: under "any" no condition matched, under
        // "all" every one did. An empty collection therefore returns IsRef, matching nothing when
        // it is false and everything when it is true.
        return IsRef;
    }

    private bool RecordTableDic(object key, CellType dicKey, object dicValue, bool checkForNull)
    {
        // A null key can satisfy only Contains with a null operand or NotContains with a non-null
        // operand; every other operator reports no match.
        if (key == null)
        {
            switch (dicKey)
            {
                case CellType.Contains:
                    return dicValue == null;

                case CellType.NotContains:
                    return dicValue != null;
            }
            return false;
        }

        switch (dicKey)
        {
            case CellType.Equal:
                // Only a bool result is used; any other value the comparer returns counts as no
                // match. The other comparison cases below follow the same pattern.
                object value = CellValueComparer.CompareValuesWithCulture(key, dicValue, RecordTableEnumerator.FilterReplacing, checkForNull);

                if (value is bool)
                    return (bool)value;
                return false;

            case CellType.NotEqual:
                object value1 = CellValueComparer.CompareValuesWithCulture(key, dicValue, RecordTableEnumerator.FilterReplacing, checkForNull);

                if (value1 is bool)
                    return (bool)value1;
                return false;

            case CellType.Contains:
                if (dicValue == null)
                    return key == null;
                // Both operand and key are lowercased, so the match ignores case.
                string strValue = dicValue.ToString().ToLower();
                // The two replacements must run in this order: the second one writes
                // WildcardReplace text, which the first would otherwise rewrite again.
                strValue = strValue.Replace(RecordTableEnumerator.WildcardReplace, RecordTableEnumerator.FilterReplaceQuestionMark);
                strValue = strValue.Replace(RecordTableEnumerator.FilterReplaceStar, RecordTableEnumerator.WildcardReplace);
                // The operand is not escaped, so any regex syntax left in it after the
                // replacements is interpreted as regex.
                Regex reg = new Regex(RecordTableEnumerator.FilterReplacing + strValue + RecordTableEnumerator.FilterReplacing);
                if (!reg.IsMatch(key.ToString().ToLower()))
                    return false;
                return true;

            case CellType.BeginsWith:
                object value2 = CellValueComparer.CompareValuesWithCulture(key, dicValue, RecordTableEnumerator.FilterReplacing, checkForNull);

                if (value2 is bool)
                    return (bool)value2;
                return false;

            case CellType.NotContains:
                // Because the key is known to be non-null here, a null operand always counts as
                // "does not contain".
                if (dicValue == null)
                    return key != null;
                string strRefValue = dicValue.ToString().ToLower();
                strRefValue = strRefValue.Replace(RecordTableEnumerator.WildcardReplace, RecordTableEnumerator.FilterReplaceQuestionMark);
                strRefValue = strRefValue.Replace(RecordTableEnumerator.FilterReplaceStar, RecordTableEnumerator.WildcardReplace);
                Regex regRefValue = new Regex(RecordTableEnumerator.FilterReplacing + strRefValue + RecordTableEnumerator.FilterReplacing);
                if (regRefValue.IsMatch(key.ToString().ToLower()))
                    return false;
                return true;

            case CellType.EndsWith:
                object value3 = CellValueComparer.CompareValuesWithCulture(key, dicValue, RecordTableEnumerator.FilterReplacing, checkForNull);

                if (value3 is bool)
                    return (bool)value3;
                return false;
        }
        // An operator without a case here counts as a match.
        return true;
    }
    #endregion

    #region RecordTableSet
    /// <summary>
    /// Same "any"/"all" combining and empty-collection result as the value overload, applied to a
    /// cell.
    /// </summary>
    internal bool ContainsKey(Cell4 recordTableRecordMLRefs, bool checkForNull)
    {
        for (int i = 0; i != Count; i++)
        {
            CellValue5 funcitem = this[i];
            if (!IsRef)
            {
                if (RecordTableRecordMLRefsDic(recordTableRecordMLRefs, funcitem.keys, funcitem.values, checkForNull))
                    return true;
            }
            else
            {
                if (!RecordTableRecordMLRefsDic(recordTableRecordMLRefs, funcitem.keys, funcitem.values, checkForNull))
                    return false;
            }
        }
        return IsRef;
    }

    /// <summary>
    /// Comparison operators use the cell's GetDisplayValue(), while Contains and NotContains match
    /// their regex against the cell's Text.
    /// </summary>
    private bool RecordTableRecordMLRefsDic(Cell4 recordTableRecordMLRefs, CellType dicKey, object dicValue, bool checkForNull)
    {
        // A missing cell and a cell whose display value is null are both handled like a null key.
        if (recordTableRecordMLRefs == null || recordTableRecordMLRefs.GetDisplayValue() == null)
        {
            switch (dicKey)
            {
                case CellType.Contains:
                    return dicValue == null;

                case CellType.NotContains:
                    return dicValue != null;
            }
            return false;
        }

        switch (dicKey)
        {
            case CellType.Equal:
                object value = CellValueComparer.CompareValuesWithCulture(recordTableRecordMLRefs.GetDisplayValue(), dicValue, RecordTableEnumerator.FilterReplacing, checkForNull);
                if (value is bool)
                    return (bool)value;
                return false;

            case CellType.NotEqual:
                object value1 = CellValueComparer.CompareValuesWithCulture(recordTableRecordMLRefs.GetDisplayValue(), dicValue, RecordTableEnumerator.FilterReplacing, checkForNull);
                if (value1 is bool)
                    return (bool)value1;
                return false;

            case CellType.Contains:
                if (dicValue == null)
                    return recordTableRecordMLRefs.GetDisplayValue() == null;
                string strValue = dicValue.ToString().ToLower();
                strValue = strValue.Replace(RecordTableEnumerator.WildcardReplace, RecordTableEnumerator.FilterReplaceQuestionMark);
                strValue = strValue.Replace(RecordTableEnumerator.FilterReplaceStar, RecordTableEnumerator.WildcardReplace);
                Regex reg = new Regex(RecordTableEnumerator.FilterReplacing + strValue + RecordTableEnumerator.FilterReplacing);
                // Matching uses Text even though the null check above looked at the display value.
                if (!reg.IsMatch(recordTableRecordMLRefs.Text.ToLower()))
                    return false;
                return true;

            case CellType.BeginsWith:
                object value2 = CellValueComparer.CompareValuesWithCulture(recordTableRecordMLRefs.GetDisplayValue(), dicValue, RecordTableEnumerator.FilterReplacing, checkForNull);
                if (value2 is bool)
                    return (bool)value2;
                return false;

            case CellType.NotContains:
                if (dicValue == null)
                    return recordTableRecordMLRefs.GetDisplayValue() != null;
                string strRefValue = dicValue.ToString().ToLower();
                strRefValue = strRefValue.Replace(RecordTableEnumerator.WildcardReplace, RecordTableEnumerator.FilterReplaceQuestionMark);
                strRefValue = strRefValue.Replace(RecordTableEnumerator.FilterReplaceStar, RecordTableEnumerator.WildcardReplace);
                Regex regRefValue = new Regex(RecordTableEnumerator.FilterReplacing + strRefValue + RecordTableEnumerator.FilterReplacing);
                if (regRefValue.IsMatch(recordTableRecordMLRefs.Text.ToLower()))
                    return false;
                return true;

            case CellType.EndsWith:
                object value3 = CellValueComparer.CompareValuesWithCulture(recordTableRecordMLRefs.GetDisplayValue(), dicValue, RecordTableEnumerator.FilterReplacing, checkForNull);
                if (value3 is bool)
                    return (bool)value3;
                return false;
        }
        // As in the value version, an operator without a case here counts as a match.
        return true;
    }
    #endregion
}

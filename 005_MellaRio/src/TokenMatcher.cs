/*
 * Abstract base for token matchers. Parse(string) tests the text against a regex that each
 * subclass supplies, then hands a full match to the subclass's Parse(Match). The resulting matcher
 * is evaluated against a worksheet at a Point and fills a list of long values. The flag properties
 * default to Int32.MaxValue and false, and subclasses may override them. Two static helpers let
 * subclasses increment selected list entries in place.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal abstract class TokenMatcher : ICloneable 
{
    #region Const
    protected const char RangeSeparator = ':';
    #endregion

    #region Parse
    /// <summary>
    /// Returns null for null or empty text, for no match, or for a match shorter than the text,
    /// such as 5 characters matched in a 6-character token.
    /// </summary>
    public virtual TokenMatcher Parse(string text) 
    {
        Match b;
        if (text == null) {
            return null;
        }
        if (text.Length == 0) {
            return null;
        }
        b = PtgRegex().Match(text);
        if (!b.Success) {
            return null;
        }
        // A match as long as the whole text must start at position 0, so the regex has to cover
        // the entire token.
        if (b.Length != text.Length) {
            return null;
        }
        return this.Parse(b);
    }
    
    protected abstract TokenMatcher Parse(Match match);
    #endregion

    #region Evaluate
    public abstract void Evaluate(IWorksheet sheet, Point location, ref int first, ref int second, IList<long> values, DataMarker marker);

    public abstract void ConvertToID(DataMarker marker);
    #endregion

    #region Clone
    public virtual object Clone() 
    {
        // This is a shallow copy, so reference-type fields stay shared between the clone and the
        // original.
        return this.MemberwiseClone();
    }
    #endregion

    #region virtual regular expressions
    protected abstract Regex PtgRegex();
    #endregion

    #region virtual properties
    public virtual int Persistent
    {
        get 
        {
            return Int32.MaxValue;
        }
    }

    public virtual bool IsHidden
    {
        get 
        {
            return false;
        }
    }

    public virtual bool IsReadOnly
    {
        get 
        {
            return false;
        }
    }

    public virtual bool IsVolatile
    {
        get 
        {
            return false;
        }
    }
    #endregion

    #region shifting
    protected static void ShiftValuesDown(IList<long> values, int index, int start)
    {
        if (values == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        int count = values.Count;
        // An empty list always fails this check, even for index 0.
        if (index < 0 || index > count - 1) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        for (; index < count; index++) {
            long value = values[index];
            int shifted = AddressHelper.kq(value);
            // Entries whose kq value is below start stay as they are; for start 3, a kq of 5
            // becomes 6 while a kq of 2 is kept.
            if (shifted < start) {
                continue;
            }
            shifted++;
            int other = AddressHelper.kr(value);
            values[index] = AddressHelper.kr(other, shifted);
        }
    }

    protected static void ShiftValuesRight(IList<long> values, int index, int start)
    {
        if (values == null) {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        int count = values.Count;
        if (index < 0 || index > count - 1) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        }
        for (; index < count; index++) {
            long value = values[index];
            int shifted = AddressHelper.kr(value);
            // This mirrors ShiftValuesDown: kr(value) is compared and incremented, and it goes
            // first in the rebuilt kr call.
            if (shifted < start) {
                continue;
            }
            shifted++;
            int other = AddressHelper.kq(value);
            values[index] = AddressHelper.kr(shifted, other);
        }
    }
    #endregion
}

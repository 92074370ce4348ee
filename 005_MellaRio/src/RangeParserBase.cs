using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using MellaRio.Core;

/// <summary>
/// Base class for the range parsers.
/// </summary>
internal abstract class RangeParserBase : ICloneable
{
    #region Fields

    /// <summary>
    /// Char that separate range elements.
    /// </summary>
    protected const char Separator = ':';

    #endregion

    #region Interfaces

    /// <summary>
    /// Returns a filtered clone of this object when the whole
    /// expression matches the evaluator.
    /// </summary>
    /// <param name="expression">Filter expression.</param>
    /// <returns>Filtered clone or null.</returns>
    public virtual RangeParserBase Clone(string expression)
    {
        if (expression != null)
        {
            if (expression.Length == 0)
                return null;

            Match m = Evaluator.Match(expression);
            bool bSimpleClone = (m.Success) && (expression.Length == m.Length);

            if (bSimpleClone)
                return CreateFilteredClone(m);
        }

        return null;
    }
    /// <summary>
    /// Clones table according to the filter expression.
    /// </summary>
    /// <param name="m">Filter regular expression.</param>
    /// <returns>Filtered clone object.</returns>
    protected virtual RangeParserBase CreateFilteredClone(Match m)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Copy record from one worksheet into another.
    /// </summary>
    /// <param name="book">Worksheet to copy to.</param>
    /// <param name="locatePoint"><b>Point</b> structure, that indicate 
    /// where copy can be located.</param>
    /// <param name="firstRow">First affected row.</param>
    /// <param name="firstCol">First affected column.</param>
    /// <param name="arrUsedIndices">Arra of used indexes.</param>
    /// <param name="stream">Range from whitch takes records.</param>
    public virtual void CopyTo(IWorksheet book, Point locatePoint,
        ref int firstRow, ref int firstCol, IList<long> arrUsedIndices,
        CellRange5 stream)
    {
        throw new NotImplementedException();
    }
    /// <summary>
    /// Delete first and last records in collection.
    /// </summary>
    /// <param name="range">Affected range.</param>
    public virtual void DeleteFirstLast(CellRange5 range)
    {
        throw new NotImplementedException();
    }

    #endregion

    #region Props

    /// <summary>
    /// Evaluates filter quickly, skips creation of filters and quering.
    /// </summary>
    protected virtual Regex Evaluator
    {
        get
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Gets rows count.
    /// </summary>
    public virtual int RowCount
    {
        get
        {
            return int.MaxValue;
        }
    }
    /// <summary>
    /// Gets whether the range is relative.
    /// </summary>
    public virtual bool IsRelative
    {
        get
        {
            return false;
        }
    }
    /// <summary>
    /// Gets whether the range is bounded.
    /// </summary>
    public virtual bool IsBounded
    {
        get
        {
            return false;
        }
    }
    /// <summary>
    /// Gets whether the range holds a formula.
    /// </summary>
    public virtual bool HasFormula
    {
        get
        {
            return false;
        }
    }

    #endregion

    #region Static methods
    /// <summary>
    /// Starting from the specified index, moves one column to the right
    /// every reference whose column is not less than the specified column.
    /// </summary>
    /// <param name="arrayIndices">Table of indices.</param>
    /// <param name="firstIndex">First index in table to correct.</param>
    /// <param name="column">First column to shift.</param>
    protected static void EncodeRange(IList<long> arrayIndices, int firstIndex, int column)
    {
        if (arrayIndices == null)
            throw new ArgumentNullException("arrayIndices");

        int count = arrayIndices.Count;

        if (firstIndex < 0)
            throw new ArgumentOutOfRangeException("shif", "lastIndex");
        if (firstIndex > count - 1)
            throw new ArgumentOutOfRangeException("shif", "lastIndex");

        int i;

        for (i = firstIndex; i < count; i++)
        {
            long lRow = arrayIndices[i];
            int shifcol = CellReference.kq(lRow);
            if (shifcol < column)
                continue;
            shifcol++;
            int shifrow = CellReference.kr(lRow);
            arrayIndices[i] = CellReference.kr(shifrow, shifcol);
        }
    }
    /// <summary>
    /// Starting from the specified index, moves one row down
    /// every reference whose row is not less than the specified row.
    /// </summary>
    /// <param name="arrayIndices">Table of indices.</param>
    /// <param name="firstIndex">First index in table to correct.</param>
    /// <param name="row">First row to shift.</param>
    protected static void RestoreIndeces(IList<long> arrayIndices, int firstIndex, int row)
    {
        if (arrayIndices == null)
            throw new ArgumentNullException("arrayIndices");

        int count = arrayIndices.Count;

        if (firstIndex < 0)
            throw new ArgumentOutOfRangeException("shif", "lastIndex");
        if (firstIndex > count - 1)
            throw new ArgumentOutOfRangeException("shif", "lastIndex");

        int i;

        for (i = firstIndex; i < count; i++)
        {
            long lRow = arrayIndices[i];
            int shifrow = CellReference.kr(lRow);
            if (shifrow < row)
                continue;
            shifrow++;
            int shifcol = CellReference.kq(lRow);
            arrayIndices[i] = CellReference.kr(shifrow, shifcol);
        }
    }
    #endregion

    #region ICloneable Members

    /// <summary>
    /// Clones object.
    /// </summary>
    /// <returns>Clone of the current object.</returns>
    public virtual object Clone()
    {
        return this.MemberwiseClone();
    }

    #endregion
}

/*
 * Scans a rectangular cell range of the workbook and returns the hits as {row, column} pairs,
 * either by evaluating an array formula token against each cell or by comparing each cell's value
 * with a given object. It also searches RowRecords by id or by key. The constructor sets default
 * flags and creates helper objects that each receive this snapshot. The Get/Set accessors share
 * the activeEntry field, which may hold a ValueKind3, a string or a CellValueObject, and each
 * getter branches on which one it finds. CopyStyle copies only the parts of a comment's style
 * whose flags are set on the source, and ApplySeriesStyle calls it.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class GridSnapshot
{
    internal ArrayList FindMatchingCells(ArrayFormulaToken token, bool useCurrentBounds, ParseContext context)
    {
        // useCurrentBounds picks gck() over gcl(). The loops below treat both ends of each range
        // as inclusive, so a range whose start is above its end yields an empty list.
        Bounds2 bounds;
        if (useCurrentBounds)
        {
            bounds = gck();
        }
        else
        {
            bounds = gcl();
        }
        var result = new ArrayList();
        for (int row = bounds.adff; row <= bounds.adfg; row++)
        {
            for (int column = bounds.adfh; column <= bounds.adfi; column++)
            {
                var cell = Book.tbs.lhr().afrj(row, column);
                // The token is given each cell through tgt before every evaluation, so it is
                // evaluated once per cell in row-major order.
                token.tgt(ArrayFactory.asxf(cell, context), false);
                var value = token.__nd4735e3a265e16eee03f5971(context);
                // The evaluation result must be a BooleanValue or this cast throws. Only results
                // for which acvb() is true are collected.
                if (((BooleanValue)(object)value).acvb())
                {
                    // Each hit is a new two-element int array with the row first.
                    result.Add(new[] { row, column });
                }
            }
        }
        return result;
    }

    internal ArrayList FindCellsEqualTo(object value, bool useCurrentBounds)
    {
        Bounds2 bounds;
        if (useCurrentBounds)
        {
            bounds = gck();
        }
        else
        {
            bounds = gcl();
        }
        var result = new ArrayList();
        for (int row = bounds.adff; row <= bounds.adfg; row++)
        {
            for (int column = bounds.adfh; column <= bounds.adfi; column++)
            {
                var cell = Book.tbs.lhr().afrj(row, column);
                var match = RecordEnumeratorHelper.asyg(cell.ttr(), value, RecordTableEnumerator.b("", 1), false);
                // Only a boxed true counts as a match. Any non-bool result from asyg, including
                // null, is skipped rather than raised as an error.
                if (match is bool && (bool)match)
                {
                    result.Add(new[] { row, column });
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Linear scan of RowRecords for the first record where jny() holds and job() equals id. The
    /// method returns 0 both for a match at index 0 and when nothing matches, so a result of 0
    /// alone does not prove a match.
    /// </summary>
    internal int FindRowIndex(int id)
    {
        for (var index = 0; index < RowRecords.Count; index++)
        {
            var record = new RowRecord((int[])RowRecords[index]);
            if (record.jny() && record.job() == id)
            {
                return index;
            }
        }
        return 0;
    }
    
    internal int Indexat(int row, int column)
    {
        // The row is offset by CellX to index RowRecords, and the key is read four slots past
        // column in that record's raw array. Adding CellX back on return keeps the result in the
        // same coordinates as the row argument. For example, with CellX 3 and row 5 the key comes
        // from RowRecords[2], and a first match at index 0 returns 3. The method returns 0 when no
        // record matches.
        var values = (int[]) this.RowRecords[row - CellX];
        var key = values[column + 4];
        for (var index = 0; index < this.RowRecords.Count; index++)
        {
            var record = new RowRecord((int[])RowRecords[index]);
            if (!record.jnx() || record.jnu[column] != key)
            {
                continue;
            }
            return index + CellX;
        }
        return 0;
    }

    internal GridSnapshot(Workbook2 book)
    {
        CachedIndex = -1;
        AllowFilter = true;
        AllowResize = true;
        AllowMove = true;
        AllowDelete = true;
        Title = RecordTableEnumerator.b("", 10);
        HasValue = true;
        hasChanged = true;
        isDirty = true;
        SelectedIndex = -1;
        Flags = 19;
        Book = book;
        IsCompact = true;
        // Book is assigned before the helper objects are created, so each of them receives a
        // snapshot whose Book is already set.
        Formatter = new CellFormatter(this);
        Layout = new LayoutEngine(this);
        ColumnFinder = new ColumnFinder(this);
        Hyperlinks = new HyperlinkCollection();
        Metrics = new MetricsSink();
        AllowEdit = true;
        AllowSort = true;
        Entries = new CellBlockList(this);
        ConditionalFormats = new ConditionalFormatCollection(this);
    }

    #region 公有属性实现

    [SpecialName]
    internal CellValueObject GetValue()
    {
        // A ValueKind3 entry goes through asnv and a string through asnw, while a CellValueObject
        // is returned as it is. A null entry maps to asnv with kind 0, and any other object maps
        // to asnv with kind 37.
        if (activeEntry is ValueKind3)
            return Book.tbs.lho().swn().asnv((ValueKind3)activeEntry);
        if (activeEntry is string)
            return Book.tbs.lho().swn().asnw((string)activeEntry);
        if (activeEntry is CellValueObject)
            return (CellValueObject)activeEntry;
        if (activeEntry == null)
            return Book.tbs.lho().swn().asnv((ValueKind3)0);
        return Book.tbs.lho().swn().asnv((ValueKind3)37);
    }

    [SpecialName]
    internal void SetValue(CellValueObject value)
    {
        // Unlike SetText and SetKind, this setter leaves HasValue unchanged.
        activeEntry = value;
    }

    [SpecialName]
    public string GetText()
    {
        if (activeEntry == null)
            return null;
        if (activeEntry is string)
            return (string)activeEntry;
        if (activeEntry is CellValueObject)
            return ((CellValueObject)activeEntry).ajhj();
        return RecordUtil.fyx((ValueKind3)activeEntry);
    }

    [SpecialName]
    public void SetText(string text)
    {
        HasValue = true;
        // The text is first converted to a kind, and the kind is stored in place of the text only
        // when it is neither 85 nor 0. After that, GetKind returns the stored kind and GetText
        // returns fyx of it. When the text is kept instead, GetKind reports 85.
        var kind = RecordUtil.fyx(text);
        if (kind != (ValueKind3)85 && kind != (ValueKind3)0)
        {
            activeEntry = kind;
        }
        else
        {
            activeEntry = text;
        }
    }

    [SpecialName]
    public ValueKind3 GetKind()
    {
        if (activeEntry is string)
            return (ValueKind3)85;
        if (activeEntry == null)
            return (ValueKind3)0;
        return (ValueKind3)activeEntry;
    }

    [SpecialName]
    public void SetKind(ValueKind3 kind)
    {
        HasValue = true;
        activeEntry = kind;
    }

    #endregion

    /// <summary>
    /// Each flag test on source gates one copy. Flag 11 gates the group from 12 to 23, flag 1 gates
    /// the border group, and flag 32 gates the group from 33 to 35. Some copies also call
    /// target.anxo with the same flag and others do not.
    /// </summary>
    private void CopyStyle(CellComment target, CellComment source)
    {
        if (source.anxr((ColorIndex2)11))
        {
            if (source.anxr((ColorIndex2)13))
            {
                target.anyr().wwg(source.anyr().wwl(), source.anyr().wxh());
            }
            if (source.anxr((ColorIndex2)12))
            {
                target.anyr().wwn(source.anyr().wxa());
            }
            if (source.anxr((ColorIndex2)16))
            {
                target.anyr().wvr = source.anyr().wvr;
                target.anxo((ColorIndex2)16);
            }
            if (source.anxr((ColorIndex2)18))
            {
                target.anyr().wwl(source.anyr().wwk());
            }
            if (source.anxr((ColorIndex2)17))
            {
                target.anyr().wwn(source.anyr().wwm());
            }
            if (source.anxr((ColorIndex2)19))
            {
                target.anyr().wwg(source.anyr().www());
            }
            if (source.anxr((ColorIndex2)23))
            {
                target.anyr().wwe(source.anyr().wws());
            }
            if (source.anxr((ColorIndex2)20))
            {
                target.anyr().wwm(source.anyr().wwq());
            }
        }
        if (source.anxr((ColorIndex2)1))
        {
            if (source.anxr((ColorIndex2)2))
            {
                // Border flags 2, 3, 4 and 5 map to BorderEdge values 1, 2, 4 and 8 in that order.
                target.anxw().aafu((BorderEdge)1).azts(source.anxw().aafu((BorderEdge)1));
                target.anxo((ColorIndex2)2);
            }
            if (source.anxr((ColorIndex2)3))
            {
                target.anxw().aafu((BorderEdge)2).azts(source.anxw().aafu((BorderEdge)2));
                target.anxo((ColorIndex2)3);
            }
            if (source.anxr((ColorIndex2)4))
            {
                target.anxw().aafu((BorderEdge)4).azts(source.anxw().aafu((BorderEdge)4));
                target.anxo((ColorIndex2)4);
            }
            if (source.anxr((ColorIndex2)5))
            {
                target.anxw().aafu((BorderEdge)8).azts(source.anxw().aafu((BorderEdge)8));
                target.anxo((ColorIndex2)5);
            }
        }
        // Everything after this point belongs to flag 32, so returning here skips only that group.
        if (!source.anxr((ColorIndex2)32))
        {
            return;
        }
        if (source.anxr((ColorIndex2)33))
        {
            target.anxr(source.anxv());
        }
        if (source.anxr((ColorIndex2)34))
        {
            target.anwx = source.anwx;
            target.anxo((ColorIndex2)34);
        }
        // Flag 35 is checked after flag 33, so when 33 was set the fill style tested below is the
        // one just copied from source.
        if (!source.anxr((ColorIndex2)35))
        {
            return;
        }
        // When the target's fill style is 0 or 1, it is forced to 1 and source.anww goes into
        // target.anwx, marked with flag 34 instead of 35. Otherwise anww is copied across and
        // marked with 35.
        if ((int)target.anxv() == 0 || target.anxv() == (FillStyle)1)
        {
            target.anxr((FillStyle)1);
            target.anwx = source.anww;
            target.anxo((ColorIndex2)34);
            return;
        }
        target.anww = source.anww;
        target.anxo((ColorIndex2)35);
    }

    private void ApplySeriesStyle(CellComment target, MergeSource source)
    {
        // The series is looked up with source through the current value's ajhk(). Nothing is
        // copied when no series is found or target is null.
        ChartSeries2 series = GetValue().ajhk().avua(source);
        if (series != null && target != null)
        {
            CopyStyle(target, series.zod());
            return;
        }
        if (series != null)
        {
            target = series.zod();
        }
    }
}

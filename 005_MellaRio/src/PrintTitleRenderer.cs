/*
 * Measures and lays out rectangular cell ranges of the sheet returned by xmf.gvx(), with one
 * method working from the column span xmm..xmn and one from the row span xmk..xml. Each first
 * totals width and height from per-column and per-row sizes scaled by ᜑ, then configures ᜈ, calls
 * ᜁ row by row while adding each row's height into ᜈ.wkr, and finishes with a fixed series of ᜈ
 * calls. ᜈ.ᜯ is true only during that row pass and final series. FlattenGroups lazily walks kb
 * items whose glv holds nested items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial class PrintTitleRenderer : __nb467d377b5dd617bdccac8a2
{
    /// <summary>
    /// Returns a new result object that is also stored in ᜈ.wki, and writes the measured size into
    /// bounds at origin zero.
    /// </summary>
    public __n35e6670774f1adacf1373d72 RenderTitleColumns(ref RectangleF bounds)
    {
        Single width = 0;
        Single height = 0;
        __n35e6670774f1adacf1373d72 result = new __n35e6670774f1adacf1373d72();
        // Counters and bounds are reset first, so every early return leaves bounds at zero width
        // and height.
        ᜈ.wki = result;
        ᜉ = 0;
        ᜊ = 0;
        ᜈ.wkq = 0;
        ᜈ.wkr = 0;
        bounds.Width = 0;
        bounds.Height = 0;

        // A negative column index, or a start column at or beyond ᜮ.ᜁ, yields the empty result
        // without touching ᜈ's range.
        if (xmm < 0 || xmn < 0)
            return result;
        if (xmm >= ᜮ.ᜁ)
            return result;

        for (Int32 column = xmm; column <= xmn; column++)
            width += (Single)(xmf.gvx().ovg(column) * 72 * ᜑ[0]);

        for (Int32 row = ᜮ.sbs; row <= ᜮ.ᜂ; row++)
            height += (Single)(xmf.gvx().ovk(row) * ᜑ[1]);

        // Rows xmk..xml lying outside ᜮ.sbs..ᜮ.ᜂ add extra height, and the first negative row ends
        // the loop.
        for (Int32 row = xmk; row <= xml; row++)
        {
            if (row < 0)
                break;
            if (row < ᜮ.sbs || row > ᜮ.ᜂ)
                height += (Single)(xmf.gvx().ᜇ(row) * 72 * ᜑ[1]);
        }

        ᜈ.wkk = ᜮ.sbs;
        // The range is widened so it covers both ᜮ's span and xmm..xmn, for example Min(3, 1)
        // gives 1.
        ᜈ.wkl = System.Math.Min(ᜮ.ᜁ, xmm);
        ᜈ.wkm = ᜮ.ᜂ;
        ᜈ.wkn = System.Math.Max(ᜮ.ᜃ, xmn);
        ᜈ.ᜟ = xmf.gvx();
        ᜈ.ᜎ();
        ᜈ.ᜂ();
        ᜈ.ᜇ();
        ᜈ.ᜄ();
        ᜈ.ᜯ = true;
        ᜉ = 0;
        ᜊ = 0;
        ᜈ.ᜫ = ᜑ;

        // Rows outside ᜮ.sbs..ᜮ.ᜂ are passed to ᜁ before the inner rows, so ᜈ.wkr accumulates in
        // that order.
        for (Int32 row = xmk; row <= xml; row++)
        {
            if (row < 0)
                break;
            if (row < ᜮ.sbs || row > ᜮ.ᜂ)
            {
                double rowHeight = xmf.gvx().ᜇ(row);
                ᜁ(row, ᜮ.sbs, xmm, ᜮ.ᜂ, xmn);
                ᜈ.wkr += (Single)(rowHeight * 72 * ᜑ[1]);
            }
        }

        for (Int32 row = ᜮ.sbs; row <= ᜮ.ᜂ; row++)
        {
            double rowHeight = xmf.gvx().ᜇ(row);
            ᜁ(row, ᜮ.sbs, xmm, ᜮ.ᜂ, xmn);
            ᜈ.wkr += (Single)(rowHeight * 72 * ᜑ[1]);
        }

        for (Int32 column = xmm; column <= xmn; column++)
            ᜱ.ᜄ.Add(column);

        bounds.X = 0;
        bounds.Y = 0;
        bounds.Width = width;
        bounds.Height = height;
        // The range is built only after the row pass and takes its bounds from ᜈ.wkk through
        // ᜈ.wkn.
        sprḫ range = new sprḫ(ᜈ.wkk, ᜈ.wkl, ᜈ.wkm, ᜈ.wkn);
        this.ᜀ(range, true);
        ᜈ.ᜀ(ᜊ, ᜉ, this);
        ᜈ.ᜁ(ᜊ, ᜉ, this);
        ᜈ.ᜈ();
        ᜈ.ᜏ();
        ᜈ.ᜁ(0, 0);
        ᜈ.ᜌ();
        ᜈ.ᜯ = false;
        return result;
    }

    /// <summary>
    /// Mirrors RenderTitleColumns with the roles swapped: rows xmk..xml decide the early return,
    /// and width spans ᜮ.ᜁ..ᜮ.ᜃ plus columns xmm..xmn.
    /// </summary>
    public __n35e6670774f1adacf1373d72 RenderTitleRows(ref RectangleF bounds)
    {
        Single width = 0;
        Single height = 0;
        __n35e6670774f1adacf1373d72 result = new __n35e6670774f1adacf1373d72();
        ᜈ.wki = result;
        ᜉ = 0;
        ᜊ = 0;
        ᜈ.wkq = 0;
        ᜈ.wkr = 0;
        bounds.Width = 0;
        bounds.Height = 0;

        if (xmk < 0 || xml < 0)
            return result;
        if (xmk >= ᜮ.sbs)
            return result;

        for (Int32 column = ᜮ.ᜁ; column <= ᜮ.ᜃ; column++)
            width += (Single)(xmf.gvx().ovg(column) * 72 * ᜑ[0]);

        for (Int32 column = xmm; column <= xmn; column++)
        {
            if (column < 0)
                break;
            width += (Single)(xmf.gvx().ovg(column) * 72 * ᜑ[0]);
        }

        for (Int32 row = xmk; row <= xml; row++)
        {
            if (row < 0)
                break;
            height += (Single)(xmf.gvx().ᜇ(row) * 72 * ᜑ[1]);
        }

        bounds.X = 0;
        bounds.Y = 0;
        bounds.Width = width;
        bounds.Height = height;
        // For example, xmk 0 and ᜮ.sbs 4 give a start row of 0.
        ᜈ.wkk = System.Math.Min(xmk, ᜮ.sbs);
        ᜈ.wkl = ᜮ.ᜁ;
        ᜈ.wkm = System.Math.Max(xml, ᜮ.ᜂ);
        ᜈ.wkn = ᜮ.ᜃ;
        ᜈ.ᜟ = xmf.gvx();
        ᜈ.ᜎ();
        ᜈ.ᜂ();
        ᜈ.ᜇ();
        ᜈ.ᜄ();
        ᜊ = 0;
        ᜉ = 0;
        ᜈ.ᜫ = ᜑ;
        ᜈ.ᜯ = true;

        // Each row index is recorded in ᜱ.ᜅ before it is passed to ᜁ.
        for (Int32 row = xmk; row <= xml; row++)
        {
            double rowHeight = xmf.gvx().ᜇ(row);
            ᜱ.ᜅ.Add(row);
            ᜁ(row, xmk, ᜮ.ᜁ, xml, ᜮ.ᜃ);
            ᜈ.wkr += (Single)(rowHeight * 72 * ᜑ[1]);
        }

        bounds.Width = width;
        bounds.Height = height;
        sprḫ range = new sprḫ(ᜈ.wkk, ᜈ.wkl, ᜈ.wkm, ᜈ.wkn);
        this.ᜀ(range, true);
        ᜈ.ᜀ(ᜊ, ᜉ, this);
        ᜈ.ᜁ(ᜊ, ᜉ, this);
        ᜈ.ᜈ();
        ᜈ.ᜏ();
        ᜈ.ᜁ(0, 0);
        ᜈ.ᜌ();
        ᜈ.ᜯ = false;
        return result;
    }

    public __n7b7094ed77a8b52877bc6355 CreateSettings()
    {
        __n7b7094ed77a8b52877bc6355 settings = new __n7b7094ed77a8b52877bc6355(xmh.ifz);
        return settings;
    }

    /// <summary>
    /// Each element is cast to kb, so a non-kb element throws InvalidCastException, and the
    /// recursion is lazy, so its effects happen only during enumeration.
    /// </summary>
    private IEnumerable<kb> FlattenGroups(IEnumerable items)
    {
        foreach (kb item in items)
        {
            // An item with a null glv, an empty one or one holding a single entry is yielded
            // itself and not expanded.
            if (item.glv == null || item.glv.Count <= 1)
            {
                yield return item;
            }
            else
            {
                xmz = item;
                foreach (kb child in item.glv)
                {
                    // Each child's four values are offset by its parent's, for example a parent
                    // ᜎ() of 10 and a child ᜎ() of 5 give 15.
                    child.ᜀ(item.ᜎ() + child.ᜎ(), item.ᜌ() + child.ᜌ(), item.ᜃ() + child.ᜃ(), item.ᜆ() + child.ᜆ());
                }
                foreach (kb nested in FlattenGroups(item.glv))
                {
                    yield return nested;
                }
            }
        }
    }
}

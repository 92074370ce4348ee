/*
 * Builds and returns a fully populated sprᱤ for one row and column position, reading its record
 * from xmn.ᜄ and layering several sources onto it in order: record flags, the first covering sprḩ
 * area from xmc, the first matching range from xly.gwb(), and a conditional bfe from xly.gvv(). A
 * switch on the style's bwl value then picks the bwl stored on the cell. Finally a list of yy runs
 * is built or taken from the record, and their measured widths are summed into the cell. The
 * second method takes the same bounds but has an empty body.
 */
using System;
using System.Collections;

internal partial class spr᩺ : __n208eb1d30645b263f7582b5b {
    private sprᱤ ᜀ(int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn) {
        sprᱤ cell = new sprᱤ(row, column);
        abs record = xmn.ᜄ(row, column);
        if (record != null) {
            if (record.ᜉ()) {
                cell.ᜃ(1);
            }
            cell.ᜁ(record.kcl() == xk.ᜄ || record.kcl() == xk.ᜅ);
            cell.ᜀ(record.kck());
        }
        cell.ᜄ(xly.gvt());
        cell.ᜀ(record);
        if (ᜟ != null && ᜟ.ContainsValue(record)) {
            cell.ᜀ("" + xly.gwm() + "" + row + "" + column);
            if (cell.ᜌ() != null && cell.ᜌ().Length > 0) {
                int pageIndex = ᜀ(ᜭ, cell);
                // Converts centimetres to points at 72 points per 2.54 cm, so 2.54 becomes 72.
                float leftMargin = (float)(xma.ifs / 2.5399999618530273 * 72.0);
                float topMargin = (float)(xma.ift / 2.5399999618530273 * 72.0);
                // The entry is keyed by cell.vgj() and stores the page index from ᜀ(ᜭ, cell) with
                // two offsets relative to that page's ifr origin. The second offset is flipped
                // against ᜬ[1].
                ᜡ[cell.vgj()] = pageIndex + "" + (leftMargin + ᜈ.wkj - ((ui)ᜭ[pageIndex]).ifr.X) + "" + (float)(ᜬ[1] - (ᜈ.wkk + topMargin - ((ui)ᜭ[pageIndex]).ifr.Y));
            }
        }
        if (xmc != null)
        {
            foreach (sprḩ area in xmc)
            {
                // Areas that do not cover the position are skipped. Rows run from sbm to ᜂ and
                // columns from ᜁ to ᜃ, inclusive.
                if (row < area.sbm || row > area.ᜂ || column < area.ᜁ || column > area.ᜃ)
                {
                    continue;
                }
                cell.ᜀ(area);
                cell.ᜀ(true);
                // A covered position is returned early, flagged through ᜂ(true), unless its row is
                // the area's top row or firstRow and its column is the area's left column or
                // firstColumn. Only that anchor position goes on to get a span and styling.
                if ((row != area.sbm && row != firstRow) || (column != area.ᜁ && column != firstColumn))
                {
                    cell.ᜂ(true);
                    return cell;
                }
                // If the area reaches outside firstRow..lastRow, its rows are clamped to xmd..xme
                // and the area's own columns are used. Otherwise the passed bounds are used.
                if (area.sbm > lastRow || area.sbm < firstRow || area.ᜂ > lastRow || area.ᜂ < firstRow)
                {
                    int startRow = Math.Max(xmd, area.sbm);
                    int endRow = Math.Min(xme, area.ᜂ);
                    cell.ᜀ(anf.ᜀ(xmn, startRow, area.ᜁ, endRow, area.ᜃ, area));
                }
                else
                {
                    cell.ᜀ(anf.ᜀ(xmn, firstRow, firstColumn, lastRow, lastColumn, area));
                }
                cell.ᜁ(0);
                // Counts the columns from this one to the area's right edge where xmn.ᜑ returns
                // nonzero. For columns 2..4 with one zero, the count is 2. The row loop below
                // counts rows the same way with xmn.ᜅ.
                for (int col = column; col <= area.ᜃ; col++)
                {
                    if (xmn.ᜑ(col) != 0)
                    {
                        cell.ᜁ(cell.vgm() + 1);
                    }
                }
                cell.ᜀ(0);
                for (int r = row; r <= area.ᜂ; r++)
                {
                    if (xmn.ᜅ(r) != 0)
                    {
                        cell.ᜀ(cell.vgl() + 1);
                    }
                }
                // Only the first covering area in xmc is applied.
                break;
            }
        }
        for (int index = 0; index < xly.gwb().Count; index++)
        {
            // The first range in xly.gwb() that contains the position is attached, and later
            // ranges are ignored.
            aqd range = xly.gwb().ᜁ(index).ᜄ();
            if (row >= range.nwb && row <= range.ᜁ && column >= range.ᜂ && column <= range.ᜃ)
            {
                cell.ᜀ(xly.gwb().ᜁ(index));
                break;
            }
        }
        // Falls back to building a bfe from the record and position when neither an area nor a
        // range supplied one.
        if (cell.ᜑ() == null)
        {
            cell.ᜀ(anf.ᜀ(xmn, record, row, column, ᜐ, ᜮ));
        }
        if (xly.gvv() != null && xly.gvv().Count > 0)
        {
            // Any exception while applying the conditional format is swallowed, so the cell keeps
            // the bfe it already had.
            try
            {
                bfe format = xly.gvv().ᜀ(row, column);
                if (format != null)
                {
                    // A new bfe is created, given the current one through ᜀ, and set on the cell
                    // before the format is applied. The format is therefore applied to the new
                    // object.
                    bfe style = new bfe(xlz.oku());
                    style.ᜀ(cell.ᜑ());
                    cell.ᜀ(style);
                    sprὃ.ᜀ(cell.ᜑ(), format, xlz.oku().jva());
                }
            }
            catch
            {
            }
        }
        if (record != null)
        {
            asu value = record.ᜀ(xmp);
            // The value's ᜄ() is applied to the style's spv() only when atd.ᜅ returns false for
            // it.
            if (!atd.ᜅ(value.ᜄ()))
            {
                cell.ᜑ().spv().ᜀ(value.ᜄ());
            }
        }
        if (record != null && xly.gvj != null && xly.gvj.Count > 0)
        {
            sprỦ result = sprὃ.ᜀ(xly, record, cell.ᜑ(), true);
            cell.ᜀ(result.ᜁ);
            cell.vfb = result.ᜂ;
        }
        if (cell.ᜠ())
        {
            ne valueType = record.kck();
            // Maps the style's bwl to the value stored through cell.ᜁ. For bwl.ᜅ, the choice
            // depends on the record's ne type.
            switch (cell.ᜑ().ᜟ())
            {
                case bwl.ᜁ:
                case bwl.ᜃ:
                    cell.ᜁ(bwl.ᜁ);
                    break;
                case bwl.ᜂ:
                    cell.ᜁ(bwl.ᜁ);
                    cell.ᜃ(true);
                    break;
                case bwl.ᜅ:
                    switch (valueType)
                    {
                        case ne.ᜀ:
                            cell.ᜁ(bwl.ᜁ);
                            break;
                        case ne.ᜁ:
                            cell.ᜁ(bwl.ᜈ);
                            break;
                        case ne.ᜄ:
                            // A ᜱ() of 49 skips the formatter and selects bwl.ᜇ. Otherwise the
                            // formatter's out flag chooses: true gives bwl.ᜇ and false gives
                            // bwl.ᜈ.
                            if (cell.ᜑ().ᜱ() != 49)
                            {
                                bool formatted = false;
                                cell.ᜀ(anf.ᜀ(record.ᝆ(), xmn.ᜑ(record.ᜧ()), cell.ᜑ(), cell.ᜑ().spv(), out formatted));
                                if (formatted)
                                {
                                    cell.ᜁ(bwl.ᜇ);
                                }
                                else
                                {
                                    cell.ᜁ(bwl.ᜈ);
                                }
                            }
                            else
                            {
                                cell.ᜁ(bwl.ᜇ);
                            }
                            break;
                        case ne.ᜅ:
                            if (record == null || !bhp.ᜀ(record.ᜪ()))
                            {
                                cell.ᜁ(bwl.ᜇ);
                            }
                            else
                            {
                                cell.ᜁ(bwl.ᜈ);
                            }
                            break;
                        default:
                            cell.ᜁ(bwl.ᜁ);
                            break;
                    }
                    break;
                case bwl.ᜆ:
                    cell.ᜁ(bwl.ᜆ);
                    break;
                case bwl.ᜇ:
                    // A nonzero ᜮ() clears the text and sets the size scaled by 72/96, so 96
                    // becomes 72. It also adds the unscaled amount to cell.ᜋ().
                    if (cell.ᜑ().ᜮ() != 0)
                    {
                        cell.ᜁ("");
                        cell.ᜀ(72f * (float)anf.ᜀ(cell.ᜑ().ᜮ(), ᜐ.spv(), ᜑ[1]) / 96f);
                        cell.ᜂ(cell.ᜋ() + (int)anf.ᜀ(cell.ᜑ().ᜮ(), ᜐ.spv(), 1.0));
                    }
                    cell.ᜁ(bwl.ᜇ);
                    break;
                case bwl.ᜈ:
                    if (cell.ᜑ().ᜮ() != 0)
                    {
                        cell.ᜁ("");
                        cell.ᜀ(72f * (float)anf.ᜀ(cell.ᜑ().ᜮ(), ᜐ.spv(), ᜑ[1]) / 96f);
                        cell.ᜂ(cell.ᜋ() + (int)anf.ᜀ(cell.ᜑ().ᜮ(), ᜐ.spv(), 1.0));
                    }
                    else if (valueType == ne.ᜄ)
                    {
                        bool formatted = false;
                        cell.ᜀ(anf.ᜀ(record.ᝆ(), xmn.ᜑ(record.ᜧ()), cell.ᜑ(), cell.ᜑ().spv(), out formatted));
                        if (formatted)
                        {
                            cell.ᜁ(bwl.ᜇ);
                        }
                        else
                        {
                            cell.ᜁ(bwl.ᜈ);
                        }
                    }
                    else if (valueType == ne.ᜅ)
                    {
                        bool formatted = false;
                        cell.ᜀ(anf.ᜀ(xmn.ᜑ(record.ᜧ()), cell.ᜑ(), cell.ᜑ().spv(), out formatted));
                        if (formatted)
                        {
                            cell.ᜁ(bwl.ᜇ);
                        }
                        else
                        {
                            cell.ᜁ(bwl.ᜈ);
                        }
                    }
                    // This final assignment applies after every branch above, so the case always
                    // ends with bwl.ᜈ.
                    cell.ᜁ(bwl.ᜈ);
                    break;
            }
        }
        // Both fields stay null when the style's ᜁ() is null.
        cell.vfg = ((cell.ᜑ().ᜁ() == null) ? null : cell.ᜑ().ᜑ().ᜀ(sprᠽ.ᜂ));
        cell.vfh = ((cell.ᜑ().ᜁ() == null) ? null : cell.ᜑ().ᜑ().ᜀ(sprᠽ.ᜁ));
        if (cell.ᜑ().spx() && cell.ᜠ())
        {
            cell.ᜑ().ᜈ(false);
        }
        if (cell.vgj() != null)
        {
            // A negative value with type ne.ᜁ gets a single run, whose text anf.ᜀ builds using the
            // '#' character. That text is also stored in vfz.
            if (cell.vgj().kck() == ne.ᜁ && cell.vgj().ᝆ() < 0.0)
            {
                cell.ᜀ(new ArrayList());
                yy run = new yy();
                run.ᜁ = cell.ᜑ().spv();
                run.jhn = anf.ᜀ(xmn.ᜑ(cell.ᜊ()), '#', cell.ᜑ().spv());
                cell.ᜀ().Add(run);
                cell.vfz = run.jhn;
            }
            else if (cell.vgj().ᜪ().Length != 0)
            {
                // Otherwise the runs come from the record's ᜨ(), and ᜂ(cell) is called only when
                // there is at least one run.
                cell.ᜀ(cell.vgj().ᜨ());
                if (cell.ᜀ().Count > 0)
                {
                    ᜂ(cell);
                }
            }
        }
        // Without a run list nothing is measured, and cell.ᜋ() keeps whatever the ᜮ() branch
        // added.
        if (cell.ᜀ() == null)
        {
            return cell;
        }
        // cell.ᜃ() is appended after the runs, or put first when the chosen bwl is bwl.ᜇ.
        if (cell.ᜃ() != null && cell.ᜑ() != null && (cell.ᜑ().ᜟ() == bwl.ᜅ || (cell.ᜑ().ᜟ() == bwl.ᜈ && !cell.ᜑ().spx())))
        {
            if (cell.vgi() != bwl.ᜇ)
            {
                cell.ᜀ().Add(cell.ᜃ());
            }
            else
            {
                cell.ᜀ().Insert(0, cell.ᜃ());
            }
        }
        // The first run's ᜃ() value is saved before the two calls that reset its ᜁ, then restored.
        // Without this, those calls would replace it.
        if (cell.ᜅ() == -1 && cell.ᜀ().Count == 1)
        {
            yy firstRun = (yy)cell.ᜀ()[0];
            string oldItemText = firstRun.ᜁ.ᜃ();
            firstRun.ᜁ.ᜀ(cell.ᜑ().spv());
            firstRun.ᜁ.ᜀ(anf.ᜀ(cell.ᜑ(), cell.ᜑ().spv(), record));
            firstRun.ᜁ.ᜃ(oldItemText);
        }
        foreach (yy item in cell.ᜀ())
        {
            if (cell.vgj() != null && cell.vgj().kck() == ne.ᜄ)
            {
                item.ᜁ.ᜀ(cell.ᜑ().spv().lhx());
            }
            // Each run's ᜂ is measured and added to cell.ᜋ(). Runs of 10 and 15 added to a
            // starting value of 0 give 25.
            item.ᜂ = anf.ᜀ(item.jhn, item.ᜁ, 1.0);
            cell.ᜂ(cell.ᜋ() + item.ᜂ);
        }
        return cell;
    }

    private void ᜀ(sprᱤ cell, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
    }
}

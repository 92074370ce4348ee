/*
 * Builds the per-cell print layout object for one cell of a print range, given the cell's row and
 * column and the first and last rows and columns of that range. The method reads the cell and
 * resolves the merged area and data range that contain it. It then settles the style: a base
 * style, then conditional formatting, then font and table style. From that style it picks the
 * horizontal alignment. Last it gathers the text lines and adds their measured widths into the
 * object. The style must be resolved before the later steps, because they all read it back through
 * cellStylesInfo.ᜑ().
 */
using System;
using System.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class spr᩻ : __nb467d377b5dd617bdccac8a2
{
    /// <summary>
    /// Builds the print information of a cell
    /// </summary>
    private sprᱢ CreateCellInfo(int iRow, int iColumn, int iFirstRow, int iFirstCell, int iLastRow, int iLastCell)
    {
        int stringKey = 19;
        // The object is created even when the cell is null, so callers always get a result for
        // empty positions; only the flags on the following lines depend on a real cell.
        sprᱢ cellStylesInfo = new sprᱢ(iRow, iColumn);
        abl cell = xmu.ᜄ(iRow, iColumn);

        if (cell != null)
        {
            if (cell.ᜉ())
            {
                cellStylesInfo.ᜃ(1);
            }
            // The flag is set only when kcs() returns xe.ᜄ or xe.ᜅ.
            cellStylesInfo.ᜁ(cell.kcs() == xe.ᜄ || cell.kcs() == xe.ᜅ);
            cellStylesInfo.ᜀ(cell.kcr());
        }
        cellStylesInfo.ᜄ(xmf.gwb());
        cellStylesInfo.ᜀ(cell);

        // Only cells held as values in ᜟ get an identifying key, built from the same separator
        // string placed between the gwu() value, the row and the column.
        if (ᜟ != null && ᜟ.ContainsValue(cell))
        {
            cellStylesInfo.ᜀ(string.Concat(new object[]
            {
                RecordTableEnumerator.b("", stringKey),
                xmf.gwu(),
                RecordTableEnumerator.b("", stringKey),
                iRow,
                RecordTableEnumerator.b("", stringKey),
                iColumn
            }));

            if (cellStylesInfo.ᜌ() != null && cellStylesInfo.ᜌ().Length > 0)
            {
                int index = ᜀ(ᜭ, cellStylesInfo);
                // The values are divided by 2.54 and multiplied by 72, which converts centimetres
                // to points; for example, 2.54 gives 72.
                float left = (float)(xmh.iga / 2.5399999618530273 * 72d);
                float top = (float)(xmh.igb / 2.5399999618530273 * 72d);
                // The entry is keyed by the cell and holds the index found in ᜭ, an X offset and a
                // Y offset. The Y offset is measured down from ᜬ[1], so it runs opposite to the
                // summed top position.
                ᜡ[cellStylesInfo.vgo()] = string.Concat(new object[]
                {
                    index,
                    RecordTableEnumerator.b("", stringKey),
                    left + ᜈ.wkq - ((ug)ᜭ[index]).ifz.X,
                    RecordTableEnumerator.b("", stringKey),
                    (float)(ᜬ[1] - (ᜈ.wkr + top - ((ug)ᜭ[index]).ifz.Y))
                });
            }
        }

        // Merged area that holds the cell
        if (xmj != null)
        {
            // The loop stops at the first merged area whose row span sbs..ᜂ and column span ᜁ..ᜃ
            // both contain the cell, so any later overlapping areas are ignored.
            foreach (sprḫ merged in xmj)
            {
                if (iRow < merged.sbs || iRow > merged.ᜂ || iColumn < merged.ᜁ || iColumn > merged.ᜃ)
                {
                    continue;
                }

                cellStylesInfo.ᜀ(merged);
                cellStylesInfo.ᜀ(true);

                // A covered cell is flagged and returned early unless it sits on the area's top
                // row or the range's first row, and on its left column or the range's first
                // column. For example, with an area spanning rows 2 to 6 and iFirstRow 4, cell
                // (4,1) goes on, while cell (5,1) returns here.
                if ((iRow != merged.sbs && iRow != iFirstRow) || (iColumn != merged.ᜁ && iColumn != iFirstCell))
                {
                    cellStylesInfo.ᜂ(true);
                    return cellStylesInfo;
                }

                // If the area's rows run past the print range on either side, its rows are clipped
                // with Math.Max(xmk, sbs) and Math.Min(xml, ᜂ); otherwise the print range bounds
                // themselves are passed.
                if (merged.sbs > iLastRow || merged.sbs < iFirstRow || merged.ᜂ > iLastRow || merged.ᜂ < iFirstRow)
                {
                    int iLeftAddsList1 = Math.Max(xmk, merged.sbs);
                    int iRightAddsList1 = Math.Min(xml, merged.ᜂ);
                    cellStylesInfo.ᜀ(amv.ᜀ(xmu, iLeftAddsList1, merged.ᜁ, iRightAddsList1, merged.ᜃ, merged));
                }
                else
                {
                    cellStylesInfo.ᜀ(amv.ᜀ(xmu, iFirstRow, iFirstCell, iLastRow, iLastCell, merged));
                }

                cellStylesInfo.ᜁ(0);
                // The counter read by vgr() is reset and then increased once for each column, from
                // this cell to the area's right edge, where xmu.ᜑ returns nonzero.
                for (int column = iColumn; column <= merged.ᜃ; column++)
                {
                    if (xmu.ᜑ(column) != 0)
                    {
                        cellStylesInfo.ᜁ(cellStylesInfo.vgr() + 1);
                    }
                }

                cellStylesInfo.ᜀ(0);
                // In the same way, the counter read by vgq() counts the rows down to the area's
                // bottom where xmu.ᜅ is nonzero; for example, rows 3 to 5 with only row 4 at zero
                // give 2.
                for (int row = iRow; row <= merged.ᜂ; row++)
                {
                    if (xmu.ᜅ(row) != 0)
                    {
                        cellStylesInfo.ᜀ(cellStylesInfo.vgq() + 1);
                    }
                }
                break;
            }
        }

        // The first data range whose bounds contain the cell supplies the style; the fallback on
        // the next lines builds one only when no range matched.
        for (int i = 0; i < xmf.gwj().Count; i++)
        {
            apx range = xmf.gwj().ᜁ(i).ᜄ();
            if (iRow >= range.nwh && iRow <= range.ᜁ && iColumn >= range.ᜂ && iColumn <= range.ᜃ)
            {
                cellStylesInfo.ᜀ(xmf.gwj().ᜁ(i));
                break;
            }
        }

        if (cellStylesInfo.ᜑ() == null)
        {
            cellStylesInfo.ᜀ(amv.ᜀ(xmu, cell, iRow, iColumn, ᜐ, ᜮ));
        }

        // Conditional formatting
        if (xmf.gwd() != null && xmf.gwd().Count > 0)
        {
            try
            {
                bff conditionalFormat = xmf.gwd().ᜀ(iRow, iColumn);
                if (conditionalFormat != null)
                {
                    // A new bff is given the current style and installed before the conditional
                    // format is applied to it. An exception anywhere in this block ends it without
                    // reaching the caller.
                    bff format = new bff(xmg.ola());
                    format.ᜀ(cellStylesInfo.ᜑ());
                    cellStylesInfo.ᜀ(format);
                    sprὂ.ᜀ(cellStylesInfo.ᜑ(), conditionalFormat, xmg.ola().jvh());
                }
            }
            catch
            {
            }
        }

        if (cell != null)
        {
            asn fontInfo = cell.ᜀ(xmw);
            if (!asw.ᜅ(fontInfo.ᜄ()))
            {
                cellStylesInfo.ᜑ().sqa().ᜀ(fontInfo.ᜄ());
            }
        }

        if (cell != null && xmf.gvr != null && xmf.gvr.Count > 0)
        {
            sprụ tableStyle = sprὂ.ᜀ(xmf, cell, cellStylesInfo.ᜑ(), true);
            cellStylesInfo.ᜀ(tableStyle.ᜁ);
            cellStylesInfo.vfg = tableStyle.ᜂ;
        }

        // Horizontal alignment
        if (cellStylesInfo.ᜠ())
        {
            nf valueType = cell.kcr();
            // The alignment stored on the object is derived from the style's alignment; several
            // style values collapse to bwj.ᜁ, and bwj.ᜂ also sets an extra flag.
            switch (cellStylesInfo.ᜑ().ᜟ())
            {
                case bwj.ᜁ:
                case bwj.ᜃ:
                    cellStylesInfo.ᜁ(bwj.ᜁ);
                    break;
                case bwj.ᜂ:
                    cellStylesInfo.ᜁ(bwj.ᜁ);
                    cellStylesInfo.ᜃ(true);
                    break;
                case bwj.ᜅ:
                    // For the bwj.ᜅ style value, the value type chooses the alignment;
                    // numeric-looking results from amv.ᜀ give bwj.ᜇ, and the rest give bwj.ᜈ.
                    switch (valueType)
                    {
                        case nf.ᜀ:
                            cellStylesInfo.ᜁ(bwj.ᜁ);
                            break;
                        case nf.ᜁ:
                            cellStylesInfo.ᜁ(bwj.ᜈ);
                            break;
                        case nf.ᜄ:
                            if (cellStylesInfo.ᜑ().ᜱ() == 49)
                            {
                                cellStylesInfo.ᜁ(bwj.ᜇ);
                            }
                            else
                            {
                                bool numeric = false;
                                cellStylesInfo.ᜀ(amv.ᜀ(cell.ᝆ(), xmu.ᜑ(cell.ᜧ()), cellStylesInfo.ᜑ(), cellStylesInfo.ᜑ().sqa(), out numeric));
                                cellStylesInfo.ᜁ(numeric ? bwj.ᜇ : bwj.ᜈ);
                            }
                            break;
                        case nf.ᜅ:
                            cellStylesInfo.ᜁ(cell != null && bhq.ᜀ(cell.ᜪ()) ? bwj.ᜈ : bwj.ᜇ);
                            break;
                        default:
                            cellStylesInfo.ᜁ(bwj.ᜁ);
                            break;
                    }
                    break;
                case bwj.ᜆ:
                    cellStylesInfo.ᜁ(bwj.ᜆ);
                    break;
                case bwj.ᜇ:
                    // A nonzero indent adds an offset in points, scaled by 72 over 96 from a 96
                    // per inch pixel measure. It also raises the width total read by ᜋ(), which
                    // the line widths later build on.
                    if (cellStylesInfo.ᜑ().ᜮ() != 0)
                    {
                        cellStylesInfo.ᜁ(RecordTableEnumerator.b("", stringKey));
                        cellStylesInfo.ᜀ(72f * (float)amv.ᜀ(cellStylesInfo.ᜑ().ᜮ(), ᜐ.sqa(), ᜑ[1]) / 96f);
                        cellStylesInfo.ᜂ(cellStylesInfo.ᜋ() + (int)amv.ᜀ(cellStylesInfo.ᜑ().ᜮ(), ᜐ.sqa(), 1d));
                    }
                    cellStylesInfo.ᜁ(bwj.ᜇ);
                    break;
                case bwj.ᜈ:
                    if (cellStylesInfo.ᜑ().ᜮ() != 0)
                    {
                        cellStylesInfo.ᜁ(RecordTableEnumerator.b("", stringKey));
                        cellStylesInfo.ᜀ(72f * (float)amv.ᜀ(cellStylesInfo.ᜑ().ᜮ(), ᜐ.sqa(), ᜑ[1]) / 96f);
                        cellStylesInfo.ᜂ(cellStylesInfo.ᜋ() + (int)amv.ᜀ(cellStylesInfo.ᜑ().ᜮ(), ᜐ.sqa(), 1d));
                    }
                    else if (valueType == nf.ᜄ)
                    {
                        bool numeric = false;
                        cellStylesInfo.ᜀ(amv.ᜀ(cell.ᝆ(), xmu.ᜑ(cell.ᜧ()), cellStylesInfo.ᜑ(), cellStylesInfo.ᜑ().sqa(), out numeric));
                        cellStylesInfo.ᜁ(numeric ? bwj.ᜇ : bwj.ᜈ);
                    }
                    else if (valueType == nf.ᜅ)
                    {
                        bool numeric = false;
                        cellStylesInfo.ᜀ(amv.ᜀ(xmu.ᜑ(cell.ᜧ()), cellStylesInfo.ᜑ(), cellStylesInfo.ᜑ().sqa(), out numeric));
                        cellStylesInfo.ᜁ(numeric ? bwj.ᜇ : bwj.ᜈ);
                    }
                    cellStylesInfo.ᜁ(bwj.ᜈ);
                    break;
            }
        }

        // Both values stay null when ᜑ().ᜁ() is null, and are otherwise looked up from ᜑ().ᜑ().
        cellStylesInfo.vfl = cellStylesInfo.ᜑ().ᜁ() == null ? null : cellStylesInfo.ᜑ().ᜑ().ᜀ(sprᡁ.ᜂ);
        cellStylesInfo.vfm = cellStylesInfo.ᜑ().ᜁ() == null ? null : cellStylesInfo.ᜑ().ᜑ().ᜀ(sprᡁ.ᜁ);

        if (cellStylesInfo.ᜑ().sqc() && cellStylesInfo.ᜠ())
        {
            cellStylesInfo.ᜑ().ᜈ(false);
        }

        // Text lines
        if (cellStylesInfo.vgo() != null)
        {
            // A value of type nf.ᜁ below zero is shown as a single line built from the '#'
            // character, and that text is also kept in vge.
            if (cellStylesInfo.vgo().kcr() == nf.ᜁ && cellStylesInfo.vgo().ᝆ() < 0d)
            {
                cellStylesInfo.ᜀ(new ArrayList());
                yr line = new yr();
                line.ᜁ = cellStylesInfo.ᜑ().sqa();
                line.jhv = amv.ᜀ(xmu.ᜑ(cellStylesInfo.ᜊ()), '#', cellStylesInfo.ᜑ().sqa());
                cellStylesInfo.ᜀ().Add(line);
                cellStylesInfo.vge = line.jhv;
            }
            else if (cellStylesInfo.vgo().ᜪ().Length != 0)
            {
                cellStylesInfo.ᜀ(cellStylesInfo.vgo().ᜨ());
                if (cellStylesInfo.ᜀ().Count > 0)
                {
                    ᜂ(cellStylesInfo);
                }
            }
        }

        // Without a line list there is nothing to measure, so the cell is returned with only its
        // style and placement filled in.
        if (cellStylesInfo.ᜀ() == null)
        {
            return cellStylesInfo;
        }

        // The extra line from ᜃ() goes first when the chosen alignment is bwj.ᜇ, and last
        // otherwise.
        if (cellStylesInfo.ᜃ() != null && cellStylesInfo.ᜑ() != null
            && (cellStylesInfo.ᜑ().ᜟ() == bwj.ᜅ || (cellStylesInfo.ᜑ().ᜟ() == bwj.ᜈ && !cellStylesInfo.ᜑ().sqc())))
        {
            if (cellStylesInfo.vgn() == bwj.ᜇ)
            {
                cellStylesInfo.ᜀ().Insert(0, cellStylesInfo.ᜃ());
            }
            else
            {
                cellStylesInfo.ᜀ().Add(cellStylesInfo.ᜃ());
            }
        }

        // For a single line, the style's font settings replace the line's font, and then the font
        // name saved beforehand is written back, so only that name survives from the original.
        if (cellStylesInfo.ᜅ() == -1 && cellStylesInfo.ᜀ().Count == 1)
        {
            yr line = (yr)cellStylesInfo.ᜀ()[0];
            string fontName = line.ᜁ.ᜃ();
            line.ᜁ.ᜀ(cellStylesInfo.ᜑ().sqa());
            line.ᜁ.ᜀ(amv.ᜀ(cellStylesInfo.ᜑ(), cellStylesInfo.ᜑ().sqa(), cell));
            line.ᜁ.ᜃ(fontName);
        }

        foreach (yr line in cellStylesInfo.ᜀ())
        {
            if (cellStylesInfo.vgo() != null && cellStylesInfo.vgo().kcr() == nf.ᜄ)
            {
                line.ᜁ.ᜀ(cellStylesInfo.ᜑ().sqa().lid());
            }
            // Each line's measured width is stored on the line and added to the total read by ᜋ(),
            // so the total ends as any indent plus the sum of all line widths.
            line.ᜂ = amv.ᜀ(line.jhv, line.ᜁ, 1d);
            cellStylesInfo.ᜂ(cellStylesInfo.ᜋ() + line.ᜂ);
        }

        return cellStylesInfo;
    }

    private void PrepareMergedCells(sprᱢ cellStylesInfo, int iFirstRow, int iFirstCell, int iLastRow, int iLastCell)
    {
    }
}

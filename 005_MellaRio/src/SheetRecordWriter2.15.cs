internal partial class SheetRecordWriter2
{
    /// <summary>
    /// Builds a list of int[2] pairs, row first and column second, for the given format and returns
    /// it, possibly empty. The branch is picked first by format.Category() (6, 5, 4, 3) and only
    /// then by the wrapped, merged, hidden and locked flags. Every point is derived from the bounds
    /// on this.atos, and some are shifted by format fields. The list is new on each call, and
    /// helper methods append to it.
    /// </summary>
    private System.Collections.ArrayList CollectBorderPoints(ExtendedFormat format)
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        int category = format.Category();
        if (category == 6)
        {
            if (format.IsPivot())
            {
                // A HorizontalAlign of 255 falls back to the single point (fyl, fyo). Otherwise
                // there is one point per column from HorizontalAlign through aonk, each shifted by
                // fyr + gbd().aqsf(). For example, with HorizontalAlign 0, aonk 2, fyr 3 and aqsf
                // 1, the columns are 4, 5 and 6. If aonk is below HorizontalAlign, nothing is
                // added.
                if (format.HorizontalAlign != 255)
                {
                    for (int col = format.HorizontalAlign; col <= format.aonk; col++)
                    {
                        list.Add(new int[2] {
                            this.atos.fyl,
                            this.atos.fyr + this.atos.gbd().aqsf() + col
                        });
                    }
                }
                else
                {
                    list.Add(new int[2] {
                        this.atos.fyl,
                        this.atos.fyo
                    });
                }
            }
            else
            {
                // A non-pivot format covers row fyl from column fyr + gbd().aqsf() through fyo
                // inclusive. If the start column is past fyo, nothing is added.
                for (int col = this.atos.fyr + this.atos.gbd().aqsf(); col <= this.atos.fyo; col++)
                {
                    list.Add(new int[2] {
                        this.atos.fyl,
                        col
                    });
                }
            }
        }
        else if (category == 5)
        {
            // Only outline levels 1, 2 and 4 add a point, so any other level returns an empty list
            // for category 5.
            int level = format.OutlineLevel();
            if (level == 1)
            {
                // Level 1 adds its point only while the shifted column stays strictly left of fyr.
                // For example, fyn 2, aonc 1 and fyr 4 give column 3 < 4, so (fyq - 1, 3) is
                // added, while aonc 2 would add nothing.
                if (this.atos.fyn + format.aonc < this.atos.fyr)
                {
                    list.Add(new int[2] {
                        this.atos.fyq - 1,
                        this.atos.fyn + format.aonc
                    });
                }
            }
            else if (level == 2)
            {
                list.Add(new int[2] {
                    this.atos.fyl,
                    this.atos.fyr + format.aonc
                });
            }
            else if (level == 4)
            {
                // The row steps back from fyl by 1 plus gbf().aqsf() and then forward by aonc. For
                // example, fyl 10, aqsf 2 and aonc 1 give row 8.
                list.Add(new int[2] {
                    this.atos.fyl - 1 - this.atos.gbf().aqsf() + format.aonc,
                    this.atos.fyn
                });
            }
        }
        else if (category == 4)
        {
            if (format.IsPivot())
            {
                // Column and row candidates are gathered separately and then combined as a cross
                // product. A value of 255 in HorizontalAlign or Rotation replaces that axis with
                // the single fallback fyr - 1 or fyq - 2.
                System.Collections.ArrayList columns = new System.Collections.ArrayList();
                System.Collections.ArrayList rows = new System.Collections.ArrayList();
                if (format.HorizontalAlign != 255)
                {
                    for (int col = format.HorizontalAlign; col <= format.aonk; col++)
                    {
                        columns.Add(this.atos.fyn + col);
                    }
                }
                else
                {
                    columns.Add(this.atos.fyr - 1);
                }
                // Rotation is used here only as the start of a row range ending at aoni, with each
                // value offset from fyl.
                if (format.Rotation != 255)
                {
                    for (int row = format.Rotation; row <= format.aoni; row++)
                    {
                        rows.Add(this.atos.fyl + row);
                    }
                }
                else
                {
                    rows.Add(this.atos.fyq - 2);
                }
                // Rows form the outer loop, so points come out grouped by row. For example, 3 rows
                // and 2 columns give 6 points in the order r0c0, r0c1, r1c0, and so on.
                for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                {
                    for (int colIndex = 0; colIndex < columns.Count; colIndex++)
                    {
                        list.Add(new int[2] {
                            (int)rows[rowIndex],
                            (int)columns[colIndex]
                        });
                    }
                }
            }
            else
            {
                // A non-pivot format fills the whole rectangle, rows fyl through fyq - 2 and
                // columns fyn through fyr - 1, both inclusive. An inverted bound yields no points.
                for (int row = this.atos.fyl; row <= this.atos.fyq - 2; row++)
                {
                    for (int col = this.atos.fyn; col <= this.atos.fyr - 1; col++)
                    {
                        list.Add(new int[2] {
                            row,
                            col
                        });
                    }
                }
            }
        }
        else if (category == 3)
        {
            // When gbf().aqsf() is positive, a two-column strip (fyn and fyn + 1) is added first.
            // Its aqsf rows end just before fyl - 1. For example, fyl 10 and aqsf 2 give rows 7
            // and 8. The rectangle below is added in every case.
            if (this.atos.gbf().aqsf() > 0)
            {
                for (int row = this.atos.fyl - 1 - this.atos.gbf().aqsf(); row < this.atos.fyl - 1; row++)
                {
                    for (int col = this.atos.fyn; col <= this.atos.fyn + 1; col++)
                    {
                        list.Add(new int[2] {
                            row,
                            col
                        });
                    }
                }
            }
            for (int row = this.atos.fyl; row <= this.atos.fym; row++)
            {
                for (int col = this.atos.fyn; col <= this.atos.fyo; col++)
                {
                    list.Add(new int[2] {
                        row,
                        col
                    });
                }
            }
        }
        else if (format.IsWrapped() || format.IsMerged())
        {
            // Both flags together route to CollectGridPoints with vertical and horizontal lines
            // enabled. Hidden is tested before locked in each single-flag case, so a format that
            // is both hidden and locked takes the hidden path.
            if (format.IsMerged() && format.IsWrapped())
            {
                this.CollectGridPoints(format.aong, list, format, true, true);
            }
            else if (format.IsMerged())
            {
                if (format.IsHidden())
                {
                    this.CollectGridPoints(format.aong, list, format, true, false);
                }
                else if (format.IsLocked())
                {
                    this.CollectSegments(format.aong, list, format, true);
                }
                else
                {
                    // A merged format that is neither hidden nor locked gets the bottom row fym
                    // across columns fyn through fyo.
                    for (int col = this.atos.fyn; col <= this.atos.fyo; col++)
                    {
                        list.Add(new int[2] {
                            this.atos.fym,
                            col
                        });
                    }
                }
            }
            else
            {
                if (format.IsHidden())
                {
                    // The wrapped-only path mirrors the merged-only one. Hidden asks
                    // CollectGridPoints for horizontal lines only, and locked calls
                    // CollectSegments with false.
                    this.CollectGridPoints(format.aong, list, format, false, true);
                }
                else if (format.IsLocked())
                {
                    this.CollectSegments(format.aong, list, format, false);
                }
                else
                {
                    // A wrapped format that is neither hidden nor locked gets column fyo down rows
                    // fyl through fym.
                    for (int row = this.atos.fyl; row <= this.atos.fym; row++)
                    {
                        list.Add(new int[2] {
                            row,
                            this.atos.fyo
                        });
                    }
                }
            }
        }
        else if (format.IsHidden())
        {
            // Formats outside categories 3 to 6 that are neither wrapped nor merged are handled by
            // BuildBands and BuildLayout on format.aong.
            this.BuildBands(format.aong, list, format.aonl);
        }
        else if (format.IsLocked())
        {
            this.BuildLayout(format.aong, list, format);
        }
        else
        {
            // With neither flag set, both helpers append to the same list, so BuildLayout's points
            // come before BuildBands' points.
            this.BuildLayout(format.aong, list, format);
            this.BuildBands(format.aong, list, format.aonl);
        }
        return list;
    }

    /// <summary>
    /// Appends [row, column] pairs to points and returns nothing. The two flags pick one of three
    /// branches, and with both flags false nothing is added. Each branch first checks
    /// this.atos.gbs() and/or gbu() and returns without adding when its check is false.
    /// </summary>
    private void CollectGridPoints(System.Collections.ArrayList ranges, System.Collections.ArrayList points, ExtendedFormat format, bool verticalLines, bool horizontalLines)
    {
        if (verticalLines && horizontalLines)
        {
            // The combined branch needs both gbs() and gbu() to be true.
            if (!this.atos.gbs() || !this.atos.gbu())
            {
                return;
            }
            System.Collections.ArrayList rowArrays = new System.Collections.ArrayList();
            System.Collections.ArrayList columnArrays = new System.Collections.ArrayList();
            System.Collections.ArrayList others = new System.Collections.ArrayList();
            // CollectRanges sorts ranges into row arrays, column arrays and a third list that this
            // method does not read afterwards.
            this.CollectRanges(ranges, rowArrays, columnArrays, others);
            System.Collections.ArrayList offsets = new System.Collections.ArrayList();
            // this.atoz decides which axis the flattened jtn offsets move along.
            if (this.atoz == LayoutMode.Horizontal)
            {
                for (int i = 0; i < rowArrays.Count; i++)
                {
                    CellArray cells = (CellArray)rowArrays[i];
                    for (int j = 0; j < cells.jtn.Count; j++)
                    {
                        offsets.Add((int)cells.jtn[j]);
                    }
                }
                for (int i = 0; i < offsets.Count; i++)
                {
                    // Offset 0 lands on row fym - gbg().aqsf() + 1. For example, fym 20, aqsf 3
                    // and offsets 0, 1 and 2 give rows 18, 19 and 20, all in column fyo.
                    points.Add(new int[2]
                    {
                        this.atos.fym - this.atos.gbg().aqsf() + 1 + (int)offsets[i],
                        this.atos.fyo
                    });
                }
            }
            else if (this.atoz == LayoutMode.Vertical)
            {
                for (int i = 0; i < columnArrays.Count; i++)
                {
                    CellArray cells = (CellArray)columnArrays[i];
                    for (int j = 0; j < cells.jtn.Count; j++)
                    {
                        offsets.Add((int)cells.jtn[j]);
                    }
                }
                for (int i = 0; i < offsets.Count; i++)
                {
                    points.Add(new int[2]
                    {
                        this.atos.fym,
                        this.atos.fyo - this.atos.gbg().aqsf() + 1 + (int)offsets[i]
                    });
                }
            }
            else
            {
                // Any mode other than Horizontal or Vertical yields the single corner point (fym,
                // fyo).
                points.Add(new int[2]
                {
                    this.atos.fym,
                    this.atos.fyo
                });
            }
        }
        else if (verticalLines)
        {
            if (!this.atos.gbs())
            {
                return;
            }
            System.Collections.ArrayList rowArrays = new System.Collections.ArrayList();
            System.Collections.ArrayList columnArrays = new System.Collections.ArrayList();
            System.Collections.ArrayList others = new System.Collections.ArrayList();
            // With no ranges at all, the branch falls back to the full rectangle of rows fyq
            // through fym and columns fyr through fyo.
            if (ranges.Count != 0)
            {
                this.CollectRanges(ranges, rowArrays, columnArrays, others);
                // Ranges that produce no column arrays add nothing.
                if (columnArrays.Count == 0)
                {
                    return;
                }
                // Each index returned here is added to fyr to form a column. The elements are cast
                // back to int, so the returned list must hold int values.
                System.Collections.ArrayList columnIndexes = this.CollectDependencies(columnArrays, LayoutMode.Vertical, format.aonl);
                if (this.atoz == LayoutMode.Horizontal)
                {
                    // In Horizontal mode, the row offsets come from the row arrays. With none,
                    // nothing is added even though column indexes exist.
                    if (rowArrays.Count <= 0)
                    {
                        return;
                    }
                    System.Collections.ArrayList rowOffsets = new System.Collections.ArrayList();
                    for (int i = 0; i < rowArrays.Count; i++)
                    {
                        CellArray cells = (CellArray)rowArrays[i];
                        for (int j = 0; j < cells.jtn.Count; j++)
                        {
                            rowOffsets.Add((int)cells.jtn[j]);
                        }
                    }
                    // This is a cross product with column indexes outer and row offsets inner.
                    // Rows use the same fym - gbg().aqsf() + 1 base as the combined branch.
                    for (int i = 0; i < columnIndexes.Count; i++)
                    {
                        for (int j = 0; j < rowOffsets.Count; j++)
                        {
                            points.Add(new int[2]
                            {
                                this.atos.fym - this.atos.gbg().aqsf() + 1 + (int)rowOffsets[j],
                                this.atos.fyr + (int)columnIndexes[i]
                            });
                        }
                    }
                }
                else
                {
                    // In any other mode, each column index gets a single point on row fym.
                    for (int i = 0; i < columnIndexes.Count; i++)
                    {
                        points.Add(new int[2]
                        {
                            this.atos.fym,
                            this.atos.fyr + (int)columnIndexes[i]
                        });
                    }
                }
            }
            else
            {
                for (int row = this.atos.fyq; row <= this.atos.fym; row++)
                {
                    for (int col = this.atos.fyr; col <= this.atos.fyo; col++)
                    {
                        points.Add(new int[2]
                        {
                            row,
                            col
                        });
                    }
                }
            }
        }
        else if (horizontalLines)
        {
            if (!this.atos.gbu())
            {
                return;
            }
            System.Collections.ArrayList rowArrays = new System.Collections.ArrayList();
            System.Collections.ArrayList columnArrays = new System.Collections.ArrayList();
            System.Collections.ArrayList others = new System.Collections.ArrayList();
            // Unlike the vertical-only branch, CollectRanges runs before the emptiness check. With
            // empty ranges, its results go unused and the full-rectangle fallback applies.
            this.CollectRanges(ranges, rowArrays, columnArrays, others);
            if (ranges.Count != 0)
            {
                if (rowArrays.Count == 0)
                {
                    return;
                }
                // This mirrors the vertical-only branch with the axes swapped. Row indexes are
                // offset from fyq, and column offsets are based at fyo - gbg().aqsf() + 1.
                System.Collections.ArrayList rowIndexes = this.CollectDependencies(rowArrays, LayoutMode.Horizontal, format.aonl);
                if (this.atoz == LayoutMode.Vertical)
                {
                    // In Vertical mode, column arrays are required. Without them, the method
                    // returns after computing rowIndexes and adds nothing.
                    if (columnArrays.Count <= 0)
                    {
                        return;
                    }
                    System.Collections.ArrayList columnOffsets = new System.Collections.ArrayList();
                    for (int i = 0; i < columnArrays.Count; i++)
                    {
                        CellArray cells = (CellArray)columnArrays[i];
                        for (int j = 0; j < cells.jtn.Count; j++)
                        {
                            columnOffsets.Add((int)cells.jtn[j]);
                        }
                    }
                    for (int i = 0; i < rowIndexes.Count; i++)
                    {
                        for (int j = 0; j < columnOffsets.Count; j++)
                        {
                            points.Add(new int[2]
                            {
                                this.atos.fyq + (int)rowIndexes[i],
                                this.atos.fyo - this.atos.gbg().aqsf() + 1 + (int)columnOffsets[j]
                            });
                        }
                    }
                }
                else
                {
                    // In any other mode, each row index gets a single point in column fyo.
                    for (int i = 0; i < rowIndexes.Count; i++)
                    {
                        points.Add(new int[2]
                        {
                            this.atos.fyq + (int)rowIndexes[i],
                            this.atos.fyo
                        });
                    }
                }
            }
            else
            {
                // This is the same full rectangle as the vertical-only fallback, rows fyq through
                // fym by columns fyr through fyo.
                for (int row = this.atos.fyq; row <= this.atos.fym; row++)
                {
                    for (int col = this.atos.fyr; col <= this.atos.fyo; col++)
                    {
                        points.Add(new int[2]
                        {
                            row,
                            col
                        });
                    }
                }
            }
        }
    }
}

/*
 * Part of CellData that scans a rectangular cell range for matching positions, looks up row
 * indices in Rows, and sets up the object's defaults and helpers. CollectCells and
 * CollectCellsByValue share one traversal and differ only in the match test. FindBlockIndex and
 * FindRowByColumn scan Rows linearly through CellRecord2 wrappers. The field activeNode holds
 * null, a string, a CellFormula or a CellValueKind, and Formula, Text and Value each read it in
 * their own way. CopyRecord copies settings from one range to another, driven by the flags the
 * source reports.
 */
#region CellData

internal partial class CellData
{

    /// <summary>
    /// Uses Bounds() when fullBounds is set and ClipBounds() otherwise, then visits columns
    /// addo..addp and rows addq..adds, both inclusive, column by column. Each match adds an int[2]
    /// {column, row}. For example, addo=1, addp=2, addq=adds=3 visits (1,3) then (2,3). An empty
    /// range gives an empty list.
    /// </summary>
    internal System.Collections.ArrayList CollectCells(
        Builder builder,
        bool fullBounds,
        Context context)
    {
        System.Collections.ArrayList al;
        CellItem item;
        CellBounds bounds;
        int column;
        int row;
        Cell cell;
        int[] position;

        al = new System.Collections.ArrayList();
        bounds = default(CellBounds);
        column = 0;
        if (fullBounds)
        {
            bounds = Bounds();
        }
        else 
        {
            bounds = ClipBounds();
        }

        for (column = bounds.addo; column <= bounds.addp; column++)
        {
            for (row = bounds.addq; row <= bounds.adds; row++)
            {
                cell = Host.tab.lgb().afpt(column, row);
                // The builder is loaded with this cell's input before the item is read back, so
                // each item is built from the current cell.
                builder.tfd(ArrayComparer.asvm(cell, context), false);
                item = builder.__nd4735e3a265e16eee03f5971(context);
                if (((ActionTarget)(object)item).actl()) 
                {
                    // A new array is made for each match, so list entries never share storage.
                    position = new int[2];
                    position[0] = column;
                    position[1] = row;
                    al.Add(position);
                }

            }

        }

        return al;
    }

    /// <summary>
    /// Uses the same traversal as CollectCells, but the test compares the cell's tsb() value with
    /// value through ValueComparer.aswn.
    /// </summary>
    internal System.Collections.ArrayList CollectCellsByValue(object value, bool fullBounds)
    {
        System.Collections.ArrayList al;
        CellBounds bounds;
        int column;
        int row;
        Cell cell;
        object result;
        int[] position;

        al = new System.Collections.ArrayList();
        bounds = default(CellBounds);
        column = 0;
        if (fullBounds)
        {
            bounds = Bounds();
        }
        else 
        {
            bounds = ClipBounds();
        }

        for (column = bounds.addo; column <= bounds.addp; column++)
        {
            for (row = bounds.addq; row <= bounds.adds; row++)
            {
                cell = Host.tab.lgb().afpt(column, row);
                result = ValueComparer.aswn(cell.tsb(), value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), false);
                // Checking for a boxed bool first avoids an invalid cast. A null or non-bool
                // result counts as no match.
                if (result is bool && (bool)result)
                {
                    position = new int[2];
                    position[0] = column;
                    position[1] = row;
                    al.Add(position);
                }

            }

        }

        return al;
    }

    /// <summary>
    /// Returns the index of the first entry whose record passes jmi() and whose jml() equals key.
    /// The index is into Rows directly, without the BaseRow offset that FindRowByColumn adds. A
    /// miss also returns 0, the same value as a match on the first entry.
    /// </summary>
    internal int FindBlockIndex(int key)
    {
        int i;
        CellRecord2 record;

        int[] entry;
        for (i = 0; i < Rows.Count; i++)
        {
            entry = (int[])Rows[i];
            record = new CellRecord2(entry);
            if (record.jmi())
            {
                if (record.jml() == key)
                {
                    return i;
                }

            }

        }

        return 0;
    }

    /// <summary>
    /// rowIndex is offset by BaseRow, so BaseRow=10 and rowIndex=12 read Rows[2]. The value at
    /// current[column + 4] is then searched for in jme[column] of each record that passes jmh().
    /// rowIndex - BaseRow must fall inside Rows and column + 4 inside that entry, or the indexing
    /// throws. The starting row itself can be the match.
    /// </summary>
    internal int FindRowByColumn(int rowIndex, int column)
    {
        int i;
        CellRecord2 record;

        {
            int[] current = (int[])Rows[rowIndex - BaseRow];
            int first = current[0];
            int value = current[column + 4];
            for (i = 0; i < Rows.Count; i++)
            {
                int[] entry = (int[])Rows[i];
                record = new CellRecord2(entry);
                if (record.jmh())
                {
                    if (record.jme[column] == value)
                    {
                        // BaseRow is added back so the result uses the same numbering as rowIndex.
                        return i + BaseRow;
                    }

                }

            }

            // A miss returns 0.
            return 0;
        }

    }

    /// <summary>
    /// Host is stored before the helpers that are given this instance are constructed. LastIndex
    /// and LastIndex2 start at -1.
    /// </summary>
    internal CellData(ResourceHost host) : 
            base()
    {
        this.LastIndex = -1;
        this.AllowEdit = true;
        this.AllowResize = true;
        this.AllowFilter = true;
        this.AllowDelete = true;
        this.Label2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        this.IsActive = true;
        this.isBusy = true;
        this.isFrozen = true;
        this.LastIndex2 = -1;
        this.flagBits = 19;
        this.Host = host;
        this.IsActivated = true;
        this.Cell = new Anchor(this);
        this.Borders = new BorderSet(this);
        this.Attributes = new AttributeSet(this);
        this.Style = new CellStyle();
        this.Bindings = new BindingSource();
        this.AutoFit = true;
        this.IsSorted = true;
        this.FieldCollection = new ChangeListener(this);
        this.Handler = new CellEventHandler(this);
    }

    /// <summary>
    /// null maps to asmc(0), a string is resolved through asmd, a stored CellFormula is returned as
    /// is, and a CellValueKind goes through asmc. Any other type falls back to asmc with a fixed
    /// kind.
    /// </summary>
    internal CellFormula Formula
    {
        get
        {
            if (this.activeNode == null)
            {
                return this.Host.tab.lfy().sux().asmc(0);
            }
            else 
            {
                if (this.activeNode is string)
                {
                    return this.Host.tab.lfy().sux().asmd((string)this.activeNode);
                }
                else 
                {
                    if (this.activeNode is CellFormula)
                    {
                        return (CellFormula)this.activeNode;
                    }
                    else 
                    {
                        if (this.activeNode is CellValueKind)
                        {
                            return this.Host.tab.lfy().sux().asmc((CellValueKind)this.activeNode);
                        }
                        else 
                        {
                            return this.Host.tab.lfy().sux().asmc((CellValueKind)37);
                        }

                    }

                }

            }

        }

        // Unlike the Text and Value setters, this setter leaves IsActive unchanged.
        set => this.activeNode = value;
    }

    public string Text
    {
        // A stored string is returned unchanged, and a CellFormula is rendered through ajfs().
        // Anything else is cast to CellValueKind, so any other stored type would throw here.
        get
        {
            if (this.activeNode == null)
            {
                return null;
            }
            else 
            {
                if (this.activeNode is CellFormula)
                {
                    return ((CellFormula)this.activeNode).ajfs();
                }
                else 
                {
                    if (this.activeNode is string)
                    {
                        return (string)this.activeNode;
                    }
                    else 
                    {
                        return FormulaHelper.fxg((CellValueKind)this.activeNode);
                    }

                }

            }

        }

        // The text is first converted to a kind through fxg. If the result is 85 or 0, the raw
        // string is kept. Otherwise only the kind is stored, so reading Text afterwards gives
        // fxg's rendering of that kind rather than the original string.
        set
        {
            CellValueKind kind;

            this.IsActive = true;
            kind = FormulaHelper.fxg(value);
            if (kind == (CellValueKind)85)
            {
                this.activeNode = value;
                return;
            }

            if ((int)kind == 0)
            {
                this.activeNode = value;
                return;
            }

            this.activeNode = kind;
        }
    }

    public CellValueKind Value
    {
        get
        {
            // A stored string reads as 85, the same kind the Text setter keeps strings for. The
            // final unboxing cast throws if a CellFormula is stored.
            if (this.activeNode == null)
            {
                return 0;
            }
            else 
            {
                if (this.activeNode is string)
                {
                    return (CellValueKind)85;
                }
                else 
                {
                    return (CellValueKind)this.activeNode;
                }

            }

        }

        set
        {
            this.IsActive = true;
            this.activeNode = value;
        }
    }

    /// <summary>
    /// anwa(BorderEdge) is the flag test. Flags 11, 1 and 32 gate three groups, and each inner flag
    /// copies one piece of source state onto target. Some steps also call anvx on target with a
    /// flag, in one case a different flag from the one tested.
    /// </summary>
    private void CopyRecord(
        CellRange target,
        CellRange source)
    {
        if (source.anwa((BorderEdge)11))
        {
            if (source.anwa((BorderEdge)13))
            {
                target.anxa().wuq(source.anxa().wuv(), source.anxa().wvr());
            }

            if (source.anwa((BorderEdge)12))
            {
                target.anxa().wux(source.anxa().wvk());
            }

            if (source.anwa((BorderEdge)16))
            {
                target.anxa().wub = source.anxa().wub;
                target.anvx((BorderEdge)16);
            }

            if (source.anwa((BorderEdge)18))
            {
                target.anxa().wuv(source.anxa().wuu());
            }

            if (source.anwa((BorderEdge)17))
            {
                target.anxa().wux(source.anxa().wuw());
            }

            if (source.anwa((BorderEdge)19))
            {
                target.anxa().wuq(source.anxa().wvg());
            }

            if (source.anwa((BorderEdge)23))
            {
                target.anxa().wuo(source.anxa().wvc());
            }

            if (source.anwa((BorderEdge)20))
            {
                target.anxa().wuw(source.anxa().wva());
            }

        }

        if (source.anwa((BorderEdge)1))
        {
            // Edges 2, 3, 4 and 5 map to attribute indices 1, 2, 4 and 8. For example, edge 5
            // copies attribute 8 and then marks edge 5 on target.
            if (source.anwa((BorderEdge)2))
            {
                target.anwf().aaee((AttributeIndex)1).azry(source.anwf().aaee((AttributeIndex)1));
                target.anvx((BorderEdge)2);
            }

            if (source.anwa((BorderEdge)3))
            {
                target.anwf().aaee((AttributeIndex)2).azry(source.anwf().aaee((AttributeIndex)2));
                target.anvx((BorderEdge)3);
            }

            if (source.anwa((BorderEdge)4))
            {
                target.anwf().aaee((AttributeIndex)4).azry(source.anwf().aaee((AttributeIndex)4));
                target.anvx((BorderEdge)4);
            }

            if (source.anwa((BorderEdge)5))
            {
                target.anwf().aaee((AttributeIndex)8).azry(source.anwf().aaee((AttributeIndex)8));
                target.anvx((BorderEdge)5);
            }

        }

        if (source.anwa((BorderEdge)32))
        {
            if (source.anwa((BorderEdge)33))
            {
                // This runs before the edge-35 test below. When both flags are set, that test
                // reads whatever target.anwe() returns after this step.
                target.anwa(source.anwe());
            }

            if (source.anwa((BorderEdge)34))
            {
                target.anvg = source.anvg;
                target.anvx((BorderEdge)34);
            }

            if (source.anwa((BorderEdge)35))
            {
                // When target's anwe() is 0 or 1, target is set to 1, source.anvf goes into
                // target.anvg, and edge 34 is marked. Otherwise anvf is copied to anvf and edge 35
                // is marked.
                if (target.anwe() == 0 || target.anwe() == (ValueType2)1)
                {
                    target.anwa((ValueType2)1);
                    target.anvg = source.anvf;
                    target.anvx((BorderEdge)34);
                }
                else 
                {
                    target.anvf = source.anvf;
                    target.anvx((BorderEdge)35);
                }

            }

        }

    }

    private void CopyReference(
        CellRange range,
        CellReference2 reference)
    {
        Cursor cursor;

        // Resolves the reference through the current Formula, so the result depends on how
        // activeNode is interpreted at the time of the call.
        cursor = Formula.ajft().avsg(reference);
        // When no cursor is found, nothing is copied.
        if (cursor != null)
        {
            if (range != null)
            {
                CopyRecord(range, cursor.zmn());
            }
            else 
            {
                range = cursor.zmn();
            }

        }

    }

}

#endregion

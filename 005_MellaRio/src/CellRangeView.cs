internal partial class CellRangeView : RangeViewBase {
    #region Constructors (1) 

    public CellRangeView (FormulaContext context, CellArea2 area)
    {
        anqe = context;
        anqb = area.acro();
        anqc = area.acrr();
        // anqd spans anqb through acru() inclusively and acts as the row count, gtk likewise for
        // columns; anqb 3 and acru() 7 give 5.
        anqd = area.acru() - anqb + 1;
        gtk = area.acrw() - anqc + 1;
        anqf = area.acrn();
        // Across several sheets gtj stacks their rows: 5 rows over sheets 2 to 4 give 15.
        if (anqf.juc < anqf.jud){
            gtj = anqd * (anqf.jud - anqf.juc + 1);
            return ;
        }
        gtj = anqd;
    }

    #endregion

    #region Methods (4) 

    public override CellKind __n5feceb66ffc86f38d952786c() {
        return CellKind.Area;
    }

    public override Cell __n5feceb66ffc86f38d952786c(int row, int column) {
        // A one-row or one-column view repeats that row or column for any index.
        if (gtj == 1){
            row = 0;
        }
        if (gtk == 1){
            column = 0;
        }
        int sheet;
        // With anqd 5, row 12 maps to sheet juc + 2, row 2.
        if (row >= anqd){
            sheet = anqf.juc + row / anqd;
            row %= anqd;
        }
        else{
            sheet = anqf.juc;
        }
        return ArrayComparer.Wrap(RangeHelper.GetSubRange(anqe.gvo(), (int)anqf.jub, sheet, anqb + row, anqc + column), anqe);
    }

    public override Evaluator __n5feceb66ffc86f38d952786c(int index) {
        if (gtj == 1){
            return this;
        }
        CellAddress address;
        // On a multi-sheet view the returned row is pinned to the sheet holding that index, found
        // the same way as in the cell lookup.
        if (gtj > anqd){
            ushort sheet = (ushort)(anqf.juc + index / anqd);
            address = new CellAddress(anqf.jub, sheet, sheet);
            index %= anqd;
        }
        else{
            address = anqf;
        }
        int row = anqb + index;
        return new CellRangeView(anqe, new CellArea2(address, row, anqc, row, anqc + gtk - 1));
    }

    public override Evaluator SliceColumns(int index) {
        if (gtk == 1){
            return this;
        }
        int column = anqc + index;
        return new CellRangeView(anqe, new CellArea2(anqf, anqb, column, anqb + anqd - 1, column));
    }

    #endregion
}

/// <summary>
/// Treats a formula segment as a grid with alss rows and fev columns, repeated once for each value
/// from idd to ide of alsu, so feu counts all rows; for example, 3 rows over idd 2 to ide 4 give
/// feu 9. The two-index method moves a row past alss into a later block (row 7 with alss 3 and idd
/// 2 reads block 4, row 1). It reuses row or column 0 when feu or fev is 1, then resolves the cell
/// through IndexResolver and TileFactory. The one-index method and SliceRows return a one-row or
/// one-column TileRange, or this when only one exists.
/// </summary>
internal class TileRange : MatchNode
{
    public TileRange(EvaluationContext context, FormulaSegment sref)
    {
        alst = context;
        alsq = sref.aavb();
        alsr = sref.aave();
        alss = sref.aavh() - alsq + 1;
        fev = sref.aavj() - alsr + 1;
        alsu = sref.aava();
        if (alsu.idd < alsu.ide)
        {
            feu = alss * (alsu.ide - alsu.idd + 1);
        }
        else
        {
            feu = alss;
        }
    }

    public override TileKind __n5feceb66ffc86f38d952786c()
    {
        return TileKind.Area;
    }

    public override ExpressionNode __n5feceb66ffc86f38d952786c(int iRow, int iCol)
    {
        int num;
        if (feu == 1)
        {
            iRow = 0;
        }
        if (fev == 1)
        {
            iCol = 0;
        }
        if (iRow >= alss)
        {
            num = alsu.idd + iRow / alss;
            iRow %= alss;
        }
        else
        {
            num = alsu.idd;
        }
        return TileFactory.aqvr(IndexResolver.icr(alst.fgz(), alsu.idc, num, alsq + iRow, alsr + iCol), alst);
    }

    public override EvaluationResult __n5feceb66ffc86f38d952786c(int index)
    {
        CellEntry asik;
        if (feu == 1)
        {
            return this;
        }
        if (feu > alss)
        {
            ushort num = (ushort)(alsu.idd + index / alss);
            asik = new CellEntry(alsu.idc, num, num);
            index %= alss;
        }
        else
        {
            asik = alsu;
        }
        int iRow = alsq + index;
        return new TileRange(alst, new FormulaSegment(asik, iRow, alsr, iRow, alsr + fev - 1));
    }

    public override EvaluationResult SliceRows(int index)
    {
        if (fev == 1)
        {
            return this;
        }
        int iCol = alsr + index;
        return new TileRange(alst, new FormulaSegment(alsu, alsq, iCol, alsq + alss - 1, iCol));
    }
}

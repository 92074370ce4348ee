internal partial class RangeView : RangeBase
{
  public RangeView(EvalContext context, DocumentRange range)
  {
    this.anqu = context;
    this.anqr = range.StartLine();
    this.anqs = range.StartColumn();
    this.anqt = range.EndLine() - this.anqr + 1;
    this.gtv = range.EndColumn() - this.anqs + 1;
    this.anqv = range.Anchor();
    // When anchor juq is below jur, gtu counts the lines of every index from juq to jur stacked
    // end to end; with anqt 3, juq 1 and jur 2, gtu is 6.
    if (this.anqv.juq < this.anqv.jur)
      this.gtu = this.anqt * ((int) this.anqv.jur - (int) this.anqv.juq + 1);
    else
      this.gtu = this.anqt;
  }

  public override NodeKind3 __n5feceb66ffc86f38d952786c()
  {
    return NodeKind3.Range;
  }

  public override CellValue6 __n5feceb66ffc86f38d952786c(
    int row,
    int column)
  {
    // A view one row tall or one column wide repeats that row or column for any index.
    if (this.gtu == 1)
      row = 0;
    if (this.gtv == 1)
      column = 0;
    int sheet;
    // Rows past anqt move to later sheets: with anqt 3, row 4 reads sheet juq + 1, row 1.
    if (row >= this.anqt)
    {
      sheet = this.anqv.juq + row / this.anqt;
      row %= this.anqt;
    }
    else
      sheet = this.anqv.juq;
    return ArrayHelper2.asux(OffsetCalculator2.jue(this.anqu.gvz(), (int) this.anqv.jup, sheet, this.anqr + row, this.anqs + column), this.anqu);
  }

  public override BuildResult __n5feceb66ffc86f38d952786c(int row)
  {
    if (this.gtu == 1)
      return this;
    CellAddress anchor;
    if (this.gtu > this.anqt)
    {
      ushort sheet = (ushort) (this.anqv.juq + row / this.anqt);
      anchor = new CellAddress(this.anqv.jup, sheet, sheet);
      row %= this.anqt;
    }
    else
      anchor = this.anqv;
    int line = this.anqr + row;
    return new RangeView(this.anqu, new DocumentRange(anchor, line, this.anqs, line, this.anqs + this.gtv - 1));
  }

  public override BuildResult GetRowSubRange(int column)
  {
    if (this.gtv == 1)
      return this;
    int index = this.anqs + column;
    return new RangeView(this.anqu, new DocumentRange(this.anqv, this.anqr, index, this.anqr + this.anqt - 1, index));
  }
}

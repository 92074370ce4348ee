/// <summary>
/// Adds a row span and a column span, each stored as one byte, to the references kept by the base
/// class. The three constructors differ only in which references they pass on. Each span reads back
/// as 0 to 255 because its byte is masked into an int. The token always reports itself as not
/// relative.
/// </summary>
internal class SpannedToken : RecordBase2 {
  private byte rowSpan;
  private byte columnSpan;

  #region ctors
  public SpannedToken(CellFormat8 reference, byte rowSpanValue, byte columnSpanValue)
    : base(reference) {
    rowSpan = rowSpanValue;
    columnSpan = columnSpanValue;
  }

  public SpannedToken(CellFormat8 rowRef, CellFormat8 columnRef, CellFormat8 extraRef, byte rowSpanValue, byte columnSpanValue)
    : base(rowRef, columnRef, extraRef) {
    rowSpan = rowSpanValue;
    columnSpan = columnSpanValue;
  }

  public SpannedToken(CellFormat8 rowRef, CellFormat8[] columnRefs, CellFormat8[] extraRefs, byte rowSpanValue, byte columnSpanValue)
    : base(rowRef, columnRefs, extraRefs) {
    rowSpan = rowSpanValue;
    columnSpan = columnSpanValue;
  }
  #endregion
  public override int ColumnSpan {
    get {
        return columnSpan & (int)byte.MaxValue;
      }
  }

  public override int RowSpan {
    get {
      return rowSpan & (int)byte.MaxValue;
    }
  }

  public override bool IsRelative {
    get { return false; }
  }
}

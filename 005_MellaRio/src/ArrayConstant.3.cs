/*
 * Holds a two-dimensional constant of cell values stored as rows of cells. It can give its
 * top-left value, the whole array, or a single item by position, write itself back as
 * brace-delimited formula text, and compare itself with another array constant row by row.
 */
using System.Text;

internal class ArrayConstant : Element3 {
  /// <summary>
  /// Rows are jagged: a row may be null and rows may differ in length, so readers check each row on
  /// its own.
  /// </summary>
  private CellValue6[][] elements;

  public ArrayConstant(CellValue6[][] values) {
    elements = values;
  }
  public CellValue6[][] Elements { get { return elements; } }
  public override NodeKind3 TokenType {
    get { return NodeKind3.PARRAY; }
  }
  public override object RawValue {
    get { return elements; }
  }
  #region IEvaluate Members
  public override byte TokenClass {
    get { return 32; }
  }
  #region CalculateValue
  /// <summary>
  /// Scalar evaluation uses only the first cell of the first row.
  /// </summary>
  public override CellValue6 Evaluate(EvalContext context) {
    return elements[0][0];
  }
  public override CellFormat8 GetValueType(EvalContext context) {
    return CellFormat8.WholeColumn;
  }
  public override BuildResult EvaluateArray(
      EvalContext context, CellFormat8 arrayFlags) {
    return new ArrayResult (elements);
  }
  public override CellValue6 GetItem(int row, int column, EvalContext context) {
    // A row past the end, a null row, or a column past that row's end gives the empty value
    // instead of throwing, so short rows read as if padded.
    if (row >= elements.Length || elements [row] == null || column >= elements [row].Length)
      return EmptyValue2.Empty;
    return elements [row] [column];
  }

  public override void AppendTo(
      StringBuilder builder, EvalContext context
  ) {
    builder.Append('{');
    if (elements != null) {
      char rowseparator = ';';
      char colseparator = ',';
      // Locale-style separators switch to '|' between rows and ';' between cells.
      if (context != null && context.GetTokenKind() == TokenKind2.LocalSeparators) {
        rowseparator = '|';
        colseparator = ';';
      }
      // For rows [1,2] and [3] with the default separators this writes {1,2;3}.
      foreach (CellValue6[] dxpoint in elements) {
        if (dxpoint != null) {
          foreach (CellValue6 ipoint in dxpoint) {
            if (ipoint != null) {
              ipoint.WriteTo(builder, context);
            }
            // A null cell still gets a separator, so it leaves an empty slot; the one extra
            // separator after the last cell is trimmed next.
            builder.Append(colseparator);
          }
          builder.Length = builder.Length - 1;
        }
        builder.Append(rowseparator);
      }

      // Drops the row separator left after the last row.
      builder.Length = builder.Length - 1;
    }
    builder.Append('}');
  }
  #endregion
  #region CompareCore
  public override bool IsEqual(CellValue6 other) {
    if (other.GetNodeKind() != NodeKind3.PARRAY) {
      return false;
    }

    ArrayConstant dxarray = (ArrayConstant)(object)other;
    // A null array and a zero-length array count as equal, so two empty constants match however
    // they were built.
    if (elements == null || dxarray.elements == null) {
      if ((elements == null || elements.Length == 0) && (dxarray.elements == null || dxarray.elements.Length == 0)) {
        return true;
      }
      return false;
    }
    if (elements.Length != dxarray.elements.Length) {
      return false;
    }
    for (int k = 0; k < elements.Length; ++k) {
      if (!ArrayHelper2.ArraysEqual(elements [k], dxarray.elements [k])) {
        return false;
      }
    }
    return true;
  }
  #endregion

  #endregion
}

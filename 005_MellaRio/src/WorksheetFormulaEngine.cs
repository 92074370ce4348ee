/// <summary>
/// Connects a worksheet to the formula engine. Reading a cell returns its formula, or else its
/// value, as a string. Writing stores a computed result only into formula cells, typed by the first
/// parse that succeeds. Value changes are raised as events unless an update is in progress, and the
/// size properties come from the worksheet's allocated end cell.
/// </summary>
internal class WorksheetFormulaEngine : FormulaEngineBase, MellaRio.Calculation.IFormulaEngine {
  private MellaRio.Core.IWorksheet worksheet;

  /// <summary>
  /// This constructor leaves the worksheet null, so the cell and size members dereference null.
  /// </summary>
  public WorksheetFormulaEngine() {
    worksheet = null;
  }

  public WorksheetFormulaEngine(MellaRio.Core.IWorksheet sheet) {
    worksheet = sheet;
  }

  public override void OnValueChanged(int row, int column, string value) {
    if (IsUpdating()) {
      return;
    }
    MellaRio.Calculation.ValueChangedEventArgs args = new MellaRio.Calculation.ValueChangedEventArgs(row, column, value);
    base.RaiseValueChanged(args);
  }

  public override int LastRow {
    get {
      return worksheet.AllocatedRange.EndCell.Row;
    }
  }

  public override int LastColumn {
    get {
      return worksheet.AllocatedRange.EndCell.Column;
    }
  }

  public override object GetCellValue(int row, int column) {
    object result = worksheet[row, column].Formula;
    if (result == null) {
      result = worksheet[row, column].Value;
    }
    if (result == null) {
      return result;
    }
    return result.ToString().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), "");
  }

  public override void SetCellValue(object value, int row, int column) {
    // Cells without a formula are left unchanged.
    if (!worksheet[row, column].HasFormula) {
      return;
    }
    if (value == null) {
      worksheet[row, column].FormulaStringValue = "";
      return;
    }
    double number;
    // The order of checks sets the type: "1" becomes a number, "true" a bool, a parsable date a
    // DateTime, and anything else text.
    if (double.TryParse(value.ToString(), out number)) {
      worksheet[row, column].FormulaNumberValue = double.Parse(value.ToString());
      return;
    }
    bool flag;
    if (bool.TryParse(value.ToString(), out flag)) {
      worksheet[row, column].FormulaBoolValue = flag;
      return;
    }
    System.DateTime date;
    if (System.DateTime.TryParse(value.ToString(), out date)) {
      worksheet[row, column].FormulaDateTime = date;
      return;
    }
    worksheet[row, column].FormulaStringValue = value.ToString();
  }
}

/// <summary>
/// Status of a formula processing step.
/// </summary>
internal class ProcessStatusInfo
{
    public string Description;
    public Spire.Spreadsheet.Forms.Formula.FormulaProcessStatus Status;
    public object Payload;

}

/// <summary>
/// Holds the two switches that CellSearcher.ReplaceText reads, case-sensitive and whole-cell
/// matching, and both stay on until changed through their setter methods.
/// </summary>
internal class FindOptions
{
  private bool matchCase = true;
  private bool wholeCell = true;

  [System.Runtime.CompilerServices.SpecialName]
  public bool get_MatchCase() => this.matchCase;

  [System.Runtime.CompilerServices.SpecialName]
  public void set_MatchCase(bool value) => this.matchCase = value;

  [System.Runtime.CompilerServices.SpecialName]
  public bool get_WholeCell() => this.wholeCell;

  [System.Runtime.CompilerServices.SpecialName]
  public void set_WholeCell(bool value) => this.wholeCell = value;
}

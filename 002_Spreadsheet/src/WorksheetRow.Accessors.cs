/// <summary>
/// The names under which the other files read a row's place, sheet and visibility.
/// </summary>
internal partial class WorksheetRow
{
    internal int GetIndex() { return _index; }
    internal int GetRowIndex() { return _index; }
    internal int GetRow() { return _index; }
    internal Worksheet2 GetWorksheet() { return _workSheet; }
    internal int GetHeight() { return _height; }
    internal bool IsHidden() { return _hidden; }
    internal void SetHidden(bool value) { _hidden = value; }
}

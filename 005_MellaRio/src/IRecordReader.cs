/// <summary>
/// Reader with Reset, MoveNext and GetCurrent, plus ReadValue for direct access by row and column.
/// </summary>
internal interface IRecordReader
{
    // Methods
    int GetRowCount();
    int GetColumnCount();
    object ReadValue(int row, int column);
    void Reset();
    bool MoveNext();
    object GetCurrent();
    int GetDepth();
    int GetLevel();
    bool GetIsEnd();
}

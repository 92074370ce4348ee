/// <summary>
/// Grid of values fetched by row and column, plus Read, Refresh, an owner, size and visibility.
/// </summary>
internal interface IDataRecord
{
    int RowCount { get; }

    int ColumnCount { get; }

    object GetValue(int row, int column);

    void Refresh();

    bool Read();

    object Owner { get; }

    int Width { get; }

    int Height { get; }

    bool IsVisible { get; }
}

/// <summary>
/// Type resolver that also reports row and column indexes and an expanded flag.
/// </summary>
internal interface IRowColumnInfo : ITypeResolver
{
    // Methods
    int GetRowIndex();
    int GetColumnIndex();
    bool GetIsExpanded();
}

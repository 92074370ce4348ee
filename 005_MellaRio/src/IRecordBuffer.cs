/*
 * Buffer for a record's items and raw bytes. Alongside name, description, label, data and item
 * accessors, it reports hidden, read-only, dirty and active flags, size, index bounds, depth,
 * order and an access mode. ReadItems and its variants produce ArrayLists, and BuildResult turns
 * such a list into a ReadResult for a sheet position.
 */
using System.Collections;

internal interface IRecordBuffer
{
    // Methods
    bool GetIsHidden();
    bool GetIsReadOnly();
    bool GetIsDirty();
    ArrayList GetItems();
    void SetItems(ArrayList items);
    string GetName();
    void SetName(string name);
    byte[] GetData();
    void SetData(byte[] data);
    bool GetIsActive();
    string GetDescription();
    /// <summary>
    /// ReadItems, ReadFlaggedItems and ReadCheckedItems share two leading bool flags and pass a ref
    /// argument, so the caller must supply a variable that the callee may overwrite.
    /// </summary>
    ArrayList ReadItems(bool first, bool second, ref int count);
    ArrayList ReadFlaggedItems(bool first, bool second, ref bool flag);
    ArrayList ReadCheckedItems(bool first, bool second, ref bool flag, bool check);
    string GetLabel();
    ReadResult BuildResult(ArrayList items, Worksheet3 sheet, int row, int column, bool flag);
    void GetSize(out int rows, out int columns);
    int GetStartIndex();
    int GetEndIndex();
    CellRange2 GetOwner();
    int GetFlags();
    int GetHeight();
    int GetDepth();
    int GetOrder();
    AccessMode3 GetAccessMode();
    void SetAccessMode(AccessMode3 mode);
    void Apply(IRecordBuffer source, int index, CopyContext context);
    void Reset();
}

internal partial class CellFormatInfo
{
  internal CellRecord2 owner;
  internal short limit;
  internal int rowCount;
  internal int columnCount;
  internal string label;
  internal string comment;

  internal CellFormatInfo(CellRecord2 record)
  {
    owner = record;
    // New instances start with limit 32765; CopyLimitFrom copies only this field from another
    // instance.
    limit = (short) 32765;
  }

  internal void CopyLimitFrom(CellFormatInfo source)
  {
    limit = source.limit;
  }
}

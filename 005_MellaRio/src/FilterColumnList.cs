/*
 * Keeps an autofilter owner's filter columns, ordered by ascending field index when filled through
 * GetOrCreateColumn or InsertSorted. Both keep at most one column per field index. AddColumn
 * appends with no ordering, so the order holds only if callers add in field order. MergeFrom walks
 * a source list and hands each source column to the matching or newly created column here.
 */
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal partial class FilterColumnList : CollectionBase
{
  private XlsAutoFiltersCollection owner;

  internal XlsAutoFiltersCollection GetOwner()
  {
    return this.owner;
  }

  internal FilterColumnList(XlsAutoFiltersCollection A_0) => this.owner = A_0;

  public void RemoveColumnAt(int A_0)
  {
    this.InnerList.RemoveAt(A_0);
  }

  public FilterColumn GetColumn(int index)
  {
    return (FilterColumn) this.InnerList[index];
  }

  /// <summary>
  /// Scans forward: returns the column with this field index if one exists. Otherwise it inserts a
  /// new column before the first larger index, or appends it. Example: indexes 1,4 and request 3
  /// give 1,3,4 and return the new column.
  /// </summary>
  public FilterColumn GetOrCreateColumn(int A_0)
  {
    int index = 0;
    while (index < this.InnerList.Count)
    {
      FilterColumn filterColumn1 = (FilterColumn) this.InnerList[index];
      if (filterColumn1.FieldIndex == A_0)
        return filterColumn1;
      if (filterColumn1.FieldIndex > A_0)
      {
        FilterColumn filterColumn3 = new FilterColumn(this, A_0);
        this.InnerList.Insert(index, (object) filterColumn3);
        return filterColumn3;
      }
      ++index;
    }
    FilterColumn filterColumn2 = new FilterColumn(this, A_0);
    this.InnerList.Add((object) filterColumn2);
    return filterColumn2;
  }

  /// <summary>
  /// Scans from the end. A column with an equal field index is replaced in place. Otherwise the new
  /// column goes right after the last smaller index, or at position 0 if none is smaller. Returns
  /// the position used, e.g. indexes 2,5 plus 3 gives 2,3,5 and returns 1.
  /// </summary>
  internal int InsertSorted(FilterColumn A_0)
  {
    if (this.InnerList.Count == 0)
    {
      this.InnerList.Add((object) A_0);
      return 0;
    }
    for (int index = this.InnerList.Count - 1; index >= 0; --index)
    {
      FilterColumn filterColumn1 = (FilterColumn) this.InnerList[index];
      if (filterColumn1.FieldIndex == A_0.FieldIndex)
      {
        this.InnerList[index] = (object) A_0;
        return index;
      }
      if (filterColumn1.FieldIndex < A_0.FieldIndex)
      {
        if (index != this.InnerList.Count - 1)
          this.InnerList.Insert(index + 1, (object) A_0);
        else
          this.InnerList.Add((object) A_0);
        return index + 1;
      }
    }
    this.InnerList.Insert(0, (object) A_0);
    return 0;
  }

  internal void MergeFrom(FilterColumnList source)
  {
    if (source.InnerList == null || source.InnerList.Count == 0)
      return;
    foreach (FilterColumn filterColumn in source.InnerList)
    {
      FilterColumn target = this.GetOrCreateColumn(filterColumn.FieldIndex);
      target.bdfj(filterColumn);
    }
  }

  /// <summary>
  /// Appends as given, with no sort or duplicate check.
  /// </summary>
  public void AddColumn(FilterColumn A_0)
  {
    this.InnerList.Add((object) A_0);
  }
}

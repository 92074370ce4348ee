/*
 * Holds TableRecord items in the CollectionBase inner list and finds them by Caption with linear
 * scans. AddOrUpdate keeps captions unique, but AddEntry appends without checking.
 */
using System.Collections;

internal partial class NamedValueCollection : CollectionBase
{
  internal ArrayList Entries;

  internal NamedValueCollection() => this.Entries = new ArrayList();

  /// <summary>
  /// Returns the record's index. A record whose caption matches has its text replaced; otherwise a
  /// new record is appended.
  /// </summary>
  public int AddOrUpdate(string name, string value)
  {
    for (int index = 0; index < this.Count; ++index)
    {
      if (this[index].Caption() == name)
      {
        this[index].Text(value);
        return index;
      }
    }
    TableRecord record = new TableRecord(this);
    record.Caption(name);
    record.Text(value);
    this.InnerList.Add((object) record);
    return this.InnerList.Count - 1;
  }

  internal int AddEntry(TableRecord record)
  {
    this.InnerList.Add((object) record);
    return this.InnerList.Count - 1;
  }

  public TableRecord this[int index] => (TableRecord) this.InnerList[index];

  /// <summary>
  /// Returns the first record whose caption equals name, or null.
  /// </summary>
  public TableRecord this[string name]
  {
    get
    {
      for (int index = 0; index < this.Count; ++index)
      {
        if (this[index].Caption() == name)
          return this[index];
      }
      return (TableRecord) null;
    }
  }
}

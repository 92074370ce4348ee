/*
 * Holds a list of LineItem records and reports itself as a known BIFF8 record that carries
 * encrypted data. Its size is always the stored m_iLength, and Clone gives the copy a list built
 * by CloneHelper.
 */
using System;
using System.Collections.Generic;
using MellaRio;

[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.LineItemArray)]
[CLSCompliant(false)]
internal partial class LineItemArrayRecord : EncryptedRecordBase
{
  #region Constructors
  public LineItemArrayRecord()
  {
    m_bIsKnownBiff8Record = true;
  }
  #endregion

  #region Items
  public List<LineItem> GetItems()
  {
    return dtLablerRecords;
  }

  public void SetItems(List<LineItem> value)
  {
    // A null list is rejected; any other list is stored by reference, so later changes made by the
    // caller show through GetItems.
    if (value == null)
      throw new ArgumentNullException("FormatRecords");

    dtLablerRecords = value;
  }
  #endregion

  #region Methods
  public override bool IsKnownBiff8Record()
  {
    return m_bIsKnownBiff8Record;
  }

  protected override bool HasEncryptedData()
  {
    return true;
  }

  public override void Clear()
  {
  }

  public void ClearTo(int size)
  {
  }

  public override void UpdateRecordSize(MellaRio.ExcelVersion version)
  {
    // A length above DEF_RECORD_MAX_SIZE sets encryptedFromIndex to that maximum; otherwise it is
    // -1.
    this.encryptedFromIndex = (m_iLength > DEF_RECORD_MAX_SIZE) ? DEF_RECORD_MAX_SIZE : -1;
  }

  public override int GetSize(MellaRio.ExcelVersion version)
  {
    return m_iLength;
  }
  #endregion

  public override object Clone()
  {
    LineItemArrayRecord clone = (LineItemArrayRecord)base.Clone();
    // The clone's list is replaced with one built by CloneHelper.CloneBiffRecords from this
    // record's list.
    clone.dtLablerRecords = CloneHelper.CloneBiffRecords<LineItem>(dtLablerRecords);
    return clone;
  }
}

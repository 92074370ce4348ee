/*
 * Holds two BIFF record classes: an object sub-record that keeps its payload in a private byte
 * array and writes it back behind a 4-byte header, and an external-name record whose option flags
 * decide how its payload is parsed and written. For the external name, ReadData fills the flags,
 * two reserved words, the name and a data block from the record buffer. WriteRecord uses the same
 * flags to choose one of two layouts. All flag getters and setters share one field, so setting
 * flags changes which layout WriteRecord produces.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal partial class ObjSubRecordData : ObjSubRecord, ICloneable
{
  public byte[] Data()
  {
    return avhh;
  }

  [CLSCompliant(false)]
  public ObjSubRecordData(TObjSubRecordType type, ushort length, byte[] data)
    : base(type, length, data)
  {
  }

  protected override void SetData(byte[] data)
  {
    // The array is cloned, so later changes to the caller's array do not alter this record's
    // payload.
    avhh = (byte[])data.Clone();
  }

  public override void WriteRecordData(DataProvider provider, int offset)
  {
    // The header is the type, then the payload length, then the payload; the stated size
    // counts these 4 header bytes.
    provider.WriteInt16(offset, (short)fbh());
    offset += 2;
    provider.WriteInt16(offset, (short)avhh.Length);
    offset += 2;
    provider.WriteBytes(offset, avhh, 0, avhh.Length);
  }

  public override object Clone()
  {
    ObjSubRecordData result = (ObjSubRecordData)base.Clone();
    result.avhh = ArrayCopyHelper.slt(avhh);
    return result;
  }

  public override int GetRecordSize(ExcelVersion version)
  {
    // For a 10-byte payload this gives 14.
    return avhh.Length + 4;
  }
}

[RecordType(TBIFFRecord.ExternName)]
[CLSCompliant(false)]
internal partial class ExternNameRecord : BiffRecordBase3
{
  public ushort Options()
  {
    return (ushort)aviz;
  }

  public void SetOptions(ushort value)
  {
    aviz = (OptionFlags)value;
  }

  public ushort Reserved1()
  {
    return avja;
  }

  public ushort Reserved2()
  {
    return avjb;
  }

  public byte[] Data()
  {
    return avje;
  }

  public string Name()
  {
    return avjc;
  }

  public void SetName(string value)
  {
    avjc = value;
  }

  public override int GetSizeHint()
  {
    return 0;
  }

  public ushort DataLength()
  {
    return avjd;
  }

  public void SetDataLength(ushort value)
  {
    avjd = value;
  }

  public override bool IsCustomName()
  {
    // Zero flags and BuiltIn alone both count as not custom, while BuiltIn combined with any other
    // flag counts as custom.
    if (aviz != 0)
    {
      return aviz != OptionFlags.BuiltIn;
    }
    return false;
  }

  public bool IsBuiltIn()
  {
    return (aviz & OptionFlags.BuiltIn) != 0;
  }

  public void SetBuiltIn(bool value)
  {
    SetFlag(OptionFlags.BuiltIn, value);
  }

  public bool WantsAdvise()
  {
    return (aviz & OptionFlags.WantAdvise) != 0;
  }

  public void SetWantsAdvise(bool value)
  {
    SetFlag(OptionFlags.WantAdvise, value);
  }

  public bool WantsPicture()
  {
    return (aviz & OptionFlags.WantPicture) != 0;
  }

  public void SetWantsPicture(bool value)
  {
    SetFlag(OptionFlags.WantPicture, value);
  }

  public bool IsOle()
  {
    return (aviz & OptionFlags.Ole) != 0;
  }

  public void SetOle(bool value)
  {
    SetFlag(OptionFlags.Ole, value);
  }

  public bool IsOleLink()
  {
    return (aviz & OptionFlags.OleLink) != 0;
  }

  public void SetOleLink(bool value)
  {
    SetFlag(OptionFlags.OleLink, value);
  }

  private void SetFlag(OptionFlags flag, bool value)
  {
    if (value)
    {
      aviz |= flag;
      return;
    }
    // Only the given bit is cleared and the others are kept; for example, clearing WantAdvise
    // leaves BuiltIn set.
    aviz = (OptionFlags)((int)aviz & ~(int)flag);
  }

  public ExternNameRecord()
  {
    avjc = string.Empty;
  }

  public ExternNameRecord(int reserve)
    : base(reserve)
  {
    avjc = string.Empty;
  }

  public override void ReadData()
  {
    int offset = 0;
    aviz = (OptionFlags)__n6b51d431df5d7f141cbececc(offset);
    offset += 2;
    avja = __n6b51d431df5d7f141cbececc(offset);
    offset += 2;
    avjb = __n6b51d431df5d7f141cbececc(offset);
    offset += 2;
    int length;
    avjc = __n5feceb66ffc86f38d952786c(offset, out length);
    offset += length + 2;
    // Built-in names store the data length as a word. Other names that are not OLE links take all
    // remaining bytes, for example m_iLength 20 at offset 12 gives 8 bytes. OLE links keep
    // whatever avjd already held.
    if (IsBuiltIn())
    {
      avjd = __n6b51d431df5d7f141cbececc(offset);
      offset += 2;
    }
    else if (!IsOleLink())
    {
      avjd = (ushort)(m_iLength - offset);
    }
    avje = new byte[avjd];
    Buffer.BlockCopy(fbl, offset, avje, 0, avjd);
    offset += avjd;
  }

  public override void WriteRecord(ExcelVersion version)
  {
    if (!IsOleLink() && !IsBuiltIn())
    {
      WriteNameWithData();
      return;
    }
    // Flags cannot be zero at this point, so writing goes on only when they are exactly BuiltIn
    // with a zero data length; any other case returns without writing.
    if (aviz != 0)
    {
      if (aviz != OptionFlags.BuiltIn || avjd != 0)
        return;
    }
    bool autoGrow = AutoGrowData;
    // Growth is enabled for these writes, and the caller's setting is restored at the end.
    AutoGrowData = true;
    __n5feceb66ffc86f38d952786c(0, (ushort)aviz);
    __n5feceb66ffc86f38d952786c(2, avja);
    __n5feceb66ffc86f38d952786c(4, avjb);
    // The name follows the three 2-byte fields, and the ref overload advances m_iLength past it so
    // the next write lands after it.
    m_iLength = 6;
    __n5feceb66ffc86f38d952786c(ref m_iLength, avjc);
    // Given the guard above, only the exact BuiltIn case with avjd zero reaches here, so this
    // writes a zero length word and no data.
    if (aviz == 0 || aviz == OptionFlags.BuiltIn)
    {
      __n5feceb66ffc86f38d952786c(m_iLength, avjd);
      m_iLength += 2;
      if (avjd > 0)
      {
        __n5feceb66ffc86f38d952786c(m_iLength, avje, 0, (int)avjd);
        m_iLength += avjd;
      }
    }
    AutoGrowData = autoGrow;
  }

  private void WriteNameWithData()
  {
    bool autoGrow = AutoGrowData;
    AutoGrowData = true;
    m_iLength = 0;
    __n5feceb66ffc86f38d952786c(m_iLength, (ushort)aviz);
    m_iLength += 2;
    // The 4 bytes where ReadData finds the two reserved words are written as zero, not from avja
    // and avjb.
    fcd(m_iLength, 0);
    m_iLength += 4;
    // No data length word is written in this layout; the data follows the name directly, which
    // matches ReadData taking the rest of the record.
    m_iLength += __n5feceb66ffc86f38d952786c(m_iLength, avjc);
    if (avje != null && avje.Length > 0)
    {
      __n6b86b273ff34fce19d6b804e(m_iLength, avje);
      m_iLength += avje.Length;
    }
    AutoGrowData = autoGrow;
  }
}

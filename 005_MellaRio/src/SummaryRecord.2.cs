/*
 * Holds the fixed-size header that opens a SummaryRecord: two 32-bit integers followed by a
 * 20-byte class identifier. ReadFields fills the fields from a byte array. The index overload
 * writes fixed values into a buffer and returns the advanced index. Serialize writes the current
 * field values to a stream. The size method reports 28, which SummaryRecord adds to its read
 * position after reading the header.
 */
using System;
using System.Text;

partial class SummaryRecord
{
  private sealed partial class ClassHeader : BinaryRecord
  {
    #region Constructors

    internal ClassHeader()
    {
      this.Reserved = -131071;
      this.Flags = 2563;
      this.ClassId = new byte[0x14];
    }
    #endregion

    #region Public
    
    internal override void ReadFields(byte[] data, int index)
    {
      this.Reserved = BinaryRecord.jej(data, ref index);
      this.Flags = BinaryRecord.jej(data, ref index);
      this.ClassId = BinaryRecord.__n5feceb66ffc86f38d952786c(data, 0x14, ref index);
    }

    /// <summary>
    /// Writes the constructor's default constants rather than the current fields, and replaces
    /// ClassId with the fixed table before writing it.
    /// </summary>
    internal override int __n5feceb66ffc86f38d952786c(byte[] data, int index)
    {
      BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref index, -131071);
      BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref index, 2563);

      this.ClassId = new byte[] { 
        0xFF, 0xFF, 0xFF, 0xFF,
        0x65, 0xCA, 0x01, 0xB8, 0xFC, 0xA1, 0xD0, 0x11,
        0x85, 0xAD, 0x44, 0x45, 0x53, 0x54, 0x00, 0x00
        };

      BinaryRecord.__n5feceb66ffc86f38d952786c(data, ref index, this.ClassId);

      return index;
    }

    internal void Serialize(OutputStream stream)
    {
      byte[] data;

      data = BitConverter.GetBytes(this.Reserved);
      stream.Write(data, 0, 4);
      
      data = BitConverter.GetBytes(this.Flags);
      stream.Write(data, 0, 4);

      // A null ClassId is written as 20 zero bytes, so the header still takes 28 bytes.
      if (this.ClassId != null)
      {
        stream.Write(this.ClassId, 0, 0x14);
      }
      else
      {
        stream.Write(new byte[0x14], 0, 0x14);
      }
    }

    #endregion

    #region Size

    internal override int __n5feceb66ffc86f38d952786c()
    {
      // 4 + 4 + 0x14 (20) = 28.
      return 28;
    }

    #endregion
  }
}

/*
 * HeaderRecord carries one unsigned 32-bit value for a record of type 11008. ReadHeader takes it
 * from the four bytes at the given offset. WriteTo stores it back at an offset and returns
 * GetFieldSize, which is four bytes, so a caller writing several records can advance by that
 * count.
 */
using System.Windows.Forms;
using System.Windows;

internal partial class HeaderRecord : RecordBase
{
    internal const int HeaderSize = 11008;
    private uint headerValue;

    internal HeaderRecord()
    {
      this.recordType = 11008;
    }

    internal HeaderRecord(object parent, int version, int instance, int length, byte[] data)
      : base(parent, version, instance, length, data)
    {
    }

    protected override void ReadHeader(byte[] data, int offset, int length)
    {
      this.headerValue = (uint) ByteHelper.ReadInt32(data, offset);
    }

    internal override int WriteTo(int offset, byte[] buffer)
    {
      ByteHelper.WriteUInt32(buffer, offset, (long) (int) this.headerValue);
      return this.GetFieldSize();
    }

    internal override int GetFieldSize()
    {
      return sizeof (uint);
    }

    internal override int GetRecordType()
    {
      return 11008;
    }

    internal uint Value
    {
      get
      {
        return this.headerValue;
      }
      set
      {
        this.headerValue = value;
      }
    }
}

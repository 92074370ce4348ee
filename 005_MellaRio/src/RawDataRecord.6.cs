/// <summary>
/// Record with code 144 whose body, after the base body, carries data only when it is set: a 16-bit
/// value 512, then the data length as a 16-bit value, then the bytes themselves.
/// </summary>
internal class RawDataRecord : RecordBase
{
    private byte[] data;
    internal RawDataRecord() : base()
    {
        SetRecordCode((short)144);
    }
    internal byte[] Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }
    #region RecordBase Members
    internal override void WriteBody(RecordWriter writer)
    {
        base.WriteBody(writer);
        if (this.data != null)
        {
            writer.WriteUInt16(512);
            writer.Write((short)this.data.Length);//length
            writer.Write(this.data);
        }
    }
    #endregion
}

internal abstract partial class RecordBase2 {
    internal const short OptionBitsA = 8224;

    internal const short OptionBitsB = 2080;

    internal const short OptionBitsC = 16384;

    /// <summary>
    /// Raw payload that follows the 4-byte header. It may be null, and its length is kept apart
    /// from dataSize.
    /// </summary>
    protected byte[] RecordData;
    private short dataSize;
    private short recordType;
    protected CipherMode2 Version = CipherMode2.CTS;

    protected RecordBase2() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short DataSize() {
        return dataSize;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void DataSize(short value) {
        dataSize = value;
    }

    /// <summary>
    /// sets the length of the record data
    /// </summary>
    /// <param name="value">new value of the length</param>
    internal void SetDataSize(int value) {
        // Casts to short, so values above 32767 wrap; for example, 40000 becomes -25536.
        // SetRecordType casts the same way.
        dataSize = (short)value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] Data() {
        return RecordData;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short RecordType() {
        return recordType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void RecordType(short value) {
        recordType = value;
    }

    /// <summary>
    /// sets the record type
    /// </summary>
    /// <param name="value">new value of the type</param>
    internal void SetRecordType(int value) {
        recordType = (short)value;
    }

    /// <summary>
    /// Writes Type and Length properties to write stream
    /// </summary>
    /// <param name="writer">write stream</param>
    protected void WriteHeader(RecordWriter writer) {
        // The type is written first, then the length, each as a 16-bit value.
        writer.adkx(recordType);
        writer.adkx(dataSize);
    }

    /// <summary>
    /// Writes the record as one buffer. Bytes 0–1 hold recordType and bytes 2–3 hold dataSize, both
    /// in BitConverter's machine byte order, followed by RecordData when it is present. dataSize is
    /// written as stored, so it matches the payload only when set through SetData or kept in step
    /// by the caller. A null or empty payload yields just the 4 header bytes.
    /// </summary>
    internal virtual void __n5feceb66ffc86f38d952786c(RecordWriter writer) {
        byte[] buffer;
        if (RecordData != null) {
            if (RecordData.Length == 0) {
                buffer = new byte[4];
                System.Array.Copy(System.BitConverter.GetBytes(recordType), 0, buffer, 0, 2);
                System.Array.Copy(System.BitConverter.GetBytes(dataSize), 0, buffer, 2, 2);
            } else {
                buffer = new byte[RecordData.Length + 4];
                System.Array.Copy(System.BitConverter.GetBytes(recordType), 0, buffer, 0, 2);
                System.Array.Copy(System.BitConverter.GetBytes(dataSize), 0, buffer, 2, 2);
                System.Array.Copy(RecordData, 0, buffer, 4, RecordData.Length);
            }
            writer.adkx(buffer);
        } else {
            buffer = new byte[4];
            System.Array.Copy(System.BitConverter.GetBytes(recordType), 0, buffer, 0, 2);
            System.Array.Copy(System.BitConverter.GetBytes(dataSize), 0, buffer, 2, 2);
            writer.adkx(buffer);
        }
    }

    internal void SetData(byte[] data) {
        // Keeps the caller's array rather than copying it, and takes dataSize from its length, or
        // 0 for null.
        RecordData = data;
        if (data != null) dataSize = (short)data.Length;
        else dataSize = 0;
    }

    /// <summary>
    /// Copies the length and the first DataSize() bytes of the source payload into a new array, but
    /// not the record type. The source payload must be non-null and at least that long, or
    /// Array.Copy throws.
    /// </summary>
    internal void CopyFrom(RecordBase2 source) {
        DataSize(source.DataSize());
        RecordData = new byte[DataSize()];
        System.Array.Copy(source.RecordData, RecordData, DataSize());
    }
}

using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// CFB header block.
/// </summary>
internal partial class BinaryRecord
{
    #region Consts

    internal const int SheetMarker = 109;
    internal const int RecordType = 76;
    private const int MAX_SUPPORTED_MINOR_VER = 3;
    internal const long Signature = -2226271756974174256L;
    private const int HEADER_CLSID_LENGTH = 16;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="BinaryRecord"/> class.
    /// </summary>
    internal BinaryRecord()
    {
        MajorVersion = 33;
        MinorVersion = 3;
        RowCount     = 9;
        ColumnCount  = 6;
        BlockLimit   = 4096u;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BinaryRecord"/> class.
    /// </summary>
    /// <param name="bReader">The b reader.</param>
    internal BinaryRecord(BinaryReader bReader)
    {
        // Validate header signature
        long signature = bReader.ReadInt64();

        if (signature != Signature)
            throw new InvalidOperationException(RecordTableEnumerator.b("", 4));

        // Header CLSID (should be empty)
        byte[] unknown = bReader.ReadBytes(HEADER_CLSID_LENGTH);

        // Version info
        MajorVersion = bReader.ReadUInt16();
        MinorVersion = bReader.ReadUInt16();

        if (MinorVersion > MAX_SUPPORTED_MINOR_VER)
            throw new NotSupportedException(RecordTableEnumerator.b("", 4));

        bReader.ReadUInt16(); // byte order.

        RowCount = bReader.ReadUInt16();
        ColumnCount = bReader.ReadUInt16();
        bReader.ReadUInt16(); // (unused)

        bReader.ReadUInt32(); // (unused2)

        FirstRow = bReader.ReadInt32();
        LastRow = bReader.ReadInt32();

        DataOffset = bReader.ReadUInt32();
        bReader.ReadUInt32(); // transaction signature number (unused).

        BlockLimit = bReader.ReadUInt32();
        IndexOffset = bReader.ReadUInt32();
        SectorCount = bReader.ReadInt32();
        TableOffset = bReader.ReadUInt32();
        TableLength = bReader.ReadInt32();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Writes the header bytes.
    /// </summary>
    /// <param name="bWriter">The b writer.</param>
    internal void Write(BinaryWriter bWriter)
    {
        // Write header signature
        bWriter.Write(Signature);

        // Header CLSID (should be empty)
        bWriter.Write(new byte[HEADER_CLSID_LENGTH]);

        // Version info
        bWriter.Write(MajorVersion);
        bWriter.Write(MinorVersion);
        bWriter.Write((ushort)0xFFFE); // Byte order
        bWriter.Write(RowCount);
        bWriter.Write(ColumnCount);
        bWriter.Write((short)0); // Unused
        bWriter.Write((int)0); // Unused2

        bWriter.Write(FirstRow);
        bWriter.Write(LastRow);

        bWriter.Write(DataOffset);
        bWriter.Write((int)0); // TSN, Unused.
        bWriter.Write(BlockLimit);
        bWriter.Write(IndexOffset);
        bWriter.Write(SectorCount);
        bWriter.Write(TableOffset);
        bWriter.Write(TableLength);
    }

    /// <summary>
    /// Determines whether the size reaches the block limit.
    /// </summary>
    /// <param name="lSize">Size of the length.</param>
    /// <returns>
    /// 	<c>true</c> if the size is not less than the block limit; otherwise, <c>false</c>.
    /// </returns>
    internal bool IsBeyondLimit(long lSize)
    {
        return lSize >= BlockLimit;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the size in bytes of the sectors.
    /// </summary>
    internal int Size
    {
        get { return SectorCount * 512; }
    }

    #endregion

    #region Fields

    internal ushort MajorVersion;
    internal ushort MinorVersion;
    internal ushort RowCount;
    internal ushort ColumnCount;
    internal int FirstRow;
    internal int LastRow;
    internal uint DataOffset;
    internal uint BlockLimit;
    internal uint IndexOffset;
    internal int SectorCount;
    internal uint TableOffset;
    internal int TableLength;

    #endregion
}

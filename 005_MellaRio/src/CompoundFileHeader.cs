/*
 * Holds the fixed-size header of a sector-based compound file and moves it to and from a stream.
 * The parameterless constructor fills defaults for a new file, and the BinaryReader constructor
 * parses an existing header. Write emits the fields in the same order the reader consumes them, so
 * both cover 76 bytes, though Write always puts out a zero identifier block and a 65534 marker
 * word in place of what was read. IsLargeStream and ByteSize derive sizes from the fields.
 */
using System;
using System.IO;

internal partial class CompoundFileHeader
{
    internal const int FormatCodeA = 109;
    internal const int FormatCodeB = 76;
    const int MaxRevision = 3;
    /// <summary>
    /// Same value the reader compares against and Write emits first; a stream whose first eight
    /// bytes differ is rejected.
    /// </summary>
    internal const long Signature = -2226271756974174256L;
    const int ClsidLength = 16;
    internal ushort Version;
    internal ushort Revision;
    internal ushort SectorShift;
    internal ushort MiniSectorShift;
    internal int FatSectorCount;
    internal int DirectoryStartSector;
    internal uint TransactionSignature;
    internal uint MiniStreamCutoff;
    internal uint FirstMiniFatSector;
    internal int SectorCount;
    internal uint MiniFatStart;
    internal int DifatCount;

    internal CompoundFileHeader()
    {
        Version = 33;
        Revision = 3;
        // A shift of 9 means 1 << 9 = 512-byte sectors, the same 512 that ByteSize multiplies by;
        // the mini shift of 6 gives 64-byte units.
        SectorShift = 9;
        MiniSectorShift = 6;
        // Streams shorter than 4096 bytes fall below the cutoff that IsLargeStream tests.
        MiniStreamCutoff = 4096u;
    }

    internal CompoundFileHeader(BinaryReader reader)
    {
        long signature = reader.ReadInt64();
        // Checked before anything else is read, so a non-matching stream fails after consuming
        // only eight bytes.
        if (signature != -2226271756974174256L)
        {
            throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        // The 16-byte identifier block is skipped here, and Write replaces it with zeros.
        reader.ReadBytes(16);
        Version = reader.ReadUInt16();
        Revision = reader.ReadUInt16();
        // Revisions up to 3 are accepted; 4 or higher throws NotSupportedException after 28 bytes
        // have been read.
        if (Revision > 3)
        {
            throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        // This word and the reads at the next two skipped positions are discarded; Write puts back
        // 65534 here and zeros in the others.
        reader.ReadUInt16();
        SectorShift = reader.ReadUInt16();
        MiniSectorShift = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt32();
        FatSectorCount = reader.ReadInt32();
        DirectoryStartSector = reader.ReadInt32();
        TransactionSignature = reader.ReadUInt32();
        reader.ReadUInt32();
        MiniStreamCutoff = reader.ReadUInt32();
        FirstMiniFatSector = reader.ReadUInt32();
        SectorCount = reader.ReadInt32();
        MiniFatStart = reader.ReadUInt32();
        DifatCount = reader.ReadInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        writer.Write(-2226271756974174256L);
        writer.Write(new byte[16]);
        writer.Write(Version);
        writer.Write(Revision);
        writer.Write((ushort)65534);
        writer.Write(SectorShift);
        writer.Write(MiniSectorShift);
        writer.Write((short)0);
        writer.Write(0);
        writer.Write(FatSectorCount);
        writer.Write(DirectoryStartSector);
        writer.Write(TransactionSignature);
        writer.Write(0);
        writer.Write(MiniStreamCutoff);
        writer.Write(FirstMiniFatSector);
        writer.Write(SectorCount);
        writer.Write(MiniFatStart);
        writer.Write(DifatCount);
    }

    internal bool IsLargeStream(long length)
    {
        // The boundary is inclusive: with the default cutoff a 4096-byte stream is large and a
        // 4095-byte one is not.
        return length >= MiniStreamCutoff;
    }

    internal int ByteSize()
    {
        // Uses a fixed 512 bytes per sector rather than SectorShift; for example 3 sectors gives
        // 1536, and in an unchecked context a SectorCount above 4194303 wraps to a negative
        // result.
        return SectorCount * 512;
    }
}

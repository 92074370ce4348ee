using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads and writes the sector index table of a compound file.
/// </summary>
internal class DifatHelper
{
    private const uint EndOfChain = 0xFFFFFFFE;

    private DifatHelper()
    {
    }

    /// <summary>
    /// Reads the sector index table from the header and the chained index sectors.
    /// </summary>
    /// <param name="src">Stream for reading.</param>
    /// <param name="sectorCount">Count of indexed sectors.</param>
    /// <param name="firstSector">Index of the first chained index sector.</param>
    /// <param name="chainLength">Count of chained index sectors.</param>
    /// <returns>Returns the table read into memory.</returns>
    internal static SectorIdList ReadDifat(Stream src, int sectorCount, uint firstSector, int chainLength)
    {
        MemoryStream stream = new MemoryStream();
        byte[] sector = new byte[512];
        src.Position = 76L;
        int headerSize = Math.Min(sectorCount, 109) * 4;
        src.Read(sector, 0, headerSize);
        stream.Write(sector, 0, headerSize);
        uint nextSector = firstSector;
        for (int i = 0; i < chainLength; i++)
        {
            src.Position = SectorHelper.Locate(nextSector, true);
            src.Read(sector, 0, 512);
            int dataSize = 508;
            stream.Write(sector, 0, dataSize);
            nextSector = sector[dataSize] | (uint)sector[dataSize + 1] << 8 | (uint)sector[dataSize + 2] << 16 | (uint)sector[dataSize + 3] << 24;
        }

        return new SectorIdList(stream);
    }

    /// <summary>
    /// Writes the sector index table into the header and, when it does not fit there,
    /// into chained index sectors starting at the current position.
    /// </summary>
    /// <param name="dest">Stream for writing data.</param>
    /// <param name="firstSector">Index of the first indexed sector.</param>
    /// <param name="sectorCount">Count of indexed sectors.</param>
    /// <param name="header">Header that receives the chain start and length.</param>
    internal static void WriteDifat(Stream dest, uint firstSector, int sectorCount, CompoundFileHeader header)
    {
        uint sector = firstSector;
        BinaryWriter writer = new BinaryWriter(dest, Encoding.Unicode);
        long oldStreamPosition = dest.Position;
        dest.Position = 76L;
        int headerCount = Math.Min(sectorCount, 109);
        for (int i = 0; i < headerCount; i++)
        {
            writer.Write(sector);
            sector++;
        }

        SectorHelper.Locate(writer);
        dest.Position = oldStreamPosition;
        int remaining = sectorCount - headerCount;
        if (remaining <= 0)
        {
            header.FirstDifatSector = EndOfChain;
            header.DifatSectorCount = 0;
            return;
        }

        header.FirstDifatSector = SectorHelper.Locate(dest.Position, true);
        header.DifatSectorCount = 0;
        while (remaining > 0)
        {
            int count = Math.Min(remaining, 127);
            for (int i = 0; i < count; i++)
            {
                writer.Write(sector);
                sector++;
            }

            SectorHelper.Locate(writer);
            remaining -= count;
            header.DifatSectorCount++;
            dest.Position -= 4L;
            if (remaining <= 0)
            {
                writer.Write(EndOfChain);
            }
            else
            {
                uint nextSector = SectorHelper.Locate(dest.Position, true) + 1u;
                writer.Write(nextSector);
            }
        }
    }
}

/*
 * Reads and writes chains of 4-byte little-endian sector numbers. Up to 109 entries sit in the
 * header at offset 0x4c. Any further entries sit in 512-byte sectors that each hold 127 entries,
 * followed by a link to the next sector. ReadSectorChain collects these entries into a
 * SectorTable. WriteSectorChain writes consecutive numbers and records the chain's first sector
 * and block count in the given entry.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
class CompoundFileReader {
    private CompoundFileReader() {
    }
    internal static SectorTable ReadSectorChain(Stream stream, int headerEntries, uint firstSector, int sectorCount) {
        // create empty mem stream
        MemoryStream memoryStream = new MemoryStream();
        byte[] buffer = new byte[0x200];
        // copy initial bits
        stream.Position = 0x4c;
        // Caps the header part at 109 entries, which is 436 bytes. For example, 200 entries copy
        // 436 bytes here and read the remaining 91 from the chain.
        int headerBytes = Math.Min(headerEntries, 0x6d) * 4;
        stream.Read(buffer, 0, headerBytes);
        memoryStream.Write(buffer, 0, headerBytes);
        uint sector = firstSector;
        for (int i = 0; i < sectorCount; i++) {
            stream.Position = StreamHelper2.ojd(sector, true);
            stream.Read(buffer, 0, 0x200);
            // The first 508 bytes of each sector are entries, and the last four hold the next
            // sector number.
            int offset = 0x1fc;
            memoryStream.Write(buffer, 0, offset);
            sector = (((buffer[offset] | ((uint)buffer[offset + 1] << 8)) | ((uint)buffer[offset + 2] << 0x10)) | ((uint)buffer[offset + 3] << 0x18));
        }
        return new SectorTable(memoryStream);
    }
    internal static void WriteSectorChain(Stream stream, uint firstValue, int count, DirectoryEntry2 entry) {
        uint value = firstValue;
        BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
        long position = stream.Position;
        stream.Position = 0x4c;
        int headerCount = Math.Min(count, 0x6d); // this is the number remaining in the first block, thereafter they're all in headers
        for (int i = 0; i < headerCount; i++) {
            writer.Write(value++);
        }
        StreamHelper2.ojd(writer);
        stream.Position = position;
        int remaining = count - headerCount;
        // When every value fits in the header, the entry gets the end marker 0xFFFFFFFE and a
        // block count of 0.
        if (remaining <= 0) {
            entry.aotw = 0xfffffffe;
            entry.aotx = 0;
            return;
        }
        entry.aotw = StreamHelper2.ojd(stream.Position, true);
        entry.aotx = 0;
        while (remaining > 0) {
            // For example, a count of 300 puts 109 values in the header, then writes blocks of 127
            // and 64, leaving aotx at 2.
            int chunk = Math.Min(remaining, 0x7f);
            for (int j = 0; j < chunk; j++) {
                writer.Write(value++);
            }
            StreamHelper2.ojd(writer);
            remaining -= chunk;
            entry.aotx++;
            stream.Position -= 4L;
            // The link is written four bytes back from where the stream stands. It is the end
            // marker after the last block, or otherwise the current sector number plus one, so the
            // blocks occupy consecutive sectors.
            if (remaining <= 0) {
                writer.Write((uint)0xfffffffe);
            } else {
                uint nextSector = StreamHelper2.ojd(stream.Position, true) + 1;
                writer.Write(nextSector);
            }
        }
    }
}

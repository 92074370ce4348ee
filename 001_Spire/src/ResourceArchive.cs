/*
 * Reads and writes a container laid out as an 8-byte header, a payload and an entry table. The
 * header holds TotalLength, the header plus payload size, and TableLength; the table holds
 * EntryCount then packed NameRecords, and header and table each pass through a newly created
 * index-0 cipher. ReadEntry slices one entry out of the payload by its offset and length, then
 * deciphers it with a cipher for that entry's index.
 */
using System;
using System.IO;

internal partial class ResourceArchive
{
    public uint TotalLength = 0;
    public uint TableLength = 0;//data-length
    public byte[] Payload;
    public uint EntryCount = 0;
    public NameRecord[] Entries;

    internal int ComputeSize()
    {
        int size = 0;
        foreach (NameRecord pt in Entries) size += pt.GetSize();
        // Header, payload, 4-byte count, then each record's size: e.g. a 100-byte payload and two
        // 12-byte records give 8+100+4+24 = 136. Serialize writes TableLength table bytes into
        // this, so TableLength must equal 4 plus the record sizes.
        return 8 + Payload.Length + 4 + size;
    }

    internal byte[] Serialize(CipherFactory factory)
    {
        byte[] buf = new byte[this.ComputeSize()];
        byte[] buftmp = new byte[8];

        EndianBinaryCodec.WriteInt32At(buftmp, 0, (int)this.TotalLength);
        EndianBinaryCodec.WriteInt32At(buftmp, 4, (int)this.TableLength);
        CipherWrapper enctmp = factory.CreateCipher(0);
        byte[] tmp = enctmp.Transform(buftmp);
        Array.Copy(tmp, 0, buf, 0, tmp.Length);

        Array.Copy(this.Payload, 0, buf, 8, this.Payload.Length);

        byte[] data = new byte[TableLength];
        EndianBinaryCodec.WriteInt32At(data, 0, (int)this.EntryCount);
        // Records are packed back to back after the 4-byte count; index advances by each record's
        // own size.
        for (int i = 0, index = 4; i < Entries.Length; i++)
        {
            Entries[i].Write(index, data);
            index += Entries[i].GetSize();
        }
        enctmp = factory.CreateCipher(0);
        byte[] newdatatmp = enctmp.Transform(data);
        Array.Copy(newdatatmp, 0, buf, 8 + Payload.Length, newdatatmp.Length);
        return buf;
    }

    public static ResourceArchive Deserialize(Stream stream, CipherFactory factory)
    {
        ResourceArchive result = new ResourceArchive();
        CipherWrapper enctmp = factory.CreateCipher(0);

        byte[] buftmp = EndianBinaryCodec.ReadBytesFromStream(stream, 8);
        byte[] datatmp;
        buftmp = enctmp.Apply(buftmp);

        result.TotalLength = BitConverter.ToUInt32(buftmp, 0);
        result.TableLength = BitConverter.ToUInt32(buftmp, 4);

        // TotalLength must cover the 8-byte header and both lengths must fit in int, as they
        // become array sizes; TotalLength 8 means an empty payload.
        if (result.TotalLength < 8u || result.TotalLength > (uint)int.MaxValue || result.TableLength > (uint)int.MaxValue)
        {
            throw new InvalidDataException();
        }
        // On a seekable stream, payload plus table must fit in the bytes left; a non-seekable
        // stream skips this check.
        if (stream.CanSeek)
        {
            long remaining = stream.Length - stream.Position;
            if ((long)result.TotalLength - 8L + (long)result.TableLength > remaining)
            {
                throw new InvalidDataException();
            }
        }

        // Payload length is TotalLength minus the 8 header bytes already read.
        uint index = result.TotalLength - 8;
        result.Payload = EndianBinaryCodec.ReadBytesFromStream(stream, (int)index);

        enctmp = factory.CreateCipher(0);
        datatmp = EndianBinaryCodec.ReadBytesFromStream(stream, (int)result.TableLength);
        buftmp = enctmp.Apply(datatmp);

        MemoryStream ms = new MemoryStream(buftmp);
        using (ms)
        {
            result.EntryCount = (uint)EndianBinaryCodec.ReadInt32FromStream(ms);
            // Caps the count by the table bytes left, so a corrupt count can't allocate a huge
            // array.
            if ((long)result.EntryCount > ms.Length - ms.Position)
            {
                throw new InvalidDataException();
            }
            result.Entries = new NameRecord[result.EntryCount];
            for (int i = 0; i < result.EntryCount; i++)
            {
                NameRecord pt = NameRecord.Read(ms);
                result.Entries[i] = pt;
            }
        }
        return result;
    }

    public byte[] ReadEntry(CipherFactory factory, int entryIndex)
    {
        NameRecord pt = Entries[entryIndex];
        // FirstValue counts from the container start, so 8 is subtracted to index Payload, with
        // ulong sums to avoid overflow; e.g. FirstValue 20 and SecondValue 30 need at least 42
        // payload bytes.
        if (pt.FirstValue < 8u || (ulong)(pt.FirstValue - 8u) + (ulong)pt.SecondValue > (ulong)Payload.Length)
        {
            throw new InvalidDataException();
        }
        byte[] data = new byte[pt.SecondValue];
        Array.Copy(Payload, (long)((ulong)(pt.FirstValue - 8u)), data, 0L, (long)((ulong)pt.SecondValue));
        // Each entry is deciphered by a cipher created for its own index.
        CipherWrapper cipher = factory.CreateCipher(entryIndex);
        byte[] result = cipher.Apply(data);
        return result;
    }
}

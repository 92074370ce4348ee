/*
 * Reads and writes a compound file: a header, a FAT, a mini FAT for small streams, a DIFAT and a
 * directory, with every stream split into fixed-size sectors. Load pulls the header and FAT from a
 * PackageReader, rebuilds the mini stream when there is one, lets the storage compose its entries
 * and then gives each blob its data through the mini FAT or the FAT. Save builds a new header and
 * tables, allocates chains for streams, mini FAT, mini stream and directory in that order, then
 * writes the header, the DIFAT and all sectors ordered by sector index.
 */
using System;
using System.Collections;
using System.IO;

internal partial class PresentationFile
{
    /// <summary>
    /// Stays null after the default constructor until Save or Load sets it, as do the table fields.
    /// </summary>
    private CompoundFileHeader header;
    private IIntSource fat;
    private BlockIntTable miniFat;
    private ChunkProvider reader;
    /// <summary>
    /// Mini-stream contents cut into mini-sector payloads; only held during Load.
    /// </summary>
    private ArrayList miniSectors;
    private OleStorageBuilder storage;
    private PackedIntList difat;

    public PresentationFile()
    {
        // The root name comes from AnimationEffectCollection.b called with the empty string and
        // this value.
        int pos = 14;
        storage = new OleStorageBuilder();
        storage.SetRoot(new ElementContainer(Spire.Presentation.Collections.AnimationEffectCollection.b("", pos)));
    }

    public PresentationFile(Stream inStream)
    {
        Load(inStream);
    }

    public void Load(Stream inStream)
    {
        reader = new PackageReader(inStream);
        header = reader.__n5feceb66ffc86f38d952786c();
        fat = reader.__n4e07408562bedb8b60ce05c1();
        storage = new OleStorageBuilder();
        int miniStreamSize = storage.GetStreamSize(reader);

        // Only when this field differs from -2 does the file have a mini FAT and mini stream to
        // read; otherwise miniFat stays unset.
        if (header.GetTransactionSignature() != -2)
        {
            miniFat = new BlockIntTable(header.GetMiniSectorSize());
            miniFat.Load(header.GetTransactionSignature(), fat, reader);
            ReadMiniStream(miniStreamSize);
        }

        storage.Compose(reader);
        ArrayList entries = storage.GetEntries();
        for (int index = 0; index < entries.Count; index++)
        {
            NamedTreeNode node = (NamedTreeNode)entries[index];
            if (!(node is BinaryBlob2))
            {
                continue;
            }
            BinaryBlob2 blob = (BinaryBlob2)node;
            // Blobs whose Level is below the header's GetFirstDirectorySector value read their
            // data through the mini FAT and mini-sector list, the others through the FAT and
            // reader. Save uses the same test, so both paths split entries the same way.
            if (blob.Level() < header.GetFirstDirectorySector())
            {
                blob.ktg(blob.Index(), (IntArrayBase)miniFat, miniSectors);
            }
            else
            {
                blob.ktg(blob.Index(), (IntArrayBase)fat, reader);
            }
        }

        // Dropping these references means the reader and mini sectors are not available after Load
        // returns.
        reader = null;
        miniSectors = null;
    }

    private void ReadMiniStream(int size)
    {
        BinaryBlob2 miniStream = new BinaryBlob2(size, (IntArrayBase)fat, reader);
        miniSectors = new ArrayList();
        int sectorSize = header.GetMiniSectorSize();
        if (sectorSize <= 0)
        {
            throw new InvalidDataException("Invalid mini sector size.");
        }
        // The mini stream is cut into mini-sector-sized payloads. With 150 bytes and 64-byte
        // sectors the offsets are 0, 64 and 128; the last copy takes min(64, 22) = 22 bytes and
        // the rest of that payload stays zero.
        byte[] data = miniStream.__nd4735e3a265e16eee03f5971();
        for (int offset = 0; offset < data.Length; offset += sectorSize)
        {
            byte[] sector = new byte[sectorSize];
            Array.Copy(data, offset, sector, 0, Math.Min(sectorSize, data.Length - offset));
            miniSectors.Add(new BinaryPayload2(sector));
        }
    }

    public void Save(Stream outStream)
    {
        // The order matters: tables need the header's sizes, and PackMiniStream reads the mini-FAT
        // chains that AllocateStreams assigned, so streams get their start indices before the mini
        // stream is packed.
        CreateHeader();
        CreateTables();
        AllocateStreams();
        AllocateMiniFat();

        ArrayList entries = storage.GetEntries();
        BinaryBlob2 miniStream = BuildMiniStream(entries);
        BinaryBlob2 directory = storage.ExtractStream();
        AllocateDirectory(directory);

        // These header values are read from the tables only after every allocation above has run.
        header.SetDirectorySectorCount(fat.__n5feceb66ffc86f38d952786c(header.GetSectorSize()));
        header.SetMiniStreamCutoff(miniFat.__n5feceb66ffc86f38d952786c(header.GetSectorSize()));
        header.SetFirstMiniFatSector((long)difat.GetCurrentValue());
        header.SetMiniFatSectorCount(difat.__n5feceb66ffc86f38d952786c(header.GetSectorSize()));
        header.WriteHeader(outStream);

        // Keyed by sector index, so sectors go out in index order however they were added;
        // SortedList.Add throws if two parts claim the same index.
        SortedList sectors = new SortedList();
        WriteDifat(outStream, sectors);
        AddFatSectors(sectors);
        AddMiniFatSectors(sectors);
        AddMiniStreamSectors(miniStream, sectors);
        AddDirectorySectors(directory, sectors);
        AddStreamSectors(entries, sectors);

        //Write them to the Stream
        foreach (BinaryPayload2 sector in sectors.Values)
        {
            outStream.Write(sector.GetBytes(), 0, sector.GetBytes().Length);
        }
    }

    private void AddStreamSectors(ArrayList entries, SortedList sectors)
    {
        for (int index = 0; index < entries.Count; index++)
        {
            if (!(entries[index] is BinaryBlob2))
            {
                continue;
            }
            BinaryBlob2 blob = (BinaryBlob2)entries[index];
            if (blob.Level() < header.GetFirstDirectorySector())
            {
                continue;
            }
            // Each part is stored under the FAT chain entry at the same position, so part i lands
            // in the i-th sector of the blob's chain.
            ArrayList parts = blob.__n6b86b273ff34fce19d6b804e(header.GetSectorSize());
            int[] chain = fat.GetChain(blob.Index());
            for (int i = 0; i < parts.Count; i++)
            {
                sectors.Add(chain[i], parts[i]);
            }
        }
    }

    private void AddDirectorySectors(BinaryBlob2 directory, SortedList sectors)
    {
        ArrayList parts = directory.__n6b86b273ff34fce19d6b804e(header.GetSectorSize());
        int[] chain = fat.GetChain(directory.Index());
        for (int i = 0; i < parts.Count; i++)
        {
            sectors.Add(chain[i], parts[i]);
        }
    }

    private void AddMiniStreamSectors(BinaryBlob2 miniStream, SortedList sectors)
    {
        ArrayList parts = miniStream.__n6b86b273ff34fce19d6b804e(header.GetSectorSize());
        // The mini stream's chain starts at the root entry's Index, which BuildMiniStream set.
        int[] chain = fat.GetChain(storage.GetRoot().Index());
        for (int i = 0; i < parts.Count; i++)
        {
            sectors.Add(chain[i], parts[i]);
        }
    }

    private void AddMiniFatSectors(SortedList sectors)
    {
        ArrayList parts = miniFat.Split(header.GetSectorSize());
        int[] chain = fat.GetChain(header.GetTransactionSignature());
        // Runs over the chain length rather than the part count, pairing each chain entry with the
        // part at the same position.
        for (int i = 0; i < chain.Length; i++)
        {
            sectors.Add(chain[i], parts[i]);
        }
    }

    private void WriteDifat(Stream outStream, SortedList sectors)
    {
        // The DIFAT bytes go straight into the stream after the header; its split parts are also
        // placed at the positions returned by fat.wja().
        outStream.Write(difat.ToBytes(), 0, difat.ToBytes().Length);
        ArrayList parts = difat.Split(header.GetSectorSize());
        int[] positions = fat.wja();
        if (parts.Count <= 0)
        {
            // With no parts there is no last sector to mark, so the end marker is skipped.
            return;
        }

        BinaryPayload2 last = (BinaryPayload2)parts[0];
        sectors.Add(positions[0], parts[0]);
        int sectorSize = header.GetSectorSize();
        for (int i = 1; i < parts.Count; i++)
        {
            sectors.Add(positions[i], parts[i]);
            last = (BinaryPayload2)parts[i];
        }

        last.GetBytes()[sectorSize - 4] = 254;
        last.GetBytes()[sectorSize - 3] = 255;
        last.GetBytes()[sectorSize - 2] = 255;
        last.GetBytes()[sectorSize - 1] = 255;
    }

    private void AllocateDirectory(BinaryBlob2 directory)
    {
        // The start of the directory chain is stored both in the header and in the directory's
        // Index, which AddDirectorySectors later reads back.
        int start = fat.wja(directory.__n5feceb66ffc86f38d952786c(header.GetSectorSize()));
        header.SetFatSectorCount(start);
        directory.Index(start);
    }

    private BinaryBlob2 BuildMiniStream(ArrayList entries)
    {
        ArrayList smallStreams = new ArrayList();
        for (int index = 0; index < entries.Count; index++)
        {
            if (!(entries[index] is BinaryBlob2))
            {
                continue;
            }
            BinaryBlob2 blob = (BinaryBlob2)entries[index];
            // Only blobs below the threshold go into the mini stream; larger ones keep their own
            // FAT chains.
            if (blob.Level() >= header.GetFirstDirectorySector())
            {
                continue;
            }
            smallStreams.Add(blob);
        }

        BinaryBlob2 miniStream = PackMiniStream(smallStreams, miniFat, header);
        int start = fat.wja(miniStream.__n5feceb66ffc86f38d952786c(header.GetSectorSize()));
        // The root entry records where the mini stream starts and its Level, which
        // AddMiniStreamSectors relies on.
        storage.GetRoot().Index(start);
        storage.GetRoot().Level(miniStream.Level());
        return miniStream;
    }

    private void AllocateMiniFat()
    {
        int start = fat.wja(miniFat.__n5feceb66ffc86f38d952786c(header.GetSectorSize()));
        header.SetTransactionSignature(start);
    }

    private void AllocateStreams()
    {
        ArrayList entries = storage.GetEntries();
        for (int index = 0; index < entries.Count; index++)
        {
            if (!(entries[index] is BinaryBlob2))
            {
                continue;
            }
            BinaryBlob2 blob = (BinaryBlob2)entries[index];
            int start;
            if (blob.Level() < header.GetFirstDirectorySector())
            {
                // Small blobs get a chain in the mini FAT counted in mini sectors; others get a
                // FAT chain counted in full sectors.
                start = miniFat.InsertChain(blob.__n5feceb66ffc86f38d952786c(header.GetMiniSectorSize()));
            }
            else
            {
                start = fat.wja(blob.__n5feceb66ffc86f38d952786c(header.GetSectorSize()));
            }
            blob.Index(start);
        }
    }

    private void CreateTables()
    {
        fat = new IIntSource(header.GetSectorSize());
        difat = new PackedIntList(header.GetSectorSize());
        miniFat = new BlockIntTable(header.GetMiniSectorSize());
        // FAT and DIFAT are linked both ways before any allocation takes place.
        fat.wiz(difat);
        difat.SetSource(fat);
    }

    private void CreateHeader()
    {
        header = new CompoundFileHeader();
        header.SetByteOrder((short)(-2));
        // 4096 is the Level threshold the Save path compares blobs against to choose mini FAT or
        // FAT.
        header.SetFirstDirectorySector(4096);
        // The setters are given the byte sizes 512 and 64 directly, not exponents.
        header.SetSectorShift((short)512);
        header.SetMiniSectorShift((short)64);
    }

    private BinaryBlob2 PackMiniStream(ArrayList streams, BlockIntTable table, CompoundFileHeader fileHeader)
    {
        BinaryBlob2 miniStream = new BinaryBlob2();
        SortedList sectors = new SortedList();
        for (int index = 0; index < streams.Count; index++)
        {
            BinaryBlob2 blob = (BinaryBlob2)streams[index];
            ArrayList parts = blob.__n6b86b273ff34fce19d6b804e(fileHeader.GetMiniSectorSize());
            int[] chain = table.GetChain(blob.Index());
            for (int i = 0; i < parts.Count; i++)
            {
                // Keying by mini-FAT index makes the following loop append parts in mini-sector
                // order, so each part's place in the packed stream follows its index.
                sectors.Add(chain[i], parts[i]);
            }
        }

        foreach (BinaryPayload2 sector in sectors.Values)
        {
            miniStream.ktg(sector.GetBytes());
        }
        return miniStream;
    }

    public ElementContainer GetCurrentRecord()
    {
        // Returns the root container that Save writes and Load composes.
        return storage.GetRoot();
    }

    public void AddRecord(ElementContainer record)
    {
        storage.SetRoot(record);
    }
}

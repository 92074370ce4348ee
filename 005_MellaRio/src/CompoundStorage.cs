/*
 * Reads and writes compound files, which are sector-based containers of named storages and
 * streams, mapping them to and from a tree of NameLookup objects whose values are nested
 * NameLookup storages or Stream data. Loading parses the header, the FAT, the mini FAT and the
 * directory records in that order; the root tree is then built by walking the records, either
 * eagerly (the file-name constructor) or on the first GetRootStorage call. Saving flattens the
 * tree into records, writes each stream's data into the big-sector file or the 64-byte mini
 * stream, and writes the header last at offset zero.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class CompoundStorage
{
	private Stream baseStream;

	private DirectoryEntry2 header;

	private Fat fat;

	private SectorTable miniFat;

	private RecordCollection2 records;

	private MemoryStream miniStream;

	private NameLookup rootStorage;

	public static bool IsCompoundFile(Stream stream)
	{
		long position = stream.Position;
		byte[] array = new byte[4];
		int num = stream.Read(array, 0, 4);
		stream.Position = position;
		// The caller's stream position is restored before the check, so a stream can be probed
		// without being consumed.
		return HasOleSignature(array, num);
	}

	public static bool HasOleSignature(byte[] data, int length)
	{
		if (length < 4)
		{
			return false;
		}
		// Fewer than four bytes read means the stream is too short to hold the signature.
		return data[0] == 208 && data[1] == 207 && data[2] == 17 && data[3] == 224;
	}

	public CompoundStorage(NameLookup root)
	{
		rootStorage = root;
	}

	public CompoundStorage(Guid classId)
		: this(new NameLookup(classId))
	{
	}

	public CompoundStorage(string fileName)
	{
		using (Stream stream = File.OpenRead(fileName))
		{
			Load(stream);
			LoadRoot();
		}
	}

	public CompoundStorage(Stream stream)
	{
		Load(stream);
	}

	private void Load(Stream stream)
	{
		baseStream = stream;
		baseStream.Position = 0L;
		header = new DirectoryEntry2(new BinaryReader(baseStream, Encoding.Unicode));
		fat = new Fat(baseStream, header);
		fat.Read();
		CheckFat();
		// The mini FAT is always read through the main FAT (useFat is true), because the mini
		// table itself lives in big sectors.
		miniFat = new SectorTable(ReadSectorChain(header.MiniFatStartSector, header.GetMiniFatLength(), header.GetMiniFatLength(), true));
		ReadDirectory();
	}

	private void CheckFat()
	{
		// At most the first ten FAT entries are checked; if all are zero, or the FAT has no
		// entries, loading fails.
		int count = Math.Min(10, fat.GetCount());
		for (uint i = 0u; i < count; i++)
		{
			if (fat.GetNext(i) != 0u)
			{
				return;
			}
		}
		throw new InvalidOperationException(RecordTableEnumerator.Decrypt("", 13));
	}

	public void SaveToFile(string fileName)
	{
		using (Stream stream = File.Create(fileName))
		{
			SaveToStream(stream);
		}
	}

	public void SaveToStream(Stream stream)
	{
		baseStream = stream;
		// The first 512 bytes are skipped so the header can be written there after every offset is
		// known.
		baseStream.Position = 512L;
		header = new DirectoryEntry2();
		fat = new Fat(baseStream, header);
		miniFat = new SectorTable();
		miniStream = new MemoryStream();
		records = new RecordCollection2();
		AddEntries(rootStorage, null);
		// With no small streams there is no mini stream, and the mini FAT start is set to the
		// end-of-chain marker.
		if (miniStream.Length <= 0L)
		{
			header.MiniFatStartSector = 4294967294u;
		}
		else
		{
			// Record 0 is the root created by AddEntries; it owns the mini stream's location and
			// size, so the mini stream is written only after all entries are added.
			records.GetAt(0u).StartSector = WriteStream(miniStream, true);
			records.GetAt(0u).Size = miniStream.Length;
			int sectorCount;
			header.MiniFatStartSector = WriteStream(miniFat.ToStream(), true, out sectorCount);
			header.MiniFatSectorCount = sectorCount;
		}
		// The directory is written after every record's StartSector and Size have been set, and
		// the FAT is written last because every chain above appends to it.
		header.DirectoryStartSector = WriteStream(records.SaveToStream(), true);
		fat.Write();
		baseStream.Position = 0L;
		header.Write(new BinaryWriter(baseStream, Encoding.Unicode));
		baseStream.Position = baseStream.Length;
	}

	private void AddEntries(NameLookup storage, Record2 entry)
	{
		if (entry == null)
		{
			entry = new Record2(RecordTableEnumerator.Decrypt("壥", 12), true, storage.GetClassId());
			records.Add(entry);
		}
		if (storage.Count > 0)
		{
			// Child takes the index the next record will get, which is the first child added
			// below.
			entry.Child = (uint)records.Count();
		}
		for (int i = 0; i < storage.Count; i++)
		{
			string key = storage.GetKey(i) as string;
			object value = storage.GetByIndex(i);
			Record2 child;
			if (value is NameLookup)
			{
				NameLookup subStorage = value as NameLookup;
				child = new Record2(key, false, subStorage.GetClassId());
				records.Add(child);
				AddEntries(subStorage, child);
			}
			else if (value is Stream)
			{
				Stream stream = (Stream)value;
				child = new Record2(key, EntryType.Stream, stream.Length);
				records.Add(child);
				child.StartSector = WriteStream(stream, false);
			}
			else
			{
				throw new InvalidOperationException(RecordTableEnumerator.Decrypt("壜", 12));
			}
			if (i < storage.Count - 1)
			{
				// RightSibling is set only after the child's whole subtree is added, so it points
				// at the next sibling. Example: a root holding A (which contains x) and then B
				// yields records root=0, A=1, x=2, B=3, with root.Child=1, A.Child=2 and
				// A.RightSibling=3.
				child.RightSibling = (uint)records.Count();
			}
		}
	}

	private uint WriteStream(Stream source, bool useFat, out int sectorCount)
	{
		sectorCount = 0;
		if (source.Length == 0L)
		{
			return 4294967294u;
		}
		// Streams classed as large, or any write with useFat set, go into 512-byte sectors of the
		// base stream; others go into 64-byte mini sectors.
		bool large = header.IsLargeStream(source.Length) ? true : useFat;
		SectorTable table = large ? (SectorTable)fat : miniFat;
		Stream target = large ? baseStream : miniStream;
		int sectorSize = large ? 512 : 64;
		uint firstSector = StreamHelper2.GetSectorIndex(target.Position, large);
		source.Position = 0L;
		ArgumentChecker.CopyStream(source, target);
		ArgumentChecker.PadStream(target, sectorSize);
		// Data is written contiguously, so the chain links consecutive sectors. Example: 1300
		// bytes in 512-byte sectors needs 3 sectors, adding entries first+1, first+2 and the end
		// marker.
		sectorCount = ArgumentChecker.DivideRoundUp(source.Length, sectorSize);
		for (uint i = 1u; i < sectorCount; i++)
		{
			table.Add(firstSector + i);
		}
		table.Add(4294967294u);
		return firstSector;
	}

	private uint WriteStream(Stream source, bool useFat)
	{
		int sectorCount;
		return WriteStream(source, useFat, out sectorCount);
	}

	private void ReadDirectory()
	{
		records = new RecordCollection2();
		BinaryReader reader = new BinaryReader(baseStream, Encoding.Unicode);
		uint sector = header.DirectoryStartSector;
		long maxSectors = baseStream.Length / 512;
		// The count bound of file length over 512 stops the walk if the FAT chain loops.
		for (long n = 0L; sector != 4294967294u && n < maxSectors; n++)
		{
			baseStream.Position = StreamHelper2.GetSectorPosition(sector, true);
			// Each 512-byte directory sector holds four records.
			for (int i = 0; i < 4; i++)
			{
				records.Add(new Record2(reader));
			}
			sector = fat.GetNext(sector);
		}
	}

	private MemoryStream ReadSectorChain(uint startSector, int length, int maxLength, bool useFat)
	{
		maxLength = Math.Min(length, maxLength);
		bool large = useFat ? true : header.IsLargeStream(length);
		if (!large)
		{
			Record2 root = records.GetAt(0u);
			// The mini stream is loaded lazily from the root record's chain in big sectors, on the
			// first small read.
			if (root.StartSector != uint.MaxValue && miniStream == null)
			{
				miniStream = ReadSectorChain(root.StartSector, (int)root.Size, (int)root.Size, true);
			}
			if (header.GetMiniFatLength() == 0 || miniStream == null)
			{
				return new MemoryStream();
			}
		}
		SectorTable table = large ? (SectorTable)fat : miniFat;
		Stream source = large ? baseStream : miniStream;
		// The length is clamped to the source's size, so a record claiming more than the file
		// holds yields a shorter buffer.
		maxLength = (int)Math.Max(0L, Math.Min((long)maxLength, source.Length));
		MemoryStream result = new MemoryStream(maxLength);
		result.SetLength(maxLength);
		int sectorSize = large ? 512 : 64;
		int offset = 0;
		long position = source.Position;
		uint sector = startSector;
		while (sector != 4294967294u)
		{
			long sectorPosition = StreamHelper2.GetSectorPosition(sector, large);
			// Seeking happens only when the next sector is not contiguous with the previous read.
			if (position != sectorPosition)
			{
				source.Position = position = sectorPosition;
			}
			int remaining = maxLength - offset;
			if (remaining == 0)
			{
				break;
			}
			// Example: 100 bytes in mini sectors reads 64 and then 36; the remaining count then
			// reaches zero and the loop stops.
			int count = Math.Min(sectorSize, remaining);
			source.Read(result.GetBuffer(), offset, count);
			offset += count;
			position += count;
			sector = table.GetNext(sector);
		}
		return result;
	}

	public MemoryStream OpenStream(string name)
	{
		Record2 record = records.FindRecord(name);
		if (record == null)
		{
			throw new InvalidOperationException(string.Format(RecordTableEnumerator.Decrypt("", 3), name));
		}
		// maxLength is 512, so at most the first 512 bytes of the stream are returned.
		return ReadSectorChain(record.StartSector, (int)record.Size, 512, false);
	}

	private void LoadRoot()
	{
		LoadEntry(records.GetAt(0u), null);
	}

	private void LoadEntry(Record2 entry, NameLookup parent)
	{
		// Visited stops a record reached twice through child or sibling links from being loaded
		// again.
		if (entry.Visited)
		{
			return;
		}
		entry.Visited = true;
		switch (entry.Type)
		{
		case EntryType.Empty:
			// An empty record returns before its siblings are visited.
			return;
		case EntryType.Storage:
		case EntryType.Root:
		{
			NameLookup storage = new NameLookup(entry.ClassId);
			// The first root record becomes the root storage; any other storage is added to its
			// parent under the record's name.
			if (entry.Type == EntryType.Root && rootStorage == null)
			{
				rootStorage = storage;
			}
			else
			{
				parent.SetItem(entry.Name, storage);
			}
			Record2 child = records.GetChildAt(entry, entry.Child);
			if (child != null)
			{
				LoadEntry(child, storage);
			}
			break;
		}
		case EntryType.Stream:
			parent.SetItem(entry.Name, ReadSectorChain(entry.StartSector, (int)entry.Size, (int)entry.Size, false));
			break;
		default:
			throw new InvalidOperationException(RecordTableEnumerator.Decrypt("崢", 16));
		}
		// Siblings share the parent, so the left and right links fill the same NameLookup.
		Record2 left = records.GetChildAt(entry, entry.LeftSibling);
		if (left != null)
		{
			LoadEntry(left, parent);
		}
		Record2 right = records.GetChildAt(entry, entry.RightSibling);
		if (right != null)
		{
			LoadEntry(right, parent);
		}
	}

	public bool ContainsStream(string name)
	{
		return records.FindRecord(name) != null;
	}

	public NameLookup GetRootStorage()
	{
		if (rootStorage == null)
		{
			// A storage opened from a stream builds its tree only here, on the first request.
			LoadRoot();
		}
		return rootStorage;
	}

	internal Fat GetFat()
	{
		return fat;
	}
}

/*
 * Keeps a compound file (header, DIFAT, FAT, directory records, mini stream and mini FAT) in
 * memory and reads and writes entry data by following sector chains. Load copies the source bytes
 * into a MemoryStream and rebuilds each table from it, while CreateNew starts from a blank
 * 512-byte stream with only a root record. Entry data goes through GetEntryStream, SetEntryStream
 * and WriteEntryBytes, which use the mini FAT over the mini stream for small entries and the FAT
 * over the base stream for the rest. Save then writes the mini stream, mini FAT, directory, FAT,
 * DIFAT and header back in a fixed order.
 */
using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Holds a compound file in memory and reads and writes its entries.
/// </summary>
internal class CompoundFile2 : DocumentBase
{
	#region Fields
	private const string strDefaultRecord = "Root Entry";
	private const string PathString = "sample.bin";
	private const string DefaultAppName = "Stream";

	/// <summary>
	/// Base stream holding header and sectors; after Load it is always an in-memory copy, not the
	/// caller's stream.
	/// </summary>
	private Stream m_root;
	private CfbHeader m_header;
	/// <summary>
	/// FAT over the base stream; every regular-sector chain, including the directory and the mini
	/// stream itself, is resized through it.
	/// </summary>
	private FatTable m_defaultarray;
	private DifatTable m_sat;
	private RecordTable5 m_records;
	/// <summary>
	/// Root storage wrapper for record 0; Dispose treats null here as already disposed.
	/// </summary>
	private RootStorageEntry m_directory;
	/// <summary>
	/// Contents of the mini stream, addressed by m_sataaray; stays null when a loaded file has no
	/// mini stream until the first small write creates it.
	/// </summary>
	private Stream m_defaultBlocks;
	/// <summary>
	/// Raw mini FAT bytes read at load time, used only to build m_sataaray.
	/// </summary>
	private Stream m_satblocks;
	/// <summary>
	/// Mini FAT over m_defaultBlocks; when null, GetEntryStream reads every stream through the FAT.
	/// </summary>
	private FatTable m_sataaray;
	private bool m_IsDirty;
	#endregion Fields

	#region Properties
	/// <summary>
	/// Gets the header.
	/// </summary>
	internal CfbHeader Header
	{
		get
		{
			return m_header;
		}
	}

	/// <summary>
	/// Gets the directory records.
	/// </summary>
	public RecordTable5 Directory
	{
		get
		{
			return m_records;
		}
	}

	/// <summary>
	/// Gets the root storage.
	/// </summary>
	public DataSource RootStorage
	{
		get
		{
			return m_directory;
		}
	}

	/// <summary>
	/// Gets the DIFAT.
	/// </summary>
	internal DifatTable Difat
	{
		get
		{
			return m_sat;
		}
	}

	/// <summary>
	/// Gets the FAT.
	/// </summary>
	internal FatTable Fat
	{
		get
		{
			return m_defaultarray;
		}
	}

	/// <summary>
	/// Gets underlying stream
	/// </summary>
	internal Stream BaseStream
	{
		get
		{
			return m_root;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance has unsaved changes.
	/// </summary>
	internal bool IsDirty
	{
		get
		{
			return m_IsDirty;
		}
	}

	/// <summary>
	/// Gets the root data source.
	/// </summary>
	public DataSource RootDataSource
	{
		get
		{
			return m_directory;
		}
	}
	#endregion Properties

	#region Methods
	internal void SetIsDirty(bool value)
	{
		m_IsDirty = value;
	}

	public static void ReadSampleFile()
	{
		CompoundFile2 file = new CompoundFile2();
		// Opens the fixed sample path read-only, loads it and prints the length of the stream
		// named by DefaultAppName; the file stream is disposed in the finally block even if Load
		// or OpenStream throws.
		FileStream stream = new FileStream(PathString, FileMode.Open, FileAccess.Read, FileShare.Read);
		try
		{
			file.Load(stream);
			DataSource root = file.RootStorage;
			NamedStream entry = root.OpenStream(DefaultAppName);
			Console.WriteLine(entry.Length);
		}
		finally
		{
			if (stream != null)
				stream.Dispose();
		}
	}

	/// <summary>
	/// Creates an empty compound file in memory.
	/// </summary>
	public CompoundFile2()
	{
		// A new instance works on memory only, so SaveToStream or SaveToFile is needed to persist
		// it.
		m_root = new MemoryStream();
		CreateNew();
	}

	/// <summary>
	/// Creates with the provided stream.
	/// </summary>
	/// <param name="stream">The stream.</param>
	public CompoundFile2(Stream stream)
	{
		// Load copies the bytes from the stream's current position, so the caller's stream is not
		// kept and may be closed afterwards.
		Load(stream);
	}

	/// <summary>
	/// Creates a new file or opens an existing one.
	/// </summary>
	/// <param name="file">The file path.</param>
	/// <param name="init">Whether to create a new file.</param>
	public CompoundFile2(string file, bool init)
	{
		if (init)
		{
			// With init the FileStream itself becomes the base stream, so Save writes straight
			// into the file.
			m_root = new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
			CreateNew();
		}
		else
		{
			// Without init the file is read into memory and closed at once; later changes reach
			// disk only through SaveToFile or SaveToStream.
			using (FileStream inp = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Load(inp);
			}
		}
	}

	/// <summary>
	/// Loads the specified stream.
	/// </summary>
	/// <param name="stream">The stream.</param>
	public void Load(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		long position = stream.Position;
		long length = stream.Length;
		// Only the bytes from the current position to the end are copied, so a file embedded at an
		// offset in a larger stream loads as if it began at 0.
		int len = (int)(length - position);
		MemoryStream default_stream = new MemoryStream(len);
		default_stream.SetLength(len);
		stream.Read(default_stream.GetBuffer(), 0, len);
		default_stream.Position = 0;

		m_root = default_stream;
		// Tables are built in dependency order: the header locates the DIFAT, the DIFAT locates
		// the FAT sectors, and the FAT resolves the directory chain whose first record is the
		// root.
		m_header = new CfbHeader(m_root);
		m_sat = new DifatTable(m_root, m_header);
		m_defaultarray = new FatTable(this, m_root, m_sat, m_header);
		byte[] pbEntry = m_defaultarray.ReadChain(m_root, m_header.GetFirstDirectorySector(), this);
		m_records = new RecordTable5(pbEntry);
		DirectoryEntry record = m_records.Records()[0];
		m_directory = new RootStorageEntry(this, record);
		// The root record's start sector is the first sector of the mini stream; a negative value
		// means there is none, so the mini stream fields stay null.
		int blocks = record.GetStartSector();
		if (blocks < 0)
			return;
		m_defaultBlocks = new MemoryStream(m_defaultarray.ReadChain(m_root, blocks, this));
		m_satblocks = new MemoryStream(m_defaultarray.ReadChain(m_root, m_header.GetFirstMiniFatSector(), this));
		m_sataaray = new FatTable(m_defaultBlocks, m_header.GetMiniSectorShift(), m_satblocks, 0);
		m_defaultarray.FreeChain(blocks);
		m_defaultarray.FreeChain(m_header.GetFirstMiniFatSector());
	}

	private void CreateNew()
	{
		m_records = new RecordTable5();
		m_directory = new RootStorageEntry(this, strDefaultRecord, 0);
		// Reserving 512 bytes places sector 0 right after the header area, matching SectorOffset.
		m_root.SetLength(512);
		m_header = new CfbHeader();
		m_sat = new DifatTable();
		DirectoryEntry record = m_directory.GetEntry();
		record.SetEntryType(DirectoryEntry.EntryType.RootStorage);
		m_records.InsertRecord(record);
		m_defaultarray = new FatTable(m_root, m_header.GetSectorShift(), 512);
	}

	internal void ReadHeaderBlock(byte[] data, int pos, int sector, CfbHeader header)
	{
		// Reads exactly one sector into data at pos; the sector is located with SectorOffset, so
		// sector 0 starts at byte 512.
		ushort bigblocksize = header.GetSectorShift();
		int sectorSize = header.GetSectorSize();
		long position = SectorOffset(sector, bigblocksize);
		m_root.Position = position;
		m_root.Read(data, pos, sectorSize);
	}

	internal Stream GetEntryStream(DirectoryEntry record)
	{
		if (record == null)
			throw new ArgumentNullException("record");
		Stream inputStream = null;
		// Storages and other non-stream records yield null rather than an empty stream.
		if (record.GetEntryType() != DirectoryEntry.EntryType.UserStream)
			return inputStream;
		FatTable blockArray;
		Stream source;
		// Streams smaller than the header's mini-stream cutoff live in the mini stream, but only
		// when a mini FAT exists.
		if (m_sataaray != null && record.GetSize() < m_header.GetMiniStreamCutoff())
		{
			blockArray = m_sataaray;
			source = m_defaultBlocks;
		}
		else
		{
			blockArray = m_defaultarray;
			source = m_root;
		}
		byte[] buffer = blockArray.ReadChain(source, record.GetStartSector(), this);
		if (buffer != null)
			inputStream = new MemoryStream(buffer);
		else
			inputStream = new MemoryStream();
		// The chain holds whole sectors, so its bytes are trimmed to the recorded size; e.g. size
		// 1000 with two 512-byte sectors (1024 bytes) becomes 1000, and size 1100 over 1024 bytes
		// (76 short, under one sector) is extended to 1100, while a gap of a full sector or more
		// is left as read.
		long size = (long)record.GetSize();
		if (size < inputStream.Length || (size - inputStream.Length) < blockArray.GetSectorSize())
			inputStream.SetLength(size);
		return inputStream;
	}

	internal void SetEntryStream(DirectoryEntry record, Stream outputStream)
	{
		if (record == null)
			throw new ArgumentNullException("record");
		// The new length, not the old size, picks the mini or regular path.
		if (outputStream.Length < (long)m_header.GetMiniStreamCutoff())
		{
			SmallBlocksWriteDocumentInputStream(record, outputStream);
		}
		else
		{
			BigBlocksWriteDocumentInputStream(record, outputStream);
		}
		// Size is updated only after writing, because both write paths read the old size to count
		// the sectors the chain already holds.
		record.SetSize((uint)outputStream.Length);
	}

	private void BigBlocksWriteDocumentInputStream(DirectoryEntry record, Stream outputStream)
	{
		m_header.GetSectorShift();
		int bigBlockSize = m_header.GetSectorSize();
		long oldSize = record.GetSize();
		long newSize = outputStream.Length;
		// Old and new sizes are turned into sector counts by rounding up; e.g. 1000 bytes needs 2
		// sectors and 1600 needs 4 at 512 bytes, so the chain grows by 2.
		int blockCount = (int)Math.Ceiling((double)oldSize / (double)bigBlockSize);
		int num2 = (int)Math.Ceiling((double)newSize / (double)bigBlockSize);
		WriteChain(record, blockCount, num2, m_defaultarray);
		WriteRawStream(m_root, record.GetStartSector(), outputStream, m_defaultarray);
	}

	private void SmallBlocksWriteDocumentInputStream(DirectoryEntry record, Stream outputStream)
	{
		if (m_defaultBlocks == null)
		{
			// Creates the mini stream and its mini FAT on first use for files that had none.
			m_defaultBlocks = new MemoryStream();
		}
		if (m_sataaray == null)
		{
			m_sataaray = new FatTable(m_defaultBlocks, m_header.GetMiniSectorShift(), 0);
		}
		m_header.GetMiniSectorShift();
		int blockSize = m_sataaray.GetSectorSize();
		long oldSize = record.GetSize();
		long newSize = outputStream.Length;
		int blockCount = (int)Math.Ceiling((double)oldSize / (double)blockSize);
		int num4 = (int)Math.Ceiling((double)newSize / (double)blockSize);
		WriteChain(record, blockCount, num4, m_sataaray);
		WriteRawStream(m_defaultBlocks, record.GetStartSector(), outputStream, m_sataaray);
	}

	private void WriteRawStream(Stream outputStream, int blocks, Stream stream, FatTable blockArray)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		// Copies the whole source from position 0 in sector-sized pieces, each written at the
		// offset of the next chain sector; copying stops when GetNext returns a negative value,
		// and the source position is restored afterwards.
		long blockPosition = blockArray.GetOffset(blocks);
		int blockSize = blockArray.GetSectorSize();
		byte[] buffer = new byte[blockSize];
		long origPos = stream.Position;
		stream.Position = 0;
		int num;
		while ((num = stream.Read(buffer, 0, blockSize)) > 0)
		{
			outputStream.Position = blockPosition;
			outputStream.Write(buffer, 0, num);
			blocks = blockArray.GetNext(blocks);
			if (blocks < 0)
				break;
			blockPosition = blockArray.GetOffset(blocks);
		}
		stream.Position = origPos;
	}

	private void WriteChain(DirectoryEntry record, int blockCount, int num2, FatTable blockArray)
	{
		if (blockCount == num2)
			return;
		// A sector cached by WriteEntryBytes takes precedence over the record's start sector as
		// the chain start; when start is negative the record has no chain yet, and the newly
		// allocated chain becomes its start.
		int start = record.CachedSector >= 0 ? record.CachedSector : record.GetStartSector();
		int created = WriteChain(start, blockCount, num2, blockArray);
		if (start < 0)
			record.SetStartSector(created);
	}

	private int WriteChain(int start, int blockCount, int num2, FatTable blockArray)
	{
		int result = -1;
		if (blockCount == num2)
			return start;
		if (blockCount < num2)
		{
			// Growth walks to the last sector of the chain and appends num2 - blockCount sectors
			// after it.
			int next = start >= 0 ? blockArray.GetNext(start) : start;
			while (next >= 0)
			{
				start = next;
				next = blockArray.GetNext(start);
			}
			int created = blockArray.AllocateChain(start, num2 - blockCount);
			if (start < 0)
				result = created;
		}
		else
		{
			// Shrinking walks num2 - 1 links from start and hands that sector to FreeChain.
			for (int i = 0; i < num2 - 1; i++)
			{
				start = blockArray.GetNext(start);
			}
			blockArray.FreeChain(start);
		}
		return result;
	}

	[CLSCompliant(false)]
	public static long SectorOffset(int sector, ushort shift)
	{
		// Sectors begin after the 512-byte header area; e.g. sector 3 with shift 9 gives (3 << 9)
		// + 512 = 2048.
		return ((long)sector << shift) + 512;
	}

	[CLSCompliant(false)]
	public static long MiniSectorOffset(int sector, ushort shift, int baseOffset)
	{
		// Same shifting with a caller-supplied base; e.g. sector 2 with shift 6 and base 0 gives
		// 128.
		return ((long)sector << shift) + baseOffset;
	}

	public static bool IsCompoundStream(Stream stream)
	{
		return CfbHeader.CheckSignature(stream);
	}

	internal DirectoryEntry CreateEntry(string name, DirectoryEntry.EntryType type)
	{
		// The new record's index is the current record count, so it takes the next free slot
		// before being inserted; both times use local time.
		DirectoryEntry entry = new DirectoryEntry(name, type, m_records.Records().Count);
		m_records.InsertRecord(entry);
		DateTime now = DateTime.Now;
		entry.SetCreationTime(now);
		entry.SetModifiedTime(now);
		return entry;
	}

	internal void FreeEntry(DirectoryEntry entry)
	{
		if (entry == null)
			throw new ArgumentNullException("entry");
		entry.SetEntryType(DirectoryEntry.EntryType.Invalid);
		if (entry.GetEntryType() != DirectoryEntry.EntryType.UserStream)
			return;
		m_defaultarray.FreeChain(entry.GetStartSector());
		entry.SetStartSector(-1);
	}

	internal int ReadEntryBytes(DirectoryEntry entry, long offset, byte[] data, int len)
	{
		throw new Exception("Reading entry bytes is not supported.");
	}

	/// <summary>
	/// Writes the specified values.
	/// </summary>
	/// <param name="entry">The entry.</param>
	/// <param name="offset">The offset.</param>
	/// <param name="data">The data.</param>
	/// <param name="pos">The pos.</param>
	/// <param name="len">The len.</param>
	internal void WriteEntryBytes(DirectoryEntry entry, long offset, byte[] data, int pos, int len)
	{
		m_header.GetSectorShift();
		int blockLen = m_header.GetSectorSize();
		long original = entry.GetSize();
		long endOffset = offset + len;
		// Sector counts before and after the write; the chain is only grown here, never shrunk, so
		// writes that end inside the current size keep all sectors.
		int n = (int)Math.Ceiling((double)original / (double)blockLen);
		int endPos = (int)Math.Ceiling((double)endOffset / (double)blockLen);
		if (endPos > n)
		{
			WriteChain(entry, n, endPos, m_defaultarray);
		}
		int sector = entry.GetStartSector();
		int n1 = m_defaultarray.GetSectorSize();
		int chunkEnd = n1;
		// Finds the sector containing offset and the end offset of that sector; both are cached on
		// the entry so the next sequential write can resume there.
		SeekSector(entry, offset, ref chunkEnd, ref sector);
		entry.CachedSector = sector;
		entry.CachedPosition = chunkEnd;
		int offMod = (int)(offset % n1);
		// Example with 512-byte sectors, offset 700 and len 400: SeekSector moves to the second
		// sector (chunkEnd 1024), offMod is 188, 324 bytes go at 188 in that sector, and the
		// remaining 76 go at the start of the next.
		while (len > 0)
		{
			int mod = Math.Min(len, n1 - offMod);
			long position = m_defaultarray.GetOffset(sector) + offMod;
			m_root.Position = position;
			m_root.Write(data, pos, mod);
			offMod = 0;
			pos += mod;
			len -= mod;
			sector = m_defaultarray.GetNext(sector);
		}
		// Size only grows, to the write's end offset when that passes the old size.
		entry.SetSize((uint)Math.Max((long)entry.GetSize(), endOffset));
	}

	private void SeekSector(DirectoryEntry entry, long offset, ref int chunkEnd, ref int sector)
	{
		int sectorSize = m_defaultarray.GetSectorSize();
		if (entry.CachedSector >= 0)
		{
			// The offset is rounded up to a sector boundary; e.g. offset 700 with 512-byte sectors
			// gives 1024, and a cached position at or below it lets the search resume from the
			// cached sector instead of the chain start.
			int remainder = (int)offset % sectorSize;
			long boundary = remainder > 0 ? offset + sectorSize - remainder : offset;
			if (entry.CachedPosition > boundary)
			{
				// Otherwise the search begins from the chunkEnd and sector values the caller
				// passed in.
				Debugger.Break();
			}
			else
			{
				chunkEnd = entry.CachedPosition;
				sector = entry.CachedSector;
			}
		}
		// Each step follows one FAT link and advances the known sector end by one sector size
		// until it lies past offset.
		while (chunkEnd <= offset)
		{
			sector = m_defaultarray.GetNext(sector);
			chunkEnd = chunkEnd + sectorSize;
		}
	}

	/// <summary>
	/// Writes all tables and the header into the underlying stream.
	/// </summary>
	public void Save()
	{
		// The order matters: the mini stream write updates record 0 and the header's mini FAT
		// fields before the directory is serialized, and the FAT, DIFAT and header are written
		// last because every chain allocation above changes them.
		m_directory.Flush();
		WriteMiniStream();
		WriteDirectory();
		m_defaultarray.Write(m_root, m_sat, m_header);
		m_sat.Write(m_root, m_header);
		m_header.WriteTo(m_root);
		// Rewinding lets CopyTo's loop read the whole base stream when it is not a MemoryStream.
		m_root.Position = 0;
	}

	/// <summary>
	/// Saves into the specified stream.
	/// </summary>
	/// <param name="stream">The stream.</param>
	public void SaveToStream(Stream stream)
	{
		Save();
		CopyTo(stream);
	}

	private void CopyTo(Stream stream)
	{
		MemoryStream stream2 = m_root as MemoryStream;
		if (stream2 != null)
		{
			// MemoryStream.WriteTo writes the entire buffer regardless of the current position.
			stream2.WriteTo(stream);
			return;
		}
		// Copies from the current position in 32 KB chunks.
		byte[] buffer = new byte[0x8000];
		int num;
		while ((num = m_root.Read(buffer, 0, 0x8000)) > 0)
		{
			stream.Write(buffer, 0, num);
		}
	}

	private void WriteMiniStream()
	{
		// A file with no mini stream or an empty one writes no mini stream or mini FAT.
		if (m_defaultBlocks == null || m_defaultBlocks.Length == 0)
			return;
		int count = (int)Math.Ceiling((double)m_defaultBlocks.Length / (double)m_header.GetSectorSize());
		DirectoryEntry root = m_records.Records()[0];
		int start = root.GetStartSector();
		// The root record's size is the current mini stream length, so it gives the number of
		// regular sectors its chain already holds.
		int oldCount = (int)Math.Ceiling((double)root.GetSize() / (double)m_defaultarray.GetSectorSize());
		int created = WriteChain(start, oldCount, count, m_defaultarray);
		if (start < 0)
			start = created;
		WriteRawStream(m_root, start, m_defaultBlocks, m_defaultarray);
		DirectoryEntry record = m_records.Records()[0];
		record.SetStartSector(start);
		record.SetSize((uint)m_defaultBlocks.Length);
		MemoryStream miniFat = new MemoryStream();
		// The mini FAT is serialized to a temporary stream so its byte count tells how many
		// regular sectors its chain needs, using the header's mini FAT sector count as the old
		// length.
		m_sataaray.WriteTo(miniFat, m_header.GetSectorSize());
		count = (int)Math.Ceiling((double)miniFat.Length / (double)m_header.GetSectorSize());
		int miniFatStart = m_header.GetFirstMiniFatSector();
		created = WriteChain(miniFatStart, m_header.GetMiniFatSectorCount(), count, m_defaultarray);
		if (miniFatStart < 0)
			miniFatStart = created;
		WriteRawStream(m_root, miniFatStart, miniFat, m_defaultarray);
		m_header.SetFirstMiniFatSector(miniFatStart);
		m_header.GetMiniSectorShift();
		m_header.SetMiniFatSectorCount(count);
	}

	private void WriteDirectory()
	{
		MemoryStream data = new MemoryStream();
		m_records.WriteTo(data);
		int count = (int)Math.Ceiling((double)data.Length / (double)m_header.GetSectorSize());
		int start = m_header.GetFirstDirectorySector();
		// The existing directory chain is measured by walking it; a negative start means no chain
		// yet, counted as 0.
		int oldCount = start >= 0 ? m_defaultarray.GetChainLength(start) : 0;
		int created = WriteChain(start, oldCount, count, m_defaultarray);
		if (start < 0)
			start = created;
		m_header.SetFirstDirectorySector(start);
		WriteRawStream(m_root, start, data, m_defaultarray);
	}

	/// <summary>
	/// Saves into the specified file.
	/// </summary>
	/// <param name="path">The file path.</param>
	public void SaveToFile(string path)
	{
		// FileMode.Create truncates an existing file before the in-memory file is copied into it.
		using (FileStream output = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
		{
			SaveToStream(output);
		}
	}

	public void Dispose()
	{
		// A null root storage marks the instance as already disposed, so repeated calls do
		// nothing.
		if (m_directory == null)
			return;
		m_directory.Dispose();
		m_directory = null;
		m_root.Dispose();
		m_root = null;
		m_header = null;
		m_defaultarray = null;
		m_records = null;
	}
	#endregion Methods
}

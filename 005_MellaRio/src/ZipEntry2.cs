/*
 * Represents one zip archive entry that can be written out as a local header, data and central
 * directory record, or read back from an existing archive. When writing, WriteEntry puts a local
 * header with placeholder CRC and sizes at the current position, copies or deflates the entry's
 * stream after it, then seeks back to patch in the real values. WriteCentralHeader reuses the
 * local header offset and sizes saved by that write, so it must run after WriteEntry. When
 * reading, ReadCentralHeader fills the fields from a central directory record, then ReadEntry
 * jumps to the local header and loads the still-compressed bytes into memory. The m_bValue flag
 * marks data that is still compressed; DataStream and a CompressionLevel change inflate it on
 * first use.
 */
using System;
using System.Text;
using System.IO;
using Spire.Compression;
using Spire.Compression.Zip;
using MellaRio.Core.Spreadsheet.Collections;

    internal class ZipEntry2 : IDisposable
    {
        /// <summary>
        /// Highest code point treated as single-byte; a name with any character above it gets the
        /// Unicode flag and is encoded as UTF-8.
        /// </summary>
        const int MaxSingleByteChar = 0xFF;

        string m_fileName;
        /// <summary>
        /// Defaults apply until WriteEntry switches an entry with no data to Stored with no
        /// compression.
        /// </summary>
        CompressionMethod m_compression = CompressionMethod.Deflated;
        CompressionLevel m_level = CompressionLevel.Normal;
        /// <summary>
        /// CRC-32 of the uncompressed data; zero is taken by WriteData as "not yet known" for
        /// stored entries.
        /// </summary>
        uint m_crc32;
        /// <summary>
        /// Holds raw data, still-compressed bytes while m_bValue is set, or a decompressing
        /// wrapper.
        /// </summary>
        Stream m_fileStream;
        long m_unCompSize;
        long m_compSize;
        /// <summary>
        /// When true, this entry owns m_fileStream and closes it when replacing or releasing it.
        /// </summary>
        bool m_storeUncompDataInMem;
        /// <summary>
        /// True while m_fileStream holds data in its compressed form; set by LoadFromSource and
        /// ReadCentralHeader, cleared by DecompressData and ResetState.
        /// </summary>
        bool m_bValue;
        /// <summary>
        /// Destination position of the local header's CRC field, saved by WriteLocalHeader so
        /// PatchLocalHeader can overwrite CRC and sizes.
        /// </summary>
        long m_crcOffset;
        /// <summary>
        /// Local header offset, either written by WriteLocalHeader or read from the central record,
        /// then used by WriteCentralHeader and ReadEntry; as an int it covers offsets up to
        /// int.MaxValue.
        /// </summary>
        int m_iZFHeaderStartOffset;
        GeneralPurposeBitFlags m_genPurpBitFlag;
        int m_iExternalAttributes;
        /// <summary>
        /// Set by ReadEntry; decides whether in-memory decompression verifies the CRC.
        /// </summary>
        bool m_checkCrc;
        /// <summary>
        /// When true and the uncompressed size is known, decompression wraps the stream lazily
        /// instead of inflating it into memory.
        /// </summary>
        bool m_useDataDescriptor;
        /// <summary>
        /// Supplies the compressor stream WriteData uses for deflated entries.
        /// </summary>
        PackageFileWriter m_zipper;

        /// <summary>
        /// Constructor
        /// </summary>
        internal ZipEntry2( PackageFileWriter zipper )
        {
            m_zipper = zipper;
        }

        /// <summary>
        /// storeData says whether the entry owns the stream, and att becomes the external
        /// attributes; IsUnicodeName throws when the name is null or empty.
        /// </summary>
        public ZipEntry2(PackageFileWriter zipper, string fileName, Stream stream,
            bool storeData, FileAttributes att) : this( zipper )
        {
            m_fileName = fileName;
            m_storeUncompDataInMem = storeData;
            m_fileStream = stream;
            m_iExternalAttributes = (int)att;

            if (IsUnicodeName(m_fileName))
                m_genPurpBitFlag |= GeneralPurposeBitFlags.UnicodeText;
        }

        /// <summary>
        /// Scans the characters and returns true at the first one above 0xFF; "a.xml" and a name
        /// containing U+00E9 give false, a name with a CJK character gives true.
        /// </summary>
        private bool IsUnicodeName(string parString)
        {
            if (parString == null || parString == String.Empty)
                throw new ArgumentException(RecordTableEnumerator.b("\x2077", 7));

            char[] cArray = parString.ToCharArray();
            int ichar = 0;
            while (ichar < cArray.Length)
            {
                int c = cArray[ichar];
                if (c > MaxSingleByteChar)
                {
                    return true;
                }
                ichar++;
            }

            return false;
        }

        public string FileName
        {
            get
            {
                return m_fileName;
            }
            set
            {
                // Only the name changes here; the Unicode flag keeps the value set by the
                // constructor or read from a central record.
                if (value == null || value.Length == 0)
                    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10));
                m_fileName = value;
            }
        }

        public CompressionMethod CompressionMethod { get { return m_compression; } set { m_compression = value; } }

        public CompressionLevel CompressionLevel
        {
            get
            {
                return m_level;

            }
            set
            {
                // Data still in compressed form is inflated first, so WriteData compresses it
                // again instead of copying the old compressed bytes unchanged.
                if (m_level != value)
                {
                    if (m_bValue)
                        DecompressData();
                    m_level = value;
                }
            }
        }

        public uint Crc32 { get { return m_crc32; } }

        public Stream DataStream
        {
            get
            {
                // Inflates on first access so callers read uncompressed data; this can replace
                // m_fileStream with a new stream.
                if (m_bValue)
                    DecompressData();
                return m_fileStream;
            }
        }

        public long CompressedSize { get { return m_compSize; } }

        public long UncompressedSize { get { return m_unCompSize; } }

        public bool IsCompressed { get { return m_storeUncompDataInMem; } }

        public bool HasData { get { return m_bValue; } }

        public FileAttributes Attributes { get { return (FileAttributes)m_iExternalAttributes; } set { m_iExternalAttributes = (int)value; } }

        public bool UseDataDescriptor { get { return m_useDataDescriptor; } set { m_useDataDescriptor = value; } }

        #region Public Methods

        /// <summary>
        /// Takes already-compressed data together with its sizes and CRC, and sets m_bValue so
        /// WriteData copies the bytes as they are; a previously owned stream is closed first, and
        /// the new stream is not owned.
        /// </summary>
        public void LoadFromSource(DeferredStream source)
        {
            if (source == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

            if (m_fileStream != null && m_storeUncompDataInMem)
                m_fileStream.Close();

            m_fileStream = source.GetStream();
            m_compSize = m_fileStream.Length;
            m_unCompSize = source.GetUncompressedSize();
            m_bValue = true;
            m_crc32 = source.GetCrc32();
            m_storeUncompDataInMem = false;
        }

        /// <summary>
        /// Replaces the entry's data with an uncompressed stream and returns silently when it can't
        /// be read; an owned old stream is closed unless it is the same object.
        /// </summary>
        public void SetStream(Stream data, bool storeInMem)
        {
            if (!data.CanRead)
                return;
            if (m_fileStream != null && m_storeUncompDataInMem && m_fileStream != data)
                m_fileStream.Close();
            m_storeUncompDataInMem = storeInMem;
            m_fileStream = data;
            ResetState();
            // Must follow ResetState, which zeroes the size; the compressed size and CRC stay zero
            // so WriteData recomputes them.
            m_unCompSize = (data != null) ? data.Length : 0;
        }

        /// <summary>
        /// Clears sizes, CRC and the compressed-data flag; a zero CRC is what makes WriteData
        /// compute it for stored data.
        /// </summary>
        public void ResetState()
        {
            m_compSize = 0;
            m_unCompSize = 0;
            m_bValue = false;
            m_crc32 = 0;
        }

        /// <summary>
        /// Order matters: the local header is written with placeholder values, the data follows,
        /// then PatchLocalHeader fills in CRC and sizes; an entry with no stream or a zero-length
        /// stream is forced to Stored so the header matches the empty data.
        /// </summary>
        internal void WriteEntry(Stream destStream)
        {
            if (m_fileStream == null || m_fileStream.Length == 0)
            {
                m_level = CompressionLevel.NoCompression;
                m_compression = CompressionMethod.Stored;
            }
            WriteLocalHeader(destStream);
            WriteData(destStream);
            // Seeks back into the destination, so destStream must support setting Position.
            PatchLocalHeader(destStream);
        }

        /// <summary>
        /// Flushes, closes the stream only if owned, and drops stream and name; with the name null,
        /// a later Dispose does nothing.
        /// </summary>
        internal void CloseData()
        {
            if (m_fileStream == null)
                return;
            m_fileStream.Flush();
            if (m_storeUncompDataInMem)
                m_fileStream.Close();
            m_fileStream = null;
            m_fileName = null;
        }

        /// <summary>
        /// Writes the central directory record of the entry.
        /// </summary>
        internal void WriteCentralHeader(Stream destStream)
        {
            // BitConverter uses the machine's byte order, so this and the other numeric fields
            // come out little-endian only on little-endian hosts.
            destStream.Write(BitConverter.GetBytes(0x02014B50), 0, 4);

            // Version made by
            destStream.Write(BitConverter.GetBytes((Int16)0x2D), 0, 2);

            // Version needed to extract
            destStream.Write(BitConverter.GetBytes((Int16)20), 0, 2);

            // General bit flags
            destStream.Write(BitConverter.GetBytes((Int16)m_genPurpBitFlag), 0, 2);

            // Compression method
            destStream.Write(BitConverter.GetBytes((Int16)m_compression), 0, 2);

            // Takes the current time when this record is written; WriteLocalHeader reads
            // DateTime.Now separately for the local header.
            int dos = ConvertToDosTime(DateTime.Now);

            // Last mod file time and last mod file date
            byte[] bydos = new byte[4];
            // Splits the packed value low byte first, putting the time (low 16 bits) before the
            // date (high 16 bits).
            bydos[0] = (byte)((dos & 0xFF));
            bydos[1] = (byte)((dos & 0xFF00) >> 8);
            bydos[2] = (byte)((dos & 0xFF0000) >> 16);
            bydos[3] = (byte)((dos & 0xFF000000) >> 24);

            destStream.Write(bydos, 0, 4);

            // CRC checksum
            destStream.Write(BitConverter.GetBytes((uint)m_crc32), 0, 4);

            // Compressed Size
            destStream.Write(BitConverter.GetBytes((uint)m_compSize), 0, 4);

            // Uncompressed size
            destStream.Write(BitConverter.GetBytes((uint)m_unCompSize), 0, 4);

            Encoding zipFileNameEncoding;
            // The encoding choice must match the one ReadCentralHeader makes from the same flag,
            // or names would not read back.
            if ((m_genPurpBitFlag & GeneralPurposeBitFlags.UnicodeText) != 0)
            {
                zipFileNameEncoding = Encoding.UTF8;
            }
            else
            {
                zipFileNameEncoding = Encoding.Default;
            }

            int iByteCount = zipFileNameEncoding.GetByteCount(m_fileName);
            // The length field holds bytes, not characters: a one-character CJK name is 3 bytes in
            // UTF-8.
            destStream.Write(BitConverter.GetBytes((Int16)iByteCount), 0, 2);

            // extra record - 2 bytes, always zero
            // comment record - 2 bytes, always zero
            // disk number record - 2 bytes, always zero
            // internal attribs record - 2 bytes, always zero
            destStream.WriteByte((byte)0);
            destStream.WriteByte((byte)0);
            destStream.WriteByte((byte)0);
            destStream.WriteByte((byte)0);
            destStream.WriteByte((byte)0);
            destStream.WriteByte((byte)0);
            destStream.WriteByte((byte)0);
            destStream.WriteByte((byte)0);

            // external attribs record - 4 bytes
            destStream.Write(BitConverter.GetBytes(m_iExternalAttributes), 0, 4);

            // offset of the local header - 4 bytes
            destStream.Write(BitConverter.GetBytes(m_iZFHeaderStartOffset), 0, 4);

            byte[] temp = zipFileNameEncoding.GetBytes(m_fileName);
            destStream.Write(temp, 0, temp.Length);
        }

        /// <summary>
        /// Reads the central directory record of the entry.
        /// </summary>
        internal void ReadCentralHeader(Stream parentBaseStream)
        {
            // Skipping 4 bytes passes the two version fields, so the caller must already have
            // consumed the 4-byte signature; the method leaves the stream at the start of the next
            // record.
            parentBaseStream.Position += 4;

            // General bit flags
            m_genPurpBitFlag = (GeneralPurposeBitFlags)PackageFileWriter.ReadInt16(parentBaseStream);
            // The data-descriptor bit is cleared because sizes come from this record, and these
            // flags are written back out if the entry is saved again.
            if ((m_genPurpBitFlag & GeneralPurposeBitFlags.SizeAfterData) == GeneralPurposeBitFlags.SizeAfterData)
                m_genPurpBitFlag &= ~GeneralPurposeBitFlags.SizeAfterData;

            // Get Compression method
            m_compression = (CompressionMethod)PackageFileWriter.ReadInt16(parentBaseStream);       // 2 bytes

            // Marks the data as still compressed so the first DataStream access inflates it.
            m_bValue = true;
            // Skips the DOS time and date.
            parentBaseStream.Position += 4;

            // Get Crc
            m_crc32 = (uint)PackageFileWriter.ReadInt32(parentBaseStream);         // 4 bytes

            // Compressed size
            m_compSize = PackageFileWriter.ReadInt32(parentBaseStream);             // 4 bytes

            // Uncompressed size
            m_unCompSize = PackageFileWriter.ReadInt32(parentBaseStream);           // 4 bytes

            int len = PackageFileWriter.ReadInt16(parentBaseStream);                 // 2 bytes

            // Extra data Length
            int extraLen = PackageFileWriter.ReadInt16(parentBaseStream);            // 2 bytes

            // Comment Length
            int commentLen = PackageFileWriter.ReadInt16(parentBaseStream);          // 2 bytes

            parentBaseStream.Position += 4;

            // External attributes
            m_iExternalAttributes = PackageFileWriter.ReadInt32(parentBaseStream);  // 4 bytes

            // Offset of the local header
            m_iZFHeaderStartOffset = PackageFileWriter.ReadInt32(parentBaseStream); // 4 bytes

            // Read the filename bytes
            byte[] data = new byte[len];
            parentBaseStream.Read(data, 0, len);
            Encoding arrEncoding = (m_genPurpBitFlag & GeneralPurposeBitFlags.UnicodeText) != 0 ? Encoding.UTF8 : Encoding.Default;
            m_fileName = arrEncoding.GetString(data, 0, data.Length);

            // Skip the Extra field and the comment
            parentBaseStream.Position += extraLen + commentLen;
        }

        /// <summary>
        /// Needs ReadCentralHeader first for the local header offset and compressed size; it seeks
        /// there, skips the header and copies the compressed bytes into memory.
        /// </summary>
        internal void ReadEntry(Stream zippedStream, bool checkCrc)
        {
            if (zippedStream == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
            }

            zippedStream.Position = m_iZFHeaderStartOffset;
            m_checkCrc = checkCrc;
            ReadLocalHeader(zippedStream);
            ReadCompressedData(zippedStream);
        }

        #endregion

        #region Private Methods

        private void ReadCompressedData(Stream sourceStream)
        {
            // Known size: checks that enough bytes remain, then copies exactly m_compSize in
            // 4096-byte chunks, e.g. 10000 bytes as 4096, 4096 and 1808; a short read throws
            // ZipException, and the copy stays compressed but is now owned.
            if (m_compSize > 0)
            {
                if (m_compSize > sourceStream.Length - sourceStream.Position)
                    throw new ZipException(RecordTableEnumerator.b("", 13));
                MemoryStream data = new MemoryStream();
                int remaining = (int)m_compSize;
                data.Capacity = remaining;
                byte[] buffer = new byte[4096];
                while (remaining > 0)
                {
                    int size = Math.Min(remaining, 4096);
                    if (sourceStream.Read(buffer, 0, size) != size)
                        throw new ZipException(RecordTableEnumerator.b("", 13));
                    data.Write(buffer, 0, size);
                    remaining -= size;
                }
                m_fileStream = data;
                m_storeUncompDataInMem = true;
            }
            else if (m_compSize < 0)
            {
                // Size is unknown: read up to the central directory signature
                MemoryStream data = new MemoryStream();
                int value;
                while (true)
                {
                    value = sourceStream.ReadByte();
                    // On each 'P' the next four bytes are read as a signature, then the position
                    // steps back 3 to just after the 'P'; the loop stops when they match the
                    // central directory signature, otherwise the 'P' is kept as data.
                    if (value == 'P')
                    {
                        sourceStream.Position -= 1;
                        int signature = PackageFileWriter.ReadInt32(sourceStream);
                        sourceStream.Position -= 3;
                        if (signature == 0x02014B50)
                            break;
                    }
                    data.WriteByte((byte)value);
                }
                m_fileStream = data;
                // The compressed size becomes the number of bytes collected before the signature.
                m_compSize = m_fileStream.Length;
                m_storeUncompDataInMem = true;
            }
        }

        /// <summary>
        /// Verifies the local header signature, skips the 22 bytes of version, flags, method, time,
        /// date, CRC and both sizes, then skips name and extra field, leaving the stream at the
        /// first data byte; values come from the central record instead.
        /// </summary>
        private void ReadLocalHeader(Stream sourceStream)
        {
            if (sourceStream == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
            }

            if (PackageFileWriter.ReadInt32(sourceStream) != 0x04034B50)
                throw new ZipException(RecordTableEnumerator.b("", 14));

            sourceStream.Position += 22;
            int nameLength = PackageFileWriter.ReadInt16(sourceStream);
            int extraLength = PackageFileWriter.ReadInt16(sourceStream);
            sourceStream.Position += nameLength + extraLength;
        }

        /// <summary>
        /// Does nothing once inflated; deflated data is rewound and inflated, stored data needs no
        /// change, and any other method throws NotSupportedException.
        /// </summary>
        private void DecompressData()
        {
            if (!m_bValue)
                return;

            if (m_compression == CompressionMethod.Deflated)
            {
                m_fileStream.Position = 0;
                // Lazy wrapping needs a known positive size and data-descriptor mode; otherwise
                // everything is inflated into memory.
                if (m_unCompSize > 0 && m_useDataDescriptor)
                    WrapDecompressingStream();
                else
                    DecompressToMemory();
            }
            else if (m_compression != CompressionMethod.Stored)
            {
                throw new NotSupportedException(RecordTableEnumerator.b("", 13) + m_compression.ToString() + RecordTableEnumerator.b("", 13));
            }
            m_bValue = false;
        }

        /// <summary>
        /// Fallback used by DecompressToMemory when DeflateStream yields nothing; size shrinks to
        /// the bytes still expected, e.g. an expected 5000 reads 4096 then at most 904, and size 0
        /// ends the loop.
        /// </summary>
        private void DecompressWithCompressingStream()
        {
            CompressingStream inflater = new CompressingStream(m_fileStream, true);
            MemoryStream result = new MemoryStream();

            byte[] buffer = new byte[4096];
            int count;
            int size = 4096;
            while (size > 0 && (count = inflater.ReadData(buffer, 0, size)) > 0)
            {
                result.Write(buffer, 0, count);
                if (m_unCompSize > 0)
                    size = (int)Math.Min(4096, m_unCompSize - result.Length);
            }

            // The input is closed only when this entry owns it; the output then becomes the owned
            // stream.
            if (m_storeUncompDataInMem)
                m_fileStream.Close();

            m_unCompSize = result.Length;
            m_storeUncompDataInMem = true;
            m_fileStream = result;
            // Trimming length and capacity makes GetBuffer return an array exactly m_unCompSize
            // long for CheckCrc.
            result.SetLength(m_unCompSize);
            result.Capacity = (int)m_unCompSize;

            if (m_checkCrc)
                CheckCrc(result.GetBuffer());

            m_fileStream.Position = 0;
        }

        private void WrapDecompressingStream()
        {
            // Replaces the compressed stream with a DeflateStream that inflates as it is read;
            // nothing is read here, so sizes stay as read and no CRC check runs.
            m_fileStream = new System.IO.Compression.DeflateStream(m_fileStream, System.IO.Compression.CompressionMode.Decompress, m_storeUncompDataInMem);
        }

        private void DecompressToMemory()
        {
            // leaveOpen is true, so disposing the inflater keeps m_fileStream open for the
            // fallback or for closing below.
            System.IO.Compression.DeflateStream inflater = new System.IO.Compression.DeflateStream(m_fileStream, System.IO.Compression.CompressionMode.Decompress, true);
            MemoryStream result = new MemoryStream();

            byte[] buffer = new byte[4096];
            bool hasData = false;
            int count;
            int size = 4096;
            // With a positive expected size output stops at that size; otherwise it reads until
            // the inflater returns 0.
            while (size > 0 && (count = inflater.Read(buffer, 0, size)) > 0)
            {
                hasData = true;
                result.Write(buffer, 0, count);
                if (m_unCompSize > 0)
                    size = (int)Math.Min(4096, m_unCompSize - result.Length);
            }
            inflater.Dispose();

            // No output from DeflateStream: rewind and retry with the other decompressor.
            if (!hasData)
            {
                m_fileStream.Position = 0;
                DecompressWithCompressingStream();
                return;
            }

            if (m_storeUncompDataInMem)
                m_fileStream.Close();

            // A negative size, or one larger than what came out, is replaced by the produced
            // length, e.g. header 8000 but 7000 produced gives 7000.
            if (m_unCompSize < 0 || m_unCompSize > result.Length)
                m_unCompSize = result.Length;

            m_storeUncompDataInMem = true;
            m_fileStream = result;
            result.SetLength(m_unCompSize);
            result.Capacity = (int)m_unCompSize;

            if (m_checkCrc)
                CheckCrc(result.GetBuffer());

            m_fileStream.Position = 0;
        }

        /// <summary>
        /// Packs day, month (shifted 5) and years since 1980 (shifted 9) into the date, and
        /// seconds/2, minute (shifted 5) and hour (shifted 11) into the time; second 59 is stored
        /// as 29, and only years 1980 to 2107 fit the 7-bit field.
        /// </summary>
        private int ConvertToDosTime(DateTime dateTime)
        {
            dateTime = dateTime.ToLocalTime();
            ushort date = (ushort)((dateTime.Day & 0x1F) | ((dateTime.Month << 5) & 0x1E0) | (((dateTime.Year - 1980) << 9) & 0xFE00));
            ushort time = (ushort)(((dateTime.Second / 2) & 0x1F) | ((dateTime.Minute << 5) & 0x7E0) | ((dateTime.Hour << 11) & 0xF800));
            // Date goes in the high 16 bits, time in the low 16 bits.
            int dos = (date << 16) | time;
            return dos;
        }

        /// <summary>
        /// Writes the local file header of the entry.
        /// </summary>
        private void WriteLocalHeader(Stream destStream)
        {
            // Saved so WriteCentralHeader can point the central record back at this header.
            m_iZFHeaderStartOffset = (int)destStream.Position;

            // Write the local file header
            destStream.Write(BitConverter.GetBytes(0x04034B50), 0, 4);

            // Version needed to extract
            destStream.Write(BitConverter.GetBytes((Int16)20), 0, 2);

            // General bit flags
            destStream.Write(BitConverter.GetBytes((Int16)m_genPurpBitFlag), 0, 2);

            // Compression method
            destStream.Write(BitConverter.GetBytes((Int16)m_compression), 0, 2);

            // The CRC and size fields that follow hold placeholders, zero after SetStream or real
            // values after LoadFromSource, until PatchLocalHeader overwrites them.
            int dos = ConvertToDosTime(DateTime.Now);

            // Last mod file time and last mod file date
            byte[] bydos = new byte[4];
            bydos[0] = (byte)((dos & 0xFF));
            bydos[1] = (byte)((dos & 0xFF00) >> 8);
            bydos[2] = (byte)((dos & 0xFF0000) >> 16);
            bydos[3] = (byte)((dos & 0xFF000000) >> 24);

            destStream.Write(bydos, 0, 4);

            // Remember where the CRC and sizes go, they are patched after the data is written
            m_crcOffset = destStream.Position;

            // CRC checksum
            destStream.Write(BitConverter.GetBytes((uint)m_crc32), 0, 4);

            // Compressed Size
            destStream.Write(BitConverter.GetBytes((uint)m_compSize), 0, 4);

            // Uncompressed size
            destStream.Write(BitConverter.GetBytes((uint)m_unCompSize), 0, 4);

            // Same encoding rule as WriteCentralHeader, so both headers carry identical name
            // bytes.
            Encoding zipFileNameEncoding;
            if ((m_genPurpBitFlag & GeneralPurposeBitFlags.UnicodeText) != 0)
            {
                zipFileNameEncoding = Encoding.UTF8;
            }
            else
            {
                zipFileNameEncoding = Encoding.Default;
            }

            int iByteCount = zipFileNameEncoding.GetByteCount(m_fileName);
            destStream.Write(BitConverter.GetBytes((Int16)iByteCount), 0, 2);

            // extra record - 2 bytes, always zero
            destStream.WriteByte((byte)0);
            // The local header has no comment field, so the name follows right after the zero
            // extra-field length.
            destStream.WriteByte((byte)0);

            byte[] temp = zipFileNameEncoding.GetBytes(m_fileName);
            destStream.Write(temp, 0, temp.Length);
        }

        /// <summary>
        /// Writes nothing for a missing or empty stream; still-compressed or stored data is copied
        /// unchanged, otherwise input is deflated through m_zipper's compressor while its length
        /// and CRC are collected.
        /// </summary>
        private void WriteData(Stream destStream)
        {
            long remaining = (m_fileStream != null) ? m_fileStream.Length : 0;
            if (remaining <= 0)
                return;

            long start = destStream.Position;
            if (m_bValue || m_compression == CompressionMethod.Stored)
            {
                // Copy the data as it is
                m_fileStream.Position = 0;
                byte[] buffer = new byte[4096];
                // The CRC is computed while copying only for stored data with no CRC yet; copied
                // compressed data keeps the CRC of its source.
                bool computeCrc = m_compression == CompressionMethod.Stored && m_crc32 == 0;
                while (remaining > 0)
                {
                    int count = m_fileStream.Read(buffer, 0, 4096);
                    destStream.Write(buffer, 0, count);
                    remaining -= count;
                    if (computeCrc)
                        m_crc32 = ZipCrc32.Compute(buffer, 0, count, m_crc32);
                }
            }
            else if (m_compression == CompressionMethod.Deflated)
            {
                m_unCompSize = remaining;
                m_fileStream.Position = 0;
                m_crc32 = 0;
                byte[] buffer = new byte[4096];
                Stream storeStream = m_zipper.CreateCompressor(destStream);
                while (remaining > 0)
                {
                    int size = m_fileStream.Read(buffer, 0, 4096);
                    storeStream.Write(buffer, 0, size);
                    remaining -= size;
                    m_crc32 = ZipCrc32.Compute(buffer, 0, size, m_crc32);
                }
                storeStream.Close();
            }
            // Compressed size is how far the destination advanced, e.g. start 120 and end 2168
            // gives 2048.
            m_compSize = destStream.Position - start;
        }

        // Write the CRC and sizes into the local header once they are known
        private void PatchLocalHeader(Stream destStream)
        {
            if (destStream == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
            }

            long StoredOffSet = destStream.Position;
            destStream.Position = m_crcOffset;

            // patch the CRC32 with the actual value
            destStream.Write(BitConverter.GetBytes((uint)m_crc32), 0, 4);

            // store the compressed Size
            destStream.Write(BitConverter.GetBytes((uint)m_compSize), 0, 4);

            // store the real file size
            destStream.Write(BitConverter.GetBytes((uint)m_unCompSize), 0, 4);
            destStream.Position = StoredOffSet;
        }

        // Compare the crc of the uncompressed data with the one stored in the header
        private void CheckCrc(byte[] data)
        {
            // Hashes the first m_unCompSize bytes of the buffer; the callers trim the buffer to
            // that length first, and a mismatch throws ZipException.
            uint crc = ZipCrc32.Compute(data, 0, (int)m_unCompSize, (uint)0);

            // check crc
            if (crc != m_crc32)
            {
                throw new ZipException(RecordTableEnumerator.b("", 5));
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Shallow copy of every field except the stream, which becomes a separate in-memory copy
        /// so clone and original don't share a position; m_zipper stays shared.
        /// </summary>
        internal ZipEntry2 Clone()
        {
            ZipEntry2 temp = (ZipEntry2)this.MemberwiseClone();
            temp.m_fileStream = CopyToMemoryStream(m_fileStream);
            return temp;
        }

        /// <summary>
        /// Copies the whole source from its start in 32 KB chunks, restores the source position and
        /// gives the copy the same position; null returns null, and the source must be seekable
        /// with a Length.
        /// </summary>
        public static Stream CopyToMemoryStream(Stream source)
        {
            if (source == null)
                return null;

            long lOrgPosn = source.Position;
            MemoryStream result = null;
            byte[] buffer;
            int iRead;

            const int iBufferSize = 32768;
            buffer = new byte[iBufferSize];

            // Pre-sized to the source length so the copy needs no regrowth.
            result = new MemoryStream((int)(source.Length));
            source.Position = 0;

            while ((iRead = source.Read(buffer, 0, iBufferSize)) != 0)
            {
                result.Write(buffer, 0, iRead);
            }
            source.Position = lOrgPosn;
            result.Position = lOrgPosn;
            return result;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// m_fileName serves as the not-yet-disposed marker; CloseData clears it, so a second call
        /// does nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_fileName != null)
            {
                CloseData();
                m_fileName = null;
                GC.SuppressFinalize(this);
            }
        }

        ~ZipEntry2()
        {
            // Only reached when Dispose never ran, since Dispose suppresses finalization.
            Dispose();
        }

        #endregion
    }

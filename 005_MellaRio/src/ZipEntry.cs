/*
 * Represents one archive member: its name, flags, CRC, sizes and a data stream that holds either
 * still-compressed or plain bytes. On reading, ReadCentralHeader fills the metadata, then
 * LoadEntry seeks to the local header, skips it and copies the compressed bytes into memory;
 * decompression waits until DataStream or CompressionLevel is touched. On writing, CompressData
 * writes the local header, copies or deflates the data while computing the CRC, then seeks back to
 * patch the CRC and sizes, and WriteCentralHeader later writes the matching directory record. The
 * hasData flag marks compressed content and decides whether data is copied raw or recompressed,
 * and leaveStreamOpen marks streams the entry itself closes.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
using CompressionLevel = Spire.Compression.CompressionLevel;
using CompressionMethod = Spire.Compression.Zip.CompressionMethod;
using GeneralPurposeBitFlags = Spire.Compression.Zip.GeneralPurposeBitFlags;
using CompressionMode = System.IO.Compression.CompressionMode;
using DeflateStream = System.IO.Compression.DeflateStream;

internal partial class ZipEntry : IDisposable
    {
        string fileName;
        uint crc32;
        /// <summary>
        /// Holds compressed bytes while hasData is true and plain bytes otherwise.
        /// </summary>
        Stream dataStream;
        long compressedSize;
        long uncompressedSize;
        /// <summary>
        /// Despite its name, a true value marks a stream this entry owns and closes when it
        /// replaces or releases it; streams handed in with InitializeFrom get false.
        /// </summary>
        bool leaveStreamOpen;
        /// <summary>
        /// True while dataStream holds compressed bytes; Decompress clears it, and WriteData then
        /// copies raw only if it is still set.
        /// </summary>
        bool hasData;
        /// <summary>
        /// Position in the output where the local header's CRC field starts, so UpdateLocalHeader
        /// can seek back and patch it once the data is written.
        /// </summary>
        long crcPosition;
        /// <summary>
        /// Set by WriteLocalHeader on write and by ReadCentralHeader on read; LoadEntry seeks here.
        /// </summary>
        int localHeaderOffset;
        GeneralPurposeBitFlags flags;
        int fileAttributes;
        bool checkCrc;
        bool isDirectory;
        /// <summary>
        /// Supplies CompressorFactory for the deflate path of WriteData.
        /// </summary>
        ZipBinaryReader owner;

        CompressionMethod compressionMethod = CompressionMethod.Deflated;
        CompressionLevel compressionLevel   = CompressionLevel.Normal;

        public string FileName {
            get {
            	return fileName;
            }
            set {
                if (value == null ||
                    value.Length == 0) {
                    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));
                }

                fileName = value;
            }
        }

        public CompressionMethod CompressionMethod  {
            get {
                return compressionMethod;
            }
            set {
                compressionMethod = value;
            }
        }

        public CompressionLevel CompressionLevel {
            get {
                return compressionLevel;
            }
            set {
                // The current data is decompressed first so that hasData becomes false and the
                // next write recompresses the plain bytes instead of copying the old compressed
                // ones.
                if (compressionLevel != value) {
                    if (hasData) {
                        Decompress();
                    }

                    compressionLevel = value;
                }
            }
        }

        public uint Crc32 {
            get {
                return crc32;
            }
        }

        public Stream DataStream {
            get {
                // Decompression happens lazily on the first access; later reads return the plain
                // stream directly.
                if (hasData) {
                    Decompress();
                }
                return dataStream;
            }
        }

        public long CompressedSize {
            get {
                return compressedSize;
            }
        }

        public long UncompressedSize {
            get {
                return uncompressedSize;
            }
        }

        public bool LeaveStreamOpen {
            get {
                return leaveStreamOpen;
            }
        }

        public bool HasData {
            get {
                return hasData;
            }
        }

        public FileAttributes FileAttributes {
            get {
                return (FileAttributes)fileAttributes;
            }
            set { fileAttributes = (int)value; }
        }

        public bool IsDirectory {
            get {
                return isDirectory;
            }
            set {
                isDirectory = value;
            }
        }

        internal ZipEntry(ZipBinaryReader zf) {
            owner = zf;
        }

        /// <summary>
        /// The Unicode flag is chosen here from the name, and it later picks UTF-8 or the default
        /// code page when the name is written.
        /// </summary>
        public ZipEntry(ZipBinaryReader zf, string name, Stream inputStream, bool leaveOpen, FileAttributes externalAttributes) : this(zf) {
            this.fileName = name;
            this.leaveStreamOpen = leaveOpen;
            this.dataStream = inputStream;

            fileAttributes = (int)externalAttributes;

            if (HasUnicodeCharactersRequiringEncoding(this.fileName))
            {
                flags |= GeneralPurposeBitFlags.Unicode;
            }
        }

        /// <summary>
        /// Only code points above 255 count, so a name with 'é' (233) keeps the default encoding
        /// while one with 'Ω' (937) switches to UTF-8; a null or empty name throws.
        /// </summary>
        bool HasUnicodeCharactersRequiringEncoding(string value)
        {
            if (value == null || value == string.Empty) {
                throw new ArgumentException(RecordTableEnumerator.b("", 12));
            }

            char[] data = value.ToCharArray();
            for (int i = 0; i < data.Length; i++)
            {
                char c = data[i];
                if (c > 255) return true;
            }

            return false;
        }

        /// <summary>
        /// Takes data that is already compressed: compressedSize becomes the stream length and
        /// hasData is set, so WriteData copies it unchanged with the supplied CRC. The entry does
        /// not own this stream, so leaveStreamOpen ends up false.
        /// </summary>
        public void InitializeFrom ( ZipEntrySource source ) {
            if (source == null) {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
            }

            // Closes the previous stream only if the entry owns it.
            if (dataStream != null && leaveStreamOpen) {
                dataStream.Close();
            }

            this.dataStream       = source.DataStream;
            this.compressedSize   = dataStream.Length;
            this.uncompressedSize = source.UncompressedSize;
            this.hasData          = true;
            this.crc32            = source.Crc32;
            this.leaveStreamOpen  = false;
        }

        /// <summary>
        /// An unreadable stream is ignored and leaves the entry unchanged. The new stream is
        /// treated as plain data: ResetState clears the CRC and compressed state, so WriteData will
        /// compress it and compute a fresh CRC.
        /// </summary>
        public void SetStream(Stream stream, bool leaveOpen) {
            if (!stream.CanRead) {
                return;
            }

            // The stream != dataStream check keeps the entry from closing a stream that is being
            // passed in again.
            if (dataStream != null && leaveStreamOpen && stream != dataStream) {
                    dataStream.Close();
            }

            this.leaveStreamOpen = leaveOpen;
            this.dataStream      = stream;
            ResetState();
            // Set after ResetState because ResetState zeroes it.
            this.uncompressedSize = stream != null ? stream.Length : 0L;
        }

        public void ResetState()
        {
            // A zero CRC also tells WriteData's stored path to compute the CRC itself.
            compressedSize = 0L;
            uncompressedSize = 0L;
            hasData = false;
            crc32 = 0u;
        }

        /// <summary>
        /// An absent or empty stream is forced to the stored method, so no compressor is created
        /// for zero bytes. The three steps must run in this order on a seekable output, because the
        /// header is written with placeholder values and patched after the data length and CRC are
        /// known.
        /// </summary>
        internal void CompressData ( Stream output ) {
            if (dataStream == null || dataStream.Length == 0L) {
                compressionLevel = CompressionLevel.NoCompression;
                compressionMethod = CompressionMethod.Stored;
            }

            WriteLocalHeader(output);
            WriteData(output);
            UpdateLocalHeader(output);
        }

        internal void CloseStream()
        {
            if (dataStream != null) {
                dataStream.Flush();
                // Only owned streams are closed; the name is cleared too, which makes a later
                // Dispose skip its work.
                if (leaveStreamOpen) {
                    dataStream.Close();
                }
                dataStream = null;
                fileName   = null;
            }
        }

        /// <summary>
        /// Mirrors WriteLocalHeader but adds the directory-only fields and the recorded
        /// localHeaderOffset, so it must run after CompressData for this entry.
        /// </summary>
        internal void WriteCentralHeader(Stream output)
        {
            int result;
            byte[] dateBytes;
            Encoding local;
            int nameLength;
            byte[] nameBuffer;

            output.Write(BitConverter.GetBytes(33639248), 0, 4);
            output.Write(BitConverter.GetBytes((short)45), 0, 2);
            output.Write(BitConverter.GetBytes((short)20), 0, 2);
            output.Write(BitConverter.GetBytes((short)flags), 0, 2);
            output.Write(BitConverter.GetBytes((short)compressionMethod), 0, 2);
            // The packed value is split into four bytes lowest first, giving the little-endian
            // order the other fields get from BitConverter on little-endian hosts.
            result = this.ToDosDateTime(DateTime.Now);
            dateBytes = new byte[4];
            dateBytes[0] = ((byte)(result & 0xff));
            dateBytes[1] = ((byte)((result & 65280) >> 8));
            dateBytes[2] = ((byte)((result & 16711680) >> 16));
            dateBytes[3] = ((byte)((result & 4278190080L) >> 24));
            output.Write(dateBytes, 0, 4);
            output.Write(BitConverter.GetBytes(crc32), 0, 4);
            output.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
            output.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);

            // Must match the encoding used in WriteLocalHeader so that both name copies have the
            // same byte length.
            local = (flags & GeneralPurposeBitFlags.Unicode) != 0 ? Encoding.UTF8 : Encoding.Default;

            nameLength = local.GetByteCount(fileName);

            output.Write(BitConverter.GetBytes((short)nameLength), 0, 2);    // File Name length
            output.WriteByte((byte)0);     // Extra Field Length
            output.WriteByte((byte)0);     // Extra Field Length

            output.WriteByte((byte)0);         // File Comment Length
            output.WriteByte((byte)0);         // File Comment Length

            output.WriteByte((byte)0); // Disk Start
            output.WriteByte((byte)0); // Disk Start

            output.WriteByte((byte)0); // Internal File Attributes
            output.WriteByte((byte)0); // Internal File Attributes
            output.Write(BitConverter.GetBytes(fileAttributes), 0, 4);  // External File Attributes
            output.Write(BitConverter.GetBytes(localHeaderOffset), 0, 4);

            nameBuffer = local.GetBytes(fileName);
            output.Write(nameBuffer, 0, nameBuffer.Length);
        }

        /// <summary>
        /// Fields the entry does not keep are skipped by advancing Position, so the stream must be
        /// seekable and positioned where the caller expects this layout to begin.
        /// </summary>
        internal void ReadCentralHeader ( Stream archive ) {
            byte[] nameBuffer;
            int nameLength, extraFieldLength, commentLength;
            Encoding local;

            archive.Position += 4L;
            flags = (GeneralPurposeBitFlags)ZipBinaryReader.ReadInt16(archive);
            // The flag is cleared because this class never writes a trailing descriptor; sizes are
            // patched into the local header when the entry is written again.
            if ((flags & GeneralPurposeBitFlags.SizeAfterData) == GeneralPurposeBitFlags.SizeAfterData)
            {
                flags &= ~GeneralPurposeBitFlags.SizeAfterData;
            }
            compressionMethod = (CompressionMethod)ZipBinaryReader.ReadInt16(archive);
            // Data read from an archive starts out compressed, which is what makes DataStream
            // decompress it later.
            hasData = true;
            archive.Position += 4L;
            crc32 = (uint)ZipBinaryReader.ReadInt32(archive);
            compressedSize = ZipBinaryReader.ReadInt32(archive);
            uncompressedSize = ZipBinaryReader.ReadInt32(archive);
            nameLength = ZipBinaryReader.ReadInt16(archive);
            extraFieldLength = ZipBinaryReader.ReadInt16(archive);
            commentLength = ZipBinaryReader.ReadInt16(archive);
            // Skips the two two-byte fields that WriteCentralHeader writes as zeros before the
            // external attributes.
            archive.Position += 4L;
            fileAttributes = ZipBinaryReader.ReadInt32(archive);
            localHeaderOffset = ZipBinaryReader.ReadInt32(archive);

            nameBuffer = new byte[nameLength];

            archive.Read(nameBuffer, 0, nameLength);

            local = (flags & GeneralPurposeBitFlags.Unicode) != 0 ? Encoding.UTF8 : Encoding.Default;

            fileName = local.GetString(nameBuffer, 0, nameBuffer.Length);

            // Leaves the stream at the start of the next record, so entries can be read one after
            // another.
            archive.Position += extraFieldLength + commentLength;
        }

        /// <summary>
        /// Requires ReadCentralHeader to have run first, since it supplies localHeaderOffset and
        /// compressedSize.
        /// </summary>
        internal void LoadEntry ( Stream archive, bool checkCrc ) {
            if (archive == null) {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
            }

            archive.Position = (long)localHeaderOffset;
            this.checkCrc = checkCrc;
            SkipLocalHeader(archive);
            ReadCompressedData(archive);
        }

        private void ReadCompressedData ( Stream archive ) {
            if (compressedSize > 0L) {
                MemoryStream data = new MemoryStream();
                // Copies exactly compressedSize bytes in 4096-byte chunks; a short read throws
                // instead of keeping a truncated entry.
                int remaining = (int)compressedSize;
                long available = archive.Length - archive.Position;
                if (available > 0L) {
                    // Capacity is capped by the bytes actually left in the archive, so a large
                    // declared size does not preallocate past the end.
                    data.Capacity = (int)Math.Min((long)remaining, available);
                }
                byte[] buffer = new byte[4096];

                while (remaining > 0) {
                    int count = Math.Min(remaining, 4096);
                    if (archive.Read(buffer, 0, count) != count) {
                        throw new ZipException(RecordTableEnumerator.b("", 12));
                    }
                    data.Write(buffer, 0, count);
                    remaining -= count;
                }

                dataStream = data;
                // The copy is owned by the entry, so decompression may close it.
                leaveStreamOpen = true;
                return;
            }

            // Zero size leaves dataStream untouched; only a negative size falls through to the
            // scan below.
            if (compressedSize >= 0L) {
                return;
            }

            // With no usable size, bytes are gathered until the four-byte value that
            // WriteCentralHeader writes first appears. On each candidate byte the stream steps
            // back one, reads four bytes, then steps back three, ending just past that byte, so a
            // failed match costs nothing and the matched marker is not kept.
            MemoryStream found = new MemoryStream();
            int value = 0;
            bool searching = true;

            while (searching) {
                if ((value = archive.ReadByte()) == 80) {
                    archive.Position -= 1L;
                    int signature = ZipBinaryReader.ReadInt32(archive);
                    if (signature == 33639248) {
                        searching = false;
                    }
                    archive.Position -= 3L;
                }

                if (searching) {
                    found.WriteByte((byte)value);
                }
            }

            dataStream = found;
            compressedSize = dataStream.Length;
            leaveStreamOpen = true;
        }

        private void SkipLocalHeader ( Stream archive ) {
            int nameLength, extraFieldLength;

            if (archive == null) {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
            }

            if (ZipBinaryReader.ReadInt32(archive) != 67324752) {
                throw new ZipException(RecordTableEnumerator.b("", 18));
            }

            // Skips 22 bytes, which is the version, flags, method, time, CRC and two sizes that
            // WriteLocalHeader writes (2+2+2+4+4+4+4), landing on the name length.
            archive.Position += 22L;
            nameLength = ZipBinaryReader.ReadInt16(archive);
            extraFieldLength = ZipBinaryReader.ReadInt16(archive);
            archive.Position += nameLength + extraFieldLength;
        }

        /// <summary>
        /// Stored data needs no work, so clearing hasData is enough to treat it as plain; any
        /// method other than stored or deflated throws.
        /// </summary>
        private void Decompress() {
            if (!hasData) {
                return;
            }

            if (compressionMethod != CompressionMethod.Deflated) {
                if (compressionMethod != CompressionMethod.Stored) {
                    throw new NotSupportedException(RecordTableEnumerator.b("", 0) + compressionMethod.ToString() + RecordTableEnumerator.b("", 0));
                }
                hasData = false;
                return;
            }

            // A non-positive size means the length is unknown, and the decompression loop then
            // runs without a limit.
            if (uncompressedSize <= 0L) {
                dataStream.Position = 0L;
                DecompressWithDeflateStream();
            } else {
                dataStream.Position = 0L;
                // Directory entries get a lazy wrapper instead of a full in-memory copy, and their
                // size fields stay as read.
                if (isDirectory) {
                    WrapInDeflateStream();
                } else {
                    DecompressWithDeflateStream();
                }
            }

            hasData = false;
        }

        /// <summary>
        /// Used only as a fallback when DeflateStream produced no bytes; the resulting length
        /// becomes the uncompressed size.
        /// </summary>
        private void DecompressWithReader() {
            DeflateReader reader = new DeflateReader(dataStream, true);
            MemoryStream output = new MemoryStream();
            byte[] buffer;
            int count;

            buffer = new byte[4096];

            while ((count = reader.Read(buffer, 0, 4096)) > 0) {
                output.Write(buffer, 0, count);
            }

            if (leaveStreamOpen) {
                dataStream.Close();
            }

            uncompressedSize = output.Length;
            leaveStreamOpen = true;
            dataStream = output;
            // Trimming the capacity to the length makes GetBuffer return exactly the data bytes
            // for the CRC check.
            output.SetLength(uncompressedSize);
            output.Capacity = (int)uncompressedSize;

            if (checkCrc) {
                CheckCrc(output.GetBuffer());
            }

            dataStream.Position = 0L;
        }

        private void WrapInDeflateStream() {
            dataStream = new DeflateStream(dataStream, CompressionMode.Decompress, leaveStreamOpen);
        }

        /// <summary>
        /// Each read asks for at most the bytes still allowed, so output never exceeds the declared
        /// size: with 5000 declared bytes the reads request 4096 and then 904.
        /// </summary>
        private void DecompressWithDeflateStream() {
            DeflateStream deflate = new DeflateStream(dataStream, CompressionMode.Decompress, true);
            MemoryStream output = new MemoryStream();
            byte[] buffer;
            bool readAny;
            int count;
            long limit = uncompressedSize > 0L ? uncompressedSize : long.MaxValue;

            buffer = new byte[4096];
            readAny = false;

            while (output.Length < limit &&
                   (count = deflate.Read(buffer, 0, (int)Math.Min(4096L, limit - output.Length))) > 0) {
                readAny = true;
                output.Write(buffer, 0, count);
            }

            deflate.Dispose();

            // No output at all means the data could not be inflated this way, so the original
            // compressed stream is rewound and handed to DecompressWithReader.
            if (!readAny) {
                dataStream.Position = 0L;
                DecompressWithReader();
                return;
            }

            if (leaveStreamOpen) {
                dataStream.Close();
            }

            // A shorter result lowers the recorded size; a longer one cannot happen because of the
            // read limit.
            if (uncompressedSize < 0L || output.Length < uncompressedSize) {
                uncompressedSize = output.Length;
            }

            leaveStreamOpen = true;
            dataStream = output;
            output.SetLength(uncompressedSize);
            output.Capacity = (int)uncompressedSize;

            if (checkCrc) {
                CheckCrc(output.GetBuffer());
            }

            dataStream.Position = 0L;
        }

        /// <summary>
        /// Day, month and year offset from 1980 fill the high 16 bits with five, four and seven
        /// bits; seconds, minutes and hours fill the low 16 bits with five, six and five bits.
        /// Seconds are halved, so 59 is stored as 29, and the masks make out-of-range years wrap
        /// instead of spilling into other fields.
        /// </summary>
        private int ToDosDateTime(DateTime value) {
            value = value.ToLocalTime();
            ushort date = (ushort)((value.Day & 31) | ((value.Month << 5) & 480) | (((value.Year - 1980) << 9) & 65024));
            ushort time = (ushort)(((value.Second / 2) & 31) | ((value.Minute << 5) & 2016) | ((value.Hour << 11) & 63488));
            return (date << 16) | time;
        }

        private void WriteLocalHeader(Stream output)
        {
            int result;
            byte[] dateBytes;
            Encoding local;
            int nameLength;
            byte[] nameBuffer;

            // The cast limits header offsets to the int range, and the value is used by
            // WriteCentralHeader.
            localHeaderOffset = (int)output.Position;
            output.Write(BitConverter.GetBytes(67324752), 0, 4);
            output.Write(BitConverter.GetBytes((short)20), 0, 2);
            output.Write(BitConverter.GetBytes((short)flags), 0, 2);
            output.Write(BitConverter.GetBytes((short)compressionMethod), 0, 2);
            result = this.ToDosDateTime(DateTime.Now);
            dateBytes = new byte[4];
            dateBytes[0] = ((byte)(result & 0xff));
            dateBytes[1] = ((byte)((result & 65280) >> 8));
            dateBytes[2] = ((byte)((result & 16711680) >> 16));
            dateBytes[3] = ((byte)((result & 4278190080L) >> 24));
            output.Write(dateBytes, 0, 4);

            crcPosition = output.Position;

            // These values are provisional (zero after SetStream) and are rewritten by
            // UpdateLocalHeader.
            output.Write(BitConverter.GetBytes(crc32), 0, 4);
            output.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
            output.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);

            local = (flags & GeneralPurposeBitFlags.Unicode) != 0 ? Encoding.UTF8 : Encoding.Default;

            nameLength = local.GetByteCount(fileName);

            output.Write(BitConverter.GetBytes((short)nameLength), 0, 2);    // File Name length
            output.WriteByte((byte)0);     // Extra Field Length
            output.WriteByte((byte)0);     // Extra Field Length

            nameBuffer = local.GetBytes(fileName);
            output.Write(nameBuffer, 0, nameBuffer.Length);
        }

        /// <summary>
        /// Compressed data and stored entries are copied byte for byte; plain data with the
        /// deflated method is passed through the owner's compressor. compressedSize is taken from
        /// how far the output advanced, so it counts exactly the bytes written.
        /// </summary>
        private void WriteData(Stream output)
        {
            long remaining = dataStream != null ? dataStream.Length : 0L;

            if (remaining <= 0L) {
                return;
            }

            long start = output.Position;

            if (hasData || compressionMethod == CompressionMethod.Stored) {
                dataStream.Position = 0L;
                byte[] buffer = new byte[4096];
                // A CRC that is already known is kept; otherwise it is accumulated chunk by chunk,
                // but only for stored entries because compressed bytes cannot give the CRC of the
                // plain data.
                bool computeCrc = crc32 == 0u;

                while (remaining > 0L) {
                    int count = dataStream.Read(buffer, 0, 4096);
                    output.Write(buffer, 0, count);
                    remaining -= count;

                    if (compressionMethod == CompressionMethod.Stored && computeCrc) {
                        crc32 = Crc32Calculator.Calculate(buffer, 0, count, crc32);
                    }
                }
            } else if (compressionMethod == CompressionMethod.Deflated) {
                // The CRC is restarted and computed over the plain bytes as they go into the
                // compressor.
                uncompressedSize = remaining;
                dataStream.Position = 0L;
                crc32 = 0u;
                byte[] buffer = new byte[4096];
                Stream compressor = owner.CompressorFactory(output);

                while (remaining > 0L) {
                    int count = dataStream.Read(buffer, 0, 4096);
                    compressor.Write(buffer, 0, count);
                    remaining -= count;
                    crc32 = Crc32Calculator.Calculate(buffer, 0, count, crc32);
                }

                // Closing flushes the compressor's pending output before the position is measured.
                compressor.Close();
            }

            compressedSize = output.Position - start;
        }

        private void UpdateLocalHeader(Stream output)
        {
            long position;

            if (output == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
            }

            // The output position is restored so the next entry continues after this one's data.
            position = output.Position;
            output.Position = crcPosition;
            output.Write(BitConverter.GetBytes(crc32), 0, 4);
            output.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
            output.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);
            output.Position = position;
        }

        private void CheckCrc(byte[] entryData)
        {
            // Covers only the first uncompressedSize bytes of the buffer and starts from a zero
            // seed, matching how WriteData accumulates the CRC.
            uint calculatedCheck = Crc32Calculator.Calculate(entryData, 0, (int)uncompressedSize, 0u);
            if (calculatedCheck != crc32)
            {
                throw new ZipException(RecordTableEnumerator.b("", 4));
            }
        }

        /// <summary>
        /// MemberwiseClone shares every field, so the stream is replaced with a private copy to
        /// keep the two entries from sharing a position or closing each other's data.
        /// </summary>
        internal ZipEntry Clone ( ) {
            ZipEntry entry;

            entry            = (ZipEntry)MemberwiseClone();
            entry.dataStream = CopyToMemoryStream(dataStream);

            return entry;
        }

        /// <summary>
        /// Copies from the start of the stream but restores the source's position and gives the
        /// copy the same position; a null input returns null.
        /// </summary>
        public static Stream CopyToMemoryStream ( Stream inputStream ) {

            long startPosition;
            MemoryStream retValue;
            byte[]       buffer;
            int          byteCount;

            if (inputStream == null) {
                return null;
            }

            startPosition = inputStream.Position;
            retValue      = new MemoryStream ( (int)inputStream.Length);
            inputStream.Position = 0;
            buffer = new byte[32768];

            while ( (byteCount = inputStream.Read( buffer,0,32768))!= 0) {
                retValue.Write( buffer, 0, byteCount );
            }

            inputStream.Position = startPosition;
            retValue.Position    = startPosition;

            return retValue;
        }

        public void Dispose() {
            // The cleared name makes repeated calls, including the one from the finalizer, do
            // nothing.
            if (fileName != null) {
                CloseStream();
                fileName = null;
                GC.SuppressFinalize(this);
            }
        }

        ~ZipEntry()
        {
            Dispose();
        }
    }

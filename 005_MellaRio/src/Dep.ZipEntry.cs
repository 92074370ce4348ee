/*
 * Holds one entry of a ZIP archive and moves it between an in-memory stream and the archive's byte
 * layout. When writing, WriteEntry writes a local header with placeholder CRC and sizes, streams
 * the data (compressing through the archive's compressor or copying raw), then seeks back to patch
 * those fields; WriteCentralHeader later emits the directory record that points to that header.
 * When reading, ReadCentralHeader fills the metadata and WriteContent seeks to the local header,
 * skips it and copies the still-compressed bytes into memory. The hasData flag marks that the
 * stream still holds compressed bytes, and Decompress inflates them lazily when DataStream is read
 * or the compression level changes.
 */
using System.Text;
using Spire.Compression.Zip;
using Spire.Compression;

using System;
using System.IO;

internal partial class ZipEntry : IDisposable
{
    #region name and property

    /// <summary>
    /// Highest code point treated as single-byte; a name with any character above it gets the UTF8
    /// flag.
    /// </summary>
    private const int MaxSingleByteChar = 255;

    private string fileName;
    public string FileName
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return this.fileName;
        }
        [System.Runtime.CompilerServices.SpecialName]
        set
        {
            if (value == null || value.Length == 0)
                throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ආඳൺศൺශඥඦ૷ઽূ૱", 17));
            this.fileName = value;
        }
    }

    private uint crc;
    public uint Crc32
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return this.crc;
        }
    }

    private CompressionMethod compressionMethod = CompressionMethod.Deflated;
    public CompressionMethod CompressionMethod
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return this.compressionMethod;
        }
        [System.Runtime.CompilerServices.SpecialName]
        set
        {
            this.compressionMethod = value;
        }
    }

    private CompressionLevel compressionLevel = CompressionLevel.Normal;
    public CompressionLevel CompressionLevel
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return this.compressionLevel;
        }
        [System.Runtime.CompilerServices.SpecialName]
        set
        {
            if (this.compressionLevel != value)
            {
                // Compressed data is inflated first so that the next write compresses the plain
                // bytes again with the new level instead of copying the old compressed bytes
                // unchanged.
                if (this.hasData)
                {
                    this.Decompress();
                }
                this.compressionLevel = (value);
            }
        }
    }

    private System.IO.Stream stream;
    public System.IO.Stream DataStream
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            // The first access inflates compressed data in place, so later reads get the plain
            // bytes; with Zip64 set the returned stream decompresses as it is read.
            if (this.hasData)
            {
                this.Decompress();
            }
            return this.stream;
        }
    }

    private long compressedSize;
    public long CompressedSize
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return compressedSize;
        }
    }

    private long uncompressedSize;
    public long UncompressedSize
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return uncompressedSize;
        }
    }

    /// <summary>
    /// When true the entry closes the stream itself on Close, replacement or decompression; streams
    /// handed over by LoadSource are never owned.
    /// </summary>
    private bool ownsStream;
    public bool OwnsStream
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return this.ownsStream;
        }
    }

    /// <summary>
    /// True while the stream holds compressed bytes taken from an archive or a source; WriteData
    /// then copies them raw and Decompress is allowed to inflate them.
    /// </summary>
    private bool hasData;
    public bool HasData
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return hasData;
        }
    }

    /// <summary>
    /// Offset of the CRC field in the local header, recorded by WriteLocalHeader so
    /// UpdateLocalHeader can patch CRC and both sizes after the data is written.
    /// </summary>
    private long crcPosition;
    /// <summary>
    /// Offset of this entry's local header in the archive; written into the central header and read
    /// back from it so WriteContent can seek to the entry.
    /// </summary>
    private int headerOffset;

    private GeneralPurposeBitFlags flags;

    private int attributes;
    public System.IO.FileAttributes Attributes
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return (System.IO.FileAttributes)attributes;
        }
        [System.Runtime.CompilerServices.SpecialName]
        set
        {
            attributes = (int)value;
        }
    }

    private bool checkCrc;

    private bool zip64;
    public bool Zip64
    {
        [System.Runtime.CompilerServices.SpecialName]
        get
        {
            return this.zip64;
        }
        [System.Runtime.CompilerServices.SpecialName]
        set
        {
            this.zip64 = value;
        }
    }

    #endregion
    private ZipArchive archive;

    internal ZipEntry(ZipArchive container)
    {
        this.archive = container;
    }

    public ZipEntry(ZipArchive container, string name, System.IO.Stream inputStream,
            bool isVirtual, System.IO.FileAttributes attributes)
        : this(container)
    {

        this.fileName = name;
        this.ownsStream = isVirtual;
        this.stream = inputStream;
        this.attributes = (int)attributes;

        // Example: a name containing character 21517 sets the UTF8 flag, while a name whose
        // highest character is 196 keeps the flag clear and is encoded with Encoding.Default.
        if (this.RequiresUtf8(fileName))
        {
            this.flags |= GeneralPurposeBitFlags.UTF8;
        }
    }

    /// <summary>
    /// Scans every character and stops at the first one above MaxSingleByteChar; null throws and an
    /// empty string needs no UTF-8.
    /// </summary>
    private bool RequiresUtf8(string str)
    {
        if (str == null)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ආඳฺँﺭඵඈඊඇගඕඝيං∃㑯㱞㝘㘕㹓㙀㕊㹃厇㱽䙸〬搦㝰〰晹", 13));
        }

        if (str == string.Empty)
            return false;

        bool isUTF8 = false;
        char[] ary = str.ToCharArray();
        int index = 0;

        while (index < ary.Length)
        {
            int ch = ary[index];
            if (ch > MaxSingleByteChar)
            {
                isUTF8 = true;
                break;
            }
            index++;
        }

        return isUTF8;
    }

    /// <summary>
    /// Adopts already-compressed data: the source stream's length becomes the compressed size and
    /// the source supplies the uncompressed size and CRC, so WriteData later copies the bytes
    /// without recompressing.
    /// </summary>
    public void LoadSource(ZipEntrySource source)
    {
        if (source == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ഩ඾୦ൡුฦආඳฺँﺭඳඐඊғശঊضඖര്ಭ", 5));
        // An owned previous stream is closed before being replaced; the new one is marked not
        // owned, so the caller keeps responsibility for closing it.
        if (this.stream != null && this.ownsStream)
            this.stream.Close();

        this.stream = source.GetStream();
        this.compressedSize = this.stream.Length;
        this.uncompressedSize = source.GetUncompressedSize();
        this.hasData = true;
        this.crc = source.GetCrc();
        this.ownsStream = false;
    }

    /// <summary>
    /// Replaces the content with plain, uncompressed data. A non-null stream that cannot be read is
    /// ignored without error, and a null stream leaves an entry of size zero.
    /// </summary>
    public void SetStream(System.IO.Stream inputStream, bool isVirtual)
    {
        if (inputStream != null && !inputStream.CanRead)
            return;

        // Skips closing when the same stream is passed again, which would otherwise close the new
        // content.
        if (this.stream != null && this.ownsStream && this.stream != inputStream)
            this.stream.Close();

        this.ownsStream = isVirtual;
        this.stream = inputStream;
        // Clearing hasData and the CRC makes WriteData compress the new data and compute a fresh
        // CRC instead of copying stale values.
        this.Reset();

        if (inputStream == null)
            this.uncompressedSize = 0;
        else
            this.uncompressedSize = inputStream.Length;
    }

    public void Reset()
    {
        this.compressedSize = 0;
        this.uncompressedSize = 0;
        this.hasData = false;
        this.crc = 0;
    }

    /// <summary>
    /// The output stream must be seekable because UpdateLocalHeader jumps back into the header
    /// after the data is written.
    /// </summary>
    internal void WriteEntry(System.IO.Stream firstPass)
    {
        // Empty or missing content is always stored, so no deflate stream is produced for zero
        // bytes.
        if (this.stream == null || this.stream.Length == 0)
        {
            this.compressionLevel = CompressionLevel.NoCompression;
            this.compressionMethod = CompressionMethod.Stored;
        }

        this.WriteLocalHeader(firstPass);
        this.WriteData(firstPass);
        this.UpdateLocalHeader(firstPass);
    }


    /// <summary>
    /// Clearing fileName also marks the entry as disposed, so a later Dispose returns at once.
    /// </summary>
    internal void Close()
    {
        if (this.stream == null)
            return;

        this.stream.Flush();
        if (this.ownsStream)
            this.stream.Close();
        this.stream = null;
        this.fileName = null;
    }

    /// <summary>
    /// The fields follow the ZIP central directory layout: signature, version made by 45, version
    /// needed 20, flags, method, DOS time, CRC, the two sizes truncated to 32 bits, name length,
    /// then the remaining fields.
    /// </summary>
    internal void WriteCentralHeader(System.IO.Stream outStream)
    {
        outStream.Write(BitConverter.GetBytes(0x02014b50), 0, 4);

        outStream.Write(BitConverter.GetBytes((short)45), 0, 2);

        outStream.Write(BitConverter.GetBytes((short)20), 0, 2);

        outStream.Write(BitConverter.GetBytes((short)this.flags), 0, 2);

        outStream.Write(BitConverter.GetBytes((short)this.compressionMethod), 0, 2);

        // The timestamp is the moment of writing, not a stored file time, so it can differ from
        // the one in the local header.
        int dostime = this.ToDosTime(System.DateTime.Now);

        byte[] tmp = new byte[4];
        // The four bytes are split out in little-endian order, low byte first.
        tmp[0] = (byte)(dostime & 0x00ff);
        tmp[1] = (byte)((dostime & 0xff00) >> 8);
        tmp[2] = (byte)((dostime & 0x00ff0000) >> 16);
        tmp[3] = (byte)((uint)(dostime & 0xff000000) >> 24);
        outStream.Write(tmp, 0, 4);

        outStream.Write(BitConverter.GetBytes(this.crc), 0, 4);

        outStream.Write(BitConverter.GetBytes((int)this.compressedSize), 0, 4);

        outStream.Write(BitConverter.GetBytes((int)this.uncompressedSize), 0, 4);

        Encoding encoder;
        if ((this.flags & GeneralPurposeBitFlags.UTF8) != 0)
        {
            encoder = Encoding.UTF8;
        }
        else
        {
            encoder = Encoding.Default;
        }

        int len = encoder.GetByteCount(this.fileName);
        outStream.Write(BitConverter.GetBytes((short)len), 0, 2);

        // These eight zero bytes are the extra field length, comment length, disk number and
        // internal attributes, each two bytes.
        outStream.WriteByte(0);

        outStream.WriteByte(0);

        outStream.WriteByte(0);

        outStream.WriteByte(0);

        outStream.WriteByte(0);

        outStream.WriteByte(0);

        outStream.WriteByte(0);

        outStream.WriteByte(0);

        outStream.Write(BitConverter.GetBytes(this.attributes), 0, 4);

        outStream.Write(BitConverter.GetBytes(this.headerOffset), 0, 4);

        byte[] name = encoder.GetBytes(fileName);
        outStream.Write(name, 0, name.Length);
    }

    /// <summary>
    /// Expects the stream four bytes before the 16-bit flags and leaves it positioned after the
    /// record's extra field and comment, ready for the next record.
    /// </summary>
    internal void ReadCentralHeader(System.IO.Stream inStream)
    {
        Encoding encoder;

        inStream.Position += 4;

        this.flags = (GeneralPurposeBitFlags)ZipArchive.ReadInt16(inStream);

        if ((this.flags & GeneralPurposeBitFlags.UTF8) != 0)
        {
            encoder = Encoding.UTF8;
        }
        else
        {
            encoder = Encoding.Default;
        }

        // The data-descriptor bit is dropped so that it is not written back when the entry is
        // saved, because the sizes are always patched into the local header.
        if ((this.flags & GeneralPurposeBitFlags.DataDescriptor) == GeneralPurposeBitFlags.DataDescriptor)
        {
            this.flags &= ~GeneralPurposeBitFlags.DataDescriptor;
        }

        this.compressionMethod = (CompressionMethod)ZipArchive.ReadInt16(inStream);

        // Marks the data as still compressed; the actual bytes are only fetched later by
        // WriteContent.
        this.hasData = true;

        // Skips the DOS time and date.
        inStream.Position += 4;

        this.crc = (uint)ZipArchive.ReadInt32(inStream);

        this.compressedSize = ZipArchive.ReadInt32(inStream);

        this.uncompressedSize = ZipArchive.ReadInt32(inStream);

        int len = ZipArchive.ReadInt16(inStream);

        int extralen = ZipArchive.ReadInt16(inStream);

        int commentlen = ZipArchive.ReadInt16(inStream);

        // Skips the disk number and internal attributes, two bytes each.
        inStream.Position += 4;

        this.attributes = ZipArchive.ReadInt32(inStream);

        this.headerOffset = ZipArchive.ReadInt32(inStream);

        byte[] name = new byte[len];
        inStream.Read(name, 0, len);

        this.fileName = encoder.GetString(name, 0, name.Length);

        inStream.Position += extralen + commentlen;
    }

    /// <summary>
    /// Seeks to this entry's local header, skips it and loads the compressed bytes into memory. The
    /// keepOpen argument decides whether later inflation verifies the CRC.
    /// </summary>
    internal void WriteContent(System.IO.Stream outStream, bool keepOpen)
    {
        if (outStream == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ഩඨ෪ඹլܱܳݷܳگګઽTݽৢఫၨ᩺ĩ୨ᅣဨ૽ಫ", 6));

        outStream.Position = this.headerOffset;

        checkCrc = keepOpen;

        this.SkipLocalHeader(outStream);

        this.ReadData(outStream);
    }

    /// <summary>
    /// With a positive compressed size, exactly that many bytes are copied in chunks of 4096 and a
    /// short read throws; a size of zero leaves the stream as it was; a negative size falls through
    /// to scanning for the next central directory record.
    /// </summary>
    private void ReadData(System.IO.Stream outstream)
    {
        System.IO.MemoryStream pseudoChunk = null;

        int chunkSize = (int)compressedSize;

        if (chunkSize > 0)
        {
            pseudoChunk = new System.IO.MemoryStream();
            long available = outstream.Length - outstream.Position;
            // The capacity is capped by the bytes actually left, so a too-large size from the
            // header does not cause a huge allocation before the short read is detected.
            if (available > 0)
                pseudoChunk.Capacity = (int)Math.Min(chunkSize, available);
            byte[] chunk = new byte[4096];
            while (chunkSize > 0)
            {
                int readSize = Math.Min(chunkSize, 4096);
                if (outstream.Read(chunk, 0, readSize) != readSize)
                {
                    throw new ZipException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ಥಢࡰäĨՆ۪㡵੢࡯摺崳捡à", 2));
                }

                pseudoChunk.Write(chunk, 0, readSize);
                chunkSize -= readSize;
            }
            this.stream = pseudoChunk;
            this.ownsStream = true;
            return;
        }

        if (this.compressedSize >= 0)
            return;

        MemoryStream strm = new MemoryStream();
        int letter = 0;
        bool searching = true;

        while (searching)
        {
            // On each 0x50 byte four bytes are read to test for the central header signature, then
            // the position steps back to just after that 0x50. The matching byte itself is not
            // copied, so the collected data ends right before the signature.
            if ((letter = outstream.ReadByte()) == 0x50)
            {
                outstream.Position -= 1;
                int signature = ZipArchive.ReadInt32(outstream);
                if (signature == 0x02014b50)
                {
                    searching = false;
                }
                outstream.Position -= 3;
            }

            if (searching)
            {
                strm.WriteByte((byte)letter);
            }
        }
        this.stream = strm;
        // The compressed size becomes the number of bytes collected by the scan.
        this.compressedSize = this.stream.Length;
        this.ownsStream = true;
    }

    private void SkipLocalHeader(System.IO.Stream instream)
    {
        if (instream == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ഩะ೟ೞ౭ూघ൘೴ౚଢୖ௱୧ଆ݋ၰ߽អୌ୴ଝଘળ᯹ܵᅵܗޛढ়ۢ", 13));
        if (ZipArchive.ReadInt32(instream) != 0x04034b50)
        {
            throw new ZipException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ඟ෿௧๕ຝໆ෰๢ෝๆ෕෣෫෯෠෫෇෮෿෹షෲ෮෾ში෇෨෠ഺ෵෠෨෼෨ෘ෸෷෢ฦෲๆ෰෢෌෸෇෨෼෨ෘ෸෷෢ฦล๎෬෰෼ෲෘ෎ฦ෭ๆ෰෢෌෸෇෨෼෨ෘ෸෷෢ฦสๆ෰෢෌෸෇෨෼෨ෘ෸෷෢ฦศๆ෰෢෌෸෇෨෼෨ෘ෸෷෢ฦษๆ෰෢෌෸෇෨෼෨ෘ෸෷෢ฦะโ෬෨෬෴෹෨ෟ", 13));
        }

        instream.Position += 22;

        int filenamelen = ZipArchive.ReadInt16(instream);
        int extralen = ZipArchive.ReadInt16(instream);

        instream.Position += filenamelen + extralen;
    }

    /// <summary>
    /// Stored data is already plain, so only the flag is cleared; any method other than Stored or
    /// Deflated throws NotSupportedException.
    /// </summary>
    private void Decompress()
    {
        if (!this.hasData)
            return;

        if (this.compressionMethod != CompressionMethod.Deflated)
        {
            if (this.compressionMethod != CompressionMethod.Stored)
            {
                throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ಝ෻ௗ෦༅ෙੴ䅇㈻㻳㽵䕐얘刭臐଺눤鎆뾰핤", 12) + this.compressionMethod.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ಡಯॸ°ୃডຽഁതಯໄ෣౗බ෸๹ෟୌඎܣੜ௒ಚඣ෣൷ኅᔪӳ᜺ᙑჺㅸ嵆", 12));
            }
            this.hasData = false;
            return;
        }

        // An unknown or zero uncompressed size always inflates fully into memory, since the length
        // is only known after decoding.
        if (this.uncompressedSize <= 0)
        {
            this.stream.Position = 0;
            this.Inflate();
        }
        else
        {
            this.stream.Position = 0;
            if (this.zip64)
                this.OpenInflateStream();
            else
                this.Inflate();
        }

        // Clearing the flag keeps the data from being inflated a second time and makes WriteData
        // treat the stream as plain input.
        this.hasData = false;
    }


    /// <summary>
    /// Second attempt, used when the framework deflate stream produced no bytes; it decodes through
    /// DeflateCompressor and takes the decoded length as the uncompressed size.
    /// </summary>
    private void InflateFallback()
    {
        DeflateCompressor tmpstream = new DeflateCompressor(this.stream, true);

        MemoryStream instream = new System.IO.MemoryStream();

        byte[] chunk = new byte[4096];

        int len;
        while ((len = tmpstream.Read(chunk, 0, 4096)) > 0)
        {
            instream.Write(chunk, 0, len);
        }

        if (this.ownsStream)
            this.stream.Close();

        this.uncompressedSize = instream.Length;
        this.ownsStream = true;
        this.stream = instream;
        // SetLength and Capacity make the length equal to the buffer size, so GetBuffer passed to
        // CheckCrc holds exactly the decoded bytes.
        instream.SetLength(this.uncompressedSize);
        instream.Capacity = (int)this.uncompressedSize;

        if (this.checkCrc)
            this.CheckCrc(instream.GetBuffer());

        this.stream.Position = 0;
    }

    /// <summary>
    /// Decompression is deferred to reads on the wrapping stream, so no uncompressed size or CRC
    /// check is applied here.
    /// </summary>
    private void OpenInflateStream()
    {
        this.stream = new System.IO.Compression.DeflateStream(this.stream, System.IO.Compression.CompressionMode.Decompress, this.ownsStream);
    }

    /// <summary>
    /// Decodes the whole stream into memory with the framework deflate decoder, leaving the source
    /// open so it can be rewound for the fallback.
    /// </summary>
    private void Inflate()
    {
        System.IO.Compression.DeflateStream tmpstream = new System.IO.Compression.DeflateStream(this.stream, System.IO.Compression.CompressionMode.Decompress, true);

        MemoryStream instream = new System.IO.MemoryStream();

        bool dataRead = false;

        byte[] chunk = new byte[4096];
        int chunkSize;
        while ((chunkSize = tmpstream.Read(chunk, 0, 4096)) > 0)
        {
            dataRead = true;
            instream.Write(chunk, 0, chunkSize);
        }

        tmpstream.Dispose();

        if (!dataRead)
        {
            this.stream.Position = 0;
            this.InflateFallback();
            return;
        }

        if (this.ownsStream)
            this.stream.Close();

        // The decoded length replaces an uncompressed size that is negative or larger than the
        // output; a smaller declared size truncates the output. Example: declared 100 and decoded
        // 120 keeps 100 bytes, while declared 150 and decoded 120 becomes 120.
        if (this.uncompressedSize < 0 || this.uncompressedSize > instream.Length)
            this.uncompressedSize = instream.Length;
        this.ownsStream = true;
        this.stream = instream;
        instream.SetLength(this.uncompressedSize);
        instream.Capacity = (int)this.uncompressedSize;

        if (this.checkCrc)
            this.CheckCrc(instream.GetBuffer());

        this.stream.Position = 0;
    }

    /// <summary>
    /// Packs the date into the high 16 bits (day in bits 0 to 4, month in bits 5 to 8, years since
    /// 1980 from bit 9) and the time into the low 16 bits (seconds divided by two, minutes, hours).
    /// Example: 14:30:10 gives 5 | 30 &lt;&lt; 5 | 14 &lt;&lt; 11 = 29637.
    /// </summary>
    private int ToDosTime(System.DateTime now)
    {
        now = now.ToLocalTime();
        ushort dostime = (ushort)((now.Day & 0x1f) | ((now.Month << 5) & 0x1e0) | (((now.Year - 1980) << 9) & 0xfe00));
        ushort dosdate = (ushort)((now.Second / 2 & 0x1f) | ((now.Minute << 5) & 0x7e0) | ((now.Hour << 11) & 0xf800));
        int dt = (dostime << 16) | dosdate;
        return dt;
    }

    private void WriteLocalHeader(System.IO.Stream outStream)
    {
        Encoding encoder;

        if ((this.flags & GeneralPurposeBitFlags.UTF8) != 0)
        {
            encoder = Encoding.UTF8;
        }
        else
        {
            encoder = Encoding.Default;
        }
        // The header offset is stored as an int, so an entry starting beyond about two gigabytes
        // does not have a valid offset.
        this.headerOffset = (int)outStream.Position;

        outStream.Write(BitConverter.GetBytes(0x04034b50), 0, 4);

        outStream.Write(BitConverter.GetBytes((short)20), 0, 2);

        outStream.Write(BitConverter.GetBytes((short)this.flags), 0, 2);

        outStream.Write(BitConverter.GetBytes((short)this.compressionMethod), 0, 2);

        int dostime = this.ToDosTime(System.DateTime.Now);
        byte[] tmp = new byte[4];
        tmp[0] = (byte)(dostime & 0x000000ff);
        tmp[1] = (byte)((dostime & 0x0000ff00) >> 8);
        tmp[2] = (byte)((dostime & 0x00ff0000) >> 16);
        tmp[3] = (byte)((uint)(dostime & 0xff000000) >> 24);
        outStream.Write(tmp, 0, 4);

        // The CRC and sizes written right after this point may be stale or zero; UpdateLocalHeader
        // rewrites these twelve bytes once the data is written.
        this.crcPosition = outStream.Position;
        outStream.Write(BitConverter.GetBytes(this.crc), 0, 4);

        outStream.Write(BitConverter.GetBytes((int)this.compressedSize), 0, 4);

        outStream.Write(BitConverter.GetBytes((int)this.uncompressedSize), 0, 4);

        int len = encoder.GetByteCount(this.fileName);
        outStream.Write(BitConverter.GetBytes((short)len), 0, 2);

        // The extra field length is always zero.
        outStream.Write(BitConverter.GetBytes((short)0), 0, 2);

        byte[] name = encoder.GetBytes(this.fileName);
        outStream.Write(name, 0, name.Length);
    }

    /// <summary>
    /// Plain data with method Deflated is compressed through the archive's compressor while the CRC
    /// is accumulated over the uncompressed bytes. Already-compressed or stored data is copied raw,
    /// and a CRC is computed only for stored data whose CRC is still zero. The compressed size is
    /// whatever length was written to the output.
    /// </summary>
    private void WriteData(System.IO.Stream outStream)
    {
        long remaining = this.stream != null ? this.stream.Length : 0;

        if (remaining <= 0)
            return;

        long spos = outStream.Position;

        if (!this.hasData && this.compressionMethod != CompressionMethod.Stored)
        {
            if (this.compressionMethod == CompressionMethod.Deflated)
            {
                this.uncompressedSize = remaining;
                this.stream.Position = 0;
                this.crc = 0;

                byte[] buffer = new byte[4096];
                System.IO.Stream compressor = this.archive.Compressor(outStream);

                while (remaining > 0)
                {
                    int read = this.stream.Read(buffer, 0, 4096);
                    compressor.Write(buffer, 0, read);
                    remaining -= read;

                    this.crc = global::Crc32.Calculate(buffer, 0, read, this.crc);
                }
                // Closing the compressor flushes the last deflate block before the output position
                // is measured.
                compressor.Close();
            }
        }
        else
        {
            this.stream.Position = 0;
            byte[] chunk = new byte[4096];
            bool computeCrc = this.compressionMethod == CompressionMethod.Stored && this.crc == 0;

            while (remaining > 0)
            {
                int len = this.stream.Read(chunk, 0, 4096);
                outStream.Write(chunk, 0, len);
                remaining -= len;

                if (computeCrc)
                    this.crc = global::Crc32.Calculate(chunk, 0, len, this.crc);
            }
        }

        this.compressedSize = outStream.Position - spos;
    }

    /// <summary>
    /// Overwrites the CRC and both sizes at crcPosition and then restores the position, so the next
    /// entry continues at the end of this one.
    /// </summary>
    private void UpdateLocalHeader(System.IO.Stream outSteam)
    {
        if (outSteam == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ഩඨ෪ඹլܱܳݷܳگګઽNݩৣ఻ᝨ᱀ೈଫವ", 13));
        long pos = outSteam.Position;

        outSteam.Position = this.crcPosition;
        outSteam.Write(BitConverter.GetBytes(this.crc), 0, 4);
        outSteam.Write(BitConverter.GetBytes((int)this.compressedSize), 0, 4);
        outSteam.Write(BitConverter.GetBytes((int)this.uncompressedSize), 0, 4);

        outSteam.Position = pos;
    }

    /// <summary>
    /// Computes the CRC over the first uncompressedSize bytes of the buffer and throws ZipException
    /// when it differs from the stored CRC.
    /// </summary>
    private void CheckCrc(byte[] chunk)
    {
        uint chunkCRC;
        chunkCRC = global::Crc32.Calculate(chunk, 0, (int)this.uncompressedSize, 0);

        if (chunkCRC != this.crc)
        {
            throw new ZipException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ಝ෻ௗ༅ෙੴ൶ൡඤ෧ࡸഠۏơŋխ", 12));
        }
    }

    /// <summary>
    /// A memberwise copy shares every field with the original except the stream, which is copied to
    /// memory so the two entries do not share a stream position.
    /// </summary>
    internal ZipEntry Clone()
    {
        ZipEntry retVal = (ZipEntry)this.MemberwiseClone();

        retVal.stream = CopyToMemory(this.stream);
        return retVal;
    }

    /// <summary>
    /// Copies all bytes from position 0, then sets both the source and the copy to the source's
    /// original position; a null source gives null.
    /// </summary>
    public static System.IO.Stream CopyToMemory(System.IO.Stream source)
    {
        if (source == null)
            return null;

        long pos = source.Position;

        MemoryStream st = new MemoryStream((int)source.Length);
        source.Position = 0;

        byte[] chunk = new byte[32768];
        int count;

        while ((count = source.Read(chunk, 0, 32768)) != 0)
        {
            st.Write(chunk, 0, count);
        }
        source.Position = pos;
        st.Position = pos;

        return st;
    }

    /// <summary>
    /// A null fileName means the entry is already closed, so a second call does nothing.
    /// </summary>
    public void Dispose()
    {
        if (this.fileName == null)
            return;

        this.Close();
        this.fileName = null;
        GC.SuppressFinalize(this);
    }

    ~ZipEntry()
    {
        this.Dispose();
    }
}

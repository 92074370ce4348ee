/*
 * Wraps one binary record whose body is a four-byte uncompressed size followed by compressed
 * bytes, and pulls an embedded document or text out of it. A constructor either sets up an empty
 * record or copies a slice of a larger buffer into Data, and UncompressedData inflates or
 * re-compresses that body. Contents and ReadSourceText load the inflated bytes as a
 * PresentationFile and search its current record's BinaryBlob2 entries by name. ReadPayload tries
 * three lookups in a fixed order. Parse failures are logged and become empty arrays, null or empty
 * strings instead of exceptions.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Drawing.Ps;

internal class EmbeddedDataObject : BinaryRecord
{
    /// <summary>
    /// Same value this class assigns to RecordType and returns from GetRecordTypeCode.
    /// </summary>
    internal const int FixedSize = 4113;

    /// <summary>
    /// Set once by the static constructor. Names here must be lowercase, because both lookups that
    /// use it lowercase the entry name before comparing.
    /// </summary>
    private static readonly string[] KnownEntryNames;

    /// <summary>
    /// Sets the type, version and suffix for a new record; the body is supplied afterwards through
    /// the UncompressedData setter.
    /// </summary>
    internal EmbeddedDataObject()
    {
        this.RecordType = 4113;
        this.SetVersion((short)0);
        this.set_Suffix(1);
    }

    /// <summary>
    /// Copies length bytes starting at offset, so this record owns its body and later changes to
    /// buffer do not reach it.
    /// </summary>
    internal EmbeddedDataObject(object owner, int recordType, int offset, int length, byte[] buffer)
    {
        this.RecordType = recordType;
        this.Owner = owner;
        this.DataLength = length;
        this.Data = new byte[length];
        Array.Copy(buffer, offset, this.Data, 0, length);
    }

    /// <summary>
    /// Left empty because the loading constructor already copies the body into Data.
    /// </summary>
    protected override void ReadData(byte[] buffer, int offset, int length)
    {
    }

    /// <summary>
    /// Writes the whole body at offset and returns its size so the caller can advance past it.
    /// </summary>
    internal override int WriteData(int offset, byte[] buffer)
    {
        Array.Copy(this.Data, 0, buffer, offset, this.Data.Length);
        return this.GetDataLength();
    }

    internal override int GetDataLength()
    {
        return this.Data.Length;
    }

    internal override int GetRecordTypeCode()
    {
        return 4113;
    }

    /// <summary>
    /// The getter expects Data to be laid out as the setter writes it: bytes 0 to 3 hold the
    /// uncompressed length, and the compressed stream follows.
    /// </summary>
    internal byte[] UncompressedData
    {
        get
        {
            try
            {
                // Read as unsigned so a negative stored length becomes a huge value and fails the
                // check below rather than reaching the decompressor.
                uint size = (uint)EndianBinaryCodec.ReadInt32At(this.Data, 0);
                long compressedLength = this.DataLength - 4;
                // A deflate stream expands its input by at most 1032:1.
                if (size > int.MaxValue || size > compressedLength * 1032L)
                {
                    return new byte[0];
                }
                // Skips the four-byte length prefix; DataLength must still match the real body
                // size, which the setter and the loading constructor both ensure.
                MemoryStream stream = new MemoryStream(this.Data, 4, this.DataLength - 4);
                // The stored size tells the codec how many bytes to expect.
                byte[] array = PsZipCodec.Decompress(stream, (int)size, PsZipMethod.Unknown);
                return array;
            }
            catch (Exception ex)
            {
                GraphicsUtils.LogException(ex);
            }
            return new byte[0];
        }
        // Rebuilds Data as a four-byte uncompressed length followed by the compressed bytes, so
        // the getter can read it back. For example, 500 input bytes compressed to 120 produce a
        // 124-byte body whose prefix holds 500.
        set
        {
            byte[] array = PsZipCodec.Compress(value, PsZipMethod.Unknown);
            this.Data = new byte[array.Length + 4];
            EndianBinaryCodec.WriteInt32At(this.Data, 0, value.Length);
            int i = 0;
            while (i < array.Length)
            {
                this.Data[i + 4] = array[i];
                i++;
            }
            // Keeps DataLength equal to the new body size, because the getter computes its slice
            // from it.
            this.DataLength = this.Data.Length;
        }
    }

    /// <summary>
    /// Returns the embedded payload when the inflated bytes parse as a container holding a
    /// recognised entry; otherwise it returns the inflated bytes unchanged. It returns null only
    /// when parsing throws.
    /// </summary>
    internal byte[] Contents
    {
        get
        {
            byte[] result;
            byte[] data = this.UncompressedData;
            try
            {
                MemoryStream stream = new MemoryStream(data, false);
                PresentationFile file = new PresentationFile(stream);
                if (EmbeddedDataObject.HasCollectionItem(file))
                {
                    byte[] payload = EmbeddedDataObject.ReadPayload(file);
                    if (payload != null)
                    {
                        data = payload;
                    }
                }
                result = data;
            }
            catch (Exception ex)
            {
                GraphicsUtils.LogException(ex);
                result = null;
            }
            return result;
        }
    }

    /// <summary>
    /// Checks the lookups in priority order: a case-insensitive name match, then the named entry
    /// parsed by ExtractEmbeddedData, then any name in KnownEntryNames. Returns null if the
    /// container check fails or none of them is present.
    /// </summary>
    internal static byte[] ReadPayload(PresentationFile file)
    {
        if (!EmbeddedDataObject.HasCollectionItem(file))
        {
            return null;
        }
        if (EmbeddedDataObject.HasItemIgnoringCase(file))
        {
            return EmbeddedDataObject.GetItemData(file);
        }
        if (EmbeddedDataObject.HasNamedEntry(file))
        {
            return EmbeddedDataObject.ExtractEmbeddedData(file);
        }
        if (EmbeddedDataObject.HasKnownEntry(file))
        {
            return EmbeddedDataObject.GetKnownEntryData(file);
        }
        return null;
    }

    /// <summary>
    /// True right away if one particular name is found; otherwise true only when both of two other
    /// names appear among the BinaryBlob2 entries.
    /// </summary>
    internal static bool HasCollectionItem(PresentationFile file)
    {
        bool hasFirstPart = false;
        bool hasSecondPart = false;
        foreach (object entry in file.GetCurrentRecord().GetEntries())
        {
            NamedTreeNode node = entry as NamedTreeNode;
            if (node == null || !(node is BinaryBlob2))
            {
                continue;
            }
            if (node.Name().Equals(""))
            {
                return true;
            }
            if (node.Name().Equals(""))
            {
                hasFirstPart = true;
            }
            else if (node.Name().Equals(""))
            {
                hasSecondPart = true;
            }
        }
        if (!hasFirstPart)
        {
            return false;
        }
        return hasSecondPart;
    }

    /// <summary>
    /// The name is uppercased before comparing, so any casing of the target name matches.
    /// </summary>
    internal static bool HasItemIgnoringCase(PresentationFile file)
    {
        foreach (object entry in file.GetCurrentRecord().GetEntries())
        {
            NamedTreeNode node = entry as NamedTreeNode;
            if (node == null || !(node is BinaryBlob2))
            {
                continue;
            }
            if (node.Name().ToUpper().Equals(""))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Finds the entry the same way as HasItemIgnoringCase, then fetches it again by its original
    /// name to read its data.
    /// </summary>
    internal static byte[] GetItemData(PresentationFile file)
    {
        foreach (object entry in file.GetCurrentRecord().GetEntries())
        {
            NamedTreeNode node = entry as NamedTreeNode;
            if (node == null || !(node is BinaryBlob2))
            {
                continue;
            }
            string name = node.Name();
            if (name.ToUpper().Equals(""))
            {
                return ((BinaryBlob2)file.GetCurrentRecord().GetEntry(name)).GetData();
            }
        }
        return null;
    }

    internal static bool HasNamedEntry(PresentationFile file)
    {
        foreach (object entry in file.GetCurrentRecord().GetEntries())
        {
            NamedTreeNode node = entry as NamedTreeNode;
            if (node == null || !(node is BinaryBlob2))
            {
                continue;
            }
            if (node.Name().Equals(""))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns on the first entry whose lowercased name appears in KnownEntryNames.
    /// </summary>
    internal static bool HasKnownEntry(PresentationFile file)
    {
        foreach (object entry in file.GetCurrentRecord().GetEntries())
        {
            NamedTreeNode node = entry as NamedTreeNode;
            if (node == null || !(node is BinaryBlob2))
            {
                continue;
            }
            string name = node.Name().ToLower();
            for (int i = 0; i < EmbeddedDataObject.KnownEntryNames.Length; i++)
            {
                if (name == EmbeddedDataObject.KnownEntryNames[i])
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Compares lengths first, so arrays of different length return false without being indexed.
    /// </summary>
    private static bool ArraysEqual(byte[] first, byte[] second)
    {
        if (first.Length != second.Length)
        {
            return false;
        }
        for (int i = 0; i < first.Length; i++)
        {
            if (first[i] != second[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Tries to unwrap the named entry's raw bytes, first as a package layout when the class id
    /// matches, then as a plain length-prefixed or fixed-header layout. Returns null on failure or
    /// exception.
    /// </summary>
    internal static byte[] ExtractEmbeddedData(PresentationFile file)
    {
        try
        {
            MemoryStream stream = new MemoryStream(((BinaryBlob2)file.GetCurrentRecord().GetEntry("")).GetRawData());
            byte[] header = new byte[16];
            // The second read overwrites the buffer, so header ends up holding stream bytes 12 to
            // 27, the 16 bytes compared with packageClassId.
            stream.Read(header, 0, 12);
            stream.Read(header, 0, 16);
            byte[] packageClassId = new byte[]
            {
                12,
                0,
                3,
                0,
                0,
                0,
                0,
                0,
                192,
                0,
                0,
                0,
                0,
                0,
                0,
                70
            };
            // A fresh stream is opened because the header reads above moved the position past the
            // start.
            stream = new MemoryStream(((BinaryBlob2)file.GetCurrentRecord().GetEntry("")).GetRawData());
            byte[] payload;
            if (EmbeddedDataObject.ArraysEqual(header, packageClassId) && EmbeddedDataObject.TryReadPayload(stream, true, out payload))
            {
                return payload;
            }
            // Rewinds, because a failed package parse may have consumed part of the stream.
            stream.Position = 0L;
            if (EmbeddedDataObject.TryReadPayload(stream, false, out payload))
            {
                return payload;
            }
            stream = new MemoryStream(((BinaryBlob2)file.GetCurrentRecord().GetEntry("")).GetRawData());
            if (EmbeddedDataObject.ArraysEqual(header, packageClassId) && EmbeddedDataObject.TryReadPayload(stream, true, out payload))
            {
                return payload;
            }
            stream.Position = 0L;
            if (EmbeddedDataObject.TryReadPayload(stream, false, out payload))
            {
                return payload;
            }
        }
        catch (Exception ex)
        {
            GraphicsUtils.LogException(ex);
        }
        return null;
    }

    /// <summary>
    /// Returns the data of the first BinaryBlob2 entry, in entry order, whose lowercased name is in
    /// KnownEntryNames.
    /// </summary>
    internal static byte[] GetKnownEntryData(PresentationFile file)
    {
        try
        {
            foreach (object entry in file.GetCurrentRecord().GetEntries())
            {
                NamedTreeNode node = entry as NamedTreeNode;
                if (node == null || !(node is BinaryBlob2))
                {
                    continue;
                }
                string name = node.Name().ToLower();
                for (int i = 0; i < EmbeddedDataObject.KnownEntryNames.Length; i++)
                {
                    if (name == EmbeddedDataObject.KnownEntryNames[i])
                    {
                        return ((BinaryBlob2)node).GetData();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            GraphicsUtils.LogException(ex);
        }
        return null;
    }

    /// <summary>
    /// payload starts as an empty array so callers get a non-null value even when this returns
    /// false.
    /// </summary>
    private static bool TryReadPayload(Stream stream, bool isPackage, out byte[] payload)
    {
        payload = new byte[0];
        BinaryReader reader = new BinaryReader(stream);
        if (!isPackage)
        {
            try
            {
                // With fewer than 8 bytes available ReadBytes returns a shorter array; indexing it
                // throws, and the catch below turns that into false.
                byte[] header = reader.ReadBytes(8);
                // For this fixed header the payload is everything from byte 40 to the end of the
                // stream.
                if (header[0] == 255 && header[1] == 255 && header[2] == 255 && header[3] == 255 && (header[4] == 2 || header[4] == 3) && header[5] == 0 && header[6] == 0 && header[7] == 0)
                {
                    stream.Position = 40L;
                    int count = (int)(stream.Length - stream.Position);
                    payload = reader.ReadBytes(count);
                    return true;
                }
                // Otherwise the first four bytes are a length that must equal all remaining bytes.
                // For example, a 104-byte stream starting with 100 yields the 100 bytes after the
                // prefix, and any other value returns false.
                int size = EndianBinaryCodec.ReadInt32At(header, 0);
                stream.Position = 4L;
                if (size != stream.Length - stream.Position)
                {
                    return false;
                }
                payload = reader.ReadBytes(size);
                return true;
            }
            catch (Exception ex)
            {
                GraphicsUtils.LogException(ex);
                return false;
            }
        }
        try
        {
            // Package layout: skip a four-byte field, require version 2, skip two zero-terminated
            // strings, require 0 and then 3, skip one length-prefixed block, and return the next
            // length-prefixed block.
            reader.ReadInt32();
            if (reader.ReadUInt16() != 2)
            {
                return false;
            }
            // Consumes one zero-terminated byte string; running off the end throws and returns
            // false through the catch.
            while (reader.ReadByte() != 0)
            {
            }
            while (reader.ReadByte() != 0)
            {
            }
            if (reader.ReadUInt16() != 0)
            {
                return false;
            }
            if (reader.ReadUInt16() != 3)
            {
                return false;
            }
            int length = reader.ReadInt32();
            // Rejects negative lengths or lengths larger than the remaining bytes, so no read goes
            // past the stream.
            if (length < 0 || length > stream.Length - stream.Position)
            {
                return false;
            }
            reader.ReadBytes(length);
            length = reader.ReadInt32();
            if (length < 0 || length > stream.Length - stream.Position)
            {
                return false;
            }
            payload = reader.ReadBytes(length);
            return true;
        }
        catch (Exception ex)
        {
            GraphicsUtils.LogException(ex);
            return false;
        }
    }

    /// <summary>
    /// Walks the raw bytes of one entry with fixed offsets and outputs an ANSI string and a UTF-16
    /// string. Either output stays null when its section is missing or fails its checks.
    /// </summary>
    internal void ReadSourceText(Encoding encoding, out string unicodeText, out string ansiText)
    {
        ansiText = null;
        unicodeText = null;
        byte[] data = this.UncompressedData;
        try
        {
            MemoryStream stream = new MemoryStream(data, false);
            PresentationFile file = new PresentationFile();
            file.Load(stream);
            if (EmbeddedDataObject.HasCollectionItem(file) && !EmbeddedDataObject.HasNamedEntry(file))
            {
                BinaryBlob2 blob = (BinaryBlob2)file.GetCurrentRecord().GetEntry("");
                if (blob != null)
                {
                    byte[] bytes = blob.GetRawData();
                    // Only a stream whose first four bytes equal this exact value is parsed;
                    // anything else leaves both outputs null.
                    if (EndianBinaryCodec.ReadInt32At(bytes, 0) == 33554433)
                    {
                        int offset = 16;
                        int length = EndianBinaryCodec.ReadInt32At(bytes, offset);
                        // A length field of zero skips just its four bytes, while a nonzero value
                        // is skipped whole. For example, starting at 16 with a length of 12, the
                        // next field is read at 28.
                        offset += ((length == 0) ? 4 : length);
                        length = EndianBinaryCodec.ReadInt32At(bytes, offset);
                        offset += ((length == 0) ? 4 : length);
                        length = EndianBinaryCodec.ReadInt32At(bytes, offset);
                        // Only a section of at least 20 bytes holds the text fields; the code then
                        // skips 4, 16 and 2 bytes to reach the ANSI length.
                        if (length >= 20)
                        {
                            offset += 4;
                            offset += 16;
                            offset += 2;
                            int ansiLength = EndianBinaryCodec.ReadInt32At(bytes, offset);
                            offset += 4;
                            if (ansiLength > 0)
                            {
                                // Reads ansiLength minus 1 bytes, leaving out the final byte, and
                                // joins all lines with their line breaks removed.
                                StreamReader reader = new StreamReader(new MemoryStream(bytes, offset, ansiLength - 1), encoding);
                                ansiText = reader.ReadLine();
                                while (!reader.EndOfStream)
                                {
                                    string text = ansiText;
                                    string line = reader.ReadLine();
                                    ansiText = text + line;
                                }
                            }
                            offset += ansiLength;
                            offset += 4;
                            // The Unicode part is read only if the two bytes just before the new
                            // offset hold this marker value.
                            if (EndianBinaryCodec.ReadUInt16At(bytes, offset - 2) == 57005)
                            {
                                offset += 24;
                                int unicodeLength = EndianBinaryCodec.ReadInt32At(bytes, offset);
                                offset += 4;
                                // The byte count is halved into characters and checked against the
                                // bytes left after a two-byte skip, so the copy loop stays in
                                // bounds.
                                if (unicodeLength > 0 && unicodeLength / 2 <= (bytes.Length - offset - 2) / 2)
                                {
                                    offset += 2;
                                    int count = unicodeLength / 2;
                                    char[] chars = new char[count];
                                    int index = 0;
                                    int position = offset;
                                    while (index < count)
                                    {
                                        // Builds each character little-endian from a byte pair.
                                        // For example, 0x41 followed by 0x00 gives 'A'.
                                        chars[index] = (char)(bytes[position] + bytes[position + 1] * 256);
                                        index++;
                                        position += 2;
                                    }
                                    unicodeText = new string(chars);
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            GraphicsUtils.LogException(ex);
        }
    }

    /// <summary>
    /// Returns the ANSI output of ReadSourceText decoded with Encoding.Default, or an empty string
    /// when none was found.
    /// </summary>
    internal string MultiLineText
    {
        get
        {
            string unicodeText;
            string result;
            this.ReadSourceText(Encoding.Default, out unicodeText, out result);
            if (result == null)
            {
                result = "";
            }
            return result;
        }
    }

    /// <summary>
    /// Returns the UTF-16 output of ReadSourceText, or an empty string when none was found; the
    /// encoding passed only affects the ANSI output, which is discarded here.
    /// </summary>
    internal string PlainText
    {
        get
        {
            string result;
            string ansiText;
            this.ReadSourceText(Encoding.Default, out result, out ansiText);
            if (result == null)
            {
                result = "";
            }
            return result;
        }
    }

    static EmbeddedDataObject()
    {
        EmbeddedDataObject.KnownEntryNames = new string[]
        {
            "",
            ""
        };
    }
}

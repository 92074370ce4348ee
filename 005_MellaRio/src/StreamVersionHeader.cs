/*
 * Reads and writes a header record: a 28-byte version block, then count-prefixed ASCII strings and
 * a signature and, only when the signature equals the expected constant, a second group of UTF-16
 * strings. Parsing fills the text fields and stores the length of the whole buffer, which the size
 * override then reports. WriteTo emits the version block, three ASCII strings each behind a 4-byte
 * count, and 16 zero bytes; the UTF-16 strings read during parsing are not written. VersionBlock
 * is parsed first because its reported size sets where the string fields begin.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using System.IO;
using System.Text;

internal class StreamVersionHeader
    : spr943
{
    /// <summary>
    /// Length of the last parsed buffer; zero until a parse, in which case the size override
    /// substitutes its default.
    /// </summary>
    private int streamLength;
    private StreamVersionHeader.VersionBlock versionBlock;
    private string primaryText;
    private string secondaryText;
    private string tertiaryText;
    /// <summary>
    /// Both constructors preset the expected value; parsing overwrites it with the value read, and
    /// that value decides whether the UTF-16 section is read.
    /// </summary>
    private uint signature;
    private string wideText;
    private string wideMarkerText;
    private string wideTrailingText;

    /// <summary>
    /// Copies A_0.Length bytes from the source into one buffer and parses that buffer from offset
    /// 0.
    /// </summary>
    internal StreamVersionHeader(spr2527 A_0)
    {
        this.primaryText = string.Empty;
        this.secondaryText = string.Empty;
        this.tertiaryText = string.Empty;
        this.signature = 0x71B239F4;
        this.wideText = string.Empty;
        this.wideMarkerText = string.Empty;
        this.wideTrailingText = string.Empty;

        byte[] buffer = new byte[A_0.Length];
        A_0.Read(buffer, 0, buffer.Length);
        __n5feceb66ffc86f38d952786c(buffer, 0);
    }

    /// <summary>
    /// Builds a header for writing: a default version block and a fixed primary text, with every
    /// other string empty.
    /// </summary>
    internal StreamVersionHeader()
    {
        this.primaryText = string.Empty;
        this.secondaryText = string.Empty;
        this.tertiaryText = string.Empty;
        this.signature = 0x71B239F4;
        this.wideText = string.Empty;
        this.wideMarkerText = string.Empty;
        this.wideTrailingText = string.Empty;

        this.versionBlock = new StreamVersionHeader.VersionBlock();
        this.primaryText = RecordTableEnumerator.b("\u2E79\u1894\uF445\uAB16\uF8EC\u5F75\u94EE\uDA7E\uE9E3\u9AE3\u380B\u0CAA\u19F9", 17);
    }

    /// <summary>
    /// Parses from offset A_1, advancing it past each field in order; a count larger than the bytes
    /// left, or a marker above 400 that is not one of the two special values, throws
    /// InvalidDataException.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(byte[] A_0, int A_1)
    {
        this.streamLength = A_0.Length;
        int num = 0;
        uint marker;
        Encoding asciiEncoding = new ASCIIEncoding();
        Encoding unicodeEncoding = new UnicodeEncoding();

        this.versionBlock = new StreamVersionHeader.VersionBlock();
        this.versionBlock.__n5feceb66ffc86f38d952786c(A_0, A_1);
        // Skips the block by its reported size of 28 bytes, not by counting what it consumed.
        A_1 += this.versionBlock.__n5feceb66ffc86f38d952786c();

        num = spr943.klh(A_0, ref A_1);
        // Example: with a 40-byte buffer and A_1 at 32, counts up to 8 pass.
        if (num > A_0.Length - A_1)
        {
            throw new InvalidDataException(RecordTableEnumerator.b("\u7024", 5));
        }
        if (num > 0)
        {
            this.primaryText = asciiEncoding.GetString(spr943.__n5feceb66ffc86f38d952786c(A_0, num, ref A_1));
        }
        marker = spr943.__n5feceb66ffc86f38d952786c(A_0, ref A_1);
        // The marker is only checked when primary text was read; 0xFFFFFFFF or 0xFFFFFFFE makes
        // the next 4 bytes replace primaryText, and values up to 400 read nothing more.
        if (num > 0)
        {
            if (marker == uint.MaxValue || marker == 0xFFFFFFFE)
            {
                this.primaryText = asciiEncoding.GetString(spr943.__n5feceb66ffc86f38d952786c(A_0, 4, ref A_1));
            }
            else if (marker > 400)
            {
                throw new InvalidDataException(RecordTableEnumerator.b("\u7024", 5));
            }
        }
        num = spr943.klh(A_0, ref A_1);
        // Only the range 1 to 40 is checked here; any other count reads no bytes and leaves
        // tertiaryText empty.
        if (num > 0 && num <= 40)
        {
            this.tertiaryText = asciiEncoding.GetString(spr943.__n5feceb66ffc86f38d952786c(A_0, num, ref A_1));
        }
        this.signature = spr943.__n5feceb66ffc86f38d952786c(A_0, ref A_1);
        // Any other signature ends parsing, leaving the three UTF-16 fields empty.
        if (this.signature != 0x71B239F4)
        {
            return;
        }
        num = spr943.klh(A_0, ref A_1);
        if (num > A_0.Length - A_1)
        {
            throw new InvalidDataException(RecordTableEnumerator.b("\u7024", 5));
        }
        if (num > 0)
        {
            // UnicodeEncoding decodes little-endian UTF-16, so the count is in bytes: a count of 6
            // yields three characters.
            this.wideText = unicodeEncoding.GetString(spr943.__n5feceb66ffc86f38d952786c(A_0, num, ref A_1));
        }
        marker = spr943.__n5feceb66ffc86f38d952786c(A_0, ref A_1);
        // Unlike the first section, the marker is tested on its own value, not on whether text was
        // read before it.
        if (marker > 0)
        {
            if (marker == uint.MaxValue || marker == 0xFFFFFFFE)
            {
                this.wideMarkerText = unicodeEncoding.GetString(spr943.__n5feceb66ffc86f38d952786c(A_0, 4, ref A_1));
            }
            else if (marker > 400)
            {
                throw new InvalidDataException(RecordTableEnumerator.b("\u7024", 5));
            }
        }
        num = spr943.klh(A_0, ref A_1);
        if (num > 0 && num <= 40)
        {
            this.wideTrailingText = unicodeEncoding.GetString(spr943.__n5feceb66ffc86f38d952786c(A_0, num, ref A_1));
        }
    }

    /// <summary>
    /// Always throws NotImplementedException, whatever the input.
    /// </summary>
    internal override int ReadUnsupported(byte[] A_0, int A_1)
    {
        throw new NotImplementedException(RecordTableEnumerator.b("\u356E\u3545\u3573\u3576\u3574\u3550\u351B\u3551\u3552\u3551\u3556\u3548\u351D\u355B\u3573\u3550\u3545\u3576\u3573\u3560\u3571\u1D9A\u1D9F\u1D9D\u1DA1\u1D9B\u1D95", 1));
    }

    /// <summary>
    /// Writes the version block, then the three ASCII strings in field order, then 16 zero bytes.
    /// </summary>
    internal void WriteTo(spr6584 A_0)
    {
        int num = 4;
        this.versionBlock.WriteTo(A_0);
        this.WriteString(A_0, this.primaryText);
        this.WriteString(A_0, this.secondaryText);
        this.WriteString(A_0, this.tertiaryText);
        // Four separate 4-byte zero blocks, 16 bytes in total.
        this.WriteZeros(A_0, num);
        this.WriteZeros(A_0, num);
        this.WriteZeros(A_0, num);
        this.WriteZeros(A_0, num);
    }

    private void WriteZeros(spr6584 A_0, int A_1)
    {
        byte[] buffer = new byte[A_1];
        A_0.Write(buffer, 0, A_1);
    }

    /// <summary>
    /// Writes the string's ASCII byte count into a 4-byte prefix, then the bytes: "ab" gives 6
    /// bytes and an empty string gives only the prefix. ASCIIEncoding turns characters above 0x7F
    /// into '?'.
    /// </summary>
    private void WriteString(spr6584 A_0, string A_1)
    {
        byte[] buffer = new byte[4];
        Encoding encoding = new ASCIIEncoding();
        int num = 0;
        byte[] bytes = encoding.GetBytes(A_1);
        spr943.__n5feceb66ffc86f38d952786c(buffer, ref num, bytes.Length);
        A_0.Write(buffer, 0, buffer.Length);
        if (bytes.Length > 0)
        {
            A_0.Write(bytes, 0, bytes.Length);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int __n5feceb66ffc86f38d952786c()
    {
        // Before any parse this reports 0x5d and stores it, so later calls return the same value.
        if (this.streamLength == 0)
        {
            this.streamLength = 0x5d;
        }
        return this.streamLength;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetPrimaryText()
    {
        return this.primaryText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string GetTertiaryText()
    {
        return this.tertiaryText;
    }

    /// <summary>
    /// Leading fixed-size block made of two ints and a 20-byte class id.
    /// </summary>
    private class VersionBlock
        : spr943
    {
        private int header;
        private int version;
        private byte[] classId;

        internal VersionBlock()
        {
            // These defaults equal the constants Serialize writes, so WriteTo on a new block emits
            // the same header and version.
            this.header = -131071;
            this.version = 0xA03;
            this.classId = new byte[20];
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override int __n5feceb66ffc86f38d952786c()
        {
            // Size the outer parser skips: two 4-byte ints plus 20 bytes, the same as WriteTo
            // emits.
            return 0x1c;
        }

        internal override void __n5feceb66ffc86f38d952786c(byte[] A_0, int A_1)
        {
            this.header = spr943.klh(A_0, ref A_1);
            this.version = spr943.klh(A_0, ref A_1);
            this.classId = spr943.__n5feceb66ffc86f38d952786c(A_0, 20, ref A_1);
        }

        /// <summary>
        /// Writes the constant header and version instead of the fields, then replaces classId with
        /// a fixed 20-byte table and writes it, returning the offset after it; a later WriteTo
        /// emits this table instead of a parsed id.
        /// </summary>
        internal override int Serialize(byte[] A_0, int A_1)
        {
            spr943.__n5feceb66ffc86f38d952786c(A_0, ref A_1, -131071);
            spr943.__n5feceb66ffc86f38d952786c(A_0, ref A_1, 0xA03);
            this.classId = new byte[]
            {
                0xFF,
                0xFF,
                0xFF,
                0xFF,
                0x65,
                0xCA,
                0x01,
                0xB8,
                0xFC,
                0xA1,
                0xD0,
                0x11,
                0x85,
                0xAD,
                0x44,
                0x45,
                0x53,
                0x54,
                0,
                0
            };
            spr943.__n5feceb66ffc86f38d952786c(A_0, ref A_1, this.classId);
            return A_1;
        }

        internal void WriteTo(spr6584 A_0)
        {
            // BitConverter uses the machine's byte order for both ints.
            byte[] bytes = BitConverter.GetBytes(this.header);
            A_0.Write(bytes, 0, 4);
            bytes = BitConverter.GetBytes(this.version);
            A_0.Write(bytes, 0, 4);
            // A null class id is written as 20 zero bytes, so the block keeps its 28-byte size.
            if (this.classId == null)
            {
                A_0.Write(new byte[20], 0, 20);
                return;
            }
            A_0.Write(this.classId, 0, 20);
        }
    }
}

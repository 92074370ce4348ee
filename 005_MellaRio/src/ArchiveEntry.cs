/*
 * Reads one ZIP central-directory file header from the stream of a RecordCollection4 into a new
 * ArchiveEntry, decoding the fixed 42-byte little-endian block and then the name, extra field and
 * comment that follow it. ReadEntry picks a default text encoding from the pack's read phase. It
 * rewinds and returns null at the structures that end or sit outside the directory. An entry whose
 * name is already a key in ZipStreams is renamed through UniqueNameGenerator. After the fixed
 * fields it derives DataSize from the compressed size, adjusts it and grp for encryption and data
 * descriptors, and switches to UTF-8 when flag bit 11 is set.
 */
using System.IO;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;

internal partial class ArchiveEntry
{
    internal static ArchiveEntry ReadEntry(RecordCollection4 pack, Dictionary<string, object> ZipStreams)
    {
        Stream stream = pack.gpo();
        Encoding encodingDefault;
        // The pack's own encoding is used only in the GZip read phase; every other phase falls
        // back to RecordCollection4.gnt().
        switch (pack.gpa())
        {
            case ReadPhase.GZip:
                encodingDefault = pack.goz();
                break;
            default:
                encodingDefault = RecordCollection4.gnt();
                break;
        }

        // aubg reads the four-byte signature; 0x02014b50 is the ZIP central-directory file header
        // and the only signature accepted here.
        int signature = ZipUtility.aubg(stream);
        if (IsNotCentralHeader(signature))
        {
            // The signature is rewound so the caller can read it again, which needs a seekable
            // stream.
            stream.Seek(-4, System.IO.SeekOrigin.Current);

            // End of central directory, ZIP64 end of central directory and local file header each
            // mark a normal stop for directory reading, so null is returned instead of an error.
            if (signature == 0x06054b50 ||
                // Signature for ZIP64 file.
                signature == 0x06064b50 ||
                signature == 0x04034b50)
            {
                return null;
            }

            throw new ZipFormatException2(string.Format(
                                 MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0),
                                 signature,
                                 stream.Position));
        }

        // The central header has 42 bytes after its signature; a short read, as at the end of a
        // truncated stream, yields null rather than a partial entry.
        byte[] headerNonSignature = new byte[42];
        long readBytes = stream.Read(headerNonSignature, 0, headerNonSignature.Length);

        if (readBytes != headerNonSignature.Length)
        {
            return null;
        }

        // headerIndex walks the fixed fields in ZIP order (2+2+2+2+4+4+4+4+2+2+2+2+2+4+4 = 42
        // bytes), so the assignments below must stay in this sequence. Each value is
        // little-endian: bytes 0x14 0x00 give 0x14 + 0x00*256 = 20.
        int headerIndex = 0;
        ArchiveEntry entry = new ArchiveEntry();
        entry.gtf(encodingDefault);
        entry.HostSystem = ExportFormat.Compressed;
        entry.Archive = new ZipSource(pack);
        entry.gsq =
            (short)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256);
        entry.VersionNeeded =
            (short)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256);
        entry.Flags = (short)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256);
        entry.CompressionMethod = (short)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256);
        entry.DosDateTime = (int)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 * 256);
        // The packed DOS time and date are converted once here, and the flag records that a
        // timestamp was read.
        entry.LastWriteTime = ZipUtility.aubj(entry.DosDateTime);
        entry.gsg |= ChartFlags.FileDateTimeRead;
        entry.Crc32 = (int)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 * 256);
        entry.CompressedSize = (uint)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 * 256);
        entry.UncompressedSize = (uint)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 * 256);
        entry.gqp = entry.CompressionMethod;
        // By ZIP layout the next three short fields are the name, extra-field and comment lengths,
        // and gst, gsu and gsv are used below as those byte counts.
        entry.gst = (short)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256);
        entry.gsu = (short)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256);
        entry.gsv = (short)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256);
        // grf, gsr and gss take the disk-number, internal-attribute and external-attribute fields,
        // in that order.
        entry.grf = (uint)
            (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256);
        entry.gsr = (short)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256);
        entry.gss = (int)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 * 256);
        entry.LocalHeaderOffset = (uint)
                (headerNonSignature[headerIndex++] + headerNonSignature[headerIndex++] * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 +
                 headerNonSignature[headerIndex++] * 256 * 256 * 256);

        // Bit 0 of the internal attributes is the ZIP text-file bit.
        entry.gth((entry.gsr & 0x0001) == 0x0001);

        byte[] nameBytes = new byte[entry.gst];
        readBytes = stream.Read(nameBytes, 0, nameBytes.Length);
        // General-purpose bit 11 marks the name and comment as UTF-8; without it the default
        // encoding chosen above decodes them.
        if ((entry.Flags & 0x800) == 0x800)
            // 1 << 11
        {
            entry.gql = ZipUtility.aubj(nameBytes);
        }
        else
        {
            entry.gql = ZipUtility.aubj(nameBytes, encodingDefault);
        }

        // A name already present as a key in ZipStreams is rewritten by UniqueNameGenerator, and
        // grb marks the entry as renamed, so duplicate names in the directory do not collide.
        if (ZipStreams.ContainsKey(entry.gql))
        {
            entry.gql = ArchiveEntry.UniqueNameGenerator.MakeUniqueName(entry.gql);
            entry.grb = true;
        }

        if (entry.gvh() || entry.gql.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
        {
            entry.guw();
        }
        // DataSize starts as the compressed size and is corrected below for ZIP64 and encryption.
        entry.DataSize = entry.CompressedSize;

        // Bit 0 marks an encrypted entry; setting ExtractVersion here is what triggers the 12-byte
        // reduction further down.
        if ((entry.Flags & 0x0001) == 0x0001)
            //1<<0
        {
            entry.ExtractVersion = entry.CreatorVersion = ShapeType2.Horizontal;
            entry.grd = true;
        }

        if (entry.gsu > 0)
        {
            // 0xFFFFFFFF in a 32-bit size or offset is the ZIP64 placeholder, so this check uses
            // the values read so far, before gta consumes gsu bytes of extra field.
            entry.UsesZip64 = (entry.CompressedSize == 0xFFFFFFFFL || entry.UncompressedSize == 0xFFFFFFFFL || entry.LocalHeaderOffset == 0xFFFFFFFFL);

            entry.gta(stream, entry.gsu);
            // Copied again so DataSize reflects CompressedSize as it stands after the extra field.
            entry.DataSize = entry.CompressedSize;
        }

        // Runs after the extra field so the 12 bytes of the traditional encryption header come off
        // the final size: a compressed size of 1000 gives DataSize 988.
        if (entry.ExtractVersion == ShapeType2.Horizontal)
        {
            entry.DataSize -= 12;
        }

        // Bit 3 means a data descriptor follows the data. Its signature, CRC and two sizes take 16
        // bytes, or 24 when ZIP64 makes each size 8 bytes.
        if ((entry.Flags & 0x0008) == 0x0008)
        {
            if (entry.UsesZip64)
            {
                entry.grp += 24;
            }
            else
            {
                entry.grp += 16;
            }
        }

        // The entry's encoding is set again from bit 11, so later text handling uses UTF-8
        // whenever the flag is present, whatever the pack default was.
        entry.gtf(((entry.Flags & 0x800) == 0x800) ? System.Text.Encoding.UTF8 : encodingDefault);
        entry.gta(ReadPhase.GZip);

        // The comment comes last because it follows the extra field in the header; with gsv zero,
        // Comment is left unset.
        if (entry.gsv > 0)
        {
            byte[] commentBytes = new byte[entry.gsv];
            readBytes = stream.Read(commentBytes, 0, commentBytes.Length);
            if ((entry.Flags & 0x800) == 0x800)
                // 1 << 11
            {
                entry.Comment = ZipUtility.aubj(commentBytes);
            }
            else
            {
                entry.Comment = ZipUtility.aubj(commentBytes, encodingDefault);
            }
        }

        return entry;
    }

    internal static bool IsNotCentralHeader(int signature)
    {
        return !(signature == 0x02014b50);
    }

    /// <summary>
    /// Sets shared static values: grg from a named encoding, gsh at the Unix epoch, gsi at the
    /// Windows file-time epoch and gsj at year 1, all in UTC.
    /// </summary>
    static ArchiveEntry()
    {
        grg = System.Text.Encoding.GetEncoding(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        gsh = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        gsi = System.DateTime.FromFileTimeUtc(0L);
        gsj = new System.DateTime(1, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    }

    /// <summary>
    /// Builds a replacement name by adding a numeric counter before the extension, or by
    /// incrementing one already there.
    /// </summary>
    private class UniqueNameGenerator
    {
        private static Regex counterPattern;
        /// <summary>
        /// renameCount is static and reset only by the static constructor, so the limit of 25
        /// covers all renames in the process, and the 26th call throws OverflowException.
        /// </summary>
        private static int renameCount;

        internal static string MakeUniqueName(string name)
        {
            renameCount++;
            if (renameCount > 25)
            {
                throw new System.OverflowException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            }

            int number = 1;
            // When no extension separator is found, the whole name is searched for a counter.
            // Otherwise only the part before the separator is searched, and the extension is
            // appended back unchanged.
            int extensionIndex = name.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            if (extensionIndex == -1)
            {
                Match match = counterPattern.Match(name);
                if (match.Success)
                {
                    // Group 1 of counterPattern is parsed as the existing counter and the name is
                    // replaced from match.Index on, so a captured 2 becomes 3. Without a match the
                    // counter starts at 1.
                    number = int.Parse(match.Groups[1].Value) + 1;
                    string suffix = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), number);
                    name = name.Substring(0, match.Index) + suffix;
                }
                else
                {
                    string suffix = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), number);
                    name += suffix;
                }
            }
            else
            {
                Match match = counterPattern.Match(name.Substring(0, extensionIndex));
                if (match.Success)
                {
                    number = int.Parse(match.Groups[1].Value) + 1;
                    string suffix = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), number);
                    name = name.Substring(0, match.Index) + suffix + name.Substring(extensionIndex);
                }
                else
                {
                    string suffix = string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), number);
                    name = name.Substring(0, extensionIndex) + suffix + name.Substring(extensionIndex);
                }
            }

            return name;
        }

        static UniqueNameGenerator()
        {
            counterPattern = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            renameCount = 0;
        }
    }

    private delegate T Factory<T>();
}

/*
 * Builds an index of installed fonts, then reads and rewrites their table-based binary data. A
 * shared static index maps keys built from family and subfamily names to file paths. The
 * constructor fills it once from configured directories, user font files, and either the Windows
 * font registry or a fixed directory. Alias, resolution, family and face caches let a requested
 * name reach a parsed FontFace. Each instance holds one FontDataReader and the tables parsed from
 * it, so the Create and Read methods need ReadTableDirectory first on the same reader. The
 * subsetting methods swap in builder output for glyph, location and metrics data, then write a
 * directory, the tables, and the directory again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Cryptography;
using System.Collections;
using System.IO;
using System.Web;
using System.Text;
using Microsoft.Win32;
using Spire.Presentation.Collections;

internal partial class FontLoader
{
    /// <summary>
    /// These identifiers are matched against name and character-map records. In the OpenType
    /// registry, platform 3 is Windows, and encodings 0 and 1 are the Windows symbol and Unicode
    /// BMP encodings.
    /// </summary>
    private const int PlatformWindows = 3;
    private const int EncodingSymbol = 0;
    private const int EncodingUnicode = 1;
    private const int LanguageEnglishUs = 1033; //US English

    /// <summary>
    /// Directories scanned file by file when the index is built; GetFontDirectory reports only the
    /// first entry.
    /// </summary>
    internal static ArrayList FontDirectories;
    /// <summary>
    /// Each entry is passed straight to CollectFontFiles, so the entries are individual font file
    /// paths, not folders.
    /// </summary>
    internal static ArrayList UserFontDirectories;
    /// <summary>
    /// Path of the file most recently opened by LoadFontFace or CollectFontFiles; all instances
    /// share it.
    /// </summary>
    private static string currentFontPath;
    /// <summary>
    /// Reader over the file being parsed. Every Create and Read method seeks within it, and it is
    /// replaced each time a method opens a new file.
    /// </summary>
    internal FontDataReader Reader;
    /// <summary>
    /// Table records of the current font keyed by tag, filled by ReadTableDirectory. The write
    /// paths overwrite the records' offsets, lengths and checksums as tables are emitted.
    /// </summary>
    public SortedList TableDirectory;
    private FontHeader header;
    private FontMetrics metrics;
    private Os2Table os2;
    private Hashtable nameStrings;
    private FontFlagsTable flags;
    private CharacterMap characterMap;
    private GlyphTable glyphTable;
    private FontDataWriter writer;
    /// <summary>
    /// Builder outputs for a subset: glyph data, location data and per-glyph metrics. They are
    /// written in place of the source tables.
    /// </summary>
    private MemoryStream glyphStream;
    private MemoryStream locationStream;
    private MemoryStream metricsStream;
    /// <summary>
    /// Maps a requested name to a registered family name; ResolveFamilyName stores successful
    /// resolutions only.
    /// </summary>
    private static Hashtable familyNameCache;
    /// <summary>
    /// Maps a registered en-US family name to a table whose keys are that family's names in other
    /// languages.
    /// </summary>
    private static Hashtable familyAliases;
    private static Hashtable reservedCache;
    /// <summary>
    /// Maps keys built by CollectFontFiles to font file paths; the first registration of a key wins
    /// in most load paths.
    /// </summary>
    private static readonly Hashtable fontFiles;
    /// <summary>
    /// Parsed faces keyed by file path concatenated with face name.
    /// </summary>
    private static readonly Hashtable faceCache;
    /// <summary>
    /// Families keyed by the resolved name passed to GetCachedFont.
    /// </summary>
    private static readonly Hashtable familyCache;
    /// <summary>
    /// Tags of the tables written in every subset, in directory order; extraTableTags adds more in
    /// extended mode.
    /// </summary>
    private static readonly string[] tableTags;
    private static readonly string[] extraTableTags;
    /// <summary>
    /// entrySelectors[n] is floor(log2 n) for n from 1 to 20, and 0 for n = 0. It feeds the
    /// directory search fields, so a directory may hold at most 20 records.
    /// </summary>
    private static readonly int[] entrySelectors;
    internal static FontSource DefaultSource;

    /// <summary>
    /// Returns the first configured directory, or an empty string when none is set.
    /// </summary>
    internal static string GetFontDirectory()
    {
        if (FontDirectories.Count == 0) return "";
        return (string)FontDirectories[0];
    }

    /// <summary>
    /// Replaces any configured directories with this single one; the font index is not rebuilt by
    /// this call.
    /// </summary>
    internal static void SetFontDirectory(string directory)
    {
        FontDirectories = new ArrayList();
        FontDirectories.Add(directory);
    }

    /// <summary>
    /// True only when the first configured directory is a non-empty string.
    /// </summary>
    internal static bool HasFontDirectory()
    {
        if (GetFontDirectory() != null)
            return GetFontDirectory().Length > 0;
        else
            return false;
    }

    /// <summary>
    /// Under a lock on familyCache, looks the family up and builds it from the file index on a
    /// miss. It then asks the family for the face matching style, passing strict through to
    /// FontFamily.eja. A null family is returned as null and not cached.
    /// </summary>
    internal static FontFace GetCachedFont(string familyName, FontStyle style, bool strict)
    {
        lock (familyCache)
        {
            FontFamily family;
            if ((family = (FontFamily)familyCache[familyName]) == null)
            {
                family = GetFontFamily(familyName);
                if (family == null)
                    return null;
                familyCache[familyName] = family;
            }
            return family.eja(style, strict);
        }
    }

    /// <summary>
    /// Resolves a requested family to a face and falls back to a fixed default family name when
    /// resolution throws or yields no face. Names starting with that default are first collapsed to
    /// it, so its variants share one cache entry.
    /// </summary>
    internal static FontFace LoadFont(string familyName, FontStyle style, bool strict)
    {
        FontFace face = null;
        try
        {
            if (familyName.StartsWith(TextLineFormatCollection.b("", 17)))
                familyName = TextLineFormatCollection.b("", 17);
            // ResolveFamilyName maps an alias in another language to the registered family before
            // the cache lookup.
            face = GetCachedFont(ResolveFamilyName(familyName), style, strict);
        }
        catch
        {
            face = GetCachedFont(TextLineFormatCollection.b("", 17), style, strict);
        }
        if (face != null)
            return face;
        return GetCachedFont(TextLineFormatCollection.b("", 17), style, strict);
    }

    /// <summary>
    /// Returns the parsed face for one file and face name, parsing and caching it on the first
    /// request. The lock is held for the whole file parse, so concurrent loads wait on each other.
    /// </summary>
    internal FontFace GetOrLoadFace(string path, string faceName)
    {
        lock (faceCache)
        {
            FontFace face;
            face = (FontFace)faceCache[path + faceName];
            if (face == null)
            {
                face = LoadFontFace(path, faceName);
                // LoadFontFace leaves that file's flags table in the instance field, so the face
                // is tagged with its path and flags before it is cached.
                face.ekx(path);
                face.eku(flags);
                faceCache.Add(path + faceName, face);
                return face;
            }
            else
                return face;
        }
    }

    /// <summary>
    /// Parses one face from a font file into a FontFace. For a collection file it picks the member
    /// whose name ID 4 string, in any language, equals faceName. The reader is then moved to that
    /// member, and the needed tables are read in dependency order before BuildFont assembles the
    /// result.
    /// </summary>
    internal FontFace LoadFontFace(string path, string faceName)
    {
        long offset = 0L;
        currentFontPath = path;
        Stream stream = File.OpenRead(path);
        using (stream)
        {
            Reader = new FontDataReader(stream);
            // Collection layout: the member count sits at byte 8 (see ReadOffset), followed by one
            // 4-byte offset per member from byte 12. For member 2 the offset entry is read at 12 +
            // 2 * 4 = 20.
            if (path.ToLower().EndsWith(TextLineFormatCollection.b("", 6)))
            {
                uint count = ReadOffset(Reader);
                for (uint index = 0; index < count; ++index)
                {
                    offset = 12 + index * 4;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = Reader.__nd4735e3a265e16eee03f5971();
                    stream.Seek(offset, SeekOrigin.Begin);
                    ReadTableDirectory();
                    CreateHeader();
                    Hashtable lookup = ReadLookupTables();
                    bool found = false;
                    // ReadLookupTables groups names by language, so a match in any language
                    // selects this member.
                    foreach (Hashtable names in lookup.Values)
                    {
                        if (((string)names[4]).Equals(faceName))
                        {
                            found = true;
                            break;
                        }
                    }
                    // If no member matches, the loop ends with offset at the last member, and that
                    // member is loaded.
                    if (found)
                        break;
                }
            }
            else
                offset = 0L;
            // Both branches meet here with offset pointing at the chosen font's table directory,
            // which is read again from there.
            stream.Seek(offset, SeekOrigin.Begin);
            ReadTableDirectory();
            CreateHeader();
            // Order matters. Names, flags, metrics and os2 come before CreateCharacterMap, which
            // throws unless metrics and os2 are set. BuildFont then reads all of these fields plus
            // azwx from CreateKerning.
            ReadNameStrings();
            CreateFlags();
            CreateMetrics();
            CreateOs2Info();
            CreateCharacterMap();
            CreateKerning();
            return BuildFont();
        }
    }

    /// <summary>
    /// Lists every character covered by the face's segment table with its glyph value. elk().grd
    /// holds twice the segment count, and segment s spans gri[s] to grh[s] inclusive. For a segment
    /// from 0x41 to 0x43, three entries are added, for 'A', 'B' and 'C'.
    /// </summary>
    internal GlyphMap BuildGlyphMap(FontFace face)
    {
        GlyphMap map = new GlyphMap();
        int segmentCount = face.elk().grd / 2;
        for (int segment = 0; segment < segmentCount; ++segment)
        {
            int start = face.elk().gri[segment];
            int end = face.elk().grh[segment];
            int code = start;

            // code is an int, so a segment ending at 0xFFFF stops at 0x10000 instead of wrapping.
            while (code <= end)
            {
                char character = (char)code;
                GlyphInfo glyph = face.eky().sih(character);
                map.aqnl((int)character, glyph.uat());
                code = code + 1;
            }
        }
        return map;
    }

    /// <summary>
    /// Writes a subset font program for face to output. Unless the file is copied whole, metrics,
    /// os2 and the character map are parsed, and FontSubsetBuilder rebuilds glyph, location and
    /// metrics data for usedGlyphs. The glyph counts in os2 and metrics are set to the new count
    /// before WriteFont runs. In extended mode azwx and glyphTable also receive usedCharacters and
    /// usedGlyphs, and four more tables are written.
    /// </summary>
    internal void WriteFontSubset(FontFace face, GlyphMap usedCharacters, GlyphMap usedGlyphs, Stream output, bool extended, bool copyOriginal)
    {
        if (face == null)
            throw new ArgumentNullException(TextLineFormatCollection.b("", 19));
        if (usedGlyphs == null)
            throw new ArgumentNullException(TextLineFormatCollection.b("", 19));
        if (output == null)
            throw new ArgumentNullException(TextLineFormatCollection.b("", 19));
        Stream stream = File.OpenRead(face.ekw());

        using (stream)
        {
            Reader = new FontDataReader(stream);
            long offset = 0L;
            // Collection members are matched on the Windows en-US name ID 4 string from
            // ReadNameStrings, compared with face.ekp().
            if (face.ekw().ToLower().EndsWith(TextLineFormatCollection.b("", 19)))
            {
                uint count = ReadOffset(Reader);
                for (uint index = 0; index < count; ++index)
                {
                    offset = 12 + index * 4;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = Reader.__nd4735e3a265e16eee03f5971();
                    stream.Seek(offset, SeekOrigin.Begin);
                    ReadTableDirectory();
                    CreateHeader();
                    ReadNameStrings();
                    if (((string)nameStrings[4]).Equals(face.ekp()))
                        break;
                }
            }

            // For a single font offset is still 0, so this seeks to the start of the file.
            stream.Seek(offset, SeekOrigin.Begin);
            ReadTableDirectory();
            // When copyOriginal is set or face.elx() is true, the source file goes to output
            // unchanged and nothing is subset. For a collection, the whole collection file is
            // copied.
            if (copyOriginal || face.elx())
            {
                FontStreamUtility.__n5feceb66ffc86f38d952786c(face.ekw(), output);
                return;
            }
            CreateHeader();
            CreateMetrics();
            CreateOs2Info();
            CreateCharacterMap();
            if (extended)
            {
                CreateKerning();
                CreateGlyphTable();
            }
            // A header.awqn of zero selects short location offsets in the builder.
            bool shortOffsets = header.awqn == 0;
            FontSubsetBuilder builder = new FontSubsetBuilder(Reader, shortOffsets, characterMap);
            // The builder reads the two source tables and returns how many glyphs it kept; a
            // result other than usedGlyphs.aqnl() raises an exception.
            ushort glyphCount = (ushort)builder.aivh(GetTableRecord(TextLineFormatCollection.b("", 19)), GetTableRecord(TextLineFormatCollection.b("", 19)), usedGlyphs);
            if (glyphCount != usedGlyphs.aqnl())
                throw new InvalidOperationException(TextLineFormatCollection.b("", 19));
            glyphStream = builder.aive();
            locationStream = builder.aivf();
            metricsStream = builder.aivg();
            // The serialized os2 and metrics data carry the glyph count, so both must agree with
            // the rebuilt glyph data before they are written out.
            os2.aouy = glyphCount;
            metrics.aqoo = glyphCount;
            if (extended)
            {
                azwx.ReadTableHeader(usedCharacters);
                glyphTable.allp(usedGlyphs);
            }
            WriteFont(extended, output);
        }
    }

    /// <summary>
    /// Returns the builder's table set for the face's glyphs instead of a complete font; options
    /// goes to the builder. Returns null when the file is a collection and no member's name ID 4
    /// string, in any language, equals face.ekp().
    /// </summary>
    internal Hashtable BuildEmbeddedTables(FontFace face, GlyphMap glyphs, int options)
    {
        if (face == null)
            throw new ArgumentNullException(TextLineFormatCollection.b("", 3));
        if (glyphs == null)
            throw new ArgumentNullException(TextLineFormatCollection.b("", 3));

        long offset = 0L;
        Stream stream = File.OpenRead(face.ekw());
        using (stream)
        {
            Reader = new FontDataReader(stream);
            if (face.ekw().ToLower().EndsWith(TextLineFormatCollection.b("", 3)))
            {
                bool found = false;
                uint count = ReadOffset(Reader);
                for (uint index = 0; index < count; ++index)
                {
                    offset = 12 + index * 4;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = Reader.__nd4735e3a265e16eee03f5971();
                    stream.Seek(offset, SeekOrigin.Begin);
                    ReadTableDirectory();
                    CreateHeader();
                    Hashtable lookup = ReadLookupTables();
                    foreach (Hashtable names in lookup.Values)
                    {
                        if (((string)names[4]).Equals(face.ekp()))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                        break;
                }
                if (!found)
                    return null;
            }
            else
                offset = 0L;

            stream.Seek(offset, SeekOrigin.Begin);
            ReadTableDirectory();
            CreateHeader();
            bool shortOffsets = header.awqn == 0;
            FontSubsetBuilder builder = new FontSubsetBuilder(Reader, shortOffsets, characterMap);
            Hashtable tables = builder.aivh(GetTableRecord(TextLineFormatCollection.b("", 3)), GetTableRecord(TextLineFormatCollection.b("", 3)), glyphs, options);
            return tables;
        }
    }

    /// <summary>
    /// Writes a subset font with only the base table set, using WriteTableHeader and
    /// WriteFontTableSet instead of WriteFont. It does not compare the builder's glyph count with
    /// glyphs.
    /// </summary>
    internal void WriteFontData(FontFace face, GlyphMap glyphs, Stream output, bool extended, bool copyOriginal)
    {
        if (face == null)
            throw new ArgumentNullException(TextLineFormatCollection.b("", 7));
        if (glyphs == null)
            throw new ArgumentNullException(TextLineFormatCollection.b("", 7));
        if (output == null)
            throw new ArgumentNullException(TextLineFormatCollection.b("", 7));
        Stream stream = File.OpenRead(face.ekw());

        using (stream)
        {
            Reader = new FontDataReader(stream);
            long offset = 0L;
            if (face.ekw().ToLower().EndsWith(TextLineFormatCollection.b("", 7)))
            {
                uint count = ReadOffset(Reader);
                for (uint index = 0; index < count; ++index)
                {
                    offset = 12 + index * 4;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = Reader.__nd4735e3a265e16eee03f5971();
                    stream.Seek(offset, SeekOrigin.Begin);
                    ReadTableDirectory();
                    CreateHeader();
                    ReadNameStrings();
                    if (((string)nameStrings[4]).Equals(face.ekp()))
                        break;
                }
            }
            else
                offset = 0L;

            stream.Seek(offset, SeekOrigin.Begin);
            ReadTableDirectory();
            CreateHeader();
            CreateMetrics();
            CreateOs2Info();
            CreateCharacterMap();
            bool shortOffsets = header.awqn == 0;
            FontSubsetBuilder builder = new FontSubsetBuilder(Reader, shortOffsets, characterMap);
            ushort glyphCount = (ushort)builder.aivh(GetTableRecord(TextLineFormatCollection.b("", 7)), GetTableRecord(TextLineFormatCollection.b("", 7)), glyphs);
            glyphStream = builder.aive();
            locationStream = builder.aivf();
            metricsStream = builder.aivg();
            os2.aouy = glyphCount;
            metrics.aqoo = glyphCount;
            // Two-pass write. The directory is written first to learn where table data begins, and
            // the tables are written from there while their records get new offsets, lengths and
            // checksums. The directory is then rewritten at position 0 with the final records.
            writer = new FontDataWriter(output);
            int dataStart = WriteTableHeader();
            writer.__n6b86b273ff34fce19d6b804e().Position = dataStart;
            WriteFontTableSet();
            writer.__n6b86b273ff34fce19d6b804e().Position = 0;
            WriteTableHeader();
        }
    }

    /// <summary>
    /// Works like WriteFontData but reads from a FontFile. An EmbeddedFontSource is opened from the
    /// file's path, and any other source supplies its own stream. The path suffix still decides
    /// whether the data is a collection, with members matched on name ID 4 against
    /// fontFile.__n0b918943df0962bc7a1824c0().
    /// </summary>
    internal void WriteFontDataFromSource(FontFile fontFile, GlyphMap glyphs, Stream output, bool extended, bool copyOriginal)
    {
        if (fontFile == null)
            throw new ArgumentNullException(TextLineFormatCollection.b("", 0));
        if (glyphs == null)
            throw new ArgumentNullException(TextLineFormatCollection.b("", 0));
        if (output == null)
            throw new ArgumentNullException(TextLineFormatCollection.b("", 0));

        Stream stream;
        if (fontFile.__nc75cb66ae28d8ebc6eded002() is EmbeddedFontSource)
            stream = File.OpenRead(fontFile.__nd59eced1ded07f84c145592f());
        else
            stream = fontFile.__nc75cb66ae28d8ebc6eded002().__n4e07408562bedb8b60ce05c1();

        Reader = new FontDataReader(stream);
        long offset = 0L;
        if (fontFile.__nd59eced1ded07f84c145592f().ToLower().EndsWith(TextLineFormatCollection.b("", 0)))
        {
            uint count = ReadOffset(Reader);
            for (uint index = 0; index < count; ++index)
            {
                offset = 12 + index * 4;
                stream.Seek(offset, SeekOrigin.Begin);
                offset = Reader.__nd4735e3a265e16eee03f5971();
                stream.Seek(offset, SeekOrigin.Begin);
                ReadTableDirectory();
                CreateHeader();
                ReadNameStrings();
                if (((string)nameStrings[4]).Equals(fontFile.__n0b918943df0962bc7a1824c0()))
                    break;
            }
        }
        else
            offset = 0L;

        stream.Seek(offset, SeekOrigin.Begin);
        ReadTableDirectory();
        CreateHeader();
        CreateMetrics();
        CreateOs2Info();
        CreateCharacterMap();
        bool shortOffsets = header.awqn == 0;
        FontSubsetBuilder builder = new FontSubsetBuilder(Reader, shortOffsets, characterMap);
        ushort glyphCount = (ushort)builder.aivh(GetTableRecord(TextLineFormatCollection.b("", 0)), GetTableRecord(TextLineFormatCollection.b("", 0)), glyphs);
        glyphStream = builder.aive();
        locationStream = builder.aivf();
        metricsStream = builder.aivg();
        os2.aouy = glyphCount;
        metrics.aqoo = glyphCount;
        writer = new FontDataWriter(output);
        int dataStart = WriteTableHeader();
        writer.__n6b86b273ff34fce19d6b804e().Position = dataStart;
        WriteFontTableSet();
        writer.__n6b86b273ff34fce19d6b804e().Position = 0;
        WriteTableHeader();
    }

    /// <summary>
    /// Writes the directory, then the tables from the returned offset, then the directory again at
    /// position 0. Only after WriteTableData do the records hold their new offsets, lengths and
    /// checksums.
    /// </summary>
    private void WriteFont(bool extended, Stream output)
    {
        writer = new FontDataWriter(output);
        int dataStart = WriteOffsetTable(extended);
        writer.__n6b86b273ff34fce19d6b804e().Position = dataStart;
        WriteTableData(extended);
        writer.__n6b86b273ff34fce19d6b804e().Position = 0;
        WriteOffsetTable(extended);
    }

    /// <summary>
    /// Writes the offset table: version value 65536, table count, search range, entry selector and
    /// range shift. It then writes one 16-byte record per present table and returns where table
    /// data starts. With 9 tables, selector is entrySelectors[9] = 3, searchRange is 8 * 16 = 128
    /// and rangeShift is 9 * 16 - 128 = 16.
    /// </summary>
    private int WriteOffsetTable(bool extended)
    {
        writer.__n4b227777d4dd1fc61c6f884f(65536);
        ArrayList records = new ArrayList();
        CollectTableRecords(tableTags, records);
        if (extended)
            CollectTableRecords(extraTableTags, records);
        writer.__n4e07408562bedb8b60ce05c1(records.Count);
        int selector = entrySelectors[records.Count];
        int searchRange = (1 << selector) * 16;
        writer.__n4e07408562bedb8b60ce05c1(searchRange);
        writer.__n4e07408562bedb8b60ce05c1(selector);
        int rangeShift = records.Count * 16 - searchRange;
        writer.__n4e07408562bedb8b60ce05c1(rangeShift);
        // Table data starts right after the records. The record offsets written here become final
        // only on the second call.
        int dataStart = (int)writer.__n6b86b273ff34fce19d6b804e().Position + records.Count * 16;
        foreach (TableRecord record in records)
            record.alkx(writer);
        return dataStart;
    }

    /// <summary>
    /// Adds the record for each tag present in the current directory, in the order of tags. Absent
    /// tags are skipped, so the written count covers only existing tables.
    /// </summary>
    private void CollectTableRecords(string[] tags, ArrayList records)
    {
        for (int index = 0; index < tags.Length; ++index)
        {
            string tag = tags[index];
            TableRecord record = GetTableRecord(tag);
            if (record != null)
                records.Add(record);
        }
    }

    /// <summary>
    /// Writes table data in the same tag order as the directory. Unchanged source tables are
    /// copied, while rebuilt metrics, os2, per-glyph metrics, glyph and location data are appended
    /// from memory. Each call moves the table's record to its output position.
    /// </summary>
    private void WriteTableData(bool extended)
    {
        CopyTable(TextLineFormatCollection.b("", 7));
        AppendTable(TextLineFormatCollection.b("", 7), metrics.aqop());
        AppendTable(TextLineFormatCollection.b("", 7), os2.aovm());
        AppendTable(TextLineFormatCollection.b("", 7), metricsStream);
        CopyTable(TextLineFormatCollection.b("", 7));
        CopyTable(TextLineFormatCollection.b("", 7));
        CopyTable(TextLineFormatCollection.b("", 7));
        AppendTable(TextLineFormatCollection.b("", 7), glyphStream);
        AppendTable(TextLineFormatCollection.b("", 7), locationStream);
        if (extended)
        {
            CopyTable(TextLineFormatCollection.b("", 7));
            CopyTable(TextLineFormatCollection.b("", 7));
            AppendTable(TextLineFormatCollection.b("", 7), azwx.gql());
            AppendTable(TextLineFormatCollection.b("", 7), glyphTable.gql());
        }
    }

    /// <summary>
    /// Moves the reader to a table and parses it into glyphTable for extended subsetting.
    /// </summary>
    private void CreateGlyphTable()
    {
        SeekToTable(TextLineFormatCollection.b("", 18));
        glyphTable = new GlyphTable(Reader);
    }

    /// <summary>
    /// Builds a family from every indexed file whose key, up to the separator string, equals
    /// familyName case-sensitively and whose extension is one of three accepted ones. Files that
    /// fail to parse are skipped, so the result may be an empty family but is never null.
    /// </summary>
    internal static FontFamily GetFontFamily(string familyName)
    {
        FontFamily family = new FontFamily(familyName);
        foreach (string key in fontFiles.Keys)
        {
            string keyFamily = key.Substring(0, key.IndexOf(TextLineFormatCollection.b("", 15)));
            if (!keyFamily.Equals(familyName))
                continue;
            string path = (string)fontFiles[key];
            string extension = Path.GetExtension(path);
            bool supported = FontStreamUtility.__n5feceb66ffc86f38d952786c(extension, TextLineFormatCollection.b("", 15))
                || FontStreamUtility.__n5feceb66ffc86f38d952786c(extension, TextLineFormatCollection.b("", 15))
                || FontStreamUtility.__n5feceb66ffc86f38d952786c(extension, TextLineFormatCollection.b("", 15));
            if (!supported)
                continue;
            // The constructor reloads only when the index is empty, and here it holds at least the
            // current key. So fontFiles is not modified while it is being enumerated.
            FontLoader loader = new FontLoader(false);
            try
            {
                FontFace face = loader.GetOrLoadFace(path, familyName);
                family.eja(face);
            }
            catch (Exception)
            {
                continue;
            }
        }
        return family;
    }

    /// <summary>
    /// Reads the table directory at the reader's position: a 32-bit version, the table count, three
    /// skipped search fields, then count records keyed by tag. The reader must sit at a font's
    /// start or a collection member's offset; a duplicate tag makes SortedList.Add throw.
    /// </summary>
    internal void ReadTableDirectory()
    {
        Reader.__n4b227777d4dd1fc61c6f884f();
        TableDirectory = new SortedList();
        int count = Reader.__n19581e27de7ced00ff1ce50b();
        Reader.__n19581e27de7ced00ff1ce50b();
        Reader.__n19581e27de7ced00ff1ce50b();
        Reader.__n19581e27de7ced00ff1ce50b();
        for (int index = 0; index < count; ++index)
        {
            TableRecord record = new TableRecord(Reader);
            TableDirectory.Add(record.alkt, record);
        }
    }

    /// <summary>
    /// Each Create method reaches its table through SeekToTable, so ReadTableDirectory must come
    /// first and the table must be present.
    /// </summary>
    internal void CreateHeader()
    {
        SeekToTable(TextLineFormatCollection.b("", 1));
        header = new FontHeader(Reader);
    }

    internal void CreateMetrics()
    {
        SeekToTable(TextLineFormatCollection.b("", 15));
        metrics = new FontMetrics(Reader);
    }

    internal void CreateOs2Info()
    {
        SeekToTable(TextLineFormatCollection.b("", 3));
        os2 = new Os2Table(Reader);
    }

    /// <summary>
    /// Reads every name record with encoding 0 or 1 and a non-zero language, from any platform,
    /// into a table keyed by language. Each entry holds strings keyed by int name ID, and the first
    /// string for an ID wins. Language keys are boxed ushort values, so callers must look them up
    /// with a ushort, not an int.
    /// </summary>
    internal Hashtable ReadLookupTables()
    {
        SeekToTable(TextLineFormatCollection.b("", 19));
        int tableStart = (int)Reader.__ne7f6c011776e8db7cd330b54().Position;
        ushort format = Reader.__n19581e27de7ced00ff1ce50b();
        if (format != 0)
            throw new NotSupportedException(TextLineFormatCollection.b("", 19));
        ushort count = Reader.__n19581e27de7ced00ff1ce50b();
        ushort stringOffset = Reader.__n19581e27de7ced00ff1ce50b();
        Hashtable languages = new Hashtable();
        Hashtable names = null;
        for (int index = 0; index < count; ++index)
        {
            Reader.__n19581e27de7ced00ff1ce50b();
            ushort encoding = Reader.__n19581e27de7ced00ff1ce50b();
            ushort language = Reader.__n19581e27de7ced00ff1ce50b();
            ushort nameId = Reader.__n19581e27de7ced00ff1ce50b();
            ushort length = Reader.__n19581e27de7ced00ff1ce50b();
            ushort recordOffset = Reader.__n19581e27de7ced00ff1ce50b();
            if (encoding != EncodingUnicode && encoding != EncodingSymbol)
                continue;
            if (language == 0)
                continue;
            if (languages.ContainsKey(language))
                names = (Hashtable)languages[language];
            else
            {
                names = new Hashtable();
                languages[language] = names;
            }
            // Records are read one after another. So the position is saved, the string is read at
            // table start + stringOffset + record offset, and the position is restored for the
            // next record.
            int position = (int)Reader.__ne7f6c011776e8db7cd330b54().Position;
            Reader.__ne7f6c011776e8db7cd330b54().Position = tableStart + stringOffset + recordOffset;
            byte[] bytes = Reader.__n6b86b273ff34fce19d6b804e((int)length);
            if (!names.Contains((int)nameId))
                names[(int)nameId] = Encoding.BigEndianUnicode.GetString(bytes);
            Reader.__ne7f6c011776e8db7cd330b54().Position = position;
        }
        return languages;
    }

    /// <summary>
    /// Like ReadLookupTables, but keeps only Windows-platform records with encoding 0 or 1 and
    /// language 1033, in one table keyed by int name ID.
    /// </summary>
    internal void ReadNameStrings()
    {
        SeekToTable(TextLineFormatCollection.b("", 12));
        int tableStart = (int)Reader.__ne7f6c011776e8db7cd330b54().Position;
        ushort format = Reader.__n19581e27de7ced00ff1ce50b();
        if (format != 0)
            throw new NotSupportedException(TextLineFormatCollection.b("", 12));
        ushort count = Reader.__n19581e27de7ced00ff1ce50b();
        ushort stringOffset = Reader.__n19581e27de7ced00ff1ce50b();
        nameStrings = new Hashtable();
        for (int index = 0; index < count; ++index)
        {
            ushort platform = Reader.__n19581e27de7ced00ff1ce50b();
            ushort encoding = Reader.__n19581e27de7ced00ff1ce50b();
            ushort language = Reader.__n19581e27de7ced00ff1ce50b();
            ushort nameId = Reader.__n19581e27de7ced00ff1ce50b();
            ushort length = Reader.__n19581e27de7ced00ff1ce50b();
            ushort recordOffset = Reader.__n19581e27de7ced00ff1ce50b();
            if (platform != PlatformWindows)
                continue;
            if (encoding != EncodingUnicode && encoding != EncodingSymbol)
                continue;
            if (language != LanguageEnglishUs)
                continue;

            int position = (int)Reader.__ne7f6c011776e8db7cd330b54().Position;
            Reader.__ne7f6c011776e8db7cd330b54().Position = tableStart + stringOffset + recordOffset;
            byte[] bytes = Reader.__n6b86b273ff34fce19d6b804e((int)length);
            if (!nameStrings.Contains((int)nameId))
                nameStrings[(int)nameId] = Encoding.BigEndianUnicode.GetString(bytes);
            Reader.__ne7f6c011776e8db7cd330b54().Position = position;
        }
    }

    internal void CreateFlags()
    {
        SeekToTable(TextLineFormatCollection.b("", 14));
        flags = new FontFlagsTable(Reader);
    }

    /// <summary>
    /// Needs metrics and os2 because their glyph-count fields are passed to CharacterMap; throws
    /// InvalidOperationException if either is null.
    /// </summary>
    internal void CreateCharacterMap()
    {
        if (metrics == null)
            throw new InvalidOperationException(TextLineFormatCollection.b("", 1));
        if (os2 == null)
            throw new InvalidOperationException(TextLineFormatCollection.b("", 1));
        SeekToTable(TextLineFormatCollection.b("", 1));
        characterMap = new CharacterMap(Reader, metrics.aqoo, os2.aouy);
    }

    internal void CreateKerning()
    {
        SeekToTable(TextLineFormatCollection.b("", 2));
        azwx = new SegmentTableReader(Reader);
    }

    /// <summary>
    /// Scans a version-0 table for a Windows-platform subtable with encoding 0 or 1 and format 4,
    /// and returns its absolute stream position. Returns -1 when none qualifies. Each record holds
    /// platform, encoding and a 32-bit offset from the table start.
    /// </summary>
    internal int FindGlyphOffset()
    {
        SeekToTable(TextLineFormatCollection.b("", 9));
        int tableStart = (int)Reader.__ne7f6c011776e8db7cd330b54().Position;
        ushort version = Reader.__n19581e27de7ced00ff1ce50b();
        if (version != 0)
            throw new InvalidOperationException(TextLineFormatCollection.b("", 9));
        ushort count = Reader.__n19581e27de7ced00ff1ce50b();
        for (int index = 0; index < count; ++index)
        {
            ushort platform = Reader.__n19581e27de7ced00ff1ce50b();
            ushort encoding = Reader.__n19581e27de7ced00ff1ce50b();
            int subtableOffset = Reader.__n4b227777d4dd1fc61c6f884f();
            if (platform != PlatformWindows)
                continue;
            if (encoding != EncodingUnicode && encoding != EncodingSymbol)
                continue;
            int position = (int)Reader.__ne7f6c011776e8db7cd330b54().Position;
            int subtableStart = tableStart + subtableOffset;
            Reader.__ne7f6c011776e8db7cd330b54().Position = subtableStart;
            ushort format = Reader.__n19581e27de7ced00ff1ce50b();
            if (format == 4)
                return subtableStart;
            // Restores the record-list position so the next record is read after a subtable that
            // is not format 4.
            Reader.__ne7f6c011776e8db7cd330b54().Position = position;
        }
        return -1;
    }

    /// <summary>
    /// Copies values from the parsed header, names, metrics and flags into a new FontFace. Family,
    /// subfamily and full name are required and throw if absent; the PostScript name may be null.
    /// </summary>
    internal FontFace BuildFont()
    {
        FontFace face = new FontFace();
        face.eky((int)header.awqf);
        face.ekv((int)header.awqg);
        face.ela((int)header.awqh);
        face.eku((int)header.awqi);
        face.eln((int)header.awqj);
        face.ekq(GetRequiredNameString(NameRecordId.FamilyName));
        face.eks(GetRequiredNameString(NameRecordId.SubfamilyName));
        face.eku(GetRequiredNameString(NameRecordId.FullName));
        face.ekp(GetNameString(NameRecordId.PostScriptName));
        face.elc((int)metrics.aqnz);
        // Stored as a positive magnitude whatever the sign of metrics.aqoa.
        face.ekp((int)Math.Abs(metrics.aqoa));
        face.ekq(face.elb() + face.eld() + metrics.aqob);
        // An angle in degrees from two metrics values. With aqoh = 1 and aqog = 4, atan2 gives
        // about 0.245 rad, about 14.04 degrees, stored as -14.04.
        face.eks((float)(-Math.Atan2(metrics.aqoh, metrics.aqog) * 180 / Math.PI));
        face.elo((int)metrics.aqoc);
        face.eku(header.awqe);
        face.ekw((int)flags.adqt);
        face.elb((int)flags.adqu);
        face.ekx((int)flags.adqm);
        face.ekt((int)flags.adqo);
        face.ekr((int)flags.adqq);
        face.elf((int)flags.adqs);
        face.eku(flags.adrr());
        face.elp((int)flags.adrn);
        face.eku(GetTableRecord(TextLineFormatCollection.b("", 6)));
        face.eks(GetTableRecord(TextLineFormatCollection.b("", 6)));
        face.ekq(header.awqn == 0);
        face.eku(azwx.LookupByName(characterMap, face.ekp()));
        face.eku(azwx);
        // The name table reader is sized one more than the number of entries in face.eky().
        face.eku(new FontNameTable(Reader, GetTableRecord(TextLineFormatCollection.b("", 6)), face.eky().Count + 1));
        face.eku(characterMap);
        TableRecord locations = GetTableRecord(TextLineFormatCollection.b("", 6));
        // Location data is loaded only when that table record exists.
        if (locations != null)
        {
            face.eks(true);
            Reader.__ne7f6c011776e8db7cd330b54().Position = locations.alkv;
            LocationTable locationTable = new LocationTable(Reader);
            face.eku(locationTable.almh());
        }
        // True when flags.adqk has the 4 bit set and the 8 bit clear: adqk = 4 gives true, and
        // adqk = 12 gives false.
        face.ekx((flags.adqk & 4) != 0 && (flags.adqk & 8) == 0);
        return face;
    }

    /// <summary>
    /// Moves the reader to a table's data. The tag must be present, because a missing tag gives a
    /// null record.
    /// </summary>
    internal void SeekToTable(string tag)
    {
        TableRecord record = GetTableRecord(tag);
        Reader.__ne7f6c011776e8db7cd330b54().Position = record.alkv;
    }

    /// <summary>
    /// The non-generic SortedList indexer yields null for an unknown key, so callers can use this
    /// method to test whether a table exists.
    /// </summary>
    internal TableRecord GetTableRecord(string tag)
    {
        TableRecord record = (TableRecord)TableDirectory[tag];
        if (record == null)
            return null;
        return record;
    }

    /// <summary>
    /// Returns the raw bytes of a table; the tag must be present.
    /// </summary>
    internal byte[] ReadTableBytes(string tag)
    {
        TableRecord record = GetTableRecord(tag);
        Reader.__ne7f6c011776e8db7cd330b54().Position = record.alkv;
        return Reader.__n6b86b273ff34fce19d6b804e(record.alkw);
    }

    internal string GetNameString(NameRecordId id)
    {
        return (string)nameStrings[(int)id];
    }

    /// <summary>
    /// Throws InvalidOperationException when no Windows en-US name record with this ID was read.
    /// </summary>
    internal string GetRequiredNameString(NameRecordId id)
    {
        string value = GetNameString(id);
        if (value == null)
            throw new InvalidOperationException(TextLineFormatCollection.b("", 7));
        return value;
    }

    /// <summary>
    /// Directory writer for the base table set only. It uses the same header fields and
    /// search-field formula as WriteOffsetTable and writes records in tableTags order for the tags
    /// present. Returns where table data starts.
    /// </summary>
    internal int WriteTableHeader()
    {
        TableRecord record = null;
        writer.__n4b227777d4dd1fc61c6f884f(65536);
        ArrayList records = new ArrayList();
        CollectTableRecords(tableTags, records);
        int count = records.Count;
        writer.__n6b86b273ff34fce19d6b804e(count);
        int selector = entrySelectors[count];
        int searchRange = (1 << selector) * 16;
        writer.__n6b86b273ff34fce19d6b804e(searchRange);
        writer.__n6b86b273ff34fce19d6b804e(selector);
        int rangeShift = count * 16 - searchRange;
        writer.__n6b86b273ff34fce19d6b804e(rangeShift);
        int dataStart = (int)writer.__n6b86b273ff34fce19d6b804e().Position + count * 16;
        for (int index = 0; index < tableTags.Length; ++index)
        {
            record = GetTableRecord(tableTags[index]);
            if (record == null)
                continue;
            record.alkx(writer);
        }
        return dataStart;
    }

    /// <summary>
    /// Base-table counterpart of WriteTableData: copies unchanged source tables and appends the
    /// rebuilt metrics, os2, per-glyph metrics, glyph and location data.
    /// </summary>
    internal void WriteFontTableSet()
    {
        CopyTable(TextLineFormatCollection.b("", 17));
        AppendTable(TextLineFormatCollection.b("", 17), metrics.aqop());
        AppendTable(TextLineFormatCollection.b("", 17), os2.aovm());
        AppendTable(TextLineFormatCollection.b("", 17), metricsStream);
        CopyTable(TextLineFormatCollection.b("", 17));
        CopyTable(TextLineFormatCollection.b("", 17));
        CopyTable(TextLineFormatCollection.b("", 17));
        AppendTable(TextLineFormatCollection.b("", 17), glyphStream);
        AppendTable(TextLineFormatCollection.b("", 17), locationStream);
    }

    /// <summary>
    /// Points the tag's record at the current output position, writes the stream's bytes, and
    /// stores their checksum and length in the record. GetBuffer can return more than the stream
    /// holds, so only the first Length bytes are written and checksummed.
    /// </summary>
    internal void AppendTable(string tag, MemoryStream data)
    {
        TableRecord record = GetTableRecord(tag);
        record.alkv = (int)writer.__n6b86b273ff34fce19d6b804e().Position;
        writer.__n6b86b273ff34fce19d6b804e(data.GetBuffer(), 0, (int)data.Length);
        record.alku = TableRecord.alkx(data.GetBuffer(), 0, (int)data.Length);
        record.alkw = (int)data.Length;
        UpdateChecksum();
    }

    /// <summary>
    /// Copies a source table unchanged to the output and moves its record to the new position,
    /// keeping its length and checksum. Any exception, including an absent tag, is caught and the
    /// table is skipped.
    /// </summary>
    internal void CopyTable(string tag)
    {
        try
        {
            TableRecord record = GetTableRecord(tag);
            Reader.__ne7f6c011776e8db7cd330b54().Position = record.alkv;
            byte[] data = Reader.__n6b86b273ff34fce19d6b804e(record.alkw);
            record.alkv = (int)writer.__n6b86b273ff34fce19d6b804e().Position;
            writer.__n6b86b273ff34fce19d6b804e(data, 0, data.Length);
            UpdateChecksum();
        }
        catch
        { return; }
        return;
    }

    /// <summary>
    /// Applies the FontStreamUtility step, with argument 4, to the output stream after each table
    /// is written.
    /// </summary>
    internal void UpdateChecksum()
    {
        FontStreamUtility.__n6b86b273ff34fce19d6b804e(writer.__n6b86b273ff34fce19d6b804e(), 4);
    }

    /// <summary>
    /// Reads the member count of a collection: it skips 8 bytes and returns the next 4-byte value.
    /// This leaves the reader at the offset list at byte 12.
    /// </summary>
    internal uint ReadOffset(FontDataReader reader)
    {
        reader.__n6b86b273ff34fce19d6b804e(8);
        return reader.__nd4735e3a265e16eee03f5971();
    }

    /// <summary>
    /// Reads the names of one font file, or of every member in a collection. Returns index keys
    /// joining the en-US family name, a separator string and each language's subfamily name. It
    /// also records every other-language family name under the en-US family in familyAliases, and
    /// for single fonts it updates FontMatchInfo.
    /// </summary>
    internal ArrayList CollectFontFiles(string path)
    {
        ArrayList entries = new ArrayList();
        currentFontPath = path;
        string lastName = "";
        string familyName = "";
        Stream stream = File.OpenRead(path);
        using (stream)
        {
            Reader = new FontDataReader(stream);
            Hashtable lookup = null;
            string extension = Path.GetExtension(path).ToLower();
            if (extension == TextLineFormatCollection.b("", 8))
            {
                uint count = ReadOffset(Reader);
                for (uint index = 0; index < count; ++index)
                {
                    long offset = 12 + index * 4;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = Reader.__nd4735e3a265e16eee03f5971();
                    stream.Seek(offset, SeekOrigin.Begin);
                    ReadTableDirectory();
                    CreateHeader();
                    lookup = ReadLookupTables();
                    if (lookup.ContainsKey((ushort)LanguageEnglishUs))
                        familyName = (string)((Hashtable)lookup[(ushort)LanguageEnglishUs])[1];

                    foreach (Hashtable names in lookup.Values)
                    {
                        string name = "";
                        if (names[1] != null)
                            name = (string)names[1];
                        // Skips empty names and a name equal to the previous one, so languages
                        // that share a family name yield one key.
                        if (name.Length <= 0 || lastName.Equals(name))
                            continue;
                        if (!familyAliases.ContainsKey(familyName))
                            familyAliases.Add(familyName, new Hashtable());
                        Hashtable aliases = (Hashtable)familyAliases[familyName];
                        if (!familyName.Equals(name))
                            aliases[name] = 0;
                        lastName = name;
                        entries.Add(familyName + TextLineFormatCollection.b("", 8) + names[2]);
                    }
                }
            }
            else if (extension == TextLineFormatCollection.b("", 8) || extension == TextLineFormatCollection.b("", 8))
            {
                ReadTableDirectory();
                CreateHeader();
                lookup = ReadLookupTables();
                if (lookup.ContainsKey((ushort)LanguageEnglishUs))
                {
                    familyName = (string)((Hashtable)lookup[(ushort)LanguageEnglishUs])[1];
                    try
                    {
                        // Keeps the largest file seen so far whose en-US subfamily, lowercased,
                        // equals a fixed string. Any failure here, such as a missing subfamily
                        // string, is ignored.
                        if (FontMatchInfo.gqk < stream.Length)
                        {
                            Hashtable english = (Hashtable)lookup[(ushort)LanguageEnglishUs];
                            if (((string)english[2]).ToLower() == TextLineFormatCollection.b("", 8))
                            {
                                FontMatchInfo.gqi = (string)english[1];
                                FontMatchInfo.gqk = stream.Length;
                                FontMatchInfo.gqj = (string)english[2];
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                foreach (Hashtable names in lookup.Values)
                {
                    string name = "";
                    if (names[1] != null)
                        name = (string)names[1];
                    if (name.Length <= 0 || lastName.Equals(name))
                        continue;
                    if (!familyAliases.ContainsKey(familyName))
                        familyAliases.Add(familyName, new Hashtable());
                    Hashtable aliases = (Hashtable)familyAliases[familyName];
                    if (!familyName.Equals(name))
                        aliases[name] = 0;
                    lastName = name;
                    entries.Add(familyName + TextLineFormatCollection.b("", 8) + names[2]);
                }
            }
        }
        return entries;
    }

    /// <summary>
    /// On Windows, fills the index from three sources in order: configured directories, user font
    /// files, then the fonts registry key. A key already in the index is not replaced, so earlier
    /// sources take precedence.
    /// </summary>
    internal void LoadSystemFonts()
    {
        string currentFile = "";
        if (FontDirectories.Count != 0)
        {
            foreach (string directory in FontDirectories)
            {
                // One try covers a whole directory, so a file that throws ends that directory's
                // scan.
                try
                {
                    string[] files = Directory.GetFiles(directory);
                    for (int index = 0; index < files.Length; ++index)
                    {
                        string file = files[index];
                        currentFile = file;
                        ArrayList names = CollectFontFiles(file);
                        foreach (object name in names)
                        {
                            if (name == null) continue;
                            if (fontFiles.ContainsKey((string)name)) continue;
                            fontFiles[(string)name] = file;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        if (UserFontDirectories.Count > 0)
        {
            try
            {
                foreach (string fontFile in UserFontDirectories)
                {
                    currentFile = fontFile;
                    ArrayList names = CollectFontFiles(fontFile);
                    foreach (object name in names)
                    {
                        if (name == null) continue;
                        if (fontFiles.ContainsKey((string)name)) continue;
                        fontFiles[(string)name] = fontFile;
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors on user font files are not swallowed; they surface as an AppException
                // naming the file and giving the stack trace.
                throw new Spire.Presentation.AppException(TextLineFormatCollection.b("", 10) + currentFile + TextLineFormatCollection.b("", 10) + exception.StackTrace);
            }
        }
        try
        {
            // The fonts folder is taken under the parent of the system directory. Registry values
            // are file names combined with it, and an absolute value replaces the folder in
            // Path.Combine.
            string windowsDirectory = Path.GetDirectoryName(Environment.SystemDirectory);
            string fontsDirectory = Path.Combine(windowsDirectory, TextLineFormatCollection.b("", 10));
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(TextLineFormatCollection.b("", 10), false))
            {
                // If the registry key is absent, the scan ends quietly.
                if (key == null)
                    return;
                string[] valueNames = key.GetValueNames();
                for (int index = 0; index < valueNames.Length; ++index)
                {
                    string fontPath = Path.Combine(fontsDirectory, (string)key.GetValue(valueNames[index]));
                    ArrayList names = CollectFontFiles(fontPath);
                    foreach (object name in names)
                    {
                        if (name == null) continue;
                        if (fontFiles.ContainsKey((string)name)) continue;
                        fontFiles[(string)name] = fontPath;
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Maps a requested name to a registered family. NUL characters are trimmed, the cache is
    /// tried, then each registered family is compared case-insensitively and then checked for an
    /// exact alias match. Only successful results are cached, and an unresolved name comes back
    /// trimmed. Hashtable enumeration decides which family wins when a name sits in several alias
    /// sets.
    /// </summary>
    internal static string ResolveFamilyName(string familyName)
    {
        lock (familyNameCache)
        {
            familyName = familyName.Trim('\0');
            string resolved = (string)familyNameCache[familyName];
            if (resolved != null)
                return resolved;

            foreach (string family in familyAliases.Keys)
            {
                if (family.ToLower().Equals(familyName.ToLower()))
                {
                    resolved = family;
                    break;
                }
                Hashtable aliases = (Hashtable)familyAliases[family];
                if (aliases.Count == 0)
                    continue;
                if (!aliases.Contains(familyName))
                    continue;
                resolved = family;
                break;
            }

            if (resolved == null || resolved.Length <= 0)
                return familyName;
            familyNameCache[familyName] = resolved;
            return resolved;
        }
    }

    /// <summary>
    /// Directory-only indexing, used when no usable system directory exists. It reads configured
    /// directories, user files and a fixed directory, skipping files or directories that fail.
    /// Entries from the fixed directory overwrite existing keys instead of being skipped.
    /// </summary>
    internal void LoadFontDirectories()
    {
        if (FontDirectories.Count != 0)
        {
            foreach (string directory in FontDirectories)
            {
                try
                {
                    string[] files = Directory.GetFiles(directory);
                    for (int index = 0; index < files.Length; ++index)
                    {
                        string file = files[index];
                        ArrayList names = CollectFontFiles(file);
                        foreach (object name in names)
                        {
                            if (name == null) continue;
                            if (fontFiles.ContainsKey((string)name)) continue;
                            fontFiles[(string)name] = file;
                        }
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }
        }
        if (UserFontDirectories.Count > 0)
        {
            foreach (string fontFile in UserFontDirectories)
            {
                try
                {
                    ArrayList names = CollectFontFiles(fontFile);
                    foreach (object name in names)
                    {
                        if (name == null) continue;
                        if (fontFiles.ContainsKey((string)name)) continue;
                        fontFiles[(string)name] = fontFile;
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }
        }
        try
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(TextLineFormatCollection.b("", 4));
            FileInfo[] files = directoryInfo.GetFiles();
            for (int index = 0; index < files.Length; ++index)
            {
                string filePath = files[index].FullName;
                ArrayList names = CollectFontFiles(filePath);
                foreach (object name in names)
                    fontFiles[(string)name] = filePath;
            }
        }
        catch (Exception)
        {
            return;
        }
    }

    private GlyphMap defaultGlyphMap = new GlyphMap();

    /// <summary>
    /// Under a lock on fontFiles, fills the shared index when reload is true or the index is empty.
    /// A SystemDirectory of at least two characters selects LoadSystemFonts, otherwise
    /// LoadFontDirectories. reload does not clear existing keys, so first-wins sources keep their
    /// earlier entries.
    /// </summary>
    internal FontLoader(bool reload)
    {
        lock (fontFiles)
        {
            if (reload || fontFiles.Count == 0)
            {
                int length = 0;
                try
                {
                    length = Environment.SystemDirectory.Length;
                }
                catch
                {
                }
                if (length >= 2)
                    LoadSystemFonts();
                else
                    LoadFontDirectories();
            }
        }
    }

    /// <summary>
    /// True when the face loaded for familyName is the resolved family itself, not the fallback,
    /// and covers every character of text except CR and LF. Empty text gives true once the family
    /// check passes.
    /// </summary>
    internal static bool MatchesFontFamily(string familyName, FontStyle style, string text)
    {
        FontFace face = LoadFont(familyName, style, false);
        if (face.ekp() != ResolveFamilyName(familyName)) return false;
        for (int index = 0; index < text.Length; ++index)
        {
            if (text[index] == '\r' || text[index] == '\n') continue;
            if (!face.eky().ContainsKey(text[index]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Initializes the lists and caches before any member runs. tableTags holds 9 tags and
    /// extraTableTags 4, so an extended write has at most 13 records, within the range of
    /// entrySelectors.
    /// </summary>
    static FontLoader()
    {
        FontDirectories = new ArrayList();
        UserFontDirectories = new ArrayList();
        familyNameCache = HashtableFactory.__n5feceb66ffc86f38d952786c() as Hashtable;
        familyAliases = HashtableFactory.__n5feceb66ffc86f38d952786c() as Hashtable;
        reservedCache = HashtableFactory.__n5feceb66ffc86f38d952786c() as Hashtable;
        fontFiles = HashtableFactory.__n5feceb66ffc86f38d952786c() as Hashtable;
        faceCache = HashtableFactory.__n5feceb66ffc86f38d952786c() as Hashtable;
        familyCache = HashtableFactory.__n5feceb66ffc86f38d952786c() as Hashtable;
        tableTags = new string[] { TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18) };
        extraTableTags = new string[] { TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18), TextLineFormatCollection.b("", 18) };
        entrySelectors = new int[] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
        DefaultSource = null;
    }
}

/*
 * Locates, parses and rewrites fonts stored in the OpenType-style table layout, covering both
 * single files and collections whose members start at offsets listed in a header. The constructor
 * fills the static fontFiles map by scanning configured folders, configured files and a system
 * source, with CollectFiles turning each file into family keys and alias names. ResolveFontName,
 * LoadStyle and OpenFont then turn a requested family into cached FontFace objects, which
 * ReadDocument builds. Parsing has a fixed order: the stream must sit at a font's start for
 * ReadDirectory, and every later reader seeks through the table offsets it stored. WriteDocument
 * and the SaveTo methods reparse the source, rebuild glyph-dependent tables through
 * BinaryDocumentWriter, and write the directory twice so it can hold the final offsets.
 */
using System;
using Spire.Presentation;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Spire.Presentation.Collections;

internal partial class CompoundFile
{
    /// <summary>
    /// Platform, encoding and language IDs that the name readers and ReadSectorIndex compare each
    /// record against; records with other IDs are skipped.
    /// </summary>
    private const int PlatformWindows = 3;

    private const int EncodingSymbol = 0;

    private const int EncodingUnicode = 1;

    private const int LanguageEnglishUS = 1033;

    /// <summary>
    /// Entries are treated as folders: LoadFontCache and ScanFontFolders list the files inside each
    /// one.
    /// </summary>
    internal static ArrayList FilePaths;

    /// <summary>
    /// Entries are treated as individual font files and passed straight to CollectFiles.
    /// </summary>
    internal static ArrayList FolderPaths;

    private static string currentFile;

    /// <summary>
    /// Reader over the file being parsed. Each public read or write method replaces it with a
    /// reader on its own stream, and every Read helper moves its Position.
    /// </summary>
    internal RecordReader Reader;

    /// <summary>
    /// Table records of the current font keyed by tag, filled by ReadDirectory. Header2.height
    /// holds a table's byte offset, depth its length and width its checksum, as WriteEntry shows.
    /// </summary>
    public SortedList Directory;

    /// <summary>
    /// Filled by ReadHeader; its Scale decides the flag given to BinaryDocumentWriter, and its
    /// fields feed BuildStyleEntry.
    /// </summary>
    private AnimationEffectRecord headerRecord;

    /// <summary>
    /// value16, together with documentInfo.dje, holds the counts InitializeSummary passes to
    /// EntryTable; the write paths overwrite both with the rebuilt count.
    /// </summary>
    private MetaRecord metaRecord;

    private DocumentInfo documentInfo;

    /// <summary>
    /// Maps int name IDs to strings for Windows-platform, English (US) records only. ReadFileLayout
    /// fills it, and the first record for an ID wins.
    /// </summary>
    private Hashtable names;

    /// <summary>
    /// Filled by ReadFontInfo; GetOrCreateStyle hands it to the new face and BuildStyleEntry reads
    /// its fields.
    /// </summary>
    private FileLayout fileLayout;

    private EntryTable entryTable;

    private LzwRecord lzwRecord;

    /// <summary>
    /// Tables rebuilt by BinaryDocumentWriter for the chosen characters. WriteTables or
    /// WriteProperties writes them in place of the source tables.
    /// </summary>
    private MemoryStream textStream;

    private MemoryStream pictureStream;

    private MemoryStream shapeStream;

    /// <summary>
    /// Cache from a trimmed requested name to the family ResolveFontName found for it; names that
    /// match no family are not cached.
    /// </summary>
    private static Hashtable resolvedNames;

    /// <summary>
    /// Maps each family name (entry 1 of the English US set) to a Hashtable whose keys are that
    /// family's names in other languages. Every value stored is 0, so only key membership matters.
    /// </summary>
    private static Hashtable familyAliases;

    private static Hashtable styleTable;

    /// <summary>
    /// Maps keys built by CollectFiles (family name, a fixed string and entry 2) to the path of the
    /// file they came from. The constructor fills it while holding a lock on it.
    /// </summary>
    private static readonly Hashtable fontFiles;

    /// <summary>
    /// Parsed faces keyed by the plain concatenation of path and family name.
    /// </summary>
    private static readonly Hashtable faceCache;

    /// <summary>
    /// Maps a family name to its FontFamily2, so OpenFont's walk over fontFiles runs once per name.
    /// </summary>
    private static readonly Hashtable familyCache;

    /// <summary>
    /// Tags copied or rewritten in every output; CollectEntries keeps only those present in
    /// Directory.
    /// </summary>
    private static readonly string[] requiredTables;

    /// <summary>
    /// Extra tags that go into the directory and the table data only when subsetting.
    /// </summary>
    private static readonly string[] optionalTables;

    /// <summary>
    /// Lookup for the directory's selector field, indexed by table count.
    /// </summary>
    private static readonly int[] entrySelectors;

    /// <summary>
    /// Output writer created by WriteFontFile or the SaveTo methods; WriteEntry, CopyEntry and
    /// FlushWriter all write through it.
    /// </summary>
    private RecordWriter writer;

    internal static Archive defaultLayout;

    /// <summary>
    /// Returns an empty string when FilePaths is empty, otherwise its first entry.
    /// </summary>
    internal static string GetCurrentPath()
    {
        if (FilePaths.Count == 0)
        {
            return "";
        }
        return (string)FilePaths[0];
    }

    /// <summary>
    /// Replaces the whole list rather than appending, so the next scan sees this single folder
    /// only.
    /// </summary>
    internal static void SetCurrentPath(string path)
    {
        FilePaths = new ArrayList();
        FilePaths.Add(path);
    }

    /// <summary>
    /// True only when a first entry exists and is non-empty; both null and "" give false.
    /// </summary>
    internal static bool HasCurrentPath()
    {
        if (GetCurrentPath() != null)
        {
            return GetCurrentPath().Length > 0;
        }
        return false;
    }

    /// <summary>
    /// Looks the family up in familyCache under its lock and builds it with OpenFont on a miss. The
    /// face matching style is then picked outside the lock. A family with no loadable faces is
    /// still cached, so later calls do not walk the files again.
    /// </summary>
    internal static FontFace LoadStyle(string familyName, FontStyle style, bool exactMatch)
    {
        FontFamily2 family;
        lock (familyCache)
        {
            family = (FontFamily2)familyCache[familyName];
            if (family == null)
            {
                family = OpenFont(familyName);
                if (family == null)
                {
                    return null;
                }
                familyCache[familyName] = family;
            }
        }
        return family.FindFace(style, exactMatch);
    }

    /// <summary>
    /// Names that start with a fixed prefix are replaced by a fixed name, aliases are mapped
    /// through ResolveFontName, and the style is loaded. An exception on that path, or a null face,
    /// falls back to loading a fixed default family with the same style and exactness.
    /// </summary>
    internal static FontFace ResolveStyle(string familyName, FontStyle style, bool exactMatch)
    {
        FontFace face = null;
        try
        {
            if (familyName.StartsWith(AnimationEffectCollection.b("", 4)))
            {
                familyName = AnimationEffectCollection.b("", 4);
            }
            face = LoadStyle(ResolveFontName(familyName), style, exactMatch);
        }
        catch
        {
            face = LoadStyle(AnimationEffectCollection.b("", 4), style, exactMatch);
        }
        if (face != null)
        {
            return face;
        }
        return LoadStyle(AnimationEffectCollection.b("", 4), style, exactMatch);
    }

    /// <summary>
    /// On a cache miss ReadDocument must run first, because it fills fileLayout, which is then
    /// handed to the new face before caching. The lock covers the whole parse, so concurrent
    /// callers for the same key wait instead of parsing the file twice.
    /// </summary>
    internal FontFace GetOrCreateStyle(string path, string familyName)
    {
        lock (faceCache)
        {
            FontFace face = (FontFace)faceCache[path + familyName];
            if (face != null)
            {
                return face;
            }
            face = ReadDocument(path, familyName);
            face.aafr(path);
            face.aaft(fileLayout);
            faceCache.Add(path + familyName, face);
            return face;
        }
    }

    /// <summary>
    /// Parses one font and returns its face. For a collection, chosen by file extension, each
    /// member is probed by reading its directory and its names in every language. The first member
    /// whose entry 4 equals familyName in any language is parsed fully. The full parse keeps a
    /// fixed order, because InitializeSummary needs the two records read just before it.
    /// </summary>
    internal FontFace ReadDocument(string path, string familyName)
    {
        long offset = 0L;
        currentFile = path;
        using (FileStream fileStream = File.OpenRead(path))
        {
            Reader = new RecordReader(fileStream);
            if (path.ToLower().EndsWith(AnimationEffectCollection.b("", 3)))
            {
                // ReadSectorOffset returns the member count. Member start offsets sit in 4-byte
                // slots from byte 12, so member 2's slot is at 12 + 2 * 4 = 20.
                uint count = ReadSectorOffset(Reader);
                for (uint index = 0u; index < count; index++)
                {
                    offset = 12u + index * 4u;
                    fileStream.Seek(offset, SeekOrigin.Begin);
                    // offset now holds this member's own start, which is where ReadDirectory needs
                    // the stream to be.
                    offset = Reader.__n7902699be42c8a8e46fbbb45();
                    fileStream.Seek(offset, SeekOrigin.Begin);
                    ReadDirectory();
                    ReadHeader();
                    // Probing needs only names. The map is keyed by language, and each inner map
                    // uses int name IDs.
                    Hashtable languages = ReadProperties();
                    foreach (Hashtable entries in languages.Values)
                    {
                        if (((string)entries[4]).Equals(familyName))
                        {
                            // ReadProperties moved the stream, so it goes back to the member's
                            // start before the directory is read again for the full parse.
                            fileStream.Seek(offset, SeekOrigin.Begin);
                            ReadDirectory();
                            ReadHeader();
                            ReadFileLayout();
                            ReadFontInfo();
                            ReadPropertyInfo();
                            ReadDocumentInfo();
                            InitializeSummary();
                            ReadTextCollection();
                            return BuildStyleEntry();
                        }
                    }
                }
            }
            // For a single font offset is 0. For a collection with no matching member, offset
            // still holds the last member's start, so that member is the one parsed here.
            fileStream.Seek(offset, SeekOrigin.Begin);
            ReadDirectory();
            ReadHeader();
            ReadFileLayout();
            ReadFontInfo();
            ReadPropertyInfo();
            ReadDocumentInfo();
            InitializeSummary();
            ReadTextCollection();
            return BuildStyleEntry();
        }
    }

    /// <summary>
    /// Walks each segment's start and end codes; the segment count is half of slb. Every code in
    /// the inclusive range is mapped through face.aafs().kes, and the code is recorded against
    /// mapping.iof() in a new map. With slb = 6 there are 3 segments, and a segment from 65 to 67
    /// adds codes 65, 66 and 67.
    /// </summary>
    internal CharacterMap BuildCharacterMap(FontFace face)
    {
        CharacterMap map = new CharacterMap();
        int segmentCount = face.aagk().slb / 2;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            int first = face.aagk().slg[segment];
            int last = face.aagk().slf[segment];
            for (int code = first; code <= last; code++)
            {
                char c = (char)code;
                CharMapping mapping = face.aafs().kes(c);
                map.ion((int)c, mapping.iof());
            }
        }
        return map;
    }

    /// <summary>
    /// Writes a font rebuilt for usedCharacters to output. It first locates the collection member
    /// whose English name entry 4 equals face.aafi(), or uses offset 0. It then either hands the
    /// source off whole, or parses the tables and lets BinaryDocumentWriter rebuild the
    /// glyph-dependent streams before writing through WriteFontFile. With subset set, two extra
    /// tables are parsed and re-encoded, and the optional tags are written as well.
    /// </summary>
    internal void WriteDocument(FontFace face, CharacterMap glyphMap, CharacterMap usedCharacters, Stream output, bool subset, bool embedWhole)
    {
        if (face == null)
        {
            throw new ArgumentNullException(AnimationEffectCollection.b("", 1));
        }
        if (usedCharacters == null)
        {
            throw new ArgumentNullException(AnimationEffectCollection.b("", 1));
        }
        if (output == null)
        {
            throw new ArgumentNullException(AnimationEffectCollection.b("", 1));
        }
        using (Stream stream = File.OpenRead(face.aafq()))
        {
            Reader = new RecordReader(stream);
            long offset = 0L;
            if (face.aafq().ToLower().EndsWith(AnimationEffectCollection.b("", 1)))
            {
                // Unlike ReadDocument, matching here uses ReadFileLayout's English (US) names. The
                // loop breaks with offset on the matching member; without a match offset is the
                // last member's start.
                uint count = ReadSectorOffset(Reader);
                for (uint index = 0u; index < count; index++)
                {
                    offset = 12u + index * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = Reader.__n7902699be42c8a8e46fbbb45();
                    stream.Seek(offset, SeekOrigin.Begin);
                    ReadDirectory();
                    ReadHeader();
                    ReadFileLayout();
                    if (((string)names[4]).Equals(face.aafi()))
                    {
                        break;
                    }
                }
            }
            stream.Seek(offset, SeekOrigin.Begin);
            ReadDirectory();
            // On this path the source path and the output stream go to a helper, and the method
            // returns before any table beyond the directory is parsed.
            if (embedWhole || face.aagj())
            {
                FlagDecoder.__n5feceb66ffc86f38d952786c(face.aafq(), output);
                return;
            }
            ReadHeader();
            ReadPropertyInfo();
            ReadDocumentInfo();
            InitializeSummary();
            if (subset)
            {
                ReadTextCollection();
                ReadLzwRecord();
            }
            // The flag passed to BinaryDocumentWriter is true exactly when the header's Scale is
            // 0.
            bool scaled = headerRecord.Scale == 0;
            BinaryDocumentWriter documentWriter = new BinaryDocumentWriter(Reader, scaled, entryTable);
            ushort glyphCount = (ushort)documentWriter.AppendRecord(FindEntry(AnimationEffectCollection.b("", 1)), FindEntry(AnimationEffectCollection.b("", 1)), usedCharacters);
            // The writer's returned count must equal usedCharacters.ioq(). On a mismatch the
            // method throws before anything reaches output.
            if (glyphCount != usedCharacters.ioq())
            {
                throw new InvalidOperationException(AnimationEffectCollection.b("", 1));
            }
            textStream = documentWriter.TextStream();
            pictureStream = documentWriter.PictureStream();
            shapeStream = documentWriter.ShapeStream();
            // The count is stored in both records, so the records serialized by WriteTables agree
            // with the rebuilt streams.
            documentInfo.dje = glyphCount;
            metaRecord.value16 = glyphCount;
            if (subset)
            {
                // Subsetting also rebuilds the structures loaded by ReadTextCollection and
                // ReadLzwRecord, which is why those two are read only when subset is set.
                hne.InitializeTables(glyphMap);
                lzwRecord.Encode(usedCharacters);
            }
            WriteFontFile(subset, output);
        }
    }

    /// <summary>
    /// Builds the shape table for usedCharacters and glyphCount without writing any output. For a
    /// collection, members are probed by their names in every language, as in ReadDocument, and
    /// null is returned if no member has entry 4 equal to face.aafi(); a single font is read from
    /// offset 0. Only the directory and header are parsed. entryTable is passed as it currently
    /// stands, because this method does not rebuild it.
    /// </summary>
    internal Hashtable ReadDirectoryTable(FontFace face, CharacterMap usedCharacters, int glyphCount)
    {
        if (face == null)
        {
            throw new ArgumentNullException(AnimationEffectCollection.b("", 18));
        }
        if (usedCharacters == null)
        {
            throw new ArgumentNullException(AnimationEffectCollection.b("", 18));
        }
        long offset = 0L;
        using (Stream stream = File.OpenRead(face.aafq()))
        {
            Reader = new RecordReader(stream);
            if (face.aafq().ToLower().EndsWith(AnimationEffectCollection.b("", 18)))
            {
                uint count = ReadSectorOffset(Reader);
                for (uint index = 0u; index < count; index++)
                {
                    offset = 12u + index * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = Reader.__n7902699be42c8a8e46fbbb45();
                    stream.Seek(offset, SeekOrigin.Begin);
                    ReadDirectory();
                    ReadHeader();
                    Hashtable languages = ReadProperties();
                    foreach (Hashtable entries in languages.Values)
                    {
                        if (((string)entries[4]).Equals(face.aafi()))
                        {
                            stream.Seek(offset, SeekOrigin.Begin);
                            ReadDirectory();
                            ReadHeader();
                            bool scaled = headerRecord.Scale == 0;
                            BinaryDocumentWriter documentWriter = new BinaryDocumentWriter(Reader, scaled, entryTable);
                            return documentWriter.BuildShapeTable(FindEntry(AnimationEffectCollection.b("", 18)), FindEntry(AnimationEffectCollection.b("", 18)), usedCharacters, glyphCount);
                        }
                    }
                }
                return null;
            }
            offset = 0L;
            stream.Seek(offset, SeekOrigin.Begin);
            ReadDirectory();
            ReadHeader();
            bool isScaled = headerRecord.Scale == 0;
            BinaryDocumentWriter tableWriter = new BinaryDocumentWriter(Reader, isScaled, entryTable);
            return tableWriter.BuildShapeTable(FindEntry(AnimationEffectCollection.b("", 18)), FindEntry(AnimationEffectCollection.b("", 18)), usedCharacters, glyphCount);
        }
    }

    /// <summary>
    /// Locates the member and parses it as WriteDocument does, but without the subset branches, so
    /// the output holds the required tags only. The directory is written once to reserve space and
    /// to learn where the table data begins. The tables are then written from there, updating each
    /// entry's offset, and the directory is written again at position 0 with the final values.
    /// </summary>
    internal void SaveToStream(FontFace face, CharacterMap usedCharacters, Stream output, bool subset, bool embedWhole)
    {
        if (face == null)
        {
            throw new ArgumentNullException(AnimationEffectCollection.b("", 19));
        }
        if (usedCharacters == null)
        {
            throw new ArgumentNullException(AnimationEffectCollection.b("", 19));
        }
        if (output == null)
        {
            throw new ArgumentNullException(AnimationEffectCollection.b("", 19));
        }
        using (Stream stream = File.OpenRead(face.aafq()))
        {
            Reader = new RecordReader(stream);
            long offset = 0L;
            if (face.aafq().ToLower().EndsWith(AnimationEffectCollection.b("", 19)))
            {
                uint count = ReadSectorOffset(Reader);
                for (uint index = 0u; index < count; index++)
                {
                    offset = 12u + index * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = Reader.__n7902699be42c8a8e46fbbb45();
                    stream.Seek(offset, SeekOrigin.Begin);
                    ReadDirectory();
                    ReadHeader();
                    ReadFileLayout();
                    if (((string)names[4]).Equals(face.aafi()))
                    {
                        break;
                    }
                }
            }
            stream.Seek(offset, SeekOrigin.Begin);
            ReadDirectory();
            ReadHeader();
            ReadPropertyInfo();
            ReadDocumentInfo();
            InitializeSummary();
            bool scaled = headerRecord.Scale == 0;
            BinaryDocumentWriter documentWriter = new BinaryDocumentWriter(Reader, scaled, entryTable);
            ushort glyphCount = (ushort)documentWriter.AppendRecord(FindEntry(AnimationEffectCollection.b("", 19)), FindEntry(AnimationEffectCollection.b("", 19)), usedCharacters);
            textStream = documentWriter.TextStream();
            pictureStream = documentWriter.PictureStream();
            shapeStream = documentWriter.ShapeStream();
            documentInfo.dje = glyphCount;
            metaRecord.value16 = glyphCount;
            writer = new RecordWriter(output);
            // First pass: dataStart is the byte just past the directory, and the directory bytes
            // written here are placeholders that get overwritten below.
            int dataStart = WriteSectorTable();
            writer.__n6b86b273ff34fce19d6b804e().Position = (long)dataStart;
            WriteProperties();
            writer.__n6b86b273ff34fce19d6b804e().Position = 0L;
            // The second pass writes the same Header2 objects, which now carry the offsets set by
            // WriteEntry and CopyEntry, plus the lengths and checksums set by WriteEntry.
            WriteSectorTable();
        }
    }

    /// <summary>
    /// Follows the same flow as SaveToStream, except that the source path and the member name come
    /// from FontHandle accessors instead of a FontFace.
    /// </summary>
    internal void SaveToStorage(FontHandle font, CharacterMap usedCharacters, Stream output, bool subset, bool embedWhole)
    {
        if ((object)font == null)
        {
            throw new ArgumentNullException(AnimationEffectCollection.b("", 17));
        }
        if (usedCharacters == null)
        {
            throw new ArgumentNullException(AnimationEffectCollection.b("", 17));
        }
        if (output == null)
        {
            throw new ArgumentNullException(AnimationEffectCollection.b("", 17));
        }
        using (Stream stream = File.OpenRead(font.__n71ee45a3c0db9a9865f7313d()))
        {
            Reader = new RecordReader(stream);
            long offset = 0L;
            if (font.__n71ee45a3c0db9a9865f7313d().ToLower().EndsWith(AnimationEffectCollection.b("", 17)))
            {
                uint count = ReadSectorOffset(Reader);
                for (uint index = 0u; index < count; index++)
                {
                    offset = 12u + index * 4u;
                    stream.Seek(offset, SeekOrigin.Begin);
                    offset = Reader.__n7902699be42c8a8e46fbbb45();
                    stream.Seek(offset, SeekOrigin.Begin);
                    ReadDirectory();
                    ReadHeader();
                    ReadFileLayout();
                    if (((string)names[4]).Equals(font.__nc837649cce43f2729138e72c()))
                    {
                        break;
                    }
                }
            }
            stream.Seek(offset, SeekOrigin.Begin);
            ReadDirectory();
            ReadHeader();
            ReadPropertyInfo();
            ReadDocumentInfo();
            InitializeSummary();
            bool scaled = headerRecord.Scale == 0;
            BinaryDocumentWriter documentWriter = new BinaryDocumentWriter(Reader, scaled, entryTable);
            ushort glyphCount = (ushort)documentWriter.AppendRecord(FindEntry(AnimationEffectCollection.b("", 17)), FindEntry(AnimationEffectCollection.b("", 17)), usedCharacters);
            textStream = documentWriter.TextStream();
            pictureStream = documentWriter.PictureStream();
            shapeStream = documentWriter.ShapeStream();
            documentInfo.dje = glyphCount;
            metaRecord.value16 = glyphCount;
            writer = new RecordWriter(output);
            int dataStart = WriteSectorTable();
            writer.__n6b86b273ff34fce19d6b804e().Position = (long)dataStart;
            WriteProperties();
            writer.__n6b86b273ff34fce19d6b804e().Position = 0L;
            WriteSectorTable();
        }
    }

    /// <summary>
    /// The directory goes out first only so dataStart is known; the tables follow from there, and
    /// rewinding to 0 rewrites the directory with the entries the table writes updated. Both
    /// directory passes must get the same subset flag, or the record count and dataStart would
    /// disagree.
    /// </summary>
    private void WriteFontFile(bool subset, Stream output)
    {
        writer = new RecordWriter(output);
        int dataStart = WriteTableDirectory(subset);
        writer.__n6b86b273ff34fce19d6b804e().Position = (long)dataStart;
        WriteTables(subset);
        writer.__n6b86b273ff34fce19d6b804e().Position = 0L;
        WriteTableDirectory(subset);
    }

    /// <summary>
    /// Writes the directory header, then one record per present tag. With 9 tags the selector is 3,
    /// searchRange is (1 &lt;&lt; 3) * 16 = 128 and rangeShift is 9 * 16 - 128 = 16. With 13 tags
    /// the selector stays 3 and rangeShift becomes 208 - 128 = 80.
    /// </summary>
    private int WriteTableDirectory(bool subset)
    {
        writer.__n4e07408562bedb8b60ce05c1(65536);
        ArrayList entries = new ArrayList();
        CollectEntries(requiredTables, entries);
        if (subset)
        {
            CollectEntries(optionalTables, entries);
        }
        writer.__n4b227777d4dd1fc61c6f884f(entries.Count);
        int selector = entrySelectors[entries.Count];
        int searchRange = (1 << selector) * 16;
        writer.__n4b227777d4dd1fc61c6f884f(searchRange);
        writer.__n4b227777d4dd1fc61c6f884f(selector);
        int rangeShift = entries.Count * 16 - searchRange;
        writer.__n4b227777d4dd1fc61c6f884f(rangeShift);
        // Each directory record takes 16 bytes, so table data begins count * 16 bytes after the
        // header; that position is the return value.
        int dataStart = (int)writer.__n6b86b273ff34fce19d6b804e().Position + entries.Count * 16;
        foreach (Header2 entry in entries)
        {
            entry.WriteTo(writer);
        }
        return dataStart;
    }

    /// <summary>
    /// Appends the Header2 of each tag found in Directory, in the order of tags. Missing tags are
    /// dropped, which keeps the directory count equal to the number of records written.
    /// </summary>
    private void CollectEntries(string[] tags, ArrayList entries)
    {
        for (int i = 0; i < tags.Length; i++)
        {
            string tag = tags[i];
            Header2 entry = FindEntry(tag);
            if (entry != null)
            {
                entries.Add(entry);
            }
        }
    }

    /// <summary>
    /// Writes each table in a fixed order, copying unchanged tables from the source and writing
    /// rebuilt ones from memory. This order sets the output offsets, while the directory's order
    /// comes from requiredTables and optionalTables.
    /// </summary>
    private void WriteTables(bool subset)
    {
        CopyEntry(AnimationEffectCollection.b("", 15));
        WriteEntry(AnimationEffectCollection.b("", 15), metaRecord.ToStream());
        WriteEntry(AnimationEffectCollection.b("", 15), documentInfo.djs());
        WriteEntry(AnimationEffectCollection.b("", 15), shapeStream);
        CopyEntry(AnimationEffectCollection.b("", 15));
        CopyEntry(AnimationEffectCollection.b("", 15));
        CopyEntry(AnimationEffectCollection.b("", 15));
        WriteEntry(AnimationEffectCollection.b("", 15), textStream);
        WriteEntry(AnimationEffectCollection.b("", 15), pictureStream);
        if (subset)
        {
            CopyEntry(AnimationEffectCollection.b("", 15));
            CopyEntry(AnimationEffectCollection.b("", 15));
            WriteEntry(AnimationEffectCollection.b("", 15), hne.SerializeToStream());
            WriteEntry(AnimationEffectCollection.b("", 15), lzwRecord.SerializeToStream());
        }
    }

    /// <summary>
    /// lzwRecord must be parsed here before WriteDocument's subset step encodes it.
    /// </summary>
    private void ReadLzwRecord()
    {
        SeekToEntry(AnimationEffectCollection.b("", 14));
        lzwRecord = new LzwRecord(Reader);
    }

    /// <summary>
    /// Builds a family from every fontFiles key whose part before a fixed separator equals
    /// familyName exactly, comparing case-sensitively, provided the file's extension passes one of
    /// three fixed checks. Each file is parsed through a new CompoundFile and the face cache. A
    /// file that fails to parse is skipped, so the returned family can have no faces, but it is
    /// never null.
    /// </summary>
    internal static FontFamily2 OpenFont(string familyName)
    {
        FontFamily2 family = new FontFamily2(familyName);
        foreach (string key in fontFiles.Keys)
        {
            string keyFamily = key.Substring(0, key.IndexOf(AnimationEffectCollection.b("", 12)));
            if (!keyFamily.Equals(familyName))
            {
                continue;
            }
            string path = (string)fontFiles[key];
            string extension = Path.GetExtension(path);
            bool isFont = FlagDecoder.__n5feceb66ffc86f38d952786c(extension, AnimationEffectCollection.b("", 12))
                || FlagDecoder.__n5feceb66ffc86f38d952786c(extension, AnimationEffectCollection.b("", 12))
                || FlagDecoder.__n5feceb66ffc86f38d952786c(extension, AnimationEffectCollection.b("", 12));
            if (!isFont)
            {
                continue;
            }
            // Passing false makes the constructor scan only when fontFiles is empty, and it cannot
            // be empty while one of its keys is being visited.
            CompoundFile file = new CompoundFile(false);
            try
            {
                FontFace face = file.GetOrCreateStyle(path, familyName);
                family.AddFace(face);
            }
            catch (Exception)
            {
            }
        }
        return family;
    }

    /// <summary>
    /// Reads the table directory at the current stream position, which must be the font's start. It
    /// reads and drops a leading value, reads the table count, skips three header fields, and then
    /// reads that many records. SortedList.Add throws if a tag repeats.
    /// </summary>
    internal void ReadDirectory()
    {
        Reader.__nef2d127de37b942baad06145();
        Directory = new SortedList();
        int tableCount = Reader.__n19581e27de7ced00ff1ce50b();
        Reader.__n19581e27de7ced00ff1ce50b();
        Reader.__n19581e27de7ced00ff1ce50b();
        Reader.__n19581e27de7ced00ff1ce50b();
        for (int index = 0; index < tableCount; index++)
        {
            Header2 entry = new Header2(Reader);
            Directory.Add(entry.signature, entry);
        }
    }

    /// <summary>
    /// Each single-table reader finds its table through SeekToEntry, so it does not depend on where
    /// the stream was left. It does need ReadDirectory to have filled Directory for the same font
    /// first.
    /// </summary>
    internal void ReadHeader()
    {
        SeekToEntry(AnimationEffectCollection.b("", 19));
        headerRecord = new AnimationEffectRecord(Reader);
    }

    internal void ReadPropertyInfo()
    {
        SeekToEntry(AnimationEffectCollection.b("", 16));
        metaRecord = new MetaRecord(Reader);
    }

    internal void ReadDocumentInfo()
    {
        SeekToEntry(AnimationEffectCollection.b("", 9));
        documentInfo = new DocumentInfo(Reader);
    }

    /// <summary>
    /// Reads every language variant of the name records into a map from language ID to a map from
    /// name ID to string. Records with an encoding other than 0 or 1, or with language 0, are
    /// skipped; the platform is read but not checked. Outer keys are boxed ushort values, so a
    /// lookup needs a ushort key (a boxed int 1033 would not match), while inner keys are ints.
    /// </summary>
    internal Hashtable ReadProperties()
    {
        SeekToEntry(AnimationEffectCollection.b("", 9));
        int start = (int)Reader.__n4e07408562bedb8b60ce05c1().Position;
        ushort format = Reader.__n19581e27de7ced00ff1ce50b();
        if (format != 0)
        {
            throw new NotSupportedException(AnimationEffectCollection.b("", 9));
        }
        ushort count = Reader.__n19581e27de7ced00ff1ce50b();
        ushort stringOffset = Reader.__n19581e27de7ced00ff1ce50b();
        Hashtable languages = new Hashtable();
        Hashtable entries = null;
        for (int index = 0; index < count; index++)
        {
            Reader.__n19581e27de7ced00ff1ce50b();
            ushort encodingId = Reader.__n19581e27de7ced00ff1ce50b();
            ushort languageId = Reader.__n19581e27de7ced00ff1ce50b();
            ushort nameId = Reader.__n19581e27de7ced00ff1ce50b();
            ushort length = Reader.__n19581e27de7ced00ff1ce50b();
            ushort nameOffset = Reader.__n19581e27de7ced00ff1ce50b();
            if (encodingId != EncodingUnicode && encodingId != EncodingSymbol)
            {
                continue;
            }
            if (languageId == 0)
            {
                continue;
            }
            if (languages.ContainsKey(languageId))
            {
                entries = (Hashtable)languages[languageId];
            }
            else
            {
                entries = new Hashtable();
                languages[languageId] = entries;
            }
            int position = (int)Reader.__n4e07408562bedb8b60ce05c1().Position;
            // String data lies at table start + stringOffset + nameOffset, for example 1000 + 78 +
            // 20 = 1098. The record position is saved before the jump and restored afterwards, so
            // the next record is read from the right place.
            Reader.__n4e07408562bedb8b60ce05c1().Position = (long)(start + stringOffset + nameOffset);
            byte[] value = Reader.__nd4735e3a265e16eee03f5971((int)length);
            // The first string seen for a name ID wins; later duplicates in the same language are
            // ignored.
            if (!entries.Contains((int)nameId))
            {
                // Both accepted encodings are decoded as UTF-16 big-endian.
                entries[(int)nameId] = Encoding.BigEndianUnicode.GetString(value);
            }
            Reader.__n4e07408562bedb8b60ce05c1().Position = (long)position;
        }
        return languages;
    }

    /// <summary>
    /// Fills names from records with platform 3, encoding 0 or 1 and language 1033, using the same
    /// offset arithmetic and first-wins rule as ReadProperties. A format other than 0 throws
    /// NotSupportedException. names is replaced on every call, so it reflects the font most
    /// recently passed through here.
    /// </summary>
    internal void ReadFileLayout()
    {
        SeekToEntry(AnimationEffectCollection.b("", 16));
        int start = (int)Reader.__n4e07408562bedb8b60ce05c1().Position;
        ushort format = Reader.__n19581e27de7ced00ff1ce50b();
        if (format != 0)
        {
            throw new NotSupportedException(AnimationEffectCollection.b("", 16));
        }
        ushort count = Reader.__n19581e27de7ced00ff1ce50b();
        ushort stringOffset = Reader.__n19581e27de7ced00ff1ce50b();
        names = new Hashtable();
        for (int index = 0; index < count; index++)
        {
            ushort platformId = Reader.__n19581e27de7ced00ff1ce50b();
            ushort encodingId = Reader.__n19581e27de7ced00ff1ce50b();
            ushort languageId = Reader.__n19581e27de7ced00ff1ce50b();
            ushort nameId = Reader.__n19581e27de7ced00ff1ce50b();
            ushort length = Reader.__n19581e27de7ced00ff1ce50b();
            ushort nameOffset = Reader.__n19581e27de7ced00ff1ce50b();
            if (platformId != PlatformWindows)
            {
                continue;
            }
            if (encodingId != EncodingUnicode && encodingId != EncodingSymbol)
            {
                continue;
            }
            if (languageId != LanguageEnglishUS)
            {
                continue;
            }
            int position = (int)Reader.__n4e07408562bedb8b60ce05c1().Position;
            Reader.__n4e07408562bedb8b60ce05c1().Position = (long)(start + stringOffset + nameOffset);
            byte[] value = Reader.__nd4735e3a265e16eee03f5971((int)length);
            if (!names.Contains((int)nameId))
            {
                names[(int)nameId] = Encoding.BigEndianUnicode.GetString(value);
            }
            Reader.__n4e07408562bedb8b60ce05c1().Position = (long)position;
        }
    }

    internal void ReadFontInfo()
    {
        SeekToEntry(AnimationEffectCollection.b("", 14));
        fileLayout = new FileLayout(Reader);
    }

    /// <summary>
    /// Builds entryTable from the counts in metaRecord.value16 and documentInfo.dje, so
    /// ReadPropertyInfo and ReadDocumentInfo must run first. The checks only test for null, which
    /// means records left over from an earlier read on this instance also pass them.
    /// </summary>
    internal void InitializeSummary()
    {
        if (documentInfo == null)
        {
            throw new InvalidOperationException(AnimationEffectCollection.b("", 17));
        }
        if (metaRecord == null)
        {
            throw new InvalidOperationException(AnimationEffectCollection.b("", 17));
        }
        SeekToEntry(AnimationEffectCollection.b("", 17));
        entryTable = new EntryTable(Reader, metaRecord.value16, documentInfo.dje);
    }

    /// <summary>
    /// Stores the parsed reader in hne. Both BuildStyleEntry and the subset write path use it.
    /// </summary>
    internal void ReadTextCollection()
    {
        SeekToEntry(AnimationEffectCollection.b("", 14));
        hne = new TimingEffectReader(Reader);
    }

    /// <summary>
    /// Returns the absolute offset of the first subtable with platform 3 and encoding 0 or 1 whose
    /// format is 4, or -1 if there is none. A non-zero version throws. For a table at 500 and a
    /// subtable offset of 28 the result is 528. When the format differs, the reader goes back to
    /// the saved record position and the loop continues.
    /// </summary>
    internal int ReadSectorIndex()
    {
        SeekToEntry(AnimationEffectCollection.b("", 3));
        int start = (int)Reader.__n4e07408562bedb8b60ce05c1().Position;
        ushort version = Reader.__n19581e27de7ced00ff1ce50b();
        if (version != 0)
        {
            throw new InvalidOperationException(AnimationEffectCollection.b("", 3));
        }
        ushort count = Reader.__n19581e27de7ced00ff1ce50b();
        for (int index = 0; index < count; index++)
        {
            ushort platformId = Reader.__n19581e27de7ced00ff1ce50b();
            ushort encodingId = Reader.__n19581e27de7ced00ff1ce50b();
            int subtableOffset = Reader.__nef2d127de37b942baad06145();
            if (platformId != PlatformWindows)
            {
                continue;
            }
            if (encodingId != EncodingUnicode && encodingId != EncodingSymbol)
            {
                continue;
            }
            int position = (int)Reader.__n4e07408562bedb8b60ce05c1().Position;
            int subtableStart = start + subtableOffset;
            Reader.__n4e07408562bedb8b60ce05c1().Position = (long)subtableStart;
            ushort subtableFormat = Reader.__n19581e27de7ced00ff1ce50b();
            if (subtableFormat == 4)
            {
                return subtableStart;
            }
            Reader.__n4e07408562bedb8b60ce05c1().Position = (long)position;
        }
        return -1;
    }

    /// <summary>
    /// Assembles a FontFace from the records and names that ReadDocument loaded. The family,
    /// subfamily and full name must exist in names or GetRequiredProperty throws, while the
    /// PostScript name may be null.
    /// </summary>
    internal FontFace BuildStyleEntry()
    {
        FontFace face = new FontFace();
        face.aafv((int)headerRecord.Flags);
        face.aagj((int)headerRecord.OffsetX);
        face.aafq((int)headerRecord.OffsetY);
        face.aafw((int)headerRecord.Width);
        face.aagk((int)headerRecord.Height);
        face.aafj(GetRequiredProperty(HeaderFooterKind.FontFamily));
        face.aafl(GetRequiredProperty(HeaderFooterKind.FontSubfamily));
        face.aafn(GetRequiredProperty(HeaderFooterKind.FullName));
        face.aafp(GetProperty(HeaderFooterKind.PostScriptName));
        face.aafj((int)metaRecord.value01);
        // Stored as an absolute value, so a value02 of -200 becomes 200.
        face.aafp((int)Math.Abs(metaRecord.value02));
        face.aafz(face.aafw() + face.aafv() + (int)metaRecord.value03);
        // Converts the ratio to degrees with the sign flipped: value09 = 1 and value08 = 1 give
        // -45, and value09 = 0 with a positive value08 gives 0.
        face.aafj((float)(-Math.Atan2((double)metaRecord.value09, (double)metaRecord.value08) * 180.0 / 3.1415926535897931));
        face.aafn((int)metaRecord.value04);
        face.aaft(headerRecord.Type);
        face.aafy((int)fileLayout.sjl);
        face.aafk((int)fileLayout.sjm);
        face.aage((int)fileLayout.sje);
        face.aagg((int)fileLayout.sjg);
        face.aafr((int)fileLayout.sji);
        face.aafs((int)fileLayout.sjk);
        face.aaft(fileLayout.skj());
        face.aaft((int)fileLayout.skf);
        face.aafj(FindEntry(AnimationEffectCollection.b("", 16)));
        face.aaft(FindEntry(AnimationEffectCollection.b("", 16)));
        FindEntry(AnimationEffectCollection.b("", 16));
        face.aafl(headerRecord.Scale == 0);
        // hne and entryTable must already be set, so ReadTextCollection and InitializeSummary have
        // to run before this method.
        face.aaft(hne.LookupCharacterEntry(entryTable, face.aafi()));
        face.aaft(hne);
        // The size argument is face.aafs().Count + 1, so the line above must set aafs first.
        face.aaft(new TableDirectory(Reader, FindEntry(AnimationEffectCollection.b("", 16)), face.aafs().Count + 1));
        face.aaft(entryTable);
        Header2 entry = FindEntry(AnimationEffectCollection.b("", 16));
        // The optional table is parsed only when present, and reading starts at the offset held in
        // entry.height.
        if (entry != null)
        {
            face.aafn(true);
            Reader.__n4e07408562bedb8b60ce05c1().Position = (long)entry.height;
            SlideLoader loader = new SlideLoader(Reader);
            face.aafj(loader.IsReady());
        }
        // True only when the 4 bit of sjc is set and the 8 bit is clear: sjc = 4 gives true and
        // sjc = 12 gives false.
        face.aaft((fileLayout.sjc & 4u) != 0u && (fileLayout.sjc & 8u) == 0u);
        return face;
    }

    /// <summary>
    /// The tag must be in Directory; a missing tag gives a null entry, and the Position access then
    /// throws.
    /// </summary>
    internal void SeekToEntry(string tag)
    {
        Header2 entry = FindEntry(tag);
        Reader.__n4e07408562bedb8b60ce05c1().Position = (long)entry.height;
    }

    /// <summary>
    /// The non-generic SortedList indexer returns null for a missing key, so this method returns
    /// null rather than throwing.
    /// </summary>
    internal Header2 FindEntry(string tag)
    {
        Header2 entry = (Header2)Directory[tag];
        if (entry != null)
        {
            return entry;
        }
        return null;
    }

    /// <summary>
    /// Returns depth bytes starting at the table's offset, with the same precondition as
    /// SeekToEntry.
    /// </summary>
    internal byte[] ReadEntryBytes(string tag)
    {
        Header2 entry = FindEntry(tag);
        Reader.__n4e07408562bedb8b60ce05c1().Position = (long)entry.height;
        return Reader.__nd4735e3a265e16eee03f5971(entry.depth);
    }

    /// <summary>
    /// names is keyed by int name IDs, so the enum is cast to int to match; an ID with no record
    /// gives null.
    /// </summary>
    internal string GetProperty(HeaderFooterKind kind)
    {
        return (string)names[(int)kind];
    }

    /// <summary>
    /// Throws InvalidOperationException when the name ID has no English (US) Windows record.
    /// </summary>
    internal string GetRequiredProperty(HeaderFooterKind kind)
    {
        string text = GetProperty(kind);
        if (text == null)
        {
            throw new InvalidOperationException(AnimationEffectCollection.b("", 12));
        }
        return text;
    }

    /// <summary>
    /// Writes the directory for the SaveTo methods using requiredTables only, with each header
    /// field narrowed to ushort. For 9 tables the selector is 3, searchRange is 128 and rangeShift
    /// is 16. Returns the position where table data begins, count * 16 bytes past the header.
    /// </summary>
    internal int WriteSectorTable()
    {
        writer.__n4e07408562bedb8b60ce05c1(65536);
        ArrayList entries = new ArrayList();
        CollectEntries(requiredTables, entries);
        int tableCount = entries.Count;
        writer.__nd4735e3a265e16eee03f5971((ushort)tableCount);
        int selector = entrySelectors[tableCount];
        int searchRange = (1 << selector) * 16;
        writer.__nd4735e3a265e16eee03f5971((ushort)searchRange);
        writer.__nd4735e3a265e16eee03f5971((ushort)selector);
        int rangeShift = tableCount * 16 - searchRange;
        writer.__nd4735e3a265e16eee03f5971((ushort)rangeShift);
        int dataStart = (int)writer.__n6b86b273ff34fce19d6b804e().Position + tableCount * 16;
        // Walks requiredTables again with the same skip rule as CollectEntries, so the records
        // written match tableCount.
        for (int i = 0; i < requiredTables.Length; i++)
        {
            Header2 entry = FindEntry(requiredTables[i]);
            if (entry == null)
            {
                continue;
            }
            entry.WriteTo(writer);
        }
        return dataStart;
    }

    /// <summary>
    /// Uses the same fixed order as the non-subset part of WriteTables, which keeps the output
    /// offsets consistent between the two write paths.
    /// </summary>
    internal void WriteProperties()
    {
        CopyEntry(AnimationEffectCollection.b("", 18));
        WriteEntry(AnimationEffectCollection.b("", 18), metaRecord.ToStream());
        WriteEntry(AnimationEffectCollection.b("", 18), documentInfo.djs());
        WriteEntry(AnimationEffectCollection.b("", 18), shapeStream);
        CopyEntry(AnimationEffectCollection.b("", 18));
        CopyEntry(AnimationEffectCollection.b("", 18));
        CopyEntry(AnimationEffectCollection.b("", 18));
        WriteEntry(AnimationEffectCollection.b("", 18), textStream);
        WriteEntry(AnimationEffectCollection.b("", 18), pictureStream);
    }

    /// <summary>
    /// Records the table's new offset, writes its bytes, and then sets the checksum and length from
    /// the same span. GetBuffer can be longer than the stream's content, so Length bounds both the
    /// write and the checksum.
    /// </summary>
    internal void WriteEntry(string tag, MemoryStream data)
    {
        Header2 entry = FindEntry(tag);
        entry.height = (int)writer.__n6b86b273ff34fce19d6b804e().Position;
        writer.__n6b86b273ff34fce19d6b804e(data.GetBuffer(), 0, (int)data.Length);
        entry.width = Header2.ComputeChecksum(data.GetBuffer(), 0, (int)data.Length);
        entry.depth = (int)data.Length;
        FlushWriter();
    }

    /// <summary>
    /// Copies a table unchanged: it reads depth bytes at the source offset, then moves height to
    /// the output position. The checksum and length keep their source values. Any failure,
    /// including a tag absent from Directory, is caught, and that tag is simply not written.
    /// </summary>
    internal void CopyEntry(string tag)
    {
        try
        {
            Header2 entry = FindEntry(tag);
            Reader.__n4e07408562bedb8b60ce05c1().Position = (long)entry.height;
            byte[] data = Reader.__nd4735e3a265e16eee03f5971(entry.depth);
            entry.height = (int)writer.__n6b86b273ff34fce19d6b804e().Position;
            writer.__n6b86b273ff34fce19d6b804e(data, 0, data.Length);
            FlushWriter();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Runs after each table write, before the next table's offset is taken from the writer's
    /// position.
    /// </summary>
    internal void FlushWriter()
    {
        FlagDecoder.__n6b86b273ff34fce19d6b804e(writer.__n6b86b273ff34fce19d6b804e(), 4);
    }

    /// <summary>
    /// Skips the first 8 bytes of a collection header and returns the value that follows, which
    /// callers use as the member count.
    /// </summary>
    internal uint ReadSectorOffset(RecordReader reader)
    {
        reader.__nd4735e3a265e16eee03f5971(8);
        return reader.__n7902699be42c8a8e46fbbb45();
    }

    /// <summary>
    /// Lists the fontFiles keys one file provides and records alias names in familyAliases. In each
    /// language variant, entry 1 is the local family name; empty names and a name equal to the
    /// previous one are skipped. Each key joins the English family name to the variant's entry 2
    /// with a fixed string. The file type comes from comparing the lower-cased extension with fixed
    /// strings, and any other extension gives an empty list.
    /// </summary>
    internal ArrayList CollectFiles(string path)
    {
        ArrayList fonts = new ArrayList();
        currentFile = path;
        string lastName = "";
        string familyName = "";
        using (FileStream fileStream = File.OpenRead(path))
        {
            Reader = new RecordReader(fileStream);
            Hashtable languages = null;
            string extension = Path.GetExtension(path).ToLower();
            if (extension == AnimationEffectCollection.b("", 8))
            {
                uint count = ReadSectorOffset(Reader);
                for (uint index = 0u; index < count; index++)
                {
                    long offset = 12u + index * 4u;
                    fileStream.Seek(offset, SeekOrigin.Begin);
                    offset = Reader.__n7902699be42c8a8e46fbbb45();
                    fileStream.Seek(offset, SeekOrigin.Begin);
                    ReadDirectory();
                    ReadHeader();
                    languages = ReadProperties();
                    if (languages.ContainsKey((ushort)LanguageEnglishUS))
                    {
                        // The lookup uses a ushort key because ReadProperties keys its languages
                        // by ushort.
                        familyName = (string)((Hashtable)languages[(ushort)LanguageEnglishUS])[1];
                    }
                    foreach (Hashtable entries in languages.Values)
                    {
                        string localName = "";
                        if (entries[1] != null)
                        {
                            localName = (string)entries[1];
                        }
                        if (localName.Length <= 0)
                        {
                            continue;
                        }
                        if (lastName.Equals(localName))
                        {
                            continue;
                        }
                        if (!familyAliases.ContainsKey(familyName))
                        {
                            familyAliases.Add(familyName, new Hashtable());
                        }
                        Hashtable aliases = (Hashtable)familyAliases[familyName];
                        // Only names that differ from the English family become aliases, which
                        // lets ResolveFontName map a localized name back to the family.
                        if (!familyName.Equals(localName))
                        {
                            aliases[localName] = 0;
                        }
                        lastName = localName;
                        fonts.Add(string.Concat(familyName, AnimationEffectCollection.b("", 8), entries[2]));
                    }
                }
            }
            else if (extension == AnimationEffectCollection.b("", 8) || extension == AnimationEffectCollection.b("", 8))
            {
                ReadDirectory();
                ReadHeader();
                languages = ReadProperties();
                if (languages.ContainsKey((ushort)LanguageEnglishUS))
                {
                    familyName = (string)((Hashtable)languages[(ushort)LanguageEnglishUS])[1];
                    try
                    {
                        // Tracks the largest matching file: the names and length are recorded only
                        // when this file is longer than the stored length and the English entry 2
                        // matches a fixed string. Failures in this block are ignored so they do
                        // not stop the listing.
                        if (ChunkInfo.lfp < fileStream.Length)
                        {
                            Hashtable english = (Hashtable)languages[(ushort)LanguageEnglishUS];
                            if (((string)english[2]).ToLower() == AnimationEffectCollection.b("", 8))
                            {
                                ChunkInfo.lfn = (string)english[1];
                                ChunkInfo.lfp = fileStream.Length;
                                ChunkInfo.lfo = (string)english[2];
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                foreach (Hashtable entries in languages.Values)
                {
                    string localName = "";
                    if (entries[1] != null)
                    {
                        localName = (string)entries[1];
                    }
                    if (localName.Length <= 0)
                    {
                        continue;
                    }
                    if (lastName.Equals(localName))
                    {
                        continue;
                    }
                    if (!familyAliases.ContainsKey(familyName))
                    {
                        familyAliases.Add(familyName, new Hashtable());
                    }
                    Hashtable aliases = (Hashtable)familyAliases[familyName];
                    if (!familyName.Equals(localName))
                    {
                        aliases[localName] = 0;
                    }
                    lastName = localName;
                    fonts.Add(string.Concat(familyName, AnimationEffectCollection.b("", 8), entries[2]));
                }
            }
        }
        return fonts;
    }

    /// <summary>
    /// Fills fontFiles from three sources in order. First come the files inside each FilePaths
    /// folder, then each FolderPaths file, then files named by the values of a LocalMachine
    /// registry key, resolved against a folder under the parent of the system directory. Keys
    /// already present are kept, so earlier sources take priority. Errors are swallowed per folder
    /// and for the registry part, but any failure in the FolderPaths loop is rethrown as
    /// AppException naming the file being read.
    /// </summary>
    internal void LoadFontCache()
    {
        string currentPath = "";
        if (FilePaths.Count != 0)
        {
            foreach (string folder in FilePaths)
            {
                try
                {
                    string[] files = System.IO.Directory.GetFiles(folder);
                    for (int i = 0; i < files.Length; i++)
                    {
                        string file = files[i];
                        // currentPath tracks the file being read so the FolderPaths error message
                        // can name it.
                        currentPath = file;
                        ArrayList fonts = CollectFiles(file);
                        foreach (object font in fonts)
                        {
                            if (font != null && !fontFiles.ContainsKey((string)font))
                            {
                                fontFiles[(string)font] = file;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        if (FolderPaths.Count > 0)
        {
            try
            {
                foreach (string file in FolderPaths)
                {
                    currentPath = file;
                    ArrayList fonts = CollectFiles(file);
                    foreach (object font in fonts)
                    {
                        if (font != null && !fontFiles.ContainsKey((string)font))
                        {
                            fontFiles[(string)font] = file;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Spire.Presentation.AppException(AnimationEffectCollection.b("", 16) + currentPath + AnimationEffectCollection.b("", 16) + ex.StackTrace);
            }
        }
        try
        {
            string windowsFolder = Path.GetDirectoryName(Environment.SystemDirectory);
            string fontsFolder = Path.Combine(windowsFolder, AnimationEffectCollection.b("", 16));
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(AnimationEffectCollection.b("", 16), false))
            {
                if (registryKey != null)
                {
                    string[] valueNames = registryKey.GetValueNames();
                    for (int i = 0; i < valueNames.Length; i++)
                    {
                        string valueName = valueNames[i];
                        // Path.Combine returns the second part unchanged when it is already
                        // rooted, so an absolute registry value is used as it stands.
                        string file = Path.Combine(fontsFolder, (string)registryKey.GetValue(valueName));
                        currentPath = file;
                        ArrayList fonts = CollectFiles(file);
                        foreach (object font in fonts)
                        {
                            if (font != null && !fontFiles.ContainsKey((string)font))
                            {
                                fontFiles[(string)font] = file;
                            }
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Trims '\0' from both ends (new char[1] holds one default char) and returns a cached answer
    /// if there is one. Otherwise the first familyAliases key, in Hashtable order, that equals the
    /// name ignoring case or whose alias set contains the exact name wins. With {"Foo": {"Foo
    /// Local"}}, both "foo" and "Foo Local" give "Foo". A name that matches nothing comes back
    /// trimmed and is not cached.
    /// </summary>
    internal static string ResolveFontName(string familyName)
    {
        lock (resolvedNames)
        {
            familyName = familyName.Trim(new char[1]);
            string resolved = (string)resolvedNames[familyName];
            if (resolved != null)
            {
                return resolved;
            }
            foreach (string family in familyAliases.Keys)
            {
                if (family.ToLower().Equals(familyName.ToLower()))
                {
                    resolved = family;
                    break;
                }
                Hashtable aliases = (Hashtable)familyAliases[family];
                if (aliases.Count != 0 && aliases.Contains(familyName))
                {
                    resolved = family;
                    break;
                }
            }
            if (resolved == null || resolved.Length <= 0)
            {
                return familyName;
            }
            resolvedNames[familyName] = resolved;
            return resolved;
        }
    }

    /// <summary>
    /// Scan used when the system directory cannot be used. It covers the same first two sources as
    /// LoadFontCache, but each FolderPaths file fails on its own without stopping the loop, and the
    /// last source is the files of a fixed folder. That last loop assigns without checking
    /// ContainsKey, so its files replace paths registered earlier under the same key.
    /// </summary>
    internal void ScanFontFolders()
    {
        if (FilePaths.Count != 0)
        {
            foreach (string folder in FilePaths)
            {
                try
                {
                    string[] files = System.IO.Directory.GetFiles(folder);
                    for (int i = 0; i < files.Length; i++)
                    {
                        string file = files[i];
                        ArrayList fonts = CollectFiles(file);
                        foreach (object font in fonts)
                        {
                            if (font != null && !fontFiles.ContainsKey((string)font))
                            {
                                fontFiles[(string)font] = file;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        if (FolderPaths.Count > 0)
        {
            foreach (string file in FolderPaths)
            {
                try
                {
                    ArrayList fonts = CollectFiles(file);
                    foreach (object font in fonts)
                    {
                        if (font != null && !fontFiles.ContainsKey((string)font))
                        {
                            fontFiles[(string)font] = file;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        try
        {
            DirectoryInfo folderInfo = new DirectoryInfo(AnimationEffectCollection.b("", 17));
            FileInfo[] files = folderInfo.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo fileInfo = files[i];
                string file = fileInfo.FullName;
                ArrayList fonts = CollectFiles(file);
                foreach (object font in fonts)
                {
                    fontFiles[(string)font] = file;
                }
            }
        }
        catch (Exception)
        {
        }
    }

    private CharacterMap characterMap = new CharacterMap();

    /// <summary>
    /// The lock on fontFiles serializes scans across instances. reload forces a scan; otherwise a
    /// scan runs only while fontFiles is empty. A system directory path of at least two characters
    /// selects LoadFontCache, and anything shorter selects ScanFontFolders. If reading that path
    /// throws, length stays 0 and ScanFontFolders runs. Entries are never cleared here, so after a
    /// reload LoadFontCache keeps existing keys.
    /// </summary>
    internal CompoundFile(bool reload)
    {
        lock (fontFiles)
        {
            int length = 0;
            if (reload)
            {
                try
                {
                    length = Environment.SystemDirectory.Length;
                }
                catch
                {
                }
                if (length >= 2)
                {
                    LoadFontCache();
                }
                else
                {
                    ScanFontFolders();
                }
            }
            else
            {
                if (fontFiles.Count == 0)
                {
                    try
                    {
                        length = Environment.SystemDirectory.Length;
                    }
                    catch
                    {
                    }
                    if (length >= 2)
                    {
                        LoadFontCache();
                    }
                    else
                    {
                        ScanFontFolders();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the resolved face belongs to the requested family after alias resolution
    /// and contains every character of text except '\r' and '\n'. A fallback face from ResolveStyle
    /// carries a different name, so it gives false. An empty string gives true.
    /// </summary>
    internal static bool ContainsText(string familyName, FontStyle style, string text)
    {
        FontFace face = ResolveStyle(familyName, style, false);
        if (face.aafi() != ResolveFontName(familyName))
        {
            return false;
        }
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] != '\r')
            {
                if (text[i] != '\n')
                {
                    if (!face.aafs().ContainsKey(text[i]))
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Both path lists start empty, so GetCurrentPath returns "" and the scans skip the configured
    /// sources until paths are added.
    /// </summary>
    static CompoundFile()
    {
        FilePaths = new ArrayList();
        FolderPaths = new ArrayList();
        resolvedNames = (Hashtable)HashtableFactory.__n5feceb66ffc86f38d952786c();
        familyAliases = (Hashtable)HashtableFactory.__n5feceb66ffc86f38d952786c();
        styleTable = (Hashtable)HashtableFactory.__n5feceb66ffc86f38d952786c();
        fontFiles = (Hashtable)HashtableFactory.__n5feceb66ffc86f38d952786c();
        faceCache = (Hashtable)HashtableFactory.__n5feceb66ffc86f38d952786c();
        familyCache = (Hashtable)HashtableFactory.__n5feceb66ffc86f38d952786c();
        requiredTables = new string[]
        {
            AnimationEffectCollection.b("", 12),
            AnimationEffectCollection.b("", 12),
            AnimationEffectCollection.b("", 12),
            AnimationEffectCollection.b("", 12),
            AnimationEffectCollection.b("", 12),
            AnimationEffectCollection.b("", 12),
            AnimationEffectCollection.b("", 12),
            AnimationEffectCollection.b("", 12),
            AnimationEffectCollection.b("", 12)
        };
        optionalTables = new string[]
        {
            AnimationEffectCollection.b("", 12),
            AnimationEffectCollection.b("", 12),
            AnimationEffectCollection.b("", 12),
            AnimationEffectCollection.b("", 12)
        };
        // Index n holds floor(log2 n), so 9 gives 3 and 16 gives 4. The 21 slots cover counts 0 to
        // 20, more than the 13 tags the two lists can supply.
        entrySelectors = new int[]
        {
            0,
            0,
            1,
            1,
            2,
            2,
            2,
            2,
            3,
            3,
            3,
            3,
            3,
            3,
            3,
            3,
            4,
            4,
            4,
            4,
            4
        };
        defaultLayout = null;
    }
}

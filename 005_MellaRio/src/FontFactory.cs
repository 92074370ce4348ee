/*
 * Builds a process-wide catalog of font files and turns a chosen font into metrics or a rebuilt
 * subset stream. The constructor fills the shared FileMap by scanning configured folders, extra
 * files and a system font list, with CollectFiles parsing each file's name records and recording
 * localized aliases in familyStyles. ResolvePath maps a requested name onto a catalogued family,
 * FindCachedPage and FindEntry load matching files through LoadEntry, and results are cached per
 * family and per path. Loading and writing share one instance's state: a table directory is read
 * first, then Init methods fill records that later steps need in a fixed order. The Write methods
 * copy or regenerate tables and emit the directory twice, once to reserve space and once with
 * final offsets.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using Microsoft.Win32;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FontFactory
{
	/// <summary>
	/// Platform ID matched by ReadStringTableEntries and FindOffset; records from other platforms
	/// are skipped.
	/// </summary>
	private const int PlatformWindows = 3;

	/// <summary>
	/// Encoding IDs 0 and 1 are the only ones accepted by ReadStringTable, ReadStringTableEntries
	/// and FindOffset.
	/// </summary>
	private const int EncodingSymbol = 0;

	private const int EncodingUnicode = 1;

	/// <summary>
	/// Language ID of the only name records kept in nameTable; CollectFiles also uses it, cast to
	/// ushort, to pick a language's table from ReadStringTable.
	/// </summary>
	private const int LanguageEnglishUS = 1033;

	/// <summary>
	/// Folders scanned first when the catalog is loaded; SetCurrentPath replaces the whole list
	/// with one folder and CurrentPath reads its first item.
	/// </summary>
	internal static ArrayList PathQueue;

	/// <summary>
	/// Individual file paths scanned after the PathQueue folders.
	/// </summary>
	internal static ArrayList ExtraPaths;

	/// <summary>
	/// Path last passed to OpenEntry or CollectFiles, set even when the file does not exist.
	/// </summary>
	private static string lastFilePath;

	/// <summary>
	/// Reader over the currently open file, replaced by each open and used by every Init method, so
	/// calls on one instance must not overlap.
	/// </summary>
	internal ByteReader Reader;

	/// <summary>
	/// Table directory of the current font, keyed by each entry's Signature; by this code's use, an
	/// entry's Length holds the table's file offset, Checksum its byte count and Flags its
	/// checksum.
	/// </summary>
	public SortedList Directory;

	/// <summary>
	/// Filled by InitHeader; its atvt field decides the flag passed to RecordWriter8 and stored by
	/// ReadRecord.
	/// </summary>
	private HeaderRecord2 header;

	/// <summary>
	/// Filled by InitMetrics; Slot17 feeds InitContext and is overwritten with the new glyph count
	/// before writing.
	/// </summary>
	private HeaderRecord metricsRecord;

	/// <summary>
	/// Filled by InitOptions; ogy feeds InitContext and is overwritten with the new glyph count
	/// before writing.
	/// </summary>
	private OptionsRecord3 options;

	/// <summary>
	/// Names from Windows-platform English-US records, keyed by int name ID; filled by
	/// ReadStringTableEntries and read through GetStringOrNull.
	/// </summary>
	private Hashtable nameTable;

	private CellOffsetTable offsetTable = new CellOffsetTable();

	/// <summary>
	/// Filled by InitExtended; LoadEntry stores it on new metrics and ReadRecord copies several of
	/// its fields.
	/// </summary>
	private ExtendedRecord extendedRecord;

	/// <summary>
	/// Filled by InitIndex only when optional tables are included; it receives the kept glyph table
	/// before being written.
	/// </summary>
	private IndexRecord2 indexRecord;

	/// <summary>
	/// Built by InitContext from the reader and two counts; shared with RecordWriter8 and stored on
	/// the metrics.
	/// </summary>
	private IRecordFactory recordFactory;

	/// <summary>
	/// Writer over the output stream, created at the start of each write.
	/// </summary>
	private ByteWriter writer;

	/// <summary>
	/// Rebuilt table data taken from RecordWriter8 after AddEntry and emitted by the section
	/// writers.
	/// </summary>
	private MemoryStream mainStream;

	private MemoryStream bodyStream;

	private MemoryStream trailerStream;

	/// <summary>
	/// Cache from a trimmed requested name to the family ResolvePath found by exact or alias match.
	/// </summary>
	private static Hashtable resolvedNames;

	/// <summary>
	/// Family name to a table whose keys are localized names of that family, filled by
	/// CollectFiles.
	/// </summary>
	private static Hashtable familyStyles;

	private static Hashtable loadedFamilies;

	/// <summary>
	/// Catalog key (family name, a separator, then the subfamily name) to the file it came from;
	/// also the lock that serializes catalog loading.
	/// </summary>
	internal static readonly Hashtable FileMap;

	/// <summary>
	/// Loaded metrics keyed by path concatenated with family, so one collection file can hold
	/// several entries.
	/// </summary>
	private static readonly Hashtable metricsCache;

	/// <summary>
	/// Per-family loaders, looked up by FindCachedPage and filled by ResolveCharEntries.
	/// </summary>
	private static readonly Hashtable loaderCache;

	/// <summary>
	/// Tables of the nine-entry directory; WriteDirectory takes its header values from this fixed
	/// length.
	/// </summary>
	private static readonly string[] requiredTables;

	/// <summary>
	/// Four more tables added to the directory only when optional tables are included.
	/// </summary>
	private static readonly string[] optionalTables;

	/// <summary>
	/// Maps a directory entry count to floor(log2 count) for counts 0 to 20, used for the
	/// directory's binary-search fields.
	/// </summary>
	private static readonly int[] log2Table;

	internal static RecordCollection4 Default;

	/// <summary>
	/// FileMap is static, so the first instance, or one with forceLoad, scans the disk and later
	/// instances reuse the catalog. When Environment.SystemDirectory throws or is shorter than two
	/// characters, length stays 0 and the plain directory scan runs instead of the registry-based
	/// one. The lock keeps two threads from scanning into the map at once.
	/// </summary>
	internal FontFactory(bool forceLoad)
	{
		lock (FileMap)
		{
			int length = 0;
			if (forceLoad || FileMap.Count == 0)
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
					LoadRegistryPaths();
				}
				else
				{
					LoadDirectoryPaths();
				}
			}
		}
	}

	/// <summary>
	/// Returns the first queued folder, or an empty string when the queue is empty.
	/// </summary>
	internal static string CurrentPath()
	{
		if (PathQueue.Count == 0)
		{
			return "";
		}
		return (string)PathQueue[0];
	}

	internal static void SetCurrentPath(string path)
	{
		PathQueue = new ArrayList();
		PathQueue.Add(path);
	}

	/// <summary>
	/// True only when a first folder exists and is non-empty.
	/// </summary>
	internal static bool HasPath()
	{
		if (CurrentPath() != null)
		{
			return CurrentPath().Length > 0;
		}
		return false;
	}

	/// <summary>
	/// Finds or builds the loader for a family under the loaderCache lock, then asks it for the
	/// style outside the lock. A first call goes through FindEntry, which loads every catalogued
	/// file for that family.
	/// </summary>
	internal static FontMetrics FindCachedPage(string name, FontStyle style, bool bold)
	{
		EntryLoader loader;
		lock (loaderCache)
		{
			loader = (EntryLoader)loaderCache[name];
			if (loader == null)
			{
				loader = FindEntry(name);
				if (loader == null)
				{
					return null;
				}
				loaderCache[name] = loader;
			}
		}
		return loader.admr(style, bold);
	}

	/// <summary>
	/// Finds metrics containing the glyph for the character at index. Already-loaded metrics are
	/// tried first; then each catalogued file with an accepted extension is loaded and checked, and
	/// the first hit is cached per family and per path. The test requires consumed != 2, so a
	/// character that starts a surrogate pair never matches and the method returns null for it. A
	/// failure loading one file is swallowed so the scan continues.
	/// </summary>
	public static FontMetrics ResolveCharEntries(char[] text, int index, FontStyle style, bool bold)
	{
		// Both locks are held for the whole scan in the order metricsCache then loaderCache;
		// LoadEntry takes metricsCache again, which succeeds because Monitor locks are reentrant.
		lock (metricsCache)
		{
			foreach (DictionaryEntry entry in metricsCache)
			{
				FontMetrics metrics = (FontMetrics)entry.Value;
				uint codePoint = 0u;
				int consumed = DecodeUtf16Char(text, index, out codePoint);
				if (consumed != 2 && metrics != null && metrics.aamk().ContainsKey((int)codePoint))
				{
					return metrics;
				}
			}
			lock (loaderCache)
			{
				foreach (string key in FileMap.Keys)
				{
					// The family is the key text before the separator that CollectFiles put
					// between family and subfamily.
					string family = key.Substring(0, key.IndexOf(RecordTableEnumerator.b("", 16)));
					EntryLoader loader = new EntryLoader(family);
					string path = (string)FileMap[key];
					string extension = Path.GetExtension(path);
					bool supported = BitFlagHelper3.aous(extension, RecordTableEnumerator.b("", 16))
						|| BitFlagHelper3.aous(extension, RecordTableEnumerator.b("", 16))
						|| BitFlagHelper3.aous(extension, RecordTableEnumerator.b("", 16));
					if (!supported)
					{
						continue;
					}
					// A new instance per file is needed because Reader and the parsed records are
					// instance state; forceLoad false skips rescanning since FileMap is already
					// filled here.
					FontFactory factory = new FontFactory(false);
					try
					{
						FontMetrics metrics = factory.LoadEntry(path, family);
						uint codePoint = 0u;
						int consumed = DecodeUtf16Char(text, index, out codePoint);
						if (consumed == 2 || metrics == null || !metrics.aamk().ContainsKey((int)codePoint))
						{
							continue;
						}
						loader.admr(metrics);
						if (!loaderCache.ContainsKey(family))
						{
							loaderCache.Add(family, loader);
						}
						if (!metricsCache.ContainsKey(path + family))
						{
							metricsCache.Add(path + family, metrics);
						}
						return metrics;
					}
					catch (Exception)
					{
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Resolves a requested name to a family and loads it, substituting a fixed name when the
	/// request starts with a certain prefix, when resolution or loading throws, or when nothing is
	/// found. That last call can still return null.
	/// </summary>
	internal static FontMetrics ResolveEntryPath(string name, FontStyle style, bool bold)
	{
		FontMetrics metrics = null;
		try
		{
			if (name.StartsWith(RecordTableEnumerator.b("", 12)))
			{
				name = RecordTableEnumerator.b("", 12);
			}
			metrics = FindCachedPage(ResolvePath(name), style, bold);
		}
		catch
		{
			metrics = FindCachedPage(RecordTableEnumerator.b("", 12), style, bold);
		}
		if (metrics == null)
		{
			metrics = FindCachedPage(RecordTableEnumerator.b("", 12), style, bold);
		}
		return metrics;
	}

	/// <summary>
	/// Returns cached metrics for a path and family pair, loading through OpenEntry on a miss and
	/// storing the path and extended record on new metrics before caching. OpenEntry returns null
	/// for a missing file, so the next call throws; FindEntry and ResolveCharEntries catch that and
	/// skip the file.
	/// </summary>
	internal FontMetrics LoadEntry(string path, string family)
	{
		FontMetrics metrics;
		lock (metricsCache)
		{
			metrics = (FontMetrics)metricsCache[path + family];
			if (metrics == null)
			{
				metrics = OpenEntry(path, family);
				metrics.aamj(path);
				metrics.aamg(extendedRecord);
				metricsCache.Add(path + family, metrics);
			}
		}
		return metrics;
	}

	/// <summary>
	/// Parses one font from a file. For a collection, the count after the 8-byte header and the
	/// offset table from byte 12 locate each sub-font, and the one whose name ID 4 in any language
	/// equals family is fully parsed. The Init calls must keep this order: InitContext needs the
	/// metrics and options records, and ReadRecord reads every record set before it.
	/// </summary>
	internal FontMetrics OpenEntry(string path, string family)
	{
		long offset = 0L;
		lastFilePath = path;
		if (!File.Exists(path))
		{
			return null;
		}
		using (Stream stream = File.OpenRead(path))
		{
			Reader = new ByteReader(stream);
			if (path.ToLower().EndsWith(RecordTableEnumerator.b("", 2)))
			{
				uint count = ReadOffset(Reader);
				for (uint i = 0u; i < count; i++)
				{
					// Offset-table entry i sits at 12 + 4i; for i = 2 that is byte 20, read to get
					// that sub-font's start.
					offset = 12u + i * 4u;
					stream.Seek(offset, SeekOrigin.Begin);
					offset = Reader.aknv();
					stream.Seek(offset, SeekOrigin.Begin);
					ReadDirectory();
					InitHeader();
					// This all-language read only tests for a match; ReadStringTableEntries later
					// fills nameTable with the English-US names ReadRecord needs.
					Hashtable names = ReadStringTable();
					foreach (Hashtable entry in names.Values)
					{
						if (((string)entry[4]).Equals(family))
						{
							// Reading names moved the stream, so it seeks back and rereads the
							// directory before the full parse.
							stream.Seek(offset, SeekOrigin.Begin);
							ReadDirectory();
							InitHeader();
							ReadStringTableEntries();
							InitExtended();
							InitMetrics();
							InitOptions();
							InitContext();
							InitLayout();
							return ReadRecord();
						}
					}
				}
			}
			else
			{
				offset = 0L;
			}
			// Also reached when no sub-font matched: offset still holds the last sub-font's start,
			// or 0 when the count is zero, so that font is parsed.
			stream.Seek(offset, SeekOrigin.Begin);
			ReadDirectory();
			InitHeader();
			ReadStringTableEntries();
			InitExtended();
			InitMetrics();
			InitOptions();
			InitContext();
			InitLayout();
			return ReadRecord();
		}
	}

	/// <summary>
	/// Builds a code-to-glyph table from EntryCount / 2 segments, each walked from its ColumnStarts
	/// value to its RowOffsets value inclusive. A segment from 65 to 67 adds codes 65, 66 and 67,
	/// each mapped to the jwm value of the cell aamk().axcc returns for it.
	/// </summary>
	internal CellOffsetTable BuildIndex(FontMetrics metrics)
	{
		CellOffsetTable result = new CellOffsetTable();
		int num = metrics.aamw().EntryCount / 2;
		for (int i = 0; i < num; i++)
		{
			int start = metrics.aamw().ColumnStarts[i];
			int end = metrics.aamw().RowOffsets[i];
			for (int code = start; code <= end; code++)
			{
				CellReference6 cell = metrics.aamk().axcc(code);
				result.adsl(code, cell.jwm());
			}
		}
		return result;
	}

	/// <summary>
	/// Writes a subset of the font behind metrics to output. A missing source file returns without
	/// writing. Copy mode or metrics.aanj() hands the whole source file to a helper instead of
	/// rebuilding. Otherwise the records are parsed, RecordWriter8 rebuilds data for the requested
	/// glyphs, the new count is patched into two records, and WriteWithOptions emits the directory
	/// and tables.
	/// </summary>
	internal void WriteEntry(FontMetrics metrics, CellOffsetTable usedGlyphs, CellOffsetTable glyphs, Stream output, bool includeOptional, bool copyOriginal)
	{
		if (metrics == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (glyphs == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (output == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (!File.Exists(metrics.aami()))
		{
			return;
		}
		using (Stream stream = File.OpenRead(metrics.aami()))
		{
			Reader = new ByteReader(stream);
			long offset = 0L;
			// Collections are scanned for the sub-font whose English-US name ID 4 equals
			// metrics.aamb(); break keeps offset at that sub-font, and without a match the last
			// one is used.
			if (metrics.aami().ToLower().EndsWith(RecordTableEnumerator.b("", 14)))
			{
				uint tableCount = ReadOffset(Reader);
				for (uint i = 0u; i < tableCount; i++)
				{
					offset = 12u + i * 4u;
					stream.Seek(offset, SeekOrigin.Begin);
					offset = Reader.aknv();
					stream.Seek(offset, SeekOrigin.Begin);
					ReadDirectory();
					InitHeader();
					ReadStringTableEntries();
					if (((string)nameTable[4]).Equals(metrics.aamb()))
					{
						break;
					}
				}
			}
			else
			{
				offset = 0L;
			}
			stream.Seek(offset, SeekOrigin.Begin);
			ReadDirectory();
			if (copyOriginal || metrics.aanj())
			{
				BitFlagHelper3.aous(metrics.aami(), output);
				return;
			}
			InitHeader();
			InitMetrics();
			InitOptions();
			InitContext();
			if (includeOptional)
			{
				InitLayout();
				InitIndex();
			}
			// header.atvt == 0 sets the mode flag passed to RecordWriter8, the same test
			// ReadRecord stores on metrics.
			bool flag = header.atvt == 0;
			RecordWriter8 recordWriter = new RecordWriter8(Reader, flag, recordFactory);
			ushort glyphCount = (ushort)recordWriter.AddEntry(GetEntry(RecordTableEnumerator.b("", 14)), GetEntry(RecordTableEnumerator.b("", 14)), glyphs);
			// AddEntry must yield exactly as many entries as glyphs reports; otherwise the write
			// is refused before any output is written.
			if (glyphCount != glyphs.adsl())
			{
				throw new InvalidOperationException(RecordTableEnumerator.b("", 14));
			}
			mainStream = recordWriter.GetMainStream();
			bodyStream = recordWriter.GetBodyStream();
			trailerStream = recordWriter.GetTrailerStream();
			// The ushort cast keeps the low 16 bits; both records get the new count so the
			// rewritten tables agree with the rebuilt data.
			options.ogy = glyphCount;
			metricsRecord.Slot17 = glyphCount;
			if (includeOptional)
			{
				// aqyy and indexRecord are only filled when includeOptional made InitLayout and
				// InitIndex run.
				aqyy.basv(usedGlyphs);
				indexRecord.afvl(glyphs);
			}
			WriteWithOptions(includeOptional, output);
		}
	}

	/// <summary>
	/// Builds a section table for the given glyphs without writing anything. Unlike the writers, a
	/// collection with no sub-font whose name ID 4 in any language equals metrics.aamb() yields
	/// null rather than using the last sub-font.
	/// </summary>
	internal Hashtable ReadEntryTable(FontMetrics metrics, CellOffsetTable glyphs, int tableIndex)
	{
		if (metrics == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		if (glyphs == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		long offset = 0L;
		if (!File.Exists(metrics.aami()))
		{
			return null;
		}
		using (Stream stream = File.OpenRead(metrics.aami()))
		{
			Reader = new ByteReader(stream);
			if (!metrics.aami().ToLower().EndsWith(RecordTableEnumerator.b("", 15)))
			{
				offset = 0L;
				stream.Seek(offset, SeekOrigin.Begin);
				ReadDirectory();
				InitHeader();
				bool flag = header.atvt == 0;
				RecordWriter8 recordWriter = new RecordWriter8(Reader, flag, recordFactory);
				return recordWriter.BuildSectionTable(GetEntry(RecordTableEnumerator.b("", 15)), GetEntry(RecordTableEnumerator.b("", 15)), glyphs, tableIndex);
			}
			uint count = ReadOffset(Reader);
			for (uint i = 0u; i < count; i++)
			{
				offset = 12u + i * 4u;
				stream.Seek(offset, SeekOrigin.Begin);
				offset = Reader.aknv();
				stream.Seek(offset, SeekOrigin.Begin);
				ReadDirectory();
				InitHeader();
				Hashtable names = ReadStringTable();
				foreach (Hashtable entry in names.Values)
				{
					if (((string)entry[4]).Equals(metrics.aamb()))
					{
						stream.Seek(offset, SeekOrigin.Begin);
						ReadDirectory();
						InitHeader();
						bool flag = header.atvt == 0;
						RecordWriter8 recordWriter = new RecordWriter8(Reader, flag, recordFactory);
						return recordWriter.BuildSectionTable(GetEntry(RecordTableEnumerator.b("", 15)), GetEntry(RecordTableEnumerator.b("", 15)), glyphs, tableIndex);
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Same rebuild as WriteEntry for the required tables only, with no copy path and no check of
	/// the returned count; the directory is written, the tables follow, and the directory is
	/// rewritten at position 0 with final offsets.
	/// </summary>
	internal void WriteTable(FontMetrics metrics, CellOffsetTable glyphs, Stream output, bool includeOptional, bool copyOriginal)
	{
		if (metrics == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (glyphs == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (output == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (!File.Exists(metrics.aami()))
		{
			return;
		}
		using (Stream stream = File.OpenRead(metrics.aami()))
		{
			Reader = new ByteReader(stream);
			long offset = 0L;
			if (metrics.aami().ToLower().EndsWith(RecordTableEnumerator.b("", 4)))
			{
				uint tableCount = ReadOffset(Reader);
				for (uint i = 0u; i < tableCount; i++)
				{
					offset = 12u + i * 4u;
					stream.Seek(offset, SeekOrigin.Begin);
					offset = Reader.aknv();
					stream.Seek(offset, SeekOrigin.Begin);
					ReadDirectory();
					InitHeader();
					ReadStringTableEntries();
					if (((string)nameTable[4]).Equals(metrics.aamb()))
					{
						break;
					}
				}
			}
			else
			{
				offset = 0L;
			}
			stream.Seek(offset, SeekOrigin.Begin);
			ReadDirectory();
			InitHeader();
			InitMetrics();
			InitOptions();
			InitContext();
			bool flag = header.atvt == 0;
			RecordWriter8 recordWriter = new RecordWriter8(Reader, flag, recordFactory);
			ushort glyphCount = (ushort)recordWriter.AddEntry(GetEntry(RecordTableEnumerator.b("", 4)), GetEntry(RecordTableEnumerator.b("", 4)), glyphs);
			mainStream = recordWriter.GetMainStream();
			bodyStream = recordWriter.GetBodyStream();
			trailerStream = recordWriter.GetTrailerStream();
			options.ogy = glyphCount;
			metricsRecord.Slot17 = glyphCount;
			writer = new ByteWriter(output);
			int position = WriteDirectory();
			writer.aknq().Position = position;
			WriteAllSections();
			writer.aknq().Position = 0L;
			WriteDirectory();
		}
	}

	/// <summary>
	/// Writes a subset for a Document whose source path and sub-font name come from its own
	/// accessors. A file counts as a collection by its extension or by a 3-character signature read
	/// from its first bytes.
	/// </summary>
	internal void WriteDocument(Document document, CellOffsetTable glyphs, Stream output, bool includeOptional, bool copyOriginal)
	{
		if (document == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (glyphs == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (output == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (!File.Exists(document.__nd59eced1ded07f84c145592f()))
		{
			return;
		}
		using (Stream stream = File.OpenRead(document.__nd59eced1ded07f84c145592f()))
		{
			// Each byte becomes one char, so the signature compare works on the raw bytes.
			char[] signature = new char[3];
			for (int i = 0; i < signature.Length; i++)
			{
				signature[i] = (char)stream.ReadByte();
			}
			string tag = new string(signature);
			Reader = new ByteReader(stream);
			long offset = 0L;
			if (document.__nd59eced1ded07f84c145592f().ToLower().EndsWith(RecordTableEnumerator.b("", 14)) || RecordTableEnumerator.b("", 14).Equals(tag))
			{
				// Reading the signature moved the stream 3 bytes, so it rewinds before reading the
				// collection header.
				stream.Seek(0L, SeekOrigin.Begin);
				uint tableCount = ReadOffset(Reader);
				for (uint i = 0u; i < tableCount; i++)
				{
					offset = 12u + i * 4u;
					stream.Seek(offset, SeekOrigin.Begin);
					offset = Reader.aknv();
					stream.Seek(offset, SeekOrigin.Begin);
					ReadDirectory();
					InitHeader();
					ReadStringTableEntries();
					if (((string)nameTable[4]).Equals(document.__n0b918943df0962bc7a1824c0()))
					{
						break;
					}
				}
			}
			else
			{
				offset = 0L;
			}
			stream.Seek(offset, SeekOrigin.Begin);
			ReadDirectory();
			if (copyOriginal || document.__na68b412c4282555f15546cf6())
			{
				BitFlagHelper3.aous(document.__nd59eced1ded07f84c145592f(), output);
				return;
			}
			InitHeader();
			InitMetrics();
			InitOptions();
			InitContext();
			bool flag = header.atvt == 0;
			RecordWriter8 recordWriter = new RecordWriter8(Reader, flag, recordFactory);
			ushort glyphCount = (ushort)recordWriter.AddEntry(GetEntry(RecordTableEnumerator.b("", 14)), GetEntry(RecordTableEnumerator.b("", 14)), glyphs);
			mainStream = recordWriter.GetMainStream();
			bodyStream = recordWriter.GetBodyStream();
			trailerStream = recordWriter.GetTrailerStream();
			options.ogy = glyphCount;
			metricsRecord.Slot17 = glyphCount;
			writer = new ByteWriter(output);
			int position = WriteDirectory();
			writer.aknq().Position = position;
			WriteAllSections();
			writer.aknq().Position = 0L;
			WriteDirectory();
		}
	}

	/// <summary>
	/// Two passes: the first directory write reserves space and returns where table data starts;
	/// writing the tables stores their final offsets, lengths and checksums in the Directory
	/// entries, and rewriting the directory at 0 records those values.
	/// </summary>
	private void WriteWithOptions(bool includeOptional, Stream output)
	{
		writer = new ByteWriter(output);
		int position = WriteDirectoryWithOptions(includeOptional);
		writer.aknq().Position = position;
		WriteSectionsWithOptions(includeOptional);
		writer.aknq().Position = 0L;
		WriteDirectoryWithOptions(includeOptional);
	}

	/// <summary>
	/// Writes the directory for only the tables present, so the count matches the entries written.
	/// For 13 entries, log2Table gives 3, range is 8 × 16 = 128 and shift is 13 × 16 − 128 = 80.
	/// The return value is the byte just past the 16-byte records, where the first table starts.
	/// More than 20 entries would index past log2Table.
	/// </summary>
	private int WriteDirectoryWithOptions(bool includeOptional)
	{
		writer.aknq(65536);
		ArrayList entries = new ArrayList();
		CollectEntries(requiredTables, entries);
		if (includeOptional)
		{
			CollectEntries(optionalTables, entries);
		}
		writer.aknr(entries.Count);
		int log = log2Table[entries.Count];
		int range = (1 << log) * 16;
		writer.aknr(range);
		writer.aknr(log);
		int shift = entries.Count * 16 - range;
		writer.aknr(shift);
		int result = (int)writer.aknq().Position + entries.Count * 16;
		foreach (FileHeader entry in entries)
		{
			entry.Write(writer);
		}
		return result;
	}

	/// <summary>
	/// Appends directory entries for the named tables in array order, skipping names the font
	/// lacks.
	/// </summary>
	private void CollectEntries(string[] names, ArrayList entries)
	{
		for (int i = 0; i < names.Length; i++)
		{
			FileHeader entry = GetEntry(names[i]);
			if (entry != null)
			{
				entries.Add(entry);
			}
		}
	}

	/// <summary>
	/// The call order fixes the table layout in the output. WriteEntryOrSkip copies a table from
	/// the still-open source, while WriteEntryData writes a rebuilt stream; the last two optional
	/// streams come from aqyy and indexRecord, which exist only after InitLayout and InitIndex.
	/// </summary>
	private void WriteSectionsWithOptions(bool includeOptional)
	{
		WriteEntryOrSkip(RecordTableEnumerator.b("", 7));
		WriteEntryData(RecordTableEnumerator.b("", 7), metricsRecord.ToStream());
		WriteEntryData(RecordTableEnumerator.b("", 7), options.ohm());
		WriteEntryData(RecordTableEnumerator.b("", 7), trailerStream);
		WriteEntryOrSkip(RecordTableEnumerator.b("", 7));
		WriteEntryOrSkip(RecordTableEnumerator.b("", 7));
		WriteEntryOrSkip(RecordTableEnumerator.b("", 7));
		WriteEntryData(RecordTableEnumerator.b("", 7), mainStream);
		WriteEntryData(RecordTableEnumerator.b("", 7), bodyStream);
		if (includeOptional)
		{
			WriteEntryOrSkip(RecordTableEnumerator.b("", 7));
			WriteEntryOrSkip(RecordTableEnumerator.b("", 7));
			WriteEntryData(RecordTableEnumerator.b("", 7), aqyy.afut());
			WriteEntryData(RecordTableEnumerator.b("", 7), indexRecord.afut());
		}
	}

	private void InitIndex()
	{
		SeekToEntry(RecordTableEnumerator.b("", 16));
		indexRecord = new IndexRecord2(Reader);
	}

	/// <summary>
	/// Builds a loader holding metrics for each catalogued file whose family part matches and whose
	/// extension passes one of three checks. Files that fail to load are skipped, so the loader may
	/// hold no metrics, but it is never null.
	/// </summary>
	internal static EntryLoader FindEntry(string family)
	{
		EntryLoader loader = new EntryLoader(family);
		foreach (string key in FileMap.Keys)
		{
			string name = key.Substring(0, key.IndexOf(RecordTableEnumerator.b("", 7)));
			if (!name.Equals(family))
			{
				continue;
			}
			string path = (string)FileMap[key];
			string extension = Path.GetExtension(path);
			bool supported = BitFlagHelper3.aous(extension, RecordTableEnumerator.b("", 7))
				|| BitFlagHelper3.aous(extension, RecordTableEnumerator.b("", 7))
				|| BitFlagHelper3.aous(extension, RecordTableEnumerator.b("", 7));
			if (!supported)
			{
				continue;
			}
			FontFactory factory = new FontFactory(false);
			try
			{
				FontMetrics metrics = factory.LoadEntry(path, family);
				loader.admr(metrics);
			}
			catch (Exception)
			{
			}
		}
		return loader;
	}

	/// <summary>
	/// Reads a table directory at the current position: a leading value, the entry count, three
	/// skipped ushort fields, then one FileHeader per entry. A duplicate Signature makes
	/// SortedList.Add throw ArgumentException.
	/// </summary>
	internal void ReadDirectory()
	{
		Reader.aknu();
		Directory = new SortedList();
		int count = Reader.aknx();
		Reader.aknx();
		Reader.aknx();
		Reader.aknx();
		for (int i = 0; i < count; i++)
		{
			FileHeader entry = new FileHeader(Reader);
			Directory.Add(entry.Signature, entry);
		}
	}

	/// <summary>
	/// Each Init method seeks through SeekToEntry, which throws when the named table is not in
	/// Directory.
	/// </summary>
	internal void InitHeader()
	{
		SeekToEntry(RecordTableEnumerator.b("", 12));
		header = new HeaderRecord2(Reader);
	}

	internal void InitMetrics()
	{
		SeekToEntry(RecordTableEnumerator.b("", 15));
		metricsRecord = new HeaderRecord(Reader);
	}

	internal void InitOptions()
	{
		SeekToEntry(RecordTableEnumerator.b("", 3));
		options = new OptionsRecord3(Reader);
	}

	/// <summary>
	/// Reads name records for all platforms, grouped by language ID boxed as ushort, so lookups
	/// must use a ushort key. Only format 0 is accepted, encodings 0 and 1 are kept, and language 0
	/// is skipped. The read position is restored after each string so records are read in sequence,
	/// and the first string seen for a name ID in a language wins.
	/// </summary>
	internal Hashtable ReadStringTable()
	{
		SeekToEntry(RecordTableEnumerator.b("", 5));
		int start = (int)Reader.aknt().Position;
		ushort format = Reader.aknx();
		if (format != 0)
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 5));
		}
		ushort count = Reader.aknx();
		ushort stringOffset = Reader.aknx();
		Hashtable result = new Hashtable();
		Hashtable names = null;
		for (int i = 0; i < count; i++)
		{
			Reader.aknx();
			ushort encoding = Reader.aknx();
			ushort language = Reader.aknx();
			ushort nameId = Reader.aknx();
			ushort length = Reader.aknx();
			ushort offset = Reader.aknx();
			if (encoding != EncodingUnicode && encoding != EncodingSymbol)
			{
				continue;
			}
			if (language == 0)
			{
				continue;
			}
			if (result.ContainsKey(language))
			{
				names = (Hashtable)result[language];
			}
			else
			{
				names = new Hashtable();
				result[language] = names;
			}
			int position = (int)Reader.aknt().Position;
			// Strings sit at table start plus storage offset plus record offset: a table at 1000
			// with storage offset 60 and record offset 12 reads at 1072.
			Reader.aknt().Position = start + stringOffset + offset;
			byte[] bytes = Reader.aknw(length);
			if (!names.Contains((int)nameId))
			{
				names[(int)nameId] = Encoding.BigEndianUnicode.GetString(bytes);
			}
			Reader.aknt().Position = position;
		}
		return result;
	}

	/// <summary>
	/// Fills nameTable with Windows-platform English-US names keyed by int name ID, with
	/// ReadStringTable's format check, offset rule and first-wins rule.
	/// </summary>
	internal void ReadStringTableEntries()
	{
		SeekToEntry(RecordTableEnumerator.b("", 0));
		int start = (int)Reader.aknt().Position;
		ushort format = Reader.aknx();
		if (format != 0)
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 0));
		}
		ushort count = Reader.aknx();
		ushort stringOffset = Reader.aknx();
		nameTable = new Hashtable();
		for (int i = 0; i < count; i++)
		{
			ushort platform = Reader.aknx();
			ushort encoding = Reader.aknx();
			ushort language = Reader.aknx();
			ushort nameId = Reader.aknx();
			ushort length = Reader.aknx();
			ushort offset = Reader.aknx();
			if (platform != PlatformWindows)
			{
				continue;
			}
			if (encoding != EncodingUnicode && encoding != EncodingSymbol)
			{
				continue;
			}
			if (language != LanguageEnglishUS)
			{
				continue;
			}
			int position = (int)Reader.aknt().Position;
			Reader.aknt().Position = start + stringOffset + offset;
			byte[] bytes = Reader.aknw(length);
			if (!nameTable.Contains((int)nameId))
			{
				nameTable[(int)nameId] = Encoding.BigEndianUnicode.GetString(bytes);
			}
			Reader.aknt().Position = position;
		}
	}

	internal void InitExtended()
	{
		SeekToEntry(RecordTableEnumerator.b("", 3));
		extendedRecord = new ExtendedRecord(Reader);
	}

	/// <summary>
	/// InitMetrics and InitOptions must run first, since the factory is built from
	/// metricsRecord.Slot17 and options.ogy.
	/// </summary>
	internal void InitContext()
	{
		if (metricsRecord == null)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 5));
		}
		if (options == null)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 5));
		}
		SeekToEntry(RecordTableEnumerator.b("", 5));
		recordFactory = new IRecordFactory(Reader, metricsRecord.Slot17, options.ogy);
	}

	internal void InitLayout()
	{
		SeekToEntry(RecordTableEnumerator.b("", 15));
		aqyy = new TableRecordReader(Reader);
	}

	/// <summary>
	/// Scans mapping records for a Windows-platform subtable with encoding 0 or 1 whose first
	/// ushort is 4 and returns its absolute position, or -1 when none matches. The version must be
	/// 0, and each rejected subtable restores the position so the record loop continues.
	/// </summary>
	internal int FindOffset()
	{
		SeekToEntry(RecordTableEnumerator.b("", 5));
		int start = (int)Reader.aknt().Position;
		ushort version = Reader.aknx();
		if (version != 0)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 5));
		}
		ushort count = Reader.aknx();
		for (int i = 0; i < count; i++)
		{
			ushort platform = Reader.aknx();
			ushort encoding = Reader.aknx();
			int offset = Reader.aknu();
			if (platform != PlatformWindows)
			{
				continue;
			}
			if (encoding != EncodingUnicode && encoding != EncodingSymbol)
			{
				continue;
			}
			int position = (int)Reader.aknt().Position;
			int target = start + offset;
			Reader.aknt().Position = target;
			ushort format = Reader.aknx();
			if (format == 4)
			{
				return target;
			}
			Reader.aknt().Position = position;
		}
		return -1;
	}

	/// <summary>
	/// Copies values from header, metricsRecord, extendedRecord, nameTable and recordFactory into a
	/// new FontMetrics, so all of them must be loaded first. A missing family, subfamily or full
	/// name throws through GetStringOrThrow; a missing PostScript name stays null.
	/// </summary>
	internal FontMetrics ReadRecord()
	{
		FontMetrics metrics = new FontMetrics();
		metrics.aamk((int)header.atvl);
		metrics.aamh((int)header.atvm);
		metrics.aamm((int)header.atvn);
		metrics.aamg((int)header.atvo);
		metrics.aamz((int)header.atvp);
		metrics.aamc(GetStringOrThrow(PropertyKey.FamilyName));
		metrics.aame(GetStringOrThrow(PropertyKey.SubfamilyName));
		metrics.aamg(GetStringOrThrow(PropertyKey.FullName));
		metrics.aamb(GetStringOrNull(PropertyKey.PostScriptName));
		metrics.aamo((int)metricsRecord.Slot02);
		// The absolute value is stored, so a negative Slot03 becomes positive.
		metrics.aamb((int)Math.Abs(metricsRecord.Slot03));
		metrics.aamc(metrics.aamn() + metrics.aamp() + metricsRecord.Slot04);
		// Angle in degrees: Slot10 = -1 and Slot09 = 1 give -atan2(-1, 1) = π/4, which is 45.
		metrics.aame((float)(-Math.Atan2(metricsRecord.Slot10, metricsRecord.Slot09) * 180.0 / Math.PI));
		metrics.aana((int)metricsRecord.tmp);
		metrics.aamg(header.atvk);
		metrics.aami((int)extendedRecord.qxm);
		metrics.aamn((int)extendedRecord.qxn);
		metrics.aamj((int)extendedRecord.qxf);
		metrics.aamf((int)extendedRecord.qxh);
		metrics.aamd((int)extendedRecord.qxj);
		metrics.aamr((int)extendedRecord.qxl);
		metrics.aamg(extendedRecord.qyk());
		metrics.aanb((int)extendedRecord.qyg);
		metrics.aamg(GetEntry(RecordTableEnumerator.b("", 9)));
		metrics.aame(GetEntry(RecordTableEnumerator.b("", 9)));
		GetEntry(RecordTableEnumerator.b("", 9));
		metrics.aamc(header.atvt == 0);
		metrics.aamg(aqyy.basv(recordFactory, metrics.aamb()));
		metrics.aamg(aqyy);
		metrics.aamg(new EntryTable(Reader, GetEntry(RecordTableEnumerator.b("", 9)), metrics.aamk().Count + 1));
		metrics.aamg(recordFactory);
		// When this table is present, its offset is used to read a header whose result is stored,
		// and aame(true) is set.
		FileHeader entry = GetEntry(RecordTableEnumerator.b("", 9));
		if (entry != null)
		{
			metrics.aame(true);
			Reader.aknt().Position = entry.Length;
			RecordHeaderReader headerReader = new RecordHeaderReader(Reader);
			metrics.aamg(headerReader.akjy());
		}
		// True only when bit value 4 of qxd is set and bit value 8 is clear: qxd = 4 gives true,
		// qxd = 12 gives false.
		metrics.aamj((extendedRecord.qxd & 4) != 0 && (extendedRecord.qxd & 8) == 0);
		return metrics;
	}

	/// <summary>
	/// Moves Reader to the table's offset, held in the entry's Length field; a name absent from
	/// Directory throws a NullReferenceException.
	/// </summary>
	internal void SeekToEntry(string name)
	{
		FileHeader entry = GetEntry(name);
		Reader.aknt().Position = entry.Length;
	}

	internal FileHeader GetEntry(string name)
	{
		FileHeader entry = (FileHeader)Directory[name];
		if (entry == null)
		{
			return null;
		}
		return entry;
	}

	/// <summary>
	/// Reads Checksum bytes from the table's offset, which by this class's field use is the whole
	/// table.
	/// </summary>
	internal byte[] ReadEntryBytes(string name)
	{
		FileHeader entry = GetEntry(name);
		Reader.aknt().Position = entry.Length;
		return Reader.aknw(entry.Checksum);
	}

	internal string GetStringOrNull(PropertyKey key)
	{
		return nameTable[(int)key] as string;
	}

	/// <summary>
	/// Throws InvalidOperationException when no English-US record for key was read.
	/// </summary>
	internal string GetStringOrThrow(PropertyKey key)
	{
		string text = GetStringOrNull(key);
		if (text == null)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 11));
		}
		return text;
	}

	/// <summary>
	/// Writes the directory header from the fixed count 9: log2Table[9] is 3, range is 128 and
	/// shift is 9 × 16 − 128 = 16. Entries not in Directory are skipped; the return value is the
	/// position after nine 16-byte records, where table data begins.
	/// </summary>
	internal int WriteDirectory()
	{
		writer.aknq(65536);
		int count = requiredTables.Length;
		writer.aknr((ushort)count);
		int log = log2Table[count];
		int range = (1 << log) * 16;
		writer.aknr((ushort)range);
		writer.aknr((ushort)log);
		int shift = count * 16 - range;
		writer.aknr((ushort)shift);
		int result = (int)writer.aknq().Position + count * 16;
		for (int i = 0; i < count; i++)
		{
			FileHeader entry = GetEntry(requiredTables[i]);
			if (entry != null)
			{
				entry.Write(writer);
			}
		}
		return result;
	}

	/// <summary>
	/// Emits the required tables in a fixed order, interleaving copied and rebuilt tables as
	/// WriteSectionsWithOptions does.
	/// </summary>
	internal void WriteAllSections()
	{
		WriteEntryOrSkip(RecordTableEnumerator.b("", 1));
		WriteEntryData(RecordTableEnumerator.b("", 1), metricsRecord.ToStream());
		WriteEntryData(RecordTableEnumerator.b("", 1), options.ohm());
		WriteEntryData(RecordTableEnumerator.b("", 1), trailerStream);
		WriteEntryOrSkip(RecordTableEnumerator.b("", 1));
		WriteEntryOrSkip(RecordTableEnumerator.b("", 1));
		WriteEntryOrSkip(RecordTableEnumerator.b("", 1));
		WriteEntryData(RecordTableEnumerator.b("", 1), mainStream);
		WriteEntryData(RecordTableEnumerator.b("", 1), bodyStream);
	}

	/// <summary>
	/// Records the output position as the table's offset, writes the stream's data, then stores
	/// checksum and length on the entry for the second directory pass. The table must already be in
	/// Directory.
	/// </summary>
	internal void WriteEntryData(string name, MemoryStream data)
	{
		FileHeader entry = GetEntry(name);
		entry.Length = (int)writer.aknq().Position;
		writer.aknr(data.GetBuffer(), 0, (int)data.Length);
		// GetBuffer can be longer than the data, so only Length bytes are written and checksummed.
		entry.Flags = FileHeader.ComputeChecksum(data.GetBuffer(), 0, (int)data.Length);
		entry.Checksum = (int)data.Length;
		FlushWriter();
	}

	/// <summary>
	/// Copies a table's bytes from the source unchanged and records its new offset, keeping the
	/// length and checksum as read. Any failure, including a table the font lacks, is swallowed and
	/// nothing is written for it.
	/// </summary>
	internal void WriteEntryOrSkip(string name)
	{
		try
		{
			FileHeader entry = GetEntry(name);
			Reader.aknt().Position = entry.Length;
			byte[] data = Reader.aknw(entry.Checksum);
			entry.Length = (int)writer.aknq().Position;
			writer.aknr(data, 0, data.Length);
			FlushWriter();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Called after each table write, before the next table's offset is taken.
	/// </summary>
	internal void FlushWriter()
	{
		BitFlagHelper3.aous(writer.aknq(), 4);
	}

	/// <summary>
	/// Skips the collection's 8 leading bytes and reads the sub-font count that follows.
	/// </summary>
	internal uint ReadOffset(ByteReader reader)
	{
		reader.aknw(8);
		return reader.aknv();
	}

	/// <summary>
	/// Parses a font file's name records and returns catalog keys joining the family, a separator
	/// and the name ID 2 text, one per language with a distinct family name. Localized family names
	/// that differ from the English-US family are recorded in familyStyles as aliases for
	/// ResolvePath. Any parse error is swallowed and the keys gathered so far are returned.
	/// </summary>
	internal ArrayList CollectFiles(string path)
	{
		ArrayList result = new ArrayList();
		lastFilePath = path;
		string previous = "";
		string family = "";
		if (!File.Exists(path))
		{
			return result;
		}
		try
		{
			using (Stream stream = File.OpenRead(path))
			{
				Reader = new ByteReader(stream);
				Hashtable names = null;
				string extension = Path.GetExtension(path).ToLower();
				if (extension == null)
				{
					return result;
				}
				if (extension == RecordTableEnumerator.b("", 9))
				{
					uint count = ReadOffset(Reader);
					for (uint i = 0u; i < count; i++)
					{
						long offset = 12u + i * 4u;
						stream.Seek(offset, SeekOrigin.Begin);
						offset = Reader.aknv();
						stream.Seek(offset, SeekOrigin.Begin);
						ReadDirectory();
						InitHeader();
						names = ReadStringTable();
						// Without an English-US record, family keeps the value from the previous
						// sub-font or its initial value.
						if (names.ContainsKey((ushort)LanguageEnglishUS))
						{
							family = (string)((Hashtable)names[(ushort)LanguageEnglishUS])[1];
						}
						foreach (Hashtable entry in names.Values)
						{
							string name = "";
							if (entry[1] != null)
							{
								name = (string)entry[1];
							}
							// previous only catches a name equal to the one just handled;
							// Hashtable order decides which languages come next to each other.
							if (name.Length <= 0 || previous.Equals(name))
							{
								continue;
							}
							if (!familyStyles.ContainsKey(family))
							{
								familyStyles.Add(family, new Hashtable());
							}
							Hashtable styles = (Hashtable)familyStyles[family];
							if (!family.Equals(name))
							{
								styles[name] = 0;
							}
							previous = name;
							result.Add(family + RecordTableEnumerator.b("", 9) + entry[2]);
						}
					}
				}
				else if (extension == RecordTableEnumerator.b("", 9) || extension == RecordTableEnumerator.b("", 9))
				{
					ReadDirectory();
					InitHeader();
					names = ReadStringTable();
					if (names.ContainsKey((ushort)LanguageEnglishUS))
					{
						family = (string)((Hashtable)names[(ushort)LanguageEnglishUS])[1];
						try
						{
							// Keeps the names of the largest file whose English-US name ID 2
							// matches a fixed value, comparing against the stored length.
							if (CellError.barq < stream.Length)
							{
								Hashtable english = (Hashtable)names[(ushort)LanguageEnglishUS];
								if (((string)english[2]).ToLower() == RecordTableEnumerator.b("", 9))
								{
									CellError.baro = (string)english[1];
									CellError.barq = stream.Length;
									CellError.barp = (string)english[2];
								}
							}
						}
						catch
						{
						}
					}
					foreach (Hashtable entry in names.Values)
					{
						string name = "";
						if (entry[1] != null)
						{
							name = (string)entry[1];
						}
						if (name.Length <= 0 || previous.Equals(name))
						{
							continue;
						}
						if (!familyStyles.ContainsKey(family))
						{
							familyStyles.Add(family, new Hashtable());
						}
						Hashtable styles = (Hashtable)familyStyles[family];
						if (!family.Equals(name))
						{
							styles[name] = 0;
						}
						previous = name;
						result.Add(family + RecordTableEnumerator.b("", 9) + entry[2]);
					}
				}
			}
		}
		catch (Exception)
		{
		}
		return result;
	}

	/// <summary>
	/// Fills FileMap from PathQueue folders, then ExtraPaths files, then the files a registry key
	/// lists. An existing key is never replaced, so earlier sources win. Folder and registry
	/// failures are swallowed, but a failure while scanning ExtraPaths is rethrown as a
	/// FormulaException naming the file.
	/// </summary>
	internal void LoadRegistryPaths()
	{
		string currentFile = "";
		if (PathQueue.Count != 0)
		{
			foreach (string folder in PathQueue)
			{
				try
				{
					string[] files = System.IO.Directory.GetFiles(folder);
					for (int i = 0; i < files.Length; i++)
					{
						string file = files[i];
						currentFile = file;
						ArrayList found = CollectFiles(file);
						foreach (object key in found)
						{
							if (key != null && !FileMap.ContainsKey((string)key))
							{
								FileMap[(string)key] = file;
							}
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}
		if (ExtraPaths.Count > 0)
		{
			try
			{
				foreach (string file in ExtraPaths)
				{
					currentFile = file;
					ArrayList found = CollectFiles(file);
					foreach (object key in found)
					{
						if (key != null && !FileMap.ContainsKey((string)key))
						{
							FileMap[(string)key] = file;
						}
					}
				}
			}
			catch (Exception e)
			{
				throw new FormulaException(ErrorCode3.UNEXPECTED, RecordTableEnumerator.b("", 18) + currentFile + RecordTableEnumerator.b("", 18) + e.StackTrace);
			}
		}
		try
		{
			string directoryName = Path.GetDirectoryName(Environment.SystemDirectory);
			string fontsPath = Path.Combine(directoryName, RecordTableEnumerator.b("", 18));
			using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(RecordTableEnumerator.b("", 18), false))
			{
				if (registryKey == null)
				{
					return;
				}
				string[] valueNames = registryKey.GetValueNames();
				for (int i = 0; i < valueNames.Length; i++)
				{
					string name = valueNames[i];
					// Registry values are joined to the folder built beside the system directory;
					// Path.Combine returns a value unchanged when it is already rooted.
					string file = Path.Combine(fontsPath, (string)registryKey.GetValue(name));
					currentFile = file;
					ArrayList found = CollectFiles(file);
					foreach (object key in found)
					{
						if (key != null && !FileMap.ContainsKey((string)key))
						{
							FileMap[(string)key] = file;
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
	/// Maps a requested name to a catalogued family. NUL characters are trimmed from both ends;
	/// then a cached answer, a case-insensitive family match or a case-sensitive alias match is
	/// returned and cached. Otherwise the first family starting with the name, ignoring case, is
	/// returned uncached, and failing that the trimmed name itself. Hashtable order decides ties.
	/// </summary>
	internal static string ResolvePath(string name)
	{
		lock (resolvedNames)
		{
			name = name.Trim(new char[1]);
			string result = (string)resolvedNames[name];
			if (result != null)
			{
				return result;
			}
			foreach (string family in familyStyles.Keys)
			{
				if (family.ToLower().Equals(name.ToLower()))
				{
					result = family;
					break;
				}
				Hashtable styles = (Hashtable)familyStyles[family];
				if (styles.Count != 0 && styles.Contains(name))
				{
					result = family;
					break;
				}
			}
			if (result != null && result.Length > 0)
			{
				resolvedNames[name] = result;
				return result;
			}
			foreach (string family in familyStyles.Keys)
			{
				if (family.ToLower().StartsWith(name.ToLower()))
				{
					return family;
				}
			}
		}
		return name;
	}

	/// <summary>
	/// Same staged scan as LoadRegistryPaths without the registry, ending with a fixed folder. Each
	/// extra file has its own try here, and the final folder overwrites existing keys, so its files
	/// replace earlier mappings.
	/// </summary>
	internal void LoadDirectoryPaths()
	{
		if (PathQueue.Count != 0)
		{
			foreach (string folder in PathQueue)
			{
				try
				{
					string[] files = System.IO.Directory.GetFiles(folder);
					for (int i = 0; i < files.Length; i++)
					{
						string file = files[i];
						ArrayList found = CollectFiles(file);
						foreach (object key in found)
						{
							if (key != null && !FileMap.ContainsKey((string)key))
							{
								FileMap[(string)key] = file;
							}
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}
		if (ExtraPaths.Count > 0)
		{
			foreach (string file in ExtraPaths)
			{
				try
				{
					ArrayList found = CollectFiles(file);
					foreach (object key in found)
					{
						if (key != null && !FileMap.ContainsKey((string)key))
						{
							FileMap[(string)key] = file;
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
			DirectoryInfo fontDirectory = new DirectoryInfo(RecordTableEnumerator.b("", 2));
			FileInfo[] files = fontDirectory.GetFiles();
			foreach (FileInfo fileInfo in files)
			{
				string file = fileInfo.FullName;
				ArrayList found = CollectFiles(file);
				foreach (object key in found)
				{
					FileMap[(string)key] = file;
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// True when the resolved font is the requested family and has a glyph for each character,
	/// ignoring CR and LF; if resolution landed on another family, the answer is false.
	/// </summary>
	internal static bool SupportsText(string family, FontStyle style, string text)
	{
		FontMetrics metrics = ResolveEntryPath(family, style, false);
		if (metrics.aamb() != ResolvePath(family))
		{
			return false;
		}
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] == '\n' || chars[i] == '\r')
			{
				continue;
			}
			uint codePoint = 0u;
			int consumed = DecodeUtf16Char(chars, i, out codePoint);
			// A surrogate pair covers two chars, so the loop skips the low half.
			if (consumed == 2)
			{
				i++;
			}
			// An invalid sequence gives uint.MaxValue, which casts to -1 for the lookup.
			if (!metrics.aamk().ContainsKey((int)codePoint))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Decodes the UTF-16 unit or pair at index and returns the chars used: 1 for a non-surrogate,
	/// 2 for a valid pair, and 0 with codePoint uint.MaxValue for an index out of range, a lone low
	/// surrogate, a high surrogate at the end, or one not followed by a low surrogate.
	/// </summary>
	public static int DecodeUtf16Char(char[] text, int index, out uint codePoint)
	{
		if (index < 0 || index >= text.Length)
		{
			codePoint = uint.MaxValue;
			return 0;
		}
		ushort high = text[index];
		// 55296 to 57343 is the surrogate range; 56320 and above are low surrogates.
		if (high < 55296 || high > 57343)
		{
			codePoint = high;
			return 1;
		}
		if (high >= 56320 || index + 2 > text.Length)
		{
			codePoint = uint.MaxValue;
			return 0;
		}
		ushort low = text[index + 1];
		if (low < 56320 || low > 57343)
		{
			codePoint = uint.MaxValue;
			return 0;
		}
		// Adding 64 before the shift adds 65536: for U+D83D U+DE00, 61 + 64 = 125, 125 << 10 =
		// 128000, plus 512 gives 128512, which is U+1F600.
		codePoint = (low & 1023u) + (((high & 1023u) + 64u) << 10);
		return 2;
	}

	/// <summary>
	/// Creates the shared caches before any instance exists; log2Table must cover the largest
	/// directory, 9 plus 4 = 13 entries.
	/// </summary>
	static FontFactory()
	{
		PathQueue = new ArrayList();
		ExtraPaths = new ArrayList();
		resolvedNames = TableFactory.mah();
		familyStyles = TableFactory.mah();
		loadedFamilies = TableFactory.mah();
		FileMap = TableFactory.mah();
		metricsCache = TableFactory.mah();
		loaderCache = TableFactory.mah();
		requiredTables = new string[9]
		{
			RecordTableEnumerator.b("", 10),
			RecordTableEnumerator.b("", 10),
			RecordTableEnumerator.b("", 10),
			RecordTableEnumerator.b("", 10),
			RecordTableEnumerator.b("", 10),
			RecordTableEnumerator.b("", 10),
			RecordTableEnumerator.b("", 10),
			RecordTableEnumerator.b("", 10),
			RecordTableEnumerator.b("", 10)
		};
		optionalTables = new string[4]
		{
			RecordTableEnumerator.b("", 10),
			RecordTableEnumerator.b("", 10),
			RecordTableEnumerator.b("", 10),
			RecordTableEnumerator.b("", 10)
		};
		// Entry n is floor(log2 n): index 13 holds 3 and index 16 holds 4.
		log2Table = new int[21] { 0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
		Default = null;
	}
}

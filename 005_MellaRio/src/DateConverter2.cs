/*
 * Static helpers for spreadsheet work: converting between A1-style cell references and zero-based
 * row and column indexes, classifying a file or stream from its leading eight bytes (and, for some
 * formats, its internal streams or package entries), and forwarding date, text, palette and
 * settings calls to other classes. The format detectors share one pattern: read an Int64 header,
 * seek back eight bytes, then branch on the whole value, its low 16 bits or its low 32 bits. Where
 * the content alone is ambiguous, they fall back to the file extension. Extension dictionaries are
 * built on first use and kept in static LookupTables fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
partial class DateConverter2 {
	/// <summary>
	/// Process-wide values reached through the getter and setter pairs further down; they start as
	/// null and have no locking around them.
	/// </summary>
	private static string lastMarker;
	private static string defaultName;
	private static string pendingTag;
	public static string GetAppVersion() {
		return AppInfo.GetVersion();
	}
	public static bool IsSpreadsheetFile(string path) {
		// The stream is closed in the finally block, so it is released even when
		// DetectBinaryFormat throws.
		FileStream fileStream = File.OpenRead(path);
		bool result;
		try {
			result = DetectBinaryFormat(fileStream);
		}
		finally {
			fileStream.Close();
		}
		return result;
	}
	/// <summary>
	/// Returns true only when the header matches the signature and a nested storage chain exists:
	/// root, then StringTable.RootStorageName, then "Workbook", with some key containing "STORAGE"
	/// in any letter case. Every missing link returns false.
	/// </summary>
	public static bool DetectBinaryFormat(Stream stream) {
		PropertyLookup storage = null;
		PropertyLookup innerStorage = null;
		BinaryReader binaryReader = new BinaryReader(stream);
		// BinaryReader.ReadInt64 throws EndOfStreamException when fewer than eight bytes remain.
		// The seek back that follows leaves the stream at its starting offset for CompoundFile2.
		long num = binaryReader.ReadInt64();
		stream.Seek(-8L, SeekOrigin.Current);
		if (num != -2226271756974174256L)
		{
			return false;
		}
		CompoundFile2 compoundFile = new CompoundFile2(stream);
		storage = compoundFile.GetRootStorage().GetStorage(StringTable.RootStorageName);
		if (storage == null)
		{
			return false;
		}
		innerStorage = storage.GetStorage("Workbook");
		if (innerStorage == null)
		{
			return false;
		}
		IList keyList = innerStorage.GetKeyList();
		foreach (string item in keyList)
		{
			if (item.ToUpper().IndexOf("STORAGE") != -1)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Splits a reference such as "B3" into a zero-based row and column. For "B3", 'b' gives column
	/// 2, which becomes 1, and "3" gives row 3, which becomes 2. Lowercase letters are accepted.
	/// </summary>
	public static void ParseCellReference(string reference, out int row, out int column) {
		if (reference == null)
		{
			throw new SpreadsheetException(ErrorCode.InvalidArgument, StringTable.Values[9]);
		}
		column = 0;
		int i = 0;
		while (i < reference.Length)
		{
			// OR-ing with 32 folds ASCII uppercase to lowercase, so a single range test on
			// 'a'..'z' accepts both cases. Other characters stay outside that range and end the
			// letter run.
			int letter = reference[i] | 32;
			if (letter < 97 || letter > 122)
			{
				break;
			}
			column = column * 26 + letter - 97 + 1;
			i++;
		}
		// Rejects a reference with no leading letters, or with letters and no digits after them.
		if (i == 0 || i == reference.Length)
		{
			throw new SpreadsheetException(ErrorCode.InvalidArgument, StringTable.Values[90]);
		}
		column--;
		row = 0;
		int k = i;
		while (k < reference.Length)
		{
			int digit = reference[k];
			if (digit < 48 || digit > 57)
			{
				break;
			}
			row = row * 10 + reference[k] - 48;
			k++;
		}
		// Trailing non-digits and row 0 are rejected. Leading zeros pass: "A01" yields row 0.
		if (k != reference.Length || row == 0)
		{
			throw new SpreadsheetException(ErrorCode.InvalidArgument, StringTable.Values[90]);
		}
		row--;
		// The limits are zero-based, allowing 1,048,576 rows and 16,384 columns.
		if (row > 1048575 || column > 16383)
		{
			throw new SpreadsheetException(ErrorCode.InvalidArgument, StringTable.Values[90]);
		}
	}
	/// <summary>
	/// Expects zero-based indexes: row 0 and column 0 give "A1".
	/// </summary>
	public static string BuildCellAddress(int row, int column) {
		WorkbookHelper.ValidateCellIndex(row, column);
		row++;
		return ToColumnLetters(column) + row.ToString();
	}
	/// <summary>
	/// Converts a zero-based column to letters. The last letter comes from index % 26. Each earlier
	/// letter uses (index - 1) % 26 because the system has no zero digit. For 27, the last letter
	/// is 'B', the index becomes 1, and the loop prepends 'A', giving "AB". For 701 the result is
	/// "ZZ".
	/// </summary>
	public static string ToColumnLetters(int index) {
		string text = "";
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		if (index > 16383)
		{
			throw new ArgumentOutOfRangeException();
		}
		text = ((char)(index % 26 + 65)).ToString();
		if (index < 26)
		{
			return text;
		}
		index /= 26;
		while (index > 0)
		{
			int num = (index - 1) % 26;
			index = (index - 1) / 26;
			char c = (char)(num + 65);
			string text2 = c.ToString();
			text = text2 + text;
		}
		return text;
	}
	/// <summary>
	/// Case-insensitive inverse of ToColumnLetters: "AA" accumulates 27 and returns 26. An empty
	/// string skips the loop and returns 0, the same as "A". Any non-letter throws InvalidArgument.
	/// </summary>
	public static int ColumnLettersToIndex(string letters) {
		int num = 0;
		for (int i = 0; i < letters.Length; i++)
		{
			if (char.IsLetter(letters, i))
			{
				int num2 = letters[i] | 32;
				num = num * 26 + (num2 - 97 + 1);
				continue;
			}
			throw new SpreadsheetException(ErrorCode.InvalidArgument, StringTable.Values[91]);
		}
		if (num > 0)
		{
			num--;
		}
		if (num > 16383)
		{
			throw new SpreadsheetException(ErrorCode.OutOfRange, StringTable.Values[91]);
		}
		return num;
	}
	/// <summary>
	/// Unlike ColumnLettersToIndex, letters are not folded to lowercase, so each letter is weighted
	/// by its offset from 'A'. When allowOverflow is true, indexes past 16383 are returned instead
	/// of raising OutOfRange.
	/// </summary>
	internal static int ParseColumnIndex(string letters, bool allowOverflow) {
		int num = 0;
		for (int i = 0; i < letters.Length; i++)
		{
			if (char.IsLetter(letters, i))
			{
				num = num * 26 + (letters[i] - 65 + 1);
				continue;
			}
			throw new SpreadsheetException(ErrorCode.InvalidArgument, StringTable.Values[91]);
		}
		if (num > 0)
		{
			num--;
		}
		if (num > 16383 && !allowOverflow)
		{
			throw new SpreadsheetException(ErrorCode.OutOfRange, StringTable.Values[91]);
		}
		return num;
	}
	/// <summary>
	/// Turns a zero-based index into one-based text: 0 gives "1".
	/// </summary>
	public static string OneBasedText(int index) {
		index++;
		return index.ToString();
	}
	/// <summary>
	/// Inverse of OneBasedText: "1" gives 0. int.Parse throws on null or non-numeric text.
	/// </summary>
	public static int ParseZeroBasedIndex(string text) {
		int result = int.Parse(text) - 1;
		return result;
	}
	public static string SubstringOf(string text, int start, int length) {
		return TextHelper.GetSubstring(text, start, length);
	}
	public static string SliceText(string text, int start, int length) {
		return TextHelper.GetSlice(text, start, length);
	}
	public static DateTime ToDateTime(double serial, bool use1904) {
		return DateConverter.Convert(serial, use1904);
	}
	public static double ToSerialDate(DateTime date, bool use1904) {
		return DateConverter.Convert(date, use1904);
	}
	/// <summary>
	/// A non-empty file is classified by content. If the content is not recognized, the result is
	/// Unknown without consulting the extension. Only an empty file is classified by its extension.
	/// </summary>
	public static DataKind LoadWorkbookFile(string fileName) {
		FileStream fileStream = null;
		try {
			fileStream = System.IO.File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			if (fileStream.Length != 0L)
			{
				bool recognized = false;
				int recordType = 0;
				DataKind kind = ReadWorkbook(null, fileStream, out recognized, out recordType);
				// Closing here and again in the finally block is harmless, because
				// FileStream.Close may be called more than once.
				fileStream.Close();
				if (recognized)
				{
					return kind;
				}
				return DataKind.Unknown;
			}
			string extension = Path.GetExtension(fileName);
			if (extension == null)
			{
				return DataKind.Unknown;
			}
			string text = extension.ToLower();
			// The extension table is built once and cached in a static field. Each extension maps
			// to a small integer, and the switch below turns that integer into a DataKind.
			if (LookupTables.FileExtensionKinds == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
				dictionary.Add(StringTable.Values[88], 0);
				dictionary.Add(StringTable.Values[89], 1);
				dictionary.Add(StringTable.Values[97], 2);
				dictionary.Add(StringTable.Values[98], 3);
				dictionary.Add(StringTable.Values[96], 4);
				dictionary.Add(StringTable.Values[99], 5);
				dictionary.Add(StringTable.Values[92], 6);
				dictionary.Add(StringTable.Values[93], 7);
				dictionary.Add(StringTable.Values[94], 8);
				dictionary.Add(StringTable.Values[95], 9);
				dictionary.Add(StringTable.Values[100], 10);
				dictionary.Add(StringTable.Values[101], 11);
				LookupTables.FileExtensionKinds = dictionary;
			}
			int value;
			if (!LookupTables.FileExtensionKinds.TryGetValue(text, out value))
			{
				return DataKind.Unknown;
			}
			switch (value)
			{
				case 0:
					return DataKind.Biff8;
				case 1:
				case 2:
					return DataKind.OpenXml;
				case 3:
					return DataKind.XmlSpreadsheet;
				case 4:
					return DataKind.OpenXml;
				case 5:
					return DataKind.OpenDocument;
				case 6:
					return DataKind.OpenXml;
				case 7:
				case 8:
					return DataKind.Html;
				case 9:
					return DataKind.TabDelimited;
				case 10:
					return DataKind.Csv;
				case 11:
					return DataKind.Xlsb;
				default:
					return DataKind.Unknown;
			}
		}
		finally {
			if (fileStream != null)
			{
				fileStream.Close();
			}
		}
	}
	public static DataKind LoadWorkbookStream(Stream stream) {
		bool recognized = false;
		int recordType = 0;
		DataKind result = ReadWorkbook(null, stream, out recognized, out recordType);
		if (recognized)
		{
			return result;
		}
		return DataKind.Unknown;
	}
	/// <summary>
	/// Sets recognized to true only for a header this method can place. The compound-file branch
	/// clears it again when neither expected root stream exists. recordType receives the low 16
	/// bits of the header for callers.
	/// </summary>
	internal static DataKind ReadWorkbook(string fileName, Stream stream, out bool recognized, out int recordType) {
		long position = stream.Position;
		recognized = false;
		DataKind result = DataKind.Unknown;
		BinaryReader binaryReader = new BinaryReader(stream);
		long num = binaryReader.ReadInt64();
		recordType = (int)(num & 65535);
		// Seeking back eight bytes leaves the header unread for CompoundFile2 and for
		// DetectTextEncoding.
		stream.Seek(-8L, SeekOrigin.Current);
		if (num == -2226271756974174256L)
		{
			recognized = true;
			CompoundFile2 compoundFile = new CompoundFile2(stream);
			if (compoundFile.GetRootStorage().GetStream(StringTable.Values[112]) != null)
			{
				result = DataKind.Biff8;
			}
			else if (compoundFile.GetRootStorage().GetStream(StringTable.Values[113]) != null)
			{
				result = DataKind.OpenXml;
			}
			else
			{
				recognized = false;
				result = DataKind.Unknown;
			}
			// Restores the caller's original position, because CompoundFile2 reads elsewhere in
			// the stream.
			stream.Seek(position, SeekOrigin.Begin);
			return result;
		}
		if ((num & 4294967295L) == 67324752L)
		{
			recognized = true;
			result = DataKind.OpenXml;
			// With no file name to go on, the whole remaining stream is copied into memory and its
			// package entries are searched. An OpenDocument entry is checked before an Xlsb entry,
			// and OpenXml stays the result if neither is found.
			if (fileName == null)
			{
				MemoryStream memoryStream = new MemoryStream();
				WorkbookHelper.CopyStream(stream, memoryStream);
				CacheFactory cache = CacheFactory.Create(memoryStream);
				if (cache.FindEntry(StringTable.Values[114], true) != -1)
				{
					result = DataKind.OpenDocument;
				}
				else if (cache.FindEntry(StringTable.Values[115], true) != -1)
				{
					result = DataKind.Xlsb;
				}
				cache.Release();
				memoryStream.Close();
				return result;
			}
			string extension = Path.GetExtension(fileName);
			if (extension == null)
			{
				return result;
			}
			string text = extension.ToLower();
			// Lazily built cache of package extensions. Unknown extensions keep the OpenXml
			// default.
			if (LookupTables.LookupTable231 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(StringTable.Values[99], 0);
				dictionary.Add(StringTable.Values[89], 1);
				dictionary.Add(StringTable.Values[97], 2);
				dictionary.Add(StringTable.Values[98], 3);
				dictionary.Add(StringTable.Values[96], 4);
				dictionary.Add(StringTable.Values[101], 5);
				dictionary.Add(StringTable.Values[116], 6);
				LookupTables.LookupTable231 = dictionary;
			}
			int value;
			if (!LookupTables.LookupTable231.TryGetValue(text, out value))
			{
				return result;
			}
			switch (value)
			{
				case 0:
					return DataKind.OpenDocument;
				case 1:
				case 2:
				case 3:
				case 4:
					return DataKind.OpenXml;
				case 5:
				case 6:
					return DataKind.Xlsb;
				default:
					return result;
			}
		}
		// Last resort for text content: kind 1 means XmlSpreadsheet and kind 2 means Html. Any
		// other value leaves the result Unknown and recognized false.
		int textKind = WorkbookHelper.DetectTextEncoding(stream, binaryReader, num);
		switch (textKind)
		{
			case 1:
				recognized = true;
				return DataKind.XmlSpreadsheet;
			case 2:
				recognized = true;
				return DataKind.Html;
		}
		return result;
	}
	public static WorkbookFileFormat ParseFile(string fileName) {
		FileStream fileStream = null;
		WorkbookFileFormat result;
		try {
			fileStream = System.IO.File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			WorkbookFileFormat context = ParseNamedStream(fileName, fileStream);
			fileStream.Close();
			result = context;
		}
		finally {
			if (fileStream != null)
			{
				fileStream.Close();
			}
		}
		return result;
	}
	public static WorkbookFileFormat ParseStream(Stream stream) {
		return ParseNamedStream(null, stream);
	}
	/// <summary>
	/// Finer-grained than ReadWorkbook: it also tells old BIFF generations, PDF and several package
	/// subtypes apart. A null fileName disables every extension fallback, so ParseStream never
	/// returns Csv or TabDelimited.
	/// </summary>
	internal static WorkbookFileFormat ParseNamedStream(string fileName, Stream stream) {
		long position = stream.Position;
		bool recognized = false;
		WorkbookFileFormat result = WorkbookFileFormat.Unknown;
		BinaryReader binaryReader = new BinaryReader(stream);
		long num = binaryReader.ReadInt64();
		int recordType = (int)(num & 65535);
		stream.Seek(-8L, SeekOrigin.Current);
		if (num == -2226271756974174256L)
		{
			CompoundFile2 compoundFile = new CompoundFile2(stream);
			if (compoundFile.GetRootStorage().GetStream(StringTable.Values[112]) != null)
			{
				result = WorkbookFileFormat.Biff8;
			}
			else if (compoundFile.GetRootStorage().GetStream(StringTable.Values[113]) != null)
			{
				result = WorkbookFileFormat.OpenXml;
			}
			else
			{
				// With neither primary stream present, the first six bytes of a third stream
				// decide the result. Only the exact sequence 9, 8, 16, 0, 0, 6 counts as Biff8,
				// and anything else is reported as Biff5.
				MemoryStream memoryStream = compoundFile.GetRootStorage().GetStream(StringTable.Values[125]);
				if (memoryStream == null)
				{
					result = WorkbookFileFormat.Unknown;
				}
				else
				{
					byte[] array = new byte[6];
					memoryStream.Read(array, 0, array.Length);
					if (array[0] != 9 || array[1] != 8 || array[2] != 16 || array[3] != 0 || array[4] != 0 || array[5] != 6)
					{
						result = WorkbookFileFormat.Biff5;
					}
					else
					{
						result = WorkbookFileFormat.Biff8;
					}
				}
			}
			stream.Seek(position, SeekOrigin.Begin);
			return result;
		}
		// The low 16 bits are tested before the 32-bit patterns below, so a matching record type
		// wins over them.
		switch (recordType)
		{
			case 1033:
				return WorkbookFileFormat.Biff4;
			case 521:
				return WorkbookFileFormat.Biff3;
			case 9:
				return WorkbookFileFormat.Biff2;
		}
		if ((num & 4294967295L) == 526345L)
		{
			return WorkbookFileFormat.Biff5;
		}
		if ((num & 4294967295L) == 67324752L)
		{
			result = WorkbookFileFormat.OpenXml;
			if (fileName == null)
			{
				MemoryStream memoryStream2 = new MemoryStream();
				WorkbookHelper.CopyStream(stream, memoryStream2);
				CacheFactory cache = CacheFactory.Create(memoryStream2);
				// The entries are tested in order and the first match wins. When the Values[98]
				// entry exists, StreamExtractor.DetectContext makes the final choice from the
				// cached package.
				if (cache.FindEntry(StringTable.Values[98], true) != -1)
				{
					result = StreamExtractor.DetectContext(cache);
				}
				else if (cache.FindEntry(StringTable.Values[114], true) != -1)
				{
					result = WorkbookFileFormat.OpenDocument;
				}
				else if (cache.FindEntry(StringTable.Values[115], true) != -1)
				{
					result = WorkbookFileFormat.Xlsb;
				}
				else if (cache.FindEntry(StringTable.Values[126], true) != -1)
				{
					result = WorkbookFileFormat.OtherPackage;
				}
				else if (cache.FindEntry(StringTable.Values[127], true) != -1)
				{
					result = WorkbookFileFormat.ForeignPackage;
				}
				else
				{
					result = WorkbookFileFormat.Unknown;
				}
				cache.Release();
				memoryStream2.Close();
				return result;
			}
			string extension = Path.GetExtension(fileName);
			if (extension == null)
			{
				return result;
			}
			if (LookupTables.PackageExtensionContexts == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add(StringTable.Values[88], 0);
				dictionary.Add(StringTable.Values[90], 1);
				dictionary.Add(StringTable.Values[107], 2);
				dictionary.Add(StringTable.Values[111], 3);
				dictionary.Add(StringTable.Values[105], 4);
				dictionary.Add(StringTable.Values[106], 5);
				dictionary.Add(StringTable.Values[101], 6);
				dictionary.Add(StringTable.Values[103], 7);
				LookupTables.PackageExtensionContexts = dictionary;
			}
			int value;
			if (!LookupTables.PackageExtensionContexts.TryGetValue(extension.ToLower(), out value))
			{
				return result;
			}
			switch (value)
			{
				case 0:
					return WorkbookFileFormat.OpenDocument;
				case 1:
					return WorkbookFileFormat.OpenXml;
				case 2:
					return WorkbookFileFormat.OpenXmlTemplate;
				case 3:
					return WorkbookFileFormat.OpenXmlMacro;
				case 4:
					return WorkbookFileFormat.OpenXmlAddIn;
				case 5:
				case 6:
					return WorkbookFileFormat.Xlsb;
				// This extension forces Unknown even though the content matched the package
				// header.
				case 7:
					return WorkbookFileFormat.Unknown;
				default:
					return result;
			}
		}
		if ((num & 4294967295L) == 1178882085L)
		{
			return WorkbookFileFormat.Pdf;
		}
		if (WorkbookHelper.DetectTextEncoding(stream, binaryReader, num) == 1)
		{
			recognized = true;
			result = WorkbookFileFormat.XmlSpreadsheet;
		}
		// A recognized XML spreadsheet, or a stream with no name, returns here. Other unnamed
		// content stays Unknown.
		if (recognized || fileName == null)
		{
			return result;
		}
		string text = Path.GetExtension(fileName);
		if (text == null)
		{
			return result;
		}
		string lowered = text.ToLower();
		if (lowered == StringTable.Values[90])
		{
			return WorkbookFileFormat.Csv;
		}
		if (lowered == StringTable.Values[104])
		{
			return WorkbookFileFormat.TabDelimited;
		}
		return result;
	}
	internal static bool IsEnabled() {
		return ApplicationSettings.GetEnabled();
	}
	public static string StoredName() {
		return ApplicationSettings.GetStoredName();
	}
	public static void SetStoredName(string name) {
		ApplicationSettings.SetStoredName(name);
		// The setting is stored first, then an ApplicationSettings is constructed with true and
		// discarded, so any further effect comes from that constructor.
		new ApplicationSettings(true);
	}
	public static ArrayList History() {
		return ApplicationSettings.HistoryItems;
	}
	public static void SetHistory(ArrayList items) {
		ApplicationSettings.HistoryItems = items;
		new ApplicationSettings(true);
	}
	public static ArrayList Bookmarks() {
		return ApplicationSettings.BookmarkItems;
	}
	public static void SetBookmarks(ArrayList items) {
		ApplicationSettings.BookmarkItems = items;
		new ApplicationSettings(true);
	}
	public static string LastMarker() {
		return DateConverter2.lastMarker;
	}
	public static void SetLastMarker(string value) {
		DateConverter2.lastMarker = value;
	}
	public static string DefaultName() {
		return DateConverter2.defaultName;
	}
	public static void SetDefaultName(string value) {
		DateConverter2.defaultName = value;
	}
	public static string PendingTag() {
		return DateConverter2.pendingTag;
	}
	public static void SetPendingTag(string value) {
		DateConverter2.pendingTag = value;
	}
	public static Color[] BuildPalette(Workbook2 workbook) {
		return ColorPalette.CreateColors(workbook);
	}
	/// <summary>
	/// Translates each BorderStyle5 to the PrintScope of the same name before forwarding to
	/// PtgInfo.WriteRange. An element outside None, Single and Double keeps the default PrintScope
	/// value, while an unmatched style leaves scope at Single. A null styles array throws when its
	/// Length is read.
	/// </summary>
	public static void WriteRange(string name, int first, int last, BorderStyle5[] styles, BorderStyle5 style) {
		PrintScope scope = PrintScope.Single;
		// styles.Length - 1 + 1 equals styles.Length, giving one scope per style.
		PrintScope[] scopes = new PrintScope[styles.Length - 1 + 1];
		for (int i = 0; i < styles.Length; i++)
		{
			switch (styles[i])
			{
				case BorderStyle5.None:
					scopes[i] = PrintScope.None;
					break;
				case BorderStyle5.Single:
					scopes[i] = PrintScope.Single;
					break;
				case BorderStyle5.Double:
					scopes[i] = PrintScope.Double;
					break;
			}
		}
		switch (style)
		{
			case BorderStyle5.None:
				scope = PrintScope.None;
				break;
			case BorderStyle5.Single:
				scope = PrintScope.Single;
				break;
			case BorderStyle5.Double:
				scope = PrintScope.Double;
				break;
		}
		PtgInfo.WriteRange(name, first, last, scopes, scope);
	}
}

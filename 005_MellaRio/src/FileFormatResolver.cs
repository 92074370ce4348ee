/*
 * Translates between file-type, content-type and legacy-type enums, maps file extensions to file
 * types, and builds the FormatHandler for each kind. CreateHandler is the main path: for Auto it
 * passes the path's extension through ParseFileType, and falls back to an owner-only
 * DefaultFormatHandler when nothing resolves. The two string parsers build their lookup tables on
 * first use and keep them in static fields of ExtensionLookup, so later calls reuse the same
 * dictionary. Each table maps a lowercase key to a case index, and a switch turns that index into
 * an enum value. Input that matches nothing ends in a caller-supplied default or Unsupported.
 */
using System.Collections.Generic;
using System.IO;

internal class FileFormatResolver
{
	/// <summary>
	/// Each file type maps to the content type with the same number, and Auto maps to Content6,
	/// like Format6. File types with no case here, such as Format12, Format20, Empty or
	/// Unsupported, yield defaultType.
	/// </summary>
	internal static ContentType ToContentType(FileType type, ContentType defaultType)
	{
		switch (type)
		{
		case FileType.Auto:
			return ContentType.Content6;
		case FileType.Format1:
			return ContentType.Content1;
		case FileType.Format5:
			return ContentType.Content5;
		case FileType.Format6:
			return ContentType.Content6;
		case FileType.Format7:
			return ContentType.Content7;
		case FileType.Format8:
			return ContentType.Content8;
		case FileType.Format9:
			return ContentType.Content9;
		case FileType.Format11:
			return ContentType.Content11;
		case FileType.Format13:
			return ContentType.Content13;
		case FileType.Format14:
			return ContentType.Content14;
		case FileType.Format15:
			return ContentType.Content15;
		case FileType.Format16:
			return ContentType.Content16;
		case FileType.Format17:
			return ContentType.Content17;
		}
		return defaultType;
	}

	/// <summary>
	/// An explicit type skips the extension check entirely. For Auto, a null path or a path without
	/// an extension leaves the type as Auto, and both Auto and Unsupported return the owner-only
	/// DefaultFormatHandler. Example: path "a.dib" with Auto resolves through ParseFileType to
	/// Format6, and the switch returns DefaultFormatHandler(Format6, owner).
	/// </summary>
	internal static FormatHandler CreateHandler(string path, FileType type, FormatHandler owner)
	{
		if (type == FileType.Auto)
		{
			if (path != null)
			{
				// Path.GetExtension returns the extension with its leading dot, or an empty string
				// when there is none. The check below matters because ParseFileType reads the
				// first character of its argument.
				string ext = Path.GetExtension(path);
				if (!string.IsNullOrEmpty(ext))
				{
					type = ParseFileType(ext);
				}
			}
			if (type == FileType.Auto || type == FileType.Unsupported)
			{
				return new DefaultFormatHandler(owner);
			}
		}
		// Types with no case here, such as Format12, Format13, Format17 or Format20, get the same
		// owner-only DefaultFormatHandler as an unresolved Auto, not the typed constructor.
		switch (type)
		{
		case FileType.Format1:
		case FileType.Format11:
			return new PatternFormatHandler(type, owner);
		case FileType.Format5:
			return new CsvFormatHandler(owner);
		case FileType.Format6:
		case FileType.Format7:
		case FileType.Format8:
		case FileType.Format9:
			return new DefaultFormatHandler(type, owner);
		case FileType.Format14:
			return new ArchiveFormatHandler(owner);
		case FileType.Format15:
			return new TextFormatHandler(owner);
		case FileType.Format16:
			return new BinaryFormatHandler(owner);
		// Empty is the only file type that yields a NullFormatHandler, and here it is built
		// without the owner.
		case FileType.Empty:
			return new NullFormatHandler();
		}
		return new DefaultFormatHandler(owner);
	}

	/// <summary>
	/// Matching ignores case because the value is lowercased before lookup. A null value returns
	/// defaultType before the table is built, and a key outside the table also returns defaultType.
	/// </summary>
	internal static ContentType ParseContentType(string value, ContentType defaultType)
	{
		if (value != null)
		{
			string key = value.ToLower();
			// The table is built on the first non-null call and then stays in
			// ExtensionLookup.ContentTypeIndex for all later calls.
			if (ExtensionLookup.ContentTypeIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
				dictionary.Add("", 0);
				dictionary.Add("", 1);
				dictionary.Add("", 2);
				dictionary.Add("", 3);
				dictionary.Add("", 4);
				dictionary.Add("", 5);
				dictionary.Add("", 6);
				dictionary.Add("", 7);
				dictionary.Add("", 8);
				dictionary.Add("", 9);
				dictionary.Add("", 10);
				dictionary.Add("", 11);
				dictionary.Add("", 12);
				dictionary.Add("", 13);
				dictionary.Add("", 14);
				dictionary.Add("", 15);
				dictionary.Add("", 16);
				dictionary.Add("", 17);
				ExtensionLookup.ContentTypeIndex = dictionary;
			}
			if (ExtensionLookup.ContentTypeIndex.TryGetValue(key, out var value2))
			{
				// Some indexes share a result: 0 and 1 both give Content5, 8 and 9 both give
				// Content17, and index 17 gives ContentType.Empty.
				switch (value2)
				{
				case 0:
					return ContentType.Content5;
				case 1:
					return ContentType.Content5;
				case 2:
					return ContentType.Content6;
				case 3:
					return ContentType.Content7;
				case 4:
					return ContentType.Content15;
				case 5:
					return ContentType.Content8;
				case 6:
					return ContentType.Content16;
				case 7:
					return ContentType.Content9;
				case 8:
					return ContentType.Content17;
				case 9:
					return ContentType.Content17;
				case 10:
					return ContentType.Content11;
				case 11:
					return ContentType.Content1;
				case 12:
					return ContentType.Content13;
				case 13:
					return ContentType.Content14;
				case 14:
					return ContentType.Content20;
				case 15:
					return ContentType.Content21;
				case 16:
					return ContentType.Content28;
				case 17:
					return ContentType.Empty;
				}
			}
		}
		return defaultType;
	}

	/// <summary>
	/// The first character is read before any null test, so the argument must be a non-empty
	/// string; CreateHandler only calls this after string.IsNullOrEmpty. The lookup is
	/// case-insensitive through ToLower, and an unknown extension returns Unsupported.
	/// </summary>
	public static FileType ParseFileType(string extension)
	{
		if (!(extension[0] == '.'))
		{
			extension = "" + extension;
		}
		// The table is cached in ExtensionLookup.FileTypeIndex after the first call. Any edit must
		// keep each index number aligned with its case in the switch below.
		if (ExtensionLookup.FileTypeIndex == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(19);
			dictionary.Add("", 0);
			dictionary.Add("", 1);
			dictionary.Add(".dib", 2);
			dictionary.Add("", 3);
			dictionary.Add("", 4);
			dictionary.Add(".emz", 5);
			dictionary.Add("", 6);
			dictionary.Add(".tiff", 7);
			dictionary.Add(".gif", 8);
			dictionary.Add(".gif", 9);
			dictionary.Add("", 10);
			dictionary.Add(".emf", 11);
			dictionary.Add(".jpeg", 12);
			dictionary.Add(".svg", 13);
			dictionary.Add(".wmz", 14);
			dictionary.Add(".emfplus", 15);
			dictionary.Add(".dcx", 16);
			dictionary.Add(".wmx", 17);
			dictionary.Add(".efx", 18);
			ExtensionLookup.FileTypeIndex = dictionary;
		}
		if (extension != null)
		{
			string key = extension.ToLower();
			if (ExtensionLookup.FileTypeIndex.TryGetValue(key, out var value))
			{
				// Several indexes lead to one type: 0 and 1 give Format5, 8 and 9 give Format12,
				// 10 and 11 give Format17, and 15 and 16 give Format14. Example: ".svg" is index
				// 13, so it returns Format1, while ".emfplus" and ".dcx" both return Format14.
				// Index 18, ".efx", yields Empty, which CreateHandler turns into a
				// NullFormatHandler.
				switch (value)
				{
				case 0:
					return FileType.Format5;
				case 1:
					return FileType.Format5;
				case 2:
					return FileType.Format6;
				case 3:
					return FileType.Format7;
				case 4:
					return FileType.Format15;
				case 5:
					return FileType.Format8;
				case 6:
					return FileType.Format16;
				case 7:
					return FileType.Format9;
				case 8:
					return FileType.Format12;
				case 9:
					return FileType.Format12;
				case 10:
					return FileType.Format17;
				case 11:
					return FileType.Format17;
				case 12:
					return FileType.Format11;
				case 13:
					return FileType.Format1;
				case 14:
					return FileType.Format13;
				case 15:
					return FileType.Format14;
				case 16:
					return FileType.Format14;
				case 17:
					return FileType.Format20;
				case 18:
					return FileType.Empty;
				}
			}
		}
		return FileType.Unsupported;
	}

	/// <summary>
	/// The input is lowercased and accepted with or without a leading dot. Only the four listed
	/// values return true, among them ".dib" and ".emz", and null returns false. A non-null
	/// argument must have at least one character, because its first one is read.
	/// </summary>
	public static bool IsKnownExtension(string extension)
	{
		if (extension != null)
		{
			if (extension[0] == '.')
			{
				extension = extension.ToLower();
			}
			else
			{
				extension = "" + extension.ToLower();
			}
			if (extension == "" || extension == "" || extension == ".dib" || extension == ".emz")
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns an extension for seven legacy types and null for all others, including Auto and
	/// Unsupported.
	/// </summary>
	public static string GetLegacyExtension(LegacyFileType type)
	{
		if (type == LegacyFileType.Format1)
		{
			return "";
		}
		if (type == LegacyFileType.Format5)
		{
			return ".tiff";
		}
		if (type == LegacyFileType.Format6)
		{
			return ".gif";
		}
		if (type == LegacyFileType.Format11)
		{
			return ".jpeg";
		}
		if (type == LegacyFileType.Format14)
		{
			return ".emfplus";
		}
		if (type == LegacyFileType.Format15)
		{
			return ".svg";
		}
		if (type == LegacyFileType.Format16)
		{
			return ".dcx";
		}
		return null;
	}

	/// <summary>
	/// Each legacy value with a case maps to the FileType of the same name, and anything else gives
	/// Unsupported.
	/// </summary>
	public static FileType ParseLegacyType(LegacyFileType type)
	{
		switch (type)
		{
		case LegacyFileType.Auto:
			return FileType.Auto;
		case LegacyFileType.Format1:
			return FileType.Format1;
		case LegacyFileType.Format5:
			return FileType.Format5;
		case LegacyFileType.Format6:
			return FileType.Format6;
		case LegacyFileType.Format11:
			return FileType.Format11;
		case LegacyFileType.Format14:
			return FileType.Format14;
		case LegacyFileType.Format15:
			return FileType.Format15;
		case LegacyFileType.Format16:
			return FileType.Format16;
		}
		return FileType.Unsupported;
	}

	/// <summary>
	/// A string is returned for the twelve listed types, and null for the rest, such as Auto,
	/// Format17, Format20, Empty and Unsupported.
	/// </summary>
	public static string GetExtension(FileType type)
	{
		switch (type)
		{
		case FileType.Format1:
			return "";
		case FileType.Format5:
			return "";
		case FileType.Format6:
			return "";
		case FileType.Format7:
			return "";
		case FileType.Format8:
			return "";
		case FileType.Format9:
			return "";
		case FileType.Format11:
			return "";
		case FileType.Format12:
			return "";
		case FileType.Format13:
			return "";
		case FileType.Format14:
			return "";
		case FileType.Format15:
			return "";
		case FileType.Format16:
			return "";
		}
		return null;
	}

	/// <summary>
	/// This reverses ParseLegacyType for its eight types. Format7, Format8 and Format9 fold into
	/// LegacyFileType.Format6, so a round trip through ParseLegacyType turns them into Format6.
	/// Types with no legacy counterpart, such as Format12, Format13 or Empty, give Unsupported.
	/// </summary>
	public static LegacyFileType ToLegacyType(FileType type)
	{
		switch (type)
		{
		case FileType.Auto:
			return LegacyFileType.Auto;
		case FileType.Format1:
			return LegacyFileType.Format1;
		case FileType.Format5:
			return LegacyFileType.Format5;
		case FileType.Format6:
			return LegacyFileType.Format6;
		case FileType.Format7:
			return LegacyFileType.Format6;
		case FileType.Format8:
			return LegacyFileType.Format6;
		case FileType.Format9:
			return LegacyFileType.Format6;
		case FileType.Format11:
			return LegacyFileType.Format11;
		case FileType.Format14:
			return LegacyFileType.Format14;
		case FileType.Format15:
			return LegacyFileType.Format15;
		case FileType.Format16:
			return LegacyFileType.Format16;
		}
		return LegacyFileType.Unsupported;
	}

	/// <summary>
	/// This works like CreateHandler's switch but is driven by content type. Content2 through
	/// Content5 share CsvFormatHandler, and Content10 and Content15 share TextFormatHandler.
	/// Unlisted types such as Content13, Content14 or Content17 fall back to DefaultFormatHandler
	/// for Format6.
	/// </summary>
	internal static FormatHandler CreateContentHandler(ContentType type, FormatHandler owner)
	{
		switch (type)
		{
		case ContentType.Content1:
			return new PatternFormatHandler(FileType.Format1, owner);
		case ContentType.Content2:
		case ContentType.Content3:
		case ContentType.Content4:
		case ContentType.Content5:
			return new CsvFormatHandler(owner);
		case ContentType.Content6:
			return new DefaultFormatHandler(FileType.Format6, owner);
		case ContentType.Content7:
			return new DefaultFormatHandler(FileType.Format7, owner);
		case ContentType.Content8:
			return new DefaultFormatHandler(FileType.Format8, owner);
		case ContentType.Content9:
			return new DefaultFormatHandler(FileType.Format9, owner);
		case ContentType.Content10:
		case ContentType.Content15:
			return new TextFormatHandler(owner);
		case ContentType.Content11:
			return new PatternFormatHandler(FileType.Format11, owner);
		case ContentType.Content16:
			return new BinaryFormatHandler(owner);
		case ContentType.Empty:
			return new NullFormatHandler(owner);
		}
		return new DefaultFormatHandler(FileType.Format6, owner);
	}
}

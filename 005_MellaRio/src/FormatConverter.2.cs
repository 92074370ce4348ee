/*
 * Translates between three format enumerations (FileFormat, FileFormat2 and ExcelVersion2) and
 * builds the IFormatHandler that fits a format, a file name or a version. Extension and
 * version-name lookups lowercase the input, look it up in a dictionary built on first use and
 * cached in FormatTables, and turn the stored index into an enum value with a switch.
 * CreateHandler uses GetFormatFromExtension when the format is Auto. Anything it cannot resolve
 * ends in a DefaultHandler wrapping the caller's handler.
 */
using System.Collections.Generic;
using System.IO;

internal partial class FormatConverter
{
	/// <summary>
	/// The OpenXml 2010/2013/2016 and OpenXmlBinary variants, plus any unlisted value, return
	/// defaultVersion, so with default OpenXml a FileFormat.OpenXml2013 yields
	/// ExcelVersion2.OpenXml.
	/// </summary>
	internal static ExcelVersion2 ResolveVersion(FileFormat format, ExcelVersion2 defaultVersion)
	{
		switch (format)
		{
		// Auto resolves to Csv, not to defaultVersion.
		case FileFormat.Auto:
			return ExcelVersion2.Csv;
		case FileFormat.OpenXml:
			return ExcelVersion2.OpenXml;
		case FileFormat.OpenXml2010:
		case FileFormat.OpenXml2013:
		case FileFormat.OpenXml2016:
			return defaultVersion;
		case FileFormat.Binary97:
			return ExcelVersion2.Binary97;
		case FileFormat.Csv:
			return ExcelVersion2.Csv;
		case FileFormat.TabDelimited:
			return ExcelVersion2.TabDelimited;
		case FileFormat.Html:
			return ExcelVersion2.Html;
		case FileFormat.Text:
			return ExcelVersion2.Text;
		case FileFormat.OpenXmlBinary2010:
			return defaultVersion;
		case FileFormat.MacroEnabled:
			return ExcelVersion2.MacroEnabled;
		case FileFormat.OpenXmlBinary:
			return defaultVersion;
		case FileFormat.Template:
			return ExcelVersion2.Template;
		case FileFormat.OpenDocument:
			return ExcelVersion2.OpenDocument;
		case FileFormat.Archive:
			return ExcelVersion2.Archive;
		case FileFormat.Xml:
			return ExcelVersion2.Xml;
		case FileFormat.Pdf:
			return ExcelVersion2.Pdf;
		default:
			return defaultVersion;
		}
	}

	/// <summary>
	/// Every branch except Empty passes the caller's handler into the new handler. With Auto, the
	/// format comes from the file name's extension, and a null name or an unrecognised extension
	/// gives a plain DefaultHandler.
	/// </summary>
	internal static IFormatHandler CreateHandler(string fileName, FileFormat format, IFormatHandler handler)
	{
		if (format == FileFormat.Auto)
		{
			if (fileName == null)
			{
				return new DefaultHandler(handler);
			}
			// Path.GetExtension returns an empty string for a name with no extension.
			// GetFormatFromExtension turns that into Unknown, so a name such as "report" reaches
			// the DefaultHandler return below.
			string extension = Path.GetExtension(fileName);
			if (extension != null)
			{
				format = GetFormatFromExtension(extension);
			}
			if (format == FileFormat.Auto || format == FileFormat.Unknown)
			{
				return new DefaultHandler(handler);
			}
		}
		// An auto-detected Et, or any value without a case, falls to the default DefaultHandler.
		// Only the four text-like formats use the DefaultHandler overload that takes the format.
		switch (format)
		{
		case FileFormat.OpenXml:
		case FileFormat.MacroEnabled:
			return new VersionedHandler(format, handler);
		case FileFormat.OpenXml2010:
		case FileFormat.OpenXml2013:
		case FileFormat.OpenXml2016:
		case FileFormat.OpenXmlBinary2010:
		case FileFormat.OpenXmlBinary:
		case FileFormat.Template:
			return new DefaultHandler(handler);
		case FileFormat.Binary97:
			return new LegacyHandler(handler);
		case FileFormat.Csv:
		case FileFormat.TabDelimited:
		case FileFormat.Html:
		case FileFormat.Text:
			return new DefaultHandler(format, handler);
		case FileFormat.OpenDocument:
			return new StreamHandler(handler);
		case FileFormat.Archive:
			return new ZipHandler(handler);
		case FileFormat.Xml:
			return new XmlHandler(handler);
		case FileFormat.Empty:
			return new NullHandler();
		default:
			return new DefaultHandler(handler);
		}
	}

	/// <summary>
	/// Returns defaultVersion for a null name or a name not in the table. Indices 0 and 1 both give
	/// Binary97, and 8 and 9 both give Pdf.
	/// </summary>
	internal static ExcelVersion2 ParseVersion(string name, ExcelVersion2 defaultVersion)
	{
		ExcelVersion2 result = defaultVersion;
		if (name == null)
		{
			return result;
		}
		// ToLower applies the current culture's casing rules, so the table is matched against
		// lowercased input.
		string key = name.ToLower();
		// The table is built only while FormatTables.VersionMap is null and then reused by later
		// calls. Its capacity of 18 equals the number of entries added.
		if (FormatTables.VersionMap == null)
		{
			Dictionary<string, int> map = new Dictionary<string, int>(18);
			map.Add("", 0);
			map.Add("", 1);
			map.Add("", 2);
			map.Add("", 3);
			map.Add("", 4);
			map.Add("", 5);
			map.Add("", 6);
			map.Add("", 7);
			map.Add("", 8);
			map.Add("", 9);
			map.Add("", 10);
			map.Add("", 11);
			map.Add("", 12);
			map.Add("", 13);
			map.Add("", 14);
			map.Add("", 15);
			map.Add("", 16);
			map.Add("", 17);
			FormatTables.VersionMap = map;
		}
		int index;
		if (!FormatTables.VersionMap.TryGetValue(key, out index))
		{
			return result;
		}
		// The cases cover indices 0 through 17, every value the table stores, so a found key
		// always changes the result.
		switch (index)
		{
		case 0:
		case 1:
			result = ExcelVersion2.Binary97;
			break;
		case 2:
			result = ExcelVersion2.Csv;
			break;
		case 3:
			result = ExcelVersion2.TabDelimited;
			break;
		case 4:
			result = ExcelVersion2.Archive;
			break;
		case 5:
			result = ExcelVersion2.Html;
			break;
		case 6:
			result = ExcelVersion2.Xml;
			break;
		case 7:
			result = ExcelVersion2.Text;
			break;
		case 8:
		case 9:
			result = ExcelVersion2.Pdf;
			break;
		case 10:
			result = ExcelVersion2.MacroEnabled;
			break;
		case 11:
			result = ExcelVersion2.OpenXml;
			break;
		case 12:
			result = ExcelVersion2.Template;
			break;
		case 13:
			result = ExcelVersion2.OpenDocument;
			break;
		case 14:
			result = ExcelVersion2.Et;
			break;
		case 15:
			result = ExcelVersion2.Ett;
			break;
		case 16:
			result = ExcelVersion2.Uos;
			break;
		case 17:
			result = ExcelVersion2.Empty;
			break;
		}
		return result;
	}

	/// <summary>
	/// Null or empty input returns Unknown before any indexing, which keeps extension[0] from
	/// throwing.
	/// </summary>
	public static FileFormat GetFormatFromExtension(string extension)
	{
		if (string.IsNullOrEmpty(extension))
		{
			return FileFormat.Unknown;
		}
		// Input whose first character is not a dot gets a prefix concatenated, so it is normalised
		// before the lowercase lookup.
		if (extension[0] != '.')
		{
			extension = string.Concat("", extension);
		}
		string key = extension.ToLower();
		// The table is built once and cached in FormatTables.ExtensionMap, and a missing key
		// returns Unknown. Index pairs 0/1, 8/9, 10/11 and 15/16 each share one format.
		if (FormatTables.ExtensionMap == null)
		{
			Dictionary<string, int> map = new Dictionary<string, int>(19);
			map.Add("", 0);
			map.Add("", 1);
			map.Add("", 2);
			map.Add("", 3);
			map.Add("", 4);
			map.Add("", 5);
			map.Add("", 6);
			map.Add("", 7);
			map.Add("", 8);
			map.Add("", 9);
			map.Add("", 10);
			map.Add("", 11);
			map.Add("", 12);
			map.Add("", 13);
			map.Add("", 14);
			map.Add("", 15);
			map.Add("", 16);
			map.Add("", 17);
			map.Add("", 18);
			FormatTables.ExtensionMap = map;
		}
		int index;
		if (!FormatTables.ExtensionMap.TryGetValue(key, out index))
		{
			return FileFormat.Unknown;
		}
		switch (index)
		{
		case 0:
		case 1:
			return FileFormat.Binary97;
		case 2:
			return FileFormat.Csv;
		case 3:
			return FileFormat.TabDelimited;
		case 4:
			return FileFormat.Archive;
		case 5:
			return FileFormat.Html;
		case 6:
			return FileFormat.Xml;
		case 7:
			return FileFormat.Text;
		case 8:
		case 9:
			return FileFormat.OpenXmlBinary;
		case 10:
		case 11:
			return FileFormat.Pdf;
		case 12:
			return FileFormat.MacroEnabled;
		case 13:
			return FileFormat.OpenXml;
		case 14:
			return FileFormat.Template;
		case 15:
		case 16:
			return FileFormat.OpenDocument;
		case 17:
			return FileFormat.Et;
		case 18:
			return FileFormat.Empty;
		default:
			return FileFormat.Unknown;
		}
	}

	/// <summary>
	/// The check does not consult ExtensionMap. It returns true only when the normalised text
	/// equals one of the four strings compared below, so an extension GetFormatFromExtension
	/// recognises may still be reported as unsupported.
	/// </summary>
	public static bool IsSupportedExtension(string extension)
	{
		if (string.IsNullOrEmpty(extension))
		{
			return false;
		}
		// Both branches lowercase the text, and only the branch for input without a leading dot
		// adds a prefix first.
		if (extension[0] != '.')
		{
			extension = "" + extension.ToLower();
		}
		else
		{
			extension = extension.ToLower();
		}
		string text = extension;
		if (text == "")
		{
			return true;
		}
		if (text == "")
		{
			return true;
		}
		if (text == "")
		{
			return true;
		}
		if (text == "")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only seven FileFormat2 members have a name, and the others, including Auto and Unknown,
	/// return null.
	/// </summary>
	public static string GetRecordName(FileFormat2 record)
	{
		switch (record)
		{
		case FileFormat2.OpenXml:
			return "";
		case FileFormat2.Binary97:
			return "";
		case FileFormat2.Csv:
			return "";
		case FileFormat2.MacroEnabled:
			return "";
		case FileFormat2.OpenDocument:
			return "";
		case FileFormat2.Archive:
			return "";
		case FileFormat2.Xml:
			return "";
		default:
			return null;
		}
	}

	/// <summary>
	/// Round trips can lose detail: FileFormat.Html goes to FileFormat2.Csv through
	/// GetRecordFromFormat and comes back here as FileFormat.Csv.
	/// </summary>
	public static FileFormat GetFormatFromRecord(FileFormat2 record)
	{
		switch (record)
		{
		case FileFormat2.Auto:
			return FileFormat.Auto;
		case FileFormat2.OpenXml:
			return FileFormat.OpenXml;
		case FileFormat2.Binary97:
			return FileFormat.Binary97;
		case FileFormat2.Csv:
			return FileFormat.Csv;
		case FileFormat2.MacroEnabled:
			return FileFormat.MacroEnabled;
		case FileFormat2.OpenDocument:
			return FileFormat.OpenDocument;
		case FileFormat2.Archive:
			return FileFormat.Archive;
		case FileFormat2.Xml:
			return FileFormat.Xml;
		default:
			return FileFormat.Unknown;
		}
	}

	/// <summary>
	/// Twelve formats are named, and values such as Auto, Pdf and the OpenXml year variants return
	/// null.
	/// </summary>
	public static string GetFormatName(FileFormat format)
	{
		switch (format)
		{
		case FileFormat.OpenXml:
			return "";
		case FileFormat.Binary97:
			return "";
		case FileFormat.Csv:
			return "";
		case FileFormat.TabDelimited:
			return "";
		case FileFormat.Html:
			return "";
		case FileFormat.Text:
			return "";
		case FileFormat.MacroEnabled:
			return "";
		case FileFormat.OpenXmlBinary:
			return "";
		case FileFormat.Template:
			return "";
		case FileFormat.OpenDocument:
			return "";
		case FileFormat.Archive:
			return "";
		case FileFormat.Xml:
			return "";
		default:
			return null;
		}
	}

	/// <summary>
	/// Csv, Html, TabDelimited and Text all collapse to FileFormat2.Csv. OpenXmlBinary and Template
	/// go to Unknown explicitly, the same result as the default branch.
	/// </summary>
	public static FileFormat2 GetRecordFromFormat(FileFormat format)
	{
		switch (format)
		{
		case FileFormat.Auto:
			return FileFormat2.Auto;
		case FileFormat.OpenXml:
			return FileFormat2.OpenXml;
		case FileFormat.Binary97:
			return FileFormat2.Binary97;
		case FileFormat.Csv:
		case FileFormat.Html:
			return FileFormat2.Csv;
		case FileFormat.TabDelimited:
		case FileFormat.Text:
			return FileFormat2.Csv;
		case FileFormat.MacroEnabled:
			return FileFormat2.MacroEnabled;
		case FileFormat.OpenXmlBinary:
			return FileFormat2.Unknown;
		case FileFormat.Template:
			return FileFormat2.Unknown;
		case FileFormat.OpenDocument:
			return FileFormat2.OpenDocument;
		case FileFormat.Archive:
			return FileFormat2.Archive;
		case FileFormat.Xml:
			return FileFormat2.Xml;
		default:
			return FileFormat2.Unknown;
		}
	}

	/// <summary>
	/// This is the ExcelVersion2 counterpart of CreateHandler, but its mapping differs.
	/// OpenDocument, OpenXmlBinary, Template and unlisted versions get a Csv DefaultHandler rather
	/// than a StreamHandler or a plain DefaultHandler, and Empty passes the caller's handler to
	/// NullHandler.
	/// </summary>
	internal static IFormatHandler CreateVersionHandler(ExcelVersion2 version, IFormatHandler handler)
	{
		switch (version)
		{
		case ExcelVersion2.OpenXml:
			return new VersionedHandler(FileFormat.OpenXml, handler);
		// The three Legacy versions share LegacyHandler with Binary97.
		case ExcelVersion2.Legacy2:
		case ExcelVersion2.Legacy3:
		case ExcelVersion2.Legacy4:
		case ExcelVersion2.Binary97:
			return new LegacyHandler(handler);
		case ExcelVersion2.Csv:
			return new DefaultHandler(FileFormat.Csv, handler);
		case ExcelVersion2.TabDelimited:
			return new DefaultHandler(FileFormat.TabDelimited, handler);
		case ExcelVersion2.Html:
			return new DefaultHandler(FileFormat.Html, handler);
		case ExcelVersion2.Text:
			return new DefaultHandler(FileFormat.Text, handler);
		// ZipPackage and Archive both produce a ZipHandler.
		case ExcelVersion2.ZipPackage:
		case ExcelVersion2.Archive:
			return new ZipHandler(handler);
		case ExcelVersion2.MacroEnabled:
			return new VersionedHandler(FileFormat.MacroEnabled, handler);
		case ExcelVersion2.OpenXmlBinary:
		case ExcelVersion2.Template:
		case ExcelVersion2.OpenDocument:
			return new DefaultHandler(FileFormat.Csv, handler);
		case ExcelVersion2.Xml:
			return new XmlHandler(handler);
		case ExcelVersion2.Empty:
			return new NullHandler(handler);
		default:
			return new DefaultHandler(FileFormat.Csv, handler);
		}
	}
}

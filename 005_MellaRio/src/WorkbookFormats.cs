/*
 * Translates between three enum views of a workbook file kind (BiffRecordType formats, sprἋ
 * versions and sprᤸ parts) and extension strings, which come from RecordTableEnumerator.b.
 * Extension lookups lower-case the input and consult one of two static dictionaries, built on
 * first use and kept afterwards. Each dictionary yields only an index, which a switch then turns
 * into the enum value. CreateHandler and CreateVersionHandler sit at the end of this path: they
 * choose an IContentHandler implementation and hand the caller's parent handler to it. Input that
 * matches nothing falls back to a caller-supplied default, to BiffRecordType.ᜎ, to sprᤸ.ᜊ or to
 * null, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal partial class WorkbookFormats
{
    /// <summary>
    /// Cache for DetectVersion that maps a lower-cased extension key to an index from 0 to 17,
    /// which the switch there turns into a sprἋ value. It stays null until the first DetectVersion
    /// call with a non-null extension.
    /// </summary>
    private static Dictionary<string, int> extensionVersions;

    /// <summary>
    /// Cache for GetFormatFromExtension that maps a lower-cased extension key to an index from 0 to
    /// 18, which the switch there turns into a BiffRecordType. It stays null until the first lookup
    /// with a non-empty extension.
    /// </summary>
    private static Dictionary<string, int> extensionFormats;

    /// <summary>
    /// Maps a format to a version by a fixed switch. Formats with no case, such as ᜎ, ᜆ, ᜏ or None,
    /// return defaultVersion unchanged. Because ᜍ and ᜁ both give sprἋ.ᜆ, a version cannot always
    /// be traced back to one format.
    /// </summary>
    internal static sprἋ ToExcelVersion(BiffRecordType format, sprἋ defaultVersion)
    {
        switch (format)
        {
            case BiffRecordType.ᜍ:
                return sprἋ.ᜆ;
            case BiffRecordType.ᜀ:
                return sprἋ.ᜀ;
            case BiffRecordType.ᜁ:
                return sprἋ.ᜆ;
            case BiffRecordType.ᜂ:
                return sprἋ.ᜈ;
            case BiffRecordType.ᜃ:
                return sprἋ.ᜊ;
            case BiffRecordType.ᜄ:
                return sprἋ.ᜌ;
            case BiffRecordType.ᜋ:
                return sprἋ.Text;
            case BiffRecordType.ᜅ:
                return sprἋ.ᜏ;
            case BiffRecordType.ᜈ:
                return sprἋ.ᜑ;
            case BiffRecordType.ᜌ:
                return sprἋ.Binary;
            case BiffRecordType.ᜉ:
                return sprἋ.Delimited;
            case BiffRecordType.ᜊ:
                return sprἋ.ᜁ;
            case BiffRecordType.ᜇ:
                return sprἋ.ᜐ;
        }
        return defaultVersion;
    }

    /// <summary>
    /// Chooses the handler for a format and wraps parent in it. When format is ᜍ, the file name's
    /// extension gets the first chance to name a concrete format; the switch below then handles
    /// whatever format results.
    /// </summary>
    internal static IContentHandler CreateHandler(string fileName, BiffRecordType format, IContentHandler parent)
    {
        if (format == BiffRecordType.ᜍ)
        {
            if (fileName != null)
            {
                // Path.GetExtension returns null only for a null path, and an empty string when
                // the name has no extension. GetFormatFromExtension turns that empty string into
                // ᜎ.
                string pathName = Path.GetExtension(fileName);
                if (pathName != null)
                {
                    format = GetFormatFromExtension(pathName);
                }
            }
            // Neither the caller nor the extension named a known format, so the parent-only
            // ExportOptions constructor is used. This check runs only for an initial ᜍ; a caller
            // that passes ᜎ directly lands in the default case below, which builds the same kind
            // of handler.
            if (format == BiffRecordType.ᜍ || format == BiffRecordType.ᜎ)
            {
                return new ExportOptions(parent);
            }
        }
        // After an extension lookup, format can be any value GetFormatFromExtension returns. None
        // gives a NullHandler, and ᜇ has no case, so it falls to the default.
        switch (format)
        {
            case BiffRecordType.ᜀ:
                return new DelegateHandler(format, parent);
            // ExportOptions receives the format for ᜁ through ᜄ, while ᜈ, ᜆ and the default use
            // the parent-only constructor.
            case BiffRecordType.ᜁ:
                    return new ExportOptions(format, parent);
            case BiffRecordType.ᜂ:
                    return new ExportOptions(format, parent);
            case BiffRecordType.ᜃ:
                    return new ExportOptions(format, parent);
            case BiffRecordType.ᜄ:
                    return new ExportOptions(format, parent);
            case BiffRecordType.ᜅ:
                return new DelegateHandler(format, parent);
            case BiffRecordType.ᜈ:
                    return new ExportOptions(parent);
            case BiffRecordType.ᜊ:
                return new PassthroughHandler(parent);
            case BiffRecordType.ᜋ:
                return new TextHandler(parent);
            case BiffRecordType.ᜆ:
                    return new ExportOptions(parent);
            case BiffRecordType.ᜌ:
                return new BinaryHandler(parent);
            case BiffRecordType.ᜉ:
                return new StringHandler(parent);
            case BiffRecordType.None:
                return new NullHandler();
            default:
                    return new ExportOptions(parent);
        }
    }

    /// <summary>
    /// Picks a version for an extension and returns defaultVersion for a null extension or a key
    /// with no table entry. Unlike GetFormatFromExtension, it adds no prefix, so only the letter
    /// case of the input is normalised before the lookup.
    /// </summary>
    internal static sprἋ DetectVersion(string extension, sprἋ defaultVersion)
    {
        sprἋ result = defaultVersion;
        if (extension != null)
        {
            string key = extension.ToLower();
            // The table is built once, when first needed, and later calls reuse it; its capacity
            // of 18 matches its 18 entries.
            if (extensionVersions == null)
            {
                int num = 12;
                extensionVersions = new Dictionary<string, int>(18)
                {
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 0 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 1 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 2 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 3 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 4 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 5 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 6 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 7 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 8 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 9 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 10 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 11 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 12 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 13 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 14 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 15 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 16 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 17 }
                };
            }
            int value;
            if (extensionVersions.TryGetValue(key, out value))
            {
                // Some indices share a result: 0 and 1 both give sprἋ.ᜁ, and 8 and 9 both give
                // sprἋ.ᜐ. For example, a key stored with index 7 yields sprἋ.ᜌ, which
                // CreateVersionHandler turns into ExportOptions with format ᜄ.
                switch (value)
                {
                    case 0:
                    case 1:
                        result = sprἋ.ᜁ;
                        break;
                    case 2:
                        result = sprἋ.ᜆ;
                        break;
                    case 3:
                        result = sprἋ.ᜈ;
                        break;
                    case 4:
                        result = sprἋ.Text;
                        break;
                    case 5:
                        result = sprἋ.ᜊ;
                        break;
                    case 6:
                        result = sprἋ.Binary;
                        break;
                    case 7:
                        result = sprἋ.ᜌ;
                        break;
                    case 8:
                    case 9:
                        result = sprἋ.ᜐ;
                        break;
                    case 10:
                        result = sprἋ.ᜏ;
                        break;
                    case 11:
                        result = sprἋ.ᜀ;
                        break;
                    case 12:
                        result = sprἋ.ᜑ;
                        break;
                    case 13:
                        result = sprἋ.Delimited;
                        break;
                    case 14:
                        result = sprἋ.Template;
                        break;
                    case 15:
                        result = sprἋ.MacroTemplate;
                        break;
                    case 16:
                        result = sprἋ.ᜠ;
                        break;
                    case 17:
                        result = sprἋ.ᜡ;
                        break;
                }
            }
        }
        // This still holds defaultVersion when the key was missing.
        return result;
    }

    /// <summary>
    /// Resolves an extension to a format. Null, empty or unknown input gives ᜎ, while a table match
    /// can give any listed format, None included.
    /// </summary>
    public static BiffRecordType GetFormatFromExtension(string extension)
    {
        if (!string.IsNullOrEmpty(extension))
        {
            int num = 14;
            // Input whose first character is not '.' gets a prefix from RecordTableEnumerator.b.
            // Input that already starts with '.' is looked up as given, apart from case.
            if (extension[0] != '.')
            {
                extension = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("āԤ؆", num) + extension;
            }
            // The whole key, prefix included, is lower-cased, so the lookup ignores the caller's
            // letter case.
            string key = extension.ToLower();
            if (extensionFormats == null)
            {
                // The table has 19 entries with indices 0 to 18; it is built once and reused by
                // later calls.
                extensionFormats = new Dictionary<string, int>(19)
                {
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 0 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 1 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 2 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 3 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 4 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 5 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 6 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 7 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 8 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 9 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 10 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 11 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 12 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 13 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 14 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 15 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 16 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 17 },
                    { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), 18 }
                };
            }
            int value;
            if (extensionFormats.TryGetValue(key, out value))
            {
                // Pairs of indices share a format: 0 and 1 give ᜊ, 8 and 9 give ᜆ, 10 and 11 give
                // ᜇ, and 15 and 16 give ᜉ. Index 18 gives None, which CreateHandler turns into a
                // NullHandler. For example, a key stored with index 6 yields ᜌ, and CreateHandler
                // then builds a BinaryHandler.
                switch (value)
                {
                    case 0:
                    case 1:
                        return BiffRecordType.ᜊ;
                    case 2:
                        return BiffRecordType.ᜁ;
                    case 3:
                        return BiffRecordType.ᜂ;
                    case 4:
                        return BiffRecordType.ᜋ;
                    case 5:
                        return BiffRecordType.ᜃ;
                    case 6:
                        return BiffRecordType.ᜌ;
                    case 7:
                        return BiffRecordType.ᜄ;
                    case 8:
                    case 9:
                        return BiffRecordType.ᜆ;
                    case 10:
                    case 11:
                        return BiffRecordType.ᜇ;
                    case 12:
                        return BiffRecordType.ᜅ;
                    case 13:
                        return BiffRecordType.ᜀ;
                    case 14:
                        return BiffRecordType.ᜈ;
                    case 15:
                    case 16:
                        return BiffRecordType.ᜉ;
                    case 17:
                        return BiffRecordType.ᜏ;
                    case 18:
                        return BiffRecordType.None;
                }
            }
        }
        // Reached for null or empty input and for keys that are not in the table.
        return BiffRecordType.ᜎ;
    }

    /// <summary>
    /// Returns true only when the lower-cased extension equals one of four strings from
    /// RecordTableEnumerator.b; null or empty input is false without any comparison. It does not
    /// consult extensionFormats.
    /// </summary>
    public static bool IsSupportedExtension(string extension)
    {
        if (string.IsNullOrEmpty(extension))
        {
            return false;
        }
        int num = 7;
        if (extension[0] != '.')
        {
            // In this branch only the caller's part is lower-cased; the prefix is used exactly as
            // RecordTableEnumerator.b returns it.
            extension = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("āԤ؆", num) + extension.ToLower();
        }
        else
        {
            extension = extension.ToLower();
        }
        // A match on any of the first three strings skips the body and returns true. When none of
        // them match, the result is the equality test against the fourth, so a match with any of
        // the four gives true.
        if (!(extension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("āԤ؆", num)) && !(extension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("āԤ؆", num)) && extension != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("āԤ؆", num))
        {
            return extension == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("āԤ؆", num);
        }
        return true;
    }

    /// <summary>
    /// Gives an extension string for seven parts. ᜀ, ᜊ and any other part return null, so callers
    /// must check the result before using it.
    /// </summary>
    public static string PartToExtension(sprᤸ part)
    {
        int num = 7;
        switch (part)
        {
            case sprᤸ.ᜁ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case sprᤸ.ᜇ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case sprᤸ.ᜂ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case sprᤸ.ᜃ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case sprᤸ.ᜆ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case sprᤸ.ᜈ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
            case sprᤸ.ᜉ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        }
        return null;
    }

    /// <summary>
    /// Maps a format to a part. ᜁ, ᜂ, ᜃ and ᜄ all collapse to sprᤸ.ᜂ, and ᜈ shares sprᤸ.ᜊ with the
    /// fallback for formats that have no case, such as ᜆ, ᜇ, ᜎ or None.
    /// </summary>
    public static sprᤸ FormatToPart(BiffRecordType format)
    {
        switch (format)
        {
            case BiffRecordType.ᜍ:
                return sprᤸ.ᜀ;
            case BiffRecordType.ᜀ:
                return sprᤸ.ᜁ;
            case BiffRecordType.ᜁ:
                return sprᤸ.ᜂ;
            case BiffRecordType.ᜂ:
                return sprᤸ.ᜂ;
            case BiffRecordType.ᜃ:
                return sprᤸ.ᜂ;
            case BiffRecordType.ᜄ:
                return sprᤸ.ᜂ;
            case BiffRecordType.ᜅ:
                return sprᤸ.ᜃ;
            case BiffRecordType.ᜈ:
                return sprᤸ.ᜊ;
            case BiffRecordType.ᜉ:
                return sprᤸ.ᜆ;
            case BiffRecordType.ᜊ:
                return sprᤸ.ᜇ;
            case BiffRecordType.ᜋ:
                return sprᤸ.ᜈ;
            case BiffRecordType.ᜌ:
                return sprᤸ.ᜉ;
        }
        return sprᤸ.ᜊ;
    }

    /// <summary>
    /// Turns a part back into a format, but it does not fully reverse FormatToPart. For example,
    /// format ᜃ goes to part ᜂ and comes back as ᜁ. Format ᜈ goes to part ᜊ, which has no case
    /// here, and comes back as ᜎ.
    /// </summary>
    public static BiffRecordType ToFormat(sprᤸ part)
    {
        switch (part)
        {
            case sprᤸ.ᜀ:
                return BiffRecordType.ᜍ;
            case sprᤸ.ᜁ:
                return BiffRecordType.ᜀ;
            case sprᤸ.ᜂ:
                return BiffRecordType.ᜁ;
            case sprᤸ.ᜃ:
                return BiffRecordType.ᜅ;
            case sprᤸ.ᜆ:
                return BiffRecordType.ᜉ;
            case sprᤸ.ᜇ:
                return BiffRecordType.ᜊ;
            case sprᤸ.ᜈ:
                return BiffRecordType.ᜋ;
            case sprᤸ.ᜉ:
                return BiffRecordType.ᜌ;
        }
        return BiffRecordType.ᜎ;
    }

    /// <summary>
    /// Returns an extension string for a format. Ten formats pass seed 10 with one input string,
    /// and ᜆ and ᜈ pass it with another. ᜍ, ᜇ, ᜏ, ᜎ, None and any other format with no case return
    /// null.
    /// </summary>
    public static string FormatToExtension(BiffRecordType format)
    {
        switch (format)
        {
            case BiffRecordType.ᜀ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("旨", 10);
            case BiffRecordType.ᜁ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("旨", 10);
            case BiffRecordType.ᜂ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("旨", 10);
            case BiffRecordType.ᜃ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("旨", 10);
            case BiffRecordType.ᜄ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("旨", 10);
            case BiffRecordType.ᜊ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("旨", 10);
            case BiffRecordType.ᜋ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("旨", 10);
            case BiffRecordType.ᜌ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("旨", 10);
            case BiffRecordType.ᜆ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case BiffRecordType.ᜈ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case BiffRecordType.ᜅ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("旨", 10);
            case BiffRecordType.ᜉ:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("旨", 10);
        }
        return null;
    }

    /// <summary>
    /// Picks a handler from a version rather than a format, supplying the format itself to
    /// ExportOptions and DelegateHandler. Versions with no case, such as Delimited, Template,
    /// MacroTemplate, ᜐ or ᜑ, fall to ExportOptions with format ᜁ. As a result, going through
    /// ToExcelVersion and then this method need not give the handler CreateHandler gives. Format ᜉ,
    /// for example, gets a StringHandler there but becomes version Delimited here.
    /// </summary>
    internal static IContentHandler CreateVersionHandler(sprἋ version, IContentHandler parent)
    {
        switch (version)
        {
            case sprἋ.ᜀ:
                return new DelegateHandler(BiffRecordType.ᜀ, parent);
            // Versions ᜁ through ᜄ all share a PassthroughHandler, which CreateHandler uses only
            // for format ᜊ.
            case sprἋ.ᜁ:
            case sprἋ.ᜂ:
            case sprἋ.ᜃ:
            case sprἋ.ᜄ:
                return new PassthroughHandler(parent);
            case sprἋ.ᜊ:
                return new ExportOptions(BiffRecordType.ᜃ, parent);
            case sprἋ.ᜌ:
                return new ExportOptions(BiffRecordType.ᜄ, parent);
            case sprἋ.ᜎ:
            case sprἋ.Text:
                return new TextHandler(parent);
            case sprἋ.ᜏ:
                return new DelegateHandler(BiffRecordType.ᜅ, parent);
            case sprἋ.ᜆ:
                return new ExportOptions(BiffRecordType.ᜁ, parent);
            case sprἋ.ᜈ:
                return new ExportOptions(BiffRecordType.ᜂ, parent);
            case sprἋ.Binary:
                return new BinaryHandler(parent);
            // Unlike the None case in CreateHandler, this NullHandler receives the parent.
            case sprἋ.ᜡ:
                return new NullHandler(parent);
            default:
                return new ExportOptions(BiffRecordType.ᜁ, parent);
        }
    }
}

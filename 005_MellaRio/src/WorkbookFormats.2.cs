/*
 * Translates between file extensions, document format codes, content kinds and format groups, and
 * picks the document handler to create for a given format or content kind. CreateHandler is the
 * main path: when the format is Default it takes the file name's extension, resolves it through
 * FormatFromExtension, then switches on the resolved format to build a handler that receives the
 * caller's parent. The two extension tables are static fields built on the first lookup and reused
 * by later calls. The remaining methods are standalone switch mappings whose unlisted cases fall
 * back to Auto, Other, null or a caller-supplied default.
 */
using System.Collections.Generic;
using System.IO;

internal partial class WorkbookFormats
{
    /// <summary>
    /// Cache for KindFromExtension; stays null until that method first runs and then holds the
    /// lowercased-extension table whose numbers select a ContentKind.
    /// </summary>
    private static Dictionary<string, int> extensionKinds;

    /// <summary>
    /// Cache for FormatFromExtension, built the same lazy way; its numbers follow their own scheme,
    /// so number 3 here yields None while number 3 in extensionKinds yields WorkbookV2.
    /// </summary>
    private static Dictionary<string, int> extensionFormats;

    /// <summary>
    /// Default is treated as WorkbookV1. Formats without a case here, such as Auto, None,
    /// XmlWorkbook and Other, return the caller's fallback instead.
    /// </summary>
    internal static ContentKind MapFormatToKind(DocumentFormat format, ContentKind fallback) {
        switch (format)
        {
            case DocumentFormat.Default:
                return ContentKind.WorkbookV1;
            case DocumentFormat.Csv:
                return ContentKind.Csv;
            case DocumentFormat.TextDocument:
                return ContentKind.TextDocument;
            case DocumentFormat.WorkbookV1:
                return ContentKind.WorkbookV1;
            case DocumentFormat.WorkbookV2:
                return ContentKind.WorkbookV2;
            case DocumentFormat.WorkbookV3:
                return ContentKind.WorkbookV3;
            case DocumentFormat.WorkbookV4:
                return ContentKind.WorkbookV4;
            case DocumentFormat.TabDelimited:
                return ContentKind.TabDelimited;
            case DocumentFormat.XmlSpreadsheet:
                return ContentKind.XmlSpreadsheet;
            case DocumentFormat.Chart:
                return ContentKind.Chart;
            case DocumentFormat.Spreadsheet:
                return ContentKind.Spreadsheet;
            case DocumentFormat.BinaryDocument:
                return ContentKind.BinaryDocument;
            case DocumentFormat.Web:
                return ContentKind.Web;
        }
        return fallback;
    }

    /// <summary>
    /// The file name is consulted only when format is Default; an explicit format wins even if the
    /// name's extension says otherwise.
    /// </summary>
    internal static IDocumentHandler CreateHandler(string fileName, DocumentFormat format, IDocumentHandler parent) {
        string extension;
        DocumentFormat resolved;
        if (format == DocumentFormat.Default)
        {
            if (fileName != null)
            {
                extension = Path.GetExtension(fileName);
                // Path.GetExtension returns the extension with its leading dot, or an empty string
                // when there is none; this check keeps an empty value away from
                // FormatFromExtension, which reads the first character directly.
                if (!string.IsNullOrEmpty(extension))
                {
                    format = FormatFromExtension(extension);
                }
            }
            // Covers both a missing or empty extension (format is still Default) and an
            // unrecognised one (FormatFromExtension returns Auto). For example, "report.zzz" with
            // no table entry resolves to Auto and gets a parentless-format GenericHandler.
            if (format == DocumentFormat.Default || format == DocumentFormat.Auto)
            {
                return new GenericHandler(parent);
            }
        }
        resolved = format;
        // None can arrive either explicitly or from an extension whose table number is 3; its
        // handler is built without the parent.
        if (resolved == DocumentFormat.None)
        {
            return new EmptyDocumentHandler();
        }
        switch (resolved)
        {
            case DocumentFormat.Csv:
                // Csv and TabDelimited share CsvFormat, which receives the resolved format so it
                // can tell the two apart.
                return new CsvFormat(format, parent);
            case DocumentFormat.TextDocument:
                return new TextDocumentHandler(parent);
            case DocumentFormat.WorkbookV1:
            case DocumentFormat.WorkbookV2:
            case DocumentFormat.WorkbookV3:
            case DocumentFormat.WorkbookV4:
                return new GenericHandler(format, parent);
            case DocumentFormat.TabDelimited:
                return new CsvFormat(format, parent);
            case DocumentFormat.BinaryDocument:
                return new BinaryDocumentHandler(parent);
            case DocumentFormat.Spreadsheet:
                return new SpreadsheetHandler(parent);
            case DocumentFormat.Chart:
                return new ChartHandler(parent);
        }
        // XmlWorkbook, XmlSpreadsheet, Web, Other and Auto all end up here, as a GenericHandler
        // with no explicit format.
        return new GenericHandler(parent);
    }

    /// <summary>
    /// Unlike FormatFromExtension, this method accepts null and does not add a missing dot, so the
    /// text must match a table key exactly after lowercasing.
    /// </summary>
    internal static ContentKind KindFromExtension(string extension, ContentKind fallback) {
        ContentKind result = fallback;
        if (extension == null)
        {
            return result;
        }
        string text = extension.ToLower();
        if (text == null)
        {
            return result;
        }
        if (extensionKinds == null)
        {
            extensionKinds = new Dictionary<string, int>(18)
            {
                { "", 0 },
                { "", 1 },
                { "", 2 },
                { "", 3 },
                { "", 4 },
                { "", 5 },
                { "", 6 },
                { "", 7 },
                { "", 8 },
                { "", 9 },
                { "", 10 },
                { "", 11 },
                { "", 12 },
                { "", 13 },
                { "", 14 },
                { "", 15 },
                { "", 16 },
                { "", 17 }
            };
        }
        // An extension not in the table leaves result at the caller's fallback.
        if (!extensionKinds.TryGetValue(text, out var value))
        {
            return result;
        }
        switch (value)
        {
            // Table numbers 0 and 1 both give TextDocument and 8 and 9 both give Web, so several
            // extensions can share one kind.
            case 0:
            case 1:
                result = ContentKind.TextDocument;
                break;
            case 2:
                result = ContentKind.WorkbookV1;
                break;
            case 3:
                result = ContentKind.WorkbookV2;
                break;
            case 4:
                result = ContentKind.Spreadsheet;
                break;
            case 5:
                result = ContentKind.WorkbookV3;
                break;
            case 6:
                result = ContentKind.BinaryDocument;
                break;
            case 7:
                result = ContentKind.WorkbookV4;
                break;
            case 8:
            case 9:
                result = ContentKind.Web;
                break;
            case 10:
                result = ContentKind.TabDelimited;
                break;
            case 11:
                result = ContentKind.Csv;
                break;
            case 12:
                result = ContentKind.XmlSpreadsheet;
                break;
            case 13:
                result = ContentKind.Chart;
                break;
            case 14:
                result = ContentKind.Markup;
                break;
            case 15:
                result = ContentKind.FixedLayout;
                break;
            case 16:
                result = ContentKind.Graphic;
                break;
            // Number 17 yields None, an explicit answer rather than the fallback, which a caller
            // can use to tell a recognised extension with no content from an unrecognised one.
            case 17:
                result = ContentKind.None;
                break;
        }
        return result;
    }

    /// <summary>
    /// The extension must be non-null and non-empty because its first character is read before any
    /// other check. A missing dot is added, so "csv" and ".csv" are looked up the same way.
    /// </summary>
    public static DocumentFormat FormatFromExtension(string extension) {
        if (extension[0] != '.')
        {
            extension = '.' + extension;
        }
        string lowered = extension.ToLower();
        if (lowered == null)
        {
            return DocumentFormat.Auto;
        }
        if (extensionFormats == null)
        {
            extensionFormats = new Dictionary<string, int>(19)
            {
                { "", 0 },
                { "", 1 },
                { "", 2 },
                { "", 3 },
                { "", 4 },
                { "", 5 },
                { "", 6 },
                { "", 7 },
                { "", 8 },
                { "", 9 },
                { "", 10 },
                { "", 11 },
                { "", 12 },
                { "", 13 },
                { "", 14 },
                { "", 15 },
                { "", 16 },
                { "", 17 },
                { "", 18 }
            };
        }
        // A miss falls through to Auto, which CreateHandler treats like Default and answers with a
        // GenericHandler.
        if (extensionFormats.TryGetValue(lowered, out var value))
        {
            switch (value)
            {
                case 0:
                case 1:
                    return DocumentFormat.TextDocument;
                case 2:
                    return DocumentFormat.WorkbookV1;
                case 3:
                    return DocumentFormat.None;
                case 4:
                    return DocumentFormat.Spreadsheet;
                case 5:
                    return DocumentFormat.WorkbookV3;
                case 6:
                    return DocumentFormat.BinaryDocument;
                case 7:
                    return DocumentFormat.WorkbookV4;
                case 8:
                case 9:
                    // Numbers 8 and 9 give XmlWorkbook here, whereas the same numbers in
                    // KindFromExtension give Web; the two tables are not interchangeable.
                    return DocumentFormat.XmlWorkbook;
                case 10:
                case 11:
                    return DocumentFormat.Web;
                case 12:
                    return DocumentFormat.TabDelimited;
                case 13:
                    return DocumentFormat.Csv;
                case 14:
                    return DocumentFormat.XmlSpreadsheet;
                case 15:
                case 16:
                    return DocumentFormat.Chart;
                case 17:
                    return DocumentFormat.Other;
                case 18:
                    return DocumentFormat.WorkbookV2;
            }
        }
        return DocumentFormat.Auto;
    }

    /// <summary>
    /// Checks only the four literals below and does not use either lookup table. Both branches
    /// lowercase, so "CEL" becomes ".cel" and "Prn" becomes ".prn" and each returns true.
    /// </summary>
    public static bool IsKnownExtension(string extension) {
        if (extension[0] != '.')
        {
            extension = '.' + extension.ToLower();
        }
        else
        {
            extension = extension.ToLower();
        }
        if (extension == ".cel" || extension == ".celx" || extension == ".prn" || extension == ".eml")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps a group to an extension string; groups without a case, including Default and Other,
    /// return null just as Stream and Custom do.
    /// </summary>
    public static string GetExtensionName(FormatGroup group) {
        switch (group)
        {
            case FormatGroup.Csv:
            case FormatGroup.Chart:
            case FormatGroup.Spreadsheet:
            case FormatGroup.BinaryDocument:
            case FormatGroup.Workbook:
            case FormatGroup.TabDelimited:
                return ".rtf";
            case FormatGroup.TextDocument:
                return ".txt";
            case FormatGroup.Stream:
            case FormatGroup.Custom:
                return null;
        }
        return null;
    }

    /// <summary>
    /// Every workbook version collapses to one group in ToFormatGroup and comes back here as
    /// WorkbookV1, so a round trip from WorkbookV3 to group and back yields WorkbookV1. Stream,
    /// Custom, Other and any unlisted group become Auto.
    /// </summary>
    public static DocumentFormat ToFormat(FormatGroup group) {
        switch (group)
        {
            case FormatGroup.Default:
                return DocumentFormat.Default;
            case FormatGroup.Csv:
                return DocumentFormat.Csv;
            case FormatGroup.TextDocument:
                return DocumentFormat.TextDocument;
            case FormatGroup.Workbook:
                return DocumentFormat.WorkbookV1;
            case FormatGroup.TabDelimited:
                return DocumentFormat.TabDelimited;
            case FormatGroup.Chart:
                return DocumentFormat.Chart;
            case FormatGroup.Spreadsheet:
                return DocumentFormat.Spreadsheet;
            case FormatGroup.BinaryDocument:
                return DocumentFormat.BinaryDocument;
            default:
                return DocumentFormat.Auto;
        }
    }

    /// <summary>
    /// Formats without a case, such as Default, Auto, None, Web and Other, return null, while Csv
    /// returns an empty string, so callers need to handle both null and empty results.
    /// </summary>
    public static string GetFormatExtension(DocumentFormat format) {
        switch (format)
        {
            case DocumentFormat.Csv:
                return "";
            case DocumentFormat.WorkbookV1:
            case DocumentFormat.TextDocument:
                return ".xlt";
            case DocumentFormat.WorkbookV2:
            case DocumentFormat.WorkbookV3:
            case DocumentFormat.WorkbookV4:
            case DocumentFormat.XmlWorkbook:
                return ".xlsx";
            case DocumentFormat.TabDelimited:
                return ".xls";
            case DocumentFormat.XmlSpreadsheet:
                return ".csv";
            case DocumentFormat.Chart:
                return ".ods";
            case DocumentFormat.Spreadsheet:
            case DocumentFormat.BinaryDocument:
                return ".txt";
        }
        return null;
    }

    /// <summary>
    /// XmlWorkbook, XmlSpreadsheet and any unlisted format share FormatGroup.Other, so this mapping
    /// cannot be reversed for them.
    /// </summary>
    public static FormatGroup ToFormatGroup(DocumentFormat format) {
        switch (format)
        {
            case DocumentFormat.Default:
                return FormatGroup.Default;
            case DocumentFormat.Csv:
                return FormatGroup.Csv;
            case DocumentFormat.TextDocument:
                return FormatGroup.TextDocument;
            case DocumentFormat.WorkbookV1:
            case DocumentFormat.WorkbookV2:
            case DocumentFormat.WorkbookV3:
            case DocumentFormat.WorkbookV4:
                return FormatGroup.Workbook;
            case DocumentFormat.TabDelimited:
                return FormatGroup.TabDelimited;
            case DocumentFormat.XmlWorkbook:
                return FormatGroup.Other;
            case DocumentFormat.XmlSpreadsheet:
                return FormatGroup.Other;
            case DocumentFormat.Chart:
                return FormatGroup.Chart;
            case DocumentFormat.Spreadsheet:
                return FormatGroup.Spreadsheet;
            case DocumentFormat.BinaryDocument:
                return FormatGroup.BinaryDocument;
            default:
                return FormatGroup.Other;
        }
    }

    /// <summary>
    /// Builds a handler from a content kind rather than a format. Template, XML spreadsheet and
    /// chart kinds share the WorkbookV1 handler, and any unlisted kind, for example Web or Markup,
    /// also falls back to WorkbookV1.
    /// </summary>
    internal static IDocumentHandler CreateWriter(ContentKind kind, IDocumentHandler parent) {
        switch (kind)
        {
            case ContentKind.Csv:
                return new CsvFormat(DocumentFormat.Csv, parent);
            case ContentKind.PlainText:
            case ContentKind.UnicodeText:
            case ContentKind.FormattedText:
            case ContentKind.TextDocument:
                return new TextDocumentHandler(parent);
            case ContentKind.WorkbookV1:
            case ContentKind.WorkbookTemplate:
            case ContentKind.XmlSpreadsheet:
            case ContentKind.Chart:
                return new GenericHandler(DocumentFormat.WorkbookV1, parent);
            case ContentKind.WorkbookV2:
                return new GenericHandler(DocumentFormat.WorkbookV2, parent);
            case ContentKind.WorkbookV3:
                return new GenericHandler(DocumentFormat.WorkbookV3, parent);
            case ContentKind.WorkbookV4:
                return new GenericHandler(DocumentFormat.WorkbookV4, parent);
            case ContentKind.SpreadsheetTemplate:
            case ContentKind.Spreadsheet:
                return new SpreadsheetHandler(parent);
            case ContentKind.TabDelimited:
                return new CsvFormat(DocumentFormat.TabDelimited, parent);
            // Here the empty handler is given the parent, whereas CreateHandler builds it without
            // one.
            case ContentKind.None:
                return new EmptyDocumentHandler(parent);
            case ContentKind.BinaryDocument:
                return new BinaryDocumentHandler(parent);
        }
        return new GenericHandler(DocumentFormat.WorkbookV1, parent);
    }
}

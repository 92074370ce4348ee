/*
 * Converts between three format identifiers (TokenKind2, Session and ContentType), file extensions
 * and name strings, and builds the BufferBase handler that wraps a caller's buffer for a chosen
 * format. The string lookups share one pattern: on first use a dictionary from lowercased key to
 * small integer index is built and cached in a LookupTables field, and a switch then turns that
 * index into an enum value. CreateHandler uses ParseFileFormat to resolve a Default format from a
 * file name before choosing a handler. CreateFunctionHandler does the same handler choice starting
 * from a Session value. The two cached tables are the only state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormatConverter
{
    #region Methods

    /// <summary>
    /// Maps a TokenKind2 to the matching Session member of the same name; any format with no case
    /// here (for example Unknown, Template, Legacy or Empty) yields the caller's fallback instead
    /// of an exception.
    /// </summary>
    internal static Session MapFormatToCode(TokenKind2 format, Session fallback)
    {
        switch (format)
        {
            // Default is treated as Document rather than passed to the fallback, so a caller's
            // fallback is never used for Default.
            case TokenKind2.Default:
                return Session.Document;
            case TokenKind2.Package:
                return Session.Package;
            case TokenKind2.Delimited:
                return Session.Delimited;
            case TokenKind2.Document:
                return Session.Document;
            case TokenKind2.Markup:
                return Session.Markup;
            case TokenKind2.Sheet:
                return Session.Sheet;
            case TokenKind2.Workbook:
                return Session.Workbook;
            case TokenKind2.OpenPackage:
                return Session.OpenPackage;
            case TokenKind2.Image:
                return Session.Image;
            case TokenKind2.Stream:
                return Session.Stream;
            case TokenKind2.Binary:
                return Session.Binary;
            case TokenKind2.FixedBlock:
                return Session.FixedBlock;
            case TokenKind2.Macro:
                return Session.Macro;
            default:
                return fallback;
        }
    }

    /// <summary>
    /// Picks a handler for the format, wrapping the given buffer; when the format is Default, the
    /// file name's extension decides it. Example: Default with a name whose extension
    /// ParseFileFormat maps to Delimited returns a CsvHandler.
    /// </summary>
    internal static BufferBase CreateHandler(string fileName, TokenKind2 format, BufferBase buffer)
    {
        // Only a Default format is refined from the name; an explicit format is kept even if the
        // extension disagrees. Path.GetExtension returns an empty string for a name without an
        // extension, which ParseFileFormat turns into Unknown.
        if (format == TokenKind2.Default && fileName != null)
        {
            string extension = Path.GetExtension(fileName);
            if (extension != null)
            {
                format = ParseFileFormat(extension);
            }
        }

        // Both an unresolved Default and Unknown get the one-argument ChainedWriter, which is
        // given no format.
        if (format == TokenKind2.Default || format == TokenKind2.Unknown)
        {
            return new ChainedWriter(buffer);
        }

        switch (format)
        {
            case TokenKind2.Package:
            case TokenKind2.OpenPackage:
                return new ZipHandler(format, buffer);
            case TokenKind2.Delimited:
                return new CsvHandler(buffer);
            case TokenKind2.Document:
            case TokenKind2.Markup:
            case TokenKind2.Sheet:
            case TokenKind2.Workbook:
                // These four formats share one writer type and differ only in the format passed to
                // it.
                return new ChainedWriter(format, buffer);
            case TokenKind2.Stream:
                return new StreamHandler(buffer);
            case TokenKind2.Binary:
                return new BinaryHandler(buffer);
            case TokenKind2.FixedBlock:
                return new FixedBlockBuffer(buffer);
            case TokenKind2.Empty:
                return new EmptyHandler();
            // Formats with no case here, such as Image, Template, Macro and Legacy from
            // ParseFileFormat, also fall back to the one-argument ChainedWriter.
            default:
                return new ChainedWriter(buffer);
        }
    }

    /// <summary>
    /// Resolves a name to a Session by case-insensitive table lookup; a null name or one not in the
    /// table returns the fallback.
    /// </summary>
    internal static Session LookupFunctionCode(string name, Session fallback)
    {
        if (name == null)
        {
            return fallback;
        }

        // Lowercasing here matches the lowercase-insensitive lookup below, since the dictionary
        // uses the default ordinal string comparer.
        string key = name.ToLower();
        // The table is built once and cached in LookupTables.baxe; later calls reuse it.
        // Dictionary.Add throws if two keys are equal, so the 18 keys must stay distinct and each
        // maps to its position 0 to 17.
        if (LookupTables.baxe == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(18);
            table.Add(RecordTableEnumerator.b("", 9), 0);
            table.Add(RecordTableEnumerator.b("", 9), 1);
            table.Add(RecordTableEnumerator.b("", 9), 2);
            table.Add(RecordTableEnumerator.b("", 9), 3);
            table.Add(RecordTableEnumerator.b("", 9), 4);
            table.Add(RecordTableEnumerator.b("", 9), 5);
            table.Add(RecordTableEnumerator.b("", 9), 6);
            table.Add(RecordTableEnumerator.b("", 9), 7);
            table.Add(RecordTableEnumerator.b("", 9), 8);
            table.Add(RecordTableEnumerator.b("", 9), 9);
            table.Add(RecordTableEnumerator.b("", 9), 10);
            table.Add(RecordTableEnumerator.b("", 9), 11);
            table.Add(RecordTableEnumerator.b("", 9), 12);
            table.Add(RecordTableEnumerator.b("", 9), 13);
            table.Add(RecordTableEnumerator.b("", 9), 14);
            table.Add(RecordTableEnumerator.b("", 9), 15);
            table.Add(RecordTableEnumerator.b("", 9), 16);
            table.Add(RecordTableEnumerator.b("", 9), 17);
            LookupTables.baxe = table;
        }

        int index;
        if (!LookupTables.baxe.TryGetValue(key, out index))
        {
            return fallback;
        }

        // Several indexes can share a result: 0 and 1 both give Delimited, 8 and 9 both give
        // Macro. Adding a key means adding its index both to the table and to this switch.
        switch (index)
        {
            case 0:
            case 1:
                return Session.Delimited;
            case 2:
                return Session.Document;
            case 3:
                return Session.Markup;
            case 4:
                return Session.Binary;
            case 5:
                return Session.Sheet;
            case 6:
                return Session.FixedBlock;
            case 7:
                return Session.Workbook;
            case 8:
            case 9:
                return Session.Macro;
            case 10:
                return Session.OpenPackage;
            case 11:
                return Session.Package;
            case 12:
                return Session.Image;
            case 13:
                return Session.Stream;
            case 14:
                return Session.Legacy;
            case 15:
                return Session.Extended;
            case 16:
                return Session.Special;
            case 17:
                return Session.Empty;
            default:
                return fallback;
        }
    }

    /// <summary>
    /// Maps an extension, with or without a leading dot, to a TokenKind2; null, empty or unmatched
    /// input returns Unknown rather than throwing.
    /// </summary>
    public static TokenKind2 ParseFileFormat(string extension)
    {
        if (string.IsNullOrEmpty(extension))
        {
            return TokenKind2.Unknown;
        }

        // Input whose first character is not a dot is prefixed before lookup, so both spellings
        // reach the same table key.
        if (extension[0] != '.')
        {
            extension = string.Concat(RecordTableEnumerator.b("", 5), extension);
        }

        string key = extension.ToLower();
        // Built once and cached in LookupTables.baxf with 19 distinct keys indexed 0 to 18; a
        // duplicate key would make Add throw on the first call.
        if (LookupTables.baxf == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(19);
            table.Add(RecordTableEnumerator.b("", 5), 0);
            table.Add(RecordTableEnumerator.b("", 5), 1);
            table.Add(RecordTableEnumerator.b("", 5), 2);
            table.Add(RecordTableEnumerator.b("", 5), 3);
            table.Add(RecordTableEnumerator.b("", 5), 4);
            table.Add(RecordTableEnumerator.b("", 5), 5);
            table.Add(RecordTableEnumerator.b("", 5), 6);
            table.Add(RecordTableEnumerator.b("", 5), 7);
            table.Add(RecordTableEnumerator.b("", 5), 8);
            table.Add(RecordTableEnumerator.b("", 5), 9);
            table.Add(RecordTableEnumerator.b("", 5), 10);
            table.Add(RecordTableEnumerator.b("", 5), 11);
            table.Add(RecordTableEnumerator.b("", 5), 12);
            table.Add(RecordTableEnumerator.b("", 5), 13);
            table.Add(RecordTableEnumerator.b("", 5), 14);
            table.Add(RecordTableEnumerator.b("", 5), 15);
            table.Add(RecordTableEnumerator.b("", 5), 16);
            table.Add(RecordTableEnumerator.b("", 5), 17);
            table.Add(RecordTableEnumerator.b("", 5), 18);
            LookupTables.baxf = table;
        }

        int index;
        if (!LookupTables.baxf.TryGetValue(key, out index))
        {
            return TokenKind2.Unknown;
        }

        // Pairs of indexes share a result: 0 and 1 give Delimited, 8 and 9 Template, 10 and 11
        // Macro, 15 and 16 Stream.
        switch (index)
        {
            case 0:
            case 1:
                return TokenKind2.Delimited;
            case 2:
                return TokenKind2.Document;
            case 3:
                return TokenKind2.Markup;
            case 4:
                return TokenKind2.Binary;
            case 5:
                return TokenKind2.Sheet;
            case 6:
                return TokenKind2.FixedBlock;
            case 7:
                return TokenKind2.Workbook;
            case 8:
            case 9:
                return TokenKind2.Template;
            case 10:
            case 11:
                return TokenKind2.Macro;
            case 12:
                return TokenKind2.OpenPackage;
            case 13:
                return TokenKind2.Package;
            case 14:
                return TokenKind2.Image;
            case 15:
            case 16:
                return TokenKind2.Stream;
            case 17:
                return TokenKind2.Legacy;
            case 18:
                return TokenKind2.Empty;
            default:
                return TokenKind2.Unknown;
        }
    }

    /// <summary>
    /// Returns true only when the extension, normalised like in ParseFileFormat, equals one of four
    /// fixed strings; null or empty returns false.
    /// </summary>
    public static bool IsKnownExtension(string extension)
    {
        if (string.IsNullOrEmpty(extension))
        {
            return false;
        }

        // In this branch only the caller's part is lowercased before the prefix is added; in the
        // other branch the whole value is lowercased.
        if (extension[0] != '.')
        {
            extension = RecordTableEnumerator.b("", 6) + extension.ToLower();
        }
        else
        {
            extension = extension.ToLower();
        }

        // String == compares ordinally, so the match is exact after lowercasing.
        return extension == RecordTableEnumerator.b("", 6)
            || extension == RecordTableEnumerator.b("", 6)
            || extension == RecordTableEnumerator.b("", 6)
            || extension == RecordTableEnumerator.b("", 6);
    }

    /// <summary>
    /// Returns a name string for seven ContentType members; Default, Unknown and any other value
    /// give null, which callers must handle.
    /// </summary>
    public static string GetContentName(ContentType type)
    {
        switch (type)
        {
            case ContentType.Package:
                return RecordTableEnumerator.b("", 12);
            case ContentType.Delimited:
                return RecordTableEnumerator.b("", 12);
            case ContentType.Document:
                return RecordTableEnumerator.b("", 12);
            case ContentType.OpenPackage:
                return RecordTableEnumerator.b("", 12);
            case ContentType.Stream:
                return RecordTableEnumerator.b("", 12);
            case ContentType.Binary:
                return RecordTableEnumerator.b("", 12);
            case ContentType.FixedBlock:
                return RecordTableEnumerator.b("", 12);
            default:
                return null;
        }
    }

    /// <summary>
    /// Converts a ContentType to the TokenKind2 of the same name; anything unlisted becomes
    /// Unknown.
    /// </summary>
    public static TokenKind2 ToFileFormat(ContentType type)
    {
        switch (type)
        {
            case ContentType.Default:
                return TokenKind2.Default;
            case ContentType.Package:
                return TokenKind2.Package;
            case ContentType.Delimited:
                return TokenKind2.Delimited;
            case ContentType.Document:
                return TokenKind2.Document;
            case ContentType.OpenPackage:
                return TokenKind2.OpenPackage;
            case ContentType.Stream:
                return TokenKind2.Stream;
            case ContentType.Binary:
                return TokenKind2.Binary;
            case ContentType.FixedBlock:
                return TokenKind2.FixedBlock;
            default:
                return TokenKind2.Unknown;
        }
    }

    /// <summary>
    /// Gives an extension string for twelve formats; Default, Macro, Legacy, Empty and Unknown
    /// return null.
    /// </summary>
    public static string GetFormatExtension(TokenKind2 format)
    {
        switch (format)
        {
            case TokenKind2.Package:
                return RecordTableEnumerator.b("", 0);
            case TokenKind2.Delimited:
                return RecordTableEnumerator.b("", 0);
            case TokenKind2.Document:
                return RecordTableEnumerator.b("", 0);
            case TokenKind2.Markup:
                return RecordTableEnumerator.b("", 0);
            case TokenKind2.Sheet:
                return RecordTableEnumerator.b("", 0);
            case TokenKind2.Workbook:
                return RecordTableEnumerator.b("", 0);
            case TokenKind2.OpenPackage:
                return RecordTableEnumerator.b("", 0);
            case TokenKind2.Template:
                return RecordTableEnumerator.b("", 0);
            case TokenKind2.Image:
                return RecordTableEnumerator.b("", 0);
            case TokenKind2.Stream:
                return RecordTableEnumerator.b("", 0);
            case TokenKind2.Binary:
                return RecordTableEnumerator.b("", 0);
            case TokenKind2.FixedBlock:
                return RecordTableEnumerator.b("", 0);
            default:
                return null;
        }
    }

    /// <summary>
    /// Collapses several TokenKind2 values onto one ContentType, so it is not a full inverse of
    /// ToFileFormat. Example: Sheet becomes Document here, and ToFileFormat then gives Document,
    /// not Sheet.
    /// </summary>
    public static ContentType ToContentType(TokenKind2 format)
    {
        switch (format)
        {
            case TokenKind2.Default:
                return ContentType.Default;
            case TokenKind2.Package:
                return ContentType.Package;
            case TokenKind2.Delimited:
                return ContentType.Delimited;
            // Markup, Sheet and Workbook all report the Document content type.
            case TokenKind2.Document:
            case TokenKind2.Markup:
            case TokenKind2.Sheet:
            case TokenKind2.Workbook:
                return ContentType.Document;
            case TokenKind2.OpenPackage:
                return ContentType.OpenPackage;
            case TokenKind2.Stream:
                return ContentType.Stream;
            case TokenKind2.Binary:
                return ContentType.Binary;
            case TokenKind2.FixedBlock:
                return ContentType.FixedBlock;
            default:
                return ContentType.Unknown;
        }
    }

    /// <summary>
    /// Chooses a handler from a Session rather than a TokenKind2, always wrapping the given buffer.
    /// </summary>
    internal static BufferBase CreateFunctionHandler(Session session, BufferBase buffer)
    {
        switch (session)
        {
            case Session.Package:
                return new ZipHandler(TokenKind2.Package, buffer);
            // Four text-like sessions share the CsvHandler; BinaryTemplate and Binary likewise
            // share the BinaryHandler below.
            case Session.Text:
            case Session.TabText:
            case Session.UnicodeText:
            case Session.Delimited:
                return new CsvHandler(buffer);
            case Session.Document:
                return new ChainedWriter(TokenKind2.Document, buffer);
            case Session.Markup:
                return new ChainedWriter(TokenKind2.Markup, buffer);
            case Session.Sheet:
                return new ChainedWriter(TokenKind2.Sheet, buffer);
            case Session.Workbook:
                return new ChainedWriter(TokenKind2.Workbook, buffer);
            case Session.BinaryTemplate:
            case Session.Binary:
                return new BinaryHandler(buffer);
            case Session.OpenPackage:
                return new ZipHandler(TokenKind2.OpenPackage, buffer);
            case Session.FixedBlock:
                return new FixedBlockBuffer(buffer);
            // Unlike CreateHandler, which creates EmptyHandler with no arguments, this path passes
            // the buffer on.
            case Session.Empty:
                return new EmptyHandler(buffer);
            // Sessions with no case, including Stream, Image and Macro, get a Document
            // ChainedWriter here, whereas CreateHandler gives Stream a StreamHandler.
            default:
                return new ChainedWriter(TokenKind2.Document, buffer);
        }
    }

    #endregion
}

/*
 * Translates between three enumerations (TokenKind, DataKind and SheetContext2) and file
 * extensions, and picks a FormatHandler subclass for a kind or a sheet context. The extension
 * lookups lower-case their input and use dictionaries that are built on first use and cached in
 * static fields on LookupTables. Each dictionary maps an extension to an int, and a switch turns
 * that int into an enum member. CreateHandler reads the file name's extension through ParseFormat
 * only when the kind passed in is other. For inputs they do not list, the conversions return a
 * fallback, unknown or null rather than throwing.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Maps file extensions and object kinds to formats and handlers.
/// </summary>
internal class FileTypeMapper
{
    /// <summary>
    /// Returns the sheet context for the given kind, or the fallback if there is none
    /// </summary>
    internal static SheetContext2 ConvertFormat(TokenKind kind, SheetContext2 fallback)
    {
        // Each listed TokenKind maps to the SheetContext2 member of the same name, except other,
        // which yields comLink. Kinds not listed, such as unknown or objectLinkManager, return the
        // caller's fallback unchanged.
        switch (kind)
        {
            case TokenKind.other:
                return SheetContext2.comLink; 
            case TokenKind.file:
                return SheetContext2.file; 
            case TokenKind.localOleObjectStreamPackage:
                return SheetContext2.localOleObjectStreamPackage; 
            case TokenKind.comLink:
                return SheetContext2.comLink; 
            case TokenKind.choiceControl:
                return SheetContext2.choiceControl; 
            case TokenKind.stdImage:
                return SheetContext2.stdImage; 
            case TokenKind.bitmap:
                return SheetContext2.bitmap; 
            case TokenKind.shapesControl:
                return SheetContext2.shapesControl; 
            case TokenKind.comboBoxControl:
                return SheetContext2.comboBoxControl; 
            case TokenKind.spinButtonControl:
                return SheetContext2.spinButtonControl; 
            case TokenKind.groupBox:
                return SheetContext2.groupBox; 
            case TokenKind.checkBox:
                return SheetContext2.checkBox; 
            case TokenKind.textBox:
                return SheetContext2.textBox; 
            default:
                return fallback;
        }
    }

    /// <summary>
    /// Returns the handler for the given kind; if no kind is given, it is taken from the file extension
    /// </summary>
    internal static FormatHandler CreateHandler(string fileName, TokenKind kind, FormatHandler owner)
    {
        // l_ext stays null when no file name is given, so the IsNullOrEmpty check below skips
        // parsing and a null name ends with a DefaultHandler.
        string l_ext = null;
        // Only the other kind triggers the extension lookup; any other kind passed in is used as
        // given and the file name is ignored.
        if (kind == TokenKind.other)
        {
            // Determines the extension of the object
            if (fileName != null)
            {
                // GetExtension returns the extension with its dot, for example ".png" for "a.png",
                // or an empty string when the name has none; ParseFormat then maps ".png" to
                // checkBox, which gives a ChartHandler.
                l_ext = System.IO.Path.GetExtension(fileName);
            }
            // The empty check matters because ParseFormat reads extension[0] first and would throw
            // on an empty string.
            if (!string.IsNullOrEmpty(l_ext))
                kind = ParseFormat(l_ext);
            // Both other (the name had no extension) and unknown (the extension is not in the
            // table) end here with the owner-only DefaultHandler constructor, not the overload
            // that also takes the kind.
            if (kind == TokenKind.other || kind == TokenKind.unknown)
            {
                return new DefaultHandler(owner);
            }
        }
        // Handler classes are shared: file and shapesControl both get a BinaryHandler carrying the
        // kind, and four kinds share the kind-taking DefaultHandler. Kinds with no case, such as
        // comboBoxControl or textBox, fall to the owner-only DefaultHandler.
        switch (kind)
        {
            case TokenKind.file:
                return new BinaryHandler(kind, owner);
            case TokenKind.localOleObjectStreamPackage:
                return new ImageHandler(owner);
            case TokenKind.comLink:
            case TokenKind.choiceControl:
            case TokenKind.stdImage:
            case TokenKind.bitmap:
                return new DefaultHandler(kind, owner);
            case TokenKind.shapesControl:
                return new BinaryHandler(kind, owner);
            case TokenKind.spinButtonControl:
                return new SheetHandler(owner);
            case TokenKind.groupBox:
                return new StreamHandler(owner);
            case TokenKind.checkBox:
                return new ChartHandler(owner);
            // Reached, for example, from a name ending in ".doc" with kind other, since
            // ParseFormat maps ".doc" to objectLinkManager.
            case TokenKind.objectLinkManager:
                return new TextHandler();
            default:
                return new DefaultHandler(owner);
        }
    }

    /// <summary>
    /// Returns the sheet context for the file extension, or the fallback if it is not known
    /// </summary>
    internal static SheetContext2 LookupContentType(string extension, SheetContext2 fallback)
    {
        // The result starts as the fallback, so a null extension or one missing from the table
        // returns it unchanged.
        SheetContext2 l_retValue = fallback;
        string l_str;
        int l_iType;
        if (extension != null)
        {
            // Lower-casing makes ".PNG" match ".png". Unlike ParseFormat, no leading dot is added,
            // so "png" is not found and yields the fallback.
            l_str = extension.ToLower();
            // The table is built once and cached in a static field that every later call reuses.
            // It has 18 entries and no ".doc", unlike the ParseFormat table.
            if (LookupTables.LookupTable063 == null)
            {
                Dictionary<string, int> l_dictTypes = new Dictionary<string, int>(18);
                l_dictTypes.Add(".wav", 0);
                l_dictTypes.Add(".au", 1);
                l_dictTypes.Add(".aiff", 2);
                l_dictTypes.Add(".aif", 3);
                l_dictTypes.Add(".wmf", 4);
                l_dictTypes.Add(".emf", 5);
                l_dictTypes.Add(".png", 6);
                l_dictTypes.Add(".gif", 7);
                l_dictTypes.Add(".tiff", 8);
                l_dictTypes.Add(".jpeg", 9);
                l_dictTypes.Add(".jpg", 10);
                l_dictTypes.Add(".bmp", 11);
                l_dictTypes.Add(".dib", 12);
                l_dictTypes.Add(".pic", 13);
                l_dictTypes.Add(".pct", 14);
                l_dictTypes.Add(".pcx", 15);
                l_dictTypes.Add(".drw", 16);
                l_dictTypes.Add(".dwg", 17);
                LookupTables.LookupTable063 = l_dictTypes;
            }
            // The stored int only selects a case below. For example, ".jpg" gives 10, which yields
            // shapesControl here, while ParseFormat maps ".jpg" to textBox.
            if (LookupTables.LookupTable063.TryGetValue(l_str, out l_iType))
                switch (l_iType)
                {
                    case 0:
                        l_retValue = SheetContext2.localOleObjectStreamPackage; 
                        break;
                    case 1:
                        l_retValue = SheetContext2.localOleObjectStreamPackage; 
                        break;
                    case 2:
                        l_retValue = SheetContext2.comLink; 
                        break;
                    case 3:
                        l_retValue = SheetContext2.choiceControl; 
                        break;
                    case 4:
                        l_retValue = SheetContext2.groupBox; 
                        break;
                    case 5:
                        l_retValue = SheetContext2.stdImage; 
                        break;
                    case 6:
                        l_retValue = SheetContext2.checkBox; 
                        break;
                    case 7:
                        l_retValue = SheetContext2.bitmap; 
                        break;
                    case 8:
                        l_retValue = SheetContext2.textBox; 
                        break;
                    case 9:
                        l_retValue = SheetContext2.textBox; 
                        break;
                    case 10:
                        l_retValue = SheetContext2.shapesControl; 
                        break;
                    case 11:
                        l_retValue = SheetContext2.file; 
                        break;
                    case 12:
                        l_retValue = SheetContext2.comboBoxControl; 
                        break;
                    case 13:
                        l_retValue = SheetContext2.spinButtonControl; 
                        break;
                    case 14:
                        l_retValue = SheetContext2.forms; 
                        break;
                    case 15:
                        l_retValue = SheetContext2.textBoxHtml; 
                        break;
                    case 16:
                        l_retValue = SheetContext2.autoCADDrawingDatabase; 
                        break;
                    case 17:
                        l_retValue = SheetContext2.objectLinkManager; 
                        break;
                }
        }
        return l_retValue;
    }

    /// <summary>
    /// Accepts the extension with or without a leading dot and in any case, so "DOCX" and ".docx"
    /// both return true. Only doc, dot, docx and docm count, and null or empty input returns false.
    /// </summary>
    public static bool IsKnownExtension(string extension)
    {
        string l_str;
        if (!string.IsNullOrEmpty(extension))
        {
            // Reading the first character is only possible because the IsNullOrEmpty test above
            // guarantees at least one character.
            if (extension[0] == '.')
            {
                l_str = extension.ToLower();
            } 
            else
            {
                l_str = '.' + extension.ToLower();
            }

            // The comparison is exact after lower-casing, so ".dotx" or ".doc " with a trailing
            // space returns false.
            if (l_str == ".doc" ||
                l_str == ".dot" ||
                l_str == ".docx" ||
                l_str == ".docm")
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Returns the same "Unknown" text for each of the seven listed kinds, and null for other and
    /// for any kind without a case.
    /// </summary>
    public static string DescribeKind(DataKind kind)
    {
        if (kind != DataKind.other)
        {
            switch (kind)
            {
                case DataKind.ellipse:
                    return "Unknown";

                case DataKind.arc:
                    return "Unknown";

                case DataKind.line:
                    return "Unknown";

                case DataKind.chart:
                    return "Unknown";

                case DataKind.camera:
                    return "Unknown";

                case DataKind.objectLink:
                    return "Unknown";

                case DataKind.rectangle:
                    return "Unknown";
            }
        }

        return null;
    }

    /// <summary>
    /// ToDataKind reverses this mapping for all eight kinds listed here, so
    /// ToDataKind(ToFormat(arc)) gives arc again; any other input gives TokenKind.unknown.
    /// </summary>
    public static TokenKind ToFormat(DataKind kind)
    {
        switch (kind)
        {
            case DataKind.other:
                return TokenKind.other;

            case DataKind.ellipse:
                return TokenKind.file;

            case DataKind.arc:
                return TokenKind.localOleObjectStreamPackage;

            case DataKind.line:
                return TokenKind.comLink;

            case DataKind.chart:
                return TokenKind.shapesControl;

            case DataKind.camera:
                return TokenKind.spinButtonControl;

            case DataKind.objectLink:
                return TokenKind.groupBox;

            case DataKind.rectangle:
                return TokenKind.checkBox;

            default:
                return TokenKind.unknown;
        }
    }

    /// <summary>
    /// The extension must be non-null and non-empty, since extension[0] is read before any check. A
    /// missing dot is added, so "png" and ".PNG" both resolve as ".png".
    /// </summary>
    public static TokenKind ParseFormat(string extension)
    {
        string l_str;
        int l_iType;

        if (extension[0] != '.')
        {
            extension = "." + extension;
        }
        l_str = extension.ToLower();
        // Built once and cached like the content-type table, with a 19th entry, ".doc", that maps
        // to objectLinkManager.
        if (LookupTables.LookupTable064 == null)
        {
            Dictionary<string, int> l_dictTypes = new Dictionary<string, int>(19);
            l_dictTypes.Add(".wav", 0);
            l_dictTypes.Add(".au", 1);
            l_dictTypes.Add(".aiff", 2);
            l_dictTypes.Add(".aif", 3);
            l_dictTypes.Add(".wmf", 4);
            l_dictTypes.Add(".emf", 5);
            l_dictTypes.Add(".png", 6);
            l_dictTypes.Add(".gif", 7);
            l_dictTypes.Add(".tiff", 8);
            l_dictTypes.Add(".jpeg", 9);
            l_dictTypes.Add(".jpg", 10);
            l_dictTypes.Add(".bmp", 11);
            l_dictTypes.Add(".dib", 12);
            l_dictTypes.Add(".pic", 13);
            l_dictTypes.Add(".pct", 14);
            l_dictTypes.Add(".pcx", 15);
            l_dictTypes.Add(".drw", 16);
            l_dictTypes.Add(".dwg", 17);
            l_dictTypes.Add(".doc", 18);
            LookupTables.LookupTable064 = l_dictTypes;
        }
        // Extensions not in the table, such as ".txt", fall past the switch to unknown. Several
        // extensions share a result: ".tiff" and ".jpeg" both give localOleObjectStream_basic, and
        // ".pcx" and ".drw" both give spinButtonControl.
        if (LookupTables.LookupTable064.TryGetValue(l_str, out l_iType))
            switch (l_iType)
            {
                case 0:
                    return TokenKind.localOleObjectStreamPackage;
                case 1:
                    return TokenKind.localOleObjectStreamPackage;
                case 2:
                    return TokenKind.comLink;
                case 3:
                    return TokenKind.choiceControl;
                case 4:
                    return TokenKind.groupBox;
                case 5:
                    return TokenKind.stdImage;
                case 6:
                    return TokenKind.checkBox;
                case 7:
                    return TokenKind.bitmap;
                case 8:
                    return TokenKind.localOleObjectStream_basic;
                case 9:
                    return TokenKind.localOleObjectStream_basic;
                case 10:
                    return TokenKind.textBox;
                case 11:
                    return TokenKind.textBox;
                case 12:
                    return TokenKind.shapesControl;
                case 13:
                    return TokenKind.file;
                case 14:
                    return TokenKind.comboBoxControl;
                case 15:
                    return TokenKind.spinButtonControl;
                case 16:
                    return TokenKind.spinButtonControl;
                case 17:
                    return TokenKind.forms;
                case 18:
                    return TokenKind.objectLinkManager;
            }
        return TokenKind.unknown;
    }

    /// <summary>
    /// comLink, choiceControl, stdImage and bitmap all collapse into line, so
    /// ToFormat(ToDataKind(bitmap)) gives comLink, not bitmap. Kinds with no case, including
    /// unknown, give DataKind.unknown.
    /// </summary>
    public static DataKind ToDataKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.other:
                return DataKind.other;

            case TokenKind.file:
                return DataKind.ellipse;

            case TokenKind.localOleObjectStreamPackage:
                return DataKind.arc;

            case TokenKind.comLink:
            case TokenKind.choiceControl:
            case TokenKind.stdImage:
            case TokenKind.bitmap:
                return DataKind.line;

            case TokenKind.shapesControl:
                return DataKind.chart;

            case TokenKind.spinButtonControl:
                return DataKind.camera;

            case TokenKind.groupBox:
                return DataKind.objectLink;

            case TokenKind.checkBox:
                return DataKind.rectangle;

            default:
                return DataKind.unknown;
        }
    }

    /// <summary>
    /// Returns "Unknown" for the twelve listed kinds and null for the rest, including other,
    /// unknown, textBox and objectLinkManager, so the result only tells listed kinds from unlisted
    /// ones.
    /// </summary>
    public static string GetExtensionName(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.file:
            case TokenKind.localOleObjectStreamPackage:
            case TokenKind.comLink:
            case TokenKind.choiceControl:
            case TokenKind.stdImage:
            case TokenKind.bitmap:
            case TokenKind.shapesControl:
            case TokenKind.localOleObjectStream_basic:
            case TokenKind.comboBoxControl:
            case TokenKind.spinButtonControl:
            case TokenKind.groupBox:
            case TokenKind.checkBox:
                return "Unknown";

            default:
                return null;
        }
    }

    /// <summary>
    /// Chooses a handler from a SheetContext2 instead of a TokenKind. For most same-named kinds it
    /// picks the same class as CreateHandler. It also routes txo, localOleFile,
    /// localOleObjectStream_native and listControl, and builds the TextHandler with the owner.
    /// </summary>
    internal static FormatHandler CreateWriter(SheetContext2 context, FormatHandler owner)
    {
        switch (context)
        {
            // file and shapesControl below both map to BinaryHandler, matching CreateHandler, with
            // the TokenKind passed explicitly since no kind is available here.
            case SheetContext2.file:
                return new BinaryHandler(TokenKind.file, owner);

            // Four contexts share ImageHandler; only localOleObjectStreamPackage has a TokenKind
            // counterpart that CreateHandler also sends to ImageHandler.
            case SheetContext2.txo:
            case SheetContext2.localOleFile:
            case SheetContext2.localOleObjectStream_native:
            case SheetContext2.localOleObjectStreamPackage:
                return new ImageHandler(owner);

            // Each of the next four contexts passes its same-named TokenKind into DefaultHandler,
            // the same pairing CreateHandler makes for these kinds.
            case SheetContext2.comLink:
                return new DefaultHandler(TokenKind.comLink, owner);

            case SheetContext2.choiceControl:
                return new DefaultHandler(TokenKind.choiceControl, owner);

            case SheetContext2.stdImage:
                return new DefaultHandler(TokenKind.stdImage, owner);

            case SheetContext2.bitmap:
                return new DefaultHandler(TokenKind.bitmap, owner);

            // listControl has no TokenKind counterpart in CreateHandler, yet here it shares
            // StreamHandler with groupBox.
            case SheetContext2.listControl:
            case SheetContext2.groupBox:
                return new StreamHandler(owner);

            case SheetContext2.shapesControl:
                return new BinaryHandler(TokenKind.shapesControl, owner);

            case SheetContext2.checkBox:
                return new ChartHandler(owner);

            case SheetContext2.objectLinkManager:
                return new TextHandler(owner);

            // Unlisted contexts, including spinButtonControl, textBox and forms, get a
            // DefaultHandler tagged comLink. CreateHandler's default instead uses the owner-only
            // overload, and it sends spinButtonControl to SheetHandler.
            default:
                return new DefaultHandler(TokenKind.comLink, owner);
        }
    }
}

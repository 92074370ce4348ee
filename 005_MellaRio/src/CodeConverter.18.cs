/*
 * Holds the namespace, relationship-type and content-type strings of a spreadsheet package, plus
 * helpers that turn names into XML-safe form and back. ToXmlName and ToXmlNameStrict encode a
 * non-empty name with XmlConvert.EncodeName, or with the custom escaper EscapeXmlName when the
 * static UseCustomNameEscaping flag is set. FromXmlName reverses only the custom scheme and
 * otherwise returns the text unchanged. The flag is process-wide state read on each call, so a
 * name must be decoded under the same setting it was encoded with. The last methods map a
 * ColorPalette value to a category string and parse a string back to a ColorPalette.
 */
using System;
using System.Xml;
using System.Text;

internal partial class CodeConverter
{
    #region Consts
    /// <summary>
    /// XML namespace URIs for markup compatibility and chart drawing parts, kept beside the
    /// relationship types below.
    /// </summary>
    internal const string MarkupCompatibilityNamespace = "http://schemas.openxmlformats.org/markup-compatibility/2006";
    internal const string ChartDrawingNamespace = "http://schemas.microsoft.com/office/drawing/2007/8/2/chart";

    /// <summary>
    /// Relationship type URIs, written as the Type of entries in a package's .rels parts; most are
    /// in the openxmlformats namespace, and the Microsoft-namespaced ones cover VBA, UI
    /// customization, toolbars, custom data and the 2007 slicer variants.
    /// </summary>
    internal const string SharedStringsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings";
    internal const string StylesRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";
    internal const string WorksheetRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";
    internal const string ChartsheetRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet";
    internal const string ThemeRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme";
    internal const string VbaProjectRelationship = "http://schemas.microsoft.com/office/2006/relationships/vbaProject";
    internal const string HyperlinkRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";
    internal const string ImageRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
    internal const string DrawingRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing";
    internal const string VmlDrawingRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing";
    internal const string ChartRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";
    internal const string CommentsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";
    internal const string PivotCacheDefinitionRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheDefinition";
    internal const string PivotTableRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotTable";
    internal const string PrinterSettingsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/printerSettings";
    internal const string PivotCacheRecordsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheRecords";
    internal const string ExternalLinkRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink";
    internal const string ExternalLinkPathRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLinkPath";
    internal const string OleObjectRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject";
    internal const string ControlRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/control";
    internal const string ChartUserShapesRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes";
    internal const string TableRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/table";
    internal const string ConnectionsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/connections";
    internal const string PackageRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/package";
    internal const string UserCustomizationRelationship = "http://schemas.microsoft.com/office/2006/relationships/ui/userCustomization";
    internal const string CustomPropertyRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/customProperty";
    internal const string CustomXmlRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/customXml";
    internal const string UserNamesRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/usernames";
    internal const string CustomXmlPropsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/customXmlProps";
    internal const string RevisionHeadersRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/revisionHeaders";
    internal const string SlicerCacheRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/slicerCache";
    internal const string SlicerCacheMs2007Relationship = "http://schemas.microsoft.com/office/2007/relationships/slicerCache";
    internal const string SlicerRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/slicer";
    internal const string ControlPropertiesRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp";
    internal const string SlicerMs2007Relationship = "http://schemas.microsoft.com/office/2007/relationships/slicer";
    internal const string DigitalSignatureOriginRelationship = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
    internal const string AttachedToolbarsRelationship = "http://schemas.microsoft.com/office/2006/relationships/attachedToolbars";
    internal const string UiExtensibilityRelationship = "http://schemas.microsoft.com/office/2006/relationships/ui/extensibility";
    internal const string QueryTableRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/queryTable";
    internal const string XmlMapsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/xmlMaps";
    internal const string CustomDataPropsRelationship = "http://schemas.microsoft.com/office/2007/relationships/customDataProps";
    internal const string DiagramNamespace = "http://schemas.openxmlformats.org/drawingml/2006/diagram";

    /// <summary>
    /// Content type strings of the kind listed in a package's [Content_Types].xml. Entries ending
    /// in +xml name XML parts, and the ones without it, such as ActiveXBinaryContentType or
    /// ConnectionsBinaryContentType, name binary parts of the same kind.
    /// </summary>
    internal const string RelationshipsContentType = @"application/vnd.openxmlformats-package.relationships+xml";
    internal const string XmlContentType = @"application/xml";
    internal const string PrinterSettingsContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings";
    internal const string ThemeContentType = @"application/vnd.openxmlformats-officedocument.theme+xml";
    internal const string StylesContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
    internal const string MacroEnabledSheetContentType = @"application/vnd.ms-excel.sheet.macroEnabled.main+xml";
    internal const string MacroEnabledTemplateContentType = @"application/vnd.ms-excel.template.macroEnabled.main+xml";
    internal const string VbaProjectContentType = @"application/vnd.ms-office.vbaProject";
    internal const string SheetMainContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
    internal const string TemplateMainContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.template.main+xml";
    internal const string ExtendedPropertiesContentType = @"application/vnd.openxmlformats-officedocument.extended-properties+xml";
    internal const string WorksheetContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
    internal const string ChartsheetContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml";
    internal const string CommentsContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";
    internal const string VmlDrawingContentType = @"application/vnd.openxmlformats-officedocument.vmlDrawing";
    internal const string DrawingContentType = @"application/vnd.openxmlformats-officedocument.drawing+xml";
    internal const string ChartContentType = @"application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
    internal const string SharedStringsContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
    internal const string CorePropertiesContentType = @"application/vnd.openxmlformats-package.core-properties+xml";
    internal const string CustomPropertiesContentType = @"application/vnd.openxmlformats-officedocument.custom-properties+xml";
    internal const string PivotCacheRecordsContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheRecords+xml";
    internal const string PivotCacheDefinitionContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheDefinition+xml";
    internal const string PivotTableContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml";
    internal const string ActiveXContentType = @"application/vnd.ms-office.activeX+xml";
    internal const string ActiveXBinaryContentType = @"application/vnd.ms-office.activeX";
    internal const string ExternalLinkContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.externalLink+xml";
    internal const string ExternalLinkBinaryContentType = @"application/vnd.ms-excel.externalLink";
    internal const string OleObjectContentType = @"application/vnd.openxmlformats-officedocument.oleObject";
    internal const string ChartShapesContentType = @"application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml";
    internal const string TableContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml";
    internal const string ConnectionsContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.connections+xml";
    internal const string ConnectionsBinaryContentType = @"application/vnd.ms-excel.connections";
    internal const string QueryTableContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.queryTable+xml";
    internal const string QueryTableBinaryContentType = "application/vnd.ms-excel.queryTable";
    internal const string VbaProjectSignatureContentType = "application/vnd.ms-office.vbaProjectSignature";
    internal const string DiagramLayoutContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramLayout+xml";
    internal const string DiagramStyleContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramStyle+xml";
    internal const string DiagramDataContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramData+xml";
    internal const string DiagramColorsContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramColors+xml";
    internal const string CustomPropertyContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.customProperty";
    internal const string CustomXmlPropertiesContentType = "application/vnd.openxmlformats-officedocument.customXmlProperties+xml";
    internal const string RevisionLogContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.revisionLog+xml";
    internal const string RevisionLogBinaryContentType = "application/vnd.ms-excel.revisionLog";
    internal const string UserNamesContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.userNames+xml";
    internal const string UserNamesBinaryContentType = "application/vnd.ms-excel.userNames";
    internal const string RevisionHeadersContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.revisionHeaders+xml";
    internal const string RevisionHeadersBinaryContentType = "application/vnd.ms-excel.revisionHeaders";
    internal const string SlicerCacheExcelContentType = "application/vnd.ms-excel.slicerCache+xml";
    internal const string SlicerExcelContentType = "application/vnd.ms-excel.slicer+xml";
    internal const string ControlPropertiesContentType = "application/vnd.ms-excel.controlproperties+xml";
    internal const string SlicerCacheContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.slicerCache+xml";
    internal const string SlicerContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.slicer+xml";
    internal const string DigitalSignatureOriginContentType = "application/vnd.openxmlformats-package.digital-signature-origin";
    internal const string DigitalSignatureXmlContentType = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";
    internal const string AttachedToolbarsContentType = "application/vnd.ms-excel.attachedToolbars";
    internal const string InkMLContentType = "application/inkml+xml";
    internal const string CustomDataPropertiesContentType = "application/vnd.ms-excel.customDataProperties+xml";

    /// <summary>
    /// GUID-format string that ResolveNameKey and GetCategoryName return and that ParseNameCategory
    /// compares against.
    /// </summary>
    internal const string ExtensionId = "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}";
    internal const string SpreadsheetMl2009Namespace = @"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
    internal const string Excel2006MainNamespace = "http://schemas.microsoft.com/office/excel/2006/main";
    #endregion

    #region Properties
    /// <summary>
    /// Global switch read by ToXmlName, ToXmlNameStrict and FromXmlName; when true they use
    /// EscapeXmlName and UnescapeXmlName instead of XmlConvert.EncodeName and the unchanged
    /// pass-through.
    /// </summary>
    internal static bool UseCustomNameEscaping;
    internal static bool AlternateMode;

    internal static string FirstValue;
    internal static string SecondValue;
    internal static string ThirdValue;
    internal static string FourthValue;
    #endregion


    #region Methods

    /// <summary>
    /// Returns true for every input, including null and empty strings, without looking at the name.
    /// </summary>
    internal static bool IsNameValid(string name)
    {
        return true;
    }

    /// <summary>
    /// Despite the name, returns true when the character has to be written as a numeric character
    /// reference, and false when it can be kept as it is.
    /// </summary>
    private static bool IsXmlNameChar(char value, bool strict)
    {
        bool result = false;
        int code;

        try
        {
            // In non-strict mode line feed and carriage return are kept as they are. In strict
            // mode they reach the range test, and because both codes are below 32 they return true
            // and get escaped.
            if (!strict && (value == '\n' || value == '\r'))
            {
                result = false;
            }
            else
            {
                code = System.Convert.ToInt32(value);
                // Codes inside the tested ranges are kept. Anything else, such as control codes
                // below 32, each surrogate half from 55296 to 57343, and 65534 or 65535, yields
                // true.
                if (code >= 32 && code <= 55295 ||
                    code >= 57344 && code <= 65533 ||
                    code > 65536 && code <= 1114111)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
        }
        catch
        {
            // Any failure during the test is treated as a character that needs escaping.
            result = true;
        }

        return result;
    }

    private static bool IsHexDigit(char value)
    {
        if ('0' <= value && value <= '9' || 'a' <= value && value <= 'f' || 'A' <= value && value <= 'F')
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks the string one character at a time, copying it into a builder while rewriting three
    /// cases: tabs, characters that IsXmlNameChar flags, and underscores that begin a _xHHHH_
    /// lookalike.
    /// </summary>
    private static string EscapeXmlName(string value, bool strict)
    {
        StringBuilder builder;
        bool isEscapeSequence;
        int hexIndex;
        int length;
        int index;
        char current;

        // Null and empty input are returned as given, so no builder is created.
        if (value == null || value.Length == 0)
        {
            return value;
        }

        builder = new StringBuilder();
        length = value.Length;
        index = 0;
        while (index < length)
        {
            current = value[index];
            // The tab test comes before IsXmlNameChar, so a tab always becomes a single space and
            // never a character reference.
            if (current == '\t')
            {
                builder.Append(' ');
                index++;
                continue;
            }

            if (IsXmlNameChar(current, strict))
            {
                // Writes a decimal character reference. For example, U+0001 becomes "&#1;", and in
                // strict mode a line feed becomes "&#10;".
                builder.AppendFormat("&#{0};", (int)current);
                index++;
                continue;
            }

            if (current == '_')
            {
                // The check needs index + 6 inside the string, so that the closing underscore
                // exists. "_x0041_" has seven characters, so at index 0 the closing '_' is at
                // index 6, which passes.
                if (index + 6 < length && value[index + 1] == 'x' && value[index + 6] == '_')
                {
                    isEscapeSequence = true;
                    for (hexIndex = index + 2; hexIndex < index + 6; hexIndex++)
                    {
                        if (IsHexDigit(value[hexIndex]))
                        {
                            continue;
                        }
                        isEscapeSequence = false;
                        break;
                    }

                    // Only the underscore is replaced, and the loop then copies the rest of the
                    // lookalike as ordinary text. "_x0041_" becomes "_x005F" followed by "x0041_",
                    // giving "_x005Fx0041_".
                    if (isEscapeSequence)
                    {
                        builder.Append("_x005F");
                    }
                    else
                    {
                        // A non-hex character among the four positions, as in "_xZZZZ_", leaves
                        // the underscore as a plain character.
                        builder.Append(current);
                    }
                }
                else
                {
                    builder.Append(current);
                }
                index++;
                continue;
            }

            builder.Append(current);
            index++;
        }

        return builder.ToString();
    }

    /// <summary>
    /// Null stays null and an empty string is returned as is. Otherwise the flag picks between
    /// non-strict custom escaping and the framework encoder, which writes characters that are not
    /// valid in a name as _xHHHH_ sequences.
    /// </summary>
    internal static string ToXmlName(string value)
    {
        if (value == null)
        {
            return null;
        }

        if (value.Length == 0)
        {
            return value;
        }

        if (UseCustomNameEscaping)
        {
            return EscapeXmlName(value, false);
        }

        return XmlConvert.EncodeName(value);
    }

    /// <summary>
    /// Same as ToXmlName except that custom escaping runs in strict mode, where line feed and
    /// carriage return are also escaped. With the flag off, both methods give the same result.
    /// </summary>
    internal static string ToXmlNameStrict(string value)
    {
        if (value == null)
        {
            return null;
        }

        if (value.Length == 0)
        {
            return value;
        }

        if (UseCustomNameEscaping)
        {
            return EscapeXmlName(value, true);
        }

        return XmlConvert.EncodeName(value);
    }

    /// <summary>
    /// Returns 0 to 15 for a hexadecimal digit and -1 for any other character.
    /// </summary>
    private static int GetHexDigitValue(char value)
    {
        switch (value)
        {
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                {
                    return value - '0';
                }

            case 'a':
            case 'b':
            case 'c':
            case 'd':
            case 'e':
            case 'f':
            case 'A':
            case 'B':
            case 'C':
            case 'D':
            case 'E':
            case 'F':
                {
                    // OR with 32 lower-cases an ASCII letter, and the offset from 'a' is then
                    // shifted by ten. For 'C' (67): 67 | 32 = 99, and 99 - 97 + 10 = 12.
                    return (value | 32) - 97 + 10;
                }

            // These are the ASCII characters between '9' and 'A'. They reach the same -1 result as
            // the default branch.
            case ':':
            case ';':
            case '<':
            case '=':
            case '>':
            case '?':
            case '@':
                {
                    break;
                }

            default:
                {
                    break;
                }
        }

        return -1;
    }

    /// <summary>
    /// Decodes _xHHHH_ sequences back into single characters and copies every other character as it
    /// is. Callers must not pass null, because the first check calls IndexOf on the string.
    /// </summary>
    private static string UnescapeXmlName(string value)
    {
        char[] chars;
        StringBuilder builder;
        int index, digit, digitValue, code;

        // Fast path: with no "_x" anywhere, the original string is returned without copying.
        if (value.IndexOf("_x") == -1)
        {
            return value;
        }

        builder = new StringBuilder(value.Length);
        chars = value.ToCharArray();
        index = 0;
        while (index < chars.Length)
        {
            // A candidate needs seven characters: '_', 'x', four digits and a closing '_'. The
            // bounds check keeps chars[index + 6] inside the array.
            if (index + 6 < chars.Length &&
                chars[index] == '_' && chars[index + 1] == 'x' && chars[index + 6] == '_')
            {
                code = 0;
                for (digit = 0; digit < 4; digit++)
                {
                    digitValue = GetHexDigitValue(chars[index + 2 + digit]);
                    if (digitValue == -1)
                    {
                        code = -1;
                        break;
                    }
                    else
                    {
                        // Each digit shifts the value left by four bits. "0041" goes 0, 0, 4, then
                        // 4 << 4 | 1 = 65, which decodes "_x0041_" to 'A'.
                        code = code << 4 | digitValue;
                    }
                }

                // For an invalid digit only the underscore is copied, and the loop moves on by
                // one, so the following characters are scanned normally.
                if (code == -1)
                {
                    builder.Append(chars[index]);
                }
                else
                {
                    // A decoded code of 13 (carriage return) is dropped, but the whole sequence is
                    // still consumed.
                    if (code != 13)
                    {
                        builder.Append((char)code);
                    }
                    // Together with the index++ below, this skips all seven characters of the
                    // sequence.
                    index += 6;
                }
            }
            else
            {
                builder.Append(chars[index]);
            }

            index++;
        }

        return builder.ToString();
    }

    /// <summary>
    /// Null and empty input come back unchanged. Only the custom scheme is decoded, so with the
    /// flag off any _xHHHH_ sequences written by XmlConvert.EncodeName stay in the returned text.
    /// </summary>
    internal static string FromXmlName(string value)
    {
        if (value == null)
        {
            return null;
        }

        if (value.Length == 0)
        {
            return value;
        }

        if (UseCustomNameEscaping)
        {
            return UnescapeXmlName(value);
        }

        return value;
    }

    /// <summary>
    /// Both branches return ExtensionId, so the result does not depend on the outcome of the check
    /// on context.
    /// </summary>
    internal static string ResolveNameKey(PackageContext context)
    {
        if (context.aelc().yud())
        {
            return ExtensionId;
        }
        return ExtensionId;
    }

    /// <summary>
    /// Legacy and Custom map to SpreadsheetMl2009Namespace. None, Standard, Extended and any
    /// undefined value map to ExtensionId.
    /// </summary>
    internal static string GetCategoryName(ColorPalette palette)
    {
        switch (palette)
        {
            case ColorPalette.None:
                {
                    return ExtensionId;
                }
            case ColorPalette.Legacy:
                {
                    return SpreadsheetMl2009Namespace;
                }
            case ColorPalette.Standard:
                {
                    return ExtensionId;
                }
            case ColorPalette.Custom:
                {
                    return SpreadsheetMl2009Namespace;
                }
            case ColorPalette.Extended:
                {
                    return ExtensionId;
                }
            default:
                {
                    return ExtensionId;
                }
        }
    }

    /// <summary>
    /// Every test compares with the same ExtensionId constant, so the first one decides.
    /// ExtensionId parses to Standard, and any other string, including SpreadsheetMl2009Namespace
    /// and null, falls through to Standard as well.
    /// </summary>
    internal static ColorPalette ParseNameCategory(string value)
    {
        if (value == ExtensionId)
            return ColorPalette.Standard;
        if (value == ExtensionId)
            return ColorPalette.Legacy;
        if (value == ExtensionId)
            return ColorPalette.Extended;
        if (value == ExtensionId)
            return ColorPalette.Custom;
        if (value == ExtensionId)
            return ColorPalette.None;

        return ColorPalette.Standard;
    }

    #endregion
}

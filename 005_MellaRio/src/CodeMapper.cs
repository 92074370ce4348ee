/*
 * Supplies names and identifiers for Office Open XML spreadsheet packages: relationship-type URIs,
 * content types and namespaces as constants, and conversion of element and attribute names to and
 * from an escaped form. The encode and decode entry points first pass null and empty input
 * straight back, then read the shared static UseCustomNameEncoding flag on every call to choose
 * between XmlConvert.EncodeName and the class's own escaping. The custom encoding path runs
 * EscapeNameChars, which checks each character with IsValidNameChar and IsHexDigit. Decoding runs
 * DecodeName, which parses _xHHHH_ sequences with HexValue. The last members convert TokenKind
 * values to and from strings.
 */
using System;
using System.Text;
using System.Xml;

internal partial class CodeMapper
{
	/// <summary>
	/// Namespace of the markup-compatibility vocabulary that documents use to mark content a reader
	/// may ignore.
	/// </summary>
	internal const string MarkupCompatibilityNamespace = "http://schemas.openxmlformats.org/markup-compatibility/2006";

	internal const string ChartDrawingNamespace2007 = "http://schemas.microsoft.com/office/drawing/2007/8/2/chart";

	/// <summary>
	/// Relationship-type URIs from here on identify what a part is to its source part in a package
	/// .rels file. The openxmlformats.org ones are standard types and the microsoft.com ones are
	/// vendor extensions.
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

	/// <summary>
	/// Slicer caches, and slicers below, appear here in both a standard and a vendor URI form.
	/// </summary>
	internal const string SlicerCacheMsRelationship = "http://schemas.microsoft.com/office/2007/relationships/slicerCache";

	internal const string SlicerRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/slicer";

	internal const string CtrlPropRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/ctrlProp";

	internal const string SlicerMsRelationship = "http://schemas.microsoft.com/office/2007/relationships/slicer";

	internal const string DigitalSignatureOriginRelationship = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";

	internal const string AttachedToolbarsRelationship = "http://schemas.microsoft.com/office/2006/relationships/attachedToolbars";

	internal const string UiExtensibilityRelationship = "http://schemas.microsoft.com/office/2006/relationships/ui/extensibility";

	internal const string QueryTableRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/queryTable";

	internal const string XmlMapsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/xmlMaps";

	internal const string CustomDataPropsRelationship = "http://schemas.microsoft.com/office/2007/relationships/customDataProps";

	internal const string DiagramNamespace = "http://schemas.openxmlformats.org/drawingml/2006/diagram";

	/// <summary>
	/// Content types from here on are the MIME-style values recorded for package parts. Several
	/// parts have both a standard +xml form and a vendor ms-excel form, for example connections,
	/// query tables, revision logs, revision headers and user names.
	/// </summary>
	internal const string RelationshipsContentType = "application/vnd.openxmlformats-package.relationships+xml";

	internal const string XmlContentType = "application/xml";

	internal const string PrinterSettingsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings";

	internal const string ThemeContentType = "application/vnd.openxmlformats-officedocument.theme+xml";

	internal const string StylesContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";

	internal const string MacroEnabledSheetContentType = "application/vnd.ms-excel.sheet.macroEnabled.main+xml";

	internal const string MacroEnabledTemplateContentType = "application/vnd.ms-excel.template.macroEnabled.main+xml";

	internal const string VbaProjectContentType = "application/vnd.ms-office.vbaProject";

	internal const string SheetMainContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";

	internal const string TemplateMainContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.template.main+xml";

	internal const string ExtendedPropertiesContentType = "application/vnd.openxmlformats-officedocument.extended-properties+xml";

	internal const string WorksheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";

	internal const string ChartsheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml";

	internal const string CommentsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";

	internal const string VmlDrawingContentType = "application/vnd.openxmlformats-officedocument.vmlDrawing";

	internal const string DrawingContentType = "application/vnd.openxmlformats-officedocument.drawing+xml";

	internal const string ChartContentType = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";

	internal const string SharedStringsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";

	internal const string CorePropertiesContentType = "application/vnd.openxmlformats-package.core-properties+xml";

	internal const string CustomPropertiesContentType = "application/vnd.openxmlformats-officedocument.custom-properties+xml";

	internal const string PivotCacheRecordsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheRecords+xml";

	internal const string PivotCacheDefinitionContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheDefinition+xml";

	internal const string PivotTableContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml";

	internal const string ActiveXXmlContentType = "application/vnd.ms-office.activeX+xml";

	internal const string ActiveXBinaryContentType = "application/vnd.ms-office.activeX";

	internal const string ExternalLinkContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.externalLink+xml";

	internal const string ExcelExternalLinkContentType = "application/vnd.ms-excel.externalLink";

	internal const string OleObjectContentType = "application/vnd.openxmlformats-officedocument.oleObject";

	internal const string ChartShapesContentType = "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml";

	internal const string TableContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml";

	internal const string ConnectionsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.connections+xml";

	internal const string ExcelConnectionsContentType = "application/vnd.ms-excel.connections";

	internal const string QueryTableContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.queryTable+xml";

	internal const string ExcelQueryTableContentType = "application/vnd.ms-excel.queryTable";

	internal const string VbaProjectSignatureContentType = "application/vnd.ms-office.vbaProjectSignature";

	internal const string DiagramLayoutContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramLayout+xml";

	internal const string DiagramStyleContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramStyle+xml";

	internal const string DiagramDataContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramData+xml";

	internal const string DiagramColorsContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramColors+xml";

	internal const string CustomPropertyContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.customProperty";

	internal const string CustomXmlPropertiesContentType = "application/vnd.openxmlformats-officedocument.customXmlProperties+xml";

	internal const string RevisionLogContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.revisionLog+xml";

	internal const string ExcelRevisionLogContentType = "application/vnd.ms-excel.revisionLog";

	internal const string UserNamesContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.userNames+xml";

	internal const string ExcelUserNamesContentType = "application/vnd.ms-excel.userNames";

	internal const string RevisionHeadersContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.revisionHeaders+xml";

	internal const string ExcelRevisionHeadersContentType = "application/vnd.ms-excel.revisionHeaders";

	internal const string SlicerCacheMsContentType = "application/vnd.ms-excel.slicerCache+xml";

	internal const string SlicerMsContentType = "application/vnd.ms-excel.slicer+xml";

	internal const string ControlPropertiesContentType = "application/vnd.ms-excel.controlproperties+xml";

	internal const string SlicerCacheContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.slicerCache+xml";

	internal const string SlicerContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.slicer+xml";

	internal const string DigitalSignatureOriginContentType = "application/vnd.openxmlformats-package.digital-signature-origin";

	internal const string DigitalSignatureXmlSignatureContentType = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";

	internal const string AttachedToolbarsContentType = "application/vnd.ms-excel.attachedToolbars";

	internal const string InkmlContentType = "application/inkml+xml";

	internal const string CustomDataPropertiesContentType = "application/vnd.ms-excel.customDataProperties+xml";

	internal const string OleClassGuid = "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}";

	internal const string Excel2009MainNamespace = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";

	internal const string ExcelMainNamespace = "http://schemas.microsoft.com/office/excel/2006/main";

	/// <summary>
	/// Read by EncodeElementName, EncodeAttributeName and DecodeElementName on each call. When
	/// false, encoding goes through XmlConvert.EncodeName and element-name decoding returns its
	/// input unchanged. Because it is static, a change affects every caller in the process.
	/// </summary>
	internal static bool UseCustomNameEncoding;

	internal static bool EnableNormalization;

	internal static string PrefixText;

	internal static string SuffixText;

	internal static string ExtraText;

	internal static string MarkerText;

	/// <summary>
	/// Ignores its argument and returns true for every input, including null.
	/// </summary>
	internal static bool AlwaysTrue(string value)
	{
		return true;
	}

	/// <summary>
	/// Returns true for characters that EscapeNameChars replaces with a hex code, and false for
	/// those it keeps. Codes 32-55295 and 57344-65533 are kept. What remains of the char range is
	/// flagged: control characters below 32, the surrogate block 55296-57343, and 65534 and 65535.
	/// </summary>
	private static bool IsValidNameChar(char ch, bool isAttribute)
	{
		try
		{
			// Line feed and carriage return are kept in element names. In attribute names they
			// fall through to the range checks and, being below 32, are flagged for escaping.
			if (!isAttribute && (ch == '\n' || ch == '\r'))
			{
				return false;
			}
			int code = Convert.ToInt32(ch);
			if (code >= 32 && code <= 55295)
			{
				return false;
			}
			if (code >= 57344 && code <= 65533)
			{
				return false;
			}
			// Every char value left at this point, such as 1 or 55296, lands here and is flagged.
			if (code <= 65536)
			{
				return true;
			}
			return code > 1114111;
		}
		catch
		{
			return true;
		}
	}

	/// <summary>
	/// Accepts only ASCII 0-9, a-f and A-F. It is used to confirm that the four characters after _x
	/// form a hex escape.
	/// </summary>
	private static bool IsHexDigit(char ch)
	{
		if (ch >= '0' && ch <= '9')
		{
			return true;
		}
		if (ch >= 'a' && ch <= 'f')
		{
			return true;
		}
		return ch >= 'A' && ch <= 'F';
	}

	/// <summary>
	/// Builds the result in one pass. Tabs become spaces, and flagged characters become x plus four
	/// lowercase hex digits. An underscore that starts an _xHHHH_ pattern is replaced by _x005F, so
	/// that pattern is not read back as an escape. Null and empty input are returned unchanged.
	/// </summary>
	private static string EscapeNameChars(string name, bool isAttribute)
	{
		if (name == null || name.Length == 0)
		{
			return name;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int length = name.Length;
		for (int index = 0; index < length; index++)
		{
			char c = name[index];
			if (c == '\t')
			{
				stringBuilder.Append(' ');
			}
			else if (IsValidNameChar(c, isAttribute))
			{
				// For example, control character 1 becomes x0001 and code 55296 becomes xd800. No
				// underscores are written around the digits.
				stringBuilder.AppendFormat("x{0:x4}", (int)c);
			}
			else if (c == '_' && index + 6 < length && name[index + 1] == 'x' && name[index + 6] == '_')
			{
				// The test above requires index + 6 to be inside the string, so the whole
				// seven-character _xHHHH_ window exists. Only the underscore is rewritten here;
				// later iterations copy the x, the digits and the closing underscore. So _x0041_
				// becomes _x005Fx0041_.
				bool isEscapeSequence = true;
				for (int position = index + 2; position < index + 6; position++)
				{
					if (!IsHexDigit(name[position]))
					{
						isEscapeSequence = false;
						break;
					}
				}
				if (isEscapeSequence)
				{
					stringBuilder.Append("_x005F");
				}
				else
				{
					// An underscore followed by x and a closing underscore but with non-hex
					// characters between, such as _xZZZZ_, is copied unchanged.
					stringBuilder.Append(c);
				}
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Null returns null and empty returns empty without reaching either encoder. Otherwise the
	/// static flag chooses XmlConvert.EncodeName or EscapeNameChars in element mode, which keeps
	/// line feeds and carriage returns.
	/// </summary>
	internal static string EncodeElementName(string name)
	{
		if (name == null)
		{
			return null;
		}
		if (name.Length == 0)
		{
			return name;
		}
		if (!UseCustomNameEncoding)
		{
			return XmlConvert.EncodeName(name);
		}
		return EscapeNameChars(name, false);
	}

	/// <summary>
	/// Follows the same flow as EncodeElementName, but the custom path runs in attribute mode.
	/// There line feed and carriage return are escaped too, so a line feed becomes x000a.
	/// </summary>
	internal static string EncodeAttributeName(string name)
	{
		if (name == null)
		{
			return null;
		}
		if (name.Length == 0)
		{
			return name;
		}
		if (!UseCustomNameEncoding)
		{
			return XmlConvert.EncodeName(name);
		}
		return EscapeNameChars(name, true);
	}

	/// <summary>
	/// Returns the value 0-15 of a hex digit, or -1 for any other character so that callers can
	/// detect a bad digit.
	/// </summary>
	private static int HexValue(char ch)
	{
		switch (ch)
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
			return ch - 48;
		case 'A':
		case 'B':
		case 'C':
		case 'D':
		case 'E':
		case 'F':
		case 'a':
		case 'b':
		case 'c':
		case 'd':
		case 'e':
		case 'f':
			// ORing with 0x20 folds upper case to lower case. For example, 'B' (66) becomes 98,
			// and 98 - 97 + 10 gives 11.
			return (ch | 0x20) - 97 + 10;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Expands each well-formed _xHHHH_ sequence into the character with that code and copies
	/// everything else. A name containing no _x is returned as is, without building a new string. A
	/// null name throws, so the public wrapper checks for null first.
	/// </summary>
	private static string DecodeName(string name)
	{
		if (name.IndexOf("_x") == -1)
		{
			return name;
		}
		StringBuilder stringBuilder = new StringBuilder(name.Length);
		char[] chars = name.ToCharArray();
		for (int index = 0; index < chars.Length; index++)
		{
			if (chars[index] == '_' && index + 6 < chars.Length && chars[index + 1] == 'x' && chars[index + 6] == '_')
			{
				// The four digits are shifted in one at a time. For _x0041_ the running code is 0,
				// 0, 4 and then 65, giving 'A'. A bad digit sets -1, which no four-digit code can
				// equal, and the underscore is then copied literally.
				int code = 0;
				for (int digitIndex = 0; digitIndex < 4; digitIndex++)
				{
					int digit = HexValue(chars[index + 2 + digitIndex]);
					if (digit == -1)
					{
						code = -1;
						break;
					}
					code = code << 4 | digit;
				}
				if (code != -1)
				{
					// Code 13 (carriage return) is consumed but not written, so a_x000D_b decodes
					// to ab.
					if (code != 13)
					{
						stringBuilder.Append((char)code);
					}
					// Skips the x, the four digits and the closing underscore. Together with the
					// loop increment, the index moves past all seven characters of the sequence.
					index += 6;
					continue;
				}
			}
			stringBuilder.Append(chars[index]);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Null and empty input pass through. With the custom flag off the name comes back unchanged;
	/// only with it on are _xHHHH_ sequences expanded by DecodeName.
	/// </summary>
	internal static string DecodeElementName(string name)
	{
		if (name == null)
		{
			return null;
		}
		if (name.Length == 0)
		{
			return name;
		}
		if (!UseCustomNameEncoding)
		{
			return name;
		}
		return DecodeName(name);
	}

	/// <summary>
	/// Both branches return the same literal, so the result does not depend on the check. The calls
	/// on context still run, so a null context throws NullReferenceException.
	/// </summary>
	internal static string ResolveFlagName(WorkbookContext context)
	{
		if (context.aemp().yvq())
		{
			return "";
		}
		return "";
	}

	internal static string FormatEnumValue(TokenKind kind)
	{
		switch (kind)
		{
		case TokenKind.None:
			return "";
		case TokenKind.Default:
			return "";
		case TokenKind.Literal:
			return "";
		case TokenKind.Reference:
			return "";
		case TokenKind.Function:
			return "";
		default:
			return "";
		}
	}

	/// <summary>
	/// Null maps to Default. Other values are compared with ordinal string equality in the order
	/// written, and the first match decides; a value that matches none also yields Default.
	/// </summary>
	internal static TokenKind ParseEnumValue(string value)
	{
		if (value == null)
		{
			return TokenKind.Default;
		}
		if (value == "")
		{
			return TokenKind.Default;
		}
		if (value == "")
		{
			return TokenKind.Reference;
		}
		if (value == "")
		{
			return TokenKind.Literal;
		}
		if (value == "")
		{
			return TokenKind.Function;
		}
		if (value == "")
		{
			return TokenKind.None;
		}
		return TokenKind.Default;
	}
}

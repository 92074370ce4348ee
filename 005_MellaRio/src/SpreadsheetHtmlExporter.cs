/*
 * Renders spreadsheet content as HTML through one XmlTextWriter kept in the writer field. Output
 * is either a single worksheet document written to a caller's stream, or a workbook made of a
 * frame page, a tab index file and one file per sheet in a target directory. The export entry
 * points set the mode, create the writer and reset the per-export dictionaries, and then helpers
 * write through GetWriter, so whichever writer was assigned last receives the output. Cell text is
 * measured with a Graphics taken from a 1x1 bitmap to decide how far it spills into empty
 * neighbouring columns or where it is cut. Pictures are either saved as files or embedded as
 * base64 data URIs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.IO;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using Spire.License;

internal partial class SpreadsheetHtmlExporter : System.IDisposable
{
    private const string PointUnit = "pt";
    private const string PixelUnit = "px";
    private const string EmUnit = "em";
    /// <summary>
    /// Current output writer. It is replaced by each export entry point, by WriteTabIndex and once
    /// per sheet file, so every helper writes to the most recently assigned one.
    /// </summary>
    private System.Xml.XmlTextWriter writer;
    /// <summary>
    /// Both dictionaries are replaced with new empty ones at the start of each export and for each
    /// sheet file, and Dispose clears them.
    /// </summary>
    private Dictionary<string, string> styleNames;
    private Dictionary<string, string> classNames;
	private int[,] cellMap;
    /// <summary>
    /// Replaced with a new empty list alongside the style dictionaries, so merged ranges never
    /// carry over from one sheet or export to the next.
    /// </summary>
    private List<RangeFactory.RangeBounds> mergedRanges;
    private string currentStyle;
    /// <summary>
    /// Set by ExportWorkbook or ExportWorksheet and read by GetPictureSource to decide whether a
    /// picture's relative path gets the target folder name in front.
    /// </summary>
    private ExportMode mode;
	/// <summary>
	/// Created once in the constructor and reused for every text measurement across exports.
	/// </summary>
	private TextMeasurer measurer;
	/// <summary>
	/// When set and accepted by LicenseValidator, WriteLicenseNotice skips the component license
	/// lookup and writes nothing.
	/// </summary>
	private InternalLicense license;
    /// <summary>
    /// Lock object for the double-checked initialisation of imageExtensions in GetImageExtension.
    /// </summary>
    private static object syncRoot;
    /// <summary>
    /// Built on first use in GetImageExtension and shared by all instances.
    /// </summary>
    private static Dictionary<ImageFormat, string> imageExtensions;
    /// <summary>
    /// Line-style lookup tables, filled on the first call to GetBorderWidth or GetBorderStyle and
    /// reused after that; both are keyed by the text of a border LineStyle.
    /// </summary>
    private static Dictionary<string, float> borderWidths;
    private static Dictionary<string, string> borderStyles;

	internal InternalLicense License()
	{
		return license;
	}

	/// <summary>
	/// Stores the license that WriteLicenseNotice checks first; passing null makes it fall back to
	/// LicenseManager.
	/// </summary>
	internal void SetLicense(InternalLicense value)
	{
		license = value;
	}

	/// <summary>
	/// All element writing goes through this accessor, so it always returns the writer assigned
	/// most recently.
	/// </summary>
	private System.Xml.XmlTextWriter GetWriter()
	{
		return writer;
	}

    /// <summary>
    /// Created empty in the constructor and held for the life of the instance.
    /// </summary>
    private System.Text.StringBuilder styleBuilder;

    /// <summary>
    /// Workbook mode writes pictures with paths relative to the sheet files in the target
    /// directory, and Worksheet mode prefixes those paths with the target folder name.
    /// </summary>
    private enum ExportMode
    {
        Workbook,
        Worksheet
    }

    /// <summary>
    /// Measures strings without drawing. It keeps a Graphics made from a one-pixel bitmap, because
    /// GDI+ needs a device context to measure text.
    /// </summary>
    private class TextMeasurer
    {
        private Graphics graphics;

		internal Graphics Graphics()
		{
			return graphics;
		}

        public TextMeasurer()
        {
            InitializeGraphics();
        }

        /// <summary>
        /// A 1x1 bitmap is enough here, because the Graphics is used only for measurement and never
        /// paints.
        /// </summary>
        public void InitializeGraphics()
        {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1);
            graphics = System.Drawing.Graphics.FromImage(bitmap);
        }

        /// <summary>
        /// The float.MaxValue layout box keeps MeasureString from wrapping, and GenericTypographic
        /// leaves out the extra padding, so the width is that of a single unwrapped line. Callers
        /// compare it with column pixel widths.
        /// </summary>
        public SizeF MeasureText(string text, Font font)
        {
            return Graphics().MeasureString(text, font, new SizeF(float.MaxValue, float.MaxValue), StringFormat.GenericTypographic);
        }
    }

    /// <summary>
    /// Element name table. Some entries are plain literals, and the rest are values from
    /// RecordTableEnumerator.b. The names don't always match the contents, so check the value
    /// rather than the field name.
    /// </summary>
    private class ElementNames
    {
        public static string Html = RecordTableEnumerator.b("", 8);
        public static string Head = RecordTableEnumerator.b("", 8);
        public static string Title = RecordTableEnumerator.b("", 8);
        public static string Style = RecordTableEnumerator.b("", 8);
        public static string Container = "div";
        public static string Anchor = RecordTableEnumerator.b("", 8);
        public static string Paragraph = RecordTableEnumerator.b("", 8);
        public static string FontRun = "span";
        public static string Table = RecordTableEnumerator.b("", 8);
        public static string Sheet = RecordTableEnumerator.b("", 8);
        public static string Row = RecordTableEnumerator.b("", 8);
        public static string Column = RecordTableEnumerator.b("", 8);
        public static string Image = "img";
        public static string LineBreak = RecordTableEnumerator.b("", 8);
        public static string TailSpan = RecordTableEnumerator.b("", 8);
        public static string Heading = RecordTableEnumerator.b("", 8);
        public static string Span = RecordTableEnumerator.b("", 8);
        public static string Link = RecordTableEnumerator.b("", 8);
        public static string Meta = RecordTableEnumerator.b("", 8);
        public static string Frame = RecordTableEnumerator.b("", 8);
        public static string FrameSet = RecordTableEnumerator.b("", 8);
        public static string Subscript = "sub";
        /// <summary>
        /// Despite its name this holds "sup". WriteFontRun uses it to wrap superscript runs, and
        /// Subscript holds "sub".
        /// </summary>
        public static string Cell = "sup";
        public static string Block = RecordTableEnumerator.b("", 8);
        public static string Bold = "b";
        public static string Italic = "i";
        public static string Underline = "u";
        public static string Strike = "del";
    }

    /// <summary>
    /// Attribute and CSS property names used to build style strings and attributes. As in
    /// ElementNames, only the literal entries show their contents, and some names differ from their
    /// values, for example Rotation holds "position".
    /// </summary>
    private class AttributeNames
    {
        public static string TextAlign = RecordTableEnumerator.b("", 5);
        public static string VerticalAlign = RecordTableEnumerator.b("", 5);
        public static string Centered = RecordTableEnumerator.b("", 5);
        public static string BorderSpecial = RecordTableEnumerator.b("", 5);
        public static string LineHeight = RecordTableEnumerator.b("", 5);
        public static string Color = RecordTableEnumerator.b("", 5);
        public static string Background = RecordTableEnumerator.b("", 5);
        public static string Padding = RecordTableEnumerator.b("", 5);
        public static string Align = "align";
        public static string Visible = RecordTableEnumerator.b("", 5);
        public static string Bottom = RecordTableEnumerator.b("", 5);
        public static string Right = RecordTableEnumerator.b("", 5);
        public static string TextIndent = RecordTableEnumerator.b("", 5);
        public static string FontName = RecordTableEnumerator.b("", 5);
        public static string FontStyle = RecordTableEnumerator.b("", 5);
        public static string FontSize = RecordTableEnumerator.b("", 5);
        public static string FontWeight = RecordTableEnumerator.b("", 5);
        public static string WhiteSpace = RecordTableEnumerator.b("", 5);
        public static string WordWrap = RecordTableEnumerator.b("", 5);
        public static string Left = "left";
        public static string Top = "top";
        public static string Rotation = "position";
        public static string Absolute = "absolute";
        public static string Source = "src";
        public static string Alt = "alt";
        public static string BorderTopStyle = RecordTableEnumerator.b("", 5);
        public static string BorderBottomStyle = RecordTableEnumerator.b("", 5);
        public static string BorderLeftStyle = RecordTableEnumerator.b("", 5);
        public static string BorderRightStyle = RecordTableEnumerator.b("", 5);
        public static string BorderTopValue = RecordTableEnumerator.b("", 5);
        public static string BorderBottomValue = RecordTableEnumerator.b("", 5);
        public static string BorderLeftValue = RecordTableEnumerator.b("", 5);
        public static string BorderRightValue = RecordTableEnumerator.b("", 5);
        public static string RgbPrefix = RecordTableEnumerator.b("", 5);
        public static string BorderDefault = RecordTableEnumerator.b("", 5);
        public static string Class = RecordTableEnumerator.b("", 5);
        public static string Index = RecordTableEnumerator.b("", 5);
        public static string Alignment = RecordTableEnumerator.b("", 5);
        public static string BorderTopColor = RecordTableEnumerator.b("", 5);
        public static string BorderBottomWidth = RecordTableEnumerator.b("", 5);
        public static string BorderLeftWidth = RecordTableEnumerator.b("", 5);
        public static string BorderRightWidth = RecordTableEnumerator.b("", 5);
        public static string BorderSolid = RecordTableEnumerator.b("", 5);
        public static string BorderFallback = RecordTableEnumerator.b("", 5);
        public static string Size = RecordTableEnumerator.b("", 5);
        public static string Overflow = RecordTableEnumerator.b("", 5);
        public static string Display = RecordTableEnumerator.b("", 5);
        public static string Clear = RecordTableEnumerator.b("", 5);
        public static string Inherit = RecordTableEnumerator.b("", 5);
        public static string Float = RecordTableEnumerator.b("", 5);
        public static string ZIndex = RecordTableEnumerator.b("", 5);
        public static string Decoration = RecordTableEnumerator.b("", 5);
        public static string Transform = RecordTableEnumerator.b("", 5);
        public static string Cursor = RecordTableEnumerator.b("", 5);
        public static string Id = RecordTableEnumerator.b("", 5);
        public static string Scope = RecordTableEnumerator.b("", 5);
        public static string Height = "height";
        public static string PictureWidth = "width";
        public static string Role = RecordTableEnumerator.b("", 5);
        public static string Xmlns = RecordTableEnumerator.b("", 5);
        public static string XmlLang = RecordTableEnumerator.b("", 5);
        public static string Type = RecordTableEnumerator.b("", 5);
        public static string Mode = RecordTableEnumerator.b("", 5);
        public static string Hidden = RecordTableEnumerator.b("", 5);
        public static string Version = RecordTableEnumerator.b("", 5);
        public static string Encoding = RecordTableEnumerator.b("", 5);
        public static string Standalone = RecordTableEnumerator.b("", 5);
        public static string Target = RecordTableEnumerator.b("", 5);
        public static string Title = RecordTableEnumerator.b("", 5);
        public static string Lang = RecordTableEnumerator.b("", 5);
        public static string Margin = RecordTableEnumerator.b("", 5);
        public static string Border = RecordTableEnumerator.b("", 5);
        public static string Content = RecordTableEnumerator.b("", 5);
        public static string Viewport = RecordTableEnumerator.b("", 5);
        public static string Robots = RecordTableEnumerator.b("", 5);
        public static string Generator = RecordTableEnumerator.b("", 5);
    }

    /// <summary>
    /// Separator pieces concatenated into CSS rules. Newline holds a closing brace and is used to
    /// end each rule that OpenBrace starts.
    /// </summary>
    private class Delimiters
    {
        public static string OpenBrace = "{";
        public static string Newline = "}";
        public static string Comma = RecordTableEnumerator.b("", 18);
        public static string Space = RecordTableEnumerator.b("", 18);
        public static string Colon = ":";
        public static string Semicolon = ";";
        public static string OpenParen = RecordTableEnumerator.b("", 18);
        public static string CloseTag = RecordTableEnumerator.b("", 18);
    }

    /// <summary>
    /// The lock object must exist before any thread reaches GetImageExtension, and the extension
    /// table itself is left to be built there on first use.
    /// </summary>
    static SpreadsheetHtmlExporter()
    {
        syncRoot = new object();
        imageExtensions = null;
    }

    /// <summary>
    /// Only the builder and the text measurer are created here, and the writer and dictionaries
    /// stay null until an export runs.
    /// </summary>
    public SpreadsheetHtmlExporter()
    {
        styleBuilder = new System.Text.StringBuilder();
        measurer = new SpreadsheetHtmlExporter.TextMeasurer();
    }

    /// <summary>
    /// Writes a workbook as several documents. The frame page goes to the given stream, and then
    /// the index file and one file per sheet are created inside path, which must be an existing
    /// directory. Worksheets[0] is read, so the workbook needs at least one sheet.
    /// </summary>
    public void ExportWorkbook(System.IO.Stream stream, XlsWorkbook workbook, string path, MellaRio.Core.Spreadsheet.HTMLOptions options)
    {
        mode = ExportMode.Workbook;
        writer = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.UTF8);
        writer.Formatting = System.Xml.Formatting.Indented;
        styleNames = new Dictionary<string, string>();
        classNames = new Dictionary<string, string>();
        mergedRanges = new List<RangeFactory.RangeBounds>();
        WriteDocumentStart();
        // The frame page points at the first sheet's file and at a second fixed file name, both
        // placed under the last folder name of path.
        WriteFrameDocument(workbook, path, options);
        // WriteTabIndex replaces the writer field, so from here on nothing more reaches the
        // caller's stream. The frame page must therefore be complete before this call.
        WriteTabIndex(workbook, path);
        // Each sheet gets its own writer and fresh style and merge state.
        WriteSheetFiles(workbook, path, options);
	}

    /// <summary>
    /// Writes one sheet as a single HTML document to the given stream. path is used only for
    /// picture files and picture links.
    /// </summary>
    public void ExportWorksheet(Stream stream, XlsWorksheet sheet, string path, HTMLOptions options)
    {
        mode = ExportMode.Worksheet;
        writer = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.UTF8);
        writer.Formatting = System.Xml.Formatting.Indented;
        styleNames = new Dictionary<string, string>();
        classNames = new Dictionary<string, string>();
        mergedRanges = new List<RangeFactory.RangeBounds>();
        WriteDocumentStart();
        // The style element is written inside the head opened by WriteDocumentStart, and the next
        // WriteEndElement closes that head.
        WriteStyleElement(sheet, options, writer);
        GetWriter().WriteEndElement();
        // The notice, if written, lands after the head and before the sheet container.
        WriteLicenseNotice(GetWriter());
        GetWriter().WriteStartElement(ElementNames.Container);
        WriteSheetBody(sheet, path, options, writer);
        GetWriter().WriteEndElement();
        // Closes the html element opened by WriteDocumentStart and flushes, which balances all the
        // elements opened in this method.
        CloseElement();
	}

    /// <summary>
    /// Decides whether to emit a notice element. A stored license accepted by LicenseValidator
    /// counts as licensed. Otherwise the component license that LicenseManager hands back for the
    /// Workbook type is classified, and anything other than Licensed leads to the element with a
    /// style attribute and text.
    /// </summary>
    private void WriteLicenseNotice(System.Xml.XmlTextWriter target)
    {
        LicenseType licenseType;
        if (license != null && LicenseValidator.ihx(license))
        {
            licenseType = LicenseType.Licensed;
        }
        else
        {
            System.ComponentModel.License componentLicense = null;
            // The boolean result of IsValid is ignored, and only the license object it outputs,
            // possibly null, is passed on for classification.
            System.ComponentModel.LicenseManager.IsValid(typeof(MellaRio.Workbook), this, out componentLicense);
            licenseType = LicenseValidator.ihx(componentLicense);
        }
        if (licenseType == LicenseType.Licensed)
        {
            return;
        }
        target.WriteStartElement(RecordTableEnumerator.b("", 1));
        target.WriteAttributeString(ElementNames.Style, RecordTableEnumerator.b("", 1));
        WriteRawText(RecordTableEnumerator.b("", 1));
        target.WriteEndElement();
	}

    /// <summary>
    /// Writes the frame page into the open head. It opens an element, writes two self-closed frame
    /// elements, and then nests two more elements with a text node. The four CloseElement calls
    /// close the container, the frame set, the element opened first and the head, which leaves only
    /// the html element open.
    /// </summary>
    private void WriteFrameDocument(XlsWorkbook workbook, string path, HTMLOptions options)
    {
        // DirectoryInfo.Name gives the last segment of path, so a directory such as out\book
        // yields book, and frame sources become relative to the folder that holds the frame page.
        string folderName = new DirectoryInfo(path).Name;
        GetWriter().WriteStartElement(ElementNames.Meta);
        GetWriter().WriteAttributeString(AttributeNames.Xmlns, RecordTableEnumerator.b("", 14));
        GetWriter().WriteAttributeString(AttributeNames.XmlLang, RecordTableEnumerator.b("", 14));
        GetWriter().WriteStartElement(ElementNames.Frame);
        // Worksheets[0] throws when the workbook has no sheets, so a workbook export needs at
        // least one.
        string firstSheet = string.Format(RecordTableEnumerator.b("", 14), workbook.Worksheets[0].Name);
        GetWriter().WriteAttributeString(AttributeNames.Source, Path.Combine(folderName, firstSheet));
        GetWriter().WriteAttributeString(AttributeNames.Type, RecordTableEnumerator.b("", 14));
        GetWriter().WriteAttributeString(AttributeNames.Mode, RecordTableEnumerator.b("", 14));
        GetWriter().WriteEndElement();
        GetWriter().WriteStartElement(ElementNames.Frame);
        GetWriter().WriteAttributeString(AttributeNames.Source, Path.Combine(folderName, RecordTableEnumerator.b("", 14)));
        GetWriter().WriteAttributeString(AttributeNames.Type, RecordTableEnumerator.b("", 14));
        GetWriter().WriteAttributeString(AttributeNames.Mode, RecordTableEnumerator.b("", 14));
        GetWriter().WriteEndElement();
        GetWriter().WriteStartElement(ElementNames.FrameSet);
        GetWriter().WriteStartElement(ElementNames.Container);
        WriteRawText(RecordTableEnumerator.b("", 14));
        CloseElement();
        CloseElement();
        CloseElement();
        CloseElement();
	}

    /// <summary>
    /// Creates the tab index file in the target directory and writes a styled list of anchors, one
    /// per worksheet in workbook order. It replaces the writer field, and the last call closes that
    /// writer and its file stream.
    /// </summary>
    private void WriteTabIndex(XlsWorkbook workbook, string path)
    {
        _ = new DirectoryInfo(path).Name;
        int count = workbook.Worksheets.Count;
        string indexPath = Path.Combine(path, RecordTableEnumerator.b("", 17));
        // FileMode.Create overwrites an existing index file, and the call throws if the directory
        // is missing.
        FileStream stream = new FileStream(indexPath, FileMode.Create);
        writer = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.UTF8);
        writer.Formatting = System.Xml.Formatting.Indented;
        GetWriter().WriteStartElement(ElementNames.Html);
        GetWriter().WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        GetWriter().WriteStartElement(ElementNames.Style);
        GetWriter().WriteAttributeString(AttributeNames.Id, RecordTableEnumerator.b("", 17));
        // The CSS text is assembled from the name and delimiter tables through WriteRawText, so it
        // is written unescaped and every rule must be balanced by hand with OpenBrace and
        // Delimiters.Newline.
        WriteRawText(ElementNames.Table);
        WriteRawText(Delimiters.OpenBrace);
        WriteRawText(AttributeNames.Margin);
        WriteRawText(Delimiters.Colon);
        WriteRawText(RecordTableEnumerator.b("", 17));
        WriteRawText(Delimiters.Semicolon);
        WriteRawText(AttributeNames.Content);
        WriteRawText(Delimiters.Colon);
        WriteRawText(RecordTableEnumerator.b("", 17));
        WriteRawText(Delimiters.Semicolon);
        WriteRawText(AttributeNames.Border);
        WriteRawText(Delimiters.Colon);
        WriteRawText(RecordTableEnumerator.b("", 17));
        WriteRawText(Delimiters.Semicolon);
        WriteRawText(AttributeNames.Viewport);
        WriteRawText(Delimiters.Colon);
        WriteRawText(RecordTableEnumerator.b("", 17));
        WriteRawText(Delimiters.Semicolon);
        WriteRawText(Delimiters.Newline);
        WriteRawText(ElementNames.Anchor);
        WriteRawText(Delimiters.OpenBrace);
        WriteRawText(AttributeNames.Display + Delimiters.Colon + AttributeNames.Hidden + Delimiters.Semicolon);
        WriteRawText(AttributeNames.Size + Delimiters.Colon + RecordTableEnumerator.b("", 17) + Delimiters.Semicolon);
        WriteRawText(AttributeNames.FontName + Delimiters.Colon + RecordTableEnumerator.b("", 17) + Delimiters.Semicolon);
        WriteRawText(AttributeNames.Alignment + Delimiters.Colon + AttributeNames.Centered + Delimiters.Semicolon);
        WriteRawText(AttributeNames.Color + Delimiters.Colon + RecordTableEnumerator.b("", 17) + Delimiters.Semicolon);
        WriteRawText(Delimiters.Newline);
        WriteRawText(AttributeNames.Lang);
        WriteRawText(Delimiters.OpenBrace);
        WriteRawText(AttributeNames.Display + Delimiters.Colon + AttributeNames.Hidden + Delimiters.Semicolon);
        WriteRawText(Delimiters.Newline);
        WriteRawText(RecordTableEnumerator.b("", 17));
        WriteRawText(Delimiters.OpenBrace);
        WriteRawText(AttributeNames.Rotation);
        WriteRawText(Delimiters.Colon);
        WriteRawText(AttributeNames.Absolute);
        WriteRawText(Delimiters.Semicolon);
        WriteRawText(AttributeNames.FontWeight);
        WriteRawText(Delimiters.Colon);
        WriteRawText(RecordTableEnumerator.b("", 17));
        WriteRawText(Delimiters.Semicolon);
        WriteRawText(AttributeNames.Inherit);
        WriteRawText(Delimiters.Colon);
        WriteRawText(RecordTableEnumerator.b("", 17));
        WriteRawText(Delimiters.Semicolon);
        WriteRawText(Delimiters.Newline);
        // Closes the style element so that the remaining markup follows it.
        CloseElement();
        GetWriter().WriteStartElement(ElementNames.Container);
        GetWriter().WriteAttributeString(AttributeNames.Version, RecordTableEnumerator.b("", 17));
        GetWriter().WriteAttributeString(AttributeNames.Encoding, RecordTableEnumerator.b("", 17));
        GetWriter().WriteAttributeString(AttributeNames.Standalone, RecordTableEnumerator.b("", 17));
        GetWriter().WriteAttributeString(AttributeNames.Background, RecordTableEnumerator.b("", 17));
        GetWriter().WriteStartElement(ElementNames.Table);
        GetWriter().WriteAttributeString(AttributeNames.Visible, RecordTableEnumerator.b("", 17));
        GetWriter().WriteStartElement(ElementNames.Row);
        GetWriter().WriteAttributeString(AttributeNames.Align, RecordTableEnumerator.b("", 17));
        // One anchor per worksheet. Its title attribute is the sheet name put through a format
        // string, its target is the value of AttributeNames.Inherit, and its text is the
        // HTML-encoded sheet name.
        for (int i = 0; i < count; i++)
        {
            GetWriter().WriteStartElement(ElementNames.Sheet);
            string title = string.Format(RecordTableEnumerator.b("", 17), workbook.Worksheets[i].Name);
            GetWriter().WriteStartElement(ElementNames.Anchor);
            GetWriter().WriteAttributeString(AttributeNames.Title, title);
            GetWriter().WriteAttributeString(AttributeNames.Target, AttributeNames.Inherit);
            WriteTextContent(workbook.Worksheets[i].Name);
            GetWriter().WriteEndElement();
            GetWriter().WriteEndElement();
        }
        // The four closes end the row, the table, the container and the html element, in that
        // order.
        CloseElement();
        CloseElement();
        CloseElement();
        CloseElement();
        // Close also closes the FileStream under the writer, so the index file is complete once
        // this method returns.
        GetWriter().Close();
	}

    /// <summary>
    /// Writes the stylesheet text as one escaped text node inside a style element. The output goes
    /// through the writer field, not through target.
    /// </summary>
    private void WriteStyleElement(XlsWorksheet sheet, HTMLOptions options, System.Xml.XmlWriter target)
    {
        GetWriter().WriteStartElement(ElementNames.Style);
        GetWriter().WriteAttributeString(AttributeNames.Id, RecordTableEnumerator.b("", 1));
        string styles = BuildStyleSheet(sheet, options);
        // WriteString escapes markup characters in the stylesheet, unlike the WriteRawText calls
        // used elsewhere.
        GetWriter().WriteString(styles);
        CloseElement();
	}

    /// <summary>
    /// Opens html and head and leaves both open. Each caller must close them with matching
    /// WriteEndElement or CloseElement calls.
    /// </summary>
    private void WriteDocumentStart()
    {
        GetWriter().WriteStartElement(ElementNames.Html);
        GetWriter().WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        GetWriter().WriteStartElement(ElementNames.Head);
	}

    /// <summary>
    /// Flushing after each close pushes the finished markup to the underlying stream, which matters
    /// for the file streams that are closed right afterwards.
    /// </summary>
    private void CloseElement()
    {
        GetWriter().WriteEndElement();
        GetWriter().Flush();
	}

    /// <summary>
    /// Keeps the RGB channels and forces alpha to 255, so a half-transparent red comes back as
    /// fully opaque red.
    /// </summary>
    private Color ToOpaque(Color color)
    {
        return Color.FromArgb(255, color.R, color.G, color.B);
    }

    /// <summary>
    /// Appends CSS border declarations for each of the four cell edges whose line style is not the
    /// none value. It also subtracts each such border's width from height (top and bottom) or width
    /// (left and right). The declarations are left out when the width truncates to 0 or the color
    /// equals the no-color marker, but the size is reduced all the same.
    /// </summary>
    private string AppendBorderStyles(IXLSRange range, string style, ref int height, ref int width)
    {
        string noneStyle = RecordTableEnumerator.b("", 6);
        // Line styles come from range.Borders, while the colors below come from
        // range.Style.Borders.
        string topStyle = range.Borders[BordersLineType.EdgeTop].LineStyle.ToString();
        string bottomStyle = range.Borders[BordersLineType.EdgeBottom].LineStyle.ToString();
        string leftStyle = range.Borders[BordersLineType.EdgeLeft].LineStyle.ToString();
        string rightStyle = range.Borders[BordersLineType.EdgeRight].LineStyle.ToString();

        string topColor;
        // A color whose ToArgb is 0 gets a fixed marker string, and an edge with that marker
        // produces no CSS.
        Color color = range.Style.Borders[BordersLineType.EdgeTop].Color;
        if (color.ToArgb() != 0)
        {
            // The ARGB integer is formatted with a format string and its first two characters are
            // dropped before it goes into the CSS.
            topColor = color.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2);
        }
        else
        {
            topColor = RecordTableEnumerator.b("", 6);
        }
        string bottomColor;
        color = range.Style.Borders[BordersLineType.EdgeBottom].Color;
        if (color.ToArgb() != 0)
        {
            bottomColor = color.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2);
        }
        else
        {
            bottomColor = RecordTableEnumerator.b("", 6);
        }
        string leftColor;
        color = range.Style.Borders[BordersLineType.EdgeLeft].Color;
        if (color.ToArgb() != 0)
        {
            leftColor = color.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2);
        }
        else
        {
            leftColor = RecordTableEnumerator.b("", 6);
        }
        string rightColor;
        color = range.Style.Borders[BordersLineType.EdgeRight].Color;
        if (color.ToArgb() != 0)
        {
            rightColor = color.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2);
        }
        else
        {
            rightColor = RecordTableEnumerator.b("", 6);
        }

        int lineWidth = 0;
        if (topStyle != noneStyle)
        {
            // The float width is truncated by the int cast. A 0.5 width becomes 0, so such a
            // border neither shrinks height nor emits CSS, while a width of 2 takes 2 off height.
            lineWidth = (int)GetBorderWidth(topStyle);
            height -= lineWidth;
            if (lineWidth > 0 && topColor != RecordTableEnumerator.b("", 6))
            {
                // Three declarations per edge: the color under BorderTopValue, the mapped style
                // under BorderTopStyle and the integer width under BorderTopColor. The same
                // pattern repeats for the other edges with their own names.
                style = style + AttributeNames.BorderTopValue + Delimiters.Colon + topColor + Delimiters.Semicolon
                    + AttributeNames.BorderTopStyle + Delimiters.Colon + GetBorderStyle(topStyle) + Delimiters.Semicolon
                    + AttributeNames.BorderTopColor + Delimiters.Colon + lineWidth + Delimiters.Semicolon;
            }
        }
        if (bottomStyle != noneStyle)
        {
            lineWidth = (int)GetBorderWidth(bottomStyle);
            height -= lineWidth;
            if (lineWidth > 0 && bottomColor != RecordTableEnumerator.b("", 6))
            {
                style = style + AttributeNames.BorderBottomValue + Delimiters.Colon + bottomColor + Delimiters.Semicolon
                    + AttributeNames.BorderBottomStyle + Delimiters.Colon + GetBorderStyle(bottomStyle) + Delimiters.Semicolon
                    + AttributeNames.BorderBottomWidth + Delimiters.Colon + lineWidth + Delimiters.Semicolon;
            }
        }
        // Left and right borders reduce width instead of height. With left width 1 and right width
        // 2, a 64 pixel cell leaves 61.
        if (leftStyle != noneStyle)
        {
            lineWidth = (int)GetBorderWidth(leftStyle);
            width -= lineWidth;
            if (lineWidth > 0 && leftColor != RecordTableEnumerator.b("", 6))
            {
                style = style + AttributeNames.BorderLeftValue + Delimiters.Colon + leftColor + Delimiters.Semicolon
                    + AttributeNames.BorderLeftStyle + Delimiters.Colon + GetBorderStyle(leftStyle) + Delimiters.Semicolon
                    + AttributeNames.BorderLeftWidth + Delimiters.Colon + lineWidth + Delimiters.Semicolon;
            }
        }
        if (rightStyle != noneStyle)
        {
            lineWidth = (int)GetBorderWidth(rightStyle);
            width -= lineWidth;
            if (lineWidth > 0 && rightColor != RecordTableEnumerator.b("", 6))
            {
                style = style + AttributeNames.BorderRightValue + Delimiters.Colon + rightColor + Delimiters.Semicolon
                    + AttributeNames.BorderRightStyle + Delimiters.Colon + GetBorderStyle(rightStyle) + Delimiters.Semicolon
                    + AttributeNames.BorderRightWidth + Delimiters.Colon + lineWidth + Delimiters.Semicolon;
            }
        }
        // Returns the input style with any border declarations appended. height and width are
        // changed through ref even when nothing was appended.
        return style;
    }

    /// <summary>
    /// Maps a line style name to a border width in CSS pixels. A null name or a name not in the
    /// table gives 0, because TryGetValue leaves width at its default.
    /// </summary>
    private float GetBorderWidth(string lineStyle)
    {
        float width = 0f;
        if (lineStyle == null)
        {
            return width;
        }
        // The static table is built on first use and then shared, and its 13 entries hold widths
        // of 0.5, 1, 2 or 3.
        if (borderWidths == null)
        {
            Dictionary<string, float> table = new Dictionary<string, float>(13);
            table.Add(RecordTableEnumerator.b("", 12), 0.5f);
            table.Add(RecordTableEnumerator.b("", 12), 3f);
            table.Add(RecordTableEnumerator.b("", 12), 1f);
            table.Add(RecordTableEnumerator.b("", 12), 1f);
            table.Add(RecordTableEnumerator.b("", 12), 1f);
            table.Add(RecordTableEnumerator.b("", 12), 1f);
            table.Add(RecordTableEnumerator.b("", 12), 1f);
            table.Add(RecordTableEnumerator.b("", 12), 1f);
            table.Add(RecordTableEnumerator.b("", 12), 2f);
            table.Add(RecordTableEnumerator.b("", 12), 2f);
            table.Add(RecordTableEnumerator.b("", 12), 2f);
            table.Add(RecordTableEnumerator.b("", 12), 2f);
            table.Add(RecordTableEnumerator.b("", 12), 3f);
            borderWidths = table;
        }
        borderWidths.TryGetValue(lineStyle, out width);
        return width;
    }

    /// <summary>
    /// Maps a line style name to one of the CSS border style values in AttributeNames. A null name
    /// or a name not in the table falls back to BorderDefault.
    /// </summary>
    private string GetBorderStyle(string lineStyle)
    {
        string style = AttributeNames.BorderDefault;
        if (lineStyle == null)
        {
            return style;
        }
        if (borderStyles == null)
        {
            Dictionary<string, string> table = new Dictionary<string, string>(13);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderDefault);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderDefault);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderDefault);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderDefault);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderSpecial);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderSolid);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderSolid);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderFallback);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderFallback);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderFallback);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderFallback);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderFallback);
            table.Add(RecordTableEnumerator.b("", 13), AttributeNames.BorderFallback);
            borderStyles = table;
        }
        string found;
        // Only a key that is found replaces the default, so a line style added later will render
        // as BorderDefault until it is entered in the table.
        if (borderStyles.TryGetValue(lineStyle, out found))
        {
            style = found;
        }
        return style;
    }

    /// <summary>
    /// Builds the same per-edge border information as AppendBorderStyles, but as a dictionary from
    /// attribute name to value, and with colors read from range.Borders. The width is the
    /// untruncated float text, so 0.5 stays 0.5, and edges with the none style or the no-color
    /// marker add no entries.
    /// </summary>
    private Dictionary<string, string> GetBorderAttributes(IXLSRange range)
    {
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        string noneStyle = RecordTableEnumerator.b("", 6);
        string topStyle = range.Borders[BordersLineType.EdgeTop].LineStyle.ToString();
        string bottomStyle = range.Borders[BordersLineType.EdgeBottom].LineStyle.ToString();
        string leftStyle = range.Borders[BordersLineType.EdgeLeft].LineStyle.ToString();
        string rightStyle = range.Borders[BordersLineType.EdgeRight].LineStyle.ToString();
        string colorText = string.Empty;
        Color color;
        if (topStyle != noneStyle)
        {
            color = range.Borders[BordersLineType.EdgeTop].Color;
            if (color.ToArgb() != 0)
            {
                colorText = color.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2);
            }
            else
            {
                colorText = RecordTableEnumerator.b("", 6);
            }
            // Each edge adds three distinct keys, and an edge is added at most once per call, so
            // Add does not meet a duplicate within one call.
            if (colorText != RecordTableEnumerator.b("", 6))
            {
                attributes.Add(AttributeNames.BorderTopStyle, GetBorderStyle(topStyle));
                attributes.Add(AttributeNames.BorderTopColor, GetBorderWidth(topStyle).ToString());
                attributes.Add(AttributeNames.BorderTopValue, colorText);
            }
        }
        if (bottomStyle != noneStyle)
        {
            color = range.Borders[BordersLineType.EdgeBottom].Color;
            if (color.ToArgb() != 0)
            {
                colorText = color.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2);
            }
            else
            {
                colorText = RecordTableEnumerator.b("", 6);
            }
            if (colorText != RecordTableEnumerator.b("", 6))
            {
                attributes.Add(AttributeNames.BorderBottomStyle, GetBorderStyle(bottomStyle));
                attributes.Add(AttributeNames.BorderBottomWidth, GetBorderWidth(bottomStyle).ToString());
                attributes.Add(AttributeNames.BorderBottomValue, colorText);
            }
        }
        if (leftStyle != noneStyle)
        {
            color = range.Borders[BordersLineType.EdgeLeft].Color;
            if (color.ToArgb() != 0)
            {
                colorText = color.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2);
            }
            else
            {
                colorText = RecordTableEnumerator.b("", 6);
            }
            if (colorText != RecordTableEnumerator.b("", 6))
            {
                attributes.Add(AttributeNames.BorderLeftStyle, GetBorderStyle(leftStyle));
                attributes.Add(AttributeNames.BorderLeftWidth, GetBorderWidth(leftStyle).ToString());
                attributes.Add(AttributeNames.BorderLeftValue, colorText);
            }
        }
        if (rightStyle != noneStyle)
        {
            color = range.Borders[BordersLineType.EdgeRight].Color;
            if (color.ToArgb() != 0)
            {
                colorText = color.ToArgb().ToString(RecordTableEnumerator.b("", 6)).Substring(2);
            }
            else
            {
                colorText = RecordTableEnumerator.b("", 6);
            }
            if (colorText != RecordTableEnumerator.b("", 6))
            {
                attributes.Add(AttributeNames.BorderRightStyle, GetBorderStyle(rightStyle));
                attributes.Add(AttributeNames.BorderRightWidth, GetBorderWidth(rightStyle).ToString());
                attributes.Add(AttributeNames.BorderRightValue, colorText);
            }
        }
        return attributes;
    }

    /// <summary>
    /// Appends one absolutely positioned CSS rule per picture, named by a literal prefix plus the
    /// picture index. For example, picture 0 at left 10, top 20, width 100 and height 50 gives the
    /// prefix and 0 followed by left:10px, top:19px, height:50px, width:100px and
    /// position:absolute.
    /// </summary>
    void AppendPictureStyles(XlsWorksheet sheet, System.Text.StringBuilder builder)
    {
        IPictures pictures = sheet.Pictures;
        for (int i = 0; i < pictures.Count; i++)
        {
            string name = "";
            IPictureShape picture = pictures[i];
            Image image = picture.Picture;
            int left = picture.Left;
            // The top is moved up by one pixel compared with the picture's reported Top.
            int top = picture.Top - 1;
            int height = picture.Height;
            int width = picture.Width;
            name = "图片" + i;
            string rule = name + "{";
            rule += "left";
            rule += ":";
            rule += left;
            rule += "px";
            rule += ";";
            rule += "top";
            rule += ":";
            rule += top;
            rule += "px";
            rule += ";";
            rule += "height";
            rule += ":";
            // The height is formatted with the invariant culture, while the other numbers use the
            // current culture through string concatenation.
            rule += height.ToString(System.Globalization.CultureInfo.InvariantCulture);
            rule += "px";
            rule += ";";
            rule += "width";
            rule += ":";
            rule += width;
            rule += "px";
            rule += ";";
            rule += "position";
            rule += ":";
            rule += "absolute";
            rule += "}";
            builder.Append(rule);
            builder.AppendLine();
        }
    }

    /// <summary>
    /// Returns markup for one picture positioned inside its anchor cell, or an empty string when
    /// the picture is not an XlsShape. Building the markup may save the image to disk through
    /// GetPictureSource.
    /// </summary>
    private string BuildPictureHtml(XlsWorksheet sheet, IPictureShape picture, string path, HTMLOptions options, int index)
    {
        XlsShape shape = picture as XlsShape;
        if (shape == null)
        {
            return "";
        }
        StringBuilder html = new StringBuilder();
        Image image = picture.Picture;
        int columnWidth = sheet.GetColumnWidthPixels(shape.LeftColumn);
        int rowHeight = sheet.GetRowHeightPixels(shape.TopRow);
        // The column offset is treated as 1024ths of the anchor column's width. With a 64 pixel
        // column and an offset of 512, left is 32.
        int left = (int)Math.Round(columnWidth * shape.LeftColumnOffset / 1024d);
        // The row offset is treated as 256ths of the anchor row's height. With a 20 pixel row and
        // an offset of 128, top is 10.
        int top = (int)Math.Round(rowHeight * shape.TopRowOffset / 256d);
        int height = picture.Height;
        int width = picture.Width;
        string style = RecordTableEnumerator.b("", 14);
        style = style + AttributeNames.Left + Delimiters.Colon + left + RecordTableEnumerator.b("", 14) + Delimiters.Semicolon;
        style = style + AttributeNames.Top + Delimiters.Colon + top + RecordTableEnumerator.b("", 14) + Delimiters.Semicolon;
        style = style + AttributeNames.Height + Delimiters.Colon + height.ToString(CultureInfo.InvariantCulture) + RecordTableEnumerator.b("", 14) + Delimiters.Semicolon;
        style = style + AttributeNames.PictureWidth + Delimiters.Colon + width + RecordTableEnumerator.b("", 14) + Delimiters.Semicolon;
        style += RecordTableEnumerator.b("", 14);
        html.Append(style);
        string sheetName = sheet.Name;
        // The extension comes from GetFormatName, so anything other than bmp, emf, gif, png or
        // jpeg is named png.
        string extension = GetFormatName(image.RawFormat);
        string fileName = string.Format(RecordTableEnumerator.b("", 14) + extension, sheetName + index);
        // The width and height go in as format arguments next to the source, which is a file path
        // or a data URI depending on options.ImageEmbedded.
        html.Append(string.Format(RecordTableEnumerator.b("", 14), width, height, GetPictureSource(fileName, picture, path, options)));
        html.Append(RecordTableEnumerator.b("", 14));
        return html.ToString();
    }

    /// <summary>
    /// Writes a cell's text sized to the width of its column plus the span columns after it.
    /// Wrapped or rich text goes into a fixed-width block. Unwrapped text that is too wide is
    /// either cut into an anchored visible part and a trailing span, or, in the sheet's last
    /// allocated column, given a block widened to fit.
    /// </summary>
    private void WriteCellText(string text, IXLSRange cell, int span, List<int> columnWidths, int column, XlsWorksheet sheet, HTMLOptions options)
    {
        int totalWidth = 0;
        // The bounds are inclusive and columns are 1-based. Column 2 with span 1 sums
        // columnWidths[1] and columnWidths[2], and the indexes must stay inside the list.
        for (int index = column; index <= column + span; index++)
        {
            totalWidth += int.Parse(columnWidths[index - 1].ToString());
        }
        // These cells skip measuring entirely, and WriteRichText receives the full length so the
        // whole text is written.
        if (cell.IsWrapText || cell.HasRichText)
        {
            GetWriter().WriteStartElement(ElementNames.Block);
            GetWriter().WriteAttributeString(ElementNames.Style, RecordTableEnumerator.b("", 8) + totalWidth + RecordTableEnumerator.b("", 8));
            WriteRichText(cell, GetWriter(), sheet, text, text.Length);
            GetWriter().WriteEndElement();
            return;
        }
        // Only the first hyperlink is used, and only when its address is non-empty.
        bool hasLink = false;
        if (cell != null && cell.Hyperlinks != null && cell.Hyperlinks.Count > 0 && !string.IsNullOrEmpty(cell.Hyperlinks[0].Address))
        {
            hasLink = true;
        }
        IFont font = cell.Style.Font;
        Font nativeFont = font.GenerateNativeFont();
        SizeF size;
        // Which text is measured follows options.TextMode. DisplayText measures the formatted
        // NumberText, and any other mode measures the raw Value.
        if (options.TextMode != GetText.DisplayText)
        {
            size = measurer.MeasureText(cell.Value, nativeFont);
        }
        else
        {
            size = measurer.MeasureText(cell.NumberText, nativeFont);
        }
        int textWidth = Convert.ToInt32(double.Parse(size.Width.ToString()));
        // Text that fits is written at the summed width. Text that overflows is handled
        // differently depending on whether it sits in the last allocated column.
        if (textWidth > totalWidth)
        {
            if (column != sheet.AllocatedRange.LastColumn)
            {
                string visible = "";
                double available = double.Parse(totalWidth.ToString());
                string fullText;
                if (options.TextMode != GetText.DisplayText)
                {
                    fullText = cell.Value;
                }
                else
                {
                    fullText = cell.NumberText;
                }
                int cut = 0;
                // Drops one character at a time from the end until the rest fits the available
                // width. For "Hello" fitting only three characters, cut becomes 2 and visible
                // becomes "Hel". If nothing fits, the loop ends with visible empty and cut equal
                // to the full length.
                while (cut < fullText.Length)
                {
                    string candidate;
                    if (options.TextMode != GetText.DisplayText)
                    {
                        candidate = cell.Value.Substring(0, cell.Value.Length - cut);
                    }
                    else
                    {
                        candidate = cell.NumberText.Substring(0, cell.NumberText.Length - cut);
                    }
                    SizeF candidateSize = measurer.MeasureText(candidate, nativeFont);
                    double candidateWidth = double.Parse(candidateSize.Width.ToString());
                    if (candidateWidth <= available)
                    {
                        visible = candidate;
                        break;
                    }
                    cut++;
                }
                // rest holds the last cut characters, "lo" in the Hello example, and the whole
                // text when no prefix fit.
                string rest = fullText.Substring(fullText.Length - cut, cut);
                GetWriter().WriteStartElement(ElementNames.Anchor);
                if (hasLink)
                {
                    GetWriter().WriteAttributeString(RecordTableEnumerator.b("", 8), cell.Hyperlinks[0].Address);
                }
                // The full text goes into a title attribute on the anchor, while only the visible
                // prefix length is written inside it.
                GetWriter().WriteAttributeString(ElementNames.Title, fullText);
                WriteRichText(cell, GetWriter(), sheet, text, visible.Length);
                GetWriter().WriteEndElement();
                GetWriter().WriteStartElement(ElementNames.TailSpan);
                GetWriter().WriteAttributeString(ElementNames.Style, RecordTableEnumerator.b("", 8));
                WriteTextContent(rest);
                GetWriter().WriteEndElement();
                return;
            }
            // In the last allocated column there is no neighbour to spill into, so the block is
            // widened to the text width plus 5. Text measuring 120 in a 100 wide column gets a 125
            // wide block.
            totalWidth = textWidth + 5;
        }
        GetWriter().WriteStartElement(ElementNames.Block);
        GetWriter().WriteAttributeString(ElementNames.Style, RecordTableEnumerator.b("", 8) + totalWidth + RecordTableEnumerator.b("", 8));
        if (hasLink)
        {
            GetWriter().WriteStartElement(ElementNames.Anchor);
            GetWriter().WriteAttributeString(RecordTableEnumerator.b("", 8), cell.Hyperlinks[0].Address);
        }
        WriteTextContent(text);
        if (hasLink)
        {
            GetWriter().WriteEndElement();
        }
        GetWriter().WriteEndElement();
    }

    /// <summary>
    /// Works out how many empty columns to the right a cell's unwrapped text can spill into, and
    /// writes a span attribute on the current element of target when it spills. It returns the
    /// number of extra columns, which WriteCellText later uses to sum the widths.
    /// </summary>
    private int WriteColumnSpan(IXLSRange cell, System.Xml.XmlTextWriter target, List<int> columnWidths, int column, string addressPrefix, XlsWorksheet sheet, HTMLOptions options)
    {
        // Wrapped text never spans, so the method returns 0 without writing an attribute.
        if (cell.IsWrapText)
        {
            return 0;
        }
        IFont font = cell.Style.Font;
        Font nativeFont = font.GenerateNativeFont();
        int spanned = 0;
        string text;
        if (options.TextMode != GetText.DisplayText)
        {
            text = cell.Value;
        }
        else
        {
            text = cell.NumberText;
        }
        if (text != "")
        {
            SizeF size;
            if (options.TextMode != GetText.DisplayText)
            {
                size = measurer.MeasureText(cell.Value, nativeFont);
            }
            else
            {
                size = measurer.MeasureText(cell.NumberText, nativeFont);
            }
            int textWidth = Convert.ToInt32(double.Parse(size.Width.ToString()));
            int index = column - 1;
            int nextColumn = column + 1;
            int available = int.Parse(columnWidths[index].ToString());
            spanned = 0;
            // Widths [50, 40, 40] with column 1 and text 100 wide: 50 is too small and B is empty,
            // so 90; still too small and C is empty, so 130 and spanned becomes 2. The loop then
            // ends and the attribute is written as 3.
            for (int next = index + 1; next < columnWidths.Count; next++)
            {
                // Stops once the accumulated width exceeds the text width. The check comes before
                // each step, so the first column alone may already be enough.
                if (textWidth < available)
                {
                    break;
                }
                string columnName = GetColumnName(nextColumn);
                nextColumn++;
                string address = addressPrefix + columnName;
                // The neighbour's address is addressPrefix followed by the column letters from
                // GetColumnName. The cell variable is reused for the neighbour, so the original
                // cell is no longer reachable after this point.
                cell = sheet.AllocatedRange[address];
                string nextText;
                if (options.TextMode != GetText.DisplayText)
                {
                    nextText = cell.Value;
                }
                else
                {
                    nextText = cell.NumberText;
                }
                // A neighbour with any text blocks further spilling, just as in the grid the text
                // stops at an occupied cell.
                if (nextText != "")
                {
                    break;
                }
                available += int.Parse(columnWidths[next].ToString());
                spanned++;
            }
        }
        // With spanned 0, no attribute is written.
        if (spanned > 0)
        {
            target.WriteAttributeString(AttributeNames.Index, (spanned + 1).ToString());
        }
        return spanned;
    }

    /// <summary>
    /// Writes the first length characters of a cell's text, splitting them into font runs when the
    /// cell has rich text. The sorted list of runs is read with its keys as character offsets where
    /// a new font starts and its values as indexes into the workbook's InnerFonts. Text before the
    /// first key is written without a font wrapper.
    /// </summary>
    private void WriteRichText(IXLSRange cell, System.Xml.XmlTextWriter target, XlsWorksheet sheet, string text, int length)
    {
        RichTextString richText = (RichTextString)cell.RichText;
        // Without usable rich text, the plain prefix of the requested length is written.
        if (!cell.HasRichText || richText == null || richText.TextObject.iqo() == null || richText.TextObject.iqo().Count <= 0)
        {
            WriteTextContent(text.Substring(0, length));
            return;
        }
        SortedList<int, int> runs = richText.TextObject.iqo();
        string plain = richText.Text;
        int position = text.IndexOf(plain);
        // The rich text must start at the beginning of text and cover at least length characters.
        // Otherwise the plain prefix is written so the run offsets can't land on the wrong
        // characters.
        if (position > 0 || (position == 0 && plain.Length < length))
        {
            WriteTextContent(text.Substring(0, length));
            return;
        }
        int fontIndex = -1;
        int runLength = 0;
        int start = 0;
        // Run keys {0:3, 5:7} over "HelloWorld" with length 10 give an empty plain segment, then
        // "Hello" in font 3, and after the loop "World" in font 7.
        foreach (KeyValuePair<int, int> run in runs)
        {
            // A run starting beyond the cut-off ends the output with the rest of the visible part
            // written in plain text.
            if (run.Key > length)
            {
                WriteTextContent(plain.Substring(start, length - start));
                return;
            }
            runLength = run.Key - start;
            if (fontIndex == -1)
            {
                WriteTextContent(plain.Substring(start, runLength));
            }
            else
            {
                IFont runFont = (sheet.Workbook as XlsWorkbook).InnerFonts[fontIndex];
                WriteFontRun(plain.Substring(start, runLength), runFont);
            }
            // A run's font applies from its key up to the next key, so the font index is taken
            // only after the previous segment is written.
            fontIndex = run.Value;
            start += runLength;
        }
        // When the text was cut short, the part after the last run boundary is written plainly up
        // to length instead of with the last run's font.
        if (text.Length > length && length - start > 0)
        {
            WriteTextContent(plain.Substring(start, length - start));
            return;
        }
        // The final segment runs to the end of text with the last run's font, or plainly if there
        // were no runs.
        runLength = text.Length - start;
        if (fontIndex == -1)
        {
            WriteTextContent(plain.Substring(start, runLength));
            return;
        }
        IFont lastFont = (sheet.Workbook as XlsWorkbook).InnerFonts[fontIndex];
        WriteFontRun(plain.Substring(start, runLength), lastFont);
    }

    /// <summary>
    /// Applies two fixed string replacements and then writes the result with WriteRaw, which adds
    /// no escaping of its own, so callers pass text that is already encoded or markup they build
    /// themselves.
    /// </summary>
    private void WriteRawText(string text)
    {
        text = text.Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        text = text.Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        GetWriter().WriteRaw(text);
    }

    /// <summary>
    /// Encodes the text with WebUtility.HtmlEncode, so characters such as &lt; and &amp; reach the
    /// output as entities even though WriteRaw is used underneath.
    /// </summary>
    private void WriteTextContent(string text)
    {
        WriteRawText(System.Net.WebUtility.HtmlEncode(text));
    }

    /// <summary>
    /// Writes one rich text run as a span with a color attribute, wrapped in at most one formatting
    /// element. The first match among superscript, subscript, bold, italic, underline and
    /// strikethrough decides it, so a bold italic run gets only the bold wrapper.
    /// </summary>
    void WriteFontRun(string text, IFont font)
    {
        if (font.VerticalAlignment == MellaRio.FontVertialAlignmentType.Superscript)
        {
            GetWriter().WriteStartElement(ElementNames.Cell);
        }
        else if (font.VerticalAlignment == MellaRio.FontVertialAlignmentType.Subscript)
        {
            GetWriter().WriteStartElement(ElementNames.Subscript);
        }
        else if (font.IsBold)
        {
            GetWriter().WriteStartElement(ElementNames.Bold);
        }
        else if (font.IsItalic)
        {
            GetWriter().WriteStartElement(ElementNames.Italic);
        }
        else if (font.Underline != FontUnderlineType.None)
        {
            GetWriter().WriteStartElement(ElementNames.Underline);
        }
        else if (font.IsStrikethrough)
        {
            GetWriter().WriteStartElement(ElementNames.Strike);
        }
        System.Drawing.Color color = font.Color;
        GetWriter().WriteStartElement(ElementNames.FontRun);
        string attribute = "color";
        // ColorTranslator.ToHtml gives a known color name or a #RRGGBB value, and any null result
        // is turned into an empty attribute value.
        string colorText = ColorTranslator.ToHtml(color);
        if (colorText == null)
        {
            colorText = "";
        }
        GetWriter().WriteAttributeString(attribute, colorText);
        WriteTextContent(text);
        GetWriter().WriteEndElement();
        // The closing chain mirrors the opening chain in the same priority order, so it ends
        // exactly the wrapper that was opened, or none.
        if (font.VerticalAlignment == MellaRio.FontVertialAlignmentType.Superscript)
        {
            GetWriter().WriteEndElement();
        }
        else if (font.VerticalAlignment == MellaRio.FontVertialAlignmentType.Subscript)
        {
            GetWriter().WriteEndElement();
        }
        else if (font.IsBold)
        {
            GetWriter().WriteEndElement();
        }
        else if (font.IsItalic)
        {
            GetWriter().WriteEndElement();
        }
        else if (font.Underline != FontUnderlineType.None)
        {
            GetWriter().WriteEndElement();
        }
        else if (font.IsStrikethrough)
        {
            GetWriter().WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one img element per picture with an align value, a source and alt text. Building the
    /// source may save the image file, and once the loop ends the ImagePath on the caller's options
    /// object is cleared.
    /// </summary>
    void WritePictures(XlsWorksheetBase sheet, System.Xml.XmlTextWriter target, string path, HTMLOptions options)
    {
        IPictureShape picture = null;
        IPictures pictures = sheet.Pictures;
        for (int i = 0; i < pictures.Count; i++)
        {
            string altText;
            picture = pictures[i];
            System.Drawing.Image image = picture.Picture;
            ImageFormat format = image.RawFormat;
            string id = "图片" + i;
            target.WriteStartElement("img");
            // The align value is the picture id with its first character removed.
            target.WriteAttributeString("align", id.Substring(1));
            string sheetName = sheet.Name;
            string extension = GetFormatName(format);
            string fileName = string.Format("图片" + extension, (sheetName + i));
            string source = GetPictureSource(fileName, picture, path, options);
            target.WriteAttributeString("src", source);
            // An empty or missing alternative text falls back to a fixed literal, so the alt
            // attribute is always present.
            if (!string.IsNullOrEmpty(picture.AlternativeText))
            {
                altText = picture.AlternativeText;
            }
            else
            {
                altText = "镜像";
            }
            string alt = altText;
            target.WriteAttributeString("alt", alt);
            target.WriteEndElement();
        }
        options.ImagePath = null;
    }

    /// <summary>
    /// Returns the image reference for a picture. When ImageEmbedded is off, the image is saved to
    /// path\fileName and a relative path is returned; when it is on, a base64 data URI is returned
    /// and nothing is written to disk.
    /// </summary>
    string GetPictureSource(string fileName, IPictureShape picture, string path, HTMLOptions options)
    {
        string folderName;
        System.Drawing.Image image = picture.Picture;
        ImageFormat format = image.RawFormat;
        string filePath = string.Empty;
        string source = fileName;
        if (!options.ImageEmbedded)
        {
            folderName = new DirectoryInfo(path).Name;
            filePath = Path.Combine(path, fileName);
            // In Worksheet mode the link is prefixed with the target folder's name, so a path of
            // out\img gives img\fileName. Workbook sheet files sit inside path itself, so they
            // link to the bare file name.
            if (mode == ExportMode.Worksheet)
            {
                source = Path.Combine(folderName, fileName);
            }
            // Image.Save with a bare file name overwrites an existing file of the same name and
            // throws if the directory is missing.
            image.Save(filePath);
        }
        else
        {
            // The data URI's subtype comes from GetImageExtension and its payload from ToBase64.
            string data = ToBase64(image, format);
            source = string.Format("data:image/{0}; base64, {1}", GetImageExtension(image), data);
        }
        return source;
    }

    /// <summary>
    /// Encodes an image as base64 text. Bmp, gif, emf, png, wmf, jpeg, icon and tiff are saved in
    /// their own format, and anything else is re-encoded as PNG first.
    /// </summary>
    string ToBase64(System.Drawing.Image image, System.Drawing.Imaging.ImageFormat format)
    {
        string result = "";
        using (System.IO.MemoryStream stream = new System.
			IO.MemoryStream())
        {
            // ImageFormat.Equals compares the format GUIDs, so the check works on the RawFormat
            // instance taken from a loaded image.
            if (System.Drawing.Imaging.ImageFormat.Bmp.Equals(format) || System.Drawing.Imaging.ImageFormat.Gif.Equals(format) || System.Drawing.Imaging.ImageFormat.Emf.Equals(format) || System.Drawing.Imaging.ImageFormat.Png.Equals(format) || System.Drawing.Imaging.ImageFormat.Wmf.Equals(format) || System.Drawing.Imaging.ImageFormat.Jpeg.Equals(format) || System.Drawing.Imaging.ImageFormat.Icon.Equals(format) || System.Drawing.Imaging.ImageFormat.Tiff.Equals(format))
            {
                image.Save(stream, format);
            }
            else
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            }
            byte[] bytes = stream.ToArray();
            result = System.Convert.ToBase64String(bytes);
            return result;
        }
    }

    /// <summary>
    /// Maps an image's RawFormat to the subtype used in data URIs, for example Jpeg to "jpg" and
    /// MemoryBmp to "bmp". Formats missing from the table fall back to "png".
    /// </summary>
    string GetImageExtension(System.Drawing.Image image)
    {
        // Double-checked locking: the outer check avoids the lock once the table exists, and the
        // inner check stops two threads from building it twice.
        if (imageExtensions == null)
        {
            lock (syncRoot)
            {
                if (imageExtensions == null)
                {
                    imageExtensions = new Dictionary<System.Drawing.Imaging.
					ImageFormat, string>();
                    imageExtensions[ImageFormat.Bmp] = "bmp";
                    imageExtensions[ImageFormat.Emf] = "emf";
                    imageExtensions[ImageFormat.Exif] = "exif";
                    imageExtensions[ImageFormat.Gif] = "gif";
                    imageExtensions[ImageFormat.Icon] = "ico";
                    imageExtensions[ImageFormat.Jpeg] = "jpg";
                    imageExtensions[ImageFormat.MemoryBmp] = "bmp";
                    imageExtensions[ImageFormat.Png] = "png";
                    imageExtensions[ImageFormat.Tiff] = "tiff";
                    imageExtensions[ImageFormat.Wmf] = "wmf";
                }
            }
        }
        // ImageFormat hashes and compares by GUID, so a RawFormat read from any image finds the
        // matching static entry.
        if (!imageExtensions.ContainsKey(image.RawFormat))
        {
            return "png";
        }
        return imageExtensions[image.RawFormat];
    }

    /// <summary>
    /// Maps a format to the extension used in picture file names. Only bmp, emf, gif, png and jpeg
    /// are recognised, everything else, including tiff and wmf, becomes "png", and a null format
    /// throws.
    /// </summary>
    string GetFormatName(System.Drawing.Imaging.ImageFormat format)
    {
        string name;
        if (format != null)
        {
            if (format.Equals(ImageFormat.Bmp))
            {
                name = "bmp";
            }
            else if (format.Equals(ImageFormat.Emf))
            {
                name = "emf";
            }
            else if (format.Equals(ImageFormat.Gif))
            {
                name = "gif";
            }
            else if (format.Equals(ImageFormat.Png))
            {
                name = "png";
            }
            else if (format.Equals(ImageFormat.Jpeg))
            {
                name = "jpeg";
            }
            else
            {
                name = "png";
            }
        }
        else
        {
            throw new ArgumentNullException("rawFormat");
        }
        return name;
    }

    /// <summary>
    /// Converts a 1-based column number into spreadsheet letters. 28 becomes 27 after the
    /// decrement, 27 % 26 = 1 gives B, 27 / 26 - 1 = 0 continues, 0 % 26 gives A, and the result is
    /// AB; 1 gives A.
    /// </summary>
    string GetColumnName(int column)
    {
        // The decrement shifts to a 0-based count, and the "- 1" in the loop keeps base-26 letters
        // with no zero digit working: 26 stays Z instead of becoming A followed by a zero.
        column--;
        string name = string.Empty;
        do
        {
            int remainder = column % 26;
            column = column / 26 - 1;
            name = (char)(65 + remainder) + name;
        } while (column >= 0);
        return name;
    }

    /// <summary>
    /// Writes each worksheet to its own file in the target directory, named from a literal prefix,
    /// the sheet name and ".htm". For each file it assigns a new writer and fresh style and merge
    /// state, then writes the document start, the style element and a div holding the sheet body.
    /// </summary>
    void WriteSheetFiles(XlsWorkbook workbook, string path, MellaRio.Core.Spreadsheet.HTMLOptions options)
    {
        string fileName;
        FileStream stream;
        _ = new DirectoryInfo(path).Name;
        int count = workbook.Worksheets.Count;
        for (int i = 0; i < count; i++)
        {
            fileName = string.Format("图片{0}.htm", workbook.Worksheets[i].Name);
            fileName = Path.Combine(path, fileName);
            // Deleting first lets FileMode.CreateNew succeed when a file from an earlier export is
            // present. CreateNew itself throws on an existing file.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            stream = new FileStream(fileName, FileMode.CreateNew);
            try
            {
                XlsWorksheet sheet = (XlsWorksheet)workbook.Worksheets[i];
                // Replacing the writer field sends all helper output to this sheet's file until
                // the next iteration.
                writer = new System.Xml.XmlTextWriter(stream, System.
				Text.Encoding.UTF8);
                writer.Formatting = System.Xml.Formatting.Indented;
                // Fresh dictionaries and list per sheet keep style and merge state from one sheet
                // out of the next.
                styleNames = new Dictionary<string, string>();
                classNames = new Dictionary<string, string>();
                mergedRanges = new List<RangeFactory.RangeBounds>();
                WriteDocumentStart();
                WriteStyleElement(sheet, options, writer);
                GetWriter().WriteStartElement("div");
                WriteSheetBody(sheet, path, options, writer);
                GetWriter().WriteEndElement();
                CloseElement();
                stream.Close();
            }
            finally
            {
                // The stream is released even when writing a sheet throws, and disposing it after
                // Close has no further effect.
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Converts a column width in character units into pixels. The width is turned into the file
    /// width and combined with the workbook's MaxDigitWidth in the expression below, and widths
    /// under 0.0001 count as hidden and give 0.
    /// </summary>
    int WidthToPixels(XlsWorksheet sheet, double width)
    {
        int pixels = 0;
        if (width < 1.0E-04)
        {
            return pixels;
        }
        double fileWidth = sheet.ParentWorkbook.WidthToFileWidth(width);
        double digitWidth = sheet.ParentWorkbook.MaxDigitWidth;
        // The expression scales the file width by 256, adds a term from 128 divided by the digit
        // width, divides by 256 again and multiplies by the digit width, passing each value
        // through MathHelper4.vdr.
        pixels = (int)MathHelper4.vdr((256.0 * fileWidth + MathHelper4.vdr
		(128.0 / digitWidth)) / 256.0 * digitWidth);
        return pixels;
    }

    /// <summary>
    /// Clears the style dictionaries and closes the current writer. The fields are only set by an
    /// export, so calling this on an instance that never exported throws NullReferenceException.
    /// </summary>
    public void Dispose()
    {
        styleNames.Clear();
        classNames.Clear();
        writer.Close();
    }
}

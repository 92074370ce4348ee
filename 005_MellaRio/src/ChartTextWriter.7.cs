/*
 * Serializes chart text areas to chart XML: a plain text value, a rich-text block, the run font
 * properties and a stored layout fragment. WriteTextElement builds the rich-text block and
 * delegates its run formatting to WriteFontProperties, which maps IFont flags and the inner font's
 * extra settings onto attributes and child elements. WriteLayoutStream copies previously captured
 * layout XML back into the output.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Interfaces;
using System.IO;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
internal partial class ChartTextWriter
{
    /// <summary>
    /// Writes the text inside a wrapper element followed by an empty sibling element. Only text
    /// whose first character is '=' is passed through UtilityMethods.EscapeXML; other text is
    /// written unchanged.
    /// </summary>
    private static void WriteChartText(XmlWriter writer, IChartTextArea textArea)
    {
        string text = textArea.Text;
        if( writer == null ) {
            throw new ArgumentNullException( "writer" );
        }
        if( !string.IsNullOrEmpty( text ) && text[0] == '=' ) {
            text = UtilityMethods.EscapeXML( text );
        }
        writer.WriteStartElement( "c", "v" );
        writer.WriteElementString( "c", "v", text );
        writer.WriteElementString( "c", "v", string.Empty );
        writer.WriteEndElement();
    }
    /// <summary>
    /// Emits body properties with spAutoFit, then one paragraph holding run properties and the run
    /// text. The cast requires the text area to also implement IFont.
    /// </summary>
    private static void WriteTextElement(XmlWriter writer, IChartTextArea textArea, string text, IWorkbook workbook, double dwPointsPerFontUnit)
    {
        writer.WriteStartElement( "c", "rich" );
        writer.WriteStartElement( "a", "bodyPr" );
        writer.WriteStartElement( "a", "spAutoFit" );
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement( "a", "p" );
        WriteFontProperties( writer, (IFont)textArea, "rPr", workbook, dwPointsPerFontUnit );
        writer.WriteStartElement( "a", "r" );
        writer.WriteString( text );
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    public static void WriteFontProperties(XmlWriter writer, IFont font, string nodeName,
        IWorkbook workbook, double dwPointsPerFontUnit)
    {
        if( writer == null ) {
            throw new ArgumentNullException( "writer" );
        }
        if( font == null ) {
            throw new ArgumentNullException( "font" );
        }
        if( string.IsNullOrEmpty( nodeName ) ) {
            throw new ArgumentException( "nodeName" );
        }
        // Every attribute is written before the first child element (solidFill, uFill, latin),
        // which XmlWriter requires, so new attributes must go above the fill section.
        writer.WriteStartElement( nodeName, "a" );
        string boldValue = font.IsBold ? "1" : "0";
        string italicValue = font.IsItalic ? "1" : "0";
        IInternalFont internalFont = font as IInternalFont;
        if( internalFont != null ) {
            // The lang attribute appears only when the font exposes an inner font whose Language
            // is not null.
            string language = internalFont.Font.Language;
            if( language != null )
                writer.WriteAttributeString( "lang", language );
        }
        writer.WriteAttributeString( "b", boldValue );
        // Italic is written when it is set, or when the inner font records an explicit italic
        // value, so an explicit non-italic setting is kept as i="0".
        if( font.IsItalic || ( internalFont.Font.FontAttributes != null && internalFont.Font.FontAttributes.Italic.HasValue ) )
            writer.WriteAttributeString( "i", italicValue );
        if( font.IsStrikethrough ) {
            if( font.StrikethroughType == "Single" ) {
                writer.WriteAttributeString( "strike", "singleStrike" );
            } else {
                writer.WriteAttributeString( "strike", "dblStrike" );
            }
        }
        // Size is stored in hundredths of a point and truncated, so 10.5 becomes 1050 and 10.555
        // becomes 1055.
        int fontSizeInWorkbook = (int)( font.Size * 100 );
        writer.WriteAttributeString( "sz", fontSizeInWorkbook.ToString() );
        // With no underline flag, a stored underline type is reused only when an underline fill
        // exists. Otherwise Single maps to "sng" and every other value maps to "dbl".
        if( font.Underline == FontUnderlineType.None ) {
            if( internalFont.Font.HasUnderLineFill && internalFont.Font.UnderLineType != null )
                writer.WriteAttributeString( "u", internalFont.Font.UnderLineType );
        } else {
            string fontUnderlineTypeValue;
            if( font.Underline == FontUnderlineType.Single )
                fontUnderlineTypeValue = "sng";
            else
                fontUnderlineTypeValue = "dbl";
            writer.WriteAttributeString( "u", fontUnderlineTypeValue );
        }
        int subDigits = 0;
        // If both flags are set, superscript wins because it is checked last. A value of 0 writes
        // no baseline attribute.
        if( font.IsSubscript )
            subDigits = -25000;
        if( font.IsSuperscript )
            subDigits = 30000;
        if( subDigits != 0 )
            writer.WriteAttributeString( "baseline", subDigits.ToString() );
        // An automatic color writes no fill.
        if( !font.IsAutoColor ) {
            writer.WriteStartElement( "a", "solidFill" );
            WriteColor( writer, font.Color );
            writer.WriteEndElement();
        }
        if( internalFont.Font.HasUnderLineFill ) {
            writer.WriteStartElement( "a", "uFill" );
            writer.WriteStartElement( "a", "solidFill" );
            WriteColor( writer, internalFont.Font.UnderLineColor );
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        // Calibri gets only a latin typeface, and Arial at exactly 10 points writes no typeface at
        // all. Any other font gets latin, ea and cs entries with the same name.
        if( font.FontName == "Calibri" ) {
            writer.WriteStartElement( "a", "latin" );
            writer.WriteAttributeString( "typeface", font.FontName );
            writer.WriteEndElement();
        } else if( font.FontName != "Arial" || font.Size != 10d ) {
            writer.WriteStartElement( "a", "latin" );
            writer.WriteAttributeString( "typeface", font.FontName );
            writer.WriteEndElement();
            writer.WriteStartElement( "a", "ea" );
            writer.WriteAttributeString( "typeface", font.FontName );
            writer.WriteEndElement();
            writer.WriteStartElement( "a", "cs" );
            writer.WriteAttributeString( "typeface", font.FontName );
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    internal static void WriteLayoutStream(XmlWriter writer, IChartTextArea textArea)
    {
        // The cast assumes the text area is a ChartLayoutHolder.
        ChartLayoutHolder layout = textArea as ChartLayoutHolder;
        Stream stream = layout.LayoutStream;
        if( stream != null ) {
            // Rewinding lets the same stored layout be copied again on a later write.
            stream.Position = 0;
            ShapeParser.WriteNodeFromStream( writer, stream );
        }
    }
}

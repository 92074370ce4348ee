/*
 * Builds the cached content of a chart series from a cell range and offers two drawing helpers.
 * Both WriteSeries overloads walk the range and sort each cell into a text part (Parameter,
 * holding CellNode items) or a numeric part (Break, holding AttributeSerializer points). Each part
 * is created the first time it is needed and carries the range's reference. Every element is
 * created in the shared dataRef document, under the prefix its root element maps to the chart
 * namespace. RenderToStream draws an ElementItem2 into an encoded image stream, and BuildFont
 * chooses a GDI+ Font from the title text and optional text properties.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;

internal partial class ChartDataWriter : ShapeBase, IChart
{
    #region Methods ( 4 )

    /// <summary>
    /// Appends to docStrRef rather than resetting it, so calling again on a filled node adds more
    /// items. A range that mixes text and numbers ends up with both Parameter and Break set.
    /// </summary>
    internal ChartElementNode WriteSeries(ChartElementNode docStrRef, CellRanges dataRange, string s_i)
    {
        string ns = XmlNamespaces.c;
        // Looked up once and reused, so every created element shares the prefix already declared
        // on the document root.
        string prefix = dataRef.GetDocumentElement().GetPrefixOfNamespace(ns);

        for (int i = 0; i < dataRange.Cells.Count; i++)
        {
            Cell2 cellRange = (Cell2)dataRange.Cells[i];
            // A cell counts as text only if it is non-null, of text kind and not blank after
            // trimming. Whitespace-only text cells fall through to the numeric branch.
            if (cellRange != null && cellRange.GetKind() == AttributeKind.Text && cellRange.GetText().Trim() != "")
            {
                // Created only on the first text cell, so a range with no text leaves Parameter
                // untouched.
                if (docStrRef.Parameter == null)
                {
                    docStrRef.Parameter = new ThreeDXmlNode();
                    docStrRef.Parameter.secondElement = (ElementNode)dataRef.CreateElement(prefix, XmlNamespaces.b(ns), ns);
                    docStrRef.Parameter.secondElement.AddNewLineElement();
                    docStrRef.Parameter.secondElement.InnerText = dataRange.GetReference();
                    if (this.AutoFlag)
                        docStrRef.Parameter.isEnabled = false;
                    docStrRef.Parameter.listXml = new EffectListXml();
                    docStrRef.Parameter.listXml.presetXml = new SurfaceChartAttributes();
                    docStrRef.Parameter.listXml.presetXml.attributeIndex = 0;
                }
                CellNode t_val = new CellNode();
                // Stores the cell's position in the range rather than a running count, so skipped
                // cells leave gaps in the indexes.
                t_val.Index = i;
                t_val.ValueElement = (ElementNode)dataRef.CreateElement(prefix, XmlNamespaces.b(ns), ns);
                t_val.ValueElement.AddNewLineElement();
                t_val.ValueElement.InnerText = cellRange.GetText();
                docStrRef.Parameter.listXml.items.Add(t_val);
                // Counts only the text items added, starting from zero at creation.
                docStrRef.Parameter.listXml.presetXml.attributeIndex++;
            }
            else
            {
                // Created on the first non-text cell even if that cell is null, so a numeric
                // reference with an empty cache can result.
                if (docStrRef.Break == null)
                {
                    docStrRef.Break = new NumberReference();
                    docStrRef.Break.FormulaElement = (ElementNode)dataRef.CreateElement(prefix, XmlNamespaces.b(ns), ns);
                    docStrRef.Break.FormulaElement.AddNewLineElement();
                    docStrRef.Break.FormulaElement.InnerText = dataRange.GetReference();
                    if (this.AutoFlag)
                        docStrRef.Break.Enabled = false;
                    docStrRef.Break.Cache = new SeriesData();
                    docStrRef.Break.Cache.FormatElement = (ElementNode)dataRef.CreateElement(prefix, XmlNamespaces.b(ns), ns);
                    docStrRef.Break.Cache.FormatElement.AddNewLineElement();
                    // A null or empty s_i is replaced by XmlNamespaces.c before it is written.
                    if (s_i == null || s_i.Length == 0)
                        s_i = XmlNamespaces.c;
                    docStrRef.Break.Cache.FormatElement.InnerText = s_i;
                    docStrRef.Break.Cache.CountAttributes = new SurfaceChartAttributes();
                    docStrRef.Break.Cache.CountAttributes.attributeIndex = 0;
                }
                // The count and the point list can differ. For cells 5, null and " " (with a
                // non-null value), the count ends at 2 while only the point for 5, with Index 0,
                // is added.
                if (cellRange != null && cellRange.GetValue() != null)
                    docStrRef.Break.Cache.CountAttributes.attributeIndex++;
                if (cellRange != null && cellRange.GetValue() != null && (cellRange.GetKind() != AttributeKind.Text || cellRange.GetText().Trim() != ""))
                {
                    AttributeSerializer t_val = new AttributeSerializer();
                    t_val.Index = i;
                    t_val.ChildElement = (ElementNode)dataRef.CreateElement(prefix, XmlNamespaces.b(ns), ns);
                    t_val.ChildElement.AddNewLineElement();
                    // Invariant culture keeps the text independent of locale, so 1.5 is always
                    // written as "1.5", never "1,5".
                    t_val.ChildElement.InnerText = Convert.ToString(cellRange.GetValue(), System.Globalization.CultureInfo.InvariantCulture);
                    docStrRef.Break.Cache.Points.Add(t_val);
                }
            }
        }
        return docStrRef;
    }


    /// <summary>
    /// Same split as the overload above, reached in the other order: non-text cells are handled
    /// first and end each pass with continue, so only text cells reach the Parameter code below.
    /// </summary>
    internal DataLabelSerializer WriteSeries(DataLabelSerializer docNumRef, CellRanges dataRange, string s_i)
    {
        string ns = XmlNamespaces.c;
        string prefix = dataRef.GetDocumentElement().GetPrefixOfNamespace(ns);

        for (int i = 0; i < dataRange.Cells.Count; i++)
        {
            Cell2 cellRange = (Cell2)dataRange.Cells[i];
            bool isText = cellRange != null && cellRange.GetKind() == AttributeKind.Text && cellRange.GetText().Trim() != "";
            if (!isText)
            {
                if (docNumRef.Break == null)
                {
                    docNumRef.Break = new NumberReference();
                    docNumRef.Break.FormulaElement = (ElementNode)dataRef.CreateElement(prefix, XmlNamespaces.b(ns), ns);
                    docNumRef.Break.FormulaElement.AddNewLineElement();
                    docNumRef.Break.FormulaElement.InnerText = dataRange.GetReference();
                    if (this.AutoFlag)
                        docNumRef.Break.Enabled = false;
                    docNumRef.Break.Cache = new SeriesData();
                    docNumRef.Break.Cache.FormatElement = (ElementNode)dataRef.CreateElement(prefix, XmlNamespaces.b(ns), ns);
                    docNumRef.Break.Cache.FormatElement.AddNewLineElement();
                    if (s_i == null || s_i.Length == 0)
                        s_i = XmlNamespaces.c;
                    docNumRef.Break.Cache.FormatElement.InnerText = s_i;
                    docNumRef.Break.Cache.CountAttributes = new SurfaceChartAttributes();
                    docNumRef.Break.Cache.CountAttributes.attributeIndex = 0;
                }
                // A null cell or null value is skipped before counting, so it adds neither a count
                // nor a point.
                object value = cellRange != null ? cellRange.GetValue() : null;
                if (value == null)
                    continue;
                docNumRef.Break.Cache.CountAttributes.attributeIndex++;
                // Whitespace-only text with a value is counted but gets no point.
                if (cellRange.GetKind() == AttributeKind.Text && cellRange.GetText().Trim() == "")
                    continue;
                AttributeSerializer t_val = new AttributeSerializer();
                t_val.Index = i;
                t_val.ChildElement = (ElementNode)dataRef.CreateElement(prefix, XmlNamespaces.b(ns), ns);
                t_val.ChildElement.AddNewLineElement();
                t_val.ChildElement.InnerText = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                docNumRef.Break.Cache.Points.Add(t_val);
                continue;
            }

            if (docNumRef.Parameter == null)
            {
                docNumRef.Parameter = new ThreeDXmlNode();
                docNumRef.Parameter.secondElement = (ElementNode)dataRef.CreateElement(prefix, XmlNamespaces.b(ns), ns);
                docNumRef.Parameter.secondElement.AddNewLineElement();
                docNumRef.Parameter.secondElement.InnerText = dataRange.GetReference();
                if (this.AutoFlag)
                    docNumRef.Parameter.isEnabled = false;
                docNumRef.Parameter.listXml = new EffectListXml();
                docNumRef.Parameter.listXml.presetXml = new SurfaceChartAttributes();
                docNumRef.Parameter.listXml.presetXml.attributeIndex = 0;
            }
            CellNode textPoint = new CellNode();
            textPoint.Index = i;
            textPoint.ValueElement = (ElementNode)dataRef.CreateElement(prefix, XmlNamespaces.b(ns), ns);
            textPoint.ValueElement.AddNewLineElement();
            textPoint.ValueElement.InnerText = cellRange.GetText();
            docNumRef.Parameter.listXml.items.Add(textPoint);
            docNumRef.Parameter.listXml.presetXml.attributeIndex++;
        }
        return docNumRef;
    }

    private static MemoryStream RenderToStream(ElementItem2 image, ImageFormat format)
    {
        // The canvas takes the image's own width and height, so the output has no scaling.
        RenderContext imageBuilder = CanvasFactory.CreateImage(CanvasFactory.BitmapKind, image.GetSize().Width, image.GetSize().Height, format, null, null, image);
        MemoryStream stream = new MemoryStream();
        imageBuilder.GraphicSetQuality(CompositingQuality.HighQuality);
        Bitmap bmp2 = imageBuilder.GetBitmap();

        // Saving leaves the stream position at the end of the data, so a caller reading it must
        // first seek back to zero.
        bmp2.Save(stream, format);
        return stream;

    }


    /// <summary>
    /// Later sources override earlier ones. Size comes from the title, then the first paragraph's
    /// defaults in txtPr, then its first text run; bold follows the same order.
    /// </summary>
    private Font BuildFont(ITextFrameProperties txtPr, bool b, bool boffBold)
    {
        float size;
        string fontName;
        FontStyle style;
        // Reads GetParagraphs()[0] without a count check, so a non-null TitleText must hold at
        // least one paragraph. A NaN height counts as unset.
        if (this.TitleText != null && !Single.IsNaN(this.TitleText.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight))
        {
            // With boffBold the title height is enlarged by a fifth: 12 becomes 14.4. Without a
            // usable title height, the fallback is 18 or 10.
            if (boffBold)
                size = this.TitleText.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight * 1.2f;
            else
                size = this.TitleText.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight;
        }
        else if (boffBold)
            size = 18;
        else
            size = 10;

        // Starts from the theme's minor Latin font and is replaced by the title's Latin font, then
        // by the one in txtPr, whenever those are set.
        fontName = Parent.Parent.BaseNameTable.FontScheme.MinorFont.LatinFont.FontName;
        if (this.TitleText != null && this.TitleText.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.LatinFont != null)
            fontName = this.TitleText.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.LatinFont.GetFontName(Parent.Parent.BaseNameTable);

        if (txtPr != null && txtPr.Paragraphs.Count > 0 && txtPr.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.LatinFont != null)
            fontName = txtPr.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.LatinFont.GetFontName(Parent.Parent.BaseNameTable);

        style = b ? FontStyle.Bold : FontStyle.Regular;

        // These checks only test for TriState.True, so txtPr can turn bold on but never turns off
        // the bold set from b.
        if (txtPr != null && txtPr.Paragraphs.Count > 0)
        {
            if (!Single.IsNaN(txtPr.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight))
                size = txtPr.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight;
            if (txtPr.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.IsBold == TriState.True)
                style = FontStyle.Bold;
            if (txtPr.Paragraphs[0].TextRanges.Count > 0)
            {
                if (!Single.IsNaN(txtPr.Paragraphs[0].TextRanges[0].Format.FontHeight))
                    size = txtPr.Paragraphs[0].TextRanges[0].Format.FontHeight;
                if (txtPr.Paragraphs[0].TextRanges[0].Format.IsBold == TriState.True)
                    style = FontStyle.Bold;
            }
        }
        // Uses the constructor without a unit argument, so size is taken in points.
        return new Font(fontName, size, style);
    }

    #endregion Methods
}

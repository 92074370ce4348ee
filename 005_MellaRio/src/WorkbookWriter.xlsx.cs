/*
 * Serializes a workbook model to XML through a caller-supplied XmlTextWriter: one root element
 * holding one element per sheet, followed by one element per annotation. Each sheet element
 * carries a page-setup element and then an upper and a lower section, all built from the same
 * page-setup object read once per sheet. Each annotation element wraps a shape-style element built
 * from a ShapeStyle made from that annotation. Every helper writes through the shared writer
 * field, which only WriteDocument assigns, so the helpers work only during a WriteDocument call.
 * All element and attribute names and fixed values come from Strings.GetString with a numeric key.
 */
#region Imports

using Strings = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;
using System;
using System.Drawing;
using System.Xml;

#endregion

internal partial class WorkbookWriter
{
    /// <summary>
    /// Set only by WriteDocument; it stays null until then, so every private Write method depends
    /// on WriteDocument having run first.
    /// </summary>
    private System.Xml.XmlTextWriter writer;
    private WorkbookModel workbook;

    /// <summary>
    /// Only stores the model; no output is produced until WriteDocument is called.
    /// </summary>
    public WorkbookWriter(WorkbookModel workbook)
    {
        this.workbook = workbook;
    }

    /// <summary>
    /// Opens the root element, writes sheets in collection order, then annotations, and closes the
    /// root, so the caller gets one balanced element and keeps ownership of the writer.
    /// </summary>
    internal void WriteDocument(System.Xml.XmlTextWriter xmlWriter)
    {
        writer = xmlWriter;
        xmlWriter.WriteStartElement(Strings.GetString("", 11));
        // GetItems() is called again on every pass, both for the bound and for the item lookup.
        for (int index = 0; index < workbook.Sheets.GetItems().Count; index++)
        {
            Worksheet2 sheet = workbook.Sheets.GetItems().Get(index);
            WriteSheet(sheet);
        }

        if (workbook.Annotations.Count > 0)
        {
            for (int i = 0; i < workbook.Annotations.Count; i++)
            {
                // The cast throws InvalidCastException if an item in Annotations is not an
                // Annotation, which leaves the root element unclosed.
                Annotation annotation = (Annotation)workbook.Annotations[i];
                // Annotation numbers are 1-based: the item at index 2 is written as number 3.
                WriteAnnotation(i + 1, annotation);
            }
        }

        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// The page setup is fetched once and passed to all three child writers, which run in a fixed
    /// order: page setup, upper section, lower section.
    /// </summary>
    private void WriteSheet(Worksheet2 sheet)
    {
        CellFormat pageSetup = sheet.GetPageSetup();
        writer.WriteStartElement(Strings.GetString("", 16));
        // The id is a prefix followed by the 1-based sheet index, so the sheet at index 0 gets the
        // prefix followed by "1".
        writer.WriteAttributeString(Strings.GetString("", 16), Strings.GetString("", 16), null, Strings.GetString("", 16) + (sheet.GetIndex() + 1));
        WritePageSetup(pageSetup);
        WriteUpperSection(pageSetup);
        WriteLowerSection(pageSetup);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element whose attributes are chosen from the page-setup flags; only the
    /// attributes inside the taken branches are written.
    /// </summary>
    private void WritePageSetup(CellFormat pageSetup)
    {
        writer.WriteStartElement(Strings.GetString("", 10));
        // Orientation 0 selects the first value; any other orientation value selects the second.
        if (pageSetup.GetOrientation() == 0)
        {
            writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, Strings.GetString("", 10));
        }
        else
        {
            writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, Strings.GetString("", 10));
        }

        // Width and height come back through out parameters and are rounded to 4 decimal places
        // before formatting, then given a unit suffix.
        WorkbookHelper.GetPaperDimensions(pageSetup, out double width, out double height);
        writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, NumberFormatter2.FormatDecimal(System.Math.Round(width, 4)) + Strings.GetString("", 10));
        writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, NumberFormatter2.FormatDecimal(System.Math.Round(height, 4)) + Strings.GetString("", 10));

        // With zoom enabled only the zoom value is written; otherwise the two fit values are
        // written without a suffix and zoom is omitted.
        if (pageSetup.IsZoomEnabled())
        {
            writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, NumberFormatter2.Format(pageSetup.GetZoom()) + Strings.GetString("", 10));
        }
        else
        {
            writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, NumberFormatter2.Format(pageSetup.GetFitWidth()));
            writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, NumberFormatter2.Format(pageSetup.GetFitHeight()));
        }

        // Only Solid and None produce an attribute; any other fill pattern writes nothing here.
        if (pageSetup.GetPattern() == FillPattern2.Solid)
        {
            writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, Strings.GetString("", 10));
        }
        else if (pageSetup.GetPattern() == FillPattern2.None)
        {
            writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, Strings.GetString("", 10));
        }

        // Margins are written in the order top, right, bottom, left, each rounded to 4 decimal
        // places and suffixed like the paper size.
        writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, NumberFormatter2.FormatDecimal(System.Math.Round(pageSetup.GetTopMargin(), 4)) + Strings.GetString("", 10));
        writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, NumberFormatter2.FormatDecimal(System.Math.Round(pageSetup.GetRightMargin(), 4)) + Strings.GetString("", 10));
        writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, NumberFormatter2.FormatDecimal(System.Math.Round(pageSetup.GetBottomMargin(), 4)) + Strings.GetString("", 10));
        writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, NumberFormatter2.FormatDecimal(System.Math.Round(pageSetup.GetLeftMargin(), 4)) + Strings.GetString("", 10));

        // An automatic first page number writes a fixed value; otherwise the stored number is
        // formatted.
        if (pageSetup.IsAutoFirstPageNumber())
        {
            writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, Strings.GetString("", 10));
        }
        else
        {
            writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, NumberFormatter2.Format(pageSetup.GetFirstPageNumber()));
        }

        // Of the four centering combinations, both, horizontal only and vertical only each write
        // one attribute; neither writes none.
        if (pageSetup.IsCenteredHorizontally())
        {
            if (pageSetup.IsCenteredVertically())
            {
                writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, Strings.GetString("", 10));
            }
            else
            {
                writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, Strings.GetString("", 10));
            }
        }
        else if (pageSetup.IsCenteredVertically())
        {
            writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, Strings.GetString("", 10));
        }

        // The options attribute is always written, starting from a fixed string even when no flag
        // below is set; pieces are appended in the order gridlines, headings, black and white,
        // then alignment.
        System.Text.StringBuilder options = new System.Text.StringBuilder(Strings.GetString("", 10));
        if (pageSetup.IsPrintGridlines())
        {
            options.Append(Strings.GetString("", 10));
        }

        if (pageSetup.IsPrintHeadings())
        {
            options.Append(Strings.GetString("", 10));
        }

        if (pageSetup.IsBlackAndWhite())
        {
            options.Append(Strings.GetString("", 10));
        }

        // Any alignment other than Center appends a piece, not just one specific value.
        if (pageSetup.GetAlignment() != VerticalAlignment2.Center)
        {
            options.Append(Strings.GetString("", 10));
        }

        writer.WriteAttributeString(Strings.GetString("", 10), Strings.GetString("", 10), null, options.ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Passes true so WriteOffset uses the upper-extent branch.
    /// </summary>
    private void WriteUpperSection(CellFormat pageSetup)
    {
        writer.WriteStartElement(Strings.GetString("", 11));
        WriteOffset(pageSetup, true);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Passes false so WriteOffset uses the lower-extent branch.
    /// </summary>
    private void WriteLowerSection(CellFormat pageSetup)
    {
        writer.WriteStartElement(Strings.GetString("", 1));
        WriteOffset(pageSetup, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one child element whose first attribute is a distance: upper extent minus bottom
    /// margin for the upper section, lower extent minus left margin for the lower one.
    /// </summary>
    private void WriteOffset(CellFormat pageSetup, bool isUpper)
    {
        writer.WriteStartElement(Strings.GetString("", 4));
        if (isUpper)
        {
            // Rounding to 4 places removes floating-point noise: an extent of 0.7 and a margin of
            // 0.6 subtract to 0.09999999999999998, which is written as 0.1. Nothing clamps the
            // result, so a margin larger than the extent produces a negative value.
            writer.WriteAttributeString(Strings.GetString("", 4), Strings.GetString("", 4), null, NumberFormatter2.FormatDecimal(System.Math.Round(pageSetup.GetUpperExtent() - pageSetup.GetBottomMargin(), 4)) + Strings.GetString("", 4));
            writer.WriteAttributeString(Strings.GetString("", 4), Strings.GetString("", 4), null, Strings.GetString("", 4));
            writer.WriteAttributeString(Strings.GetString("", 4), Strings.GetString("", 4), null, Strings.GetString("", 4));
            writer.WriteAttributeString(Strings.GetString("", 4), Strings.GetString("", 4), null, Strings.GetString("", 4));
        }
        else
        {
            writer.WriteAttributeString(Strings.GetString("", 4), Strings.GetString("", 4), null, NumberFormatter2.FormatDecimal(System.Math.Round(pageSetup.GetLowerExtent() - pageSetup.GetLeftMargin(), 4)) + Strings.GetString("", 4));
            writer.WriteAttributeString(Strings.GetString("", 4), Strings.GetString("", 4), null, Strings.GetString("", 4));
            writer.WriteAttributeString(Strings.GetString("", 4), Strings.GetString("", 4), null, Strings.GetString("", 4));
            writer.WriteAttributeString(Strings.GetString("", 4), Strings.GetString("", 4), null, Strings.GetString("", 4));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// The id is a prefix followed by the 1-based number supplied by WriteDocument; the style is
    /// built freshly from the annotation for each call.
    /// </summary>
    private void WriteAnnotation(int number, Annotation annotation)
    {
        writer.WriteStartElement(Strings.GetString("", 18));
        writer.WriteAttributeString(Strings.GetString("", 18), Strings.GetString("", 18), null, Strings.GetString("", 18) + number);
        writer.WriteAttributeString(Strings.GetString("", 18), Strings.GetString("", 18), null, Strings.GetString("", 18));
        WriteShapeStyle(new ShapeStyle(annotation));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element whose attributes depend on the style's flags and values; the value kind
    /// is read once up front and used near the end.
    /// </summary>
    private void WriteShapeStyle(ShapeStyle style)
    {
        ValueKind2 kind = style.GetValueKind();
        writer.WriteStartElement(Strings.GetString("", 9));
        // A null or empty name writes neither attribute; otherwise the same name value goes into
        // two attributes.
        if (!NumberFormatter2.IsNullOrEmpty(style.GetName()))
        {
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, style.GetName());
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, style.GetName());
        }

        if (style.HasFill())
        {
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
        }

        if (style.HasStroke())
        {
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
        }

        if (style.HasShadow())
        {
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
        }

        // An opacity of exactly 0 omits the attribute, so a zero opacity is never written
        // explicitly.
        if (style.GetOpacity() != 0d)
        {
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, NumberFormatter2.FormatFraction(style.GetOpacity()) + Strings.GetString("", 9));
        }

        Color color = style.GetColor();
        // Color.IsEmpty is true only for the default Color value, so a fully transparent color
        // created from ARGB values is still written.
        if (!color.IsEmpty)
        {
            string val = NumberFormatter2.Format(style.GetColor());
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, val);
        }

        // Rgb or Index writes one pair of attributes, Auto or NA writes another, and any other
        // kind writes neither.
        if (kind == ValueKind2.Rgb || kind == ValueKind2.Index)
        {
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
        }
        else if (kind == ValueKind2.Auto || kind == ValueKind2.NA)
        {
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
        }

        // The hidden and locked flags below each add one attribute only when set.
        if (style.IsHidden())
        {
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
        }

        if (style.IsLocked())
        {
            writer.WriteAttributeString(Strings.GetString("", 9), Strings.GetString("", 9), null, Strings.GetString("", 9));
        }

        writer.WriteEndElement();
    }
}

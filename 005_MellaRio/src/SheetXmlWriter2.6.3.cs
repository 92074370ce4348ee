/*
 * Writes one entry as XML through the shared writer, reading its data from the current chart
 * object and its relation ids from the relationIds table. WriteEntry drives the whole sequence: it
 * opens the element, writes every attribute (text runs, bounds, anchor details, root relation id),
 * then emits child content through the border or item-list writers, records, header fields and
 * paired drawing-object elements, and finally closes the element. The currentCell format code
 * selects which branches run, and the key fields select which relationIds entries become attribute
 * values.
 */
using System;
using System.Xml.XPath;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

using MellaRio.Core.Spreadsheet;
using MellaRio;


internal partial class SheetXmlWriter2
{

private void WriteEntry()
{
    // The element is opened here and closed only at the end of the method, so every helper called
    // in between writes inside it.
    this.writer.WriteStartElement(RecordTableEnumerator.b("", 6));
    string text = this.JoinTextRuns(this.chart);
    if (text != null)
    {
        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, text);
    }
    // WriteBounds returns at once when the page layout is null, so a selection on its own produces
    // no bounds attributes.
    if (this.chart.get_PageLayout() != null || this.chart.get_Selection() != null)
    {
        this.WriteBounds();
    }
    if (this.hasExtension)
    {
        // Anchor text is read only when hasExtension is set; a null result skips all the
        // anchor-related attributes below.
        string value = this.chart.get_PageLayout().GetAnchorText();
        if (value != null)
        {
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, value);
            // The three tag attributes are added only for extended cell kinds, between the anchor
            // text and the four fixed attributes.
            if (CellTypeFormatter.IsExtendedKind(this.currentCell))
            {
                this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, this.GetRowTagText());
                this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, this.GetCellTagText());
                this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, this.GetSharedTagText());
            }
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        }
    }
    // Every attribute must be written before WriteFlagAttributes, because that call and the ones
    // after it can start child elements, and an XmlWriter does not accept attributes once element
    // content has begun.
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, (string)this.relationIds[this.rootKey]);
    this.WriteFlagAttributes();
    this.WriteRecords();
    this.WriteHeaderFields();
    // Each drawing object can contribute a start/end pair, an optional element, both, or neither;
    // their elements appear in collection order.
    if (this.IsReferenceToken(this.currentCell))
    {
        foreach (CellRecord4 record in this.chart.get_DrawingObjects())
        {
            if (record.HasNamedPair())
            {
                this.WriteNamedElement(true, record.GetStartElement());
                this.WriteNamedElement(false, record.GetEndElement());
            }
            if (record.HasOptional())
            {
                this.WriteOptionalElement(record.GetOptional());
            }
        }
    }
    this.writer.WriteEndElement();
}

/// <summary>
/// Writes four attributes in the order width, left, height, top. The point values come from the
/// page layout and are adjusted by the coefficients arrays, using index 0 for the horizontal pair
/// and 1 for the vertical pair.
/// </summary>
private void WriteBounds()
{
    if (this.chart.get_PageLayout() == null)
    {
        return;
    }
    double num = this.ColumnWidthToPoints(this.chart.get_PageLayout().GetWidth());
    double num2 = this.ColumnWidthToPointsScaled(this.chart.get_PageLayout().GetLeft());
    // Holds the total of the doubled margin terms. Only the first coefficient in each axis reduces
    // the size, but both shift the offset. For example, width 100, coefficients[1][0] = -3 and
    // coefficients[3][0] = 2 give a width of 94, and a left of 20 becomes 30.
    double num3 = 0.0;
    if (this.coefficients[1] != null)
    {
        num3 += Math.Abs(this.coefficients[1][0]) * 2.0;
        num -= num3;
    }
    if (this.coefficients[3] != null)
    {
        num3 += Math.Abs(this.coefficients[3][0]) * 2.0;
    }
    // A margin larger than the size would give a negative width, such as 4 - 6 = -2, so the width
    // is clamped to zero.
    if (num < 0.0)
    {
        num = 0.0;
    }
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, CellTypeFormatter.FormatNumber(CellTypeFormatter.RoundValue(num)) + RecordTableEnumerator.b("", 17));
    num2 += num3;
    // The shifted left offset is capped at columnWidthFactor. No lower bound is applied.
    if (num2 > this.columnWidthFactor)
    {
        num2 = this.columnWidthFactor;
    }
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, CellTypeFormatter.FormatNumber(CellTypeFormatter.RoundValue(num2)) + RecordTableEnumerator.b("", 17));
    num = this.RowHeightToPoints(this.chart.get_PageLayout().GetHeight());
    num2 = this.RowHeightToPointsScaled(this.chart.get_PageLayout().GetTop());
    num3 = 0.0;
    if (this.coefficients[2] != null)
    {
        num3 += Math.Abs(this.coefficients[2][1]) * 2.0;
        num -= num3;
    }
    if (this.coefficients[0] != null)
    {
        num3 += Math.Abs(this.coefficients[0][1]) * 2.0;
    }
    if (num < 0.0)
    {
        num = 0.0;
    }
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, CellTypeFormatter.FormatNumber(CellTypeFormatter.RoundValue(num)) + RecordTableEnumerator.b("", 17));
    num2 += num3;
    // Same capping as the horizontal case, using lowerLimit for the top offset.
    if (num2 > this.lowerLimit)
    {
        num2 = this.lowerLimit;
    }
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, CellTypeFormatter.FormatNumber(CellTypeFormatter.RoundValue(num2)) + RecordTableEnumerator.b("", 17));
}

private void WriteFlagAttributes()
{
    // The listed format codes write the item list plus a default element in place of the five
    // border nodes.
    switch (this.currentCell)
    {
    case FormatCode.Type35:
    case FormatCode.Type36:
    case FormatCode.Type44:
    case FormatCode.Type45:
    case FormatCode.Type46:
    case FormatCode.Type47:
    case FormatCode.Type48:
    case FormatCode.Type49:
        this.WriteItemList();
        this.WriteDefaultElement();
        return;
    }
    // Border nodes are emitted in the fixed order left, top, diagonal, bottom, right, and
    // WriteNode skips any that are not visible.
    this.WriteNode(this.chart.get_LeftBorder(), RecordTableEnumerator.b("", 13));
    this.WriteNode(this.chart.get_TopBorder(), RecordTableEnumerator.b("", 13));
    this.WriteNode(this.chart.get_DiagonalBorder(), RecordTableEnumerator.b("", 13));
    this.WriteNode(this.chart.get_BottomBorder(), RecordTableEnumerator.b("", 13));
    this.WriteNode(this.chart.get_RightBorder(), RecordTableEnumerator.b("", 13));
}

private void WriteItemList()
{
    string value = null;
    // Nothing is written when there are no cells or when the left border is hidden. The default
    // element written afterwards by the caller still appears.
    if (this.chart.get_CellCollection().Count < 1)
    {
        return;
    }
    if (!this.chart.get_LeftBorder().IsVisible())
    {
        return;
    }
    this.writer.WriteStartElement(RecordTableEnumerator.b("", 8));
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, (string)this.relationIds[this.fontKey]);
    if (this.chart.get_CellCollection().Count > 0)
    {
        // Only the first cell's value text is used. A null or empty value leaves the outer element
        // without a child.
        value = this.chart.get_CellCollection().GetItem(0).GetValueText();
        if (value != null && value != "")
        {
            this.writer.WriteStartElement(RecordTableEnumerator.b("", 8));
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, this.ExtractRecordValue(value));
            this.writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, (string)this.relationIds[this.fontKey]);
            this.writer.WriteEndElement();
        }
    }
    this.writer.WriteEndElement();
}

/// <summary>
/// Written unconditionally for the item-list format codes, with the bodyIdKey relation id.
/// </summary>
private void WriteDefaultElement()
{
    this.writer.WriteStartElement(RecordTableEnumerator.b("", 8));
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, (string)this.relationIds[this.bodyIdKey]);
    this.writer.WriteEndElement();
}

/// <summary>
/// Writes one border element whose attributes depend on its edge kind, then adds an optional series
/// plus fill and line format children.
/// </summary>
private void WriteNode(ElementNode node, string name)
{
    if (!node.IsVisible())
    {
        return;
    }
    this.writer.WriteStartElement(RecordTableEnumerator.b("", 17));
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, name);
    // None and Custom each add a fixed attribute and a single relation id. Auto also copies the
    // first cell's value into a nested element, as WriteItemList does. Any other edge kind gets
    // only the name attribute.
    if (node.GetEdge() == BorderEdge.None)
    {
        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, (string)this.relationIds[this.bodyIdKey]);
    }
    else if (node.GetEdge() == BorderEdge.Auto)
    {
        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, (string)this.relationIds[this.fontKey]);
        if (this.chart.get_CellCollection().Count > 0)
        {
            string value = this.chart.get_CellCollection().GetItem(0).GetValueText();
            if (value != null && value != "")
            {
                this.writer.WriteStartElement(RecordTableEnumerator.b("", 17));
                this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, this.ExtractRecordValue(value));
                this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, (string)this.relationIds[this.fontKey]);
                this.writer.WriteEndElement();
            }
        }
    }
    else if (node.GetEdge() == BorderEdge.Custom)
    {
        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, (string)this.relationIds[this.borderKey]);
    }
    // The name is compared by string value against five constants, and the first match chooses the
    // relationIds key passed to WriteSeries. A name that matches none of them writes no series.
    if (name != null)
    {
        if (name == RecordTableEnumerator.b("", 17))
        {
            this.WriteSeries(node.GetSeries(), this.formulaKey);
        }
        else if (name == RecordTableEnumerator.b("", 17))
        {
            this.WriteSeries(node.GetSeries(), this.pairIdKey);
        }
        else if (name == RecordTableEnumerator.b("", 17))
        {
            this.WriteSeries(node.GetSeries(), this.rowIdKey);
        }
        else if (name == RecordTableEnumerator.b("", 17))
        {
            this.WriteSeries(node.GetSeries(), this.styleKey);
        }
        else if (name == RecordTableEnumerator.b("", 17))
        {
            this.WriteSeries(node.GetSeries(), this.cellIdKey);
        }
    }
    // Fill and line formats are each written only when their Direction differs from
    // ColorMode2.None, and fill always precedes line.
    if (node.GetFillFormat().Direction() != ColorMode2.None)
    {
        this.WriteStringElement(node.GetFillFormat(), RecordTableEnumerator.b("", 17));
    }
    if (node.GetLineFormat().Direction() != ColorMode2.None)
    {
        this.WriteStringElement(node.GetLineFormat(), RecordTableEnumerator.b("", 17));
    }
    this.writer.WriteEndElement();
}

/// <summary>
/// Writes one element whose attribute holds the given value, then adds relation ids chosen by that
/// value.
/// </summary>
private void WriteStringElement(CellFormat5 format, string value)
{
    this.writer.WriteStartElement(RecordTableEnumerator.b("", 6));
    this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, value);
    // These two checks are separate ifs rather than else-if, so a value matching both constants
    // would receive both relation-id attributes. A value matching neither receives none.
    if (value == RecordTableEnumerator.b("", 6))
    {
        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, (string)this.relationIds[this.fieldIdKey]);
    }
    if (value == RecordTableEnumerator.b("", 6))
    {
        this.writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, (string)this.relationIds[this.alignKey]);
    }
    this.writer.WriteEndElement();
}
}

/*
 * Serializes a chart series container to XML through an XmlTextWriter. WriteNode opens one element
 * per container and sorts the container's series chart type into families: bar/column, line,
 * area/stock, cone, scatter, pie and bubble. It then writes only the children each family allows,
 * in a fixed order, and hands parts of the work to WriteCellProperties, WriteOptionalChild and the
 * other writer methods. WriteWorkbookItems writes the categories of the first non-skipped
 * container in the workbook. QuoteFormulaText prepares a value's formula text by prefixing,
 * escaping and wrapping it according to its value type.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes the index and order attributes first, then the formula, shape format, family-specific
    /// attributes, per-point overrides, drawing object, error bars, data references and trailing
    /// flags. The method opens and closes its own element, and no branch returns before the closing
    /// call.
    /// </summary>
    private void WriteNode(XmlTextWriter writer, CellContainer container, int order)
    {
        const int key = 5;
        // The family flags are computed independently, so more than one can be true, and the
        // branches below are tested one after another, not as alternatives.
        TokenKind2 chartType = container.GetSeriesFormat().GetChartType();
        bool isBar = ChartTypeRules.IsBarType(chartType) || ChartTypeRules.IsColumnType(chartType);
        bool isLine = ChartTypeRules.IsLineType(chartType) || ChartTypeRules.IsScatterLineType(chartType);
        bool isArea = ChartTypeRules.IsAreaType(chartType) || ChartTypeRules.IsStockType(chartType);
        bool isCone = ChartTypeRules.IsConeType(chartType);
        bool isScatter = ChartTypeRules.IsScatterType(chartType);
        bool isPie = XmlHelper.IsPieType(chartType);
        bool isBubble = ChartTypeRules.IsBubbleType(chartType);
        bool hasShape = ChartTypeRules.HasShape(chartType);
        ChartTypeRules.IsThreeDimensional(chartType);

        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", key), null);
        WriteSimpleAttribute(writer, RecordTableEnumerator.DecodeString("", key), XmlHelper.ToXmlString(container.GetIndex()));
        WriteSimpleAttribute(writer, RecordTableEnumerator.DecodeString("", key), XmlHelper.ToXmlString(order));
        // The formula is written before any formatting child, directly after the two attributes.
        WriteCellFormula(writer, container);

        // Normalize is called on the shape format just before WriteCell writes it, and only for
        // Radar and RadarFilled.
        if (chartType == TokenKind2.Radar || chartType == TokenKind2.RadarFilled)
        {
            container.GetShapeFormat().Normalize();
        }
        WriteCell(writer, container.GetShapeFormat());

        // Area and stock series write their invert-if-negative value at series level; points
        // repeat it only when they differ from it.
        if (isArea)
        {
            WriteSimpleAttribute(writer, RecordTableEnumerator.DecodeString("", key), XmlHelper.ToXmlString(container.GetInvertIfNegative()));
        }

        // Bar, column and bubble series write one of two decoded values depending on visibility.
        // WriteRaw then copies stored raw XML verbatim, unescaped, but only when the format is
        // visible and raw XML exists.
        if (isBar || isBubble)
        {
            WriteSimpleAttribute(writer, RecordTableEnumerator.DecodeString("", key),
                container.GetFormat().IsVisible() ? RecordTableEnumerator.DecodeString("", key) : RecordTableEnumerator.DecodeString("", key));
            if (container.GetFormat().IsVisible() && container.Data.RawXml != null)
            {
                writer.WriteRaw(container.Data.RawXml);
            }
        }

        if (isBar || isCone)
        {
            // WriteCellProperties returns without writing unless the fill is a non-empty picture
            // fill.
            WriteCellProperties(writer, container);
        }

        // The Find check guards the Get call, so labels are written only when they are already
        // present.
        if ((isLine || isScatter || isPie) && container.FindLabels() != null)
        {
            WriteCell(writer, container.GetLabels(), container.IsLabelShown(), container);
        }

        if (container.FindPoints() != null)
        {
            ItemCollection points = container.GetPoints();
            for (int index = 0; index < points.GetCount(); index++)
            {
                FormulaCell point = points.GetItem(index);
                // A point in its default state produces no element, so a collection of only
                // default points writes nothing here.
                if (point.IsDefault())
                {
                    continue;
                }

                writer.WriteStartElement(RecordTableEnumerator.DecodeString("", key), null);
                WriteSimpleAttribute(writer, RecordTableEnumerator.DecodeString("", key), XmlHelper.ToXmlString(point.Index));

                // The point's value is written only if it differs from the series value, e.g.
                // series false and point true writes true for this point.
                if (isArea && point.GetInvertIfNegative() != container.GetInvertIfNegative())
                {
                    WriteSimpleAttribute(writer, RecordTableEnumerator.DecodeString("", key), XmlHelper.ToXmlString(point.GetInvertIfNegative()));
                }

                // Only bar/column points get the visibility attribute; bubble points do not,
                // unlike at series level.
                if (isBar)
                {
                    WriteSimpleAttribute(writer, RecordTableEnumerator.DecodeString("", key),
                        point.GetFormat().IsVisible() ? RecordTableEnumerator.DecodeString("", key) : RecordTableEnumerator.DecodeString("", key));
                }

                WriteCell(writer, point.GetShapeFormat());

                if ((isLine || isScatter || isPie) && point.FindLabel() != null)
                {
                    WriteCell(writer, point.GetLabel(), point.IsLabelShown(), point);
                }

                writer.WriteEndElement();
            }
        }

        WriteDrawingObject(writer, container);

        // Trendlines are skipped for area and pie series, and when the list is empty.
        if (!isArea && !isPie && container.FindTrendlines() != null && container.GetTrendlines().Count > 0)
        {
            WriteLegendEntries(writer, container.GetTrendlines());
        }

        // Y error bars are written for every family except area and pie, unless their state is
        // Disabled.
        if (!isArea && !isPie && container.FindYErrorBars() != null && container.GetYErrorBars().GetState() != FlagState.Disabled)
        {
            WriteRow(writer, container.GetYErrorBars());
        }

        // X error bars apply only to scatter series.
        if (isScatter && container.FindXErrorBars() != null && container.GetXErrorBars().GetState() != FlagState.Disabled)
        {
            WriteRow(writer, container.GetXErrorBars());
        }

        // Scatter and bubble series wrap categories and values in their own elements, with true
        // marking the categories call. Other families go through WriteOptionalChild and
        // WriteSection instead.
        if (isScatter || isBubble)
        {
            if (container.GetCategories() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.DecodeString("", key), null);
                WriteElement(writer, container.GetCategories(), true, false);
                writer.WriteEndElement();
            }
            if (container.GetValues() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.DecodeString("", key), null);
                WriteElement(writer, container.GetValues(), false, false);
                writer.WriteEndElement();
            }
        }
        else
        {
            WriteOptionalChild(writer, container);
            WriteSection(writer, container);
        }

        if (isBubble)
        {
            if (container.GetSizes() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.DecodeString("", key), null);
                WriteElement(writer, container.GetSizes(), false, false);
                writer.WriteEndElement();
            }
            // When Is3D holds, a fixed attribute value is written; otherwise nothing is written
            // for it.
            if (container.Is3D())
            {
                WriteSimpleAttribute(writer, RecordTableEnumerator.DecodeString("", key), RecordTableEnumerator.DecodeString("", key));
            }
        }

        // Line and scatter series always write this attribute, choosing between two decoded
        // values, so it is present whether smoothing is on or off.
        if (isLine || isScatter)
        {
            if (container.IsSmooth())
            {
                WriteSimpleAttribute(writer, RecordTableEnumerator.DecodeString("", key), RecordTableEnumerator.DecodeString("", key));
            }
            else
            {
                WriteSimpleAttribute(writer, RecordTableEnumerator.DecodeString("", key), RecordTableEnumerator.DecodeString("", key));
            }
        }

        // The shape is written only for bar types that HasShape accepts, and only when ToText
        // yields non-null text.
        if (isBar && hasShape)
        {
            string shape = XmlHelper.ToText(container.GetShape());
            if (shape != null)
            {
                WriteSimpleAttribute(writer, RecordTableEnumerator.DecodeString("", key), shape);
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Every guard returns before anything is written, so the element is never left open. All four
    /// conditions must hold: a fill is present, the fill type is Picture, the fill kind is Picture,
    /// and the info is non-empty.
    /// </summary>
    private void WriteCellProperties(XmlTextWriter writer, CellContainer container)
    {
        const int key = 17;
        if (container.FindFill() == null)
        {
            return;
        }
        if (container.GetFormat().GetFillType() != FillType.Picture)
        {
            return;
        }
        if (container.GetFormat().GetFill().GetKind() != BorderStyle5.Picture)
        {
            return;
        }

        ColumnInfo info = container.GetFormat().GetFill().GetInfo();
        if (info.IsEmpty())
        {
            return;
        }

        DisplayOptions options = info.GetOptions();
        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", key), null);

        // Each of these three options is written only when its flag is false; a set flag leaves
        // the attribute out.
        if (!options.IsLocked())
        {
            WriteWrappedAttribute(writer, RecordTableEnumerator.DecodeString("", key), RecordTableEnumerator.DecodeString("", key), RecordTableEnumerator.DecodeString("", key));
        }
        if (!options.IsHidden())
        {
            WriteWrappedAttribute(writer, RecordTableEnumerator.DecodeString("", key), RecordTableEnumerator.DecodeString("", key), RecordTableEnumerator.DecodeString("", key));
        }
        if (!options.IsReadOnly())
        {
            WriteWrappedAttribute(writer, RecordTableEnumerator.DecodeString("", key), RecordTableEnumerator.DecodeString("", key), RecordTableEnumerator.DecodeString("", key));
        }

        string style = XmlHelper.ToText(options.GetStyle());
        // The style is always written, and the scale follows only for StackScale.
        WriteWrappedAttribute(writer, RecordTableEnumerator.DecodeString("", key), RecordTableEnumerator.DecodeString("", key), style);

        if (options.GetStyle() == ProtectionMode.StackScale)
        {
            WriteWrappedAttribute(writer, RecordTableEnumerator.DecodeString("", key), RecordTableEnumerator.DecodeString("", key), XmlHelper.ToText(options.GetScale()));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Only the first non-skipped container is consulted. If its categories are null, nothing is
    /// written, even if later containers have categories. An empty or fully skipped collection also
    /// writes nothing.
    /// </summary>
    private void WriteWorkbookItems(XmlTextWriter writer)
    {
        const int key = 10;
        CellValue3 value = null;
        // The enumerator is disposed in finally, so disposal still happens after the break.
        IEnumerator enumerator = workbook.GetContainers().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CellContainer container = (CellContainer)enumerator.Current;
                if (!container.IsSkipped())
                {
                    value = container.GetCategories();
                    break;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        if (value == null)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", key), null);
        WriteElement(writer, value, true, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// This differs from the scatter path because it checks whether the categories refer outside
    /// the workbook and passes that result to WriteElement.
    /// </summary>
    private void WriteOptionalChild(XmlTextWriter writer, CellContainer container)
    {
        const int key = 14;
        CellValue3 value = container.GetCategories();
        if (value == null)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.DecodeString("", key), null);
        bool isExternal = ReferenceChecker.IsExternalReference(value, workbook.GetWorkbook());
        WriteElement(writer, value, true, isExternal);
        writer.WriteEndElement();
    }

    private string QuoteFormulaText(CellValue3 value)
    {
        const int key = 1;
        string text = value.GetText();
        if (text == null)
        {
            return null;
        }

        // A Range with no sheet separator gets a decoded prefix, and a leading '=' is dropped
        // first, e.g. "=A1:B2" becomes prefix plus "A1:B2".
        if (value.GetValueType() == CellType4.Range && text.IndexOf('!') == -1)
        {
            if (text[0] != '=')
            {
                text = RecordTableEnumerator.DecodeString("", key) + text;
            }
            else
            {
                text = RecordTableEnumerator.DecodeString("", key) + text.Substring(1);
            }
        }

        // Escaping runs after prefixing, so the prefix is escaped too. It runs before wrapping, so
        // the wrapper strings are not.
        text = XmlHelper.EscapeFormula(text);

        if (value.GetValueType() == CellType4.Reference || value.GetValueType() == CellType4.Union)
        {
            // Reference or Union text containing a comma is wrapped on both sides unless it
            // already starts with '(' or '{'. For example, "A1,B2" is wrapped and "(A1,B2)" is
            // left unchanged.
            if (text[0] != '(' && text.IndexOf(',') != -1 && text[0] != '{')
            {
                text = RecordTableEnumerator.DecodeString("", key) + text + RecordTableEnumerator.DecodeString("", key);
            }
        }

        return text;
    }
}

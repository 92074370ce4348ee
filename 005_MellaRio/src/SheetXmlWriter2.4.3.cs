/*
 * Serializes chart formatting into XML through the shared writer: fill, line style, format options
 * and two flag elements. Each of these is one element whose attributes are emitted conditionally
 * from a format, canvas, chart or node. Every element name, attribute name and literal value comes
 * from RecordTableEnumerator.b with the integer key fixed at the top of that method. The methods
 * read state of the partial class: writer, chart (its FormulaContext, ShapeKind, borders and
 * scaling) and currentCell. Colors pass through ToArgbHex, and numeric sizes become text with a
 * suffix appended.
 */
using System;
using System.Drawing;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2 {
    /// <summary>
    /// Writes one fill element for a color and cell format. It differs from WriteFillBody only in
    /// passing false to FormatValueType and in substituting a fixed value for the pattern name when
    /// the pattern is 0 or the color is empty.
    /// </summary>
    private void WriteFillElement(Color color, CellFormat5 format, FillSource fill) {
        int key = 17;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, FormatValueType(format, false));

        // A width of exactly zero omits the attribute. Any other value is converted to points
        // against the chart's formula context, and the suffix is appended to its ToString text.
        double width = format.Width();
        if (width != 0d)
        {
            double points = CellTypeFormatter.ToPoints(chart.FormulaContext, width);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, points.ToString() + RecordTableEnumerator.b("", key));
        }

        // The fore color is written only when the format reports a direction and its fore color is
        // not empty.
        if (format.HasDirection())
        {
            Color foreColor = format.ForeColor();
            if (foreColor.Name != null && !format.ForeColor().IsEmpty)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, ToArgbHex(format.ForeColor()));
            }
        }

        // An empty color writes no color attribute here, and below it also forces the fixed
        // pattern value.
        if (!color.IsEmpty)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, ToArgbHex(color));
        }

        if (fill != null)
        {
            // A pattern value of 0 or an empty color both fall back to the fixed string; only a
            // nonzero pattern with a color gets its enum name from EnumNameMapper.
            if ((int)fill.GetPattern() == 0 || color.IsEmpty)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, EnumNameMapper.GetName(fill.GetPattern()));
            }
        }

        // Discount becomes the percentage that remains: 0.25 gives (1 - 0.25) * 100 = 75, then the
        // suffix, and the same text goes to two attributes. A zero discount writes neither.
        double discount = format.Discount();
        if (discount != 0d)
        {
            string opacity = string.Concat((object)((1d - discount) * 100d), (object)RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, opacity);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, opacity);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Same sequence as WriteFillElement, but it forwards flag to FormatValueType and, when fill is
    /// present, always writes the pattern's mapped name.
    /// </summary>
    private void WriteFillBody(Color color, CellFormat5 format, FillSource fill, bool flag) {
        int key = 14;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, FormatValueType(format, flag));

        double width = format.Width();
        if (width != 0d)
        {
            double points = CellTypeFormatter.ToPoints(chart.FormulaContext, width);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, points.ToString() + RecordTableEnumerator.b("", key));
        }

        if (format.HasDirection())
        {
            Color foreColor = format.ForeColor();
            if (foreColor.Name != null && !format.ForeColor().IsEmpty)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, ToArgbHex(format.ForeColor()));
            }
        }

        if (!color.IsEmpty)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, ToArgbHex(color));
        }

        if (fill != null)
        {
            // There is no fallback here: a pattern of 0 or an empty color still gets
            // EnumNameMapper.GetName of the pattern.
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, EnumNameMapper.GetName(fill.GetPattern()));
        }

        double discount = format.Discount();
        if (discount != 0d)
        {
            string opacity = string.Concat((object)((1d - discount) * 100d), (object)RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, opacity);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, opacity);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Builds the prefix followed by six lowercase hex digits, two per channel; the alpha channel
    /// is not written. Example: R=255, G=8, B=0 gives "ff", "08" (padded from "8") and "00", so the
    /// result is the prefix plus ff0800.
    /// </summary>
    private string ToArgbHex(Color color) {
        int key = 19;
        // PadLeft keeps each channel at two digits; without it a channel below 16 would yield one
        // digit and shift the channels after it.
        string red = Convert.ToString(color.R, 16).PadLeft(2, '0');
        string green = Convert.ToString(color.G, 16).PadLeft(2, '0');
        string blue = Convert.ToString(color.B, 16).PadLeft(2, '0');
        StringBuilder builder = new StringBuilder();
        builder.Append(RecordTableEnumerator.b("", key));
        builder.Append(red);
        builder.Append(green);
        builder.Append(blue);
        return builder.ToString();
    }

    /// <summary>
    /// Writes the line style from a canvas: color and dash style always, then fixed attribute
    /// groups switched on by outline, shadow and solid border, and finally the weight.
    /// </summary>
    private void WriteStyleElement(Canvas canvas) {
        int key = 10;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, ToArgbHex(canvas.GetColor()));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, canvas.GetDashStyle());

        // Outline and shadow each add three fixed attributes, and both groups may appear together.
        if (canvas.IsOutlined())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
        }

        if (canvas.IsShadowed())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
        }

        // Only BorderStyle2.Solid adds these two attributes; any other border style adds nothing
        // here.
        if (canvas.GetBorderStyle() == BorderStyle2.Solid)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
        }

        // The weight text, the number plus the suffix, is shared by three attributes.
        string weight = string.Concat((object)canvas.GetWeight(), (object)RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, weight);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, weight);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, weight);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the format options element from the chart's shape kind and the current cell's kind,
    /// then the two attributes every call gets, and scaling data for renderable charts.
    /// </summary>
    private void WriteFormatOptions() {
        int key = 8;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));

        FormatCode kind = chart.ShapeKind;
        // Doughnut, pie and radar shapes share one extra attribute.
        if (kind == FormatCode.Doughnut || kind == FormatCode.Pie || kind == FormatCode.Radar)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
        }

        // These checks read currentCell rather than the chart's shape kind, so the output depends
        // on whatever currentCell holds when this runs.
        if (CellTypeFormatter.IsFilledKind(currentCell))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
        }

        if (CellTypeFormatter.IsGroupKind(currentCell))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
        }

        // A bar kind adds two attributes at once.
        if (CellTypeFormatter.IsBarKind(currentCell))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
        }

        // Area and line are exclusive here: a cell that counts as both gets only the area
        // attribute.
        if (CellTypeFormatter.IsAreaKind(currentCell))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
        }
        else if (CellTypeFormatter.IsLineKind(currentCell))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
        }

        // These two attributes are written on every call, whatever the kind.
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));

        // Only renderable charts get the fixed attribute and the auto-scale flag. The flag is
        // lowercased because bool.ToString yields "True" or "False".
        if (chart.IsRenderable())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, RecordTableEnumerator.b("", key));
            bool autoScale = chart.IsAutoScale;
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, autoScale.ToString().ToLower());
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a flag element whose value is picked by the node's checked state, with a separate
    /// value pair for point shape kinds, then nests the node's root and the left border offset.
    /// </summary>
    private void WriteFlagElement(ElementNode node) {
        int key = 11;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        if (CellTypeFormatter.IsPointKind(chart.ShapeKind))
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, node.IsChecked() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, node.IsChecked() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
        }
        // The attribute is written first because XmlWriter accepts attributes only before an
        // element's content. WriteRoot and WriteOffset run before WriteEndElement, so whatever
        // they write lands inside this element.
        WriteRoot(node);
        WriteOffset(chart.LeftBorder);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same shape as WriteFlagElement without the point-kind branch, using the chart's top border
    /// for the offset.
    /// </summary>
    private void WriteFlagValueElement(ElementNode node) {
        int key = 1;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), (string)null, node.IsChecked() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
        WriteRoot(node);
        WriteOffset(chart.TopBorder);
        writer.WriteEndElement();
    }
}

/*
 * Reads gradient markup from an XmlReader into a GradientStops collection and turns such a
 * collection into settings on a ShapeFill. ReadGradientStops walks a gsLst element and hands each
 * gs child to ReadGradientStop, which reads the pos attribute and lets ReadStopColor dispatch on
 * the colour element's name. ReadGradientFill adds the gradient type and optional tileRect bounds
 * to a GradientStops. ApplyGradientFill then picks a colour type (direct match, preset, or
 * two-colour fallback) and copies the first and last stops onto the fill. ApplyTextAreaFormat
 * resets a text area's paragraph type when its font differs from fixed baseline values.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartLineReader
{
    private static void ReadGradientFill(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.GradientStops gradient)
    {
        int left;
        int top;
        int right;
        int bottom;
        // Captured while the reader is still on the element node, because the MoveToAttribute call
        // below leaves it positioned on an attribute.
        bool isEmpty = reader.IsEmptyElement;
        reader.MoveToAttribute("type");
        // Parsing ignores case, so "Linear" and "linear" map to the same member; a value matching
        // no member makes Enum.Parse throw.
        gradient.GradientType = (MellaRio.Core.Spreadsheet.Shapes.GradientType)Enum.Parse(typeof(MellaRio.Core.Spreadsheet.Shapes.GradientType), reader.Value, true);
        if (isEmpty)
            return;

        // Moves to the first child; if that child is not tileRect, the method returns with the
        // reader left on it.
        reader.Read();

        if (reader.LocalName != "tileRect")
            return;

        // Each missing edge defaults to 0; for example l="10" r="90" with no t or b gives a
        // rectangle at X 10, Y 0, width 80, height 0.
        if (reader.MoveToAttribute("l"))
            left = int.Parse(reader.Value);
        else
            left = 0;

        if (reader.MoveToAttribute("t"))
            top = int.Parse(reader.Value);
        else
            top = 0;

        if (reader.MoveToAttribute("r"))
            right = int.Parse(reader.Value);
        else
            right = 0;

        if (reader.MoveToAttribute("b"))
            bottom = int.Parse(reader.Value);
        else
            bottom = 0;

        gradient.FillToRect = Rectangle.FromLTRB(left, top, right, bottom);

        reader.Read();

        reader.Read();
    }

    private static MellaRio.Core.Spreadsheet.Shapes.GradientStops ReadGradientStops(MellaRio.Core.Spreadsheet.Shapes.GradientStops gradient, System.Xml.XmlReader reader, ColorParser parser)
    {
        MellaRio.Core.Spreadsheet.Shapes.GradientStops gradientStops;
        string localName;
        MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop xlsGradientStop;

        // The reader must already sit on a gsLst element, otherwise an XmlException is thrown.
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "gsLst")
            throw new XmlException("");

        reader.Read();
        // Stops are added to the result of gradient.Clone() rather than to gradient itself; a null
        // gradient starts a new, empty collection.
        gradientStops = gradient == null ? new GradientStops() : gradient.Clone();
        // Ends at the first end element reached, expected to be the closing gsLst; nodes that are
        // not elements, and elements other than gs, advance the reader by one node each.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            localName = reader.LocalName;
            if (localName == "gs")
            {
                // The loop depends on ReadGradientStop moving the reader forward past the stop it
                // read.
                xlsGradientStop = ReadGradientStop(reader, parser);
                gradientStops.Add(xlsGradientStop);
            }
            else
            {
                reader.Read();
            }
        }
        // Consumes the closing gsLst so the caller continues at the next node.
        reader.Read();
        return gradientStops;
    }

    private static XlsGradientStop ReadGradientStop(XmlReader reader, ColorParser parser)
    {
        int position;
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "gs")
            throw new XmlException("");

        // -1 marks a stop without a pos attribute; XmlConvert.ToInt32 throws if pos is not an
        // integer.
        position = -1;
        if (reader.MoveToAttribute("pos"))
        {
            position = XmlConvert.ToInt32(reader.Value);
        }

        ColorParser.arfk(reader);
        int tint;
        int luminance;
        int luminanceMod;
        Color color = ReadStopColor(reader, out tint, out luminance, out luminanceMod, parser);

        reader.Read();

        XlsGradientStop stop = new XlsGradientStop((OColor)color, position, tint, luminance, luminanceMod);
        return stop;
    }

    private static Color ReadStopColor(XmlReader reader, out int tint, out int luminance, out int luminanceMod, ColorParser parser)
    {
        Color color;
        if (reader == null)
            throw new ArgumentNullException("reader");

        // These defaults are what the caller gets for unrecognised colour elements; -1 means the
        // value was absent, and ApplyStopColorTint applies a tint only when it is zero or more.
        color = ColorConstants.exj;
        tint = -1;
        luminance = -1;
        luminanceMod = -1;

        // Only srgbClr can set all three outputs; sysClr and prstClr set only tint, so luminance
        // and luminanceMod stay -1, and any other element is skipped whole.
        switch (reader.LocalName)
        {
            case "srgbClr":
                color = ReadColorWithIndices(reader, out tint, out luminance, out luminanceMod, parser);
                break;
            case "sysClr":
                color = ReadColorAttributes(reader, out tint, parser);
                break;
            case "prstClr":
                color = ReadColorContent(reader, out tint, parser);
                break;
            default:
                reader.Skip();
                break;
        }
        return color;
    }

    internal static void ApplyGradientFill(GradientStops gradient, ShapeFill fill)
    {
        GradientPresetType gradientPresetType;
        bool withoutOutline;
        GradientColorType gradientColorType;
        GradientStyleType gradientStyleType;

        if (gradient == null)
            throw new ArgumentNullException("gradient");

        if (fill == null)
            throw new ArgumentNullException("fill");

        gradientPresetType = GradientPresetType.GradBrass;
        withoutOutline = false;
        // A negative result means no direct colour type matched; erp is then tried for a preset,
        // and if that also returns a negative value the fill falls back to TwoColor and is marked
        // as not supporting gradients.
        gradientColorType = DetectGradientColorType(gradient);

        fill.IsGradientSupported = true;

        if ((int)gradientColorType < 0)
        {
            gradientPresetType = erp(gradient, out withoutOutline);
            if ((int)gradientPresetType >= 0)
            {
                gradientColorType = GradientColorType.Preset;
                ((IShapeFill)fill).PresetGradient(gradientPresetType);
            }
        }

        if ((int)gradientColorType < 0)
        {
            gradientColorType = GradientColorType.TwoColor;
            fill.IsGradientSupported = false;
        }

        if (gradientColorType != GradientColorType.Preset)
        {
            // The first and last stops supply the two colours, so the gradient needs at least one
            // stop; with a single stop both sides use the same stop.
            ApplyStopColorTint(fill.__n6b86b273ff34fce19d6b804e(), gradient[0]);
            ApplyStopColorTint(fill.__n5feceb66ffc86f38d952786c(), gradient[gradient.Count - 1]);
            fill.FillType = ShapeFillType.Gradient;
            fill.GradientColorType = gradientColorType;
        }

        fill.FillType = ShapeFillType.Gradient;
        // The style computed from the stops feeds ResolveGradientVariant together with the colour
        // type and the withoutOutline flag, which stays false unless the preset lookup set it.
        fill.GradientStyle = gradientStyleType = ert(gradient);
        fill.GradientVariant = ResolveGradientVariant(gradient, gradientStyleType, gradientColorType, withoutOutline);

        erp(gradient, gradientColorType, (IShapeFill)fill);
    }

    internal static void ApplyTextAreaFormat(XlsChartTextArea textArea)
    {
        // Leaves ParagraphType unchanged only for a text area at 10-point Calibri with auto
        // colour, no styling, no underline, and no language or Latin font.
        if (textArea.Font.Language != null ||
            textArea.FontName != "Calibri" ||
            textArea.Size != 10 ||
            textArea.IsBold ||
            textArea.IsItalic ||
            textArea.Underline != FontUnderlineType.None ||
            textArea.IsSuperscript ||
            textArea.IsSubscript ||
            textArea.IsStrikethrough ||
            textArea.Font.HasLatin ||
            !textArea.IsAutoColor)
        {
            ((ChartLayoutSource)textArea).ParagraphType = ChartParagraphType.Default;
        }
    }

    private static void ApplyStopColorTint(OColor target, XlsGradientStop stop)
    {
        OColor color = stop.OColor;
        int tint = stop.Tint;

        // Tint is on a scale where 100000 is whole: a tint of 50000 gives a factor of 0.5, while a
        // negative tint leaves the stop colour unchanged.
        if (tint >= 0)
        {
            double factor = tint / 100000d;
            color = (OColor)ColorParser.arfk(color.aqd((IWorkbook)null), factor);
        }

        target.aqe(color, true);
    }

    internal static void ReadFillWithDefaults(System.Xml.XmlReader reader, ChartShapeProperties shapeProperties, WorkbookSerializer serializer, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        // Passes false as the final argument to ReadShapeProperties; all other arguments are
        // forwarded unchanged.
        ReadShapeProperties(reader, shapeProperties, serializer, relations, false);
    }
}

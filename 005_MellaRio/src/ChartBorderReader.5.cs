internal partial class ChartBorderReader
{
    /// <summary>
    /// Copies each value that is present in settings onto font, leaving absent (null) values
    /// unchanged. Chart data labels whose font equals the workbook's first inner font take a
    /// separate path: bold, italic, size, name and color go to a newly created workbook font, which
    /// is then set on the labels' text area, while the other values are still written to font or
    /// font.Font.
    /// </summary>
    internal static void ApplyFontSettings(MellaRio.Core.Interfaces.IInternalFont font, MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings, MellaRio.Core.IWorkbook workbook)
    {

        MellaRio.ExcelFont excelFont;
        MellaRio.Core.Spreadsheet.XlsFont minorFont;
        // With no settings, nothing on font is changed.
        if (settings == null)
        {
            return;
        }
        // The cast to XlsWorkbook runs only when workbook is non-null, because the && conditions
        // are checked left to right.
        if (workbook != null && font is MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels && font.Font.Equals(((MellaRio.Core.Spreadsheet.XlsWorkbook)workbook).InnerFonts[0]))
        {
            // Values set through excelFont go to this new font and not to the font that matched
            // InnerFonts[0].
            excelFont = new MellaRio.ExcelFont(workbook.CreateFont());
            // The settings object is stored on the font as a whole, in addition to the individual
            // values copied below.
            font.Font.baq = settings;
            if (settings.Bold.HasValue)
            {
                excelFont.IsBold = settings.Bold.Value;
            }
            if (settings.Italic.HasValue)
            {
                excelFont.IsItalic = settings.Italic.Value;
            }
            if (settings.FontSize.HasValue)
            {
                excelFont.Size = (float)settings.FontSize.Value;
            }
            if (settings.FontName != null)
            {
                excelFont.FontName = settings.FontName;
            }
            if (settings.Striked.HasValue)
            {
                font.IsStrikethrough = settings.Striked.Value;
                // StrikeType is copied only when Striked has a value, so a strike type without a
                // Striked flag is ignored.
                font.StrikethroughType = settings.StrikeType;
            }
            if (settings.Language != null)
            {
                font.Font.Language = settings.Language;
                // When a language is given and the key "+mn-lt" (the theme's minor Latin font
                // reference) has an entry in MinorFonts, that font's name replaces any FontName
                // set just above. currentWorkbook is not a parameter, so the lookup does not use
                // the workbook argument.
                if (currentWorkbook.MinorFonts.TryGetValue("+mn-lt", out minorFont))
                {
                    excelFont.FontName = minorFont.FontName;
                }
            }
            if (settings.FontColor.HasValue)
            {
                excelFont.Color = settings.FontColor.Value;
            }
            if (settings.HasLatin.HasValue)
            {
                font.Font.HasLatin = settings.HasLatin.Value;
            }
            if (settings.HasComplexScripts.HasValue)
            {
                font.Font.HasComplexScripts = settings.HasComplexScripts.Value;
            }
            if (settings.HasEastAsianFont.HasValue)
            {
                font.Font.HasEastAsianFont = settings.HasEastAsianFont.Value;
            }
            if (settings.ActualFontName != null)
            {
                font.Font.ActualFontName = settings.ActualFontName.ToString();
            }
            // Underline is a nullable flag, so comparing it with true treats both null and false
            // as no underline; the type and color are applied only when underline is on.
            if (settings.Underline == true)
            {
                font.Font.HasUnderLineFill = true;
                if (settings.UnderlineType != null)
                {
                    font.Font.UnderLineType = settings.UnderlineType;
                }
                if (settings.UnderlineColor.HasValue)
                {
                    font.Font.UnderLineColor = settings.UnderlineColor.Value;
                }
            }
            ((MellaRio.Core.Spreadsheet.Charts.XlsChartDataLabels)font).TextArea.SetFont(excelFont);
            // Returning here keeps the general path below from writing the same values a second
            // time.
            return;
        }
        font.Font.baq = settings;
        if (settings.Bold.HasValue)
        {
            font.IsBold = settings.Bold.Value;
        }
        if (settings.Italic.HasValue)
        {
            font.IsItalic = settings.Italic.Value;
        }
        if (settings.FontSize.HasValue)
        {
            font.Size = (float)settings.FontSize.Value;
        }
        if (settings.FontName != null)
        {
            font.FontName = settings.FontName;
        }
        if (settings.Striked.HasValue)
        {
            font.IsStrikethrough = settings.Striked.Value;
            font.StrikethroughType = settings.StrikeType;
        }
        if (settings.Language != null)
        {
            font.Font.Language = settings.Language;
            if (currentWorkbook.MinorFonts.TryGetValue("+mn-lt", out minorFont))
            {
                font.FontName = minorFont.FontName;
            }
        }
        if (settings.FontColor.HasValue)
        {
            font.Font.Color = settings.FontColor.Value;
        }
        if (settings.HasLatin.HasValue)
        {
            font.Font.HasLatin = settings.HasLatin.Value;
        }
        if (settings.HasComplexScripts.HasValue)
        {
            font.Font.HasComplexScripts = settings.HasComplexScripts.Value;
        }
        if (settings.HasEastAsianFont.HasValue)
        {
            font.Font.HasEastAsianFont = settings.HasEastAsianFont.Value;
        }
        if (settings.ActualFontName != null)
        {
            font.Font.ActualFontName = settings.ActualFontName.ToString();
        }
        if (settings.Underline == true)
        {
            font.Font.HasUnderLineFill = true;
            if (settings.UnderlineType != null)
            {
                font.Font.UnderLineType = settings.UnderlineType;
            }
            if (settings.UnderlineColor.HasValue)
            {
                font.Font.UnderLineColor = settings.UnderlineColor.Value;
            }
        }
        // Only chart text areas take the horizontal alignment; other font holders ignore
        // settings.horizontalAlign.
        if (font is MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea)
        {
            ((MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea)font).horizontalAlignType = settings.horizontalAlign;
        }
    }

    /// <summary>
    /// The reader must be on a gradFill start tag. Its child elements are read until the first end
    /// tag, and the reader is then moved past that end tag. The result is null unless a gsLst child
    /// was read. stops is only used as the starting collection for gsLst.
    /// </summary>
    public static MellaRio.Core.Spreadsheet.Shapes.GradientStops ReadGradientStops(MellaRio.Core.Spreadsheet.Shapes.GradientStops stops, System.Xml.XmlReader reader, WorksheetReader2 worksheetReader)
    {

        MellaRio.Core.Spreadsheet.Shapes.GradientStops gradientStops;
        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }
        if (reader.LocalName != "gradFill")
        {
            throw new System.Xml.XmlException("gradFill");
        }
        gradientStops = null;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // Text, whitespace and other non-element nodes are stepped over one at a time.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string localName = reader.LocalName;
            if (localName.Equals("gsLst"))
            {
                gradientStops = ReadGradientStopCollection(stops, reader, worksheetReader);
            }
            else if (localName.Equals("lin"))
            {
                // lin sets a linear gradient, and the value changes the object built from gsLst,
                // so it depends on gsLst appearing first.
                gradientStops.GradientType = MellaRio.Core.Spreadsheet.Shapes.GradientType.Liniar;
                reader.MoveToAttribute("ang");
                // The ang attribute is stored as a raw integer with no conversion. In DrawingML
                // this value is in 60000ths of a degree, so "5400000" is stored as 5400000 and
                // means 90°.
                gradientStops.Angle = int.Parse(reader.Value);
                // Read from the attribute node moves on to the node after lin.
                reader.Read();
            }
            else if (localName.Equals("path"))
            {
                ReadFillToRect(reader, gradientStops);
            }
            else
            {
                // Skip consumes unknown elements together with all of their children.
                reader.Skip();
            }
        }
        reader.Read();
        return gradientStops;
    }

    public static MellaRio.Core.Spreadsheet.Shapes.GradientStops ReadLinearGradient(System.Xml.XmlReader reader, WorksheetReader2 worksheetReader)
    {
        // With no starting stops, gsLst builds a new collection.
        return ReadGradientStops(null, reader, worksheetReader);
    }

    private static void ReadFillToRect(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.GradientStops stops)
    {

        int left;
        int top;
        int right;
        int bottom;
        // IsEmptyElement is read before moving to an attribute, because on an attribute node it
        // always returns false.
        bool isEmptyElement = reader.IsEmptyElement;
        reader.MoveToAttribute("path");
        // The parse ignores case, so a lowercase path value can match an enum member with a
        // capitalised name. A value that matches no member makes Enum.Parse throw.
        stops.GradientType = (MellaRio.Core.Spreadsheet.Shapes.GradientType)System.Enum.Parse(typeof(MellaRio.Core.Spreadsheet.Shapes.GradientType), reader.Value, true);
        if (isEmptyElement)
        {
            return;
        }
        // This Read moves from the path attribute to the first child node. If that node is not
        // fillToRect, for example whitespace, the method returns and the caller's loop handles
        // what follows.
        reader.Read();
        if (reader.LocalName != "fillToRect")
        {
            return;
        }
        // Missing edges default to 0. For example, left=top=right=bottom=50000 gives a rectangle
        // at (50000,50000) with width and height 0, because FromLTRB computes width as right −
        // left.
        left = reader.MoveToAttribute("left") ? int.Parse(reader.Value) : 0;
        top = reader.MoveToAttribute("top") ? int.Parse(reader.Value) : 0;
        right = reader.MoveToAttribute("right") ? int.Parse(reader.Value) : 0;
        bottom = reader.MoveToAttribute("bottom") ? int.Parse(reader.Value) : 0;
        stops.FillToRect = System.Drawing.Rectangle.FromLTRB(left, top, right, bottom);
        // These two reads expect fillToRect to be an empty element followed directly by path's end
        // tag: the first steps off fillToRect, the second past </path>.
        reader.Read();
        reader.Read();
    }

    /// <summary>
    /// The reader must be on gsLst. Each gs child becomes one stop, added in document order. Other
    /// elements are passed over with Read, and the loop ends at the first end tag, which is then
    /// consumed.
    /// </summary>
    private static MellaRio.Core.Spreadsheet.Shapes.GradientStops ReadGradientStopCollection(MellaRio.Core.Spreadsheet.Shapes.GradientStops stops, System.Xml.XmlReader reader, WorksheetReader2 worksheetReader)
    {

        MellaRio.Core.Spreadsheet.Shapes.GradientStops gradientStops;
        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }
        if (reader.LocalName != "gsLst")
        {
            throw new System.Xml.XmlException("gsLst");
        }
        reader.Read();
        if (stops != null)
        {
            // Stops are added to the clone's result rather than to the caller's stops object.
            gradientStops = stops.Clone();
        }
        else
        {
            gradientStops = new MellaRio.Core.Spreadsheet.Shapes.GradientStops();
        }
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            if (reader.LocalName != "gs")
            {
                reader.Read();
                continue;
            }
            MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop gradientStop = ReadGradientStop(reader, worksheetReader);
            gradientStops.Add(gradientStop);
        }
        reader.Read();
        return gradientStops;
    }

    private static MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop ReadGradientStop(System.Xml.XmlReader reader, WorksheetReader2 worksheetReader)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }
        if (reader.LocalName != "gs")
        {
            throw new System.Xml.XmlException("gs");
        }
        // If there is no pos attribute, the position is -1. Otherwise pos is parsed with
        // XmlConvert.ToInt32, so "50000" gives 50000 (50% in DrawingML's thousandths of a
        // percent).
        int position = -1;
        if (reader.MoveToAttribute("pos"))
        {
            position = System.Xml.XmlConvert.ToInt32(reader.Value);
        }
        WorksheetReader2.AdvanceToContent(reader);
        int colorIndex;
        int tint;
        int shade;
        // The color element's reader decides colorIndex, tint and shade. The Read that follows
        // moves past the stop's remaining node.
        System.Drawing.Color color = ReadStopColor(reader, out colorIndex, out tint, out shade, worksheetReader);
        reader.Read();
        return new MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop((MellaRio.OColor)color, position, colorIndex, tint, shade);
    }

    private static System.Drawing.Color ReadStopColor(System.Xml.XmlReader reader, out int colorIndex, out int tint, out int shade, WorksheetReader2 worksheetReader)
    {

        System.Drawing.Color color;
        if (reader != null)
        {
            // These defaults are set before dispatching, so every out parameter is assigned on
            // every return path. An unrecognised color element returns ColorConstants.fak with
            // index, tint and shade all -1.
            color = ColorConstants.fak;
            colorIndex = -1;
            tint = -1;
            shade = -1;
            string localName = reader.LocalName;
            if (localName == "sysClr")
            {
                // Only a sysClr color gets its tint and shade from the reader it calls. For
                // srgbClr and schemeClr, tint and shade stay -1 and only colorIndex is set by the
                // called method.
                return ReadColorWithTransforms(reader, out colorIndex, out tint, out shade, worksheetReader);
            }
            if (localName == "srgbClr")
            {
                return ReadColorWithAlpha(reader, out colorIndex, worksheetReader);
            }
            if (localName == "schemeClr")
            {
                return ReadColorTransform(reader, out colorIndex, worksheetReader);
            }
            // The unrecognised color element is skipped together with its children, so the
            // caller's reader position stays consistent.
            reader.Skip();
            return color;
        }
        throw new System.ArgumentNullException("reader");
    }
}

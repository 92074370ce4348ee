/*
 * Reads the auto-filter and theme parts of spreadsheet XML from an XmlReader and stores them in
 * filter objects and in fields of this partial class. The auto-filter readers take the attributes
 * of a top-10 element, and of a custom filter group and its conditions, and write them into an
 * XlsAutoFilter. Theme reading runs ReadThemeElements, then ReadColorScheme, which hands the
 * colour scheme to ReadColorEntries and the font scheme to ReadFontSchemeFonts; that in turn calls
 * ReadMajorFonts or ReadMinorFonts, and these call ReadFont2. Results pass through the fields
 * asmg, asmi, NamedColors, MajorFonts and MinorFonts, and the fonts reach asmd only once the whole
 * theme has been read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Parses the worksheet's data and convert it to data of <see cref="T:MellaRio.Core.Spreadsheet.XlsWorkbook"/> type.
/// </summary>
internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Deserializes the top 10 auto filter.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="currentFilter">The current filter.</param>
    private void ReadAutoFilterTop10(XmlReader reader, XlsAutoFilter currentFilter)
    {
        if(reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (currentFilter == null)
        {
            throw new ArgumentNullException("currentFilter");
        }
        // Both flags are set before any attribute is read, so a top-10 element with no "top"
        // attribute means top items; the "top" branch below overrides ShowTopItem only when the
        // attribute is present.
        currentFilter.IsTop10Items = true;
        currentFilter.ShowTopItem = true;
        if (reader.MoveToAttribute("val"))
        {
            // XmlConvert.ToInt32 throws FormatException on text that is not an integer, so a
            // malformed count stops the read.
            currentFilter.Top10Items = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute("filterVal"))
        {
            // A "filterVal" becomes a numeric "greater or equal" condition on the first condition
            // slot; the cast throws InvalidCastException if that slot holds some other condition
            // type.
            XlsAutoFilterCondition filterCondition =
                (XlsAutoFilterCondition)currentFilter.FirstCondition;
            filterCondition.ConditionOperator = FilterConditionType.GreaterOrEqual;
            filterCondition.DataType = FilterDataType.FloatingPoint;
            filterCondition.Double = XmlConvert.ToDouble(reader.Value);
        }

        if (reader.MoveToAttribute("percent"))
        {
            currentFilter.IsTop10Percent = XmlConvert.ToBoolean(reader.Value);         
        }

        if (reader.MoveToAttribute("top"))
        {
            currentFilter.ShowTopItem = XmlConvert.ToBoolean(reader.Value);
        }

    }

    /// <summary>
    /// Deserializes the custom filters.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="currentFilter">The current filter.</param>
    private void ReadAutoFilter2(XmlReader reader, XlsAutoFilter currentFilter)
    {
        if(reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (currentFilter == null)
        {
            throw new ArgumentNullException("currentFilter");
        }

        // The "and" attribute is optional; when it is absent, IsAnd keeps whatever value the
        // filter already had.
        if (reader.MoveToAttribute("and"))
        {
            currentFilter.IsAnd = XmlConvert.ToBoolean(reader.Value);
        }

        // After MoveToAttribute the reader sits on an attribute node, and Read moves it to the
        // first node after the element's start tag, so the loop begins among the children.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "custom")
            {
                ReadFilterCondition(reader, currentFilter);
            }
            // Skip runs for every child, whether or not it was a custom condition, so that
            // non-custom nodes are passed over too.
            reader.Skip();
        }

    }

    /// <summary>
    /// Deserializes the custom filter.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="currentFilter">The current filter.</param>
    private void ReadFilterCondition(XmlReader reader, XlsAutoFilter currentFilter)
    {
        if(reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (currentFilter == null)
        {
            throw new ArgumentNullException("currentFilter");
        }
        XlsAutoFilterCondition firstCondition;

        // The slot is chosen from HasFirstCondition: true writes into FirstCondition, false writes
        // into SecondCondition.
        if (currentFilter.HasFirstCondition == true)
        {
            firstCondition = (XlsAutoFilterCondition)currentFilter.FirstCondition;
        }
        else
        {
            firstCondition = (XlsAutoFilterCondition)currentFilter.SecondCondition;
        }
        if (reader.MoveToAttribute("operator"))
        {
            firstCondition.ConditionOperator = ParseFilterCondition(reader.Value);
        }
        else
        {
            // With no "operator" attribute the condition defaults to Equal.
            firstCondition.ConditionOperator = FilterConditionType.Equal;
        }


        if (reader.MoveToAttribute("val"))
        {
            // The value is always stored as a string with DataType String, even when the text is
            // numeric, such as "100".
            firstCondition.String = reader.Value;
            firstCondition.DataType = FilterDataType.String;
        }

    }

    /// <summary>
    /// Deserializes the theme.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns></returns>
    internal List<System.Drawing.Color> ReadThemeElements(XmlReader reader)
    {
        if(reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // Advances past any declaration, whitespace or comment nodes until the reader reaches the
        // first element, which must be the theme root.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "theme")
        {
            throw new XmlException("Invalid theme element");
        }
        // An empty theme element yields null, and in that case asmd's font lists are left
        // unchanged.
        if (reader.IsEmptyElement)
        {
            return null;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "themeElements")
            {
                // Only a themeElements child updates asmg; if none is present, the method returns
                // whatever asmg held before.
                asmg = ReadColorScheme(reader);
            }
            reader.Skip();
        }
        // The fonts are copied after the loop because ReadFontSchemeFonts fills MajorFonts and
        // MinorFonts during the walk above.
        asmd.MajorFonts = MajorFonts;
        asmd.MinorFonts = MinorFonts;

        return asmg;

    }

    /// <summary>
    /// Deserializes the colors scheme.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns></returns>
    internal List<System.Drawing.Color> ReadColorScheme(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // An empty element returns null instead of an empty list, so callers must handle null.
        if (reader.IsEmptyElement)
        {
            return null;
        }
        List<System.Drawing.Color> list = new List<System.Drawing.Color>();
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == "clrScheme")
            {
                // Passing the NamedColors field as the out argument makes the dictionary that
                // ReadColorEntries creates the same one it fills through NamedColors.Add.
                list = ReadColorEntries(reader, out NamedColors);
            }
            else if (localName == "fontScheme")
            {
                ReadFontSchemeFonts(reader);
            }
        }
        return list;

    }

    /// <summary>
    /// Deserializes the font scheme.
    /// </summary>
    /// <param name="reader">The reader.</param>
    private void ReadFontSchemeFonts(XmlReader reader)
    {
        if(reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // Steps into the font scheme's children; the loop ends on the font scheme's end tag
        // without consuming it.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if ((localName == "majorFont"))
            {
                // Each call replaces MajorFonts with a new dictionary, so only the last majorFont
                // element survives.
                ReadMajorFonts(reader, out MajorFonts);
            }
            else if ((localName == "minorFont"))
            {
                ReadMinorFonts(reader, out MinorFonts);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Deserializes the font.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns></returns>
    internal XlsFont ReadFont2(XmlReader reader)
    {
        XlsFont font = null;
        // A font is created only when a "typeface" attribute exists; otherwise null is returned
        // and stored in the caller's dictionary.
        if (reader.MoveToAttribute("typeface"))
        {
            font = (XlsFont)asmd.CreateFont(null, false);
            font.FontName = reader.Value;
        }
        return font;
    }

    /// <summary>
    /// Deserializes the minor fonts.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="minorFonts">The minor fonts.</param>
    private void ReadMinorFonts(XmlReader reader,out Dictionary<string,XlsFont> minorFonts)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        reader.Read();
        XlsFont currentFont = null;
        // The out dictionary is created after the first Read, so the caller's field is replaced
        // even when the element has no usable children.
        minorFonts = new Dictionary<string,XlsFont>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if ((localName == "latin"))
            {
                currentFont = ReadFont2(reader);
                // Dictionary.Add throws ArgumentException if a second latin, ea or cs child
                // appears under the same font element.
                minorFonts.Add("latin", currentFont);
            }
            else if ((localName == "ea"))
            {
                currentFont = ReadFont2(reader);
                minorFonts.Add("ea", currentFont);
            }
            else if ((localName == "cs"))
            {
                currentFont = ReadFont2(reader);
                minorFonts.Add("cs", currentFont);
            }
            else
            {
                reader.Skip();
            }
        }
        // Read steps past the closing tag of the minor font element so that ReadFontSchemeFonts
        // continues with the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Deserializes the major fonts.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="majorFonts">The major fonts.</param>
    private void ReadMajorFonts(XmlReader reader, out Dictionary<string, XlsFont> majorFonts)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        reader.Read();
        XlsFont currentFont = null;
        // The major font dictionary is keyed the same way as the minor one, by the child element's
        // local name.
        majorFonts = new Dictionary<string, XlsFont>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if ((localName == "latin"))
            {
                currentFont = ReadFont2(reader);
                majorFonts.Add("latin", currentFont);
            }
            else if ((localName == "ea"))
            {
                currentFont = ReadFont2(reader);
                majorFonts.Add("ea", currentFont);
            }
            else if ((localName == "cs"))
            {
                currentFont = ReadFont2(reader);
                majorFonts.Add("cs", currentFont);
            }
            else
            {
                reader.Skip();
            }
        }
        // Read steps past the closing tag of the major font element so that the caller's loop
        // continues with the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Deserializes the CLR scheme.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="colorsScheme">The colors scheme.</param>
    /// <returns></returns>
    internal List<System.Drawing.Color> ReadColorEntries(XmlReader reader,out Dictionary<string,System.Drawing.Color> colorsScheme)
    {
        if(reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // colorsScheme must be assigned before the empty-element return, so it is null when the
        // scheme has no entries.
        colorsScheme = null;
        if (reader.IsEmptyElement)
        {
            return null;
        }
        reader.Read();
        List<System.Drawing.Color> colorList = new List<Color>();
        colorsScheme = new Dictionary<string, Color>();
        int colorValue;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // The entry element's own name, such as a slot name, becomes the key in NamedColors
            // before the reader moves to the colour element inside it.
            string name = reader.LocalName;
            SkipNonElementNodes(reader);
            // Colour elements other than srgbClr and sysClr keep this default colour and still
            // take a place in the list, so indexes stay aligned with the entries.
            Color color = DefaultColors.ezn;
            switch (reader.LocalName)
            {
                case "srgbClr" :
                    if(reader.MoveToAttribute("val"))
                    {
                         // The value is parsed as hexadecimal, so "1F497D" gives 0x1F497D =
                         // 2050429 before DefaultColors.faa converts it.
                         color = DefaultColors.faa(int.Parse(reader.Value, NumberStyles.HexNumber));
                    }
                    SkipNonElementNodes(reader);
                    break;
                case "sysClr":
                    if (reader.MoveToAttribute("val"))
                    {
                        color = DefaultColors.faa(reader.Value);
                    }
                    SkipNonElementNodes(reader);
                    break; 
            
            }

            colorList.Add(color);
            // NamedColors.Add throws ArgumentException if two entries share a local name.
            NamedColors.Add(name,color);
            reader.Skip();
        }
        // Swaps entries 0 and 1, then entries 2 and 3; for example, the order dk1, lt1, dk2, lt2
        // becomes lt1, dk1, lt2, dk2. Fewer than four entries makes Reverse throw
        // ArgumentException.
        colorList.Reverse(0, 2);
        colorList.Reverse(2, 2);
        // asmi is set to the index of the first colour equal to SystemColors.WindowText; if none
        // matches, asmi keeps its previous value.
        for (colorValue = 0; colorValue < colorList.Count; colorValue++)
        {
            if (SystemColors.WindowText == colorList[colorValue])
            {
                asmi = colorValue;
                break;
            }
        }
        // The keys are read after the swaps, so in the example above color1 is dk1 and color3 is
        // dk2; Add throws if an entry was already named color1 or color3.
        NamedColors.Add("color1", colorList[1]);
        NamedColors.Add("color3", colorList[3]);
        // Read moves past the colour scheme's closing tag so that ReadColorScheme's loop continues
        // with the next sibling.
        reader.Read();
        return colorList;

    }

}

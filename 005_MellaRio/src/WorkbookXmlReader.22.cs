/*
 * Reads parts of spreadsheet XML into workbook objects: a filter condition, the theme's colour
 * scheme and font scheme, and a list of differential formats. ReadThemeColors is the entry for
 * theme data. It hands the element to ReadColorList, which sends each colour scheme to ReadColors
 * and each font scheme to ReadFontScheme. Those methods fill the shared fields colors,
 * colorsByName, fontsByName and fontsByKey. ReadThemeColors copies the two font maps onto the
 * workbook only after that loop has finished.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class WorkbookXmlReader
{
    // Methods
    private void ReadFilterCondition(XmlReader reader, XlsAutoFilter filter)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (filter == null)
        {
            throw new ArgumentNullException("filter");
        }
        XlsAutoFilterCondition condition;
        // The attributes go into the first condition whenever the filter reports one, and into the
        // second condition otherwise.
        if (filter.HasFirstCondition)
        {
            condition = (XlsAutoFilterCondition)filter.FirstCondition;
        }
        else
        {
            condition = (XlsAutoFilterCondition)filter.SecondCondition;
        }
        // Equal is the default, so a condition with no operator attribute still gets a defined
        // operator.
        condition.ConditionOperator = FilterConditionType.Equal;
        if (reader.MoveToAttribute("operator"))
        {
            condition.ConditionOperator = this.ParseFilterCondition(reader.Value);
        }
        if (reader.MoveToAttribute("val"))
        {
            condition.String = reader.Value;
            // A val attribute is always stored as text, and the data type is set to match.
            condition.DataType = FilterDataType.String;
        }
    }

    internal List<Color> ReadThemeColors(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // Moves past the declaration, whitespace and comments to the first element, which must be
        // themeElements; any other name throws an XmlException carrying that name.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "themeElements")
        {
            throw new XmlException("themeElements");
        }
        if (reader.IsEmptyElement)
        {
            // An empty themeElements gives null and leaves the workbook's font maps unassigned.
            return null;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "themeElements")
            {
                this.colors = this.ReadColorList(reader);
            }
            reader.Skip();
        }
        // These fields are filled as a side effect of ReadColorList, so the assignment has to come
        // after the loop.
        this.workbook.MajorFonts = this.fontsByName;
        this.workbook.MinorFonts = this.fontsByKey;
        return this.colors;
    }

    internal List<Color> ReadColorList(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.IsEmptyElement)
        {
            return null;
        }
        List<Color> list = new List<Color>();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == "clrScheme")
            {
                // The colorsByName field itself is passed as the out argument, so the map
                // ReadColors creates is the one it adds to through this.colorsByName.
                list = this.ReadColors(reader, out this.colorsByName);
            }
            else if (name == "fontScheme")
            {
                this.ReadFontScheme(reader);
            }
        }
        return list;
    }

    private void ReadFontScheme(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // Steps inside the font scheme element. Only majorFont and minorFont children are read;
        // every other node is skipped.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == "majorFont")
            {
                this.ReadMajorFonts(reader, out this.fontsByName);
            }
            else if (name == "minorFont")
            {
                this.ReadMinorFonts(reader, out this.fontsByKey);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadMinorFonts(XmlReader reader, out Dictionary<string, XlsFont> fonts)
    {
        XlsFont font;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        reader.Read();
        font = null;
        // The map is keyed by child element name. A second latin, ea or cs child would make
        // Dictionary.Add throw, because the key already exists.
        fonts = new Dictionary<string, XlsFont>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == "latin")
            {
                font = this.ReadFont2(reader);
                // If ReadFont2 returns null, null is still stored under the key.
                fonts.Add("latin", font);
            }
            else if (name == "ea")
            {
                font = this.ReadFont2(reader);
                fonts.Add("ea", font);
            }
            else if (name == "cs")
            {
                font = this.ReadFont2(reader);
                fonts.Add("cs", font);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the closing tag so the caller's loop continues with the next sibling.
        reader.Read();
    }

    private void ReadMajorFonts(XmlReader reader, out Dictionary<string, XlsFont> fonts)
    {
        XlsFont font;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        reader.Read();
        font = null;
        fonts = new Dictionary<string, XlsFont>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == "latin")
            {
                font = this.ReadFont2(reader);
                fonts.Add("latin", font);
            }
            else if (name == "ea")
            {
                font = this.ReadFont2(reader);
                fonts.Add("ea", font);
            }
            else if (name == "cs")
            {
                font = this.ReadFont2(reader);
                fonts.Add("cs", font);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Creates a workbook font only when a typeface attribute is present. Without it the result is
    /// null, and the reader stays on the element.
    /// </summary>
    internal XlsFont ReadFont2(XmlReader reader)
    {
        XlsFont font = null;
        if (reader.MoveToAttribute("typeface"))
        {
            font = (XlsFont)this.workbook.CreateFont((IFont)null, false);
            font.FontName = reader.Value;
        }
        return font;
    }

    internal List<Color> ReadColors(XmlReader reader, out Dictionary<string, Color> colorMap)
    {
        List<Color> list;
        string name;
        Color color;
        int index;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // The out map stays null when the scheme element is empty, and the method then returns
        // null.
        colorMap = null;
        if (reader.IsEmptyElement)
        {
            return null;
        }
        reader.Read();
        list = new List<Color>();
        colorMap = new Dictionary<string, Color>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            name = reader.LocalName;
            // Moves from the named slot element (its local name becomes the map key) onto its
            // first child, which holds the actual colour.
            reader.Read();
            // The default applies when the child is neither srgbClr nor sysClr, or lacks the
            // expected attribute.
            color = ApplicationConstants.DefaultColor;
            if (reader.LocalName == "srgbClr")
            {
                if (reader.MoveToAttribute("val"))
                {
                    // val is parsed as hexadecimal, for example "FF0000" becomes 16711680 before
                    // conversion to a Color.
                    color = ApplicationConstants.ColorFromRgb(int.Parse(reader.Value, NumberStyles.HexNumber));
                }
                reader.Skip();
            }
            else if (reader.LocalName == "sysClr")
            {
                if (reader.MoveToAttribute("lastClr"))
                {
                    color = ApplicationConstants.ColorFromHex(reader.Value);
                }
                reader.Skip();
            }
            list.Add(color);
            // Duplicate slot names make Dictionary.Add throw.
            this.colorsByName.Add(name, color);
            reader.Skip();
        }
        // These two calls swap the first pair and the second pair. Slots A, B, C, D become B, A,
        // D, C, so at least four colours are required. With fewer, Reverse throws.
        list.Reverse(0, 2);
        list.Reverse(2, 2);
        index = 0;
        while (index < list.Count)
        {
            // ThemeIndex is set to the first position equal to SystemColors.WindowText. If no
            // colour matches, it keeps its previous value.
            if (SystemColors.WindowText == list[index])
            {
                this.ThemeIndex = index;
                break;
            }
            index++;
        }
        // After the swaps, list[1] is the original first slot and list[3] the original third.
        // Those colours are also stored under tx1 and tx2.
        this.colorsByName.Add("tx1", list[1]);
        this.colorsByName.Add("tx2", list[3]);
        reader.Read();
        return list;
    }

    public List<DifferentialFormat> ReadFormatEntries(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // The reader must already be on the indexedColors element, otherwise an XmlException names
        // the expected element.
        if (reader.LocalName != "indexedColors")
        {
            throw new XmlException("indexedColors");
        }
        List<DifferentialFormat> list = new List<DifferentialFormat>();
        reader.Read();
        // None after the read means the input ended, so an empty list is returned.
        if (reader.NodeType == XmlNodeType.None)
        {
            return list;
        }
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Each rgbColor child is parsed into one DifferentialFormat. Other nodes are skipped.
            if (reader.LocalName == "rgbColor")
            {
                list.Add(this.ReadFormatEntry(reader));
            }
            else
            {
                reader.Skip();
            }
        }
        return list;
    }

    private DifferentialFormat ReadFormatEntry(XmlReader reader)
    {
        string name;
        DifferentialFormat format;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        format = new DifferentialFormat();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            name = reader.LocalName;
            if (name == "fill")
            {
                // Each fill and font read is followed by Skip so the loop moves on to the next
                // child.
                format.SetFill(this.ReadFill(reader, false));
                reader.Skip();
            }
            else if (name == "font")
            {
                format.SetFont(this.ReadFont(reader));
                reader.Skip();
            }
            else if (name == "border")
            {
                // No Skip follows here, so the reader's position afterwards is wherever
                // ReadBordersCollection leaves it.
                format.SetBorders(this.ReadBordersCollection(reader));
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the entry's end tag before returning.
        reader.Read();
        return format;
    }
}

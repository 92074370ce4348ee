/*
 * Reads chart text and picture-tile settings from a forward-only XmlReader into chart model
 * objects. Each text reader expects the reader on its own start element and checks that element's
 * name. It then walks the child elements, skipping unknown ones, and ends past the closing tag so
 * the caller's loop resumes at the next sibling. ReadChartContent sends rich text to
 * ReadChartTextBody and string references to ReadChartTextContent. ReadChartTextBody in turn
 * handles rotation, list style and paragraphs. ReadPicTile reads only attributes and then skips
 * the whole element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ChartBorderReader
{
    /// <summary>
    /// Fills a new PicTile from the element's attributes only; attributes that are not recognized
    /// leave the tile's defaults in place.
    /// </summary>
    private static void ReadPicTile(XmlReader reader, out PicTile tile)
    {
        tile = new PicTile();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == Tags.TileOffsetX)
                {
                    // Offsets are divided by 12700, so an attribute of 25400 yields 2.0. Parsing
                    // uses invariant culture, so "1.5" is read the same whatever the thread
                    // culture.
                    tile.OffsetX = double.Parse(reader.Value, NumberFormatInfo.InvariantInfo) / 12700.0;
                }
                else if (reader.LocalName == Tags.TileOffsetY)
                {
                    tile.OffsetY = double.Parse(reader.Value, NumberFormatInfo.InvariantInfo) / 12700.0;
                }
                else if (reader.LocalName == Tags.TileScaleX)
                {
                    // Scales are divided by 1000, so 100000 becomes 100.0.
                    tile.ScaleX = double.Parse(reader.Value, NumberFormatInfo.InvariantInfo) / 1000.0;
                }
                else if (reader.LocalName == Tags.TileScaleY)
                {
                    tile.ScaleY = double.Parse(reader.Value, NumberFormatInfo.InvariantInfo) / 1000.0;
                }
                else if (reader.LocalName == Tags.TileFlip)
                {
                    switch (reader.Value)
                    {
                        case "hf":
                            tile.TileFlipMode = TileFlipMode.Horizonal;
                            break;
                        case "tl":
                            tile.TileFlipMode = TileFlipMode.Vertical;
                            break;
                        case "bx":
                            tile.TileFlipMode = TileFlipMode.Both;
                            break;
                        case "t":
                        // Any unlisted flip value, including "t", falls back to None rather than
                        // throwing.
                        default:
                            tile.TileFlipMode = TileFlipMode.None;
                            break;
                    }
                }
                else if (reader.LocalName == Tags.TileAlignment)
                {
                    string value = reader.Value;
                    int index;
                    // A missing value yields Top without consulting the table; continue moves on
                    // to the next attribute.
                    if (value == null)
                    {
                        tile.RectAlignmentType = RectAlignmentType.Top;
                        continue;
                    }
                    // The lookup table is static and shared, built on the first call and reused by
                    // later ones.
                    if (AttributeTables.PicTileAlignments == null)
                    {
                        AttributeTables.PicTileAlignments = new Dictionary<string, int>(9)
                        {
                            { "algn", 0 },
                            { "r", 1 },
                            { "hf", 2 },
                            { "t", 3 },
                            { "l", 4 },
                            { "b", 5 },
                            { "tl", 6 },
                            { "bl", 7 },
                            { "br", 8 }
                        };
                    }
                    // The string is first turned into a table index, and the index then picks the
                    // enum through the switch below. A string absent from the table yields Top.
                    if (!AttributeTables.PicTileAlignments.TryGetValue(value, out index))
                    {
                        tile.RectAlignmentType = RectAlignmentType.Top;
                        continue;
                    }
                    switch (index)
                    {
                        case 0:
                            tile.RectAlignmentType = RectAlignmentType.Bottom;
                            break;
                        case 1:
                            tile.RectAlignmentType = RectAlignmentType.BottomLeft;
                            break;
                        case 2:
                            tile.RectAlignmentType = RectAlignmentType.BottomRight;
                            break;
                        case 3:
                            tile.RectAlignmentType = RectAlignmentType.Center;
                            break;
                        case 4:
                            tile.RectAlignmentType = RectAlignmentType.Left;
                            break;
                        case 5:
                            tile.RectAlignmentType = RectAlignmentType.Right;
                            break;
                        case 6:
                            tile.RectAlignmentType = RectAlignmentType.Top;
                            break;
                        case 7:
                            tile.RectAlignmentType = RectAlignmentType.TopLeft;
                            break;
                        case 8:
                            tile.RectAlignmentType = RectAlignmentType.TopRight;
                            break;
                        default:
                            tile.RectAlignmentType = RectAlignmentType.Top;
                            break;
                    }
                }
            }
            // Returns from the attributes to the element node so that Skip below consumes the
            // whole element, children included.
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Requires the reader to be positioned on the chart text element; it throws XmlException
    /// otherwise and ArgumentNullException for a null reader or format.
    /// </summary>
    private static void ReadChartContent(XmlReader reader, ChartTextFormat textFormat, ChartParseContext context, float? fontSize)
    {
        if (reader == null)
        {
            throw new ArgumentNullException();
        }
        if (textFormat == null)
        {
            throw new ArgumentNullException();
        }
        if (reader.LocalName != Tags.ChartText)
        {
            throw new XmlException();
        }
        reader.Read();
        // Non-element nodes such as whitespace are skipped one by one until the parent's end tag
        // is reached.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string text = reader.LocalName;
            if (text == Tags.RichText)
            {
                ReadChartTextBody(reader, textFormat, context, fontSize);
            }
            else if (text == Tags.StringReference)
            {
                ReadChartTextContent(reader, textFormat);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the end tag so the caller continues after this element.
        reader.Read();
    }

    /// <summary>
    /// Reads a string reference, taking the formula child as the text and flagging the target as
    /// formula-based.
    /// </summary>
    private static void ReadChartTextContent(XmlReader reader, ChartTextFormat textFormat)
    {
        if (reader == null)
        {
            throw new ArgumentNullException();
        }
        if (textFormat == null)
        {
            throw new ArgumentNullException();
        }
        if (reader.LocalName != Tags.StringReference)
        {
            throw new XmlException();
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string text = reader.LocalName;
            if (text == Tags.Formula)
            {
                // The flag is set by runtime type. A ChartTextFormat that is neither
                // XlsChartTextArea nor XlsChartDataLabels still gets its Text, with no flag set.
                object target = textFormat;
                if (target is XlsChartTextArea)
                {
                    ((XlsChartTextArea)target).IsFormula = true;
                }
                else if (target is XlsChartDataLabels)
                {
                    ((XlsChartDataLabels)target).HasFormula = true;
                }
                // ReadElementContentAsString returns the element's text and advances past its end
                // tag, so no Skip is needed here. A second formula element would overwrite the
                // first.
                textFormat.Text = reader.ReadElementContentAsString();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Builds Text from paragraphs, and applies rotation and list style to the same object through
    /// IChartTextArea. Casting textFormat to IChartTextArea throws InvalidCastException if it does
    /// not implement that interface.
    /// </summary>
    private static void ReadChartTextBody(XmlReader reader, ChartTextFormat textFormat, ChartParseContext context, float? fontSize)
    {
        if (reader == null)
        {
            throw new ArgumentNullException();
        }
        if (textFormat == null)
        {
            throw new ArgumentNullException();
        }
        if (reader.LocalName != Tags.RichText)
        {
            throw new XmlException();
        }
        reader.Read();
        // The first paragraph adds no separator. Each later one appends '\n' before it is read, so
        // three paragraphs add two newlines.
        bool isFirstParagraph = true;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string text = reader.LocalName;
            if (text == Tags.Base)
            {
                ReadTextRotation(reader, (IChartTextArea)textFormat);
            }
            else if (text == Tags.ListStyle)
            {
                ReadTextAreaElement(reader, (IChartTextArea)textFormat);
            }
            else if (text == Tags.Paragraph)
            {
                if (isFirstParagraph)
                {
                    isFirstParagraph = false;
                }
                else
                {
                    textFormat.Text += '\n';
                }
                ReadRunElement(reader, textFormat, context, fontSize);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Sets the rotation angle from the rotation attribute when one is present, then skips the
    /// element whether or not it had one.
    /// </summary>
    private static void ReadTextRotation(XmlReader reader, IChartTextArea textArea)
    {
        if (reader == null)
        {
            throw new ArgumentNullException();
        }
        if (textArea == null)
        {
            throw new ArgumentNullException();
        }
        if (reader.LocalName != Tags.Base)
        {
            throw new XmlException();
        }
        if (reader.MoveToAttribute(Tags.Rotation))
        {
            // XmlConvert.ToInt32 throws on a non-integer value instead of ignoring it.
            int rotation = XmlConvert.ToInt32(reader.Value);
            // Values outside ±5400000 leave the existing angle unchanged. Inside that range,
            // integer division truncates toward zero: -2700000 gives -45 and 5430000 gives 90.
            if (rotation >= -5400000 && rotation <= 5400000)
            {
                textArea.TextRotationAngle = rotation / 60000;
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Checks the element name and then discards the element with its children, so list-style
    /// content never reaches the text area.
    /// </summary>
    private static void ReadTextAreaElement(XmlReader reader, IChartTextArea textArea)
    {
        if (reader == null)
        {
            throw new ArgumentNullException();
        }
        if (textArea == null)
        {
            throw new ArgumentNullException();
        }
        if (reader.LocalName != Tags.ListStyle)
        {
            throw new XmlException();
        }
        reader.Skip();
    }
}

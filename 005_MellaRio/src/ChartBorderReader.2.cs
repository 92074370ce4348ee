/*
 * Reads picture fill, tiling and stretch settings and chart text content from chart XML into fill
 * and text-area objects. Each reader method checks that it sits on the expected start element,
 * steps inside, walks the child elements until the matching end tag and leaves the reader just
 * past that element, so callers can go on reading siblings. ReadShapeFill resolves a related image
 * through the relations collection and ChartContext, then hands tile or stretch children to
 * ReadPicTile and ReadPicStretch. ReadShapeFillBody routes children to ReadTextContent or
 * ReadChartTextElement. Numeric attributes are parsed with the invariant culture and scaled down
 * before they are stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartBorderReader {
    /// <summary>
    /// Fills the given shape fill from the current element: a picture reference, a tile block or a
    /// stretch block. Tile and stretch details are stored only when the fill is an XlsShapeFill;
    /// otherwise those children are skipped.
    /// </summary>
    public static void ReadShapeFill(XmlReader reader, IShapeFill fill, RelationsCollection relations, ChartContext context) {
        XlsShapeFill xlsShapeFill = null;
        IGradientFill xlsLineFill = null;
        string name;

        // The reader and fill are required and the reader must sit on the expected start element;
        // a wrong element raises XmlException before anything is consumed.
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        if (fill == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        if (reader.LocalName != RecordTableEnumerator.b("", 1))
            throw new XmlException(RecordTableEnumerator.b("", 1));

        // Steps past the start tag so the loop sees the first child node.
        reader.Read();
        // Cast once up front; a null result means tile and stretch children are skipped rather
        // than parsed.
        xlsShapeFill = fill as XlsShapeFill;

        // Each branch must consume its whole element, through Skip or a reader method, or the loop
        // would stop advancing.
        while (reader.NodeType != XmlNodeType.EndElement) {
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            name = reader.LocalName;

            if (name == RecordTableEnumerator.b("", 1)) {
                // The image reference is an attribute looked up in the relations collection by its
                // id.
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1))) {
                    string id = reader.Value;
                    RelationEntry rl = relations[id];
                    string path = relations.ItemPath;

                    // Drops the last two path segments of the relations item path, e.g.
                    // "/xl/charts/chart1.xml" becomes "/xl/charts" and then "/xl". ItemPath must
                    // hold at least two '/' characters, or Substring receives -1 and throws.
                    int num = path.LastIndexOf('/');
                    path = path.Substring(0, num);

                    num = path.LastIndexOf('/');
                    path = path.Substring(0, num);

                    // The trimmed base path and the entry's afei() result go to ChartContext.almy,
                    // and the resulting path is used to load the image from the context.
                    path = ChartContext.almy(path, rl.afei());
                    System.Drawing.Image image = context.aloh(path);

                    fill.CustomPicture(image, RecordTableEnumerator.b("", 1));
                }

                // Returns from the attribute to the element so Skip consumes the whole child
                // element.
                reader.MoveToElement();
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 1)) {
                // Any gradient-capable fill has its Tile flag set whenever this child appears,
                // even when the tile details below are skipped.
                xlsLineFill = fill as IGradientFill;

                if (xlsLineFill != null) {
                    xlsLineFill.Tile = true;
                }

                // ReadPicTile always consumes the element, so no extra Skip is needed on this
                // branch.
                if (xlsShapeFill != null) {
                    PicTile tile = null;
                    ReadPicTile(reader, out tile);
                    xlsShapeFill.PicTile = tile;
                }
                else {
                    reader.Skip();
                }
            }
            else if (name == RecordTableEnumerator.b("", 1)) {
                if (xlsShapeFill != null) {
                    PicStretch stretch = null;
                    ReadPicStretch(reader, out stretch);
                    xlsShapeFill.PicStretch = stretch;
                }
                else {
                    reader.Skip();
                }
            }
            else {
                reader.Skip();
            }
        }

        // Consumes the parent's end tag, leaving the reader on the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Builds a PicStretch from the current element; its sides keep their defaults when the element
    /// is empty or the matching child is absent.
    /// </summary>
    private static void ReadPicStretch(XmlReader reader, out PicStretch stretch) {
        string left = null, top = null, right = null, bottom = null;

        stretch = new PicStretch();

        // An empty element has no end tag, so it is skipped here; ReadEndElement below would fail
        // on it.
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement) {
            // Moves over whitespace and comments so the name check sees the next real node.
            reader.MoveToContent();

            if (reader.NodeType == XmlNodeType.Element &&
                reader.LocalName == RecordTableEnumerator.b("", 19)) {
                left = reader.GetAttribute(RecordTableEnumerator.b("", 19));
                top = reader.GetAttribute(RecordTableEnumerator.b("", 19));
                right = reader.GetAttribute(RecordTableEnumerator.b("", 19));
                bottom = reader.GetAttribute(RecordTableEnumerator.b("", 19));
                reader.Skip();

                // Integer division truncates, e.g. "50000" gives 50 and "999" gives 0. A value
                // that is not an integer makes int.Parse throw.
                if (left != null)
                    stretch.Left = int.Parse(left, CultureInfo.InvariantCulture) / 1000;

                if (top != null)
                    stretch.Top = int.Parse(top, CultureInfo.InvariantCulture) / 1000;

                if (right != null)
                    stretch.Right = int.Parse(right, CultureInfo.InvariantCulture) / 1000;

                if (bottom != null)
                    stretch.Bottom = int.Parse(bottom, CultureInfo.InvariantCulture) / 1000;
            }
            else {
                reader.Skip();
            }
        }

        // Consumes the stretch element's end tag; this requires the reader to sit on that end tag.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads a PicTile from the attributes of the current element and then skips the whole element,
    /// children included.
    /// </summary>
    private static void ReadPicTile(XmlReader reader, out PicTile tile) {
        tile = new PicTile();

        // Attributes that are not matched are ignored; a later duplicate of a matched attribute
        // overwrites the earlier one.
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                string name = reader.LocalName;

                if (name == RecordTableEnumerator.b("", 3)) {
                    // Offsets are divided by 12700, e.g. "25400" gives 2.0.
                    tile.OffsetX = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 12700.0;
                }
                else if (name == RecordTableEnumerator.b("", 3)) {
                    tile.OffsetY = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 12700.0;
                }
                else if (name == RecordTableEnumerator.b("", 3)) {
                    // Scales are divided by 1000, e.g. "100000" gives 100.0.
                    tile.ScaleX = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 1000.0;
                }
                else if (name == RecordTableEnumerator.b("", 3)) {
                    tile.ScaleY = double.Parse(reader.Value, CultureInfo.InvariantCulture) / 1000.0;
                }
                else if (name == RecordTableEnumerator.b("", 3)) {
                    // Three flip values are recognised; any other value sets TileFlipMode.None.
                    string flip = reader.Value;

                    if (flip == RecordTableEnumerator.b("", 3))
                        tile.TileFlipMode = TileFlipMode.Horizonal;
                    else if (flip == RecordTableEnumerator.b("", 3))
                        tile.TileFlipMode = TileFlipMode.Vertical;
                    else if (flip == RecordTableEnumerator.b("", 3))
                        tile.TileFlipMode = TileFlipMode.Both;
                    else
                        tile.TileFlipMode = TileFlipMode.None;
                }
                else if (name == RecordTableEnumerator.b("", 3)) {
                    string value = reader.Value;
                    int val;

                    // A null alignment value falls back to Top, the same default used for unknown
                    // values.
                    if (value == null) {
                        tile.RectAlignmentType = RectAlignmentType.Top;
                        continue;
                    }

                    // The nine-entry lookup is built on first use and kept in LookupTables.bbwo
                    // for later calls.
                    if (LookupTables.bbwo == null) {
                        var dict = new Dictionary<string, int>(9);
                        dict.Add(RecordTableEnumerator.b("", 3), 0);
                        dict.Add(RecordTableEnumerator.b("", 3), 1);
                        dict.Add(RecordTableEnumerator.b("", 3), 2);
                        dict.Add(RecordTableEnumerator.b("", 3), 3);
                        dict.Add(RecordTableEnumerator.b("", 3), 4);
                        dict.Add(RecordTableEnumerator.b("", 3), 5);
                        dict.Add(RecordTableEnumerator.b("", 3), 6);
                        dict.Add(RecordTableEnumerator.b("", 3), 7);
                        dict.Add(RecordTableEnumerator.b("", 3), 8);
                        LookupTables.bbwo = dict;
                    }

                    // Each table index from 0 to 8 selects one alignment in the switch; the
                    // default branch also yields Top.
                    if (LookupTables.bbwo.TryGetValue(value, out val)) {
                        switch (val) {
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
                    else {
                        // Strings not found in the table fall back to Top.
                        tile.RectAlignmentType = RectAlignmentType.Top;
                    }
                }
            }

            // Returns from the last attribute to the element so the Skip below consumes the
            // element itself.
            reader.MoveToElement();
        }

        reader.Skip();
    }

    /// <summary>
    /// Parses the children of the current element into the text area, routing them to
    /// ReadTextContent, which also receives the worksheet reader and optional size, or to
    /// ReadChartTextElement.
    /// </summary>
    private static void ReadShapeFillBody(XmlReader reader, ChartTextArea2 textArea, WorksheetReader2 worksheetReader, float? size) {
        string name;

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        if (textArea == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        if (reader.LocalName != RecordTableEnumerator.b("", 9))
            throw new XmlException(RecordTableEnumerator.b("", 9));

        reader.Read();

        // Unrecognised children and non-element nodes are skipped, so only the two handled names
        // affect the text area.
        while (reader.NodeType != XmlNodeType.EndElement) {
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            name = reader.LocalName;

            if (name == RecordTableEnumerator.b("", 9)) {
                ReadTextContent(reader, textArea, worksheetReader, size);
            }
            else if (name == RecordTableEnumerator.b("", 9)) {
                ReadChartTextElement(reader, textArea);
            }
            else {
                reader.Skip();
            }
        }

        // Consumes the end tag, leaving the reader on the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Reads the text children of the current element into the text area and flags it as
    /// formula-based.
    /// </summary>
    private static void ReadChartTextElement(XmlReader reader, ChartTextArea2 textArea) {
        string name;

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        if (reader.LocalName != RecordTableEnumerator.b("", 16))
            throw new XmlException(RecordTableEnumerator.b("", 16));

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement) {
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            name = reader.LocalName;

            if (name == RecordTableEnumerator.b("", 16)) {
                // The formula flag is set only for the two runtime types checked here; any other
                // text area just receives the text.
                object target = textArea;

                if (target is XlsChartTextArea)
                    ((XlsChartTextArea)target).IsFormula = true;
                else if (target is XlsChartDataLabels)
                    ((XlsChartDataLabels)target).HasFormula = true;

                // ReadElementContentAsString consumes the child through its end tag, so the loop
                // advances without a Skip.
                textArea.Text = reader.ReadElementContentAsString();
            }
            else {
                reader.Skip();
            }
        }

        // Consumes this element's end tag before returning to ReadShapeFillBody.
        reader.Read();
    }
}

/*
 * Reads DrawingML line and picture-fill markup from a chart part into the library's border and
 * shape-fill objects, using a forward-only XmlReader. Each reader method starts positioned on its
 * own start tag and walks the direct children in a loop that ends at the first end tag. It
 * finishes just past the element it consumed, so the caller can go on to the next sibling.
 * ReadChartBorder turns an a:ln element's width, compound type, joins, arrow ends, fill and dash
 * into XlsChartBorder settings, and settles the line pattern only after every child is seen.
 * ReadShapeFill handles a:blipFill, passes a:stretch to ReadPicStretch, and loads the embedded
 * picture through the relations collection and the read context.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;


                        internal partial class ChartBorderReader
                        {
                            /// <summary>
                            /// Fills a border from an a:ln element the reader is positioned on; the
                            /// pattern decision is deferred to the end because several children
                            /// (solidFill, prstDash) feed into it.
                            /// </summary>
                            private static void ReadChartBorder(XmlReader reader, XlsChartBorder border, bool fromLnNode, ChartParseContext context)
                            {
                                if (reader == null)
                                    throw new ArgumentNullException("reader");
                                if (border == null)
                                    throw new ArgumentNullException("border");
                                if (reader.LocalName != "a:ln")
                                    throw new XmlException("Unexpected xml tag.");

                                // Preset dash name from a:prstDash; stays null when no dash child
                                // appears, so the pattern is left as plain Solid.
                                string lw = null;
                                // Alpha in thousandths of a percent, with 100000 meaning fully
                                // opaque; it is overwritten by ReadColorToTarget when a solid fill
                                // is read.
                                int alpha = 100000;
                                // Set when the line ends up visibly drawn (empty a:ln, solid fill
                                // or preset dash); only then is the pattern forced to Solid or a
                                // mapped dash.
                                bool needStop = false;
                                // Captured before MoveToAttribute, because IsEmptyElement is false
                                // while the reader sits on an attribute.
                                bool empty = reader.IsEmptyElement;

                                // Width is in EMUs, 12700 per point, rounded to two decimals:
                                // w="9525" gives 9525 / 12700 = 0.75 pt.
                                if (reader.MoveToAttribute("w"))
                                {
                                    float i = (float)Math.Round(Int32.Parse(reader.Value) / 12700d, 2);
                                    border.CustomLineWeight = i;
                                }
                                else
                                    border.Weight = ChartLineWeightType.Hairline;

                                // The compound type string (for example "sng" or "dbl") is stored
                                // as is, without validation.
                                if (reader.MoveToAttribute("cmpd"))
                                {
                                    string value = reader.Value;
                                    border.CompoundLineType = value;
                                }

                                // An empty a:ln carries no children, so the border falls back to
                                // the default colour and is still treated as a drawn solid line.
                                if (empty)
                                {
                                    needStop = true;
                                    border.UseDefaultLineColor = true;
                                }
                                else
                                {
                                    // Steps off the start tag (the reader may still be on an
                                    // attribute) to the first child node.
                                    reader.Read();

                                    while (reader.NodeType != XmlNodeType.EndElement)
                                    {
                                        // Text, whitespace and comments between children are
                                        // skipped so the switch only sees elements.
                                        if (reader.NodeType != XmlNodeType.Element)
                                        {
                                            reader.Skip();
                                            continue;
                                        }

                                        switch (reader.LocalName)
                                        {
                                            // Join elements are read with Read, which moves to the
                                            // next node; the last join seen wins.
                                            case "a:round":
                                                border.JoinType = XLSXBorderJoinType.Round;
                                                reader.Read();
                                                break;
                                            case "a:solidFill":
                                                // The colour change handler is attached only while
                                                // the colour is being read, so changes made by the
                                                // parser reach the border and later edits do not go
                                                // through this subscription.
                                                border.OColor.AfterChange += border.OnColorChanged;
                                                ReadColorToTarget(reader, context, border.OColor, out alpha);
                                                // Converts alpha to a 0..1 transparency: alpha
                                                // 100000 gives 0, alpha 25000 gives 0.75.
                                                border.Transparency = 1 - (float)alpha / 100000;
                                                border.OColor.AfterChange -= border.OnColorChanged;
                                                border.UseDefaultFormat = false;
                                                needStop = true;
                                                break;
                                            case "a:noFill":
                                                // Sets None immediately, but a later solidFill or
                                                // prstDash sets needStop and the block after the
                                                // loop replaces it with Solid.
                                                border.Pattern = ChartLinePatternType.None;
                                                reader.Read();
                                                break;
                                            case "a:tailEnd":
                                                // MoveToAttribute leaves the reader on the
                                                // attribute; Skip still skips the whole element,
                                                // because it acts on the owning element.
                                                if (reader.MoveToAttribute("type"))
                                                    border.TailEnd = reader.Value;
                                                reader.Skip();
                                                break;
                                            case "a:headEnd":
                                                if (reader.MoveToAttribute("type"))
                                                    border.HeadEnd = reader.Value;
                                                reader.Skip();
                                                break;
                                            case "a:prstDash":
                                                // ReadPresetDash advances the reader itself, so no
                                                // Read or Skip follows here.
                                                lw = ReadPresetDash(reader);
                                                needStop = true;
                                                break;
                                            case "a:custDash":
                                                // Custom dash stops are not kept; the element is
                                                // consumed whole.
                                                reader.Skip();
                                                break;
                                            case "a:gradFill":
                                                border.UseDefaultFormat = false;
                                                // The stops are applied to the border's fill and
                                                // also kept as PreservedGradient, so the original
                                                // gradient stays available alongside the converted
                                                // fill.
                                                GradientStops stops = ReadGradientStops(reader, context);
                                                ApplyGradientFill(stops, border.Fill);
                                                border.Fill.PreservedGradient = stops;
                                                border.HasLineProperties = true;
                                                break;

                                            case "a:miter":
                                                border.JoinType = XLSXBorderJoinType.Mitter;
                                                reader.Read();
                                                break;
                                            case "a:bevel":
                                                border.JoinType = XLSXBorderJoinType.Bevel;
                                                reader.Read();
                                                break;
                                            // Unknown children are consumed whole, so new or
                                            // extension elements do not stop the loop.
                                            default:
                                                reader.Skip();
                                                break;
                                        }
                                    }
                                }

                                // Solid is the baseline; a dash name overrides it only when
                                // linePatternMap has an entry keyed by the name paired with an
                                // empty string.
                                if (needStop)
                                {
                                    border.Pattern = ChartLinePatternType.Solid;

                                    if (lw != null)
                                    {
                                        // The map key is a pair, and this lookup always uses an
                                        // empty second part.
                                        KeyValuePair<string, string> p = new KeyValuePair<string, string>(lw, String.Empty);
                                        ChartLinePatternType pattern;
                                        if (linePatternMap.TryGetValue(p, out pattern))
                                        {
                                            border.Pattern = pattern;
                                        }
                                    }
                                }

                                // For an empty a:ln this moves past the element itself; otherwise
                                // it consumes the a:ln end tag where the loop stopped.
                                reader.Read();
                            }

                            /// <summary>
                            /// Reads an a:blipFill into the given fill; tile and stretch details
                            /// are kept only when the fill is an XlsShapeFill, and the tile flag
                            /// only when it is a ShapeFillTarget.
                            /// </summary>
                            public static void ReadShapeFill(XmlReader reader, IShapeFill fill, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, ChartReadContext context)
                            {
                                if (reader == null)
                                    throw new ArgumentNullException("reader");
                                if (fill == null)
                                    throw new ArgumentNullException("fill");
                                if (reader.LocalName != "a:blipFill")
                                    throw new XmlException("Unexpected xml tag.");

                                // Moves to the first child; this expects a non-empty element,
                                // because the loop runs until the next end tag.
                                reader.Read();

                                // Either cast may yield null, and each case checks the one it
                                // needs before touching it.
                                var shapeFill = fill as XlsShapeFill;

                                ShapeFillTarget slip = fill as ShapeFillTarget;

                                while (reader.NodeType != XmlNodeType.EndElement)
                                {
                                    if (reader.NodeType != XmlNodeType.Element)
                                    {
                                        reader.Skip();
                                        continue;
                                    }

                                    switch (reader.LocalName)
                                    {
                                        case "a:tile":
                                            {
                                                // The tile flag is set even when shapeFill is null
                                                // and the tile details are then skipped.
                                                if (slip != null)
                                                {
                                                    slip.Tile = true;
                                                }
                                                if (shapeFill == null)
                                                {
                                                    reader.Skip();
                                                    break;
                                                }
                                                PicTile picTile = null;
                                                ReadPicTile(reader, out picTile);
                                                shapeFill.PicTile = picTile;
                                                break;
                                            }
                                        case "a:stretch":
                                            {
                                                if (shapeFill == null)
                                                {
                                                    reader.Skip();
                                                    break;
                                                }
                                                PicStretch picStretch = null;
                                                ReadPicStretch(reader, out picStretch);
                                                shapeFill.PicStretch = picStretch;
                                                break;
                                            }
                                        case "a:blip":
                                            {
                                                // The r:embed attribute is looked up by its
                                                // relationships namespace URI, so the prefix used in
                                                // the file does not matter.
                                                if (reader.MoveToAttribute("r:embed", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
                                                {
                                                    string blipId = reader.Value;
                                                    Relation rel = relations[blipId];
                                                    // Two trailing path segments are removed before the
                                                    // relation target is combined: "a/b/c" becomes "a/b"
                                                    // and then "a". The path must contain at least two
                                                    // '/' characters, or Substring gets -1 and throws.
                                                    string slideMasterPath = relations.ItemPath;
                                                    int pos = slideMasterPath.LastIndexOf('/');
                                                    slideMasterPath = slideMasterPath.Substring(0, pos);
                                                    pos = slideMasterPath.LastIndexOf('/');
                                                    slideMasterPath = slideMasterPath.Substring(0, pos);
                                                    string path = ChartReadContext.CombinePath(slideMasterPath, rel.GetTarget());

                                                    // The picture is passed on with the mode string
                                                    // "None"; a tile or stretch read in this element
                                                    // does not change that argument.
                                                    System.Drawing.Image img = context.LoadImage(path);

                                                    fill.CustomPicture(img, "None");
                                                }
                                                // Returns from the attribute to the a:blip element
                                                // so Skip consumes the whole element, whether or not
                                                // r:embed was found.
                                                reader.MoveToElement();
                                                reader.Skip();
                                                break;
                                            }

                                        default:
                                            {
                                                reader.Skip();
                                                break;
                                            }

                                    }
                                }
                                // Consumes the a:blipFill end tag, leaving the reader on the next
                                // sibling.
                                reader.Read();
                            }

                            /// <summary>
                            /// Parses a:stretch into a new PicStretch; edges that are not given
                            /// stay at the PicStretch defaults.
                            /// </summary>
                            private static void ReadPicStretch(XmlReader reader, out PicStretch picStretch)
                            {
                                string left = null;
                                string top = null;
                                string right = null;
                                string bottom = null;

                                picStretch = new PicStretch();

                                // A self-closing a:stretch has no a:custRect, so the fresh
                                // PicStretch is returned after moving past the element.
                                if (reader.IsEmptyElement)
                                {
                                    reader.Skip();
                                    return;
                                }

                                reader.Read();

                                while (reader.NodeType != XmlNodeType.EndElement)
                                {
                                    // Skips whitespace and comments so the element check sees real
                                    // content.
                                    reader.MoveToContent();

                                    if (reader.NodeType != XmlNodeType.Element)
                                    {
                                        reader.Skip();
                                        continue;
                                    }

                                    if (reader.LocalName == "a:custRect")
                                    {
                                        // The attributes are read before Skip, because Skip moves
                                        // the reader off this element.
                                        left = reader.GetAttribute("l");
                                        top = reader.GetAttribute("t");
                                        right = reader.GetAttribute("r");
                                        bottom = reader.GetAttribute("b");
                                        reader.Skip();

                                        // Edge insets are in thousandths of a percent and integer
                                        // division truncates: l="12500" gives 12, and l="-500"
                                        // gives 0.
                                        if (left != null)
                                            picStretch.Left = Int32.Parse(left, CultureInfo.InvariantCulture) / 1000;
                                        if (top != null)
                                            picStretch.Top = Int32.Parse(top, CultureInfo.InvariantCulture) / 1000;
                                        if (right != null)
                                            picStretch.Right = Int32.Parse(right, CultureInfo.InvariantCulture) / 1000;
                                        if (bottom != null)
                                            picStretch.Bottom = Int32.Parse(bottom, CultureInfo.InvariantCulture) / 1000;
                                    }
                                    else
                                    {
                                        reader.Skip();
                                    }
                                }
                                // The loop stopped on the a:stretch end tag, which this consumes.
                                reader.ReadEndElement();
                            }
                        }

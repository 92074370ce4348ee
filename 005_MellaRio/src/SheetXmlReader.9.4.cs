/*
 * Reads row and cell records from a spreadsheet XML stream into a row object and its ParsedValue
 * helpers, using a forward-only XmlTextReader. Each reader method is entered on a start element
 * and walks its children until the matching end tag. It passes recognised children to a narrower
 * method, skips everything else, then consumes the end tag so the caller resumes on the next
 * sibling. ReadSheetBody drives a row: it applies layout and shape data as they appear and
 * collects an item value and a pair value. After the loop it applies the item, then the pair with
 * the item's style, and falls back to workbook-dependent defaults when neither produced a value.
 * The fields hold state shared with ChildParser and with the ParsedValue calls.
 */
using System.Drawing;
using System.Web;
using System.Collections;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Resources;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
    {
        /// <summary>
        /// Builder handed to every ChildParser created by ReadElement.
        /// </summary>
        private BookBuilder readContext;

        /// <summary>
        /// Passed to each ParsedValue.ᜀ call, so item and pair values resolve against the same
        /// table.
        /// </summary>
        private ReadContext stringTable;

        /// <summary>
        /// Workbook whose settings and ᝑ() result choose the row defaults, and which WriteRowLayout
        /// receives.
        /// </summary>
        private Workbook5 workbook;

        /// <summary>
        /// Hashtable shared with every ChildParser, so lookups persist across elements.
        /// </summary>
        private System.Collections.Hashtable lookupTable;

        /// <summary>
        /// Expects the reader on a non-empty start element (ReadSheetBody skips empty ones first);
        /// it reads a two-level nesting and stores each innermost text into cellData.
        /// </summary>
        private void ReadShape(System.Xml.XmlTextReader reader, ChartSeriesNode cellData)
        {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement
                    && reader.LocalName == RecordTableEnumerator.b("", 13))
                {
                    // Steps inside the matched child; the inner loop consumes up to and including
                    // that child's end tag.
                    reader.Read();
                    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();
                        if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement
                            && reader.LocalName == RecordTableEnumerator.b("", 13))
                        {
                            // ReadElementString throws if the element contains child elements, and
                            // it leaves the reader after the end tag; every later match overwrites
                            // the earlier one.
                            string s = reader.ReadElementString();
                            // When ᜑ() is non-null the text is stored directly in utn; otherwise
                            // it goes through ᜀ.
                            if (cellData.ᜑ() != null)
                            {
                                cellData.utn = s;
                            }
                            else
                            {
                                cellData.ᜀ(s);
                            }
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    reader.ReadEndElement();
                }
                else
                {
                    reader.Skip();
                }
            }
            // Consumes this element's end tag so the caller's loop continues with the next
            // sibling.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Parses one row element; fillDefaults decides how much default formatting is applied when
        /// no item or pair value was found.
        /// </summary>
        private void ReadSheetBody(System.Xml.XmlTextReader reader, sprᾄ row, bool fillDefaults)
        {
            ParsedValue pairValue;
            ParsedValue itemValue;
            bool hasPair;
            // Resets this flag first; the first matching child sets it again through ᜃ.
            row.ᜅ(false);
            pairValue = null;
            itemValue = null;
            hasPair = false;
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // MoveToContent skips whitespace and comments, but text nodes still reach here and
                // must be skipped to keep the loop moving.
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("", 19))
                {
                    // ReadAttributeValue also skips the whole element, so this branch works
                    // whether or not the element is empty.
                    string typeValue = ReadAttributeValue(reader);
                    if (typeValue == RecordTableEnumerator.b("", 19))
                    {
                        row.ᜃ(true);
                    }
                    else
                    {
                        row.ᜃ(false);
                    }
                }
                else if (reader.IsEmptyElement)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 19))
                {
                    // hasPair is recorded separately because ReadItemPair can return null when no
                    // usable child was present.
                    pairValue = ReadItemPair(reader);
                    hasPair = true;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 19))
                {
                    // If several matching children occur, only the last parsed value is kept.
                    itemValue = ReadItem(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 19))
                {
                    PageLayoutWriter layoutWriter = ReadElementData(reader);
                    if (layoutWriter != null)
                    {
                        // Applied immediately during the loop, so it runs before the item and pair
                        // values are applied after the loop.
                        layoutWriter.WriteRowLayout(workbook, row);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 19))
                {
                    this.ReadShape(reader, row.jdh());
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();

            // The item is applied before the pair so that the pair can receive the item's style.
            if (itemValue != null)
            {
                itemValue.ᜀ(row, stringTable, fillDefaults);
            }
            if (hasPair)
            {
                if (pairValue != null)
                {
                    CellStyle style = null;
                    if (itemValue != null)
                    {
                        style = itemValue.ᜆ;
                    }
                    pairValue.ᜀ(style, row, stringTable, fillDefaults);
                }
                // After a pair element, if both nvd() and nve() are still null, ᜁ receives an
                // empty string.
                if (row.nvd() == null && row.nve() == null)
                {
                    row.ᜁ("");
                }
            }
            else
            {
                // Without any pair element, ᜂ is set to true instead.
                row.ᜂ(true);
            }

            // Defaults apply only when neither value was produced, including when a pair element
            // existed but gave null.
            if (itemValue != null || pairValue != null)
            {
                return;
            }

            if (fillDefaults)
            {
                row.ᜂ(true);
                // ᜄ is set on ᜉ() only when the workbook does not report RecordKind.ᜑ.
                if (!workbook.ᜯ().ᜉ().ᜀ(RecordKind.ᜑ))
                {
                    row.ᜉ().ᜄ(true);
                }
                if (workbook.ᜯ().ᜉ().ᜀ(RecordKind.ᜌ))
                {
                    // When RecordKind.ᜌ is reported, the height follows the workbook value scaled
                    // by 1.2, e.g. lji() of 15 gives 18, and the version checks are skipped.
                    row.ᜉ().ᜁ(workbook.ᜯ().ᜉ().lji() * 1.2d);
                    return;
                }
                // On every path below the height is 18; versions 41 to 48 also get a white colour.
                int version = workbook.ᝑ();
                if (version == -1 || version == 2)
                {
                    row.ᜉ().ᜁ(18d);
                    return;
                }
                switch (version)
                {
                    case 41:
                    case 42:
                    case 43:
                    case 44:
                    case 45:
                    case 46:
                    case 47:
                    case 48:
                        row.ᜉ().ᜁ(18d);
                        row.ᜉ().ᜀ(Color.White);
                        return;
                }
                row.ᜉ().ᜁ(18d);
            }
            else
            {
                // Without fillDefaults only the white colour for versions 41 to 48 is applied;
                // height and flags are left as they are.
                switch (workbook.ᝑ())
                {
                    case 41:
                    case 42:
                    case 43:
                    case 44:
                    case 45:
                    case 46:
                    case 47:
                    case 48:
                        row.ᜉ().ᜀ(Color.White);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads one attribute from the current element and then skips the element with all its
        /// children, so the caller is left on the next sibling.
        /// </summary>
        private static string ReadAttributeValue(System.Xml.XmlTextReader reader)
        {
            string s;
            s = reader.GetAttribute(RecordTableEnumerator.b("", 12));
            reader.Skip();
            return s;
        }

        /// <summary>
        /// Hands the reader to a new ChildParser built from the shared fields, so each call starts
        /// with a fresh parser but the same shared state.
        /// </summary>
        private void ReadElement(System.Xml.XmlTextReader reader, ElementContext context)
        {
            ChildParser parser = new ChildParser(context, readContext, workbook, lookupTable);
            parser.ᜀ(reader, context.elp);
        }

        /// <summary>
        /// Returns null for an empty element or when no matching non-empty child is found;
        /// otherwise the last matching child's result is returned.
        /// </summary>
        private PageLayoutWriter ReadElementData(System.Xml.XmlTextReader reader)
        {
            PageLayoutWriter s;
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return null;
            }
            s = null;
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == System.Xml.XmlNodeType.Element
                    && reader.LocalName == RecordTableEnumerator.b("", 19)
                    && !reader.IsEmptyElement)
                {
                    s = ReadElementProperties(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            return s;
        }

        /// <summary>
        /// Uses the same parsing as the first child branch of ReadItemPair.
        /// </summary>
        private ParsedValue ReadItem(System.Xml.XmlTextReader reader)
        {
            return ReadItemAttributes(reader);
        }

        /// <summary>
        /// Collects each recognised child's attribute into a string property of a new
        /// PageLayoutWriter; properties whose child is absent keep their initial values.
        /// </summary>
        private PageLayoutWriter ReadElementProperties(System.Xml.XmlTextReader reader)
        {
            PageLayoutWriter writer = new PageLayoutWriter();
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    writer.StateKey = ReadAttributeValue(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    writer.FirstValue = ReadAttributeValue(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    writer.SecondValue = ReadAttributeValue(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    writer.ThirdValue = ReadAttributeValue(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    writer.FourthValue = ReadAttributeValue(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    writer.HeightText = ReadAttributeValue(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    writer.WidthText = ReadAttributeValue(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    writer.OffsetText = ReadAttributeValue(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    writer.SpanText = ReadAttributeValue(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            return writer;
        }

        /// <summary>
        /// Returns null when no child yields a value; with several usable children the last one
        /// wins.
        /// </summary>
        private ParsedValue ReadItemPair(System.Xml.XmlTextReader reader)
        {
            string[] values;
            ParsedValue result = null;
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.IsEmptyElement)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5))
                {
                    result = ReadItemAttributes(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 5)
                    || reader.LocalName == RecordTableEnumerator.b("", 5)
                    || reader.LocalName == RecordTableEnumerator.b("", 5))
                {
                    values = ᜋ(reader);
                    // A ParsedValue is created only when at least one of the first two entries
                    // from ᜋ is non-null.
                    if (values[0] != null || values[1] != null)
                    {
                        result = new ParsedValue();
                        result.ᜀ(values[0], values[1]);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            return result;
        }

        /// <summary>
        /// Expects a non-empty start element; the caller's empty-element check guarantees this.
        /// </summary>
        private static ParsedValue ReadItemAttributes(System.Xml.XmlTextReader reader)
        {
            ParsedValue value = new ParsedValue();
            bool isFirst;
            reader.Read();
            // Lets ReadSheetData tell the first matching child apart from the following ones.
            isFirst = true;
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Skip();
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    string angle = reader.GetAttribute(RecordTableEnumerator.b("", 17));
                    string size = reader.GetAttribute(RecordTableEnumerator.b("", 17));
                    string state = reader.GetAttribute(RecordTableEnumerator.b("", 17));
                    if (angle != null)
                    {
                        // The converted value is divided by -60000, e.g. 5400000 gives -90.
                        value.svl = ValueConverter2.ᝌ(angle) / -60000;
                    }
                    if (size != null)
                    {
                        value.ᜀ(ValueConverter2.ᝆ(size));
                    }
                    // Checked after the division, so a matching state overrides any value already
                    // stored in svl with 255.
                    if (state != null && state == RecordTableEnumerator.b("", 17))
                    {
                        value.svl = 255;
                    }
                    // All three values come from attributes, so the element and any children are
                    // skipped in one step.
                    reader.Skip();
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    ReadSheetData(reader, value, isFirst);
                    if (isFirst)
                    {
                        // Only the first matching child is read with isFirst true; every later one
                        // gets false.
                        isFirst = false;
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            return value;
        }
    }

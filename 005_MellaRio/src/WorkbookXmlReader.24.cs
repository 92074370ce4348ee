/*
 * Fills workbook model objects from the XML of a spreadsheet part: icon-set conditional formats
 * with their cfvo thresholds, data-bar and color-scale formats, and the sheet's page setup flags,
 * margins and print settings. Each method expects the reader on the start tag it handles, reads
 * that tag's attributes with MoveToAttribute, then moves the reader forward so the caller's loop
 * can carry on with the next node. ReadIconSet hands each cfvo child to ReadConditionValue, which
 * parses the threshold type through ParseConditionValueType. The static page setup readers fill
 * either the shared IPageSetupBase members or, when the object is an XlsPageSetup, its extra
 * members as well.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Interfaces;
using MellaRio;

internal partial class WorkbookXmlReader
{
    /// <summary>
    /// Reads an iconSet element's attributes and its cfvo children into the given icon set, then
    /// leaves the reader just past the element.
    /// </summary>
    private void ReadIconSet(XmlReader reader, IIconSet iconSet, IWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("aReader");
        }
        if (iconSet == null)
        {
            throw new ArgumentNullException("iconSet");
        }
        if (reader.LocalName != "iconSet")
        {
            throw new XmlException();
        }
        if (reader.MoveToAttribute("iconSet"))
        {
            // The icon set type is the position of the attribute text in a name table, so the enum
            // order has to match that table's order.
            iconSet.IconSet = (IconSetType)Array.IndexOf(EnumNameTables.ᜥ, reader.Value);
        }
        if (reader.MoveToAttribute("percent"))
        {
            iconSet.PercentileValues = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute("reverse"))
        {
            iconSet.IsReverseOrder = !XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute("showValue"))
        {
            // showValue="0" means only the icon is drawn, so the flag is stored inverted, and "0"
            // gives ShowIconOnly true.
            iconSet.ShowIconOnly = !XmlConvert.ToBoolean(reader.Value);
        }
        // Returns from the last attribute to the element so that IsEmptyElement and Read work on
        // the element itself.
        reader.MoveToElement();
        // Thresholds overwrite slots of the existing criteria list by position rather than being
        // appended, so the list must already hold at least as many entries as there are cfvo
        // children.
        IList<IConditionValue> list = iconSet.IconCriteria;
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            int idx = 0;
            // Loops until the iconSet end tag. Non-element nodes such as whitespace are stepped
            // over with Read, and unknown child elements are passed over whole with Skip.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName;
                    if ((localName = reader.LocalName) == "cfvo")
                    {
                        ConditionValue value = new ConditionValue();
                        ReadConditionValue(reader, workbook, value);
                        // The first cfvo fills slot 0, the second slot 1, and so on, in document
                        // order.
                        list[idx] = value;
                        idx++;
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Read();
                }
            }
        }
        // Moves past the end tag, or past the tag itself when it was self-closing and the loop
        // never ran.
        reader.Read();
    }

    /// <summary>
    /// Copies a cfvo element's type and val attributes into the given condition value. A missing
    /// attribute stays null and is passed on as null.
    /// </summary>
    private void ReadConditionValue(XmlReader reader, IWorkbook workbook, ConditionValue conditionValue)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("aReader");
        }
        if (workbook == null)
        {
            throw new ArgumentNullException("workbook");
        }
        if (reader.LocalName != "cfvo")
        {
            throw new XmlException();
        }
        string text = null;
        string val = null;
        if (reader.MoveToAttribute("type"))
        {
            text = reader.Value;
        }
        if (reader.MoveToAttribute("val"))
        {
            val = reader.Value;
        }
        ConditionValueType type = ParseConditionValueType(text);
        conditionValue.ᜀ(type);
        conditionValue.ᜀ(val);
    }

    private ConditionValueType ParseConditionValueType(string name)
    {
        // Uses the position of the name in a name table as the enum value, so the table order must
        // match ConditionValueType.
        return (ConditionValueType)Array.IndexOf(EnumNameTables.ᜤ, name);
    }

    /// <summary>
    /// Handles only dataBar and colorScale elements. The boolean sent with the text is true for
    /// dataBar and false for colorScale.
    /// </summary>
    private void ReadConditionalFormat(XmlReader reader, XlsConditionalFormat format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("aReader");
        }
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }
        if (reader.LocalName == "dataBar")
        {
            // Read moves onto the element's first child node, and that node's Value is the text
            // passed on.
            reader.Read();
            format.ᜀ(formulaUtil, reader.Value, true);
            reader.Skip();
            reader.Skip();
        }
        // This check runs after the dataBar branch too, so if the reader ends up on a colorScale
        // element after the two Skip calls, that element is read in the same call.
        if (reader.LocalName == "colorScale")
        {
            reader.Read();
            format.ᜀ(formulaUtil, reader.Value, false);
            reader.Skip();
            reader.Skip();
        }
    }

    /// <summary>
    /// Reads pageSetUpPr's boolean flags and then advances the reader one node.
    /// </summary>
    internal static void ReadPageSetup(XmlReader reader, IPageSetupBase pageSetup)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("AReader");
        }
        if (pageSetup == null)
        {
            throw new ArgumentNullException("AReader");
        }
        if (reader.LocalName != "pageSetUpPr")
        {
            throw new XmlException("not a SheetNamesContainer tag");
        }
        XlsPageSetup xlsPageSetup = pageSetup as XlsPageSetup;
        if (xlsPageSetup != null)
        {
            // Each flag uses MoveToAttribute && value, so a missing attribute sets the flag to
            // false instead of leaving the earlier value.
            xlsPageSetup.IsPrintGridlines = (reader.MoveToAttribute("gridLines") && XmlConvert.ToBoolean(reader.Value));
            xlsPageSetup.IsPrintGridlines = (reader.MoveToAttribute("gridLinesSet") && XmlConvert.ToBoolean(reader.Value));
            xlsPageSetup.IsPrintHeadings = (reader.MoveToAttribute("headings") && XmlConvert.ToBoolean(reader.Value));
        }
        pageSetup.CenterHorizontally = (reader.MoveToAttribute("horizontalCentered") && XmlConvert.ToBoolean(reader.Value));
        pageSetup.CenterVertically = (reader.MoveToAttribute("verticalCentered") && XmlConvert.ToBoolean(reader.Value));
        reader.Read();
    }

    /// <summary>
    /// The element and attribute names come from the names object, so one routine can read margin
    /// tags that spell their attribute names differently. Values are parsed with XmlConvert, which
    /// is culture-independent and throws FormatException on bad text.
    /// </summary>
    internal static void ReadPageSetupMargins(XmlReader reader, IPageSetupBase pageSetup, PageSetupAttributeNames names)
    {
        IPageSetupBase aPageSetup = pageSetup;
        if (reader == null)
        {
            throw new ArgumentNullException("AReader");
        }
        if (aPageSetup == null)
        {
            throw new ArgumentNullException("AReader");
        }
        if (reader.LocalName != names.ᜀ())
        {
            throw new XmlException("not a Margin tag");
        }
        if (reader.MoveToAttribute(names.ᜁ()))
        {
            aPageSetup.LeftMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(names.ᜂ()))
        {
            aPageSetup.RightMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(names.ᜃ()))
        {
            aPageSetup.TopMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(names.ᜄ()))
        {
            aPageSetup.BottomMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(names.ᜅ()))
        {
            aPageSetup.HeaderMarginInch = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(names.ᜆ()))
        {
            aPageSetup.FooterMarginInch = XmlConvert.ToDouble(reader.Value);
        }
        // Goes back to the element so that Skip passes over the whole margins element, children
        // included.
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Reads a pageSetup element's attributes. Paper size and zoom fall back to Letter and 100 when
    /// they are absent, and every other member is left as it was.
    /// </summary>
    internal static void ReadPageSetupBase(XmlReader reader, XlsPageSetupBase pageSetup)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("AReader");
        }
        if (pageSetup == null)
        {
            throw new ArgumentNullException("AReader");
        }
        if (reader.LocalName != "pageSetup")
        {
            throw new XmlException("not a PageSetup tag");
        }
        if (reader.MoveToAttribute("paperSize"))
        {
            pageSetup.PaperSize = (PaperSizeType)XmlConvert.ToInt32(reader.Value);
        }
        else
        {
            pageSetup.PaperSize = PaperSizeType.PaperLetter;
        }
        if (reader.MoveToAttribute("scale"))
        {
            // Clamps the scale to the range 10 to 400: for example, 500 becomes 400, 5 becomes 10,
            // and 85 stays 85.
            int printScale = XmlConvert.ToInt32(reader.Value);
            printScale = (printScale > 400) ? 400 : printScale;
            printScale = (printScale < 10) ? 10 : printScale;
            pageSetup.Zoom = printScale;
        }
        else
        {
            pageSetup.Zoom = 100;
        }
        if (reader.MoveToAttribute("firstPageNumber"))
        {
            pageSetup.FirstPageNumber = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute("fitToWidth"))
        {
            pageSetup.FitToPagesWide = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute("fitToHeight"))
        {
            pageSetup.FitToPagesTall = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute("pageOrder"))
        {
            // Enum.Parse matches member names with case ignored and throws ArgumentException for a
            // name that matches no member.
            pageSetup.Order = (OrderType)Enum.Parse(typeof(OrderType), reader.Value, true);
        }
        if (reader.MoveToAttribute("orientation"))
        {
            pageSetup.Orientation = (PageOrientationType)Enum.Parse(typeof(PageOrientationType), reader.Value, true);
        }
        if (reader.MoveToAttribute("blackAndWhite"))
        {
            pageSetup.BlackAndWhite = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute("draft"))
        {
            pageSetup.Draft = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute("cellComments"))
        {
            pageSetup.PrintComments = ParsePrintComments(reader.Value);
        }
        if (reader.MoveToAttribute("useFirstPageNumber"))
        {
            // useFirstPageNumber="1" means the given first page number is used, so
            // AutoFirstPageNumber is stored as its negation.
            pageSetup.AutoFirstPageNumber = !XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute("errors"))
        {
            pageSetup.PrintErrors = ParsePrintErrors(reader.Value);
        }
        if (reader.MoveToAttribute("horizontalDpi"))
        {
            pageSetup.HResolution = ParseIntValue(reader.Value);
        }
        if (reader.MoveToAttribute("verticalDpi"))
        {
            pageSetup.VResolution = ParseIntValue(reader.Value);
        }
        if (reader.MoveToAttribute("copies"))
        {
            pageSetup.Copies = XmlConvert.ToInt32(reader.Value);
        }
        XlsPageSetup xlsPageSetup = pageSetup as XlsPageSetup;
        // Only the XlsPageSetup subtype stores the relationship id, and the attribute is found by
        // its qualified name "r:id".
        if (xlsPageSetup != null && reader.MoveToAttribute("r:id"))
        {
            xlsPageSetup.RelationId = reader.Value;
        }
        // Returns to the element so that Skip moves the reader past all of pageSetup.
        reader.MoveToElement();
        reader.Skip();
    }
}

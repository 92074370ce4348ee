/*
 * Reads spreadsheet XML elements into workbook model objects: conditional-format rules and their
 * formulas, print options, page margins and page setup. Each method is handed a reader already
 * positioned on the element's start tag, checks the element name, copies attributes onto the
 * target object and then advances the reader. Attribute reads use MoveToAttribute, which leaves
 * the reader on an attribute, so several methods call MoveToElement before Skip to move past the
 * whole element.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Stores the rule's type, its dxfId string and a false flag when id is "0" on conditionValue.
    /// Only rules read with the "xm" prefix go further: for Min, Max, autoMin and autoMax the
    /// element is skipped whole, and for other types each child formula element's text is stored.
    /// </summary>
    private void ReadConditionValue (XmlReader reader, IWorkbook workbook, ConditionValue conditionValue)
    {
        string typeName = null;
        string xf = null;
        string fid = null;

        if (reader == null)
            throw new System.ArgumentNullException ("reader");

        if (workbook == null)
            throw new System.ArgumentNullException ("workbook");

        // The reader must sit on a cfRule element; any other element name is rejected before
        // attributes are read.
        if (reader.LocalName != "cfRule")
            throw new XmlException ();

        if (reader.MoveToAttribute ("type"))
        {
            typeName = reader.Value;
        }

        if (reader.MoveToAttribute ("dxfId"))
        {
            xf = reader.Value;
        }

        if (reader.MoveToAttribute ("id"))
        {
            fid = reader.Value;
        }

        // A missing type attribute leaves typeName null, which is then looked up like any other
        // name.
        var conditionValueType = ParseConditionValueType (typeName);

        conditionValue.SetValue (conditionValueType);
        conditionValue.SetValue (xf);

        // Only the exact string "0" sets the flag; a missing id or any other value leaves it as it
        // was.
        if (fid == "0")
            conditionValue.SetValue (false);

        if (reader.Prefix != "xm")
            return;

        ConditionValueType currentType = conditionValue.GetValueType ();
        if (currentType == ConditionValueType.Min || currentType == ConditionValueType.Max || currentType == ConditionValueType.autoMax || currentType == ConditionValueType.autoMin)
        {
            if (reader.GetAttribute ("priority") != null)
                conditionValue.SetValue (ParseConditionValueType (reader.GetAttribute ("priority")));

            reader.Skip ();
            return;
        }

        // Read steps off the start tag so the loop visits the children; it stops at the parent's
        // end tag.
        reader.Read ();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace and comments so the name test sees an element.
            reader.MoveToContent ();

            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "formula")
                conditionValue.SetValue (reader.ReadElementContentAsString ());
            else
                reader.Skip ();
        }

        reader.ReadEndElement ();
    }

    private ConditionValueType ParseConditionValueType (string name)
    {
        // The value is the name's index in ValueTypeNames cast to the enum; a name not in the
        // array, including null, gives IndexOf -1.
        return (ConditionValueType)System.Array.IndexOf<string> (ConditionTypeNames.ValueTypeNames, name);
    }

    private void ReadConditionFormulas (System.Xml.XmlReader reader, XlsConditionalFormat format)
    {
        if (reader == null)
            throw new System.ArgumentNullException("reader");

        if (format == null)
            throw new System.ArgumentNullException("format");

        // The two tests run in sequence, so after the first block moves the reader, the second
        // applies to whatever node it then sits on.
        if (reader.LocalName == "extLst" || reader.LocalName == "X14:cfRule")
        {
            // Read moves to the element's first child node, whose Value becomes the formula text,
            // read with true here and false in the second block.
            reader.Read();
            format.SetFormula(this.aslo, reader.Value, true);
            reader.Skip();
            reader.Skip();
        }

        if (reader.LocalName == "ext" || reader.LocalName == "X14:conditionalFormattings")
        {
            reader.Read();
            format.SetFormula(this.aslo, reader.Value, false);
            reader.Skip();
            reader.Skip();
        }
    }

    internal static void ReadPrintOptions (System.Xml.XmlReader reader, IPageSetupBase setup)
    {
        if (reader == null)
            throw new System.ArgumentNullException("reader");

        if (setup == null)
            throw new System.ArgumentNullException("setup");

        if (reader.LocalName != "pageSetup")
            throw new System.Xml.XmlException("Local Name");

        // Gridline and heading flags exist only on XlsPageSetup; other setups get just the
        // centering values.
        XlsPageSetup pageSetup = setup as XlsPageSetup;

        if (pageSetup != null)
        {
            pageSetup.IsPrintGridlines = reader.MoveToAttribute("gridLines") ? System.Xml.XmlConvert.ToBoolean(reader.Value) : false;
            pageSetup.IsPrintGridlines = reader.MoveToAttribute("gridLinesSet") ? System.Xml.XmlConvert.ToBoolean(reader.Value) : false;
            pageSetup.IsPrintHeadings = reader.MoveToAttribute("headings") ? System.Xml.XmlConvert.ToBoolean(reader.Value) : false;
        }

        // Each flag falls back to false when its attribute is absent, so earlier values are not
        // kept.
        setup.CenterHorizontally = reader.MoveToAttribute("horizontalCentered") ? System.Xml.XmlConvert.ToBoolean(reader.Value) : false;
        setup.CenterVertically = reader.MoveToAttribute("verticalCentered") ? System.Xml.XmlConvert.ToBoolean(reader.Value) : false;
        // Read advances a single node past the start tag rather than skipping the element.
        reader.Read();
    }

    internal static void ReadPageMargins (System.Xml.XmlReader reader, IPageSetupBase setup, IPageSetupWriter writer)
    {
        if (reader != null)
        {
            IPageSetupBase pageSetupBase = setup;

            if (pageSetupBase == null)
                throw new System.ArgumentNullException("setup");

            // Element and attribute names come from writer, so one method serves every margin
            // element that writer describes.
            if (reader.LocalName != writer.GetElementName())
                throw new System.Xml.XmlException("Local Name");

            if (reader.MoveToAttribute(writer.GetLeftAttribute()))
                pageSetupBase.LeftMargin = System.Xml.XmlConvert.ToDouble (reader.Value);

            if (reader.MoveToAttribute(writer.GetRightAttribute()))
                pageSetupBase.RightMargin = System.Xml.XmlConvert.ToDouble (reader.Value);

            if (reader.MoveToAttribute(writer.GetTopAttribute()))
                pageSetupBase.TopMargin = System.Xml.XmlConvert.ToDouble (reader.Value);

            if (reader.MoveToAttribute(writer.GetBottomAttribute()))
                pageSetupBase.BottomMargin = System.Xml.XmlConvert.ToDouble (reader.Value);

            if (reader.MoveToAttribute(writer.GetHeaderAttribute()))
                pageSetupBase.HeaderMarginInch = System.Xml.XmlConvert.ToDouble (reader.Value);

            if (reader.MoveToAttribute(writer.GetFooterAttribute()))
                pageSetupBase.FooterMarginInch = System.Xml.XmlConvert.ToDouble (reader.Value);

            // MoveToElement returns from the last attribute to the element so Skip passes over the
            // element and any children.
            reader.MoveToElement();
            reader.Skip();
        }
        else
            throw new System.ArgumentNullException("reader");
    }

    internal static void ReadPageSetup (System.Xml.XmlReader reader, XlsPageSetupBase setup)
    {
        if (reader == null)
            throw new System.ArgumentNullException("reader");

        if (setup == null)
            throw new System.ArgumentNullException("setup");

        if (reader.LocalName != "pageSetup")
            throw new System.Xml.XmlException("Local Name");

        if (reader.MoveToAttribute("paperSize"))
            setup.PaperSize = (PaperSizeType)(System.Xml.XmlConvert.ToInt32(reader.Value));
        else
            setup.PaperSize = PaperSizeType.PaperLetter;

        if (reader.MoveToAttribute("scale"))
        {
            int num = System.Xml.XmlConvert.ToInt32(reader.Value);

            // Scale is clamped to 10–400: 5 gives 10, 250 stays 250, 500 gives 400, and no
            // attribute gives 100.
            if (num > 400)
                setup.Zoom = 400;
            else if (num >= 10)
                setup.Zoom = num;
            else
                setup.Zoom = 10;
        }
        else
            setup.Zoom = 100;

        if (reader.MoveToAttribute("useFirstPageNumber"))
            setup.AutoFirstPageNumber = !System.Xml.XmlConvert.ToBoolean(reader.Value);

        // If useFirstPageNumber is absent, this test uses whatever AutoFirstPageNumber the setup
        // already held.
        if (!setup.AutoFirstPageNumber && reader.MoveToAttribute("firstPageNumber"))
            setup.FirstPageNumber = System.Xml.XmlConvert.ToInt32(reader.Value);

        if (reader.MoveToAttribute("fitToWidth"))
            setup.FitToPagesWide = System.Xml.XmlConvert.ToInt32(reader.Value);

        if (reader.MoveToAttribute("fitToHeight"))
            setup.FitToPagesTall = System.Xml.XmlConvert.ToInt32(reader.Value);

        if (reader.MoveToAttribute("pageOrder"))
            setup.Order = (OrderType) System.Enum.Parse (typeof (OrderType), reader.Value, true);

        // An orientation of "default", in any case, leaves Orientation unchanged.
        if (reader.MoveToAttribute("orientation") && reader.Value.ToLower() != "default")
            setup.Orientation = (MellaRio.PageOrientationType) System.Enum.Parse (typeof (PageOrientationType), reader.Value, true);

        if (reader.MoveToAttribute("blackAndWhite"))
            setup.BlackAndWhite = System.Xml.XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute("draft"))
            setup.Draft = System.Xml.XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute("cellComments"))
            setup.PrintComments = ParsePrintComments (reader.Value);

        if (reader.MoveToAttribute("errors"))
            setup.PrintErrors = ParsePrintErrors (reader.Value);

        if (reader.MoveToAttribute("horizontalDpi"))
            setup.HResolution = ParseResolution(reader.Value);

        if (reader.MoveToAttribute("verticalDpi"))
            setup.VResolution = ParseResolution(reader.Value);

        if (reader.MoveToAttribute("copies"))
            setup.Copies = System.Xml.XmlConvert.ToInt32(reader.Value);

        // Only an XlsPageSetup receives a relation id.
        XlsPageSetup pageSetup = setup as XlsPageSetup;

        if (pageSetup != null && reader.MoveToAttribute("r", "id"))
            pageSetup.RelationId = reader.Value;

        reader.MoveToElement();
        reader.Skip();
    }
}

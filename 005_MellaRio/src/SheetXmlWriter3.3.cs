/*
 * Writes one drawing object into the XML document as a qualified element under the document root,
 * using settings read from the object passed in. The object's kind decides which values are
 * written, and the line settings flag decides more of them. Its fill, line and size settings
 * become attributes. Its anchor, row and column become text in a client-data child in the
 * CellNamespace namespace. The helper methods return null when a value does not apply, and callers
 * test for that null before adding the attribute. Child elements are appended in call order, so
 * changing the order of the steps changes the element order in the output.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter3
{
    private void WriteWorkbookStyles(CellValue4 A_0)
    {
        // The same object is cast to DrawingShape for every helper, so it must be a DrawingShape
        // at run time or the casts throw.
        File2 style = A_0.tjt();
        XmlElement xmlElement1 = this.AddQualifiedElement(document.DocumentElement, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), CreatorName);
        string name = GetEncodedSheetName((DrawingShape)style);
        // For a Picture that has no anchor name and no 50048 property, GetEncodedSheetName returns
        // null, so this attribute is left out.
        if (name != null)
        {
            this.AddAttribute(xmlElement1, RecordTableEnumerator.b("", 12), name);
        }
        // GetFontColorText returns null for ListBox and ScrollBar, and that null is passed on to
        // AddAttribute unchanged.
        string neverBlank = GetFontColorText((DrawingShape)style);
        // This is null whenever adhr() is false, but it is only used inside the adhr() branch
        // below, where it is never null.
        string fontColorString = GetNumberFormatText((DrawingShape)style);
        this.AddAttribute(xmlElement1, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        this.AddAttribute(xmlElement1, RecordTableEnumerator.b("", 12), this.BuildSizeString((DrawingShape)style));
        this.AddAttribute(xmlElement1, RecordTableEnumerator.b("", 12), neverBlank);
        // The adhr() flag from ftm() controls two places: these two attributes, and the extra
        // child element added after WriteCellStyle.
        if (style.ftm().adhr())
        {
            this.AddAttribute(xmlElement1, RecordTableEnumerator.b("", 12), fontColorString);
            // The adia() value is joined to a fixed suffix, so the attribute is the number
            // followed by that suffix.
            this.AddAttribute(xmlElement1, RecordTableEnumerator.b("", 12), style.ftm().adia() + RecordTableEnumerator.b("", 12));
        }
        this.AddQualifiedAttribute(xmlElement1, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), asfy, RecordTableEnumerator.b("", 12));
        // This runs after the root attributes are added, so any fill child it creates comes before
        // the elements appended below.
        this.WriteCellStyle(xmlElement1, (DrawingShape)style);
        if (style.ftm().adhr())
        {
            XmlElement xmlElement2 = this.AddQualifiedElement(xmlElement1, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), CreatorName);
            this.AddAttribute(xmlElement2, RecordTableEnumerator.b("", 12), CodeTranslator.FormatPatternType(style.ftm().adhw()));
            this.AddAttribute(xmlElement2, RecordTableEnumerator.b("", 12), CodeTranslator.PatternTypeToString(style.ftm().adhs()));
        }
        XmlElement xmlElement3 = this.AddQualifiedElement(xmlElement1, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), CreatorName);
        this.AddAttribute(xmlElement3, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        this.AddAttribute(xmlElement3, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        this.AddAttribute(xmlElement3, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        this.AddAttribute(xmlElement3, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        this.AddQualifiedElement(xmlElement1, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), CreatorName);
        this.AddQualifiedAttribute(xmlElement1, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), asfy, RecordTableEnumerator.b("", 12));
        XmlElement xmlElement4 = this.AddQualifiedElement(xmlElement1, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), CreatorName);
        string text1 = RecordTableEnumerator.b("", 12);
        // The base text gets a fixed extra part only when fts().awwr() is true; otherwise the base
        // string is written as it is.
        if (style.fts().awwr())
        {
            text1 += RecordTableEnumerator.b("", 12);
        }
        this.AddAttribute(xmlElement4, RecordTableEnumerator.b("", 12), text1);
        XmlElement xmlElement5 = this.AddChildElement(xmlElement4, RecordTableEnumerator.b("", 12));
        this.AddAttribute(xmlElement5, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        XmlElement clientData = this.AddQualifiedElement(xmlElement1, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), CellNamespace);
        this.AddAttribute(clientData, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        XmlElement anchor = this.AddQualifiedElement(clientData, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), CellNamespace);
        // The anchor text comes from BuildAnchorString, while the row and column below come from
        // tju() and tjw(), each passed through GetAltLabel.
        XmlHelper2.bayz(anchor, BuildAnchorString((DrawingShape)style));
        XmlElement row = this.AddQualifiedElement(clientData, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), CellNamespace);
        XmlHelper2.bayz(row, CodeTranslator.GetAltLabel(A_0.tju()));
        XmlElement column = this.AddQualifiedElement(clientData, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), CellNamespace);
        XmlHelper2.bayz(column, CodeTranslator.GetAltLabel(A_0.tjw()));
    }

    /// <summary>
    /// Returns null when adhr() is false, so callers can tell that no line color applies. Otherwise
    /// it returns a fixed prefix followed by the hex form of adhu() with the alpha left out.
    /// </summary>
    private string GetNumberFormatText(DrawingShape xf)
    {
        if (!xf.ftm().adhr())
        {
            return null;
        }
        return RecordTableEnumerator.b("", 12) + CodeTranslator.ColorToHexWithoutAlpha(xf.ftm().adhu());
    }

    /// <summary>
    /// ListBox and ScrollBar give null. A SolidColor fill gives the prefix plus the color in hex
    /// without alpha, or the prefix alone when the color is empty. Any other fill gives a fixed
    /// string.
    /// </summary>
    private string GetFontColorText(DrawingShape xf)
    {
        NodeKind fill = xf.GetAlignment();
        if (fill == NodeKind.ListBox || fill == NodeKind.ScrollBar)
        {
            return null;
        }
        if (xf.ftr().bbfa() == BitFormat.SolidColor)
        {
            Color color = xf.ftr().bbfh().auhz();
            if (color.IsEmpty)
            {
                return RecordTableEnumerator.b("", 1);
            }
            return RecordTableEnumerator.b("", 1) + CodeTranslator.ColorToHexWithoutAlpha(color);
        }
        if (fill == NodeKind.Button)
        {
            return RecordTableEnumerator.b("", 1);
        }
        return RecordTableEnumerator.b("", 1);
    }

    /// <summary>
    /// The name is chosen in order: first the anchor's anle, then a non-empty 50048 property, which
    /// replaces it. If the kind is not Picture and no name has been found yet, ftg() is used
    /// instead.
    /// </summary>
    private string GetEncodedSheetName(DrawingShape xf)
    {
        string b = null;
        if (xf.Anchor != null)
        {
            b = xf.Anchor.anle;
        }
        string firstAvailableName = xf.Commands().awxz().baom(50048);
        // An empty string counts as missing here, so it does not replace the anchor name.
        if (firstAvailableName != null && firstAvailableName != "")
        {
            b = firstAvailableName;
        }
        if (xf.GetAlignment() != NodeKind.Picture && b == null)
        {
            b = xf.ftg();
        }
        // EncodeName escapes characters that are not valid in XML names; for example, a space
        // becomes _x0020_. A null name stays null.
        return XmlConvert.EncodeName(b);
    }

    private string GetEncodedCellName(DrawingShape xf)
    {
        // Returns null when there is no anchor. Otherwise it returns the anchor's anlf, encoded as
        // an XML name.
        return xf.Anchor != null ? XmlConvert.EncodeName(xf.Anchor.anlf) : null;
    }

    /// <summary>
    /// Adds at most one fill child under the given element, shaped by the object's kind. Picture,
    /// Comment and Button each return early with their own attributes. Other kinds share the
    /// generic path at the end.
    /// </summary>
    private void WriteCellStyle(XmlElement border, DrawingShape xf)
    {
        // This is null when krd finds nothing for the object. The qualified attribute and the
        // paired attribute further down are written only when it is not null.
        string borderString = asft.ExternalRelationships.krd(xf);
        NodeKind fill = xf.GetAlignment();
        if (fill == NodeKind.Picture)
        {
            XmlElement imageElement = this.AddQualifiedElement(border, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), CreatorName);
            if (borderString != null)
            {
                this.AddQualifiedAttribute(imageElement, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), asfy, borderString);
            }
            this.AddAttribute(imageElement, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            if (borderString != null)
            {
                this.AddAttribute(imageElement, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            }
            return;
        }
        if (fill == NodeKind.Comment)
        {
            XmlElement commentFill = this.AddQualifiedElement(border, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), CreatorName);
            if (borderString != null)
            {
                this.AddQualifiedAttribute(commentFill, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), asfy, borderString);
            }
            // The obx() attribute is written only when obx() is not 1. For example, 0.5 is written
            // through FormatNumber, while 1 is left out.
            if (xf.ftn().obx() != 1d)
            {
                this.AddAttribute(commentFill, RecordTableEnumerator.b("", 10), CodeTranslator.FormatNumber(xf.ftn().obx()));
            }
            this.AddAttribute(commentFill, RecordTableEnumerator.b("", 10), GetFontColorText(xf));
            if (borderString != null)
            {
                this.AddAttribute(commentFill, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            }
            return;
        }
        if (fill == NodeKind.Button)
        {
            XmlElement buttonFill = this.AddQualifiedElement(border, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), CreatorName);
            this.AddAttribute(buttonFill, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            this.AddQualifiedAttribute(buttonFill, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), asfy, RecordTableEnumerator.b("", 10));
            return;
        }
        // For other kinds, when there is no reference and obx() is 1, there is nothing to write,
        // so the method returns and no empty fill element is created.
        if (borderString == null && xf.ftn().obx() == 1d)
        {
            return;
        }
        XmlElement shapeFill = this.AddQualifiedElement(border, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), CreatorName);
        if (borderString != null)
        {
            this.AddQualifiedAttribute(shapeFill, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), asfy, borderString);
        }
        if (xf.ftn().obx() != 1d)
        {
            this.AddAttribute(shapeFill, RecordTableEnumerator.b("", 10), CodeTranslator.FormatNumber(xf.ftn().obx()));
        }
        if (borderString != null)
        {
            this.AddAttribute(shapeFill, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
    }
}

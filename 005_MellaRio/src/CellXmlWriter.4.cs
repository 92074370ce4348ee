/*
 * Builds one XML element under the document root for an attachment part's shape and fills it in a
 * single top-down pass. The shape's name, reference name, footer text, property handle, size,
 * color and margins become attributes. Margin, style and anchor data become child elements. The
 * order of the calls fixes the order of the attributes and children in the output.
 */
using System.Xml;

internal partial class CellXmlWriter
{
    private void WriteCell(AttachmentPart part)
    {
        ChartShape shape = part.ahnz;
        XmlElement xmlElement = this.AddQualifiedElement(asez.DocumentElement, "", "", classAttribute);
        string text = GetEncodedName(shape);
        if (text != null)
        {
            this.AddAttribute(xmlElement, "", text);
        }
        // A reference name takes priority. Without one, part.ahoa is written as a plain attribute
        // when there is no name, or as a qualified attribute when ValueFormatter.anit gives
        // different results for the name and for ahoa.
        string text2 = GetEncodedRefName(shape);
        if (text2 != null)
        {
            this.AddQualifiedAttribute(xmlElement, "", "", asfd, text2);
        }
        else if (text == null)
        {
            this.AddAttribute(xmlElement, "", "" + part.ahoa);
        }
        else if (ValueFormatter.anit(text) != ValueFormatter.anit(part.ahoa))
        {
            this.AddQualifiedAttribute(xmlElement, "", "", asfd, "" + part.ahoa);
        }
        this.AddAttribute(xmlElement, "", "");

        string text3 = shape.get_FooterText();
        if (text3 != null && text3 != "")
        {
            this.AddAttribute(xmlElement, "", text3);
        }
        CellBlock cellBlock = shape.GetPropertyHandle();
        if (cellBlock != null)
        {
            this.AddAttribute(xmlElement, "", cellBlock.axbb());
        }

        this.AddAttribute(xmlElement, "", this.BuildSizeString(shape));

        this.AddAttribute(xmlElement, "", "");

        this.AddAttribute(xmlElement, "", GetColorName(shape));

        // The same adgw() test also gates the margin child element further down, so the margin
        // attributes and that child appear together or not at all.
        if (shape.get_Margins().adgw())
        {
            this.AddAttribute(xmlElement, "", "");
            this.AddAttribute(xmlElement, "", GetFormulaText(shape));
            // The checks run left to right, so a null workbook or a null ankt stops the test
            // before kpw is called.
            if (shape.OwningWorkbook != null && shape.OwningWorkbook.ankt != null && shape.OwningWorkbook.ankt.kpw(CellFlags.EnableFormatConditionsCalculation))
            {
                this.AddAttribute(xmlElement, "", shape.get_Margins().adhf() + "");
            }
        }

        this.AddQualifiedAttribute(xmlElement, "", "", asfd, "");
        XmlElement xmlElement2 = this.AddQualifiedElement(xmlElement, "", "", classAttribute);
        this.AddAttribute(xmlElement2, "", "");
        if (shape.get_Margins().adgw())
        {
            XmlElement xmlElement3 = this.AddQualifiedElement(xmlElement, "", "", classAttribute);
            this.AddAttribute(xmlElement3, "", ValueFormatter.angb(shape.get_Margins().adhb()));
            this.AddAttribute(xmlElement3, "", ValueFormatter.angc(shape.get_Margins().adgx()));
        }

        if (part.ahod != null)
        {
            XmlElement xmlElement4 = this.AddQualifiedElement(xmlElement, "", "", classAttribute);
            this.AddQualifiedAttribute(xmlElement4, "", "", asfd, part.ahod);
            this.AddQualifiedAttribute(xmlElement4, "", "", asfd, "");
            // Each of the four style values is written only when it is nonzero. It is scaled by
            // 65536 and cast to int, which truncates toward zero: 0.5 gives 32768 and 1.25 gives
            // 81920.
            double num = shape.get_Styles().fpu();
            if (num != 0.0)
            {
                this.AddQualifiedAttribute(xmlElement4, "", "", asfd, (int)(num * 65536.0) + "");
            }
            num = shape.get_Styles().fpw();
            if (num != 0.0)
            {
                this.AddQualifiedAttribute(xmlElement4, "", "", asfd, (int)(num * 65536.0) + "");
            }
            num = shape.get_Styles().fpy();
            if (num != 0.0)
            {
                this.AddQualifiedAttribute(xmlElement4, "", "", asfd, (int)(num * 65536.0) + "");
            }
            num = shape.get_Styles().fpz();
            if (num != 0.0)
            {
                this.AddQualifiedAttribute(xmlElement4, "", "", asfd, (int)(num * 65536.0) + "");
            }
        }

        // The appended child lands after the margin and style children and before the asfe block.
        this.AppendChildElement(xmlElement, shape);
        XmlElement xmlElement5 = this.AddQualifiedElement(xmlElement, "", "", asfe);
        this.AddAttribute(xmlElement5, "", "");
        // A TwoCell anchor gets this child plus the next one, a OneCell anchor gets only the next
        // one, and any other mode gets neither before the position child.
        if (shape.Mode() == AnchorKind2.TwoCell)
        {
            this.AddQualifiedElement(xmlElement5, "", "", asfe);
        }
        if (shape.Mode() == AnchorKind2.TwoCell || shape.Mode() == AnchorKind2.OneCell)
        {
            this.AddQualifiedElement(xmlElement5, "", "", asfe);
        }
        XmlElement xmlElement6 = this.AddQualifiedElement(xmlElement5, "", "", asfe);
        XmlNodeHelper.baye(xmlElement6, BuildPositionString(shape));
        if (shape.get_Name() != null)
        {
            XmlElement xmlElement7 = this.AddQualifiedElement(xmlElement5, "", "", asfe);
            XmlNodeHelper.baye(xmlElement7, shape.get_Name());
        }
        // A child is added in both branches, so the asfe block has the same number of children
        // whether or not ahod is set. Only the branch with ahod passes the child to baye.
        if (part.ahod != null)
        {
            XmlElement xmlElement8 = this.AddQualifiedElement(xmlElement5, "", "", asfe);
            XmlNodeHelper.baye(xmlElement8, "");
        }
        else
        {
            this.AddQualifiedElement(xmlElement5, "", "", asfe);
        }
        // part.ahnz is the same object as shape, so this final optional child depends on that
        // shape's ajzz().
        if (part.ahnz.ajzz())
        {
            this.AddQualifiedElement(xmlElement5, "", "", asfe);
        }
    }
}

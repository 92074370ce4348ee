/*
 * Writes pieces of an XML document through the shared xmlWriter field, taking values from
 * CellData2 objects, the document field and the nodeSource field. WriteChartElement adds
 * attributes to whatever element is already open, passing the same data through the numeric,
 * border and fill helpers and then WriteTerminator. WriteRootElement opens two nested elements and
 * fills them through WriteSheetElement, which adds its own attributes and then a text-font child,
 * a series list and a shape. XmlWriter accepts attributes only before an element's content, so
 * each method writes its attributes first and its child elements last.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;

internal partial class SheetXmlWriter3
{
    // Methods
    private void WriteChartElement(CellData2 data)
    {
        // Opens no element of its own, so every attribute here and in the helpers lands on the
        // element the caller has open; the caller must not have written content to it yet.
        this.xmlWriter.WriteAttributeString("::h", "<n1f70460caecae455238e15084>", null, data.txw() ? "<n1f70460caecae455238e15084>" : "<n1f70460caecae455238e15084>");
        this.xmlWriter.WriteAttributeString("<n1f70460caecae455238e15084>", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
        this.xmlWriter.WriteAttributeString("<n1f70460caecae455238e15084>", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
        // The attribute is written only when the flag is false.
        if (!data.tym())
        {
            this.xmlWriter.WriteAttributeString("::k", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
        }
        this.WriteNumericAttributes(data);
        this.WriteBorderAttributes(data);
        this.WriteFillAttributes(data);
        // Runs last, after all attributes for this data have been written.
        this.WriteTerminator(data);
    }

    private void WriteNumericAttributes(CellData2 data)
    {
        // Each of the four attributes is skipped when its own flag is true, so any subset of them
        // may appear.
        if (!data.txh())
        {
            this.xmlWriter.WriteAttributeString("::o", "<n1f70460caecae455238e15084>", null, data.txi().ToString());
        }
        if (!data.txj())
        {
            // Adding 0.5 before the int cast rounds a positive fractional quotient to the nearest
            // whole number, for example 3.6 becomes 4.1 and then 4, and 3.4 becomes 3.9 and then
            // 3; the cast truncates toward zero.
            this.xmlWriter.WriteAttributeString("::j", "<n1f70460caecae455238e15084>", null, ((int) ((data.txi() / data.txk()) + 0.5)).ToString());
        }
        if (!data.txd())
        {
            this.xmlWriter.WriteAttributeString("::n", "<n1f70460caecae455238e15084>", null, data.txg().ToString());
        }
        if (!data.twy())
        {
            this.xmlWriter.WriteAttributeString("::a", "<n1f70460caecae455238e15084>", null, data.txa().ToString());
        }
    }

    private void WriteStyleAttribute(CellData2 data)
    {
        // Number and Percent share the value from txr(), Automatic gets a fixed value, and any
        // other kind writes no attribute.
        switch (data.txt())
        {
            case CellValueType.Number:
            case CellValueType.Percent:
                this.xmlWriter.WriteAttributeString("::u", "<n1f70460caecae455238e15084>", null, data.txr().ToString());
                return;

            case CellValueType.Automatic:
                this.xmlWriter.WriteAttributeString("::u", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
                return;
        }
    }

    private void WriteTerminator(CellData2 data)
    {
        data.tyd();
    }

    private void WriteFillAttributes(CellData2 data)
    {
        // Dot and any unlisted line kind share the default branch, so an unrecognised value still
        // produces an attribute.
        switch (data.txq())
        {
            case LineKind.Solid:
                this.xmlWriter.WriteAttributeString("::c", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
                this.xmlWriter.WriteAttributeString("::b", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
                break;

            case LineKind.Dash:
                this.xmlWriter.WriteAttributeString("::b", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
                this.xmlWriter.WriteAttributeString("::i", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
                break;

            case LineKind.DashDot:
                this.xmlWriter.WriteAttributeString("::i", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
                break;

            case LineKind.Dot:
            default:
                this.xmlWriter.WriteAttributeString("::j", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
                break;
        }
        // Written after the switch for every line kind, using the formatted result of
        // txz().akrd().
        this.xmlWriter.WriteAttributeString("::b", "<n1f70460caecae455238e15084>", null, ValueFormatter.anha(data.txz().akrd()));
    }

    private void WriteBorderAttributes(CellData2 data)
    {
        // The two switches are independent, and each writes only for Thin or Thick, so any other
        // border style adds nothing for that side.
        switch (data.txp())
        {
            case BorderStyle6.Thin:
                this.xmlWriter.WriteAttributeString("::k", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
                break;

            case BorderStyle6.Thick:
                this.xmlWriter.WriteAttributeString("::p", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
                break;
        }
        switch (data.txo())
        {
            case BorderStyle6.Thin:
                this.xmlWriter.WriteAttributeString("::l", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
                break;

            case BorderStyle6.Thick:
                this.xmlWriter.WriteAttributeString("::m", "<n1f70460caecae455238e15084>", null, "<n1f70460caecae455238e15084>");
                break;
        }
    }

    private void WriteRootElement()
    {
        // The two end calls close the inner element first and then the outer one, matching the
        // order in which they were opened.
        this.xmlWriter.WriteStartElement("::dxf");
        this.xmlWriter.WriteStartElement("::font");
        this.WriteSheetElement();
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
    }

    private void WriteSheetElement()
    {
        this.xmlWriter.WriteStartElement("::b");
        // The name and size values come from the document, are converted with abww and have a
        // fixed suffix appended.
        this.xmlWriter.WriteAttributeString("::name", "<n1f70460caecae455238e15084>", null, ValueConverter.abww(this.document.fuw()) + "<n1f70460caecae455238e15084>");
        this.xmlWriter.WriteAttributeString("::sz", "<n1f70460caecae455238e15084>", null, ValueConverter.abww(this.document.fvb()) + "<n1f70460caecae455238e15084>");
        this.xmlWriter.WriteAttributeString("::color", "<n1f70460caecae455238e15084>", null, this.ToText(this.document.PublicBinding().rom()));
        // The cast expects the attributeValues entry for Label03 to be a string.
        this.xmlWriter.WriteAttributeString("::family", "<n1f70460caecae455238e15084>", null, (string) this.attributeValues[this.Label03]);
        // These three calls write child elements, so they must come after every attribute of this
        // element.
        this.WriteTextFont(this.nodeSource.rop(), this.Label04);
        this.WriteSeriesList();
        this.WriteShape();
        this.xmlWriter.WriteEndElement();
    }

    private void WriteTextFont(TextElement2 element, string colorKey)
    {
        // Writes nothing when HasText returns false.
        if (this.HasText(element))
        {
            this.xmlWriter.WriteStartElement("::b");
            // The horizontal and vertical unit conversions are applied before abww formats each
            // number.
            this.xmlWriter.WriteAttributeString("::name", "<n1f70460caecae455238e15084>", null, ValueConverter.abww(this.ToHorizontalUnits(element.__n4a44dc15364204a80fe80e90())) + "<n1f70460caecae455238e15084>");
            this.xmlWriter.WriteAttributeString("::sz", "<n1f70460caecae455238e15084>", null, ValueConverter.abww(this.ToVerticalUnits(element.rju())) + "<n1f70460caecae455238e15084>");
            this.xmlWriter.WriteAttributeString("::color", "<n1f70460caecae455238e15084>", null, (string) this.attributeValues[colorKey]);
            this.xmlWriter.WriteStartElement("::u");
            // The element's text becomes the content of a nested element, after the outer
            // element's attributes.
            this.xmlWriter.WriteString(element.adws());
            this.xmlWriter.WriteEndElement();
            this.xmlWriter.WriteEndElement();
        }
    }

    private bool HasText(TextElement2 element)
    {
        // A null element, a null text or an empty text returns false; otherwise the result is the
        // negation of adwx().
        if (((element != null) && (element.adws() != null)) && !(element.adws() == ""))
        {
            return !element.adwx();
        }
        return false;
    }

    private void WriteSeriesList()
    {
        // Returns before opening any element, and before the finally block, so rno(false) is not
        // called in this case.
        if (!this.nodeSource.rpe())
        {
            return;
        }
        this.xmlWriter.WriteStartElement("::b");
        try
        {
            // When rnt() is null the element is still written and closed, but with no attributes.
            if (this.nodeSource.rnt() != null)
            {
                // Kind value 7 skips this attribute, and every other kind is formatted through
                // FormatBorderStyle.
                if (this.nodeSource.rnt().abbg() != (ElementKind2) 7)
                {
                    this.xmlWriter.WriteAttributeString("::m", "<n1f70460caecae455238e15084>", null, this.FormatBorderStyle(this.nodeSource.rnt().abbg()));
                }
                this.xmlWriter.WriteAttributeString("::b", "<n1f70460caecae455238e15084>", null, ValueConverter.abww(this.ToHorizontalUnits(this.nodeSource.rnt().__n4a44dc15364204a80fe80e90())) + "<n1f70460caecae455238e15084>");
                this.xmlWriter.WriteAttributeString("::name", "<n1f70460caecae455238e15084>", null, ValueConverter.abww(this.ToVerticalUnits(this.nodeSource.rnt().rju())) + "<n1f70460caecae455238e15084>");
                this.xmlWriter.WriteAttributeString("::color", "<n1f70460caecae455238e15084>", null, (string) this.attributeValues[this.sheetDataKey]);
                // Scales the document value by rkl() over 4000, for example 8000 times 1000
                // divided by 4000 gives 2000; zero or a negative count writes nothing.
                if (this.nodeSource.rnt().rkl() > 0)
                {
                    this.xmlWriter.WriteAttributeString("::h", "<n1f70460caecae455238e15084>", null, ValueConverter.abww(((this.nodeSource.rnn().fuw() * this.nodeSource.rnt().rkl()) / 4000.0)) + "<n1f70460caecae455238e15084>");
                }
                if (this.nodeSource.rnt().__n6b51d431df5d7f141cbececc() > 0)
                {
                    this.xmlWriter.WriteAttributeString("::m", "<n1f70460caecae455238e15084>", null, ValueConverter.abww(((this.nodeSource.rnn().fvb() * this.nodeSource.rnt().__n6b51d431df5d7f141cbececc()) / 4000.0)) + "<n1f70460caecae455238e15084>");
                }
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            // Runs whether or not an exception was thrown, and any exception in the try block is
            // discarded, so writing goes on and the element may be left with only some of its
            // attributes.
            this.nodeSource.rno(false);
        }
        // Always reached once the element has been opened, so the start and end calls stay
        // balanced even after a discarded exception.
        this.xmlWriter.WriteEndElement();
    }
}

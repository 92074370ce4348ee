/*
 * Stores one list of colors together with a rotation direction and a stop mode, and moves them to
 * and from an XML element node. ReadColorFormats sets the direction from one attribute and the
 * mode from another, then empties the list and rebuilds it with one ColorFormat per child node.
 * WriteColorFormats writes both attributes back, then one child element per stored color in list
 * order. Both methods reach the list through GetColorFormats, which creates it when first needed.
 * Subclasses only fix which kind of list a section is.
 */
using System.Collections.Generic;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal abstract class ColorSectionBase : ArchivableObject
{
    internal ColorSource colorSource;
    internal ColorStopMode attrType;
    internal List<ColorFormat> colorFormatList;
    internal ColorListKind listKind;

    internal abstract ColorListKind ColorType { get; }

    /// <summary>
    /// Never returns null: the first call creates and stores an empty list, and later calls return
    /// that same list, so callers can add to it directly.
    /// </summary>
    internal List<ColorFormat> GetColorFormats()
    {
        if (colorFormatList == null)
        {
            colorFormatList = new List<ColorFormat>();
        }
        return colorFormatList;
    }

    internal ColorStopMode GetOutcome()
    {
        return attrType;
    }

    internal override void ReadColorFormats(XmlElementNode node)
    {
        int check = 5;
        string innerXml = node.GetAttributeValue(TextLineFormatCollection.Decode("", check), "", TextLineFormatCollection.Decode("", check));
        // Only an exact match of the expected value gives Clockwise; any other attribute value
        // gives CounterClockwise.
        colorSource = innerXml == TextLineFormatCollection.Decode("", check) ? ColorSource.Clockwise : ColorSource.CounterClockwise;
        innerXml = node.GetAttributeValue(TextLineFormatCollection.Decode("", check), "", TextLineFormatCollection.Decode("", check));
        // When the value is null or matches none of the three expected strings, attrType keeps
        // whatever value it already had.
        if (innerXml != null)
        {
            if (innerXml == TextLineFormatCollection.Decode("", check))
            {
                attrType = ColorStopMode.Span;
            }
            else if (innerXml == TextLineFormatCollection.Decode("", check))
            {
                attrType = ColorStopMode.Cycle;
            }
            else if (innerXml == TextLineFormatCollection.Decode("", check))
            {
                attrType = ColorStopMode.Repeat;
            }
        }
        // Clearing first makes a second read replace the colors instead of appending to them.
        GetColorFormats().Clear();
        foreach (XmlElementNode node2 in node.ChildNodes)
        {
            // Each color is created with no slide attached, then filled from its own child node.
            ColorFormat aTColorFormat = new ColorFormat((IActiveSlide)null);
            aTColorFormat.ReadElement(node2);
            GetColorFormats().Add(aTColorFormat);
        }
    }

    internal override void WriteColorFormats(XmlElementNode node)
    {
        int check = 2;
        node.SetAttributeValue(TextLineFormatCollection.Decode("", check), "", colorSource == ColorSource.Clockwise ? TextLineFormatCollection.Decode("", check) : TextLineFormatCollection.Decode("", check), TextLineFormatCollection.Decode("", check));
        // A mode other than Span, Cycle or Repeat writes no mode attribute at all.
        switch (attrType)
        {
            case ColorStopMode.Span:
                node.SetAttributeValue(TextLineFormatCollection.Decode("", check), "", TextLineFormatCollection.Decode("", check), TextLineFormatCollection.Decode("", check));
                break;
            case ColorStopMode.Cycle:
                node.SetAttributeValue(TextLineFormatCollection.Decode("", check), "", TextLineFormatCollection.Decode("", check), TextLineFormatCollection.Decode("", check));
                break;
            case ColorStopMode.Repeat:
                node.SetAttributeValue(TextLineFormatCollection.Decode("", check), "", TextLineFormatCollection.Decode("", check), TextLineFormatCollection.Decode("", check));
                break;
        }
        foreach (ColorFormat aTColorFormat in GetColorFormats())
        {
            aTColorFormat.WriteElement(node, null, TextLineFormatCollection.Decode("", check), false);
        }
    }

    protected ColorSectionBase()
    {
    }
}

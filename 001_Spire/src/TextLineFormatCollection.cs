/*
 * Defines binary records and XML element helpers that move data between fields and either a byte
 * buffer or an XML tree. In each record class, Load copies fields out of a data array at an
 * offset. Save writes them into a caller-supplied buffer at an offset and returns the number of
 * bytes written, which equals what GetSize reports. The XML helpers step into a named child
 * element before reading and add that child before writing, so callers pass them the parent
 * element.
 */
using System;
using Spire.Presentation.Collections;

/// <summary>
/// Keeps a record's payload as a plain byte array and writes it back unchanged.
/// </summary>
internal class RawBytesRecord : RecordBase
{
    internal RawBytesRecord(object owner, int version, int instance, int type, byte[] data)
        : base(owner, version, instance, type, data)
    {
    }
    /// <summary>
    /// Copies the whole payload into buffer at offset, so buffer needs recordData.Length bytes from
    /// offset onward or Array.Copy throws. With no payload, nothing is written and 0 is returned.
    /// </summary>
    internal override int Save(int offset, byte[] buffer)
    {
        if (recordData != null)
        {
            Array.Copy(recordData, 0, buffer, offset, recordData.Length);
            return recordData.Length;
        }
        return 0;
    }
    internal override int GetSize()
    {
        if (recordData != null)
        {
            return recordData.Length;
        }
        return 0;
    }
    /// <summary>
    /// Takes its own copy of length bytes starting at offset, so later changes to data do not reach
    /// this record; recordLength is set to the same length.
    /// </summary>
    protected override void Load(byte[] data, int offset, int length)
    {
        recordLength = length;
        recordData = new byte[length];
        Array.Copy(data, offset, recordData, 0, length);
    }
    internal override int GetTypeCode()
    {
        return recordType;
    }
}

internal class ChildContainerRecord : RecordBase2
{
    internal const int RecordTypeCode = 5002;

    internal ChildContainerRecord()
    {
        recordType = 5002;
    }

    internal ChildContainerRecord(object owner, int version, int instance, int type, byte[] data)
        : base(owner, version, instance, type, data)
    {
    }

    internal override int GetTypeCode()
    {
        return 5002;
    }

    /// <summary>
    /// Returns the child record of type 5003 cast to ChildElement2; a child of another class under
    /// that type makes the cast throw InvalidCastException.
    /// </summary>
    internal ChildElement2 CreateChild
    {
        get
        {
            return (ChildElement2)GetChildByType(5003);
        }
    }
}

/// <summary>
/// Fixed 16-byte record: bytes 0–3 hold the left offset, 4–7 the top offset, 8–10 red, green and
/// blue, 11 flag bits, 12 opacity, and 13–15 zero padding.
/// </summary>
internal class StyleRecord : RecordBase
{
    internal const int ExtendedTypeCode = 4083;
    private uint leftOffset;
    private uint topOffset;
    private byte colorR;
    private byte colorG;
    private byte colorB;
    private bool isVisible;
    private bool isLocked;
    private bool isHidden;
    private byte opacity;

    internal StyleRecord()
    {
        recordType = 4083;
    }

    internal StyleRecord(int version, int instance, int type, byte[] data)
        : base(null, version, instance, type, data)
    {
    }

    /// <summary>
    /// Reads only the first 13 bytes and ignores length, so the padding is never read. The offsets
    /// pass through int, which keeps the bit pattern in the default unchecked context, so a stored
    /// 0xFFFFFFFF becomes 4294967295.
    /// </summary>
    protected override void Load(byte[] data, int offset, int length)
    {
        leftOffset = (uint)BinaryHelper.ReadInt32(data, offset);
        topOffset = (uint)BinaryHelper.ReadInt32(data, offset + 4);
        colorR = data[offset + 8];
        colorG = data[offset + 9];
        colorB = data[offset + 10];
        byte b = data[offset + 11];
        // Bit 0 is visible, bit 1 locked and bit 2 hidden; for example, byte 5 sets visible and
        // hidden. Other bits are dropped here and so are not written back by Save.
        isVisible = (b & 1) > 0;
        isLocked = (b & 2) > 0;
        isHidden = (b & 4) > 0;
        opacity = data[offset + 12];
    }

    internal override int Save(int offset, byte[] buffer)
    {
        BinaryHelper.WriteInt32(buffer, offset, (int)leftOffset);
        BinaryHelper.WriteInt32(buffer, offset + 4, (int)topOffset);
        buffer[offset + 8] = colorR;
        buffer[offset + 9] = colorG;
        buffer[offset + 10] = colorB;
        // Rebuilds the flag byte from the three booleans; for example, visible plus locked gives 1
        // | 2 = 3.
        byte value = 0;
        if (isVisible)
        {
            value |= 1;
        }
        if (isLocked)
        {
            value |= 2;
        }
        if (isHidden)
        {
            value |= 4;
        }
        buffer[offset + 11] = value;
        buffer[offset + 12] = opacity;
        // The padding is written as zero so that all 16 bytes reported by GetSize are set.
        buffer[offset + 13] = 0;
        buffer[offset + 14] = 0;
        buffer[offset + 15] = 0;
        return GetSize();
    }

    internal override int GetSize()
    {
        return 16;
    }

    internal override int GetTypeCode()
    {
        return 4083;
    }

    internal uint LeftOffset
    {
        get { return leftOffset; }
        set { leftOffset = value; }
    }

    internal uint TopOffset
    {
        get { return topOffset; }
        set { topOffset = value; }
    }

    internal byte ColorR
    {
        get { return colorR; }
        set { colorR = value; }
    }

    internal byte ColorG
    {
        get { return colorG; }
        set { colorG = value; }
    }

    internal byte ColorB
    {
        get { return colorB; }
        set { colorB = value; }
    }

    internal bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    internal bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    internal bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    internal byte Opacity
    {
        get { return opacity; }
        set { opacity = value; }
    }
}

internal class ElementAttribute
{
    internal string AttributeValue;
    internal static string AttributeName = TextLineFormatCollection.b("", 7);
    /// <summary>
    /// Replaces element with its child, so the attribute is read from that child rather than from
    /// the element passed in.
    /// </summary>
    internal void ReadAttribute(XmlElementNode element)
    {
        element = element.GetChildElement(AttributeName, element.NamespaceURI);
        AttributeValue = element.GetAttribute(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
    }

    internal void WriteAttribute(XmlElementNode element)
    {
        element = element.AddChildElement(AttributeName, element.NamespaceURI);
        element.SetAttribute(TextLineFormatCollection.b("", 11), TextLineFormatCollection.b("", 11), AttributeValue);
    }
}

internal class SlidePartElement
{
    internal ChartWriter2 ExtensionList;
    internal BlipFillData BlipFill;
    internal DrawingTextLink TextBody;
    internal ColorMapData ColorMap;
    internal LayoutData Layout;
    internal static string ElementName = TextLineFormatCollection.b("", 7);
    /// <summary>
    /// Optional parts are created only when their child element exists, so absent parts stay null;
    /// each ReadXml call receives the slide-part element, not the child that was found.
    /// </summary>
    internal void ReadElements(XmlElementNode element)
    {
        element = element.GetChildElement(ElementName, element.NamespaceURI);
        if (element.GetChildElement(ChartWriter2.ElementName, element.NamespaceURI) != null)
        {
            ExtensionList = new ChartWriter2();
            ExtensionList.ReadXml(element);
        }
        BlipFill = (BlipFillData)element.GetChildElement(TextLineFormatCollection.b("", 0), element.NamespaceURI);
        if (element.GetChildElement(ColorMapData.ElementName, element.NamespaceURI) != null)
        {
            ColorMap = new ColorMapData();
            ColorMap.ReadXml(element);
        }
        if (element.GetChildElement(TextLineFormatCollection.b("", 0), element.NamespaceURI) != null)
        {
            Layout = new LayoutData(null);
            Layout.ReadXml(element, TextLineFormatCollection.b("", 0), element.NamespaceURI);
        }
    }

    /// <summary>
    /// Writes the parts in a fixed order (extension list, blip fill, color map, layout) and skips
    /// any that are null.
    /// </summary>
    internal void WriteElements(XmlElementNode element)
    {
        element = element.AddChildElement(ElementName, element.NamespaceURI);
        if (ExtensionList != null)
        {
            ExtensionList.WriteXml(element);
        }
        if (BlipFill != null)
        {
            element.AppendChild(BlipFill);
        }
        if (ColorMap != null)
        {
            ColorMap.WriteXml(element);
        }
        if (Layout != null)
        {
            Layout.WriteXml(element, TextLineFormatCollection.b("", 6), element.NamespaceURI);
        }
    }
}

internal partial class TextValueElement
{
    /// <summary>
    /// Value starts as a preset string, so calling WriteText before ReadText writes that preset.
    /// </summary>
    internal string Value = TextLineFormatCollection.b("", 8);
    internal static string ElementName;
    internal void ReadText(XmlElementNode element)
    {
        element = element.GetChildElement(ElementName, element.NamespaceURI);
        Value = element.InnerText;
    }

    internal void WriteText(XmlElementNode element)
    {
        element = element.AddChildElement(ElementName, element.NamespaceURI);
        element.InnerText = Value;
    }

    /// <summary>
    /// Sets ElementName once, before the type is first used, and both ReadText and WriteText rely
    /// on it.
    /// </summary>
    static TextValueElement()
    {
        ElementName = TextLineFormatCollection.b("", 12);
    }
}

/*
 * These methods of SheetXmlWriter each write one XML element for a DataLabelFormat to the given
 * XmlTextWriter, with attributes taken from the format's properties. Each one scans the list from
 * workbook.qtk() and calls WriteNode for every container whose asll() result is the same object as
 * the format. Several attributes are written only when a value differs from a fixed default, such
 * as 0 for Angle and Offset or 150 for Depth and workbook.quf(). Nested content is written by
 * WriteSheet, WriteExtension and WriteConnectionIds. Every WriteStartElement in these methods is
 * paired with a WriteEndElement, so nesting is balanced within each method.
 */
using System.Xml;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes one element for the format: a value chosen by IsExploded, the matching containers,
    /// Angle only when it is non-zero, and Tilt always.
    /// </summary>
    private void WriteNumericToken(XmlTextWriter A_0, DataLabelFormat A_1)
    {
        ExpressionList items;
        int index;
        CellContainer container;
        string text;
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), (string)null);
        if (A_1.IsExploded())
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }
        else
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), text);
        items = workbook.qtk();
        // The index passed to WriteNode is the container's position in the whole list, not a count
        // of matches. For example, with three containers where positions 0 and 2 match, WriteNode
        // runs twice, with 0 and then 2. If nothing matches, no container output is written.
        for (index = 0; index < items.Count; index++)
        {
            container = items.ajar(index);
            // Both sides are cast to object, so this compares references and ignores any ==
            // overload. Only the very same DataLabelFormat instance counts as a match, not an
            // equal copy.
            if ((object)container.asll() == (object)A_1)
            {
                this.WriteNode(A_0, container, index);
            }
        }
        // Angle 0 writes no attribute; Angle 30, for example, writes alpk(30).
        if (A_1.Angle() != 0)
        {
            WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), XmlHelper.alpk(A_1.Angle()));
        }
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), XmlHelper.alpk(A_1.Tilt()));
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Writes the reference-token element: an attribute chosen by whether ObjectType is 49, the
    /// IsExploded value, the matching containers, Depth, Layout and Scale, Size, and a child
    /// element when Glow is set.
    /// </summary>
    private void WriteReferenceToken(XmlTextWriter A_0, DataLabelFormat A_1)
    {
        ExpressionList items;
        int index;
        CellContainer container;
        CellValue5 glow;
        string text;
        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), (string)null);
        if (A_1.ObjectType() == (TokenKind2)49)
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        }
        else
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        }
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), text);
        if (A_1.IsExploded())
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        }
        else
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        }
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), text);
        items = workbook.qtk();
        for (index = 0; index < items.Count; index++)
        {
            container = items.ajar(index);
            if ((object)container.asll() == (object)A_1)
            {
                this.WriteNode(A_0, container, index);
            }
        }
        // A Depth of 150 is left out. Any other value, for example 100, is written as alpk(100).
        if (A_1.Depth() != 150)
        {
            WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.alpk(A_1.Depth()));
        }
        // Layout and Scale are written as a pair, and only when the format is not auto-scaled.
        if (!A_1.IsAutoScaled())
        {
            text = XmlHelper.alnv(A_1.Layout());
            WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), text);
            WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.alnv(A_1.Scale()));
        }
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), XmlHelper.alpk(A_1.Size()));
        // Only the null test uses Glow. The child element's content comes from NameStyle.
        glow = A_1.Glow();
        if (glow != null)
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), (string)null);
            this.WriteSheet(A_0, A_1.NameStyle());
            A_0.WriteEndElement();
        }
        A_0.WriteEndElement();
    }

    /// <summary>
    /// ObjectType values 45 and 48 share one element name, and every other type gets the second
    /// name. After that, the body is the same for both.
    /// </summary>
    private void WriteUnaryToken(XmlTextWriter A_0, DataLabelFormat A_1)
    {
        ExpressionList items;
        int index;
        CellContainer container;
        string text;
        if (A_1.ObjectType() == (TokenKind2)45 || A_1.ObjectType() == (TokenKind2)48)
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), (string)null);
        }
        else
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), (string)null);
        }
        if (A_1.IsExploded())
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        }
        else
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        }
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), text);
        items = workbook.qtk();
        for (index = 0; index < items.Count; index++)
        {
            container = items.ajar(index);
            if ((object)container.asll() == (object)A_1)
            {
                this.WriteNode(A_0, container, index);
            }
        }
        if (A_1.Angle() != 0)
        {
            WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), XmlHelper.alpk(A_1.Angle()));
        }
        A_0.WriteEndElement();
    }

    /// <summary>
    /// ObjectType 43 picks a different element name from every other type. The type itself is also
    /// written as an attribute through alpk.
    /// </summary>
    private void WriteAreaToken(XmlTextWriter A_0, DataLabelFormat A_1)
    {
        ExpressionList items;
        int index;
        CellContainer container;
        string text;
        FillFormat fill;
        if (A_1.ObjectType() != (TokenKind2)43)
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), (string)null);
        }
        else
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), (string)null);
        }
        text = XmlHelper.alpk(A_1.ObjectType());
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), text);
        if (A_1.IsExploded())
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        }
        else
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        }
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), text);
        items = workbook.qtk();
        for (index = 0; index < items.Count; index++)
        {
            container = items.ajar(index);
            if ((object)container.asll() == (object)A_1)
            {
                this.WriteNode(A_0, container, index);
            }
        }
        // Each of the three flags below adds its own child element, in this order: smoothed with
        // LineStyle, highlighted with ValueStyle, and bubble with Depth and two fill elements.
        if (A_1.IsSmoothed())
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), (string)null);
            this.WriteSheet(A_0, A_1.LineStyle());
            A_0.WriteEndElement();
        }
        if (A_1.IsHighlighted())
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), (string)null);
            this.WriteSheet(A_0, A_1.ValueStyle());
            A_0.WriteEndElement();
        }
        // The bubble element holds an optional Depth attribute, then two child elements. The first
        // comes from Fill() and the second from FillBackground(), each passed through ztn() to
        // WriteExtension.
        if (A_1.IsBubble())
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), (string)null);
            if (A_1.Depth() != 150)
            {
                WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), XmlHelper.alpk(A_1.Depth()));
            }
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), (string)null);
            fill = A_1.Fill();
            this.WriteExtension(A_0, fill.ztn());
            A_0.WriteEndElement();
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), (string)null);
            fill = A_1.FillBackground();
            this.WriteExtension(A_0, fill.ztn());
            A_0.WriteEndElement();
            A_0.WriteEndElement();
        }
        // Both the attribute name and its value come from b with key 15, so this attribute is
        // written for every format.
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        // The workbook-level quf() value is written only for ObjectType 43, and only when it is
        // not 150. For every other type it is left out, whatever its value.
        if (A_1.ObjectType() == (TokenKind2)43 && workbook.quf() != 150)
        {
            WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), XmlHelper.alpk(workbook.quf()));
        }
        // WriteConnectionIds runs last, just before this element closes.
        this.WriteConnectionIds(A_0, A_1);
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Writes the name-token element. The akuz result on ObjectType controls three things: the
    /// element name, whether workbook.quf() is written, and whether a type text attribute is added.
    /// </summary>
    private void WriteNameToken(XmlTextWriter A_0, DataLabelFormat A_1)
    {
        ExpressionList items;
        int index;
        CellContainer container;
        string typeText = null;
        CellValue5 glow;
        bool isSpecialType;
        string firstName, secondName, text;
        // isSpecialType is computed once and used again further down, so all three of those
        // choices depend on the same test.
        isSpecialType = ChartTypeRules.akuz(A_1.ObjectType());
        if (!isSpecialType)
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), (string)null);
        }
        else
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), (string)null);
        }
        // alnv fills two output strings from ObjectType, and each is written as its own attribute.
        XmlHelper.alnv(A_1.ObjectType(), out firstName, out secondName);
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), firstName);
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), secondName);
        if (A_1.IsExploded())
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
        }
        else
        {
            text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
        }
        WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), text);
        items = workbook.qtk();
        for (index = 0; index < items.Count; index++)
        {
            container = items.ajar(index);
            if ((object)container.asll() == (object)A_1)
            {
                this.WriteNode(A_0, container, index);
            }
        }
        // Offset is written only when it is non-zero, and Depth only when it is not 150, the same
        // default used by the other methods.
        if (A_1.Offset() != 0)
        {
            WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), XmlHelper.alpk(A_1.Offset()));
        }
        if (A_1.Depth() != 150)
        {
            WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), XmlHelper.alpk(A_1.Depth()));
        }
        if (isSpecialType && workbook.quf() != 150)
        {
            WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), XmlHelper.alpk(workbook.quf()));
        }
        // alnv can return null for a type. In that case no type attribute is written, even for a
        // special type.
        if (isSpecialType)
        {
            typeText = XmlHelper.alnv(A_1.ObjectType());
            if (typeText != null)
            {
                WriteSimpleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), typeText);
            }
        }
        glow = A_1.Glow();
        // The NameStyle child element needs both ShowLegendKey to be true and Glow to be non-null.
        // If either test fails, the child element is left out.
        if (A_1.ShowLegendKey() && glow != null)
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), (string)null);
            this.WriteSheet(A_0, A_1.NameStyle());
            A_0.WriteEndElement();
        }
        this.WriteConnectionIds(A_0, A_1);
        A_0.WriteEndElement();
    }
}

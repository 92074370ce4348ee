/*
 * Writes a cell format's alignment and fill, a border set and a worksheet's auto-filter columns as
 * XML elements through an XmlWriter passed in by the caller. Each method opens exactly one
 * element, fills it and closes it, so the caller decides where it sits in the document.
 * WriteBorders walks a fixed list of border types and hands each present border to WriteBorder.
 * WriteAutoFilters hands each filtered column to WriteAutoFilter, which passes its conditions on
 * to WriteFilterCondition. The methods share the class's FormatColor helper and the lookup arrays
 * Names2, BorderSideNames and LineStylePatterns, all indexed by enum values.
 */
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;
using System.Web;
using System.Xml.Serialization;
using System;

internal partial class WorksheetXmlWriter3 : BaseRecordWriter
{
    /// <summary>
    /// Serializes the alignment of the format.
    /// </summary>
    /// <param name="m_writer">The M_writer.</param>
    /// <param name="format">The format.</param>
    /// <exception cref="System.ArgumentNullException">format</exception>
    private void WriteRecordAttributes(XmlWriter m_writer, CellFormat3 format)
    {
        string horizontal;
        string vertical;
        int rotation;

        // Both arguments are required, and a null one throws ArgumentNullException before anything
        // is written, so the output never holds a half-opened element.
        if (m_writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

        // Every attribute below is written onto this element, and the matching WriteEndElement at
        // the end closes it.
        m_writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null);

        // Horizontal alignment is left out when it is General, so only values other than the
        // default produce an attribute.
        if (format.GetHorizontalAlignment() != HorizontalAlignType.General)
        {
            horizontal = SerializeHorizontalAlign(format.GetHorizontalAlignment());
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 8),
                RecordTableEnumerator.b("", 8), null, horizontal);
        }

        // An indent of zero writes nothing, and any other level is written as its decimal text.
        if (format.GetIndentLevel() != 0)
        {
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 8),
                RecordTableEnumerator.b("", 8), null, format.GetIndentLevel().ToString());
        }

        // Reading order is skipped when it is Context; otherwise the attribute holds the enum
        // member's name from ToString, not its number.
        if (format.GetReadingOrder() != ReadingOrderType.Context)
        {
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 8),
                RecordTableEnumerator.b("", 8), null, format.GetReadingOrder().ToString());
        }

        // A rotation of zero writes no attribute, 255 writes a fixed literal instead of a number,
        // and every other value is written as an angle.
        rotation = format.GetRotation();

        if (rotation != 0)
        {
            if (rotation == 255)
            {
                m_writer.WriteAttributeString(RecordTableEnumerator.b("", 8),
                    RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
            }
            else
            {
                // Values above 90 map to 90 minus the value, so 135 becomes -45 and 180 becomes
                // -90, while 1 to 90 pass through unchanged.
                rotation = rotation > 90 ? 90 - rotation : rotation;
                m_writer.WriteAttributeString(RecordTableEnumerator.b("", 8),
                    RecordTableEnumerator.b("", 8), null, rotation.ToString());
            }
        }

        // Shrink-to-fit and wrap-text each add a fixed-value attribute only when set and are
        // omitted when false.
        if (format.IsShrinkToFit())
        {
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 8),
                RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
        }

        // Unlike the other attributes, vertical alignment is written every time, whatever its
        // value.
        vertical = SerializeVerticalAlign(format.GetVerticalAlignment());
        m_writer.WriteAttributeString(RecordTableEnumerator.b("", 8),
            RecordTableEnumerator.b("", 8), null, vertical);

        if (format.IsWrapText())
        {
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 8),
                RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
        }

        m_writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes an element holding the text as an attribute.
    /// </summary>
    /// <param name="m_writer">The M_writer.</param>
    /// <param name="text">The text.</param>
    /// <exception cref="System.ArgumentNullException">text</exception>
    private void WriteTextElement(XmlWriter m_writer, string text)
    {
        if (m_writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

        if (text == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

        // The element holds nothing but one attribute carrying the text, and an empty string still
        // produces the element and the attribute.
        m_writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null);
        m_writer.WriteAttributeString(RecordTableEnumerator.b("", 8),
            RecordTableEnumerator.b("", 8), null, text);
        m_writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes the fill of the format.
    /// </summary>
    /// <param name="m_writer">The M_writer.</param>
    /// <param name="format">The format.</param>
    /// <exception cref="System.ArgumentNullException">format</exception>
    private void WriteValueElement(XmlWriter m_writer, CellFormat3 format)
    {
        string color;
        string patternColor;
        string pattern;

        if (m_writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

        m_writer.WriteStartElement(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), null);

        // Color and pattern color each get an attribute only when they are not automatic, so an
        // all-automatic, patternless format writes an empty element.
        if (!format.IsAutoColor())
        {
            color = FormatColor(format.GetColor());
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 2),
                RecordTableEnumerator.b("", 2), null, color);
        }

        if (!format.IsAutoPatternColor())
        {
            patternColor = FormatColor(format.GetPatternColor());
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 2),
                RecordTableEnumerator.b("", 2), null, patternColor);
        }

        if (format.GetFillPattern() != ExcelPatternType.None)
        {
            // Names2 is indexed by the pattern's numeric enum value, so its entries must stay in
            // enum order for every pattern other than None.
            pattern = Names2[(int)format.GetFillPattern()];
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 2),
                RecordTableEnumerator.b("", 2), null, pattern);
        }

        m_writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes the border.
    /// </summary>
    /// <param name="m_writer">The M_writer.</param>
    /// <param name="borders">The borders.</param>
    /// <exception cref="System.ArgumentNullException">borders</exception>
    private void WriteBorders(XmlWriter m_writer, IBorders borders)
    {
        int index;
        int count;

        if (m_writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        if (borders == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        // One container element wraps all the border children written in the loop.
        m_writer.WriteStartElement(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null);

        // This array fixes the order of the child elements, whatever order the borders collection
        // keeps internally.
        var sequence = new[]
        {
			BordersLineType.DiagonalDown, BordersLineType.DiagonalUp, BordersLineType.EdgeBottom,
			BordersLineType.EdgeLeft, BordersLineType.EdgeRight, BordersLineType.EdgeTop
		};

        for (index = 0, count = sequence.Length; index < count; ++index)
        {
            var type = sequence[index];
            var border = borders[type];

            // A border type with no entry in the collection is skipped, so the container may end
            // up empty.
            if (border != null)
            {
                // The enum value is passed as an int because WriteBorder uses it both to find
                // diagonal borders and to index BorderSideNames.
                WriteBorder(m_writer, border, (int)type);
            }
        }

        m_writer.WriteEndElement();
    }

    /// <summary>
    /// Serilizes the border.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="border">The border.</param>
    /// <param name="borderIndex">The border index.</param>
    private void WriteBorder(XmlWriter writer, IBorder border, int borderIndex)
    {
        string direction;
        string color;
        string style;

        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (border == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }

        // Border indexes 5 and 6 are written only when ShowDiagonalLine is true; the early return
        // comes before WriteStartElement, so no element is left open.
        switch (borderIndex)
        {
            case 5:
            case 6:
                if (!border.ShowDiagonalLine)
                    return;
                break;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null);

        // BorderSideNames must have an entry at every index produced by the border types in
        // WriteBorders' list.
        direction = BorderSideNames[borderIndex];

        writer.WriteAttributeString(RecordTableEnumerator.b("", 5),
            RecordTableEnumerator.b("", 5), null, direction);

        color = FormatColor(border.Color);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 5),
            RecordTableEnumerator.b("", 5), null, color);

        // With LineStyle None the element keeps only its position and color attributes.
        if (border.LineStyle != LineStyleType.None)
        {
            style = LineStylePatterns[(int)border.LineStyle];
            // A LineStylePatterns entry may hold two values joined by a separator, and IndexOf
            // finds where to split them.
            int styleSplitSignIndex = style.IndexOf(RecordTableEnumerator.b("", 5));

            // For an entry of the form A, separator, B, this attribute gets B and the next one
            // gets A; an entry with no separator is written whole here and the second attribute is
            // skipped.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5),
                RecordTableEnumerator.b("", 5), null,
                styleSplitSignIndex != -1 ? style.Substring(styleSplitSignIndex + 1) : style);

            if (styleSplitSignIndex != -1)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5),
                    RecordTableEnumerator.b("", 5), null, style.Substring(0, styleSplitSignIndex));
            }
        }

        writer.WriteEndElement();
    }


    /// <summary>
    /// Serializes the filter columns.
    /// </summary>
    /// <param name="m_writer">The M_writer.</param>
    /// <param name="columns">The columns.</param>
    /// <exception cref="System.ArgumentNullException">columns</exception>
    private void WriteAutoFilters(XmlWriter m_writer, IAutoFilters columns)
    {
        int index, count;
        IAutoFilter filter;

        if (m_writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        if (columns == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        // The container carries the filter range's R1C1 address, which is read through a cast to
        // XlsAutoFiltersCollection, so any other IAutoFilters implementation throws
        // InvalidCastException here.
        m_writer.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), null);
        m_writer.WriteAttributeString(RecordTableEnumerator.b("", 16),
            RecordTableEnumerator.b("", 16), null, ((XlsAutoFiltersCollection)columns).AddressR1C1);

        for (index = 0, count = columns.Count; index < count; ++index)
        {
            filter = columns[index];

            // Columns that are not filtered produce no child element, so a range with no active
            // filters writes only the container and its address.
            if (!filter.IsFiltered)
                continue;

            WriteAutoFilter(m_writer, columns[index]);
        }

        m_writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes the column.
    /// </summary>
    /// <param name="m_writer">The M_writer.</param>
    /// <param name="filter">The filter.</param>
    /// <exception cref="System.ArgumentNullException">filter</exception>
    private void WriteAutoFilter(XmlWriter m_writer, IAutoFilter filter)
    {
        if (m_writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        if (filter == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        m_writer.WriteStartElement(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null);

        // The cast gives access to the column's index, top-10 settings and conditions, and throws
        // InvalidCastException for any other IAutoFilter implementation.
        var column = (XlsAutoFilter)filter;
        m_writer.WriteAttributeString(RecordTableEnumerator.b("", 4),
            RecordTableEnumerator.b("", 4), null, column.Index.ToString());

        // A top-10 filter picks one of two type strings from ShowTopItem and adds a fixed suffix
        // when it counts a percentage instead of items.
        if (column.IsTop10Items)
        {
            string type;

            if (column.ShowTopItem)
            {
                type = RecordTableEnumerator.b("", 4);
            }
            else
            {
                type = RecordTableEnumerator.b("", 4);
            }

            if (column.IsTop10Percent)
            {
                type += RecordTableEnumerator.b("", 4);
            }

            // The item count is written before the type attribute, and both are written only when
            // IsTop10Items is set.
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 4),
                RecordTableEnumerator.b("", 4), null, column.Top10Items.ToString());

            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 4),
                RecordTableEnumerator.b("", 4), null, type);
        }

        // The blanks and non-blanks flags each add their own fixed-value attribute, so a column
        // with both set carries both.
        if (column.IsBlanks)
        {
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 4),
                RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4));
        }

        if (column.IsNonBlanks)
        {
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 4),
                RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4));
        }

        // All attributes of the column element are written before any condition, because XmlWriter
        // rejects an attribute once the element already has content.
        if (column.HasFirstCondition)
        {
            m_writer.WriteAttributeString(RecordTableEnumerator.b("", 4),
                RecordTableEnumerator.b("", 4), null, RecordTableEnumerator.b("", 4));

            WriteFilterCondition(m_writer, column.FirstCondition);
        }

        // The second condition is wrapped in a child element whose name depends on IsAnd, so the
        // join between the two conditions is carried by the element name.
        if (column.HasSecondCondition)
        {
            string elementName;

            if (column.IsAnd)
            {
                elementName = RecordTableEnumerator.b("", 4);
            }
            else
            {
                elementName = RecordTableEnumerator.b("", 4);
            }

            m_writer.WriteStartElement(RecordTableEnumerator.b("", 4), elementName, null);

            WriteFilterCondition(m_writer, column.SecondCondition);

            m_writer.WriteEndElement();
        }

        // This closes the column element opened at the start, after any nested condition element
        // has already been closed.
        m_writer.WriteEndElement();
    }
}

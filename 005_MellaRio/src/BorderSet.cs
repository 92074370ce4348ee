/*
 * Holds the border lines of a CellStyle2 in eight slots: the constructor fills slots 0–5 with the
 * six fixed lines (bottom, diagonal down, diagonal up, left, right, top), while slot 6 (outline)
 * and slot 7 (diagonal) stay null until a setter, the indexer or CopyFrom fills them. BorderColor,
 * Fill, Style and BorderPattern work only on the two diagonal lines in slots 1 and 2, and read the
 * up line unless its style is None. The bulk methods ApplyStyle, SetColor, SetStyle and CopyFrom
 * loop over the fixed six. IsEquivalentTo compares only those six.
 */
using System;
using System.Drawing;

/// <summary>
/// Class that contains the border lines of a cell style.
/// </summary>
[Serializable]
internal partial class BorderSet
{
    internal bool m_blnAllowAutoFiltersArray;
    private CellStyle2 m_owner;
    private BorderLine[] m_borders;

    internal BorderSet(CellStyle2 owner)
    {
        m_owner = owner;
        // Eight slots are allocated but only six are filled here, so HasBorders, the indexer and
        // CopyFrom must check slots 6 and 7 for null.
        m_borders = new BorderLine[8];
        for (int i = 0; i < 6; i++)
        {
            BorderLine line = new BorderLine(this);

            // The indexer, BorderColor, Style and ApplyStyle all rely on this index order, with 1
            // and 2 as the diagonals, so reordering these cases breaks all of them.
            switch (i)
            {
                case (0):
                    line.Side = BorderSide.Bottom;
                    break;
                case (1):
                    line.Side = BorderSide.DiagonalDown;
                    break;
                case (2):
                    line.Side = BorderSide.DiagonalUp;
                    break;
                case (3):
                    line.Side = BorderSide.Left;
                    break;
                case (4):
                    line.Side = BorderSide.Right;
                    break;
                case (5):
                    line.Side = BorderSide.Top;
                    break;
                default:
                    break;
            }

            m_borders[i] = line;
        }
    }

    #region Properties

    internal CellStyle2 Owner
    {
        get { return m_owner; }
    }

    internal BorderLine Outline
    {
        set { m_borders[6] = value; }
        get { return m_borders[6]; }
    }

    internal BorderLine Diagonal
    {
        set { m_borders[7] = value; }
        get { return m_borders[7]; }
    }


    /// <summary>
    /// Fixed sides return the line made in the constructor. Outline and Diagonal are created on
    /// first read with this set as parent, so after such a read HasBorders and CopyFrom find a
    /// non-null slot. Any other side value yields null.
    /// </summary>
    public BorderLine this[BorderSide side]
    {
        get
        {
            switch (side)
            {
                case (BorderSide.Outline):
                    if (m_borders[6] == null)
                        m_borders[6] = new BorderLine(this, BorderSide.Outline);
                    return m_borders[6];
                case (BorderSide.Diagonal):
                    if (m_borders[7] == null)
                        m_borders[7] = new BorderLine(this, BorderSide.Diagonal);
                    return m_borders[7];
                case (BorderSide.DiagonalDown):
                    return m_borders[1];
                case (BorderSide.Bottom):
                    return m_borders[0];
                case (BorderSide.DiagonalUp):
                    return m_borders[2];
                case (BorderSide.Left):
                    return m_borders[3];
                case (BorderSide.Right):
                    return m_borders[4];
                case (BorderSide.Top):
                    return m_borders[5];
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// True as soon as any line's style is not None. The two optional slots count only when they
    /// are present.
    /// </summary>
    internal bool HasBorders
    {
        get
        {
            for (int i = 0; i < 6; i++)
            {
                if (m_borders[i].LineStyle != PatternKind.None)
                    return true;
            }

            if (m_borders[6] != null && m_borders[6].LineStyle != PatternKind.None)
                return true;

            if (m_borders[7] == null)
                return false;

            return m_borders[7].LineStyle != PatternKind.None;
        }
    }

    public Color BorderColor
    {
        // Returns the diagonal-up color unless that line's style is None. For example, with up set
        // to None and down set to any other style, the down line's color is returned.
        get
        {
            if (m_borders[2].LineStyle == PatternKind.None)
                return m_borders[1].Color;
            return m_borders[2].Color;
        }
        set
        {
            // Automatic colors and black both become a transparent ColorValue. Any other color is
            // stored as an RGB kind built from its ARGB integer. The one object is then assigned
            // to both diagonal lines.
            ColorValue color = new ColorValue(false);
            if (ColorHelper.IsAutomatic(value) || value == Color.Black)
                color.Transparent = true;
            else
                color.SetKind(BorderLineStyle.Rgb, value.ToArgb());

            m_borders[1].ColorObject = color;
            m_borders[2].ColorObject = color;
        }
    }

    internal ColorValue Fill
    {
        get
        {
            if (m_borders[2].LineStyle == PatternKind.None)
                return m_borders[1].ColorObject;
            return m_borders[2].ColorObject;
        }
    }

    public PatternKind Style
    {
        get
        {
            if (m_borders[2].LineStyle == PatternKind.None)
                return m_borders[1].LineStyle;
            return m_borders[2].LineStyle;
        }
        set
        {
            m_borders[1].LineStyle = value;
            m_borders[2].LineStyle = value;
        }
    }

    internal byte BorderPattern
    {
        // Encodes which diagonals are drawn, with down adding 1 and up adding 2: 0 is neither, 1
        // is only down, 2 is only up and 3 is both.
        get
        {
            BorderLine down = this[BorderSide.DiagonalDown];
            BorderLine up = this[BorderSide.DiagonalUp];

            if (down.LineStyle == PatternKind.None)
                return (byte)(up.LineStyle == PatternKind.None ? 0 : 2);

            return (byte)(up.LineStyle == PatternKind.None ? 1 : 3);
        }
    }

    #endregion

    #region Methods

    internal bool IsEquivalentTo(BorderSet other,
        WorkbookContext3 context1, WorkbookContext3 context2)
    {
        // A missing set counts as equivalent only when this one draws no border at all.
        if (other == null)
            return !HasBorders;

        BorderLine line1;
        BorderLine line2;

        // Colors are compared only for lines that are drawn, and each side's color is resolved in
        // its own workbook context, so two None lines with different colors still match.
        for (int i = 0; i < 6; i++)
        {
            line1 = m_borders[i];
            line2 = other.m_borders[i];

            if (line1.LineStyle != line2.LineStyle)
                return false;

            if (line1.LineStyle != PatternKind.None &&
                    line1.ColorObject.DiffersWithColors(line2.ColorObject, context1, context2))
                return false;
        }


        return true;
    }

    internal void ApplyStyle(PatternKind style, Color color)
    {
        for (int i = 0; i < 6; i++)
        {
            // Indices 1 and 2 are the diagonals, so only bottom, left, right and top change here.
            // SetColor and SetStyle, by contrast, also change both diagonals.
            if (i == 1 || i == 2)
                continue;

            BorderLine line = m_borders[i];
            line.LineStyle = style;
            line.Color = color;
        }
    }

    public void SetColor(Color color)
    {
        for (int i = 0; i < 6; i++)
        {
            BorderLine line = m_borders[i];
            line.Color = color;
        }
    }

    public void SetStyle(PatternKind style)
    {
        for (int i = 0; i < 6; i++)
        {
            BorderLine line = m_borders[i];
            line.LineStyle = style;
        }
    }

    internal void CopyFrom(BorderSet source)
    {
        // The six fixed lines exist in both sets and are overwritten in place. The source must not
        // be null.
        for (int i = 0; i < 6; i++)
        {
            BorderLine sourceLine = source.m_borders[i];
            BorderLine line = m_borders[i];
            line.CopyFrom(sourceLine);
        }

        for (int i = 6; i < 8; i++)
        {
            // When the source has no optional line, this set's slot is left as it is rather than
            // cleared. When it has one, the slot is replaced by a new line owned by this set.
            if (source.m_borders[i] == null)
                continue;

            m_borders[i] = new BorderLine(this);
            m_borders[i].CopyFrom(source.m_borders[i]);
        }
    }
    #endregion
}

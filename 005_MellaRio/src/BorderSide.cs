/*
 * Holds one border edge of a style: a line type plus a color kept either as an indexed state or as
 * an RGB or theme value. Setting the color or the line type through the public properties marks
 * the owning style as changed and sets one bit in its ChangeFlags, chosen by the edge Mode.
 * Reading or copying a color goes through the owner's Style.Parent.ColorContext, so the owner
 * needs a style with a parent first.
 */
using System;
using System.Drawing;

[Serializable]
internal class BorderSide
{
    #region Fields

    /// <summary>
    /// Owner whose Style receives the change bits and supplies the color context.
    /// </summary>
    private SlotHolder m_owner;
    internal ThemeColor ColorState;
    private BorderSide2 m_pattern;
    private ArrowType m_patternLink;

    #endregion

    #region Constructors

    internal BorderSide(SlotHolder owner)
    {
        m_owner = owner;
        ColorState = new ThemeColor(false);
        // A new side starts indexed, which the Color getter reports as black.
        ColorState.IsIndexed(true);

    }

    internal BorderSide( SlotHolder owner, BorderSide2 pattern )
    {
        m_owner = owner;
        ColorState = new ThemeColor(false);
        ColorState.IsIndexed(true);
        m_pattern = pattern;
    }

    #endregion

    #region Properties

    public Color Color
    {
        get
        {
            // Any indexed state reads back as black without consulting the context.
            if (ColorState.IsIndexed())
                return Color.Black;

            return ColorState.ResolveColor(m_owner.Style.Parent.ColorContext);
        }
        set
        {
            // Empty and black both become indexed, so setting Color.Black stores no RGB value and
            // still reads back as Color.Black through the indexed branch.
            if (ColorUtil.IsEmpty(value) || value == Color.Black)
                ColorState.IsIndexed(true);
            else
                ColorState.SetColor(AttributeId.Rgb, value.ToArgb());

            // Clearing transforms keeps earlier adjustments from applying to the newly set color.
            ColorState.ClearTransforms();

            if (!m_owner.Style.BorderChanged)
                m_owner.Style.BorderChanged = true;

            // Each of the eight edge modes sets its own bit in the top byte of ChangeFlags, for
            // example Left sets 0x01000000 and Outline sets 0x80000000. Any other mode value sets
            // no bit.
            switch (m_pattern)
            {
                case BorderSide2.Left:
                    m_owner.Style.ChangeFlags |= 0x01000000u;
                    break;
                case BorderSide2.Right:
                    m_owner.Style.ChangeFlags |= 0x02000000u;
                    break;
                case BorderSide2.Top:
                    m_owner.Style.ChangeFlags |= 0x04000000u;
                    break;
                case BorderSide2.Bottom:
                    m_owner.Style.ChangeFlags |= 0x08000000u;
                    break;
                case BorderSide2.DiagonalDown:
                    m_owner.Style.ChangeFlags |= 0x40000000u;
                    break;
                case BorderSide2.DiagonalUp:
                    m_owner.Style.ChangeFlags |= 0x20000000u;
                    break;
                case BorderSide2.AllEdges:
                    m_owner.Style.ChangeFlags |= 0x10000000u;
                    break;
                case BorderSide2.Outline:
                    m_owner.Style.ChangeFlags |= 0x80000000u;
                    break;
            }
        }
    }

    internal BorderSide2 Mode
    {
        get
        {
            return m_pattern;
        }
        set
        {
            m_pattern = value;
        }
    }

    public ArrowType Border
    {
        // The line type set here is compared first by both DiffersFrom overloads.
        get { return m_patternLink; }
        set
        {
            m_patternLink = value;

            if (m_owner.Style != null)
                m_owner.Style.BorderChanged = true;

            switch (m_pattern)
            {
                case BorderSide2.Left:
                    m_owner.Style.ChangeFlags |= 0x01000000u;
                    break;
                case BorderSide2.Right:
                    m_owner.Style.ChangeFlags |= 0x02000000u;
                    break;
                case BorderSide2.Top:
                    m_owner.Style.ChangeFlags |= 0x04000000u;
                    break;
                case BorderSide2.Bottom:
                    m_owner.Style.ChangeFlags |= 0x08000000u;
                    break;
                case BorderSide2.DiagonalDown:
                    m_owner.Style.ChangeFlags |= 0x40000000u;
                    break;
                case BorderSide2.DiagonalUp:
                    m_owner.Style.ChangeFlags |= 0x20000000u;
                    break;
                case BorderSide2.AllEdges:
                    m_owner.Style.ChangeFlags |= 0x10000000u;
                    break;
                case BorderSide2.Outline:
                    m_owner.Style.ChangeFlags |= 0x80000000u;
                    break;
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Stores the line type without setting BorderChanged or any ChangeFlags bit, unlike the Border
    /// setter.
    /// </summary>
    internal void AssignBorder( ArrowType border )
    {
        m_patternLink = border;
    }

    internal void CopyFrom( BorderSide cell )
    {
        // A theme color is resolved against its parent's ColorContext. When the source has a
        // different parent, the color is converted to RGB using the source's context, so it keeps
        // its appearance. With the same parent, the state is copied as it is.
        if ( cell.ColorState.Kind() == AttributeId.Theme
            && !ReferenceEquals( cell.m_owner.Style.Parent, m_owner.Style.Parent ) )
        {
            ColorState.SetColor( AttributeId.Rgb,
                    cell.ColorState.ResolveRgb( cell.m_owner.Style.Parent.ColorContext ) );
        }
        else
        {
            ColorState.CopyFrom( cell.ColorState );
        }

        // Mode is not copied, so this side keeps its own edge.
        m_patternLink = cell.m_patternLink;
    }

    /// <summary>
    /// Returns false when the line types differ and true when both are None, ignoring color.
    /// Otherwise it returns true only when IsNotEquivalent reports false for the two colors under
    /// the two contexts.
    /// </summary>
    internal bool DiffersFrom( BorderSide other, EvaluationContext firstTable, EvaluationContext secondTable )
    {
        if ( m_patternLink != other.m_patternLink )
            return false;

        if ( m_patternLink == ArrowType.None )
            return true;

        if ( !ColorState.IsNotEquivalent( other.ColorState, firstTable, secondTable ) )
            return true;

        return false;
    }

    /// <summary>
    /// Uses the same order of checks, but compares the colors with ColorState.DiffersFrom and no
    /// evaluation contexts.
    /// </summary>
    internal bool DiffersFrom( BorderSide other )
    {
        if ( m_patternLink != other.m_patternLink )
            return false;
        else if ( m_patternLink == ArrowType.None )
            return true;
        else if ( !ColorState.DiffersFrom( other.ColorState ) )
            return true;

        return false;
    }

    #endregion
}

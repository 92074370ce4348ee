/// <summary>
/// Models a drawing shape of one fixed node kind whose six enum-typed properties are stored as
/// integers through Commands().awxz(), each under its own key from 0x1d0 to 0x1d5. Getters read
/// with baoo and setters write with baok, casting between the enum and int.
/// </summary>
internal class GridItem : DrawingShape
{
    /// <summary>
    /// Both constructors pass this node kind to the base class, so every GridItem gets the same
    /// kind.
    /// </summary>
    private const NodeKind GridNodeKind = (NodeKind)0x1e;
    private const FormatCode DefaultFormatCode = (FormatCode)0xfff;

    // Methods
    internal GridItem(ItemList2 owner)
        : base(owner, GridNodeKind, DefaultFormatCode, owner)
    {
    }

    /// <summary>
    /// Same as the other constructor, but the caller chooses the format code instead of
    /// DefaultFormatCode.
    /// </summary>
    internal GridItem(ItemList2 owner, FormatCode formatCode)
        : base(owner, GridNodeKind, formatCode, owner)
    {
    }

    /// <summary>
    /// The int read is cast straight to the enum, so a stored number with no named member comes
    /// back unchanged.
    /// </summary>
    internal DataFormatKind Width
    {
        get
        {
            return (DataFormatKind)this.Commands().awxz().baoo(0x1d0, 0);
        }
        set
        {
            this.Commands().awxz().baok(0x1d0, 0, (int)value);
        }
    }

    /// <summary>
    /// Origin and Anchor share a type but use separate keys (0x1d2, 0x1d4), so setting one leaves
    /// the other as it was.
    /// </summary>
    internal Alignment2 Origin
    {
        get
        {
            return (Alignment2)this.Commands().awxz().baoo(0x1d2, 1);
        }
        set
        {
            this.Commands().awxz().baok(0x1d2, 0, (int)value);
        }
    }

    /// <summary>
    /// Style and Brush likewise use separate keys, 0x1d3 and 0x1d5.
    /// </summary>
    internal Rotation2 Style
    {
        get
        {
            return (Rotation2)this.Commands().awxz().baoo(0x1d3, 1);
        }
        set
        {
            this.Commands().awxz().baok(0x1d3, 0, (int)value);
        }
    }

    internal DataFormatKind Height
    {
        get
        {
            return (DataFormatKind)this.Commands().awxz().baoo(0x1d1, 0);
        }
        set
        {
            this.Commands().awxz().baok(0x1d1, 0, (int)value);
        }
    }

    internal Alignment2 Anchor
    {
        get
        {
            return (Alignment2)this.Commands().awxz().baoo(0x1d4, 1);
        }
        set
        {
            this.Commands().awxz().baok(0x1d4, 0, (int)value);
        }
    }

    internal Rotation2 Brush
    {
        get
        {
            return (Rotation2)this.Commands().awxz().baoo(0x1d5, 1);
        }
        set
        {
            this.Commands().awxz().baok(0x1d5, 0, (int)value);
        }
    }

    /// <summary>
    /// Hands the copy of the source's state to the base CopyFrom along with the render state.
    /// </summary>
    internal void InitializeFrom(GridItem source, RenderState state)
    {
        this.CopyFrom(source, state);
    }
}

/*
 * Keeps four integer edges, a selected flag and a label for a block tagged MarkerType.Anchor, on
 * top of the extent, offset, scale and margin values handled by BlockContext. Each setter stores
 * its value, then calls rmb(false), clears one flag and calls rki. The four base-value setters
 * pass false to rki and the four edge setters pass true. SetBounds and CopyFrom write the edges
 * directly, with none of those calls. ApplyStyle sets colors or alignment depending on whether
 * rkv().rpx() is a group kind.
 */
using System.Drawing;

internal class ExtendedAnchor : BlockContext
{
    #region Fields
    
    /// <summary>
    /// These fields are public, so code that writes them directly skips the rmb, flag and rki calls
    /// that SetLeft and the other edge setters make.
    /// </summary>
    internal int Left;
    internal int Top;
    internal int Right;
    internal int Bottom;
    internal byte[] Data;   // For internal use
    private bool selected;
    private string label;
    #endregion

    #region Constructor

    #region ExtendedAnchor
    /// <summary>
    /// Constructor only for internal use.
    /// </summary>
    /// <param name="book">Book object.</param>
    internal ExtendedAnchor(WorkbookContext2 book)
        : base(book)
    {
        rkg(MarkerType.Anchor);
    }
    #endregion

    #endregion

    #region Methods

    #region GetExtent
    public override int GetExtent()
    {
        return rlr();
    }
    #endregion

    #region SetExtent

    public override void SetExtent(int value)
    {
        this.rlq(value);
        this.rmb(false);
        // SetLeft also clears rjb. SetOffset and SetTop clear rjc. SetScale, SetMargin, SetRight
        // and SetBottom all clear rkb.
        this.rjb = false;
        // Passes false, while the edge setters below pass true.
        this.rki(false);
    }
    #endregion

    #region GetOffset
    public override int GetOffset()
    {
        return rlt();
    }
    #endregion

    #region SetOffset

    public override void SetOffset(int value)
    {
        this.rls(value);
        this.rmb(false);
        this.rjc = false;
        this.rki(false);
    }
    #endregion

    #region GetScale
    public override int GetScale()
    {
        return rlu();
    }
    #endregion

    #region SetScale

    public override void SetScale(int value)
    {
        this.rlv(value);
        this.rmb(false);
        this.rkb = false;
        this.rki(false);
    }
    #endregion

    #region GetMargin
    public override int GetMargin()
    {
        return rlx();
    }
    #endregion
    
    #region SetMargin

    public override void SetMargin(int value)
    {
        this.rlw(value);
        this.rmb(false);
        this.rkb = false;
        this.rki(false);
    }
    #endregion

    #region GetLeft
    public int GetLeft()
    {
        return Left;
    }
    #endregion
    
    #region SetLeft

    public void SetLeft(int value)
    {
        Left = value;
        this.rmb(false);
        this.rjb = false;
        // Passes true, unlike the extent, offset, scale and margin setters.
        this.rki(true);
    }
    #endregion
    
    #region GetTop
    public int GetTop()
    {
        return Top;
    }
    #endregion

    #region SetTop

    public void SetTop(int value)
    {
        Top = value;
        this.rmb(false);
        this.rjc = false;
        this.rki(true);
    }
    #endregion
    
    #region GetBottom
    public int GetBottom()
    {
        return Bottom;
    }
    #endregion

    #region SetBottom
    public void SetBottom(int value)
    {
        this.Bottom = value;
        this.rmb(false);
        this.rkb = false;
        this.rki(true);
    }
    #endregion
    
    #region GetRight
    public int GetRight()
    {
        return Right;
    }
    #endregion

    #region SetRight
    public void SetRight(int value)
    {
        this.Right = value;
        this.rmb(false);
        this.rkb = false;
        this.rki(true);
    }
    #endregion

    #region SetBounds
    /// <summary>
    /// Writes all four edges at once and makes none of the rmb, flag or rki calls that the
    /// single-edge setters make.
    /// </summary>
    internal void SetBounds(int left, int top, int right, int bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }
    #endregion

    #region IsSelected
    internal bool IsSelected()
    {
        return selected;
    }
    #endregion

    #region SetSelected
    internal void SetSelected(bool value)
    {
        this.selected = value;
    }
    #endregion

    #region GetLabel
    internal string GetLabel()
    {
        return label;
    }
    #endregion

    #region SetLabel
    internal void SetLabel(string value)
    {
        this.label = value;
    }
    #endregion
    
    #region CopyFrom
    internal void CopyFrom(ExtendedAnchor source)
    {
        // Copies the base state first, then the four edges. Selected, label and Data are not
        // copied.
        this.rkg(source);

        this.Left = source.GetLeft();
        this.Top = source.GetTop();
        this.Right = source.GetRight();
        this.Bottom = source.GetBottom();
    }
    #endregion

    #region ApplyStyle
    internal void ApplyStyle()
    {
        // For group kinds this calls argg(false) and sets Automatic alignment. For all other kinds
        // it sets gray colors with channel values 128 and 192.
        if (ShapeCollection2.IsGroupKind(rkv().rpx()) == true)
        {
            rky().argg(false);
            rla().orp(CellAlignment2.Automatic);
        }
        else
        {
            // The color is set first, and then ColorMode2.Manual through a second arfo overload.
            rky().arfo(Color.FromArgb(128, 128, 128));
            rky().arfo(ColorMode2.Manual);
            rla().orr(Color.FromArgb(192, 192, 192));
        }
    }
    #endregion

    #endregion
}

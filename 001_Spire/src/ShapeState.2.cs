/*
 * Keeps per-shape flags, layout rectangles and angle data around a BorderStyle model built from a
 * page, a target object and an effect type. Most state is exposed twice: as a public property and
 * as an explicit IShape2 member that forwards to it. Alignment, Order and Caption have public
 * setters only and can be read solely through IShape2. CanRender and IsPathValid return true when
 * particular flags are set, and IsPathValid also checks the series behind the model's target.
 * GetQuadrant classifies Angle by combining two range tests.
 */
using System;
using System.Drawing;

internal partial class ShapeState : IShape2
{
    BorderStyle model;

    #region further properties
    bool isLocked;
    bool isHidden;
    bool isSelected;
    bool isFlipped;
    bool isRotated;
    bool isGrouped;
    private LabelAnchor alignment;
    private ShapePlacement placement;
    private int order;
    private TextAlignment2 fillMode;
    private TextAlignment2 strokeMode;
    private bool isVisible;
    private string caption;
    internal System.Drawing.RectangleF Bounds;
    internal System.Drawing.RectangleF RenderBounds;
    internal System.Drawing.RectangleF TextBounds;
    internal double Angle;
    internal bool IsMirrored;
    private bool isEnabled = true;
    private string text = "";
    private ShapeFormat2 format = new ShapeFormat2();
    internal System.Drawing.PointF Center = PointF.Empty;
    internal System.Drawing.PointF Anchor = PointF.Empty;
    internal System.Drawing.PointF Offset = PointF.Empty;
    #endregion

    /// <summary>
    /// Flags start false, anchors None, fill and stroke modes Left, and caption null. isEnabled
    /// stays true and text stays empty from their initializers, and isVisible keeps its default of
    /// false.
    /// </summary>
    internal ShapeState(ChartData parentPage, Object targetObject, EffectType type)
    {
        model = new BorderStyle(parentPage, targetObject, type);
        isLocked = false;
        isHidden = false;
        isSelected = false;
        isFlipped = false;
        isRotated = false;
        isGrouped = false;
        alignment = LabelAnchor.None;
        placement = ShapePlacement.None;
        order = 0;
        fillMode = TextAlignment2.Left;
        strokeMode = TextAlignment2.Left;
        caption = null;
        format = new ShapeFormat2();
    }

    internal BorderStyle Model
    {
        get { return model; }
    }

    /// <summary>
    /// Returns the same object as Model, typed as IBorderFormat for interface callers.
    /// </summary>
    public IBorderFormat Host
    {
        get { return model; }
    }

    IBorderFormat IShape2.GetHost()
    {
        return Host;
    }

    /// <summary>
    /// True as soon as there is a non-empty action name or any of the grouped, hidden, flipped,
    /// locked or rotated flags is set. IsSelected, IsEnabled and IsVisible play no part, and the
    /// order of the tests does not change the result.
    /// </summary>
    internal bool CanRender()
    {
        if (GetActionName() != null && GetActionName().Length > 0)
        {
            return true;
        }
        else if (IsGrouped)
        {
            return true;
        }
        else if (IsHidden)
        {
            return true;
        }
        else if (IsFlipped)
        {
            return true;
        }
        else if (IsLocked)
        {
            return true;
        }
        else if (IsRotated)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    bool IShape2.GetIsHidden()
    {
        return IsHidden;
    }

    void IShape2.SetIsHidden(bool value)
    {
        IsHidden = value;
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    bool IShape2.GetIsSelected()
    {
        return IsSelected;
    }

    void IShape2.SetIsSelected(bool value)
    {
        IsSelected = value;
    }

    public bool IsFlipped
    {
        get { return isFlipped; }
        set { isFlipped = value; }
    }

    bool IShape2.GetIsFlipped()
    {
        return IsFlipped;
    }

    void IShape2.SetIsFlipped(bool value)
    {
        IsFlipped = value;
    }

    public bool IsRotated
    {
        get { return isRotated; }
        set { isRotated = value; }
    }

    bool IShape2.GetIsRotated()
    {
        return IsRotated;
    }

    void IShape2.SetIsRotated(bool value)
    {
        IsRotated = value;
    }

    public bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    bool IShape2.GetIsLocked()
    {
        return IsLocked;
    }

    void IShape2.SetIsLocked(bool value)
    {
        IsLocked = value;
    }

    public bool IsGrouped
    {
        get { return isGrouped; }
        set { isGrouped = value; }
    }

    bool IShape2.GetIsGrouped()
    {
        return IsGrouped;
    }

    void IShape2.SetIsGrouped(bool value)
    {
        IsGrouped = value;
    }

    /// <summary>
    /// Alignment can be read only through IShape2, because the public property has only a setter.
    /// Order and Caption follow the same split.
    /// </summary>
    LabelAnchor IShape2.Alignment
    {
        get { return alignment; }
    }

    public LabelAnchor Alignment
    {
        set { alignment = value; }
    }

    ShapePlacement IShape2.GetPlacement()
    {
        return Placement;
    }

    public ShapePlacement Placement
    {
        get { return placement; }
        set { placement = value; }
    }

    int IShape2.Order
    {
        get { return order; }
    }

    public int Order
    {
        set { order = value; }
    }

    TextAlignment2 IShape2.GetFillMode()
    {
        return FillMode;
    }

    public TextAlignment2 FillMode
    {
        get { return fillMode; }
        set { fillMode = value; }
    }

    TextAlignment2 IShape2.GetStrokeMode()
    {
        return StrokeMode;
    }

    public TextAlignment2 StrokeMode
    {
        get { return strokeMode; }
        set { strokeMode = value; }
    }

    string IShape2.GetText()
    {
        return Text;
    }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    bool IShape2.GetIsEnabled()
    {
        return IsEnabled;
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    void IShape2.SetIsEnabled(bool value)
    {
        IsEnabled = value;
    }

    bool IShape2.GetIsVisible()
    {
        return IsVisible;
    }

    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    void IShape2.SetIsVisible(bool value)
    {
        IsVisible = value;
    }

    string IShape2.Caption
    {
        get { return caption; }
    }

    public string Caption
    {
        set { caption = value; }
    }

    /// <summary>
    /// Unlike CanRender, this counts the flip and group flags only when the series behind the
    /// target supports them.
    /// </summary>
    internal bool IsPathValid()
    {
        if (GetActionName() != null && GetActionName() != "")
            return true;
        else if (IsLocked)
            return true;
        else if (IsHidden)
            return true;
        else if (IsRotated)
            return true;

        // The series is the target itself when the target is a DataSeries, or the series of a
        // DataPoint2's owner. For any other target it stays null, and a flipped or grouped shape
        // then returns false.
        DataSeries target = null;
        if (model.GetTarget() is DataSeries)
        {
            target = (DataSeries)model.GetTarget();
        }
        else if (model.GetTarget() is DataPoint2)
        {
            target = ((DataPoint2)model.GetTarget()).GetOwner().GetSeries();
        }

        if (target != null && target.SupportsFlip() && IsFlipped)
            return true;
        else if (target != null && target.SupportsGrouping() && IsGrouped)
            return true;
        else
            return false;
    }

    public IStyleCollection Format
    {
        get { return format; }
    }

    IStyleCollection IShape2.GetFormat()
    {
        return Format;
    }

    #region Methods
    /// <summary>
    /// True only for Angle strictly between -3π/2 and -π/2 radians. For example, -2.0 is inside,
    /// while -1.0 and -5.0 are not.
    /// </summary>
    internal bool IsInLowerHalf()
    {
        if (Angle > -4.71238898038469 && Angle < -1.5707963267948966)
            return true;
        else
            return false;
    }

    /// <summary>
    /// True for Angle in the open range from -π up to the small tolerance, or below -2π plus that
    /// tolerance. For example, -0.5 gives true, while 1.0 and -4.0 give false.
    /// </summary>
    internal bool IsNearZeroAngle()
    {
        double tolerance = 0.008697830681563268;
        if (Angle < tolerance && Angle > -3.141592653589793)
            return true;
        else if (Angle < -6.283185307179586 + tolerance)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Neither test true gives 1, near-zero alone gives 2, both give 3, and lower-half alone gives
    /// 4. Tracing values: 1.0 gives 1, -0.5 gives 2, -2.0 gives 3, and -4.0 gives 4.
    /// </summary>
    internal int GetQuadrant()
    {
        if (!IsInLowerHalf() && !IsNearZeroAngle())
            return 1;
        else if (!IsInLowerHalf())
            return 2;
        else if (IsNearZeroAngle())
            return 3;
        else
            return 4;
    }
    #endregion
}

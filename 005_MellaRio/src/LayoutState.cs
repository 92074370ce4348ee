/// <summary>
/// Keeps two sets of bounds for a chart layout element: the inherited position and size behind
/// Left, Top, Width and Height, and a separate manual set in Left2 to Height2 behind the Manual
/// properties. Each setter of either set marks the layout invalid and clears a fixed flag.
/// Inherited setters unlock the element, while manual setters lock it.
/// </summary>
internal class LayoutState : LayoutNode
{
    internal int Left2;
    internal int Top2;
    internal int Width2;
    internal int Height2;
    internal byte[] ImageData;
    private bool isLocked;
    private string caption;

    /// <summary>
    /// For chart types that ChartElementRules reports as fixed layout, the border is disabled and
    /// the annotation hidden, each fetched or created first, and the method returns; otherwise it
    /// only reads IsAutoSize.
    /// </summary>
    internal void Apply()
    {
        if (ChartElementRules.IsFixedLayoutType(OwnerDocument().ChartType))
        {
            GetOrCreateBorder().SetEnabled(false);
            GetOrCreateAnnotation().SetVisibility(ElementVisibility.Hidden);
            return;
        }
        _ = OwnerDocument().IsAutoSize;
    }

    internal LayoutState(ChartModel2 chartModel) : base(chartModel)
    {
        SetCellMode(CellMode.Manual);
    }

    public override int Left
    {
        get { return GetLeft(); }
        set
        {
            // Writing an inherited bound unlocks the element, the opposite of the matching Manual
            // setter.
            SetLeft(value);
            SetLayoutValid(false);
            leftFixed = false;
            SetLocked(false);
        }
    }

    public override int Top
    {
        get { return GetTop(); }
        set
        {
            SetTop(value);
            SetLayoutValid(false);
            topFixed = false;
            SetLocked(false);
        }
    }

    public override int Width
    {
        get { return GetWidth(); }
        set
        {
            SetWidth(value);
            SetLayoutValid(false);
            widthFixed = false;
            SetLocked(false);
        }
    }

    public override int Height
    {
        get { return GetHeight(); }
        set
        {
            SetHeight(value);
            SetLayoutValid(false);
            widthFixed = false;
            SetLocked(false);
        }
    }

    public int ManualLeft
    {
        get { return Left2; }
        set
        {
            // Manual values go only into the Left2 to Height2 fields, never into the inherited
            // bounds.
            Left2 = value;
            SetLayoutValid(false);
            leftFixed = false;
            SetLocked(true);
        }
    }

    public int ManualTop
    {
        get { return Top2; }
        set
        {
            Top2 = value;
            SetLayoutValid(false);
            topFixed = false;
            SetLocked(true);
        }
    }

    public int ManualHeight
    {
        get { return Height2; }
        set
        {
            Height2 = value;
            SetLayoutValid(false);
            widthFixed = false;
            SetLocked(true);
        }
    }

    public int ManualWidth
    {
        get { return Width2; }
        set
        {
            Width2 = value;
            SetLayoutValid(false);
            widthFixed = false;
            SetLocked(true);
        }
    }

    /// <summary>
    /// Unlike the Manual setters, this writes all four fields without invalidating the layout,
    /// clearing fixed flags or changing the lock.
    /// </summary>
    internal void SetBounds2(int left, int top, int width, int height)
    {
        Left2 = left;
        Top2 = top;
        Width2 = width;
        Height2 = height;
    }

    internal bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    internal string Caption
    {
        get { return caption; }
        set { caption = value; }
    }

    internal void CopyFrom(LayoutState source)
    {
        // Only base state and the four manual bounds are copied; the lock, caption and ImageData
        // of the target are left unchanged.
        base.CopyFrom(source);
        Left2 = source.ManualLeft;
        Top2 = source.ManualTop;
        Width2 = source.ManualWidth;
        Height2 = source.ManualHeight;
    }
}

internal partial class ElementState
{
    internal ShapeLayoutWriter Root;
    /// <summary>
    /// Bit set read and written by the flag accessors below: 0x1 anchored, 0x2 docked, 0x4
    /// floating, 0x8 hidden, 0x10 pinned; each setter clears its bit with the complementary mask,
    /// so the other bits are kept.
    /// </summary>
    private byte flags;
    protected internal bool AutoWidth = true;
    protected internal bool AutoHeight = true;
    /// <summary>
    /// Starts true; cleared by MarkClean, SetBinding, SetLink, position setters,
    /// SetEnabledState(false) and SetSelected when the selection changes, and copied by CopyFrom.
    /// </summary>
    private bool needsLayout = true;
    private bool hasChanges;
    private bool hasSlice;
    private bool hasBounds;
    /// <summary>
    /// Slice coordinates; hasSlice turns true when any single-side slice setter runs.
    /// </summary>
    private int sliceLeft, sliceTop, sliceRight, sliceBottom;
    /// <summary>
    /// Grid coordinates; hasBounds turns true only through SetGridBounds.
    /// </summary>
    private int gridLeft, gridTop, gridRight, gridBottom;
    private int left, top, right, bottom;
    /// <summary>
    /// -1 means no resource index; BuildSurface, ResolveSurface and CopyFrom test for that value.
    /// </summary>
    protected int ResourceIndex = -1;
    protected bool IsVisibleFlag = true;
    protected internal bool IsEnabledFlag = true;
    internal bool Selected;

    private ObjectLayer owner;
    private SheetRenderer2 context;
    private BorderInfo binding;
    private AreaFill link;
    protected FontInfo2 Surface;
    protected ContainerScope Container;
    private CellFormat9 frameInfo;
    private CanvasNode canvas;

    internal ElementState(SheetRenderer2 context)
    {
        this.context = context;
    }

    /// <summary>
    /// The argument is ignored; the call only clears the layout flag.
    /// </summary>
    internal void MarkClean(object state)
    {
        needsLayout = false;
    }

    public bool IsPinned()
    {
        return (this.flags & 0x10) != 0;
    }

    public void SetPinned(bool value)
    {
        if(value)
        {
            this.flags |= 0x10;
        }
        else
            this.flags &= 0xEF;
    }

    /// <summary>
    /// Alias of the anchored bit 0x1, so SetLocked and SetAnchored change the same state.
    /// </summary>
    public bool IsLocked()
    {
        return IsAnchored();
    }

    public void SetLocked(bool value)
    {
        SetAnchored(value);
    }

    /// <summary>
    /// Alias of the docked bit 0x2.
    /// </summary>
    public bool IsReadOnly()
    {
        return IsDocked();
    }

    public void SetReadOnly(bool value)
    {
        SetDocked(value);
    }

    internal bool IsAnchored()
    {
        return (this.flags & 0x1) != 0;
    }

    internal void SetAnchored(bool value)
    {
        if(value)
        {
            this.flags |= 0x1;
        }
        else
            this.flags &= 0xFE;
    }

    internal bool IsDocked()
    {
        return (this.flags & 0x2) != 0;
    }

    internal void SetDocked(bool value)
    {
        if(value)
        {
            this.flags |= 0x2;
        }
        else
            this.flags &= 0xFD;
    }

    internal bool IsFloating()
    {
        return (this.flags & 0x4) != 0;
    }

    internal void SetFloating(bool value)
    {
        if(value)
        {
            this.flags |= 0x4;
        }
        else
            this.flags &= 0xFB;
    }

    internal bool IsHiddenFlag()
    {
        return (this.flags & 0x8) != 0;
    }

    internal void SetHiddenFlag(bool value)
    {
        if(value)
        {
            this.flags |= 0x8;
        }
        else
            this.flags &= 0xF7;
    }

    internal SheetRenderer2 GetContext()
    {
        return this.context;
    }

    internal ObjectLayer GetOwner()
    {
        return this.owner;
    }

    internal void SetOwner(ObjectLayer value)
    {
        this.owner = value;
    }

    /// <summary>
    /// Overwrites the four position fields with fixed values, leaving the layout, auto-size and
    /// anchored flags untouched.
    /// </summary>
    internal void ApplyDefaults()
    {
        this.left = 365;
        this.top = 213;
        this.right = 3270;
        this.bottom = 3574;
    }

    /// <summary>
    /// Creates the binding lazily and saves and restores needsLayout around the creation, so the
    /// first call leaves the layout flag as it was; chart nodes also get apyu(false) on creation.
    /// </summary>
    public BorderInfo EnsureBinding()
    {
        if(this.binding == null)
        {
            bool previous = this.needsLayout;
            this.binding = new BorderInfo(this.context,this);
            if(this is ChartNode)
                this.binding.apyu(false);
            this.needsLayout = previous;
        }
        return this.binding;
    }

    internal BorderInfo GetBinding()
    {
        return this.binding;
    }

    /// <summary>
    /// Unlike EnsureBinding, this gives the new value a back reference through apxn(this) and
    /// always clears needsLayout, even when value is null.
    /// </summary>
    internal void SetBinding(BorderInfo value)
    {
        this.binding = value;
        if(value != null)
        {
            value.apxn(this);
        }
        this.needsLayout = false;
    }

    public AreaFill EnsureLink()
    {
        if(this.link == null)
        {
            bool previous = this.needsLayout;
            this.link = new AreaFill(this.context,this);
            if(this is ChartNode)
                this.link.ohn(AlignmentKind2.OwnerMode);
            this.needsLayout = previous;
        }
        return this.link;
    }

    internal AreaFill GetLink()
    {
        return this.link;
    }

    /// <summary>
    /// Sets the link's ohd back reference to this element when non-null and, as with SetBinding,
    /// clears needsLayout in every case.
    /// </summary>
    internal void SetLink(AreaFill value)
    {
        this.link = value;
        if(value != null)
            this.link.ohd = this;
        this.needsLayout = false;
    }

    /// <summary>
    /// Virtual entry point that, in this class, only forwards to BuildSurface, so reading the
    /// surface creates it on first use.
    /// </summary>
    public virtual FontInfo2 GetSurface()
    {
        return this.BuildSurface();
    }

    /// <summary>
    /// Builds the surface once; later calls return the cached object unchanged. With a resource
    /// index it takes the value from srk and adds a copy of the item from reh, if any; otherwise
    /// cells under the srt().aenx() condition are filled by CellData.acwe; otherwise a default
    /// value from the row cursor is used, plus a new Item(context, 10, true) while the element is
    /// visible. The first two branches return early, so they skip that last visible Item step.
    /// </summary>
    public virtual FontInfo2 BuildSurface()
    {
        if(this.Surface == null)
        {
            this.Surface = new FontInfo2(this.context.WorkbookInfoValue(),null,true);
            this.Surface.wty(10.0);
            if(this.ResourceIndex != -1)
            {
                this.Surface.wua(this.GetContext().WorkbookInfoValue().srk(this.ResourceIndex));
                this.Surface.wtl.gxm(true);
                Item item = this.GetContext().reh(this.ResourceIndex);
                if(item != null)
                {
                    Item copy = new Item(item.adco,0,false);
                    copy.adcp(item);
                    this.Surface.wua(copy);
                }
                return this.Surface;
            }
            if(this.context.WorkbookInfoValue().srt().aenx() && this is CellData)
            {
                CellData.acwe(this.context,this.Surface,((CellData)this).acvq == null);
                return this.Surface;
            }
            this.Surface.wua(this.context.RowCursorValue().__n4a44dc15364204a80fe80e90());
            if(this.IsVisible())
                this.Surface.wua(new Item(this.GetContext(),10,true));
        }
        return this.Surface;
    }

    /// <summary>
    /// Reads without creating: when no surface is built yet but a resource index is set, returns
    /// the value from srk; otherwise returns the field, which may be null.
    /// </summary>
    internal FontInfo2 ResolveSurface()
    {
        if(this.Surface == null && this.ResourceIndex != -1)
        {
            return this.context.WorkbookInfoValue().srk(this.ResourceIndex);
        }
        return this.Surface;
    }

    internal int GetResourceIndex()
    {
        return this.ResourceIndex;
    }

    internal void SetResourceIndex(int value)
    {
        this.ResourceIndex = value;
    }

    public virtual bool IsVisible()
    {
        return this.IsVisibleFlag;
    }

    /// <summary>
    /// Returns early when the state does not change. Making visible only touches a surface that
    /// already exists. Hiding calls BuildSurface first, which can create the surface, and since the
    /// flag is still true at that point the default branch also adds its visible Item before
    /// wua(null) runs; the flag is written last.
    /// </summary>
    public virtual void SetVisible(bool b)
    {
        if(this.IsVisibleFlag == b)
            return;

        if(b)
        {
            if(this.Surface != null)
                this.Surface.wua(new Item(this.context,this.Surface.wuu(),true));
        }
        else
            this.BuildSurface().wua((object)null);

        this.IsVisibleFlag = b;
    }

    /// <summary>
    /// Writes the flag first and never creates a surface: with no surface built yet only the flag
    /// changes, and the given item is applied only when visible is true.
    /// </summary>
    internal void ApplyVisibility(bool visible, Item item)
    {
        this.IsVisibleFlag = visible;
        if(this.Surface != null)
        {
            if (visible)
            {
                this.Surface.wua(item);
            }
            else
            {
                this.Surface.wua((object)null);
            }
        }
    }

    /// <summary>
    /// GetContainer, GetParentContainer, SetContainer, AssignContainer and BindContainer all read
    /// or write the same Container field.
    /// </summary>
    public ContainerScope GetContainer()
    {
        return this.Container;
    }

    public void SetContainer(ContainerScope value)
    {
        this.Container = value;
    }

    public ContainerScope GetParentContainer()
    {
        return this.Container;
    }

    public void AssignContainer(ContainerScope value)
    {
        this.Container = value;
    }

    internal void BindContainer(ContainerScope value)
    {
        this.Container = value;
    }

    /// <summary>
    /// True if either auto-size flag is set; both start true.
    /// </summary>
    internal bool IsAutoSized()
    {
        return (this.AutoWidth || this.AutoHeight);
    }

    internal bool IsAutoWidth()
    {
        return this.AutoWidth;
    }

    internal void SetAutoWidth(bool value)
    {
        this.AutoWidth = value;
    }

    internal bool IsAutoHeight()
    {
        return this.AutoHeight;
    }

    internal void SetAutoHeight(bool value)
    {
        this.AutoHeight = value;
    }

    internal bool GetEnabledState()
    {
        return this.IsEnabledFlag;
    }

    /// <summary>
    /// Disabling also clears needsLayout; enabling leaves it as it is.
    /// </summary>
    internal void SetEnabledState(bool value)
    {
        this.IsEnabledFlag = value;
        if(!value)
            this.SetNeedsLayout(false);
    }

    public bool IsEnabled()
    {
        return this.IsEnabledFlag;
    }

    public void SetEnabled(bool value)
    {
        this.SetEnabledState(value);
    }

    public virtual int GetLeft()
    {
        return this.left;
    }

    /// <summary>
    /// Besides storing the value, clears needsLayout and AutoWidth, sets the anchored bit and marks
    /// hasChanges; SetLeftRaw stores the value only.
    /// </summary>
    public virtual void SetLeft(int value)
    {
        this.left = value;
        this.SetNeedsLayout(false);
        this.AutoWidth = false;
        this.SetAnchored(true);
        this.hasChanges = true;
    }

    internal void SetLeftRaw(int value)
    {
        this.left = value;
    }

    internal int GetLeftRaw()
    {
        return this.left;
    }

    public virtual int GetTop()
    {
        return this.top;
    }

    /// <summary>
    /// Clears both AutoHeight and AutoWidth, along with the other effects listed for SetLeft.
    /// </summary>
    public virtual void SetTop(int value)
    {
        this.top = value;
        this.SetNeedsLayout(false);
        this.AutoHeight = false;
        this.AutoWidth = false;
        this.SetAnchored(true);
        this.hasChanges = true;
    }

    internal void SetTopRaw(int value)
    {
        this.top = value;
    }

    internal int GetTopRaw()
    {
        return this.top;
    }

    public virtual int GetRight()
    {
        return this.right;
    }

    /// <summary>
    /// Clears needsLayout and IsEnabledFlag and sets hasChanges; the auto-size flags and the
    /// anchored bit are left unchanged.
    /// </summary>
    public virtual void SetRight(int value)
    {
        this.right = value;
        this.SetNeedsLayout(false);
        this.IsEnabledFlag = false;
        this.hasChanges = true;
    }

    internal int GetRightRaw()
    {
        return this.right;
    }

    internal void SetRightRaw(int value)
    {
        this.right = value;
    }

    public virtual int GetBottom()
    {
        return this.bottom;
    }

    /// <summary>
    /// Same side effects as SetRight.
    /// </summary>
    public virtual void SetBottom(int value)
    {
        this.bottom = value;
        this.SetNeedsLayout(false);
        this.IsEnabledFlag = false;
        this.hasChanges = true;
    }

    internal void SetBottomRaw(int value)
    {
        this.bottom = value;
    }

    internal int GetBottomRaw()
    {
        return this.bottom;
    }

    /// <summary>
    /// Parameter order is left, top, bottom, right, which differs from SetGridBounds and
    /// SetSliceBounds; no flags are touched.
    /// </summary>
    internal void SetBounds(int leftValue, int topValue, int bottomValue, int rightValue)
    {
        this.left = leftValue;
        this.top = topValue;
        this.bottom = bottomValue;
        this.right = rightValue;
    }

    public bool IsSelected()
    {
        return this.Selected;
    }

    /// <summary>
    /// Only a real change of selection clears needsLayout; setting the same value again leaves it.
    /// </summary>
    public void SetSelected(bool value)
    {
        if(this.Selected != value)
        {
            this.SetNeedsLayout(false);
        }
        this.Selected = value;
    }

    internal bool NeedsLayout()
    {
        return this.needsLayout;
    }

    internal void SetNeedsLayout(bool value)
    {
        this.needsLayout = value;
    }

    /// <summary>
    /// Copies another element's state into this one. Link and binding are rebuilt as new objects
    /// for this context and filled from the source's through ohn and apxn; owner and Root are not
    /// copied.
    /// </summary>
    internal void CopyFrom(ElementState source)
    {
        // Copied first, but EnsureLink and EnsureBinding below save and restore the flag, so the
        // copied value survives their creation.
        this.needsLayout = source.needsLayout;

        if(source.link != null)
        {
            this.link = null;
            this.EnsureLink().ohn(source.link);
        }
        else
            this.link = null;

        if(source.binding != null)
        {
            this.binding = null;
            this.EnsureBinding().apxn(source.binding);
        }
        else
            this.binding = null;

        this.IsVisibleFlag = source.IsVisibleFlag;
        this.Container = source.Container;
        // The copy never keeps the resource index; any resource-based surface is turned into a
        // built FontInfo2 below instead.
        this.ResourceIndex = -1;

        // Calling source.BuildSurface() here also creates the source's surface if it had none,
        // which changes the source object.
        if(source.Surface != null || source.ResourceIndex != -1)
        {
            this.Surface = new FontInfo2(this.context.WorkbookInfoValue(),null,true);
            this.Surface.wua(source.BuildSurface());
            // The visible item is copied into a new Item only when the source is visible; a hidden
            // source leaves the copy without that item.
            if(source.BuildSurface().wuc() != null && source.IsVisibleFlag)
            {
                Item sourceItem = (Item)source.BuildSurface().wuc();
                Item item = new Item(this.context,0,false);
                item.adcp(sourceItem);
                this.Surface.wua(item);
            }
        }

        this.right = source.right;
        this.bottom = source.bottom;
        this.left = source.left;
        this.top = source.top;

        this.AutoWidth = source.AutoWidth;
        this.AutoHeight = source.AutoHeight;
        this.IsEnabledFlag = source.IsEnabledFlag;
        this.Selected = source.Selected;

        // Copying the whole byte carries over all five flag bits together.
        this.flags = source.flags;

        this.gridLeft = source.gridLeft;
        this.gridTop = source.gridTop;
        this.gridRight = source.gridRight;
        this.gridBottom = source.gridBottom;

        this.hasBounds = source.hasBounds;

        this.sliceLeft = source.sliceLeft;
        this.sliceTop = source.sliceTop;
        this.sliceRight = source.sliceRight;
        this.sliceBottom = source.sliceBottom;

        this.hasSlice = source.hasSlice;
        this.hasChanges = source.hasChanges;

        // Copies the four fields into a new CellFormat9 so the two elements do not share one
        // object; if the source has no frameInfo, this element's current value is kept.
        if(source.frameInfo != null)
        {
            this.frameInfo = new CellFormat9();
            this.frameInfo.atee = source.frameInfo.atee;
            this.frameInfo.atef = source.frameInfo.atef;
            this.frameInfo.ateg = source.frameInfo.ateg;
            this.frameInfo.ateh = source.frameInfo.ateh; 
        }

        if(source.canvas != null)
        {
            // Builds a new TextObject canvas for this element and fills it from the source's
            // canvas with fjs; with no source canvas the existing one is kept.
            this.canvas = new CanvasNode(this.context,this,CanvasKind.TextObject);
            this.canvas.fjs(source.canvas);
        }
    }

    internal CellFormat9 GetFrameInfo()
    {
        return this.frameInfo;
    }

    internal void SetFrameInfo(CellFormat9 value)
    {
        this.frameInfo = value;
    }

    /// <summary>
    /// Created lazily as a TextObject canvas on first request, so this never returns null.
    /// </summary>
    public CanvasNode GetCanvas()
    {
        if(this.canvas == null)
        {
            this.canvas = new CanvasNode(this.context,this,CanvasKind.TextObject);
        }
        return this.canvas;
    }

    internal bool HasChanges()
    {
        return this.hasChanges;
    }

    public bool HasBounds()
    {
        return this.hasBounds;
    }

    public int GetGridLeft()
    {
        return this.gridLeft;
    }

    public int GetGridTop()
    {
        return this.gridTop;
    }

    public int GetGridRight()
    {
        return this.gridRight;
    }

    public int GetGridBottom()
    {
        return this.gridBottom;
    }

    /// <summary>
    /// The only method that sets hasBounds, which has no setter that clears it.
    /// </summary>
    internal void SetGridBounds(int leftValue, int topValue, int rightValue, int bottomValue)
    {
        this.hasBounds = true;
        this.gridLeft = leftValue;
        this.gridTop = topValue;
        this.gridRight = rightValue;
        this.gridBottom = bottomValue;
    }

    internal bool HasSlice()
    {
        return this.hasSlice;
    }

    internal int GetSliceLeft()
    {
        return this.sliceLeft;
    }

    internal void SetSliceLeft(int value)
    {
        this.hasSlice = true;
        this.sliceLeft = value;
    }

    internal int GetSliceTop()
    {
        return this.sliceTop;
    }

    internal void SetSliceTop(int value)
    {
        this.hasSlice = true;
        this.sliceTop = value;
    }

    internal int GetSliceRight()
    {
        return this.sliceRight;
    }

    internal void SetSliceRight(int value)
    {
        this.hasSlice = true;
        this.sliceRight = value;
    }

    internal int GetSliceBottom()
    {
        return this.sliceBottom;
    }

    internal void SetSliceBottom(int value)
    {
        this.hasSlice = true;
        this.sliceBottom = value;
    }

    /// <summary>
    /// Unlike the single-side setters, writes all four values without setting hasSlice, so HasSlice
    /// keeps its earlier value.
    /// </summary>
    internal void SetSliceBounds(int leftValue, int topValue, int rightValue, int bottomValue)
    {
        this.sliceLeft = leftValue;
        this.sliceTop = topValue;
        this.sliceRight = rightValue;
        this.sliceBottom = bottomValue;
    }
}

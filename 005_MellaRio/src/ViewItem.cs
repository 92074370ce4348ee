/// <summary>
/// Holds the position, size, margins, offsets, state flags and helper objects of one item drawn for
/// a SheetRenderer session. Five boolean properties are packed as bits of one byte. The public
/// position and size setters clear the defaults or lock, mark the item dirty and drop the ready
/// flag so later work can tell it must be redone. The presenter, renderer, surface and binder are
/// created on first request from the owning session. CopyFrom gives the copy new helper objects
/// filled from the source, shares only the handler, and resets the index to -1.
/// </summary>
internal class ViewItem
{
    internal ChartSettings context;
    /// <summary>
    /// Bit 1 backs Marked/Collapsed, 2 Checked/Pinned, 4 ReadOnly, 8 Sealed and 16 Expanded; no
    /// accessor here reads the top three bits.
    /// </summary>
    private byte flags;
    /// <summary>
    /// Set by the four public position and size setters; in this class it changes otherwise only
    /// when CopyFrom copies the source's value.
    /// </summary>
    private bool dirty;
    /// <summary>
    /// Becomes true on any offset setter and is never reset here except by CopyFrom.
    /// </summary>
    private bool hasOffsets;
    private bool hasMargins;
    private int offsetLeft;
    private int offsetTop;
    private int offsetRight;
    private int offsetBottom;
    private int marginLeft;
    private int marginTop;
    private int marginRight;
    private int marginBottom;
    private int posX;
    private int posY;
    private int sizeX;
    private int sizeY;
    private Binding binding;
    private SheetRenderer session;
    private CellFormat5 presenter;
    private BaseShape renderer;
    protected Canvas surface;
    protected Handler handler;
    internal bool focused;
    private BoundsRecord layout;
    private Binder binder;
    /// <summary>
    /// Stays true until SetPosX or SetPosY runs; GetAutoFit reads both default flags.
    /// </summary>
    protected internal bool useDefaultX = true;
    protected internal bool useDefaultY = true;
    /// <summary>
    /// -1 means no shared canvas; any other value is looked up through FormulaContext.squ when
    /// building or peeking the surface.
    /// </summary>
    protected int index = -1;
    protected bool active = true;
    protected internal bool locked = true;
    /// <summary>
    /// Cleared by most mutating calls; the lazy getters save and restore it around construction.
    /// </summary>
    private bool ready = true;
    internal ViewItem(SheetRenderer owner)
    {
        session = owner;
    }
    internal void Detach(object item)
    {
        // The argument is ignored; the only effect is clearing ready.
        ready = false;
    }
    public bool GetExpanded()
    {
        return (flags & 16) != 0;
    }
    public void SetExpanded(bool value)
    {
        if (value)
        {
            flags |= 16;
        }
        else
        {
            flags &= 239;
        }
    }
    /// <summary>
    /// Collapsed shares bit 1 with Marked, so setting either changes both, and SetPosX/SetPosY also
    /// turn it on.
    /// </summary>
    public bool GetCollapsed()
    {
        return GetMarked();
    }
    public void SetCollapsed(bool value)
    {
        SetMarked(value);
    }
    /// <summary>
    /// Pinned shares bit 2 with Checked.
    /// </summary>
    public bool GetPinned()
    {
        return GetChecked();
    }
    public void SetPinned(bool value)
    {
        SetChecked(value);
    }
    internal bool GetMarked()
    {
        return (flags & 1) != 0;
    }
    internal void SetMarked(bool value)
    {
        if (value)
        {
            flags |= 1;
        }
        else
        {
            flags &= 254;
        }
    }
    internal bool GetChecked()
    {
        return (flags & 2) != 0;
    }
    internal void SetChecked(bool value)
    {
        if (value)
        {
            flags |= 2;
        }
        else
        {
            flags &= 253;
        }
    }
    internal bool GetReadOnly()
    {
        return (flags & 4) != 0;
    }
    internal void SetReadOnly(bool value)
    {
        if (value)
        {
            flags |= 4;
        }
        else
        {
            flags &= 251;
        }
    }
    internal bool GetSealed()
    {
        return (flags & 8) != 0;
    }
    internal void SetSealed(bool value)
    {
        if (value)
        {
            flags |= 8;
        }
        else
        {
            flags &= 247;
        }
    }
    internal SheetRenderer GetSession()
    {
        return session;
    }
    internal Binding GetBinding()
    {
        return binding;
    }
    internal void SetBinding(Binding value)
    {
        binding = value;
    }
    /// <summary>
    /// Writes fixed values straight to the fields, so dirty, ready, the marked bit and the default
    /// flags are left unchanged.
    /// </summary>
    internal void ResetMetrics()
    {
        posX = 365;
        posY = 213;
        sizeX = 3270;
        sizeY = 3574;
    }
    /// <summary>
    /// Saving and restoring ready means that creating the presenter, including any change the
    /// constructor or SetDirection make to this item, leaves the ready state as it was.
    /// </summary>
    public CellFormat5 GetPresenter()
    {
        if (presenter == null)
        {
            bool wasReady = ready;
            presenter = new CellFormat5(session, this);
            if (this is CellRecord2)
            {
                presenter.SetDirection(false);
            }
            ready = wasReady;
        }
        return presenter;
    }
    internal CellFormat5 PeekPresenter()
    {
        return presenter;
    }
    /// <summary>
    /// Hands this item to the new presenter through Value(this) and clears ready, even when the
    /// value is null.
    /// </summary>
    internal void SetPresenter(CellFormat5 value)
    {
        presenter = value;
        if (value != null)
        {
            value.Value(this);
        }
        ready = false;
    }
    public BaseShape GetRenderer()
    {
        if (renderer == null)
        {
            bool wasReady = ready;
            renderer = new BaseShape(session, this);
            if (this is CellRecord2)
            {
                renderer.ohp(FillMode2.PATCH_ORIENTATION_TEXT);
            }
            ready = wasReady;
        }
        return renderer;
    }
    internal BaseShape PeekRenderer()
    {
        return renderer;
    }
    /// <summary>
    /// Links the renderer back to this item through ohf; ready is cleared even for null.
    /// </summary>
    internal void SetRenderer(BaseShape value)
    {
        renderer = value;
        if (value != null)
        {
            renderer.ohf = this;
        }
        ready = false;
    }
    public virtual Canvas GetSurface()
    {
        return CreateSurface();
    }
    /// <summary>
    /// The surface is cached, so repeated calls return the same canvas and the setup below runs
    /// once.
    /// </summary>
    public virtual Canvas CreateSurface()
    {
        if (surface != null)
        {
            return surface;
        }
        surface = new Canvas(session.FormulaContext, null, true);
        surface.wub(10d);
        // With an index set, the surface is seeded from the shared canvas at that index, and a
        // pending entry for that index is added as a new copied Node, not as the entry itself.
        if (index != -1)
        {
            Canvas source = GetSession().FormulaContext.squ(index);
            surface.wud(source);
            surface.wto.gxr(true);
            Node entry = GetSession().GetPendingEntry(index);
            if (entry != null)
            {
                Node copy = new Node(entry.adcr, 0, false);
                copy.adcs(entry);
                surface.wud(copy);
            }
            return surface;
        }
        // Only for items that are a BoundsSource, and only when the context's srs().aeoa() is
        // true, does the static acwh fill the surface; its third argument is true when acvt is
        // null.
        BoundsSource boundsSource = (object)this as BoundsSource;
        if (session.FormulaContext.srs().aeoa() && boundsSource != null)
        {
            BoundsSource.acwh(session, surface, boundsSource.acvt == null);
            return surface;
        }
        // Fallback path: seed from the selection's surface and, for an active item, add a Node
        // built with 10.
        Canvas selection = session.Selection.CreateSurface();
        surface.wud(selection);
        if (IsActive())
        {
            surface.wud(new Node(GetSession(), 10, true));
        }
        return surface;
    }
    /// <summary>
    /// Never creates anything: returns the cached surface, else the shared canvas for the index,
    /// else null.
    /// </summary>
    internal Canvas PeekSurface()
    {
        if (surface != null)
        {
            return surface;
        }
        if (index == -1)
        {
            return null;
        }
        return session.FormulaContext.squ(index);
    }
    internal int GetIndex()
    {
        return index;
    }
    internal void SetIndex(int value)
    {
        index = value;
    }
    public virtual bool IsActive()
    {
        return active;
    }
    /// <summary>
    /// Acts only on a change. Turning on adds a node only when a surface already exists, while
    /// turning off creates the surface if needed before passing null to it.
    /// </summary>
    public virtual void SetActive(bool value)
    {
        if (active != value)
        {
            if (value == true)
            {
                if (surface != null)
                {
                    Node node = new Node(session, surface.wux(), true);
                    surface.wud(node);
                }
            }
            else
            {
                CreateSurface().wud(null);
            }
            active = value;
        }
    }
    /// <summary>
    /// Unlike SetActive, this sets active even when unchanged and never creates a surface; the
    /// given node is passed on true, null on false.
    /// </summary>
    internal void Attach(bool value, Node node)
    {
        active = value;
        if (value == true)
        {
            if (surface != null)
            {
                surface.wud(node);
            }
        }
        else
        {
            if (surface != null)
            {
                surface.wud(null);
            }
        }
    }
    /// <summary>
    /// GetHandler and ReadHandler read, and SetHandler, BindHandler and StoreHandler write, the
    /// same field.
    /// </summary>
    public Handler GetHandler()
    {
        return handler;
    }
    public void SetHandler(Handler value)
    {
        handler = value;
    }
    public Handler ReadHandler()
    {
        return handler;
    }
    public void BindHandler(Handler value)
    {
        handler = value;
    }
    internal void StoreHandler(Handler value)
    {
        handler = value;
    }
    /// <summary>
    /// True when either default flag is set. After SetPosX alone, X is false and Y true, so the
    /// result is true; after SetPosY both are false, so it is false.
    /// </summary>
    internal bool GetAutoFit()
    {
        if (useDefaultX != false)
        {
            return true;
        }
        return useDefaultY;
    }
    internal bool GetUseDefaultX()
    {
        return useDefaultX;
    }
    internal void SetUseDefaultX(bool value)
    {
        useDefaultX = value;
    }
    internal bool GetUseDefaultY()
    {
        return useDefaultY;
    }
    internal void SetUseDefaultY(bool value)
    {
        useDefaultY = value;
    }
    internal bool IsLocked()
    {
        return locked;
    }
    /// <summary>
    /// Only unlocking clears ready; locking leaves ready as it is.
    /// </summary>
    internal void SetLocked(bool value)
    {
        locked = value;
        if (value != false)
        {
            return;
        }
        SetReady(false);
    }
    public bool ReadLocked()
    {
        return locked;
    }
    public void WriteLocked(bool value)
    {
        SetLocked(value);
    }
    public virtual int GetPosX()
    {
        return posX;
    }
    /// <summary>
    /// Besides storing the value, marks the item as explicitly placed: the X default is dropped,
    /// ready is cleared and bit 1 is set.
    /// </summary>
    public virtual void SetPosX(int value)
    {
        posX = value;
        useDefaultX = false;
        SetReady(false);
        SetMarked(true);
        dirty = true;
    }
    /// <summary>
    /// The Assign and Read accessors touch only the field, with no flag changes.
    /// </summary>
    internal void AssignPosX(int value)
    {
        posX = value;
    }
    internal int ReadPosX()
    {
        return posX;
    }
    public virtual int GetPosY()
    {
        return posY;
    }
    /// <summary>
    /// Clears both default flags, not just the Y one.
    /// </summary>
    public virtual void SetPosY(int value)
    {
        posY = value;
        useDefaultX = false;
        useDefaultY = false;
        SetReady(false);
        SetMarked(true);
        dirty = true;
    }
    internal void AssignPosY(int value)
    {
        posY = value;
    }
    internal int ReadPosY()
    {
        return posY;
    }
    public virtual int GetSizeX()
    {
        return sizeX;
    }
    /// <summary>
    /// Unlocks by writing the field directly; unlike the position setters it does not set the
    /// marked bit.
    /// </summary>
    public virtual void SetSizeX(int value)
    {
        sizeX = value;
        locked = false;
        SetReady(false);
        dirty = true;
    }
    internal int ReadSizeX()
    {
        return sizeX;
    }
    internal void AssignSizeX(int value)
    {
        sizeX = value;
    }
    public virtual int GetSizeY()
    {
        return sizeY;
    }
    public virtual void SetSizeY(int value)
    {
        sizeY = value;
        locked = false;
        SetReady(false);
        dirty = true;
    }
    internal void AssignSizeY(int value)
    {
        sizeY = value;
    }
    internal int ReadSizeY()
    {
        return sizeY;
    }
    /// <summary>
    /// Note the argument order: sizeY comes before sizeX. No flags change.
    /// </summary>
    internal void AssignBounds(int newPosX, int newPosY, int newSizeY, int newSizeX)
    {
        posX = newPosX;
        posY = newPosY;
        sizeY = newSizeY;
        sizeX = newSizeX;
    }
    public bool IsFocused()
    {
        return focused;
    }
    /// <summary>
    /// Ready is cleared only when the focus value actually changes.
    /// </summary>
    public void SetFocused(bool value)
    {
        if (focused != (value))
        {
            SetReady(false);
        }
        focused = value;
    }
    internal bool IsReady()
    {
        return ready;
    }
    internal void SetReady(bool value)
    {
        ready = value;
    }
    internal void CopyFrom(ViewItem source)
    {
        // Ready is copied first because GetRenderer and GetPresenter below restore whatever ready
        // held before they ran.
        ready = source.ready;
        if (source.renderer != null)
        {
            renderer = null;
            GetRenderer().ohp(source.renderer);
        }
        else
        {
            renderer = null;
        }
        if (source.presenter != null)
        {
            presenter = null;
            GetPresenter().CopyFrom(source.presenter);
        }
        else
        {
            presenter = null;
        }
        active = source.active;
        handler = source.handler;
        // The copy never shares the source's index. When the source has a surface or index,
        // source.CreateSurface() is called, which creates the source's own surface if it had none.
        index = -1;
        if (source.surface != null || source.index != -1)
        {
            surface = new Canvas(session.FormulaContext, null, true);
            surface.wud(source.CreateSurface());
            // The source's wuf node is copied only when it exists and the source is active.
            if (source.CreateSurface().wuf() != null && source.active)
            {
                Node sourceNode = (Node)(source.CreateSurface().wuf());
                Node node = new Node(session, 0, false);
                node.adcs(sourceNode);
                surface.wud(node);
            }
        }
        sizeX = source.sizeX;
        sizeY = source.sizeY;
        posX = source.posX;
        posY = source.posY;
        useDefaultX = source.useDefaultX;
        useDefaultY = source.useDefaultY;
        locked = source.locked;
        focused = source.focused;
        // The whole flag byte is copied, including bits no accessor reads.
        flags = source.flags;
        marginLeft = source.marginLeft;
        marginTop = source.marginTop;
        marginRight = source.marginRight;
        marginBottom = source.marginBottom;
        hasMargins = source.hasMargins;
        offsetLeft = source.offsetLeft;
        offsetTop = source.offsetTop;
        offsetRight = source.offsetRight;
        offsetBottom = source.offsetBottom;
        hasOffsets = source.hasOffsets;
        dirty = source.dirty;
        // The layout is copied field by field into a new record rather than shared.
        if (source.layout != null)
        {
            layout = new BoundsRecord();
            layout.atej = source.layout.atej;
            layout.atek = source.layout.atek;
            layout.atel = source.layout.atel;
            layout.atem = source.layout.atem;
        }
        if (source.binder != null)
        {
            // The new binder is tied to this item, then filled from the source's binder.
            binder = new Binder(session, this, AnchorKind.txtBox);
            binder.fjx(source.binder);
        }
    }
    internal BoundsRecord GetLayout()
    {
        return layout;
    }
    internal void SetLayout(BoundsRecord value)
    {
        layout = value;
    }
    public Binder GetBinder()
    {
        // Created on first request, always with the txtBox anchor kind.
        if (binder == null)
        {
            binder = new Binder(session, this, AnchorKind.txtBox);
        }
        return binder;
    }
    internal bool IsDirty()
    {
        return dirty;
    }
    public bool HasMargins()
    {
        return hasMargins;
    }
    public int GetMarginLeft()
    {
        return marginLeft;
    }
    public int GetMarginTop()
    {
        return marginTop;
    }
    public int GetMarginRight()
    {
        return marginRight;
    }
    public int GetMarginBottom()
    {
        return marginBottom;
    }
    /// <summary>
    /// Sets hasMargins; nothing in this class clears it except CopyFrom.
    /// </summary>
    internal void SetMargins(int left, int top, int right, int bottom)
    {
        hasMargins = true;
        marginLeft = left;
        marginTop = top;
        marginRight = right;
        marginBottom = bottom;
    }
    internal bool HasOffsets()
    {
        return hasOffsets;
    }
    internal int GetOffsetLeft()
    {
        return offsetLeft;
    }
    /// <summary>
    /// Each single offset setter sets hasOffsets, so the other three offsets keep their current
    /// values, zero unless set earlier.
    /// </summary>
    internal void SetOffsetLeft(int value)
    {
        hasOffsets = true;
        offsetLeft = value;
    }
    internal int GetOffsetTop()
    {
        return offsetTop;
    }
    internal void SetOffsetTop(int value)
    {
        hasOffsets = true;
        offsetTop = value;
    }
    internal int GetOffsetRight()
    {
        return offsetRight;
    }
    internal void SetOffsetRight(int value)
    {
        hasOffsets = true;
        offsetRight = value;
    }
    internal int GetOffsetBottom()
    {
        return offsetBottom;
    }
    internal void SetOffsetBottom(int value)
    {
        hasOffsets = true;
        offsetBottom = value;
    }
    internal void SetOffsets(int left, int top, int right, int bottom)
    {
        hasOffsets = true;
        offsetLeft = left;
        offsetTop = top;
        offsetRight = right;
        offsetBottom = bottom;
    }
}

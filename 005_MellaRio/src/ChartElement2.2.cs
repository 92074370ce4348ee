/*
 * Holds the state of one chart element: position, border styles, flags, text, scale, zoom and
 * bounds, plus four helper objects built from a SeriesSource at construction. It implements
 * CellWriter2 explicitly, so callers through the interface and direct callers read and write the
 * same fields. Zoom is read through the owning group until it is set explicitly, and a chart-sheet
 * owner forces the axis fill kind to automatic. Dispose or the finalizer releases the editor,
 * background and style helpers once, guarded by a disposed flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ChartElement2 : CellWriter2
{
    /// <summary>
    /// Text forms of the standard spreadsheet error values, one constant per error.
    /// </summary>
    private const string valueDiv0 = "#DIV/0!";
    private const string valueValue = "#VALUE!";
    private const string valueNA = "#N/A";
    private const string valueName = "#NAME?";
    private const string valueNum = "#NUM!";
    private const string valueNull = "#NULL!";
    private const string valueRef = "#REF!";

    #region Fields

    /// <summary>
    /// The group.
    /// </summary>
    private ShapeCollection _group;

    /// <summary>
    /// The source.
    /// </summary>
    private SeriesSource _source;

    /// <summary>
    /// The background.
    /// </summary>
    private BackgroundData _background;

    /// <summary>
    /// The axis.
    /// </summary>
    private PictureFill _axis;

    /// <summary>
    /// The style.
    /// </summary>
    private StyledElement _style;

    /// <summary>
    /// The editor.
    /// </summary>
    private ShapeEditor _editor;

    /// <summary>
    /// The top.
    /// </summary>
    private double _top;

    /// <summary>
    /// The tag.
    /// </summary>
    private object _tag;

    /// <summary>
    /// The left.
    /// </summary>
    private double _left;

    /// <summary>
    /// The user data.
    /// </summary>
    private object _userData;

    /// <summary>
    /// The scale.
    /// </summary>
    private double _scale;

    /// <summary>
    /// The name.
    /// </summary>
    private string _name;

    /// <summary>
    /// The caption.
    /// </summary>
    private string _caption;

    /// <summary>
    /// The label.
    /// </summary>
    private string _label;

    /// <summary>
    /// The selected.
    /// </summary>
    private bool _selected;

    /// <summary>
    /// The locked.
    /// </summary>
    private bool _locked;

    /// <summary>
    /// The hidden.
    /// </summary>
    private bool _hidden;

    /// <summary>
    /// The enabled.
    /// </summary>
    private bool _enabled;

    /// <summary>
    /// The expanded.
    /// </summary>
    private bool _expanded;

    /// <summary>
    /// The layout flag.
    /// </summary>
    private bool _layoutFlag;

    /// <summary>
    /// The read only.
    /// </summary>
    private bool _readOnly;

    /// <summary>
    /// The dirty.
    /// </summary>
    private bool _dirty;

    /// <summary>
    /// The rotation.
    /// </summary>
    private double _rotation;

    /// <summary>
    /// The opacity.
    /// </summary>
    private double _opacity;

    /// <summary>
    /// The pixel width.
    /// </summary>
    internal float _pixelWidth;

    /// <summary>
    /// The zoom.
    /// </summary>
    private float _zoom;

    /// <summary>
    /// The printed.
    /// </summary>
    private bool _printed;

    /// <summary>
    /// The disposed.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// The left border.
    /// </summary>
    private BorderStyle3 _leftBorder = BorderStyle3.None;

    /// <summary>
    /// The top border.
    /// </summary>
    private BorderStyle3 _topBorder = BorderStyle3.None;

    /// <summary>
    /// Whether the zoom is taken from the group.
    /// </summary>
    private bool _autoZoom = true;

    /// <summary>
    /// The bounds.
    /// </summary>
    private RectangleF _bounds = RectangleF.Empty;

    #endregion

    /// <summary>
    /// Builds every helper from the same source; the style and editor also receive this element,
    /// and the editor starts with a solid brush. Position, zoom and flags keep their field
    /// defaults.
    /// </summary>
    internal ChartElement2(SeriesSource source)
    {
        this._source = source;
        _background = new BackgroundData(source);
        _axis = new PictureFill(source);
        _style = new StyledElement(source, this);
        _editor = new ShapeEditor(source, this, BrushKind.Solid);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartElement2"/> class.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="left">The left.</param>
    internal ChartElement2(SeriesSource source, double left)
        : this(source)
    {
        // Chaining to the source-only constructor creates the helpers first; only the left
        // position is then set, leaving top at 0.
        _left = left;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartElement2"/> class.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="left">The left.</param>
    /// <param name="top">The top.</param>
    internal ChartElement2(SeriesSource source, double left, double top)
        : this(source)
    {
        _left = left;
        _top = top;
    }

    /// <summary>
    /// Runs only if Dispose was not called; it passes false so the helper objects, which the
    /// garbage collector may already have finalized, are left alone.
    /// </summary>
    ~ChartElement2()
    {
        Dispose4(false);
    }

    #region Properties

    /// <summary>
    /// CellWriter2 members are implemented explicitly: some return the field directly and others
    /// forward to a public accessor, so both routes reach the same field.
    /// </summary>
    bool CellWriter2.GetLayoutFlag()
    {
        return _layoutFlag;
    }

    /// <summary>
    /// Sets _layoutFlag; CellWriter2.SetLayoutFlag forwards here, so both routes change the same
    /// flag.
    /// </summary>
    public void GetLayoutInfoExplicit(bool value)
    {
        _layoutFlag = value;
    }

    void CellWriter2.SetLayoutFlag(bool value)
    {
        this.GetLayoutInfoExplicit(value);
    }

    bool CellWriter2.GetReadOnly()
    {
        return _readOnly;
    }

    public void SetReadOnly(bool value)
    {
        _readOnly = value;
    }

    public bool GetDirty()
    {
        return _dirty;
    }

    bool CellWriter2.IsDirty()
    {
        return this.GetDirty();
    }

    public void SetDirty(bool value)
    {
        _dirty = value;
    }

    void CellWriter2.MarkDirty(bool value)
    {
        this.SetDirty(value);
    }

    bool CellWriter2.GetEnabled()
    {
        return _enabled;
    }

    public void SetEnabled(bool value)
    {
        _enabled = value;
    }

    void CellWriter2.ChangeEnabled(bool value)
    {
        this.SetEnabled(value);
    }

    public bool GetExpanded()
    {
        return _expanded;
    }

    bool CellWriter2.IsExpanded()
    {
        return this.GetExpanded();
    }

    public void SetExpanded(bool value)
    {
        _expanded = value;
    }

    void CellWriter2.ChangeExpanded(bool value)
    {
        this.SetExpanded(value);
    }

    /// <summary>
    /// Gets the group.
    /// </summary>
    internal ShapeCollection GetGroup()
    {
        return this._group;
    }

    /// <summary>
    /// Sets the group.
    /// </summary>
    internal void SetGroup(ShapeCollection value)
    {
        this._group = value;
    }

    /// <summary>
    /// Returns the SeriesSource passed to the constructor.
    /// </summary>
    internal SeriesSource GetLeftBorderExplicit()
    {
        return this._source;
    }

    /// <summary>
    /// GetLayout and GetLayoutInfo return the same BackgroundData instance, typed as the concrete
    /// class for internal callers and as ElementWriter for interface callers.
    /// </summary>
    internal BackgroundData GetLayout()
    {
        return this._background;
    }

    public ElementWriter GetLayoutInfo()
    {
        return this._background;
    }

    ElementWriter CellWriter2.GetWriter()
    {
        return this.GetLayoutInfo();
    }

    /// <summary>
    /// GetAxis and GetAxisInfo return the same PictureFill instance, once as the concrete class and
    /// once as IAxis.
    /// </summary>
    internal PictureFill GetAxis()
    {
        return this._axis;
    }

    public IAxis GetAxisInfo()
    {
        return this._axis;
    }

    IAxis CellWriter2.GetAxisSource()
    {
        return this.GetAxisInfo();
    }

    /// <summary>
    /// Returns the StyledElement, which CellWriter2.GetLegend also exposes as ILegend.
    /// </summary>
    internal StyledElement GetExpandedExplicit()
    {
        return this._style;
    }

    ILegend CellWriter2.GetLegend()
    {
        return this._style;
    }

    /// <summary>
    /// Returns the ShapeEditor, which CellWriter2.GetEditor exposes as IShapeEditor.
    /// </summary>
    internal ShapeEditor GetTitle()
    {
        return this._editor;
    }

    IShapeEditor CellWriter2.GetEditor()
    {
        return this._editor;
    }

    /// <summary>
    /// Returns the top position; CellWriter2.GetTop and GetTag both read it through here.
    /// </summary>
    public double GetCaptionExplicit()
    {
        return this._top;
    }

    double CellWriter2.GetTop()
    {
        return this.GetCaptionExplicit();
    }

    public void SetTop(double value)
    {
        this._top = value;
    }

    void CellWriter2.ChangeTop(double value)
    {
        this.SetTop(value);
    }

    public BorderStyle3 GetLeftBorder()
    {
        return this._leftBorder;
    }

    BorderStyle3 CellWriter2.GetLeftBorderStyle()
    {
        return this.GetLeftBorder();
    }

    public void SetLeftBorder(BorderStyle3 value)
    {
        this._leftBorder = value;
    }

    /// <summary>
    /// Falls back to the top position when no tag is set, so the result is never null; for example,
    /// with no tag and top 12.5 the result is a boxed double 12.5.
    /// </summary>
    public object GetTag()
    {
        if (_tag == null)
        {
            return GetCaptionExplicit();
        }
        return this._tag;
    }

    object CellWriter2.GetTagValue()
    {
        return this.GetTag();
    }

    public void SetTag(object value)
    {
        this._tag = value;
    }

    void CellWriter2.ChangeTag(object value)
    {
        this.SetTag(value);
    }

    /// <summary>
    /// Returns the rotation value; SetRotation is its setter and neither is part of CellWriter2.
    /// </summary>
    internal double GetLeftExplicit()
    {
        return this._rotation;
    }

    internal void SetRotation(double value)
    {
        this._rotation = value;
    }

    string CellWriter2.GetName()
    {
        return this._name;
    }

    /// <summary>
    /// Sets _name, which CellWriter2.GetName returns.
    /// </summary>
    public void SetCaptionExplicit(string value)
    {
        this._name = value;
    }

    void CellWriter2.SetName(string value)
    {
        this.SetCaptionExplicit(value);
    }

    public bool GetSelected()
    {
        return this._selected;
    }

    public void SetSelected(bool value)
    {
        this._selected = value;
    }

    void CellWriter2.ChangeSelected(bool value)
    {
        this.SetSelected(value);
    }

    double CellWriter2.GetLeft()
    {
        return this._left;
    }

    public void SetLeft(double value)
    {
        this._left = value;
    }

    /// <summary>
    /// Returns the top border style, None until SetTopBorder is called.
    /// </summary>
    public BorderStyle3 GetReadOnlyExplicit()
    {
        return this._topBorder;
    }

    BorderStyle3 CellWriter2.GetTopBorderStyle()
    {
        return this.GetReadOnlyExplicit();
    }

    public void SetTopBorder(BorderStyle3 value)
    {
        this._topBorder = value;
    }

    object CellWriter2.GetUserData()
    {
        return this._userData;
    }

    /// <summary>
    /// Stores the user data read back through CellWriter2.GetUserData; it is kept apart from the
    /// tag.
    /// </summary>
    public void SetTagExplicit(object value)
    {
        this._userData = value;
    }

    void CellWriter2.SetUserData(object value)
    {
        this.SetTagExplicit(value);
    }

    internal double GetOpacity()
    {
        return this._opacity;
    }

    internal void SetOpacity(double value)
    {
        this._opacity = value;
    }

    /// <summary>
    /// Returns the caption text set by SetCaption.
    /// </summary>
    public string GetAxisInfoExplicit()
    {
        return this._caption;
    }

    string CellWriter2.GetCaption()
    {
        return this.GetAxisInfoExplicit();
    }

    public void SetCaption(string value)
    {
        this._caption = value;
    }

    void CellWriter2.ChangeCaption(string value)
    {
        this.SetCaption(value);
    }

    public bool GetLocked()
    {
        return this._locked;
    }

    public void SetLocked(bool value)
    {
        this._locked = value;
    }

    void CellWriter2.ChangeLocked(bool value)
    {
        this.SetLocked(value);
    }

    public double GetScale()
    {
        return this._scale;
    }

    public void SetScale(double value)
    {
        this._scale = value;
    }

    void CellWriter2.ChangeScale(double value)
    {
        this.SetScale(value);
    }

    public string GetLabel()
    {
        return this._label;
    }

    public void SetLabel(string value)
    {
        this._label = value;
    }

    void CellWriter2.ChangeLabel(string value)
    {
        this.SetLabel(value);
    }

    public bool GetHidden()
    {
        return this._hidden;
    }

    /// <summary>
    /// Sets the hidden flag that GetHidden returns.
    /// </summary>
    public void GetLegendExplicit(bool value)
    {
        this._hidden = value;
    }

    /// <summary>
    /// Gets the zoom, taken from the group until it is set.
    /// </summary>
    public float GetZoom()
    {
        // Until SetZoom runs, zoom comes from the group owner's default zoom, so the group and its
        // owner must be set before calling; for example, an owner default of 1.5 gives 1.5, and
        // after SetZoom(2) the result is 2 whatever the owner holds.
        if (_autoZoom)
        {
            return _group.GetOwner().GetDefaultZoom();
        }
        return this._zoom;
    }

    public void SetZoom(float value)
    {
        this._zoom = value;
        // Clearing _autoZoom makes the stored value permanent; nothing in this class turns the
        // group default back on.
        this._autoZoom = false;
    }

    public bool GetPrinted()
    {
        return this._printed;
    }

    /// <summary>
    /// Sets the printed flag that GetPrinted returns.
    /// </summary>
    public void SetEnabledExplicit(bool value)
    {
        this._printed = value;
    }

    void CellWriter2.ChangePrinted(bool value)
    {
        this.SetEnabledExplicit(value);
    }

    /// <summary>
    /// Position of this element in its group's element list, found by searching that list; the
    /// group must be set.
    /// </summary>
    internal int IndexInGroup()
    {
        return GetGroup().GetElements().IndexOf(this);
    }

    /// <summary>
    /// Bounds stay RectangleF.Empty until SetBounds is called.
    /// </summary>
    internal RectangleF GetBounds()
    {
        return this._bounds;
    }

    internal void SetBounds(RectangleF value)
    {
        this._bounds = value;
    }

    #endregion

    #region HelpMethod

    /// <summary>
    /// Does nothing without a group or an owner; when the owner is a chart sheet it sets the axis
    /// fill kind to Automatic, and for any other owner kind it leaves the kind as it is.
    /// </summary>
    internal void GetEnabledExplicit()
    {
        if (_group == null)
        {
            return;
        }
        if (_group.GetOwner() == null)
        {
            return;
        }
        TokenKind kind = _group.GetOwner().GetKind();
        if (kind == TokenKind.ChartSheet)
        {
            _axis.Kind = ColorPreset.Automatic;
        }
    }

    /// <summary>
    /// True only for an expanded element whose value is non-null and converts to an empty string;
    /// for example, an expanded element with value "" gives true, while a collapsed one gives false
    /// without reading the value.
    /// </summary>
    internal bool GetTopBorderExplicit()
    {
        if (!GetExpanded())
        {
            return false;
        }
        if (GetValue() == null)
        {
            return false;
        }
        return GetValue().ToString() == "";
    }

    #endregion

    /// <summary>
    /// Disposes the helpers, then suppresses finalization so the finalizer does not run a second
    /// pass.
    /// </summary>
    public void Dispose()
    {
        Dispose4(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose4(bool disposing)
    {
        // Repeat calls return at once, so the helpers are disposed at most once.
        if (_disposed)
        {
            return;
        }
        // Helpers are released only on the Dispose path; the finalizer path only marks the element
        // as disposed.
        if (disposing)
        {
            if (_editor != null)
            {
                _editor.Dispose();
            }
            if (_background != null)
            {
                _background.Dispose();
            }
            if (_style != null)
            {
                _style.Dispose();
            }
        }
        _disposed = true;
    }
}

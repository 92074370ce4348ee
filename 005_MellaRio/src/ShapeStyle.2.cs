/*
 * Holds one drawable shape's geometry, styling and child lists, and paints it by handing itself to
 * a CellPainter routine chosen by its kind and, for controls, by its mode. The position, size,
 * rotation, label and mode setters mark a cached bounds rectangle stale. CalculateBounds rebuilds
 * that rectangle on demand through EnsureBounds, Paint, Refresh or NeedsRedraw, widening the plain
 * rectangle by margins taken from the layout. Paint can first shift the shape so its bounds start
 * at its stored position, once per position change. Groups paint each part in turn, and draw parts
 * flagged for image rendering from an EMF snapshot.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class ShapeStyle : DrawingSource
{
    /// <summary>
    /// Document the shape belongs to. The single-argument constructor leaves it null, and nothing
    /// in this class reads it except the Owner() getter.
    /// </summary>
    private Document owner;

    /// <summary>
    /// Set only by the constructor and never changed afterwards. It picks the branch in both Paint
    /// and CalculateBounds.
    /// </summary>
    private ShapeKind3 kind;

    /// <summary>
    /// Raw size as set by callers. For some control modes CalculateBounds raises width and height
    /// in place, so a value read back can differ from the value last set.
    /// </summary>
    private float width;

    private float height;

    /// <summary>
    /// Top-left corner of the raw rectangle. AlignToBounds writes x and y directly instead of going
    /// through the setters, so the aligned flag it raises stays up.
    /// </summary>
    private float x;

    private float y;

    /// <summary>
    /// Degrees. The setter keeps it between 0 and 360 inclusive, and the tab-style and
    /// progress-style control modes read it in CalculateBounds to choose a bounds helper.
    /// </summary>
    private int rotation;

    private HandleSet handles;

    /// <summary>
    /// Read by CalculateBounds for most kinds. aydu() supplies the margin added to the raw
    /// rectangle, and aydn() decides whether several kinds inflate at all.
    /// </summary>
    private LayoutInfo layout;

    private StrokeStyle stroke;

    private float scale;

    private float scaleX;

    private float scaleY;

    private float opacity;

    private ShapeOptions fill;
    private BorderStyle5 border;
    /// <summary>
    /// Read in Paint's Control fallback. When it is non-null and xye() has entries, an unmatched
    /// mode is painted with the check-box painter.
    /// </summary>
    private ShadowStyle2 shadow;
    private ShapeTransform highlight;

    private ScrollState tag;

    private int depth;

    private bool isLocked;

    private bool isSelected;

    public ShapeStyle linkedShape;

    public bool isLinked;

    /// <summary>
    /// When set on a part of a Group, Paint draws that part from an EMF image written by its
    /// sheetContext instead of calling the part's own Paint.
    /// </summary>
    public bool renderAsImage;

    public bool isAnchored;

    /// <summary>
    /// Source of that EMF image. Paint calls rnu on it without a null check, so any part with
    /// renderAsImage set needs it assigned first.
    /// </summary>
    public SheetContext2 sheetContext;

    public Cell4 cell;

    /// <summary>
    /// Cached drawing rectangle built by CalculateBounds from the raw rectangle. It is valid only
    /// while boundsDirty is false, and AlignToBounds shifts it together with x and y.
    /// </summary>
    private RectangleF bounds;

    public Renderer renderer;

    /// <summary>
    /// Sub-type of a Control shape. It chooses both the painter in Paint and the bounds rule in
    /// CalculateBounds, and NeedsRedraw checks it whatever the kind is.
    /// </summary>
    private ItemType mode;

    /// <summary>
    /// Target used by Redraw. It stays null until Surface(value) is called.
    /// </summary>
    private RenderContext surface;

    /// <summary>
    /// Plain get and set pairs for the fill, border, shadow and highlight objects. None of these
    /// setters marks the bounds stale.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeOptions Fill() { return fill; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Fill(ShapeOptions value) { fill = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal BorderStyle5 Border() { return border; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Border(BorderStyle5 value) { border = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal ShadowStyle2 Shadow() { return shadow; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Shadow(ShadowStyle2 value) { shadow = value; }
    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeTransform Highlight() { return highlight; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Highlight(ShapeTransform value) { highlight = value; }

    /// <summary>
    /// Starts from the value of BrushFactory2.heu, and Paint reads no other font default.
    /// </summary>
    private Font textFont = BrushFactory2.heu;
    private Color textColor = Color.Black;
    private ShapeKind2 startCap = ShapeKind2.Center;
    private ShapeKind2 endCap = ShapeKind2.Bottom;
    private FrameShape2 alignment = FrameShape2.NoUnderline;
    /// <summary>
    /// Empty by default. CalculateBounds treats null and empty alike when deciding whether a
    /// FoldedCorner needs label space.
    /// </summary>
    private string label = "";
    /// <summary>
    /// Returned as is by Children(), which has no setter, so callers add to and remove from this
    /// list in place.
    /// </summary>
    private ArrayList children = new ArrayList();
    /// <summary>
    /// The getter returns the list itself and the setter replaces the reference. Changes a caller
    /// makes to a returned list therefore show up on the shape.
    /// </summary>
    private IList connections = new ArrayList();
    private IList guides = new ArrayList();
    private string tooltip = "";

    public int zoomLevel = 1;

    /// <summary>
    /// Members of a Group, painted in list order by Paint. Each entry is cast to ShapeStyle there,
    /// so an element of any other type throws InvalidCastException during painting.
    /// </summary>
    public ArrayList parts = new ArrayList();

    public PointF startPoint = PointF.Empty;

    public PointF endPoint = PointF.Empty;

    /// <summary>
    /// Starts true, so the first EnsureBounds, Paint, Refresh or NeedsRedraw call computes the
    /// bounds before anything reads them.
    /// </summary>
    private bool boundsDirty = true;

    /// <summary>
    /// Raised by AlignToBounds and lowered only by the X and Y setters. It keeps a shape from being
    /// shifted twice for the same position.
    /// </summary>
    private bool aligned;

    /// <summary>
    /// Both helper objects are created with a reference to this shape while every geometry field
    /// still holds zero.
    /// </summary>
    public ShapeStyle(Document owner, ShapeKind3 kind)
    {
        this.owner = owner;
        this.kind = kind;
        this.handles = new HandleSet(this);
        this.layout = new LayoutInfo(this);
    }
    /// <summary>
    /// Leaves owner null, for shapes that are not attached to a document.
    /// </summary>
    public ShapeStyle(ShapeKind3 kind) : this(null, kind) { }
    [System.Runtime.CompilerServices.SpecialName]
    public Document Owner() { return this.owner; }
    [System.Runtime.CompilerServices.SpecialName]
    public ShapeKind3 Kind() { return this.kind; }
    [System.Runtime.CompilerServices.SpecialName]
    public float Width() { return this.width; }
    /// <summary>
    /// Marks the bounds stale but leaves aligned alone, so a size change keeps any earlier
    /// alignment shift.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Width(float value) { this.width = value; this.boundsDirty = true; }
    [System.Runtime.CompilerServices.SpecialName]
    public float Height() { return this.height; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Height(float value) { this.height = value; this.boundsDirty = true; }
    [System.Runtime.CompilerServices.SpecialName]
    public float X() { return this.x; }
    /// <summary>
    /// Also lowers aligned, so the next Paint with alignment on works out and applies the shift
    /// again for the new position.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void X(float value) { this.x = value; this.boundsDirty = true; this.aligned = false; }
    [System.Runtime.CompilerServices.SpecialName]
    public float Y() { return this.y; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Y(float value) { this.y = value; this.boundsDirty = true; this.aligned = false; }
    [System.Runtime.CompilerServices.SpecialName]
    public int Rotation() { return this.rotation; }
    /// <summary>
    /// Normalises into 0 to 360. A negative value wraps: -90 gives 360 + (-90) = 270, and -450
    /// gives -450 % 360 = -90 and then 270. Note that -360 gives 360 + 0 = 360. Values above 360
    /// wrap as well, so 450 gives 90 and 720 gives 0. Exactly 360 is kept, which means both 0 and
    /// 360 can be stored. The bounds are marked stale first, because some control modes pick their
    /// bounds helper by rotation.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Rotation(int value)
    {
        this.boundsDirty = true;
        if (value < 0)
        {
            this.rotation = 360 + value % 360;
        }
        else if (value > 360)
        {
            this.rotation = value % 360;
        }
        else
        {
            this.rotation = value;
        }
    }
    /// <summary>
    /// Builds the raw rectangle straight from the fields, without the margins CalculateBounds adds.
    /// Group parts drawn as images are placed by this rectangle and not by their bounds.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public RectangleF Rect()
    {
        RectangleF tmprectangle = new RectangleF();
        tmprectangle.X = this.x;
        tmprectangle.Y = this.y;
        tmprectangle.Width = this.width;
        tmprectangle.Height = this.height;
        return tmprectangle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public HandleSet Handles() { return this.handles; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Handles(HandleSet value) { this.handles = value; }
    /// <summary>
    /// Replacing the layout does not mark the bounds stale. A rectangle cached from the old layout
    /// stays in use until a geometry, label or mode setter raises the flag.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public LayoutInfo Layout() { return this.layout; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Layout(LayoutInfo value) { this.layout = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public Font TextFont() { return this.textFont; }
    [System.Runtime.CompilerServices.SpecialName]
    public void TextFont(Font value) { this.textFont = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public Color TextColor() { return this.textColor; }
    [System.Runtime.CompilerServices.SpecialName]
    public void TextColor(Color value) { this.textColor = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ShapeKind2 StartCap() { return this.startCap; }
    [System.Runtime.CompilerServices.SpecialName]
    public void StartCap(ShapeKind2 value) { this.startCap = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public ShapeKind2 EndCap() { return this.endCap; }
    [System.Runtime.CompilerServices.SpecialName]
    public void EndCap(ShapeKind2 value) { this.endCap = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public StrokeStyle Stroke() { return this.stroke; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Stroke(StrokeStyle value) { this.stroke = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public FrameShape2 Alignment() { return this.alignment; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Alignment(FrameShape2 value) { this.alignment = value; }
    /// <summary>
    /// Scale, ScaleX, ScaleY and Opacity are only stored here. None of their setters marks the
    /// bounds stale.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public float Scale() { return this.scale; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Scale(float value) { this.scale = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public float ScaleX() { return this.scaleX; }
    [System.Runtime.CompilerServices.SpecialName]
    public void ScaleX(float value) { this.scaleX = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public float ScaleY() { return this.scaleY; }
    [System.Runtime.CompilerServices.SpecialName]
    public void ScaleY(float value) { this.scaleY = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public float Opacity() { return this.opacity; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Opacity(float value) { this.opacity = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public string Label() { return this.label; }
    /// <summary>
    /// Marks the bounds stale because FoldedCorner bounds grow when the label goes from empty to
    /// non-empty, or the other way.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Label(string value) { this.label = value; this.boundsDirty = true; }
    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList Children() { return this.children; }
    [System.Runtime.CompilerServices.SpecialName]
    public ScrollState Tag() { return this.tag; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Tag(ScrollState value) { this.tag = value; }
    /// <summary>
    /// The getter hands out the list itself and not a copy.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public IList Connections() { return this.connections; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Connections(IList value) { this.connections = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public int Depth() { return this.depth; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Depth(int value) { this.depth = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public IList Guides() { return this.guides; }
    /// <summary>
    /// Replaces the list reference without copying, so the caller and the shape share the same list
    /// afterwards.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Guides(IList value)
    {
        this.guides = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Tooltip() { return this.tooltip; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Tooltip(string value) { this.tooltip = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLocked() { return this.isLocked; }
    [System.Runtime.CompilerServices.SpecialName]
    public void IsLocked(bool value) { this.isLocked = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSelected() { return this.isSelected; }
    [System.Runtime.CompilerServices.SpecialName]
    public void IsSelected(bool value) { this.isSelected = value; }

    /// <summary>
    /// Recomputes the bounds only when they are stale, then returns the cached rectangle.
    /// RectangleF is a struct, so a caller that changes the result does not change the cache. For
    /// Tab, Combo, Radio, List, Progress, Header, Slider and Spinner modes the recompute may also
    /// enlarge width and height.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleF EnsureBounds()
    {
        if (this.boundsDirty)
        {
            CalculateBounds();
        }
        return this.bounds;
    }

    /// <summary>
    /// Brings the bounds up to date, aligns if asked, calls the context's preparatory method, and
    /// then dispatches once on Kind(). Every case except Group returns after a single painter call.
    /// A kind with no case paints nothing beyond that context call.
    /// </summary>
    public virtual void Paint(RenderContext context, bool alignToBounds)
    {
        if (this.boundsDirty)
        {
            CalculateBounds();
        }
        // A true alignToBounds moves the shape itself, its x and y, and not just what gets drawn.
        if (alignToBounds)
        {
            AlignToBounds();
        }
        // Runs on every call before the dispatch, whatever the kind.
        context.__n4e07408562bedb8b60ce05c1();
        ShapeKind3 shapeKind = Kind();
        switch (shapeKind)
        {
            case ShapeKind3.Group:
                // Parts are visited in list order. Non-image parts get alignToBounds false, so
                // painting a group never moves its parts.
                for (int index = 0; index < this.parts.Count; index++)
                {
                    ShapeStyle find = (ShapeStyle)this.parts[index];
                    if (!find.renderAsImage)
                    {
                        find.Paint(context, false);
                    }
                    else
                    {
                        // The EMF is written to a memory stream, loaded as an Image and drawn into
                        // the part's raw Rect(). The source rectangle covers the whole image in
                        // pixels, so the picture is scaled to fit: a 200 by 100 pixel image drawn
                        // into a 50 by 25 rect is scaled by 0.25 on both axes.
                        SheetContext2 source = find.sheetContext;
                        MemoryStream emfStream = new MemoryStream();
                        source.rnu(emfStream, ImageFormat.Emf);
                        Image emfImage = Image.FromStream(emfStream);
                        RectangleF emfsrcRect = new RectangleF(0f, 0f, emfImage.Width, emfImage.Height);
                        RectangleF emfdestRect = find.Rect();
                        context.__n5feceb66ffc86f38d952786c(emfImage, emfdestRect, emfsrcRect, GraphicsUnit.Pixel);
                        // The stream and the image are released only after the draw call has used
                        // them.
                        emfStream.Close();
                        emfImage.Dispose();
                    }
                }
                return;
            case ShapeKind3.ArrowConnector:
                CellPainter.PaintArrowConnector(context, this);
                return;
            case ShapeKind3.Slicer:
                CellPainter.PaintSlicerPainter(context, this);
                return;
            case ShapeKind3.CellContent:
                CellPainter.PaintCellContent(context, this);
                return;
            case ShapeKind3.CellFrame:
                CellPainter.PaintCellFrame(context, this);
                return;
            case ShapeKind3.RaisedFrame:
                CellPainter.PaintRaisedFrame(context, this);
                return;
            case ShapeKind3.ImageCell:
                CellPainter.PaintImageCell(context, this);
                return;
            case ShapeKind3.CheckBox:
                CellPainter.PaintCheckBoxPainter(context, this);
                return;
            case ShapeKind3.CheckedBox:
                CellPainter.PaintCheckedBox(context, this);
                return;
            case ShapeKind3.RadioMark:
                CellPainter.PaintRadioMark(context, this);
                return;
            case ShapeKind3.CellBorder:
                CellPainter.PaintCellBorder(context, this);
                return;
            case ShapeKind3.ScrollableList:
                CellPainter.PaintScrollableList(context, this);
                return;
            case ShapeKind3.FoldedCorner:
                CellPainter.PaintFoldedCorner(context, this);
                return;
            case ShapeKind3.TextField:
                CellPainter.PaintTextField(context, this);
                return;
            case ShapeKind3.EmbeddedImage:
                CellPainter.PaintEmbeddedImage(context, this);
                return;
            case ShapeKind3.ArrowLine:
                CellPainter.PaintArrowLine(context, this);
                return;
            // Controls dispatch again on Mode(). Several modes reuse painters from the kind level
            // (CheckBox, ArrowConnector, CellFrame), and both bracket modes share one routine.
            case ShapeKind3.Control:
                switch (Mode())
                {
                    case ItemType.CheckBox:
                        CellPainter.PaintCheckBoxPainter(context, this);
                        return;
                    case ItemType.CellInset:
                        CellPainter.PaintCellInset(context, this);
                        return;
                    case ItemType.HeaderFooter:
                        CellPainter.PaintHeaderFooterPainter(context, this);
                        return;
                    case ItemType.Callout:
                        CellPainter.PaintCalloutPainter(context, this);
                        return;
                    case ItemType.CommentMarker:
                        CellPainter.PaintCommentMarkerPainter(context, this);
                        return;
                    case ItemType.PageBreak:
                        CellPainter.PaintPageBreakPainter(context, this);
                        return;
                    case ItemType.Dropdown:
                        CellPainter.PaintDropdownPainter(context, this);
                        return;
                    case ItemType.Table:
                        CellPainter.PaintTablePainter(context, this);
                        return;
                    case ItemType.ExternalLink:
                        CellPainter.PaintExternalLinkPainter(context, this);
                        return;
                    case ItemType.Gridline:
                        CellPainter.PaintGridlinePainter(context, this);
                        return;
                    case ItemType.PrintArea:
                        CellPainter.PaintPrintAreaPainter(context, this);
                        return;
                    case ItemType.Border:
                        CellPainter.PaintBorderPainter(context, this);
                        return;
                    case ItemType.Hour:
                        CellPainter.PaintHourPainter(context, this);
                        return;
                    case ItemType.Group:
                        CellPainter.PaintGroupPainter(context, this);
                        return;
                    case ItemType.Panel:
                        CellPainter.PaintPanelPainter(context, this);
                        return;
                    case ItemType.Alignment:
                        CellPainter.PaintAlignmentPainter(context, this);
                        return;
                    case ItemType.Color:
                        CellPainter.PaintColorPainter(context, this);
                        return;
                    case ItemType.ArrowConnector:
                        CellPainter.PaintArrowConnector(context, this);
                        return;
                    case ItemType.Hidden:
                        CellPainter.PaintHiddenPainter(context, this);
                        return;
                    case ItemType.Font:
                        CellPainter.PaintFontPainter(context, this);
                        return;
                    case ItemType.Shrink:
                        CellPainter.PaintShrinkPainter(context, this);
                        return;
                    case ItemType.Button:
                        CellPainter.PaintButtonPainter(context, this);
                        return;
                    case ItemType.Tab:
                        CellPainter.PaintTabPainter(context, this);
                        return;
                    case ItemType.Combo:
                        CellPainter.PaintComboPainter(context, this);
                        return;
                    case ItemType.Radio:
                        CellPainter.PaintRadioPainter(context, this);
                        return;
                    case ItemType.List:
                        CellPainter.PaintListPainter(context, this);
                        return;
                    case ItemType.Progress:
                        CellPainter.PaintProgressPainter(context, this);
                        return;
                    case ItemType.Header:
                        CellPainter.PaintHeaderPainter(context, this);
                        return;
                    case ItemType.Slider:
                        CellPainter.PaintSliderPainter(context, this);
                        return;
                    case ItemType.Spinner:
                        CellPainter.PaintSpinnerPainter(context, this);
                        return;
                    case ItemType.Subtitle:
                        CellPainter.PaintSubtitlePainter(context, this);
                        return;
                    case ItemType.Footer:
                        CellPainter.PaintFooterPainter(context, this);
                        return;
                    case ItemType.Heading:
                        CellPainter.PaintHeadingPainter(context, this);
                        return;
                    case ItemType.Pin:
                        CellPainter.PaintPinPainter(context, this);
                        return;
                    case ItemType.Tag:
                        CellPainter.PaintTagPainter(context, this);
                        return;
                    case ItemType.Label:
                        CellPainter.PaintLabelPainter(context, this);
                        return;
                    case ItemType.Tier:
                        CellPainter.PaintTierPainter(context, this);
                        return;
                    case ItemType.Rank:
                        CellPainter.PaintRankPainter(context, this);
                        return;
                    case ItemType.Score:
                        CellPainter.PaintScorePainter(context, this);
                        return;
                    case ItemType.Medal:
                        CellPainter.PaintMedalPainter(context, this);
                        return;
                    case ItemType.Trophy:
                        CellPainter.PaintTrophyPainter(context, this);
                        return;
                    case ItemType.Ribbon:
                        CellPainter.PaintRibbonPainter(context, this);
                        return;
                    case ItemType.DatePattern:
                        CellPainter.PaintDatePatternPainter(context, this);
                        return;
                    case ItemType.NumberFormat:
                        CellPainter.PaintNumberFormatPainter(context, this);
                        return;
                    case ItemType.Image:
                        CellPainter.PaintImagePainter(context, this);
                        return;
                    case ItemType.Fill:
                        CellPainter.PaintFillPainter(context, this);
                        return;
                    case ItemType.Locale:
                        CellPainter.PaintLocalePainter(context, this);
                        return;
                    case ItemType.Minute:
                        CellPainter.PaintMinutePainter(context, this);
                        return;
                    case ItemType.Second:
                        CellPainter.PaintSecondPainter(context, this);
                        return;
                    case ItemType.AmPm:
                        CellPainter.PaintAmPmPainter(context, this);
                        return;
                    case ItemType.Target:
                        CellPainter.PaintTargetPainter(context, this);
                        return;
                    case ItemType.Goal:
                        CellPainter.PaintGoalPainter(context, this);
                        return;
                    case ItemType.Threshold:
                        CellPainter.PaintThresholdPainter(context, this);
                        return;
                    case ItemType.Duration:
                        CellPainter.PaintDurationPainter(context, this);
                        return;
                    case ItemType.Indent:
                        CellPainter.PaintIndentPainter(context, this);
                        return;
                    case ItemType.Link:
                        CellPainter.PaintLinkPainter(context, this);
                        return;
                    case ItemType.Toolbar:
                        CellPainter.PaintToolbarPainter(context, this);
                        return;
                    case ItemType.Status:
                        CellPainter.PaintStatusPainter(context, this);
                        return;
                    case ItemType.Menu:
                        CellPainter.PaintMenuPainter(context, this);
                        return;
                    case ItemType.Scroll:
                        CellPainter.PaintScrollPainter(context, this);
                        return;
                    case ItemType.Weekday:
                        CellPainter.PaintWeekdayPainter(context, this);
                        return;
                    case ItemType.Month:
                        CellPainter.PaintMonthPainter(context, this);
                        return;
                    case ItemType.Merge:
                        CellPainter.PaintMergePainter(context, this);
                        return;
                    case ItemType.Fraction:
                        CellPainter.PaintFractionPainter(context, this);
                        return;
                    case ItemType.Splitter:
                        CellPainter.PaintSplitterPainter(context, this);
                        return;
                    case ItemType.Numeric:
                        CellPainter.PaintNumericPainter(context, this);
                        return;
                    case ItemType.Time:
                        CellPainter.PaintTimePainter(context, this);
                        return;
                    case ItemType.ListItem:
                        CellPainter.PaintListItemPainter(context, this);
                        return;
                    case ItemType.Row:
                        CellPainter.PaintRowPainter(context, this);
                        return;
                    case ItemType.Column:
                        CellPainter.PaintColumnPainter(context, this);
                        return;
                    case ItemType.CellBorder:
                        CellPainter.PaintCellBorderPainter(context, this);
                        return;
                    case ItemType.Formula:
                        CellPainter.PaintFormulaPainter(context, this);
                        return;
                    case ItemType.Wrap:
                        CellPainter.PaintWrapPainter(context, this);
                        return;
                    case ItemType.Calendar:
                        CellPainter.PaintCalendarPainter(context, this);
                        return;
                    case ItemType.Era:
                        CellPainter.PaintEraPainter(context, this);
                        return;
                    case ItemType.Format:
                        CellPainter.PaintFormatPainter(context, this);
                        return;
                    case ItemType.Style:
                        CellPainter.PaintStylePainter(context, this);
                        return;
                    case ItemType.Grid:
                        CellPainter.PaintGridPainter(context, this);
                        return;
                    case ItemType.Text:
                        CellPainter.PaintTextPainter(context, this);
                        return;
                    case ItemType.Tree:
                        CellPainter.PaintTreePainter(context, this);
                        return;
                    case ItemType.Millisecond:
                        CellPainter.PaintMillisecondPainter(context, this);
                        return;
                    case ItemType.Date:
                        CellPainter.PaintDatePainter(context, this);
                        return;
                    case ItemType.Tooltip:
                        CellPainter.PaintTooltipPainter(context, this);
                        return;
                    case ItemType.Currency:
                        CellPainter.PaintCurrencyPainter(context, this);
                        return;
                    case ItemType.Rotation:
                        CellPainter.PaintRotationPainter(context, this);
                        return;
                    case ItemType.TimeZone:
                        CellPainter.PaintTimeZonePainter(context, this);
                        return;
                    case ItemType.Offset:
                        CellPainter.PaintOffsetPainter(context, this);
                        return;
                    case ItemType.Suffix:
                        CellPainter.PaintSuffixPainter(context, this);
                        return;
                    case ItemType.Range:
                        CellPainter.PaintRangePainter(context, this);
                        return;
                    case ItemType.Scientific:
                        CellPainter.PaintScientificPainter(context, this);
                        return;
                    case ItemType.TextDirection:
                        CellPainter.PaintTextDirectionPainter(context, this);
                        return;
                    case ItemType.Prefix:
                        CellPainter.PaintPrefixPainter(context, this);
                        return;
                    case ItemType.IndentLevel:
                        CellPainter.PaintIndentLevelPainter(context, this);
                        return;
                    case ItemType.Level:
                        CellPainter.PaintLevelPainter(context, this);
                        return;
                    case ItemType.Step:
                        CellPainter.PaintStepPainter(context, this);
                        return;
                    case ItemType.Bounds:
                        CellPainter.PaintBoundsPainter(context, this);
                        return;
                    case ItemType.Chart:
                        CellPainter.PaintChartPainter(context, this);
                        return;
                    case ItemType.IconSet:
                        CellPainter.PaintIconSetPainter(context, this);
                        return;
                    case ItemType.Hyperlink:
                        CellPainter.PaintHyperlinkPainter(context, this);
                        return;
                    case ItemType.ScrollBar:
                        CellPainter.PaintScrollBarPainter(context, this);
                        return;
                    case ItemType.Selection:
                        CellPainter.PaintSelectionPainter(context, this);
                        return;
                    case ItemType.Freeze:
                        CellPainter.PaintFreezePainter(context, this);
                        return;
                    case ItemType.Ruler:
                        CellPainter.PaintRulerPainter(context, this);
                        return;
                    case ItemType.Protection:
                        CellPainter.PaintProtectionPainter(context, this);
                        return;
                    case ItemType.Name:
                        CellPainter.PaintNamePainter(context, this);
                        return;
                    case ItemType.Axis:
                        CellPainter.PaintAxisPainter(context, this);
                        return;
                    case ItemType.Legend:
                        CellPainter.PaintLegendPainter(context, this);
                        return;
                    case ItemType.Pivot:
                        CellPainter.PaintPivotPainter(context, this);
                        return;
                    case ItemType.Shape:
                        CellPainter.PaintShapePainter(context, this);
                        return;
                    case ItemType.SplitCell:
                        CellPainter.PaintSplitCellPainter(context, this);
                        return;
                    case ItemType.DataBar:
                        CellPainter.PaintDataBarPainter(context, this);
                        return;
                    case ItemType.Condition:
                        CellPainter.PaintConditionPainter(context, this);
                        return;
                    case ItemType.Picture:
                        CellPainter.PaintPicturePainter(context, this);
                        return;
                    case ItemType.Error:
                        CellPainter.PaintErrorPainter(context, this);
                        return;
                    case ItemType.Totals:
                        CellPainter.PaintTotalsPainter(context, this);
                        return;
                    case ItemType.Page:
                        CellPainter.PaintPagePainter(context, this);
                        return;
                    case ItemType.Validation:
                        CellPainter.PaintValidationPainter(context, this);
                        return;
                    case ItemType.MergedCell:
                        CellPainter.PaintMergedCellPainter(context, this);
                        return;
                    case ItemType.Marker:
                        CellPainter.PaintMarkerPainter(context, this);
                        return;
                    case ItemType.Sort:
                        CellPainter.PaintSortPainter(context, this);
                        return;
                    case ItemType.Outline:
                        CellPainter.PaintOutlinePainter(context, this);
                        return;
                    case ItemType.Filter:
                        CellPainter.PaintFilterPainter(context, this);
                        return;
                    // Bracket and BracketPair paint the same way here. CalculateBounds gives them
                    // different bounds, because only Bracket has its own case there.
                    case ItemType.Bracket:
                    case ItemType.BracketPair:
                        CellPainter.aegq(context, this);
                        return;
                    case ItemType.ColorScale:
                        CellPainter.PaintColorScalePainter(context, this);
                        return;
                    case ItemType.Zoom:
                        CellPainter.PaintZoomPainter(context, this);
                        return;
                    case ItemType.Caption:
                        CellPainter.PaintCaptionPainter(context, this);
                        return;
                    case ItemType.Flag:
                        CellPainter.PaintFlagPainter(context, this);
                        return;
                    case ItemType.Limit:
                        CellPainter.PaintLimitPainter(context, this);
                        return;
                    case ItemType.Badge:
                        CellPainter.PaintBadgePainter(context, this);
                        return;
                    case ItemType.Comment:
                        CellPainter.PaintCommentPainter(context, this);
                        return;
                    case ItemType.Lock:
                        CellPainter.PaintLockPainter(context, this);
                        return;
                    case ItemType.Percent:
                        CellPainter.PaintPercentPainter(context, this);
                        return;
                    case ItemType.TextColor:
                        CellPainter.PaintTextColorPainter(context, this);
                        return;
                    case ItemType.Theme:
                        CellPainter.PaintThemePainter(context, this);
                        return;
                    case ItemType.Year:
                        CellPainter.PaintYearPainter(context, this);
                        return;
                    case ItemType.Interval:
                        CellPainter.PaintIntervalPainter(context, this);
                        return;
                    case ItemType.CellFrame:
                        CellPainter.PaintCellFrame(context, this);
                        return;
                }
                // Reached only when Mode() matches no case above. Such a control is painted as a
                // check box if its shadow has entries, and otherwise paints nothing more.
                if (Shadow() != null && Shadow().xye().Count > 0)
                {
                    CellPainter.PaintCheckBoxPainter(context, this);
                }
                return;
        }
    }

    /// <summary>
    /// Starts from the raw rectangle and, depending on the kind, replaces or widens it. Kinds
    /// without a case keep the raw rectangle. A common rule adds the layout margin m = aydu() to
    /// width and height and then inflates by m/2 on every side: for rect (10, 20, 100, 50) and m =
    /// 4 this gives (10, 20, 104, 54) and then (8, 18, 108, 58).
    /// </summary>
    private void CalculateBounds()
    {
        float labelOffset = 0f;
        RectangleF result;
        RectangleF rect = Rect();
        this.bounds = rect;
        ShapeKind3 shapeKind = Kind();
        switch (shapeKind)
        {
            case ShapeKind3.Group:
            case ShapeKind3.Slicer:
                this.bounds = new RectangleF(rect.X, rect.Y, rect.Width + this.layout.aydu(), rect.Height + this.layout.aydu());
                this.bounds.Inflate(this.layout.aydu() / 2f, this.layout.aydu() / 2f);
                break;
            case ShapeKind3.ArrowConnector:
                // Bounds come entirely from BrushFactory2.hey, and the raw rectangle set just
                // above is discarded.
                this.bounds = BrushFactory2.hey(this);
                break;
            case ShapeKind3.CellContent:
            case ShapeKind3.CellFrame:
            case ShapeKind3.CheckedBox:
            case ShapeKind3.RadioMark:
                // When aydn() is true these kinds keep bounds equal to the raw rectangle.
                if (!Layout().aydn())
                {
                    this.bounds.Inflate(this.layout.aydu() / 2f, this.layout.aydu() / 2f);
                }
                break;
            case ShapeKind3.RaisedFrame:
            case ShapeKind3.ScrollableList:
            case ShapeKind3.TextField:
                // The margin is added to the size, but the inflate is a fixed half unit. With m =
                // 2, rect (0, 0, 40, 20) becomes (0, 0, 42, 22) and then (-0.5, -0.5, 43, 23).
                this.bounds = new RectangleF(rect.X, rect.Y, rect.Width + this.layout.aydu(), rect.Height + this.layout.aydu());
                this.bounds.Inflate(0.5f, 0.5f);
                break;
            case ShapeKind3.ImageCell:
            case ShapeKind3.EmbeddedImage:
                if (!Layout().aydn())
                {
                    // Full margin on every side, which is twice the m/2 used for the CellContent
                    // group of kinds.
                    this.bounds.Inflate(this.layout.aydu(), this.layout.aydu());
                }
                break;
            case ShapeKind3.FoldedCorner:
                // Null and empty labels both leave the offset at zero, so unlabelled folded
                // corners get the same bounds as RaisedFrame.
                if (Label() != null && Label() != "")
                {
                    labelOffset = 12f;
                }
                this.bounds = new RectangleF(rect.X, rect.Y, rect.Width + this.layout.aydu(), rect.Height + this.layout.aydu());
                this.bounds.Inflate(0.5f, 0.5f);
                // Half the label offset is added above the rectangle only. With m = 1 and a label,
                // (0, 0, 50, 30) becomes (0, 0, 51, 31), then (-0.5, -0.5, 52, 32), and finally
                // (-0.5, -6.5, 52, 38).
                this.bounds.Y -= labelOffset / 2f;
                this.bounds.Height += labelOffset / 2f;
                break;
            case ShapeKind3.Control:
                {
                    // Every branch of this switch sets result, and result replaces bounds after
                    // the switch.
                    ItemType itemType = Mode();
                    switch (itemType)
                    {
                        case ItemType.Button:
                            // The helper is chosen by the layout margin, not by the shape's size.
                            if (Layout().aydu() <= 1f)
                            {
                                result = BrushFactory2.hfb(this);
                            }
                            else
                            {
                                result = BrushFactory2.hey(this);
                            }
                            break;
                        case ItemType.Tab:
                        case ItemType.Combo:
                        case ItemType.Radio:
                        case ItemType.List:
                            // Width and height of 1 or less are raised by 2 in the fields
                            // themselves, so the change lasts: a width of 0.5 becomes 2.5 and is
                            // left alone on later recomputes. Writing the field directly does not
                            // raise boundsDirty again. The local rect still holds the old size,
                            // but this branch does not read it.
                            if (Width() <= 1f)
                            {
                                this.width += 2f;
                            }
                            if (Height() <= 1f)
                            {
                                this.height += 2f;
                            }
                            // The rotation setter never stores a negative value, so this branch
                            // covers 0 and 180. Values such as 90, 270 and 360 go to hew.
                            if (Rotation() <= 0 || Rotation() == 180)
                            {
                                result = BrushFactory2.hfc(this);
                            }
                            else
                            {
                                result = BrushFactory2.hew(this);
                            }
                            break;
                        case ItemType.Progress:
                        case ItemType.Header:
                        case ItemType.Slider:
                        case ItemType.Spinner:
                            // Same size floor as the tab-style modes. Only the helper used for
                            // unrotated shapes differs.
                            if (Width() <= 1f)
                            {
                                this.width += 2f;
                            }
                            if (Height() <= 1f)
                            {
                                this.height += 2f;
                            }
                            if (Rotation() <= 0 || Rotation() == 180)
                            {
                                result = BrushFactory2.hex(this);
                            }
                            else
                            {
                                result = BrushFactory2.hew(this);
                            }
                            break;
                        case ItemType.Target:
                        case ItemType.Goal:
                        case ItemType.Threshold:
                            // Bounds come from BrushFactory2.hfa alone, without the margin or any
                            // size floor.
                            result = BrushFactory2.hfa(this);
                            break;
                        case ItemType.Link:
                        case ItemType.Toolbar:
                        case ItemType.Status:
                            // The margin is added to the size with no inflate, so the bounds keep
                            // the raw X and Y as their origin.
                            result = new RectangleF(rect.X, rect.Y, rect.Width + this.layout.aydu(), rect.Height + this.layout.aydu());
                            break;
                        case ItemType.Bracket:
                            // Adds 25 units of width on top of the margin. BracketPair is not
                            // listed here and takes the default rule.
                            result = new RectangleF(rect.X, rect.Y, rect.Width + this.layout.aydu() + 25f, rect.Height + this.layout.aydu());
                            break;
                        case ItemType.Limit:
                            result = BrushFactory2.hev(this);
                            break;
                        default:
                            // Default for every other mode, the same rule Group uses. It writes
                            // bounds before copying them into result, which then writes them again
                            // after the switch.
                            this.bounds = new RectangleF(rect.X, rect.Y, rect.Width + this.layout.aydu(), rect.Height + this.layout.aydu());
                            this.bounds.Inflate(this.layout.aydu() / 2f, this.layout.aydu() / 2f);
                            result = this.bounds;
                            break;
                    }
                    this.bounds = result;
                }
                break;
        }
        // The flag is cleared only here. The position, size, rotation, label and mode setters raise
        // it again, so the cached bounds are worked out afresh after such a change.
        this.boundsDirty = false;
    }

    /// <summary>
    /// Moves the shape by the gap between its position and its bounds origin, so the bounds then
    /// start where the shape used to start. With x = 10 and bounds.X = 8 the offset is 2, x becomes
    /// 12 and bounds.X becomes 10. For kinds whose bounds equal Rect() the offset is zero and
    /// nothing moves.
    /// </summary>
    private void AlignToBounds()
    {
        // After one shift, later calls change nothing until X or Y is set again.
        if (this.aligned)
        {
            return;
        }
        // EnsureBounds recomputes here if the bounds are stale, so this step also works when it
        // runs before any paint.
        float offsetX = X() - EnsureBounds().X;
        float offsetY = Y() - EnsureBounds().Y;
        this.x = this.x + offsetX;
        this.y = this.y + offsetY;
        // Shifting the bounds by the same amount keeps them in step with x and y without a
        // recompute, which the direct field writes above would not trigger anyway.
        this.bounds.X += offsetX;
        this.bounds.Y += offsetY;
        this.aligned = true;
    }

    /// <summary>
    /// Brings the cache up to date without returning it. CalculateBounds' side effects, such as the
    /// size floor for tab-style controls, happen here as well.
    /// </summary>
    public void Refresh()
    {
        if (this.boundsDirty)
        {
            CalculateBounds();
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ItemType Mode() { return this.mode; }
    /// <summary>
    /// Marks the bounds stale because the Control bounds rule depends on the mode. The aligned flag
    /// is kept.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Mode(ItemType value) { this.mode = value; this.boundsDirty = true; }
    [System.Runtime.CompilerServices.SpecialName]
    public RenderContext Surface() { return this.surface; }
    /// <summary>
    /// Only stores the surface. Redraw reads it later and passes it to Paint.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Surface(RenderContext value)
    { this.surface = value; }

    /// <summary>
    /// Paints on the stored surface with alignment on, so the first redraw that paints also moves
    /// the shape as AlignToBounds does. Surface() has to be set first, because Paint hands it
    /// straight to the context.
    /// </summary>
    public void Redraw()
    {
        // When NeedsRedraw returns false, nothing is painted and no alignment happens.
        if ((false == NeedsRedraw()))
        {
            return;
        }
        Paint(Surface(), true);
    }

    /// <summary>
    /// ArrowConnector and Button modes always qualify, without touching the bounds. Any other mode
    /// qualifies only when its bounds have positive width and height. Computing the bounds here can
    /// enlarge tab-style controls first, so a stored width of 0 is already 2 before the check.
    /// </summary>
    internal bool NeedsRedraw()
    {
        if (Mode() == ItemType.ArrowConnector)
        {
            return true;
        }
        if (Mode() == ItemType.Button)
        {
            return true;
        }
        RectangleF calRectangle = EnsureBounds();
        if (calRectangle.Width <= 0f)
        {
            return false;
        }
        // This second EnsureBounds call returns the same cached value, because the first call
        // already cleared the stale flag.
        RectangleF rRectangle = EnsureBounds();
        return !(rRectangle.Height <= 0f);
    }
}

/*
 * Keeps one drawable shape's geometry, style settings, links and child shapes, and paints it
 * through a context. Setters that change geometry, Text or State mark the cached paint bounds
 * dirty. GetPaintBounds, Render and RefreshBounds recompute those bounds lazily through
 * CalculateBounds, whose rule depends on Kind and, for AutoShape, on State. Render brings the
 * bounds up to date first, can then shift the shape onto its paint area, calls BeginShape, and
 * hands off to a ShapeDrawVisitor painter. Groups repeat this for each child, and children flagged
 * as embedded workbooks are drawn as EMF images. Redraw runs the same path against the stored
 * RenderTarget, but only when NeedsRedraw allows it.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;


internal partial class ShapeStyle : IPartHolder
{
    /// <summary>
    /// The owning collection. It is null when the shape is built through the one-argument
    /// constructor, and in this class only the Container getter reads it.
    /// </summary>
    private ShapeCollection container;

    /// <summary>
    /// Selects the painter in Render and the bounds rule in CalculateBounds. It is set once in the
    /// constructor and has no setter.
    /// </summary>
    private ShapeTemplate kind;

    private float width;

    private float height;

    private float x;

    private float y;

    /// <summary>
    /// The Rotation setter keeps this between 0 and 360. Its default of 0 counts as unrotated in
    /// GetAutoShapeBounds.
    /// </summary>
    private int rotation;

    /// <summary>
    /// Created in the constructor with this shape passed in as its owner.
    /// </summary>
    private ShapeStyle2 controller;

    /// <summary>
    /// Supplies Thickness and Active, which the bounds rules for most kinds read. If it is replaced
    /// with null, CalculateBounds throws for those kinds.
    /// </summary>
    private NodeStyle metrics;

    private LineStyle lineStyle;

    private float leftInset;

    private float topInset;

    private float rightInset;

    private float bottomInset;

    private EffectSettings connector;

    private ShapeStyle3 decorator;

    private ShapeGroup border;

    private TextMetrics formatter;

    private VerticalAlignKind textLayout;

    private int zOrder;

    private bool isSelected;

    private bool isLocked;

    public ShapeStyle LinkedStyle;

    public bool IsFlagged;

    /// <summary>
    /// When this is true on a child of a Group, Render draws the child's Workbook as an image
    /// instead of calling the child's own Render.
    /// </summary>
    public bool IsEmbeddedWorkbook;

    public bool IsProcessed;

    /// <summary>
    /// Read only for group children flagged as embedded workbooks, and it must be set for them
    /// because Render calls SaveToImage on it directly.
    /// </summary>
    public WorkbookContext2 Workbook;

    public DrawingShape Shape;

    /// <summary>
    /// Holds the result of the last CalculateBounds. It is valid only while boundsDirty is false,
    /// and AlignToBounds moves it in place without recomputing it.
    /// </summary>
    private RectangleF paintBounds;

    public PresetCollection canvas;

    /// <summary>
    /// A sub-kind that matters only when Kind is AutoShape, where it picks both the painter and the
    /// bounds rule.
    /// </summary>
    private FormatCode state;

    /// <summary>
    /// The context that Redraw paints into. Render itself takes its context as an argument and
    /// never reads this field.
    /// </summary>
    private RenderContext2 renderTarget;

    internal EffectSettings Connector
    {
        get { return connector; }
        set { connector = value; }
    }

    internal ShapeStyle3 Decorator
    {
        get { return decorator; }
        set { decorator = value; }
    }

    internal ShapeGroup Border
    {
        get { return border; }
        set { border = value; }
    }

    internal TextMetrics Formatter
    {
        get { return formatter; }
        set { formatter = value; }
    }

    private Font font = DrawingStyles.DefaultFont;

    private Color foreColor = Color.Black;

    private ShapeKind2 sourceAnchor = ShapeKind2.Center;

    private ShapeKind2 targetAnchor = ShapeKind2.Middle;

    private FillStyle3 alignment = FillStyle3.BackwardDiagonal;

    /// <summary>
    /// Starts empty, so a new SplitHeader reserves no label band in its bounds until non-empty text
    /// is set.
    /// </summary>
    private string text = "";

    /// <summary>
    /// Exposed through a getter only, so callers edit this list in place rather than replacing it.
    /// </summary>
    private ArrayList handles = new ArrayList();

    /// <summary>
    /// Both link lists can be swapped through their setters, including for null. This class never
    /// reads them itself.
    /// </summary>
    private IList inputLinks = new ArrayList();

    private IList outputLinks = new ArrayList();

    private string name = "";

    public int Level = 1;

    /// <summary>
    /// Only read when Kind is Group. Render casts every entry to ShapeStyle, so any other type of
    /// object in this list throws InvalidCastException when the group is drawn.
    /// </summary>
    public ArrayList Children = new ArrayList();

    public PointF StartPoint = PointF.Empty;

    public PointF EndPoint = PointF.Empty;

    /// <summary>
    /// This starts true and only CalculateBounds clears it. Setting X, Y, Width, Height, Rotation,
    /// Text or State sets it back, so the paint bounds are computed again.
    /// </summary>
    private bool boundsDirty = true;

    /// <summary>
    /// Set by AlignToBounds and cleared only by the X and Y setters. Changing Width, Height,
    /// Rotation, Text or State leaves it set, so a later realigning Render does not shift the shape
    /// again.
    /// </summary>
    private bool aligned;

    /// <summary>
    /// Controller and Metrics are created at once with this shape as their owner, so bounds can be
    /// computed right after construction. The container may be null.
    /// </summary>
    public ShapeStyle(ShapeCollection container, ShapeTemplate kind)
    {
        this.container = container;
        this.kind = kind;
        controller = new ShapeStyle2(this);
        metrics = new NodeStyle(this);
    }

    public ShapeStyle(ShapeTemplate kind)
        : this(null, kind)
    {
    }

    public ShapeCollection Container
    {
        get { return container; }
    }

    public ShapeTemplate Kind
    {
        get { return kind; }
    }

    /// <summary>
    /// Any value is stored as given, zero and negative included. NeedsRedraw later treats a
    /// non-positive paint width as nothing to draw.
    /// </summary>
    public float Width
    {
        get { return width; }
        set { width = value; boundsDirty = true; }
    }

    public float Height
    {
        get { return height; }
        set { height = value; boundsDirty = true; }
    }

    /// <summary>
    /// Clearing aligned lets the next Render(context, true) shift the shape onto its paint bounds
    /// again.
    /// </summary>
    public float X
    {
        get { return x; }
        set { x = value; boundsDirty = true; aligned = false; }
    }

    public float Y
    {
        get { return y; }
        set { y = value; boundsDirty = true; aligned = false; }
    }

    /// <summary>
    /// Values from 0 to 360 are kept as given. Larger ones are reduced modulo 360, so 450 becomes
    /// 90 and 720 becomes 0. Negative ones wrap to 360 plus the remainder, so -90 becomes 270 and
    /// -360 becomes 360. The bounds are marked dirty even when the value does not change.
    /// </summary>
    public int Rotation
    {
        get
        {
            return rotation;
        }
        set
        {
            boundsDirty = true;

            if (value >= 0)
            {
                if (value <= 360)
                {
                    rotation = value;

                    return;
                }

                rotation = value % 360;

                return;
            }

            rotation = 360 + value % 360;
        }
    }

    /// <summary>
    /// The raw geometry with no stroke or label padding. CalculateBounds starts from it, and Render
    /// uses it as the target area when drawing an embedded workbook child.
    /// </summary>
    public RectangleF Rectangle()
    {
        return new RectangleF(x, y, width, height);
    }

    public ShapeStyle2 Controller
    {
        get { return controller; }
        set { controller = value; }
    }

    public NodeStyle Metrics
    {
        get { return metrics; }
        set { metrics = value; }
    }

    public Font Font
    {
        get { return font; }
        set { font = value; }
    }

    public Color ForeColor
    {
        get { return foreColor; }
        set { foreColor = value; }
    }

    public ShapeKind2 SourceAnchor
    {
        get { return sourceAnchor; }
        set { sourceAnchor = value; }
    }

    public ShapeKind2 TargetAnchor
    {
        get { return targetAnchor; }
        set { targetAnchor = value; }
    }

    public LineStyle LineStyle
    {
        get { return lineStyle; }
        set { lineStyle = value; }
    }

    public FillStyle3 Alignment
    {
        get { return alignment; }
        set { alignment = value; }
    }

    public float LeftInset
    {
        get { return leftInset; }
        set { leftInset = value; }
    }

    public float TopInset
    {
        get { return topInset; }
        set { topInset = value; }
    }

    public float RightInset
    {
        get { return rightInset; }
        set { rightInset = value; }
    }

    public float BottomInset
    {
        get { return bottomInset; }
        set { bottomInset = value; }
    }

    /// <summary>
    /// Text affects bounds because a SplitHeader adds its label band only when the text is
    /// non-empty.
    /// </summary>
    public string Text
    {
        get { return text; }
        set { text = value; boundsDirty = true; }
    }

    public ArrayList Handles
    {
        get { return handles; }
    }

    public VerticalAlignKind TextLayout
    {
        get { return textLayout; }
        set { textLayout = value; }
    }

    public IList InputLinks
    {
        get { return inputLinks; }
        set { inputLinks = value; }
    }

    public int ZOrder
    {
        get { return zOrder; }
        set { zOrder = value; }
    }

    public IList OutputLinks
    {
        get { return outputLinks; }
        set { outputLinks = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    public bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    /// <summary>
    /// Recomputes only when dirty, so repeated reads between edits cost a single calculation.
    /// </summary>
    internal RectangleF GetPaintBounds()
    {
        if (boundsDirty)
        {
            CalculateBounds();
        }

        return paintBounds;
    }

    /// <summary>
    /// The order of steps matters. Bounds are refreshed first so AlignToBounds measures against
    /// current paint bounds. Alignment happens before BeginShape so the painter sees the shifted X
    /// and Y. Kinds the switch does not list get BeginShape and then nothing.
    /// </summary>
    public virtual void Render(RenderContext2 context, bool realign)
    {
        if (boundsDirty)
        {
            CalculateBounds();
        }

        if (realign)
        {
            AlignToBounds();
        }

        context.BeginShape();

        switch (Kind)
        {
            case ShapeTemplate.Group:
                // Children are rendered with realign set to false, so only the shape that Render
                // was first called on is aligned. Each child still refreshes its own dirty bounds.
                for (int index = 0; index < Children.Count; index++)
                {
                    ShapeStyle child = (ShapeStyle)Children[index];
                    if (!child.IsEmbeddedWorkbook)
                    {
                        child.Render(context, false);
                    }
                    else
                    {
                        // The workbook is saved as EMF into memory, and the position is reset to 0
                        // so Image.FromStream reads from the start of what was just written. The
                        // whole image, measured in pixels, is scaled into the child's plain
                        // Rectangle; its paint bounds and rotation are not used.
                        WorkbookContext2 workbook = child.Workbook;
                        MemoryStream stream = new MemoryStream();
                        workbook.SaveToImage(stream, ImageFormat.Emf);
                        stream.Position = 0;
                        Image image = Image.FromStream(stream);
                        RectangleF source = new RectangleF(0f, 0f, image.Width, image.Height);
                        RectangleF destination = child.Rectangle();
                        context.DrawImage(image, destination, source, GraphicsUnit.Pixel);
                        // The stream and image are released after each child, so every draw builds
                        // a fresh image from the workbook.
                        stream.Close();
                        image.Dispose();
                    }
                }

                return;
            // Each remaining kind maps to one ShapeDrawVisitor painter, which receives this shape
            // for its geometry and style.
            case ShapeTemplate.ConnectorLine:
                ShapeDrawVisitor.PaintConnectorLine(context, this);
                return;
            case ShapeTemplate.Coil:
                ShapeDrawVisitor.PaintElementCoil(context, this);
                return;
            case ShapeTemplate.PanelContent:
                ShapeDrawVisitor.PaintPanelContent(context, this);
                return;
            case ShapeTemplate.BorderedCell:
                ShapeDrawVisitor.PaintBorderedCell(context, this);
                return;
            case ShapeTemplate.RaisedBorder:
                ShapeDrawVisitor.PaintRaisedBorder(context, this);
                return;
            case ShapeTemplate.ImageLayout:
                ShapeDrawVisitor.PaintImageLayout(context, this);
                return;
            case ShapeTemplate.Icon:
                ShapeDrawVisitor.PaintElementIcon(context, this);
                return;
            case ShapeTemplate.CheckBox:
                ShapeDrawVisitor.PaintCheckBox(context, this);
                return;
            case ShapeTemplate.RadioButton:
                ShapeDrawVisitor.PaintRadioButton(context, this);
                return;
            case ShapeTemplate.VerticallyCenteredBox:
                ShapeDrawVisitor.PaintVerticallyCenteredBox(context, this);
                return;
            case ShapeTemplate.ListWithScrollbar:
                ShapeDrawVisitor.PaintListWithScrollbar(context, this);
                return;
            case ShapeTemplate.SplitHeader:
                ShapeDrawVisitor.PaintSplitHeader(context, this);
                return;
            case ShapeTemplate.SliderThumb:
                ShapeDrawVisitor.PaintSliderThumb(context, this);
                return;
            case ShapeTemplate.EmbeddedImage:
                ShapeDrawVisitor.PaintEmbeddedImage(context, this);
                return;
            case ShapeTemplate.ArrowConnector:
                ShapeDrawVisitor.PaintArrowConnector(context, this);
                return;
            // AutoShape dispatches a second time, on State.
            case ShapeTemplate.AutoShape:
                RenderAutoShape(context);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Nearly every FormatCode has its own painter. Extended and ExtendedVariant share
    /// PaintExtendedElement. Icon, ConnectorLine and BorderedCell reuse the painters that the
    /// matching ShapeTemplate kinds use in Render.
    /// </summary>
    private void RenderAutoShape(RenderContext2 context)
    {
        switch (State)
        {
            case FormatCode.Icon:
                ShapeDrawVisitor.PaintElementIcon(context, this);
                return;
            case FormatCode.FramedCell:
                ShapeDrawVisitor.PaintFramedCell(context, this);
                return;
            case FormatCode.Cam:
                ShapeDrawVisitor.PaintElementCam(context, this);
                return;
            case FormatCode.Yoke:
                ShapeDrawVisitor.PaintElementYoke(context, this);
                return;
            case FormatCode.Gear:
                ShapeDrawVisitor.PaintElementGear(context, this);
                return;
            case FormatCode.Pawl:
                ShapeDrawVisitor.PaintElementPawl(context, this);
                return;
            case FormatCode.Crank:
                ShapeDrawVisitor.PaintElementCrank(context, this);
                return;
            case FormatCode.Lever:
                ShapeDrawVisitor.PaintElementLever(context, this);
                return;
            case FormatCode.Pulley:
                ShapeDrawVisitor.PaintElementPulley(context, this);
                return;
            case FormatCode.Axle:
                ShapeDrawVisitor.PaintElementAxle(context, this);
                return;
            case FormatCode.Ratchet:
                ShapeDrawVisitor.PaintElementRatchet(context, this);
                return;
            case FormatCode.Hub:
                ShapeDrawVisitor.PaintElementHub(context, this);
                return;
            case FormatCode.Door:
                ShapeDrawVisitor.PaintElementDoor(context, this);
                return;
            case FormatCode.Caption:
                ShapeDrawVisitor.PaintElementCaption(context, this);
                return;
            case FormatCode.Bullet:
                ShapeDrawVisitor.PaintElementBullet(context, this);
                return;
            case FormatCode.Tyre:
                ShapeDrawVisitor.PaintElementTyre(context, this);
                return;
            case FormatCode.Collar:
                ShapeDrawVisitor.PaintElementCollar(context, this);
                return;
            case FormatCode.ConnectorLine:
                ShapeDrawVisitor.PaintConnectorLine(context, this);
                return;
            case FormatCode.Roller:
                ShapeDrawVisitor.PaintElementRoller(context, this);
                return;
            case FormatCode.Rim:
                ShapeDrawVisitor.PaintElementRim(context, this);
                return;
            case FormatCode.Chain:
                ShapeDrawVisitor.PaintElementChain(context, this);
                return;
            case FormatCode.BorderedElement:
                ShapeDrawVisitor.PaintElementWithBorder(context, this);
                return;
            case FormatCode.Highlight:
                ShapeDrawVisitor.PaintElementHighlight(context, this);
                return;
            case FormatCode.Label:
                ShapeDrawVisitor.PaintElementLabel(context, this);
                return;
            case FormatCode.Badge:
                ShapeDrawVisitor.PaintElementBadge(context, this);
                return;
            case FormatCode.Tooltip:
                ShapeDrawVisitor.PaintElementTooltip(context, this);
                return;
            case FormatCode.Glyph:
                ShapeDrawVisitor.PaintElementGlyph(context, this);
                return;
            case FormatCode.Overlay:
                ShapeDrawVisitor.PaintElementOverlay(context, this);
                return;
            case FormatCode.Marker:
                ShapeDrawVisitor.PaintElementMarker(context, this);
                return;
            case FormatCode.Separator:
                ShapeDrawVisitor.PaintElementSeparator(context, this);
                return;
            case FormatCode.Cross:
                ShapeDrawVisitor.PaintElementCross(context, this);
                return;
            case FormatCode.Union:
                ShapeDrawVisitor.PaintElementUnion(context, this);
                return;
            case FormatCode.Coupling:
                ShapeDrawVisitor.PaintElementCoupling(context, this);
                return;
            case FormatCode.Pipe:
                ShapeDrawVisitor.PaintElementPipe(context, this);
                return;
            case FormatCode.Joint:
                ShapeDrawVisitor.PaintElementJoint(context, this);
                return;
            case FormatCode.Elbow:
                ShapeDrawVisitor.PaintElementElbow(context, this);
                return;
            case FormatCode.Vent:
                ShapeDrawVisitor.PaintElementVent(context, this);
                return;
            case FormatCode.Grille:
                ShapeDrawVisitor.PaintElementGrille(context, this);
                return;
            case FormatCode.Mesh:
                ShapeDrawVisitor.PaintElementMesh(context, this);
                return;
            case FormatCode.Filter:
                ShapeDrawVisitor.PaintElementFilter(context, this);
                return;
            case FormatCode.Valve:
                ShapeDrawVisitor.PaintElementValve(context, this);
                return;
            case FormatCode.Port:
                ShapeDrawVisitor.PaintElementPort(context, this);
                return;
            case FormatCode.Nut:
                ShapeDrawVisitor.PaintElementNut(context, this);
                return;
            case FormatCode.Bolt:
                ShapeDrawVisitor.PaintElementBolt(context, this);
                return;
            case FormatCode.Triangle:
                ShapeDrawVisitor.PaintElementTriangle(context, this);
                return;
            case FormatCode.Spoke:
                ShapeDrawVisitor.PaintElementSpoke(context, this);
                return;
            case FormatCode.Fillet:
                ShapeDrawVisitor.PaintElementFillet(context, this);
                return;
            case FormatCode.Window:
                ShapeDrawVisitor.PaintElementWindow(context, this);
                return;
            case FormatCode.FrameSash:
                ShapeDrawVisitor.PaintElementFrameSash(context, this);
                return;
            case FormatCode.Lock:
                ShapeDrawVisitor.PaintElementLock(context, this);
                return;
            case FormatCode.ORing:
                ShapeDrawVisitor.PaintElementO(context, this);
                return;
            case FormatCode.Cover:
                ShapeDrawVisitor.PaintElementCover(context, this);
                return;
            case FormatCode.Lid:
                ShapeDrawVisitor.PaintElementLid(context, this);
                return;
            case FormatCode.Stopper:
                ShapeDrawVisitor.PaintElementStopper(context, this);
                return;
            case FormatCode.Brake:
                ShapeDrawVisitor.PaintElementBrake(context, this);
                return;
            case FormatCode.Status:
                ShapeDrawVisitor.PaintElementStatus(context, this);
                return;
            case FormatCode.Tag:
                ShapeDrawVisitor.PaintElementTag(context, this);
                return;
            case FormatCode.Counter:
                ShapeDrawVisitor.PaintElementCounter(context, this);
                return;
            case FormatCode.Progress:
                ShapeDrawVisitor.PaintElementProgress(context, this);
                return;
            case FormatCode.Link:
                ShapeDrawVisitor.PaintElementLink(context, this);
                return;
            case FormatCode.Panel:
                ShapeDrawVisitor.PaintElementPanel(context, this);
                return;
            case FormatCode.Drawer:
                ShapeDrawVisitor.PaintElementDrawer(context, this);
                return;
            case FormatCode.Sprocket:
                ShapeDrawVisitor.PaintElementSprocket(context, this);
                return;
            case FormatCode.Key:
                ShapeDrawVisitor.PaintElementKey(context, this);
                return;
            case FormatCode.Placeholder:
                ShapeDrawVisitor.PaintElementPlaceholder(context, this);
                return;
            case FormatCode.Ribbon:
                ShapeDrawVisitor.PaintElementRibbon(context, this);
                return;
            case FormatCode.Square:
                ShapeDrawVisitor.PaintElementSquare(context, this);
                return;
            case FormatCode.Banner:
                ShapeDrawVisitor.PaintElementBanner(context, this);
                return;
            case FormatCode.Shadow:
                ShapeDrawVisitor.PaintElementShadow(context, this);
                return;
            case FormatCode.Outline:
                ShapeDrawVisitor.PaintElementOutline(context, this);
                return;
            case FormatCode.Grid:
                ShapeDrawVisitor.PaintElementGrid(context, this);
                return;
            case FormatCode.Ticks:
                ShapeDrawVisitor.PaintElementTicks(context, this);
                return;
            case FormatCode.Wheel:
                ShapeDrawVisitor.PaintElementWheel(context, this);
                return;
            case FormatCode.Round:
                ShapeDrawVisitor.PaintElementRound(context, this);
                return;
            case FormatCode.Box:
                ShapeDrawVisitor.PaintElementBox(context, this);
                return;
            case FormatCode.Bearing:
                ShapeDrawVisitor.PaintElementBearing(context, this);
                return;
            case FormatCode.Bushing:
                ShapeDrawVisitor.PaintElementBushing(context, this);
                return;
            case FormatCode.Divider:
                ShapeDrawVisitor.PaintElementDivider(context, this);
                return;
            case FormatCode.Footer:
                ShapeDrawVisitor.PaintElementFooter(context, this);
                return;
            case FormatCode.Frame:
                ShapeDrawVisitor.PaintElementFrame(context, this);
                return;
            case FormatCode.Handle:
                ShapeDrawVisitor.PaintElementHandle(context, this);
                return;
            case FormatCode.Circle:
                ShapeDrawVisitor.PaintElementCircle(context, this);
                return;
            case FormatCode.Header:
                ShapeDrawVisitor.PaintElementHeader(context, this);
                return;
            case FormatCode.Screw:
                ShapeDrawVisitor.PaintElementScrew(context, this);
                return;
            case FormatCode.Pedal:
                ShapeDrawVisitor.PaintElementPedal(context, this);
                return;
            case FormatCode.Hasp:
                ShapeDrawVisitor.PaintElementHasp(context, this);
                return;
            case FormatCode.Hinged:
                ShapeDrawVisitor.PaintElementHinged(context, this);
                return;
            case FormatCode.Chamfer:
                ShapeDrawVisitor.PaintElementChamfer(context, this);
                return;
            case FormatCode.Catch:
                ShapeDrawVisitor.PaintElementCatch(context, this);
                return;
            case FormatCode.SlotCut:
                ShapeDrawVisitor.PaintElementSlotCut(context, this);
                return;
            case FormatCode.Groove:
                ShapeDrawVisitor.PaintElementGroove(context, this);
                return;
            case FormatCode.Bevel:
                ShapeDrawVisitor.PaintElementBevel(context, this);
                return;
            case FormatCode.Ridge:
                ShapeDrawVisitor.PaintElementRidge(context, this);
                return;
            case FormatCode.Hood:
                ShapeDrawVisitor.PaintElementHood(context, this);
                return;
            case FormatCode.Retainer:
                ShapeDrawVisitor.PaintElementRetainer(context, this);
                return;
            case FormatCode.Seal:
                ShapeDrawVisitor.PaintElementSeal(context, this);
                return;
            case FormatCode.Ruler:
                ShapeDrawVisitor.PaintElementRuler(context, this);
                return;
            case FormatCode.Hinge:
                ShapeDrawVisitor.PaintElementHinge(context, this);
                return;
            case FormatCode.Notch:
                ShapeDrawVisitor.PaintElementNotch(context, this);
                return;
            case FormatCode.Slot:
                ShapeDrawVisitor.PaintElementSlot(context, this);
                return;
            case FormatCode.Arc:
                ShapeDrawVisitor.PaintElementArc(context, this);
                return;
            case FormatCode.Dot:
                ShapeDrawVisitor.PaintElementDot(context, this);
                return;
            case FormatCode.Pill:
                ShapeDrawVisitor.PaintElementPill(context, this);
                return;
            case FormatCode.Bracket:
                ShapeDrawVisitor.PaintElementBracket(context, this);
                return;
            case FormatCode.Washer:
                ShapeDrawVisitor.PaintElementWasher(context, this);
                return;
            case FormatCode.Span:
                ShapeDrawVisitor.PaintElementSpan(context, this);
                return;
            case FormatCode.Cap:
                ShapeDrawVisitor.PaintElementCap(context, this);
                return;
            case FormatCode.Spring:
                ShapeDrawVisitor.PaintElementSpring(context, this);
                return;
            case FormatCode.Corner:
                ShapeDrawVisitor.PaintElementCorner(context, this);
                return;
            case FormatCode.Track:
                ShapeDrawVisitor.PaintElementTrack(context, this);
                return;
            case FormatCode.Latch:
                ShapeDrawVisitor.PaintElementLatch(context, this);
                return;
            case FormatCode.Clamp:
                ShapeDrawVisitor.PaintElementClamp(context, this);
                return;
            case FormatCode.Edge:
                ShapeDrawVisitor.PaintElementEdge(context, this);
                return;
            case FormatCode.Post:
                ShapeDrawVisitor.PaintElementPost(context, this);
                return;
            case FormatCode.Rivet:
                ShapeDrawVisitor.PaintElementRivet(context, this);
                return;
            case FormatCode.Lozenge:
                ShapeDrawVisitor.PaintElementLozenge(context, this);
                return;
            case FormatCode.Beam:
                ShapeDrawVisitor.PaintElementBeam(context, this);
                return;
            case FormatCode.Rail:
                ShapeDrawVisitor.PaintElementRail(context, this);
                return;
            case FormatCode.Wedge:
                ShapeDrawVisitor.PaintElementWedge(context, this);
                return;
            case FormatCode.Fill:
                ShapeDrawVisitor.PaintElementFill(context, this);
                return;
            case FormatCode.Stroke:
                ShapeDrawVisitor.PaintElementStroke(context, this);
                return;
            case FormatCode.Hatch:
                ShapeDrawVisitor.PaintElementHatch(context, this);
                return;
            case FormatCode.Extended:
            case FormatCode.ExtendedVariant:
                ShapeDrawVisitor.PaintExtendedElement(context, this);
                return;
            case FormatCode.Pin:
                ShapeDrawVisitor.PaintElementPin(context, this);
                return;
            case FormatCode.Knob:
                ShapeDrawVisitor.PaintElementKnob(context, this);
                return;
            case FormatCode.Tee:
                ShapeDrawVisitor.PaintElementTee(context, this);
                return;
            case FormatCode.Nozzle:
                ShapeDrawVisitor.PaintElementNozzle(context, this);
                return;
            case FormatCode.Gasket:
                ShapeDrawVisitor.PaintElementGasket(context, this);
                return;
            case FormatCode.Screen:
                ShapeDrawVisitor.PaintElementScreen(context, this);
                return;
            case FormatCode.Scale:
                ShapeDrawVisitor.PaintElementScale(context, this);
                return;
            case FormatCode.Belt:
                ShapeDrawVisitor.PaintElementBelt(context, this);
                return;
            case FormatCode.Thread:
                ShapeDrawVisitor.PaintElementThread(context, this);
                return;
            case FormatCode.Flange:
                ShapeDrawVisitor.PaintElementFlange(context, this);
                return;
            case FormatCode.Sleeve:
                ShapeDrawVisitor.PaintElementSleeve(context, this);
                return;
            case FormatCode.Shelf:
                ShapeDrawVisitor.PaintElementShelf(context, this);
                return;
            case FormatCode.LatchBolt:
                ShapeDrawVisitor.PaintElementLatchBolt(context, this);
                return;
            case FormatCode.BorderedCell:
                ShapeDrawVisitor.PaintBorderedCell(context, this);
                return;
            default:
                // A code with no case is drawn as an icon only when Border exists and holds at
                // least one shape. Otherwise nothing is painted after BeginShape.
                if (Border != null && Border.GetShapes().Count > 0)
                {
                    ShapeDrawVisitor.PaintElementIcon(context, this);
                }

                return;
        }
    }

    /// <summary>
    /// Grows the plain rectangle to cover stroke and decorations, using a rule chosen by Kind.
    /// Kinds that no case names, such as Icon, VerticallyCenteredBox and ArrowConnector, keep the
    /// plain rectangle. boundsDirty is cleared only at the end, so if a helper throws, the flag
    /// stays set and the next read tries again.
    /// </summary>
    private void CalculateBounds()
    {
        RectangleF rect = Rectangle();
        paintBounds = rect;

        switch (Kind)
        {
            // With rect (10, 20, 100, 50) and Thickness 4, widening gives (10, 20, 104, 54).
            // Inflating by 2 on each side then gives (8, 18, 108, 58), which reaches 2 past the
            // left and top edges and 6 past the right and bottom edges.
            case ShapeTemplate.Group:
            case ShapeTemplate.Coil:
                paintBounds = new RectangleF(rect.X, rect.Y, rect.Width + metrics.Thickness, rect.Height + metrics.Thickness);
                paintBounds.Inflate(metrics.Thickness / 2.0F, metrics.Thickness / 2.0F);
                break;
            // A connector's bounds come from DrawingStyles rather than from X, Y, Width and Height
            // alone.
            case ShapeTemplate.ConnectorLine:
                paintBounds = DrawingStyles.GetLabelBounds(this);
                break;
            // When Active is set, these kinds keep the plain rectangle. Otherwise half the
            // thickness is added on every side, so Thickness 4 turns (10, 20, 100, 50) into (8,
            // 18, 104, 54).
            case ShapeTemplate.PanelContent:
            case ShapeTemplate.BorderedCell:
            case ShapeTemplate.CheckBox:
            case ShapeTemplate.RadioButton:
                if (!metrics.Active)
                {
                    paintBounds.Inflate(metrics.Thickness / 2.0F, metrics.Thickness / 2.0F);
                }

                break;
            // These kinds widen by the thickness and then pad by only half a unit. Thickness 2
            // turns (10, 20, 100, 50) into (102 wide, 52 high) and then (9.5, 19.5, 103, 53).
            case ShapeTemplate.RaisedBorder:
            case ShapeTemplate.ListWithScrollbar:
            case ShapeTemplate.SliderThumb:
                paintBounds = new RectangleF(rect.X, rect.Y, rect.Width + metrics.Thickness, rect.Height + metrics.Thickness);
                paintBounds.Inflate(0.5F, 0.5F);
                break;
            // When not Active, image kinds pad by the full thickness on each side, which is twice
            // the pad used by the PanelContent group above.
            case ShapeTemplate.ImageLayout:
            case ShapeTemplate.EmbeddedImage:
                if (!metrics.Active)
                {
                    paintBounds.Inflate(metrics.Thickness, metrics.Thickness);
                }

                break;
            // A 12-unit label band is allowed for only when Text is non-empty. Half of it goes
            // above the box: Y moves up by 6 and Height grows by 6, so the bottom edge stays where
            // it was. With Thickness 2 and rect (10, 20, 100, 50), the result is (9.5, 13.5, 103,
            // 59), and the bottom is still at 72.5.
            case ShapeTemplate.SplitHeader:
                {
                    float labelHeight = 0.0F;
                    if (!string.IsNullOrEmpty(Text))
                    {
                        labelHeight = 12.0F;
                    }

                    paintBounds = new RectangleF(rect.X, rect.Y, rect.Width + metrics.Thickness, rect.Height + metrics.Thickness);
                    paintBounds.Inflate(0.5F, 0.5F);
                    paintBounds.Y -= labelHeight / 2.0F;
                    paintBounds.Height += labelHeight / 2.0F;
                    break;
                }
            // For AutoShape, the rule is chosen by State.
            case ShapeTemplate.AutoShape:
                paintBounds = GetAutoShapeBounds(rect);
                break;
        }

        boundsDirty = false;
    }

    /// <summary>
    /// Returns the bounds for an AutoShape, chosen by State. Some branches measure through
    /// DrawingStyles helpers. Others widen rect by the thickness, and may also inflate it.
    /// </summary>
    private RectangleF GetAutoShapeBounds(RectangleF rect)
    {
        FormatCode code = State;
        RectangleF bounds;

        // This compares the numeric values of FormatCode, so which codes take this branch depends
        // on the enum's declared order, not on the switch below. Only Extended gets 25 extra units
        // of width, with no inflation. ExtendedVariant, although painted by the same routine, goes
        // through whichever other branch its value reaches.
        if (code > FormatCode.Counter)
        {
            if (code == FormatCode.Extended)
            {
                bounds = new RectangleF(rect.X, rect.Y, rect.Width + metrics.Thickness + 25.0F, rect.Height + metrics.Thickness);
            }
            else if (code == FormatCode.Gasket)
            {
                bounds = DrawingStyles.GetContentBounds(this);
            }
            else
            {
                bounds = new RectangleF(rect.X, rect.Y, rect.Width + metrics.Thickness, rect.Height + metrics.Thickness);
                bounds.Inflate(metrics.Thickness / 2.0F, metrics.Thickness / 2.0F);
            }

            return bounds;
        }

        switch (code)
        {
            // Strokes of thickness 1 or less use the formatted bounds; thicker strokes use the
            // label bounds.
            case FormatCode.BorderedElement:
                if (metrics.Thickness <= 1.0F)
                {
                    bounds = DrawingStyles.GetFormattedBounds(this);
                }
                else
                {
                    bounds = DrawingStyles.GetLabelBounds(this);
                }

                break;
            // A width or height of 1 or less is raised by 2 before measuring, so 0.5 becomes 2.5.
            // The change is written to the fields, so Width and Height stay larger afterwards.
            // Because the Rotation setter keeps values between 0 and 360, the unrotated test holds
            // only for 0 and 180; 90, 270 and 360 use the rotated rectangle.
            case FormatCode.Highlight:
            case FormatCode.Label:
            case FormatCode.Badge:
            case FormatCode.Tooltip:
                if (width <= 1.0F)
                {
                    width += 2.0F;
                }

                if (height <= 1.0F)
                {
                    height += 2.0F;
                }

                if (rotation <= 0 || rotation == 180)
                {
                    bounds = DrawingStyles.GetLayoutBounds(this);
                }
                else
                {
                    bounds = DrawingStyles.GetRotatedRect(this);
                }

                break;
            // These codes get the same size bump and rotation test as the group above, but
            // unrotated shapes use the offset bounds instead of the layout bounds.
            case FormatCode.Glyph:
            case FormatCode.Overlay:
            case FormatCode.Marker:
            case FormatCode.Separator:
                if (width <= 1.0F)
                {
                    width += 2.0F;
                }

                if (height <= 1.0F)
                {
                    height += 2.0F;
                }

                if (rotation <= 0 || rotation == 180)
                {
                    bounds = DrawingStyles.GetOffsetBounds(this);
                }
                else
                {
                    bounds = DrawingStyles.GetRotatedRect(this);
                }

                break;
            // These three codes take their bounds straight from a DrawingStyles helper, with no
            // padding added here.
            case FormatCode.ORing:
            case FormatCode.Cover:
            case FormatCode.Lid:
                bounds = DrawingStyles.GetAdjustedBounds(this);
                break;
            // The thickness is added to width and height only, with no inflation, so these bounds
            // never extend above or to the left of X and Y. Thickness 4 turns (10, 20, 100, 50)
            // into (10, 20, 104, 54).
            case FormatCode.Status:
            case FormatCode.Tag:
            case FormatCode.Counter:
                bounds = new RectangleF(rect.X, rect.Y, rect.Width + metrics.Thickness, rect.Height + metrics.Thickness);
                break;
            // Uses the same widen-then-inflate rule as the Group kind. Thickness 4 turns (10, 20,
            // 100, 50) into (8, 18, 108, 58).
            default:
                bounds = new RectangleF(rect.X, rect.Y, rect.Width + metrics.Thickness, rect.Height + metrics.Thickness);
                bounds.Inflate(metrics.Thickness / 2.0F, metrics.Thickness / 2.0F);
                break;
        }

        return bounds;
    }

    /// <summary>
    /// Shifts the shape by the gap between X, Y and the paint area's top-left corner, and moves the
    /// cached paint bounds with it. With X = 10 and paint X = 8 the offset is 2, giving X = 12 and
    /// paint X = 10, so the painted outline starts where the shape used to start. After one shift,
    /// later calls change nothing until X or Y is set again.
    /// </summary>
    private void AlignToBounds()
    {
        if (aligned)
        {
            return;
        }

        // GetPaintBounds recomputes here only if something marked the bounds dirty after Render's
        // own refresh.
        float offsetX = X - GetPaintBounds().X;
        float offsetY = Y - GetPaintBounds().Y;
        // The fields are written directly, not through the X and Y setters. That leaves aligned
        // and boundsDirty untouched, so the shifted cache stays valid and the shift is not
        // repeated.
        x = x + offsetX;
        y = y + offsetY;
        paintBounds.X += offsetX;
        paintBounds.Y += offsetY;
        aligned = true;
    }

    /// <summary>
    /// Lets callers bring the cached bounds up to date without reading them. It does nothing when
    /// they are already current.
    /// </summary>
    public void RefreshBounds()
    {
        if (boundsDirty)
        {
            CalculateBounds();
        }
    }

    /// <summary>
    /// State only matters when Kind is AutoShape, but setting it always marks the bounds dirty.
    /// </summary>
    public FormatCode State
    {
        get { return state; }
        set { state = value; boundsDirty = true; }
    }

    public RenderContext2 RenderTarget
    {
        get { return renderTarget; }
        set { renderTarget = value; }
    }

    /// <summary>
    /// Paints into RenderTarget with realignment on. If NeedsRedraw returns true while RenderTarget
    /// is null, Render throws NullReferenceException when it calls BeginShape.
    /// </summary>
    public void Redraw()
    {
        if (NeedsRedraw())
        {
            Render(RenderTarget, true);
        }
    }

    /// <summary>
    /// ConnectorLine and BorderedElement states always count as drawable, whatever the Kind and
    /// however empty the bounds. Any other shape needs paint bounds with positive width and height,
    /// which are computed first if dirty. For example, a Group with Width 0 and Thickness 0 has a
    /// paint width of 0 and is skipped.
    /// </summary>
    internal bool NeedsRedraw()
    {
        if (State == FormatCode.ConnectorLine || State == FormatCode.BorderedElement)
        {
            return true;
        }

        if (GetPaintBounds().Width <= 0.0F)
        {
            return false;
        }

        return !(GetPaintBounds().Height <= 0.0F);
    }
}

/*
 * Models one diagram node that stores its geometry and styling, keeps a cached rectangle for the
 * area it covers, and draws itself through DrawDispatcher. Changes to geometry, Caption or Command
 * mark the cache dirty, and the next ContentBounds read, Relayout or Draw rebuilds it in
 * CalculateBounds. CalculateBounds picks a rule by NodeKind and, for AutoShape, by DrawCommand,
 * several of them through BrushFactory3 helpers. Draw can first move the node with ApplyOffset so
 * its content starts at the old origin. It then calls BeginNode on the context and dispatches by
 * kind, with Group nodes drawing their childNodes in turn. PaintDocument runs Draw on Document
 * only when NeedsRender finds something to draw.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// State is held in plain fields behind mostly pass-through properties; only the geometry, Caption
/// and Command setters feed the layout cache.
/// </summary>
internal class DiagramNode : DiagramBase {
	private DiagramHost host;
	private NodeKind kind;
	private float width;
	private float height;
	private float x;
	private float y;
	private int rotation;
	private NodeConnector connector;
	private NodeMetrics metrics;
	private NodeStyle style;
	private float paddingLeft;
	private float paddingTop;
	private float paddingRight;
	private float paddingBottom;
	private NodeGroup group;
	private NodeTemplate template;
	private NodeRouter router;
	private NodeLabel label;
	private ValidationMode decorator;
	private int zOrder;
	private bool isSelected;
	private bool isLocked;
	private Font textFont = BrushFactory3.DefaultFont;
	private Color color = Color.Black;
	private ShapeKind2 startArrow = ShapeKind2.Kind7;
	private ShapeKind2 endArrow = ShapeKind2.Kind9;
	private FillMode4 fillMode = FillMode4.Mode2;
	private string caption = "";
	/// <summary>
	/// Exposed through Children; the Group branch of Draw never reads it and walks the public
	/// childNodes list instead.
	/// </summary>
	private ArrayList children = new ArrayList();
	private IList links = new ArrayList();
	private IList anchors = new ArrayList();
	private string tag = "";
	/// <summary>
	/// Result of CalculateBounds, read through ContentBounds; it can be larger than Bounds (line
	/// width, caption room) or come from a BrushFactory3 helper, and ApplyOffset moves it in place.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Starts true so the first ContentBounds read, Relayout or Draw computes the bounds;
	/// CalculateBounds is the only place that clears it.
	/// </summary>
	private bool needsLayout = true;
	/// <summary>
	/// Set by ApplyOffset after it shifts the node; only the X and Y setters clear it, so Width,
	/// Height or Rotation changes alone never cause a second shift.
	/// </summary>
	private bool aligned;
	private DrawCommand command;
	private ShapeContext document;
	public int level = 1;
	public DiagramNode parent;
	/// <summary>
	/// Walked by Draw when Kind is Group; each entry is cast to DiagramNode, so any other object
	/// stored here throws InvalidCastException during drawing.
	/// </summary>
	public ArrayList childNodes = new ArrayList();
	public bool isMarked;
	/// <summary>
	/// In a Group draw, decides between drawing the child as a node and drawing its
	/// embeddedWorkbook as an image.
	/// </summary>
	public bool isGrouped;
	public bool isHighlighted;
	/// <summary>
	/// Only read for a grouped child of a Group node, where Draw calls SaveAsImage on it without a
	/// null check, so it must be set before such a draw.
	/// </summary>
	public WorkbookContext2 embeddedWorkbook;
	public Shape anchorPoint;
	public PointF position = PointF.Empty;
	public PointF offset = PointF.Empty;
	public NodeHitTester hitTester;

	/// <summary>
	/// host may be null, as the single-argument constructor passes null. connector and metrics are
	/// built around this node, so metrics stays non-null unless the Metrics setter replaces it.
	/// </summary>
	public DiagramNode(DiagramHost host, NodeKind kind) {
		this.host = host;
		this.kind = kind;
		connector = new NodeConnector(this);
		metrics = new NodeMetrics(this);
	}

	public DiagramNode(NodeKind kind) : this(null, kind) {
	}

	internal NodeGroup Group {
		get { return group; }
		set { group = value; }
	}

	internal NodeTemplate Template {
		get { return template; }
		set { template = value; }
	}

	internal NodeRouter Router {
		get { return router; }
		set { router = value; }
	}

	internal NodeLabel Label {
		get { return label; }
		set { label = value; }
	}

	public DiagramHost Host {
		get { return host; }
	}

	public NodeKind Kind {
		get { return kind; }
	}

	public float Width {
		get { return width; }
		// Width and Height dirty the layout but leave aligned set, so a node already shifted by
		// ApplyOffset is not shifted again after a resize.
		set { width = value; needsLayout = true; }
	}

	public float Height {
		get { return height; }
		set { height = value; needsLayout = true; }
	}

	public float X {
		get { return x; }
		// Clearing aligned lets the next Draw with applyOffset true shift the node again against
		// freshly computed bounds.
		set { x = value; needsLayout = true; aligned = false; }
	}

	public float Y {
		get { return y; }
		set { y = value; needsLayout = true; aligned = false; }
	}

	public int Rotation {
		get { return rotation; }
		// Folds the angle into 0 to 360 inclusive: -90 gives -90 % 360 + 360 = 270, 450 gives 90,
		// 720 gives 0, while 360 and -360 both end as 360.
		set { rotation = value < 0 ? value % 360 + 360 : (value > 360 ? value % 360 : value); needsLayout = true; }
	}

	public RectangleF Bounds {
		// Built fresh from the raw fields on each read; unlike ContentBounds it ignores line
		// width, captions and the shape-specific rules.
		get { return new RectangleF(x, y, width, height); }
	}

	public NodeConnector Connector {
		get { return connector; }
		set { connector = value; }
	}

	public NodeMetrics Metrics {
		get { return metrics; }
		// Replacing Metrics does not set needsLayout, so a new line width reaches ContentBounds
		// only after some layout-affecting setter runs.
		set { metrics = value; }
	}

	public Font TextFont {
		get { return textFont; }
		set { textFont = value; }
	}

	public Color Color {
		get { return color; }
		set { color = value; }
	}

	public ShapeKind2 StartArrow {
		get { return startArrow; }
		set { startArrow = value; }
	}

	public ShapeKind2 EndArrow {
		get { return endArrow; }
		set { endArrow = value; }
	}

	public NodeStyle Style {
		get { return style; }
		set { style = value; }
	}

	public FillMode4 FillMode {
		get { return fillMode; }
		set { fillMode = value; }
	}

	public float PaddingLeft {
		get { return paddingLeft; }
		set { paddingLeft = value; }
	}

	public float PaddingTop {
		get { return paddingTop; }
		set { paddingTop = value; }
	}

	public float PaddingRight {
		get { return paddingRight; }
		set { paddingRight = value; }
	}

	public float PaddingBottom {
		get { return paddingBottom; }
		set { paddingBottom = value; }
	}

	public string Caption {
		get { return caption; }
		// Dirties the layout because a non-empty caption adds room above a Text node's bounds.
		set { caption = value; needsLayout = true; }
	}

	public ArrayList Children {
		get { return children; }
	}

	public ValidationMode Decorator {
		get { return decorator; }
		set { decorator = value; }
	}

	public IList Links {
		get { return links; }
		set { links = value; }
	}

	public int ZOrder {
		get { return zOrder; }
		set { zOrder = value; }
	}

	public IList Anchors {
		get { return anchors; }
		set { anchors = value; }
	}

	public string Tag {
		get { return tag; }
		set { tag = value; }
	}

	public bool IsSelected {
		get { return isSelected; }
		set { isSelected = value; }
	}

	public bool IsLocked {
		get { return isLocked; }
		set { isLocked = value; }
	}

	/// <summary>
	/// Computed the first time it is read. Setting X, Y, Width, Height, Rotation, Caption or
	/// Command sets needsLayout back to true, so the bounds are computed again.
	/// </summary>
	internal RectangleF ContentBounds {
		get {
			if (needsLayout) {
				CalculateBounds();
			}
			return bounds;
		}
	}

	public DrawCommand Command {
		get { return command; }
		// Selects both the bounds rule and the draw routine for AutoShape nodes, hence the dirty
		// flag.
		set { command = value; needsLayout = true; }
	}

	public ShapeContext Document {
		get { return document; }
		set { document = value; }
	}

	/// <summary>
	/// Refreshes the cached bounds before ApplyOffset reads them, then opens the node on the
	/// context and draws by Kind; kinds with no case, and AutoShape commands with no case and no
	/// router points, draw nothing after BeginNode.
	/// </summary>
	public virtual void Draw(ShapeContext context, bool applyOffset) {
		if (needsLayout) {
			CalculateBounds();
		}
		if (applyOffset) {
			ApplyOffset();
		}
		context.BeginNode();
		switch (Kind) {
			case NodeKind.Group:
				for (int i = 0; i < childNodes.Count; i++) {
					DiagramNode child = (DiagramNode)childNodes[i];
					if (!child.isGrouped) {
						// Children are drawn with applyOffset false, so they keep their stored
						// positions; only the node Draw was first called on can be shifted.
						child.Draw(context, false);
					} else {
						WorkbookContext2 content = child.embeddedWorkbook;
						MemoryStream stream = new MemoryStream();
						content.SaveAsImage(stream, ImageFormat.Emf);
						// Rewinds the stream, which the save leaves at its end, so
						// Image.FromStream reads the EMF from the start.
						stream.Position = 0;
						Image image = Image.FromStream(stream);
						// The source covers the whole image in pixels and is scaled into the
						// child's raw Bounds, not its ContentBounds, so line width plays no part
						// here.
						RectangleF source = new RectangleF(0f, 0f, image.Width, image.Height);
						RectangleF target = child.Bounds;
						context.DrawImage(image, target, source, GraphicsUnit.Pixel);
						// Each child's stream and image are released before the next child is
						// handled; an exception thrown between creation and here skips the
						// release.
						stream.Close();
						image.Dispose();
					}
				}
				return;
			case NodeKind.Kind1: DrawDispatcher.DrawKind1(context, this); return;
			case NodeKind.Kind2: DrawDispatcher.DrawKind2(context, this); return;
			case NodeKind.Kind3: DrawDispatcher.DrawKind3(context, this); return;
			case NodeKind.Kind6: DrawDispatcher.DrawKind6(context, this); return;
			case NodeKind.Kind7: DrawDispatcher.DrawKind7(context, this); return;
			case NodeKind.Kind8: DrawDispatcher.DrawKind8(context, this); return;
			// Kind9 shares DrawPath with the AutoShape Shape0 command and with the router fallback
			// below.
			case NodeKind.Kind9: DrawDispatcher.DrawPath(context, this); return;
			case NodeKind.Kind11: DrawDispatcher.DrawKind11(context, this); return;
			case NodeKind.Kind12: DrawDispatcher.DrawKind12(context, this); return;
			case NodeKind.Kind14: DrawDispatcher.DrawKind14(context, this); return;
			case NodeKind.Kind18: DrawDispatcher.DrawKind18(context, this); return;
			case NodeKind.Text: DrawDispatcher.DrawKind19(context, this); return;
			case NodeKind.Kind20: DrawDispatcher.DrawKind20(context, this); return;
			case NodeKind.Kind24: DrawDispatcher.DrawKind24(context, this); return;
			case NodeKind.Kind25: DrawDispatcher.DrawKind25(context, this); return;
			case NodeKind.AutoShape:
				// Some commands reuse another routine: Shape20 draws as Kind1, Shape172 as
				// Shape136 and Shape202 as Kind6.
				switch (Command) {
					case DrawCommand.Shape0: DrawDispatcher.DrawPath(context, this); return;
					case DrawCommand.Shape1: DrawDispatcher.DrawShape1(context, this); return;
					case DrawCommand.Shape2: DrawDispatcher.DrawShape2(context, this); return;
					case DrawCommand.Shape3: DrawDispatcher.DrawShape3(context, this); return;
					case DrawCommand.Shape4: DrawDispatcher.DrawShape4(context, this); return;
					case DrawCommand.Shape5: DrawDispatcher.DrawShape5(context, this); return;
					case DrawCommand.Shape6: DrawDispatcher.DrawShape6(context, this); return;
					case DrawCommand.Shape7: DrawDispatcher.DrawShape7(context, this); return;
					case DrawCommand.Shape8: DrawDispatcher.DrawShape8(context, this); return;
					case DrawCommand.Shape9: DrawDispatcher.DrawShape9(context, this); return;
					case DrawCommand.Shape10: DrawDispatcher.DrawShape10(context, this); return;
					case DrawCommand.Shape11: DrawDispatcher.DrawShape11(context, this); return;
					case DrawCommand.Shape12: DrawDispatcher.DrawShape12(context, this); return;
					case DrawCommand.Shape13: DrawDispatcher.DrawShape13(context, this); return;
					case DrawCommand.Shape15: DrawDispatcher.DrawShape15(context, this); return;
					case DrawCommand.Shape16: DrawDispatcher.DrawShape16(context, this); return;
					case DrawCommand.Shape19: DrawDispatcher.DrawShape19(context, this); return;
					case DrawCommand.Shape20: DrawDispatcher.DrawKind1(context, this); return;
					case DrawCommand.Shape21: DrawDispatcher.DrawShape21(context, this); return;
					case DrawCommand.Shape22: DrawDispatcher.DrawShape22(context, this); return;
					case DrawCommand.Shape23: DrawDispatcher.DrawShape23(context, this); return;
					case DrawCommand.Shape32: DrawDispatcher.DrawShape32(context, this); return;
					case DrawCommand.Shape33: DrawDispatcher.DrawShape33(context, this); return;
					case DrawCommand.Shape34: DrawDispatcher.DrawShape34(context, this); return;
					case DrawCommand.Shape35: DrawDispatcher.DrawShape35(context, this); return;
					case DrawCommand.Shape36: DrawDispatcher.DrawShape36(context, this); return;
					case DrawCommand.Shape37: DrawDispatcher.DrawShape37(context, this); return;
					case DrawCommand.Shape38: DrawDispatcher.DrawShape38(context, this); return;
					case DrawCommand.Shape39: DrawDispatcher.DrawShape39(context, this); return;
					case DrawCommand.Shape40: DrawDispatcher.DrawShape40(context, this); return;
					case DrawCommand.Shape41: DrawDispatcher.DrawShape41(context, this); return;
					case DrawCommand.Shape42: DrawDispatcher.DrawShape42(context, this); return;
					case DrawCommand.Shape43: DrawDispatcher.DrawShape43(context, this); return;
					case DrawCommand.Shape44: DrawDispatcher.DrawShape44(context, this); return;
					case DrawCommand.Shape45: DrawDispatcher.DrawShape45(context, this); return;
					case DrawCommand.Shape46: DrawDispatcher.DrawShape46(context, this); return;
					case DrawCommand.Shape47: DrawDispatcher.DrawShape47(context, this); return;
					case DrawCommand.Shape48: DrawDispatcher.DrawShape48(context, this); return;
					case DrawCommand.Shape49: DrawDispatcher.DrawShape49(context, this); return;
					case DrawCommand.Shape50: DrawDispatcher.DrawShape50(context, this); return;
					case DrawCommand.Shape51: DrawDispatcher.DrawShape51(context, this); return;
					case DrawCommand.Shape52: DrawDispatcher.DrawShape52(context, this); return;
					case DrawCommand.Shape53: DrawDispatcher.DrawShape53(context, this); return;
					case DrawCommand.Shape54: DrawDispatcher.DrawShape54(context, this); return;
					case DrawCommand.Shape55: DrawDispatcher.DrawShape55(context, this); return;
					case DrawCommand.Shape56: DrawDispatcher.DrawShape56(context, this); return;
					case DrawCommand.Shape57: DrawDispatcher.DrawShape57(context, this); return;
					case DrawCommand.Shape58: DrawDispatcher.DrawShape58(context, this); return;
					case DrawCommand.Shape59: DrawDispatcher.DrawShape59(context, this); return;
					case DrawCommand.Shape60: DrawDispatcher.DrawShape60(context, this); return;
					case DrawCommand.Shape61: DrawDispatcher.DrawShape61(context, this); return;
					case DrawCommand.Shape62: DrawDispatcher.DrawShape62(context, this); return;
					case DrawCommand.Shape63: DrawDispatcher.DrawShape63(context, this); return;
					case DrawCommand.Shape64: DrawDispatcher.DrawShape64(context, this); return;
					case DrawCommand.Shape65: DrawDispatcher.DrawShape65(context, this); return;
					case DrawCommand.Shape66: DrawDispatcher.DrawShape66(context, this); return;
					case DrawCommand.Shape67: DrawDispatcher.DrawShape67(context, this); return;
					case DrawCommand.Shape68: DrawDispatcher.DrawShape68(context, this); return;
					case DrawCommand.Shape69: DrawDispatcher.DrawShape69(context, this); return;
					case DrawCommand.Shape70: DrawDispatcher.DrawShape70(context, this); return;
					case DrawCommand.Shape71: DrawDispatcher.DrawShape71(context, this); return;
					case DrawCommand.Shape72: DrawDispatcher.DrawShape72(context, this); return;
					case DrawCommand.Shape73: DrawDispatcher.DrawShape73(context, this); return;
					case DrawCommand.Shape74: DrawDispatcher.DrawShape74(context, this); return;
					case DrawCommand.Shape76: DrawDispatcher.DrawShape76(context, this); return;
					case DrawCommand.Shape77: DrawDispatcher.DrawShape77(context, this); return;
					case DrawCommand.Shape78: DrawDispatcher.DrawShape78(context, this); return;
					case DrawCommand.Shape79: DrawDispatcher.DrawShape79(context, this); return;
					case DrawCommand.Shape80: DrawDispatcher.DrawShape80(context, this); return;
					case DrawCommand.Shape81: DrawDispatcher.DrawShape81(context, this); return;
					case DrawCommand.Shape82: DrawDispatcher.DrawShape82(context, this); return;
					case DrawCommand.Shape83: DrawDispatcher.DrawShape83(context, this); return;
					case DrawCommand.Shape84: DrawDispatcher.DrawShape84(context, this); return;
					case DrawCommand.Shape85: DrawDispatcher.DrawShape85(context, this); return;
					case DrawCommand.Shape86: DrawDispatcher.DrawShape86(context, this); return;
					case DrawCommand.Shape87: DrawDispatcher.DrawShape87(context, this); return;
					case DrawCommand.Shape88: DrawDispatcher.DrawShape88(context, this); return;
					case DrawCommand.Shape89: DrawDispatcher.DrawShape89(context, this); return;
					case DrawCommand.Shape90: DrawDispatcher.DrawShape90(context, this); return;
					case DrawCommand.Shape91: DrawDispatcher.DrawShape91(context, this); return;
					case DrawCommand.Shape92: DrawDispatcher.DrawShape92(context, this); return;
					case DrawCommand.Shape93: DrawDispatcher.DrawShape93(context, this); return;
					case DrawCommand.Shape94: DrawDispatcher.DrawShape94(context, this); return;
					case DrawCommand.Shape95: DrawDispatcher.DrawShape95(context, this); return;
					case DrawCommand.Shape96: DrawDispatcher.DrawShape96(context, this); return;
					case DrawCommand.Shape97: DrawDispatcher.DrawShape97(context, this); return;
					case DrawCommand.Shape98: DrawDispatcher.DrawShape98(context, this); return;
					case DrawCommand.Shape99: DrawDispatcher.DrawShape99(context, this); return;
					case DrawCommand.Shape101: DrawDispatcher.DrawShape101(context, this); return;
					case DrawCommand.Shape102: DrawDispatcher.DrawShape102(context, this); return;
					case DrawCommand.Shape103: DrawDispatcher.DrawShape103(context, this); return;
					case DrawCommand.Shape104: DrawDispatcher.DrawShape104(context, this); return;
					case DrawCommand.Shape105: DrawDispatcher.DrawShape105(context, this); return;
					case DrawCommand.Shape106: DrawDispatcher.DrawShape106(context, this); return;
					case DrawCommand.Shape107: DrawDispatcher.DrawShape107(context, this); return;
					case DrawCommand.Shape108: DrawDispatcher.DrawShape108(context, this); return;
					case DrawCommand.Shape109: DrawDispatcher.DrawShape109(context, this); return;
					case DrawCommand.Shape110: DrawDispatcher.DrawShape110(context, this); return;
					case DrawCommand.Shape111: DrawDispatcher.DrawShape111(context, this); return;
					case DrawCommand.Shape112: DrawDispatcher.DrawShape112(context, this); return;
					case DrawCommand.Shape113: DrawDispatcher.DrawShape113(context, this); return;
					case DrawCommand.Shape114: DrawDispatcher.DrawShape114(context, this); return;
					case DrawCommand.Shape115: DrawDispatcher.DrawShape115(context, this); return;
					case DrawCommand.Shape116: DrawDispatcher.DrawShape116(context, this); return;
					case DrawCommand.Shape117: DrawDispatcher.DrawShape117(context, this); return;
					case DrawCommand.Shape118: DrawDispatcher.DrawShape118(context, this); return;
					case DrawCommand.Shape119: DrawDispatcher.DrawShape119(context, this); return;
					case DrawCommand.Shape120: DrawDispatcher.DrawShape120(context, this); return;
					case DrawCommand.Shape121: DrawDispatcher.DrawShape121(context, this); return;
					case DrawCommand.Shape122: DrawDispatcher.DrawShape122(context, this); return;
					case DrawCommand.Shape123: DrawDispatcher.DrawShape123(context, this); return;
					case DrawCommand.Shape124: DrawDispatcher.DrawShape124(context, this); return;
					case DrawCommand.Shape125: DrawDispatcher.DrawShape125(context, this); return;
					case DrawCommand.Shape126: DrawDispatcher.DrawShape126(context, this); return;
					case DrawCommand.Shape127: DrawDispatcher.DrawShape127(context, this); return;
					case DrawCommand.Shape128: DrawDispatcher.DrawShape128(context, this); return;
					case DrawCommand.Shape130: DrawDispatcher.DrawShape130(context, this); return;
					case DrawCommand.Shape131: DrawDispatcher.DrawShape131(context, this); return;
					case DrawCommand.Shape132: DrawDispatcher.DrawShape132(context, this); return;
					case DrawCommand.Shape133: DrawDispatcher.DrawShape133(context, this); return;
					case DrawCommand.Shape134: DrawDispatcher.DrawShape134(context, this); return;
					case DrawCommand.Shape135: DrawDispatcher.DrawShape135(context, this); return;
					case DrawCommand.Shape136: DrawDispatcher.DrawShape136(context, this); return;
					// Draws like Shape136, but CalculateBounds gives it the default bounds rule,
					// not Shape136's extra 25 units of width.
					case DrawCommand.Shape172: DrawDispatcher.DrawShape136(context, this); return;
					case DrawCommand.Shape176: DrawDispatcher.DrawShape176(context, this); return;
					case DrawCommand.Shape177: DrawDispatcher.DrawShape177(context, this); return;
					case DrawCommand.Shape178: DrawDispatcher.DrawShape178(context, this); return;
					case DrawCommand.Shape179: DrawDispatcher.DrawShape179(context, this); return;
					case DrawCommand.Shape180: DrawDispatcher.DrawShape180(context, this); return;
					case DrawCommand.Shape181: DrawDispatcher.DrawShape181(context, this); return;
					case DrawCommand.Shape182: DrawDispatcher.DrawShape182(context, this); return;
					case DrawCommand.Shape183: DrawDispatcher.DrawShape183(context, this); return;
					case DrawCommand.Shape184: DrawDispatcher.DrawShape184(context, this); return;
					case DrawCommand.Shape185: DrawDispatcher.DrawShape185(context, this); return;
					case DrawCommand.Shape186: DrawDispatcher.DrawShape186(context, this); return;
					case DrawCommand.Shape187: DrawDispatcher.DrawShape187(context, this); return;
					case DrawCommand.Shape188: DrawDispatcher.DrawShape188(context, this); return;
					case DrawCommand.Shape202: DrawDispatcher.DrawKind6(context, this); return;
					default:
						break;
				}
				// Any command without its own case falls back to a path, drawn only when a Router
				// is set and returns at least one point.
				if (Router != null && Router.Points().Count > 0) {
					DrawDispatcher.DrawPath(context, this);
				}
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Starts from the raw Bounds and widens it by a per-kind rule; kinds with no case keep the raw
	/// rectangle.
	/// </summary>
	private void CalculateBounds() {
		RectangleF area = Bounds;
		bounds = area;
		switch (Kind) {
			case NodeKind.Group:
			case NodeKind.Kind2:
				// With X=10, Y=20, Width=100, Height=50 and line width 4 the size first grows to
				// 104 by 54, then Inflate(2, 2) gives (8, 18, 108, 58): 2 past the left and top
				// edges and 6 past the right and bottom.
				bounds = new RectangleF(area.X, area.Y, area.Width + metrics.LineWidth(), area.Height + metrics.LineWidth());
				bounds.Inflate(metrics.LineWidth() / 2f, metrics.LineWidth() / 2f);
				break;
			case NodeKind.Kind1:
				bounds = BrushFactory3.GetLineBounds(this);
				break;
			case NodeKind.Kind3:
			case NodeKind.Kind6:
			case NodeKind.Kind11:
			case NodeKind.Kind12:
				// Skipped when HasNoLine is true; otherwise a 0-wide node with line width 2 gets
				// width 2 and so passes the NeedsRender size test.
				if (!Metrics.HasNoLine()) {
					bounds.Inflate(metrics.LineWidth() / 2f, metrics.LineWidth() / 2f);
				}
				break;
			case NodeKind.Kind7:
			case NodeKind.Kind18:
			case NodeKind.Kind20:
				bounds = new RectangleF(area.X, area.Y, area.Width + metrics.LineWidth(), area.Height + metrics.LineWidth());
				// The size grows by the full line width, plus a fixed 0.5 margin on each side
				// whatever the line width is.
				bounds.Inflate(0.5f, 0.5f);
				break;
			case NodeKind.Kind8:
			case NodeKind.Kind24:
				if (!Metrics.HasNoLine()) {
					// Grows by the whole line width on each side, twice the margin of the Kind3
					// group above.
					bounds.Inflate(metrics.LineWidth(), metrics.LineWidth());
				}
				break;
			case NodeKind.Text: {
				float captionHeight = 0f;
				// A null or empty Caption adds no room.
				if (Caption != null && Caption != "") {
					captionHeight = 12f;
				}
				bounds = new RectangleF(area.X, area.Y, area.Width + metrics.LineWidth(), area.Height + metrics.LineWidth());
				bounds.Inflate(0.5f, 0.5f);
				// Only the top edge grows: with the numbers above, Y 19.5 and Height 55 become
				// 13.5 and 61, and the bottom stays at 74.5.
				bounds.Y -= captionHeight / 2f;
				bounds.Height += captionHeight / 2f;
				break;
			}
			case NodeKind.AutoShape: {
				RectangleF result;
				switch (Command) {
					case DrawCommand.Shape32:
						// Line widths of 1 or less use the hairline helper, thicker lines the line
						// helper.
						result = Metrics.LineWidth() <= 1f ? BrushFactory3.GetHairlineBounds(this) : BrushFactory3.GetLineBounds(this);
						break;
					case DrawCommand.Shape33:
					case DrawCommand.Shape34:
					case DrawCommand.Shape35:
					case DrawCommand.Shape36:
						// Writes the fields directly, so the grown size stays on the node (Width,
						// Bounds and later layouts see it) without setting needsLayout again; the
						// helpers read the node, not area. Width 0 becomes 2, width 1 becomes 3,
						// and later layouts add nothing once the size is above 1.
						if (Width <= 1f) {
							width += 2f;
						}
						if (Height <= 1f) {
							height += 2f;
						}
						// Rotation is at least 0 after its setter, so the first test matches only
						// 0; 0 and 180 use the connector helper, every other angle, 360 included,
						// the rotated one.
						result = Rotation <= 0 || Rotation == 180 ? BrushFactory3.GetConnectorBounds(this) : BrushFactory3.GetRotatedBounds(this);
						break;
					case DrawCommand.Shape37:
					case DrawCommand.Shape38:
					case DrawCommand.Shape39:
					case DrawCommand.Shape40:
						if (Width <= 1f) {
							width += 2f;
						}
						if (Height <= 1f) {
							height += 2f;
						}
						// Same angle split as the group above, with the elbow helper for 0 and
						// 180.
						result = Rotation <= 0 || Rotation == 180 ? BrushFactory3.GetElbowBounds(this) : BrushFactory3.GetRotatedBounds(this);
						break;
					case DrawCommand.Shape61:
					case DrawCommand.Shape62:
					case DrawCommand.Shape63:
						result = BrushFactory3.GetCalloutBounds(this);
						break;
					case DrawCommand.Shape66:
					case DrawCommand.Shape67:
					case DrawCommand.Shape68:
						// Adds the line width without any inflation, so the rectangle still starts
						// at X, Y.
						result = new RectangleF(area.X, area.Y, area.Width + metrics.LineWidth(), area.Height + metrics.LineWidth());
						break;
					case DrawCommand.Shape136:
						// Adds a fixed 25 units of width on top of the line width, on the right
						// side only.
						result = new RectangleF(area.X, area.Y, area.Width + metrics.LineWidth() + 25f, area.Height + metrics.LineWidth());
						break;
					case DrawCommand.Shape180:
						result = BrushFactory3.GetArcBounds(this);
						break;
					default:
						// Same rule as for Group and Kind2.
						bounds = new RectangleF(area.X, area.Y, area.Width + metrics.LineWidth(), area.Height + metrics.LineWidth());
						bounds.Inflate(metrics.LineWidth() / 2f, metrics.LineWidth() / 2f);
						result = bounds;
						break;
				}
				bounds = result;
				break;
			}
			default:
				break;
		}
		// Cleared last, so a helper that throws leaves the layout dirty and the next read computes
		// again.
		needsLayout = false;
	}

	/// <summary>
	/// Shifts the node by the gap between its origin and its content origin. Example: X=10 with
	/// ContentBounds.X=8 gives dx=2, so X becomes 12 and the bounds start at 10, the old X. After
	/// one shift, later calls change nothing until X or Y is set again.
	/// </summary>
	private void ApplyOffset() {
		if (aligned) {
			return;
		}
		// Reading ContentBounds can run CalculateBounds if the layout is dirty; when called from
		// Draw it is already fresh.
		float dx = X - ContentBounds.X;
		float dy = Y - ContentBounds.Y;
		// Fields are written rather than X and Y, so needsLayout stays false and aligned is not
		// cleared; the cached bounds are moved by the same amounts instead of recomputed.
		x = x + dx;
		y = y + dy;
		bounds.X += dx;
		bounds.Y += dy;
		aligned = true;
	}

	/// <summary>
	/// Lets callers refresh the cached bounds ahead of drawing; does nothing when no layout-related
	/// value has changed.
	/// </summary>
	public void Relayout() {
		if (needsLayout) {
			CalculateBounds();
		}
	}

	public void PaintDocument() {
		if (!NeedsRender()) {
			return;
		}
		// Draws onto the node's own Document with applyOffset true, so the first paint after X or
		// Y changes shifts the node.
		Draw(Document, true);
	}

	internal bool NeedsRender() {
		// Shape20 and Shape32 are drawn even with an empty box; every other node needs positive
		// content width and height.
		if (Command == DrawCommand.Shape20 || Command == DrawCommand.Shape32) {
			return true;
		}
		// Reading ContentBounds may run CalculateBounds first, which for Shape33 to Shape40 can
		// also grow Width and Height.
		if (ContentBounds.Width <= 0f) {
			return false;
		}
		// A height of exactly 0 is rejected just like a negative one.
		return !(ContentBounds.Height <= 0f);
	}
}

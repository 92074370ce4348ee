/// <summary>
/// A diagram node that holds position, size, rotation, styling and collections, and paints itself
/// through NodePainter. The painter is chosen by its kind and, when the kind is AutoShape, by its
/// command. Bounds are cached: the geometry and command setters mark the cache stale, and
/// ComputeBounds, Render and Refresh rebuild it through UpdateBounds, which grows the raw rectangle
/// by the padding thickness under a rule picked by kind and command. Render refreshes the cache,
/// can shift the shape once so its padded bounds start where its raw origin was, calls Prepare on
/// the render context and then paints. A group node paints each member in turn, drawing picture
/// members from an image saved out of their workbook. Redraw renders to the stored Target and skips
/// shapes whose computed bounds have no area, except for commands Shape20 and Shape32.
/// </summary>
internal class ShapeFormat : ShapeElement {

	/// <summary>
	/// Stays null when the single-argument constructor is used.
	/// </summary>
	private DiagramContext context;

	private NodeKind kind;
	private float width;
	private float height;
	private float x;
	private float y;

	/// <summary>
	/// Kept in degrees by the Rotation setter, which wraps the input into the range 0 to 360.
	/// </summary>
	private int rotation;

	private NodeLayout layout;

	/// <summary>
	/// Its Thickness is the amount UpdateBounds adds to the raw rectangle for most kinds and
	/// commands.
	/// </summary>
	private NodePadding padding;

	System.Drawing.Font font =
		DefaultStyles.DefaultFont;

	System.Drawing.Color color =
		System.Drawing.Color.Black;

	private ArrowDirection alignment =
		ArrowDirection.Direction7;

	private ArrowDirection emphasis =
		ArrowDirection.Direction9;

	private NodeDecoration decoration;

	private BorderStyle6 style =
		BorderStyle6.Style2;

	private bool isActive = true;

	private float scaleX;

	private float scaleY;

	private float offsetX;

	private float offsetY;

	private NodeBorder border;

	private NodeShadow shadow;

	private NodeOutline outline;

	private ShapeTransform2 fill;

	private string text = "";

	private System.Collections.ArrayList children
		= new System.Collections.ArrayList();

	public int Order = 1;

	/// <summary>
	/// Members painted by Render when Kind is Group. Each entry is cast to ShapeFormat, so an entry
	/// of any other type throws at render time.
	/// </summary>
	public System.Collections.ArrayList GroupItems
		= new System.Collections.ArrayList();

	System.Drawing.PointF anchor =
		System.Drawing.PointF.Empty;

	public System.Drawing.PointF StartPoint =
		System.Drawing.PointF.Empty;

	public System.Drawing.PointF EndPoint =
		System.Drawing.PointF.Empty;

	NodeMetadata metadata;

	System.Collections.IList links
		= new System.Collections.ArrayList();

	private int zIndex = 0;

	System.Collections.IList tags
		= new System.Collections.ArrayList();

	private string label = "";

	private bool isSelected;
	private bool isHidden;

	public ShapeFormat Owner;

	public bool IsCustom;

	/// <summary>
	/// When this shape is a group member and this is true, the group draws it from the image saved
	/// by Workbook instead of calling its Render, so Workbook must be set.
	/// </summary>
	public bool IsPicture;

	public bool IsLinked;

	public WorkbookContext4 Workbook;

	public IRowSink RowSink;

	public NodeTemplate Template;

	/// <summary>
	/// Get and set are method overloads rather than properties, and none of these setters marks the
	/// bounds stale.
	/// </summary>
	internal NodeBorder Border() { return border; }
	internal void Border(NodeBorder value) { border = value; }

	internal NodeShadow Shadow() { return shadow; }
	internal void Shadow(NodeShadow value) { shadow = value; }

	/// <summary>
	/// Render falls back to freeform painting for an AutoShape with an unlisted command when this
	/// is set and has at least one point.
	/// </summary>
	internal NodeOutline Outline() { return outline; }
	internal void Outline(NodeOutline value) { outline = value; }

	internal ShapeTransform2 Fill() { return fill; }
	internal void Fill(ShapeTransform2 value) { fill = value; }

	/// <summary>
	/// Padded bounds, written by UpdateBounds and shifted by AdjustPosition. Read them through
	/// ComputeBounds so that a stale cache is rebuilt first.
	/// </summary>
	private System.Drawing.RectangleF bounds;

	/// <summary>
	/// Starts true, so the first ComputeBounds, Render or Refresh fills the cache. Only
	/// UpdateBounds clears it, and the size, position, rotation, padding, text and command setters
	/// set it back, so the next use recomputes the cached bounds.
	/// </summary>
	private bool boundsDirty = true;

	/// <summary>
	/// Set once AdjustPosition has shifted the shape. Only the X and Y setters clear it, so a
	/// change of width, height or padding alone does not cause another shift.
	/// </summary>
	private bool aligned;

	/// <summary>
	/// Picks the painter and the bounds rule only when Kind is AutoShape. IsDrawable, however,
	/// checks it for every kind.
	/// </summary>
	private NodeCommand command;

	private RenderContext target;

	/// <summary>
	/// Layout and padding are built with a reference back to this shape, so Padding() is non-null
	/// from the start. UpdateBounds depends on this, because many of its branches call
	/// padding.Thickness() with no null check.
	/// </summary>
	public ShapeFormat(
		DiagramContext diagramContext,
		NodeKind nodeKind)
	{
		context = diagramContext;

		kind = nodeKind;

		layout = new NodeLayout(
			this);

		padding = new NodePadding(
			this);
	}

	public ShapeFormat(
		NodeKind nodeKind) :
		this(
		null,
		nodeKind)
	{ }

	public DiagramContext Context() { return context; }

	public NodeKind Kind() { return kind; }

	public float Width() { return width; }
	/// <summary>
	/// Marks the bounds stale but leaves aligned set, unlike the X and Y setters.
	/// </summary>
	public void Width(float value) { width = value; boundsDirty = true; }

	public float Height() { return height; }
	public void Height(float value) { height = value; boundsDirty = true; }

	public float X() { return x; }
	/// <summary>
	/// Clears aligned so that the next Render with adjustPosition true shifts the shape again.
	/// </summary>
	public void X(float value) { x = value; boundsDirty = true; aligned = false; }

	public float Y() { return y; }
	public void Y(float value) { y = value; boundsDirty = true; aligned = false; }

	public int Rotation() { return rotation; }
	public void Rotation(int value) {

		// Marked stale before the early returns, so every path leaves the cache stale.
		boundsDirty = true;

		// The C# remainder keeps the sign of the dividend: -450 % 360 is -90, giving 270, and -360
		// gives 360 rather than 0.
		if (value < 0) {
			rotation = 360 + (value % 360);
			return;
		}

		// Only values above 360 wrap, so 360 is kept as it is, while 450 becomes 90 and 720
		// becomes 0.
		if (value > 360) {
			rotation = value % 360;
			return;
		}

		rotation = value;

	}

	/// <summary>
	/// The raw rectangle with no padding. UpdateBounds starts from it, and group picture members
	/// are drawn into it.
	/// </summary>
	public System.Drawing.RectangleF Bounds()
	{
		return new System.Drawing.RectangleF(
			x,
			y,
			width,
			height);
	}

	public NodeLayout Layout() { return layout; }
	public void Layout(NodeLayout value) { layout = value; }

	public NodePadding Padding() { return padding; }
	/// <summary>
	/// Replacing the padding marks the bounds stale because most bounds rules read its Thickness.
	/// </summary>
	public void Padding(NodePadding value) { padding = value; boundsDirty = true; }

	public System.Drawing.Font Font() { return font; }
	public void Font(System.Drawing.Font value) { font = value; }

	public System.Drawing.Color Color() { return color; }
	public void Color(System.Drawing.Color value) { color = value; }

	public ArrowDirection Alignment() { return alignment; }
	public void Alignment(ArrowDirection value) { alignment = value; }

	public ArrowDirection Emphasis() { return emphasis; }
	public void Emphasis(ArrowDirection value) { emphasis = value; }

	public NodeDecoration Decoration() { return decoration; }
	public void Decoration(NodeDecoration value) { decoration = value; }

	public BorderStyle6 Style() { return style; }
	public void Style(BorderStyle6 value) { style = value; }

	private bool IsActive() { return isActive; }
	private void IsActive(bool value) { isActive = value; }

	public float ScaleX() { return scaleX; }
	public void ScaleX(float value) { scaleX = value; }

	public float ScaleY() { return scaleY; }
	public void ScaleY(float value) { scaleY = value; }

	public float OffsetX() { return offsetX; }
	public void OffsetX(float value) { offsetX = value; }

	public float OffsetY() { return offsetY; }
	public void OffsetY(float value) { offsetY = value; }

	public string Text() { return text; }
	/// <summary>
	/// Marks the bounds stale because the Kind19 rule adds room above the shape only when the text
	/// is non-empty.
	/// </summary>
	public void Text(string value) { text = value; boundsDirty = true; }

	/// <summary>
	/// There is no setter, so callers always change this same list in place.
	/// </summary>
	public System.Collections.ArrayList Children() { return children; }

	public NodeMetadata Metadata() { return metadata; }
	public void Metadata(NodeMetadata value) { metadata = value; }

	public System.Collections.IList Links()
	{
		return links;
	}

	/// <summary>
	/// Stores the caller's list reference, so later changes to that list show up here.
	/// </summary>
	public void Links(System.Collections.IList value)
	{
		links = value;
	}

	public int ZIndex()
	{
		return zIndex;
	}

	public void ZIndex(int value)
	{
		zIndex = value;
	}

	public System.Collections.IList Tags()
	{
		return tags;
	}

	public void Tags(System.Collections.IList value)
	{

		tags = value;

	}

	public string Label() { return label; }
	public void Label(string value) { label = value; }

	public bool IsSelected() { return isSelected; }
	public void IsSelected(bool value) { isSelected = value; }

	public bool IsHidden() { return isHidden; }
	public void IsHidden(bool value) { isHidden = value; }

	/// <summary>
	/// Computes the bounds only when the cache is stale, through UpdateBounds, which can also enlarge a thin
	/// connector's own Width and Height.
	/// </summary>
	internal System.Drawing.RectangleF ComputeBounds()
	{
		if (boundsDirty)
		{
			UpdateBounds();
		}

		return bounds;
	}

	/// <summary>
	/// Dispatches on Kind first. Only AutoShape goes on to the command switch, and only an
	/// AutoShape with an unlisted command reaches the outline fallback at the end.
	/// </summary>
	public virtual void Render(
		RenderContext renderContext,
		bool adjustPosition)
	{
		// Brings the cache up to date even when adjustPosition is false.
		if (boundsDirty)
		{
			UpdateBounds();
		}

		// Redraw passes true, while group members are rendered with false, so members are never
		// shifted by their group's render.
		if (adjustPosition)
		{
			AdjustPosition();
		}

		// Called once per Render before any painting. A group member's recursive Render calls it
		// again for that member.
		renderContext.Prepare();

		switch (Kind())
		{
			case NodeKind.Group:
				// Members are painted in list order. A member that is itself a group recurses
				// through this same case.
				for (int i = 0;
					i < GroupItems.Count;
					i++)
				{
					ShapeFormat item = (ShapeFormat)GroupItems[
						i];

					if (!item.IsPicture)
					{
						item.Render(
							renderContext,
							false);
					}
					else
					{
						// Saves the member's workbook as EMF into memory, loads it back as an
						// Image, and draws all of it into the member's raw rectangle.
						WorkbookContext4 workbook = item.Workbook;

						System.IO.MemoryStream s =
							new System.IO.MemoryStream();

						workbook.SaveAsImage(
							s,
							System.Drawing.Imaging.ImageFormat.Emf);
						// Rewinds after writing so that Image.FromStream reads from the first byte
						// rather than from the end of the data.
						s.Position = 0;

						System.Drawing.Image image =
							System.Drawing.Image.FromStream(s);

						// A source rectangle covering the whole image, measured in pixels to match
						// the unit passed to DrawImage.
						System.Drawing.RectangleF source =
							new System.Drawing.RectangleF(
							0f,
							0f,
							image.Width,
							image.Height);

						// The destination is item.Bounds(), the raw x, y, width and height, not
						// the padded cached bounds.
						renderContext.DrawImage(
							image,
							item.Bounds(),
							source,
							System.Drawing.GraphicsUnit.Pixel);

						s.Close();

						image.Dispose();
					}
				}

				// A group paints only its members, never an outline of its own.
				return;
			case NodeKind.Kind1:
				NodePainter.PaintLine(renderContext, this);
				return;
			case NodeKind.Kind2:
				NodePainter.PaintKind2(renderContext, this);
				return;
			case NodeKind.Kind3:
				NodePainter.PaintKind3(renderContext, this);
				return;
			case NodeKind.Kind6:
				NodePainter.PaintKind6(renderContext, this);
				return;
			case NodeKind.Kind7:
				NodePainter.PaintKind7(renderContext, this);
				return;
			case NodeKind.Kind8:
				NodePainter.PaintKind8(renderContext, this);
				return;
			case NodeKind.Kind9:
				NodePainter.PaintFreeform(renderContext, this);
				return;
			case NodeKind.Kind11:
				NodePainter.PaintKind11(renderContext, this);
				return;
			case NodeKind.Kind12:
				NodePainter.PaintKind12(renderContext, this);
				return;
			case NodeKind.Kind14:
				NodePainter.PaintKind14(renderContext, this);
				return;
			case NodeKind.Kind18:
				NodePainter.PaintKind18(renderContext, this);
				return;
			case NodeKind.Kind19:
				NodePainter.PaintKind19(renderContext, this);
				return;
			case NodeKind.Kind20:
				NodePainter.PaintKind20(renderContext, this);
				return;
			case NodeKind.Kind24:
				NodePainter.PaintKind24(renderContext, this);
				return;
			case NodeKind.Kind25:
				NodePainter.PaintKind25(renderContext, this);
				return;
			// Only AutoShape leaves this switch and goes on to the command switch. Kinds not
			// listed here return without painting.
			case NodeKind.AutoShape:
				break;
			default:
				return;
		}

		// Most commands call the painter of the same number. Shape0 uses the freeform painter,
		// Shape20 the line painter, Shape172 shares Shape136's painter, and Shape202 uses the
		// Kind6 painter.
		switch (Command())
		{
			case NodeCommand.Shape0:
				NodePainter.PaintFreeform(renderContext, this);
				return;
			case NodeCommand.Shape1:
				NodePainter.PaintShape1(renderContext, this);
				return;
			case NodeCommand.Shape2:
				NodePainter.PaintShape2(renderContext, this);
				return;
			case NodeCommand.Shape3:
				NodePainter.PaintShape3(renderContext, this);
				return;
			case NodeCommand.Shape4:
				NodePainter.PaintShape4(renderContext, this);
				return;
			case NodeCommand.Shape5:
				NodePainter.PaintShape5(renderContext, this);
				return;
			case NodeCommand.Shape6:
				NodePainter.PaintShape6(renderContext, this);
				return;
			case NodeCommand.Shape7:
				NodePainter.PaintShape7(renderContext, this);
				return;
			case NodeCommand.Shape8:
				NodePainter.PaintShape8(renderContext, this);
				return;
			case NodeCommand.Shape9:
				NodePainter.PaintShape9(renderContext, this);
				return;
			case NodeCommand.Shape10:
				NodePainter.PaintShape10(renderContext, this);
				return;
			case NodeCommand.Shape11:
				NodePainter.PaintShape11(renderContext, this);
				return;
			case NodeCommand.Shape12:
				NodePainter.PaintShape12(renderContext, this);
				return;
			case NodeCommand.Shape13:
				NodePainter.PaintShape13(renderContext, this);
				return;
			case NodeCommand.Shape15:
				NodePainter.PaintShape15(renderContext, this);
				return;
			case NodeCommand.Shape16:
				NodePainter.PaintShape16(renderContext, this);
				return;
			case NodeCommand.Shape19:
				NodePainter.PaintShape19(renderContext, this);
				return;
			case NodeCommand.Shape20:
				NodePainter.PaintLine(renderContext, this);
				return;
			case NodeCommand.Shape21:
				NodePainter.PaintShape21(renderContext, this);
				return;
			case NodeCommand.Shape22:
				NodePainter.PaintShape22(renderContext, this);
				return;
			case NodeCommand.Shape23:
				NodePainter.PaintShape23(renderContext, this);
				return;
			case NodeCommand.Shape32:
				NodePainter.PaintShape32(renderContext, this);
				return;
			case NodeCommand.Shape33:
				NodePainter.PaintShape33(renderContext, this);
				return;
			case NodeCommand.Shape34:
				NodePainter.PaintShape34(renderContext, this);
				return;
			case NodeCommand.Shape35:
				NodePainter.PaintShape35(renderContext, this);
				return;
			case NodeCommand.Shape36:
				NodePainter.PaintShape36(renderContext, this);
				return;
			case NodeCommand.Shape37:
				NodePainter.PaintShape37(renderContext, this);
				return;
			case NodeCommand.Shape38:
				NodePainter.PaintShape38(renderContext, this);
				return;
			case NodeCommand.Shape39:
				NodePainter.PaintShape39(renderContext, this);
				return;
			case NodeCommand.Shape40:
				NodePainter.PaintShape40(renderContext, this);
				return;
			case NodeCommand.Shape41:
				NodePainter.PaintShape41(renderContext, this);
				return;
			case NodeCommand.Shape42:
				NodePainter.PaintShape42(renderContext, this);
				return;
			case NodeCommand.Shape43:
				NodePainter.PaintShape43(renderContext, this);
				return;
			case NodeCommand.Shape44:
				NodePainter.PaintShape44(renderContext, this);
				return;
			case NodeCommand.Shape45:
				NodePainter.PaintShape45(renderContext, this);
				return;
			case NodeCommand.Shape46:
				NodePainter.PaintShape46(renderContext, this);
				return;
			case NodeCommand.Shape47:
				NodePainter.PaintShape47(renderContext, this);
				return;
			case NodeCommand.Shape48:
				NodePainter.PaintShape48(renderContext, this);
				return;
			case NodeCommand.Shape49:
				NodePainter.PaintShape49(renderContext, this);
				return;
			case NodeCommand.Shape50:
				NodePainter.PaintShape50(renderContext, this);
				return;
			case NodeCommand.Shape51:
				NodePainter.PaintShape51(renderContext, this);
				return;
			case NodeCommand.Shape52:
				NodePainter.PaintShape52(renderContext, this);
				return;
			case NodeCommand.Shape53:
				NodePainter.PaintShape53(renderContext, this);
				return;
			case NodeCommand.Shape54:
				NodePainter.PaintShape54(renderContext, this);
				return;
			case NodeCommand.Shape55:
				NodePainter.PaintShape55(renderContext, this);
				return;
			case NodeCommand.Shape56:
				NodePainter.PaintShape56(renderContext, this);
				return;
			case NodeCommand.Shape57:
				NodePainter.PaintShape57(renderContext, this);
				return;
			case NodeCommand.Shape58:
				NodePainter.PaintShape58(renderContext, this);
				return;
			case NodeCommand.Shape59:
				NodePainter.PaintShape59(renderContext, this);
				return;
			case NodeCommand.Shape60:
				NodePainter.PaintShape60(renderContext, this);
				return;
			case NodeCommand.Shape61:
				NodePainter.PaintShape61(renderContext, this);
				return;
			case NodeCommand.Shape62:
				NodePainter.PaintShape62(renderContext, this);
				return;
			case NodeCommand.Shape63:
				NodePainter.PaintShape63(renderContext, this);
				return;
			case NodeCommand.Shape64:
				NodePainter.PaintShape64(renderContext, this);
				return;
			case NodeCommand.Shape65:
				NodePainter.PaintShape65(renderContext, this);
				return;
			case NodeCommand.Shape66:
				NodePainter.PaintShape66(renderContext, this);
				return;
			case NodeCommand.Shape67:
				NodePainter.PaintShape67(renderContext, this);
				return;
			case NodeCommand.Shape68:
				NodePainter.PaintShape68(renderContext, this);
				return;
			case NodeCommand.Shape69:
				NodePainter.PaintShape69(renderContext, this);
				return;
			case NodeCommand.Shape70:
				NodePainter.PaintShape70(renderContext, this);
				return;
			case NodeCommand.Shape71:
				NodePainter.PaintShape71(renderContext, this);
				return;
			case NodeCommand.Shape72:
				NodePainter.PaintShape72(renderContext, this);
				return;
			case NodeCommand.Shape73:
				NodePainter.PaintShape73(renderContext, this);
				return;
			case NodeCommand.Shape74:
				NodePainter.PaintShape74(renderContext, this);
				return;
			case NodeCommand.Shape76:
				NodePainter.PaintShape76(renderContext, this);
				return;
			case NodeCommand.Shape77:
				NodePainter.PaintShape77(renderContext, this);
				return;
			case NodeCommand.Shape78:
				NodePainter.PaintShape78(renderContext, this);
				return;
			case NodeCommand.Shape79:
				NodePainter.PaintShape79(renderContext, this);
				return;
			case NodeCommand.Shape80:
				NodePainter.PaintShape80(renderContext, this);
				return;
			case NodeCommand.Shape81:
				NodePainter.PaintShape81(renderContext, this);
				return;
			case NodeCommand.Shape82:
				NodePainter.PaintShape82(renderContext, this);
				return;
			case NodeCommand.Shape83:
				NodePainter.PaintShape83(renderContext, this);
				return;
			case NodeCommand.Shape84:
				NodePainter.PaintShape84(renderContext, this);
				return;
			case NodeCommand.Shape85:
				NodePainter.PaintShape85(renderContext, this);
				return;
			case NodeCommand.Shape86:
				NodePainter.PaintShape86(renderContext, this);
				return;
			case NodeCommand.Shape87:
				NodePainter.PaintShape87(renderContext, this);
				return;
			case NodeCommand.Shape88:
				NodePainter.PaintShape88(renderContext, this);
				return;
			case NodeCommand.Shape89:
				NodePainter.PaintShape89(renderContext, this);
				return;
			case NodeCommand.Shape90:
				NodePainter.PaintShape90(renderContext, this);
				return;
			case NodeCommand.Shape91:
				NodePainter.PaintShape91(renderContext, this);
				return;
			case NodeCommand.Shape92:
				NodePainter.PaintShape92(renderContext, this);
				return;
			case NodeCommand.Shape93:
				NodePainter.PaintShape93(renderContext, this);
				return;
			case NodeCommand.Shape94:
				NodePainter.PaintShape94(renderContext, this);
				return;
			case NodeCommand.Shape95:
				NodePainter.PaintShape95(renderContext, this);
				return;
			case NodeCommand.Shape96:
				NodePainter.PaintShape96(renderContext, this);
				return;
			case NodeCommand.Shape97:
				NodePainter.PaintShape97(renderContext, this);
				return;
			case NodeCommand.Shape98:
				NodePainter.PaintShape98(renderContext, this);
				return;
			case NodeCommand.Shape99:
				NodePainter.PaintShape99(renderContext, this);
				return;
			case NodeCommand.Shape101:
				NodePainter.PaintShape101(renderContext, this);
				return;
			case NodeCommand.Shape102:
				NodePainter.PaintShape102(renderContext, this);
				return;
			case NodeCommand.Shape103:
				NodePainter.PaintShape103(renderContext, this);
				return;
			case NodeCommand.Shape104:
				NodePainter.PaintShape104(renderContext, this);
				return;
			case NodeCommand.Shape105:
				NodePainter.PaintShape105(renderContext, this);
				return;
			case NodeCommand.Shape106:
				NodePainter.PaintShape106(renderContext, this);
				return;
			case NodeCommand.Shape107:
				NodePainter.PaintShape107(renderContext, this);
				return;
			case NodeCommand.Shape108:
				NodePainter.PaintShape108(renderContext, this);
				return;
			case NodeCommand.Shape109:
				NodePainter.PaintShape109(renderContext, this);
				return;
			case NodeCommand.Shape110:
				NodePainter.PaintShape110(renderContext, this);
				return;
			case NodeCommand.Shape111:
				NodePainter.PaintShape111(renderContext, this);
				return;
			case NodeCommand.Shape112:
				NodePainter.PaintShape112(renderContext, this);
				return;
			case NodeCommand.Shape113:
				NodePainter.PaintShape113(renderContext, this);
				return;
			case NodeCommand.Shape114:
				NodePainter.PaintShape114(renderContext, this);
				return;
			case NodeCommand.Shape115:
				NodePainter.PaintShape115(renderContext, this);
				return;
			case NodeCommand.Shape116:
				NodePainter.PaintShape116(renderContext, this);
				return;
			case NodeCommand.Shape117:
				NodePainter.PaintShape117(renderContext, this);
				return;
			case NodeCommand.Shape118:
				NodePainter.PaintShape118(renderContext, this);
				return;
			case NodeCommand.Shape119:
				NodePainter.PaintShape119(renderContext, this);
				return;
			case NodeCommand.Shape120:
				NodePainter.PaintShape120(renderContext, this);
				return;
			case NodeCommand.Shape121:
				NodePainter.PaintShape121(renderContext, this);
				return;
			case NodeCommand.Shape122:
				NodePainter.PaintShape122(renderContext, this);
				return;
			case NodeCommand.Shape123:
				NodePainter.PaintShape123(renderContext, this);
				return;
			case NodeCommand.Shape124:
				NodePainter.PaintShape124(renderContext, this);
				return;
			case NodeCommand.Shape125:
				NodePainter.PaintShape125(renderContext, this);
				return;
			case NodeCommand.Shape126:
				NodePainter.PaintShape126(renderContext, this);
				return;
			case NodeCommand.Shape127:
				NodePainter.PaintShape127(renderContext, this);
				return;
			case NodeCommand.Shape128:
				NodePainter.PaintShape128(renderContext, this);
				return;
			case NodeCommand.Shape130:
				NodePainter.PaintShape130(renderContext, this);
				return;
			case NodeCommand.Shape131:
				NodePainter.PaintShape131(renderContext, this);
				return;
			case NodeCommand.Shape132:
				NodePainter.PaintShape132(renderContext, this);
				return;
			case NodeCommand.Shape133:
				NodePainter.PaintShape133(renderContext, this);
				return;
			case NodeCommand.Shape134:
				NodePainter.PaintShape134(renderContext, this);
				return;
			case NodeCommand.Shape135:
				NodePainter.PaintShape135(renderContext, this);
				return;
			case NodeCommand.Shape136:
			// Shares Shape136's painter but not its bounds rule: in UpdateBounds, Shape172 takes
			// the default rule.
			case NodeCommand.Shape172:
				NodePainter.PaintShape136(renderContext, this);
				return;
			case NodeCommand.Shape176:
				NodePainter.PaintShape176(renderContext, this);
				return;
			case NodeCommand.Shape177:
				NodePainter.PaintShape177(renderContext, this);
				return;
			case NodeCommand.Shape178:
				NodePainter.PaintShape178(renderContext, this);
				return;
			case NodeCommand.Shape179:
				NodePainter.PaintShape179(renderContext, this);
				return;
			case NodeCommand.Shape180:
				NodePainter.PaintShape180(renderContext, this);
				return;
			case NodeCommand.Shape181:
				NodePainter.PaintShape181(renderContext, this);
				return;
			case NodeCommand.Shape182:
				NodePainter.PaintShape182(renderContext, this);
				return;
			case NodeCommand.Shape183:
				NodePainter.PaintShape183(renderContext, this);
				return;
			case NodeCommand.Shape184:
				NodePainter.PaintShape184(renderContext, this);
				return;
			case NodeCommand.Shape185:
				NodePainter.PaintShape185(renderContext, this);
				return;
			case NodeCommand.Shape186:
				NodePainter.PaintShape186(renderContext, this);
				return;
			case NodeCommand.Shape187:
				NodePainter.PaintShape187(renderContext, this);
				return;
			case NodeCommand.Shape188:
				NodePainter.PaintShape188(renderContext, this);
				return;
			case NodeCommand.Shape202:
				NodePainter.PaintKind6(renderContext, this);
				return;
			// Unlisted commands, including Shape14, Shape75 and Shape129, fall through to the
			// outline check below.
			default:
				break;
		}

		// The null check comes before Points(). With no outline, or an empty one, nothing is
		// drawn.
		if (Outline() != null
			&& Outline().Points().Count > 0)
		{
			NodePainter.PaintFreeform(renderContext, this);
		}
	}

	/// <summary>
	/// Rebuilds the cached bounds from the raw rectangle by a rule picked by Kind, and for
	/// AutoShape by Command. Kinds not listed, such as Kind9 or Kind25, keep the raw rectangle.
	/// </summary>
	private void UpdateBounds()
	{
		float textPadding;

		System.Drawing.RectangleF area;

		bounds = Bounds();

		switch (Kind())
		{
			case NodeKind.Group:
			case NodeKind.Kind2:

				// With x 10, y 20, width 100, height 50 and thickness 4, this gives 10,20,104,54,
				// and the inflate below makes it 8,18,108,58: the shape grows by twice the
				// thickness and shifts back by half of it.
				bounds = new System.Drawing.RectangleF(
					Bounds().X,
					Bounds().Y,
					Bounds().Width + padding.Thickness(),
					Bounds().Height + padding.Thickness());

				bounds.Inflate(
					padding.Thickness() / 2f,
					padding.Thickness() / 2f);

				break;
			case NodeKind.Kind1:

				// Padding is not used here; the size comes wholly from DefaultStyles.LineBounds.
				bounds = DefaultStyles.LineBounds(
					this);

				break;
			case NodeKind.Kind3:
			case NodeKind.Kind6:
			case NodeKind.Kind11:
			case NodeKind.Kind12:

				// An empty padding leaves the raw rectangle as it is. Otherwise thickness 4 turns
				// 10,20,100,50 into 8,18,104,54, so the shape grows by the thickness once.
				if (!Padding().IsEmpty())
				{
					bounds.Inflate(
						padding.Thickness() / 2f,
						padding.Thickness() / 2f);
				}

				break;
			case NodeKind.Kind7:
			case NodeKind.Kind18:
			case NodeKind.Kind20:

				// Thickness 4 gives 10,20,104,54, and the fixed half-unit inflate makes it
				// 9.5,19.5,105,55, whatever the thickness.
				bounds = new System.Drawing.RectangleF(
					Bounds().X,
					Bounds().Y,
					Bounds().Width + padding.Thickness(),
					Bounds().Height + padding.Thickness());

				bounds.Inflate(
					0.5f,
					0.5f);

				break;
			case NodeKind.Kind8:
			case NodeKind.Kind24:

				// Inflates by the full thickness on every side, so thickness 4 turns 10,20,100,50
				// into 6,16,108,58.
				if (!Padding().IsEmpty())
				{
					bounds.Inflate(
						padding.Thickness(),
						padding.Thickness());
				}

				break;
			case NodeKind.Kind19:

				textPadding = 0f;

				// Null and empty text both count as no text and add no room.
				if (Text() != null && Text() != "")
				{
					textPadding = 12f;
				}

				bounds = new System.Drawing.RectangleF(
					Bounds().X,
					Bounds().Y,
					Bounds().Width + padding.Thickness(),
					Bounds().Height + padding.Thickness());

				bounds.Inflate(
					0.5f,
					0.5f);

				// The top edge moves up by 6 and the height grows by 6, so the bottom edge stays
				// put: 9.5,19.5,105,55 becomes 9.5,13.5,105,61.
				bounds.Y -= textPadding / 2f;
				bounds.Height += textPadding / 2f;

				break;
			case NodeKind.AutoShape:

				// Every case sets area, and area becomes the cached bounds after the switch.
				switch (Command())
				{
					case NodeCommand.Shape32:

						// A thickness of 1 or less selects ThinLineBounds; anything thicker
						// selects LineBounds.
						if (padding.Thickness() <= 1f)
						{
							area = DefaultStyles.ThinLineBounds(
								this);
						}
						else
						{
							area = DefaultStyles.LineBounds(
								this);
						}

						break;
					case NodeCommand.Shape33:
					case NodeCommand.Shape34:
					case NodeCommand.Shape35:
					case NodeCommand.Shape36:

						// Writes the fields directly, not through the setters, so the cache is not
						// marked stale again. A width of 0 becomes 2 and stays there, while a
						// width of -5 gains 2 on each recompute until it is above 1.
						if (Width() <= 1f)
						{
							width += 2f;
						}

						if (Height() <= 1f)
						{
							height += 2f;
						}

						// The setter keeps rotation at 0 or above, so this matches 0 and 180. A
						// rotation stored as 360 takes the rotated path.
						if (Rotation() <= 0 || Rotation() == 180)
						{
							area = DefaultStyles.ElbowConnectorBounds(
								this);
						}
						else
						{
							area = DefaultStyles.RotatedConnectorBounds(
								this);
						}

						break;
					case NodeCommand.Shape37:
					case NodeCommand.Shape38:
					case NodeCommand.Shape39:
					case NodeCommand.Shape40:

						if (Width() <= 1f)
						{
							width += 2f;
						}

						if (Height() <= 1f)
						{
							height += 2f;
						}

						if (Rotation() <= 0 || Rotation() == 180)
						{
							area = DefaultStyles.CurvedConnectorBounds(
								this);
						}
						else
						{
							area = DefaultStyles.RotatedConnectorBounds(
								this);
						}

						break;
					case NodeCommand.Shape61:
					case NodeCommand.Shape62:
					case NodeCommand.Shape63:

						area = DefaultStyles.CompactBounds(
							this);

						break;
					case NodeCommand.Shape66:
					case NodeCommand.Shape67:
					case NodeCommand.Shape68:

						// Adds the thickness to the size with no inflate, so the origin stays at
						// the raw x and y.
						area = new System.Drawing.RectangleF(
							Bounds().X,
							Bounds().Y,
							Bounds().Width + padding.Thickness(),
							Bounds().Height + padding.Thickness());

						break;
					case NodeCommand.Shape136:

						// Like the rule above, but with a fixed 25 added to the width, so all of
						// the extra space lies to the right.
						area = new System.Drawing.RectangleF(
							Bounds().X,
							Bounds().Y,
							Bounds().Width + padding.Thickness() + 25f,
							Bounds().Height + padding.Thickness());

						break;
					case NodeCommand.Shape180:

						area = DefaultStyles.ExtendedBounds(
							this);

						break;
					default:

						// Same rule as Group and Kind2: grow by twice the thickness and shift back
						// by half of it.
						bounds = new System.Drawing.RectangleF(
							Bounds().X,
							Bounds().Y,
							Bounds().Width + padding.Thickness(),
							Bounds().Height + padding.Thickness());

						bounds.Inflate(
							padding.Thickness() / 2f,
							padding.Thickness() / 2f);

						area = bounds;

						break;
				}

				bounds = area;

				break;
		}

		// Cleared last, so if a DefaultStyles helper throws, the cache stays stale and the next
		// call tries again.
		boundsDirty = false;
	}

	/// <summary>
	/// Moves the shape by the gap between its raw origin and its computed origin, and moves the
	/// cached bounds with it. For example, X=10 with bounds X=8 gives delta 2, so X becomes 12 and
	/// bounds X becomes 10. After one shift, later calls change nothing until X or Y is set again.
	/// </summary>
	private void AdjustPosition()
	{
		if (aligned)
		{
			return;
		}

		// The first call rebuilds a stale cache, which for Shape33 to Shape40 can also enlarge
		// width and height; the second call reads the cache.
		float deltaX = X() - ComputeBounds().X;
		float deltaY = Y() - ComputeBounds().Y;

		// Writes the fields directly, not through X and Y, so aligned stays set and the cache is
		// not marked stale.
		x = x + deltaX;
		y = y + deltaY;

		// Moves the cached bounds by the same delta, so they match the moved shape without a
		// recompute.
		bounds.X += deltaX;
		bounds.Y += deltaY;

		aligned = true;
	}

	/// <summary>
	/// Rebuilds the cache without returning it, for callers that only need it current.
	/// </summary>
	public void Refresh()
	{
		if (boundsDirty)
		{
			UpdateBounds();
		}
	}

	public NodeCommand Command() { return command; }
	public void Command(NodeCommand value) { command = value; boundsDirty = true; }

	public RenderContext Target() { return target; }
	public void Target(RenderContext value) { target = value; }

	/// <summary>
	/// Renders to the stored Target with position adjustment. Target must be set first, because
	/// Render calls Prepare on it.
	/// </summary>
	public void Redraw()
	{
		if (!IsDrawable())
		{
			return;
		}

		Render(
			Target(),
			true);
	}

	/// <summary>
	/// Shape20 and Shape32 count as drawable whatever their size. Any other command needs a
	/// positive width and a positive height in the computed bounds, not the raw ones.
	/// </summary>
	internal bool IsDrawable()
	{
		// These two checks come before ComputeBounds, so a stale cache is not rebuilt here for
		// these commands.
		if (Command() == NodeCommand.Shape20)
		{
			return true;
		}

		if (Command() == NodeCommand.Shape32)
		{
			return true;
		}

		// This call can rebuild a stale cache; the Height check below then reads the cached value.
		if (ComputeBounds().Width <= 0f)
		{
			return false;
		}

		if (ComputeBounds().Height <= 0f)
		{
			return false;
		}

		return true;
	}
}

/*
 * Holds the position, size, rotation, text and styling of one drawing shape, works out the
 * rectangle it covers, and draws it onto a graphics canvas. Render first makes sure layout bounds
 * exist, can shift the shape so its layout box starts at Left/Top, then dispatches on Kind and,
 * for PrintedArc shapes, on Preset to a PointGeometry drawing routine. Canvas shapes instead walk
 * their children, drawing picture children from EMF streams and calling Render on the others.
 * ComputeLayoutBounds and ComputeRenderBounds share one boundsComputed flag, and both can grow the
 * stored width and height of very thin shapes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;

internal partial class DrawingShape : IGraphicsHolder
{
	/// <summary>
	/// Owning worksheet data; null when the shape is built through the kind-only constructor.
	/// </summary>
	private WorksheetData sheet;

	private ShapeKind2 kind;

	/// <summary>
	/// Preset geometry code. For PrintedArc shapes it chooses both the bounds rule and the drawing
	/// routine. Code20 also changes how ExpandBounds, OffsetLayout and IsRenderable treat the
	/// shape.
	/// </summary>
	private ProcessState preset;

	private bool isHidden;

	private Workbook2 fill;

	private Worksheet4 line;

	private ParagraphFormat paragraph;

	/// <summary>
	/// Internal so that the bounds code can enlarge it in place. Thin presets get 1 or 2 units
	/// added while bounds are computed, which changes the stored size and not only the bounds.
	/// </summary>
	internal float width;

	internal float height;

	private float left;

	private float top;

	/// <summary>
	/// Degrees as kept by the Rotation setter. The Canvas render path also writes this field
	/// directly to counter a parent's rotation.
	/// </summary>
	private int rotation;

	/// <summary>
	/// Set to true when a parent canvas overwrites this shape's rotation with 360 minus the
	/// parent's rotation during Render.
	/// </summary>
	internal bool rotationAdjusted;

	/// <summary>
	/// Created in the constructor with this shape as its owner.
	/// </summary>
	private FillFormat textBody;

	/// <summary>
	/// Created in the constructor. Its line width and no-border setting decide how far the bounds
	/// are inflated.
	/// </summary>
	private CellStyle outline;

	private PriorityBand anchor;

	private int zOrder;

	private float marginLeft;

	private float marginTop;

	private float marginRight;

	private float marginBottom;

	private Margins geometry;

	private System.Drawing.Drawing2D.GraphicsPath path;

	private RetryPolicy3 direction;

	private int index;

	private bool isFlipped;

	private bool isRotated;

	internal AlignMode3 alignMode;

	internal bool isMarked;

	/// <summary>
	/// Parent shape. GetParentRotation climbs this chain, and the Canvas render path picks the
	/// rotated-bitmap branch only when a parent exists.
	/// </summary>
	public DrawingShape parent;

	/// <summary>
	/// When set and the rotation is 90 or 270, the width and height of Code20/Code32 bounds are
	/// swapped. OffsetLayout also keeps the position of those presets unchanged when this is set.
	/// </summary>
	public bool isVertical;

	/// <summary>
	/// Marks a child whose picture is drawn from an EMF stream instead of by its own Render call.
	/// </summary>
	public bool isPicture;

	/// <summary>
	/// Together with preset Code20, this stops OffsetLayout from moving Left and Top.
	/// </summary>
	public bool isLocked;

	/// <summary>
	/// Chart model that picture children draw from. Chart children on a GraphicsRenderTarget also
	/// take their transform from it.
	/// </summary>
	public ChartModel2 picture;

	/// <summary>
	/// Read by ExpandBounds for Code20 shapes, whose extent comes from the text box's rotated
	/// bounds rather than from the frame.
	/// </summary>
	public ChartObject textBox;

	/// <summary>
	/// A single flag guards both layoutBounds and renderBounds. ComputeLayoutBounds and
	/// ComputeRenderBounds set it and nothing here clears it, so once either has run the lazy
	/// accessors stop recomputing. Later size or position changes then do not reach the cached
	/// bounds.
	/// </summary>
	private bool boundsComputed;

	public HyperlinkData hyperlink;

	/// <summary>
	/// Canvas stored through set_Graphics and used by IGraphicsHolder.Release to render the shape.
	/// </summary>
	private IGraphicsCanvas graphicsCanvas;

	private Font font = GraphicsHelper.DefaultFont;

	private Color color = System.Drawing.Color.Black;

	private TextAlignment2 fillMode = TextAlignment2.Center;

	private TextAlignment2 lineMode = TextAlignment2.Middle;

	private BufferSize2 align = BufferSize2.Value2;

	private bool isAutoFit = true;

	/// <summary>
	/// ComputeLayoutBounds sets this only for presets Code33 to Code40, copying the preset or
	/// rotated bounds it chose.
	/// </summary>
	private RectangleF textBounds = new RectangleF(0f, 0f, 0f, 0f);

	private string caption = "";

	private ArrayList notes = new ArrayList();

	private PointF origin = PointF.Empty;

	private IList inputs = new ArrayList();

	private IList outputs = new ArrayList();

	private string name = "";

	internal bool isVisible = true;

	internal AlignMode3 textAlignMode = AlignMode3.Code2;

	public int level = 1;

	/// <summary>
	/// Child shapes, each cast to DrawingShape when read. Canvas rendering and GetChildBounds walk
	/// this list and, for Group children, one level further down.
	/// </summary>
	public ArrayList children = new ArrayList();

	public PointF startPoint = PointF.Empty;

	public PointF endPoint = PointF.Empty;

	/// <summary>
	/// The frame enlarged for outline, caption or preset geometry, as computed by
	/// ComputeRenderBounds.
	/// </summary>
	internal RectangleF renderBounds = new RectangleF(0f, 0f, 0f, 0f);

	/// <summary>
	/// Counterpart of renderBounds, computed by ComputeLayoutBounds. OffsetLayout shifts it so that
	/// it lines up with Left and Top.
	/// </summary>
	internal RectangleF layoutBounds = new RectangleF(0f, 0f, 0f, 0f);

	/// <summary>
	/// Bounds start out not computed, so the first LayoutBounds, RenderBounds or Render call
	/// derives them from whatever values are set after construction.
	/// </summary>
	public DrawingShape(WorksheetData sheet, ShapeKind2 kind)
	{
		this.sheet = sheet;
		this.kind = kind;
		boundsComputed = false;
		textBody = new FillFormat(this);
		outline = new CellStyle(this);
	}

	public DrawingShape(ShapeKind2 kind)
		: this(null, kind)
	{
	}

	public WorksheetData Sheet()
	{
		return sheet;
	}

	public ShapeKind2 Kind()
	{
		return kind;
	}

	public void Kind(ShapeKind2 value)
	{
		kind = value;
	}

	public ProcessState Preset()
	{
		return preset;
	}

	public void Preset(ProcessState value)
	{
		preset = value;
	}

	public float Width()
	{
		return width;
	}

	/// <summary>
	/// Does not reset boundsComputed, so bounds that were already computed keep the old size.
	/// </summary>
	public void Width(float value)
	{
		width = value;
	}

	public float Height()
	{
		return height;
	}

	public void Height(float value)
	{
		height = value;
	}

	public float Left()
	{
		return left;
	}

	public void Left(float value)
	{
		left = value;
	}

	public float Top()
	{
		return top;
	}

	public void Top(float value)
	{
		top = value;
	}

	public int Rotation()
	{
		return rotation;
	}

	/// <summary>
	/// Keeps the value between 0 and 360. For example, -90 gives 360 + (-90 % 360) = 270, 450 gives
	/// 90 and 720 gives 0. A value of 360 is kept as is, and -360 gives 360 + 0 = 360.
	/// </summary>
	public void Rotation(int value)
	{
		if (value < 0)
		{
			rotation = 360 + value % 360;
		}
		else if (value > 360)
		{
			rotation = value % 360;
		}
		else
		{
			rotation = value;
		}
	}

	/// <summary>
	/// Unadjusted rectangle built from the stored position and size; both bounds computations start
	/// from it.
	/// </summary>
	public RectangleF Frame()
	{
		return new RectangleF(left, top, width, height);
	}

	public FillFormat TextBody()
	{
		return textBody;
	}

	public void TextBody(FillFormat value)
	{
		textBody = value;
	}

	public CellStyle Outline()
	{
		return outline;
	}

	public void Outline(CellStyle value)
	{
		outline = value;
	}

	public Font Font()
	{
		return font;
	}

	public void Font(Font value)
	{
		font = value;
	}

	public Color Color()
	{
		return color;
	}

	public void Color(Color value)
	{
		color = value;
	}

	public TextAlignment2 FillMode()
	{
		return fillMode;
	}

	public void FillMode(TextAlignment2 value)
	{
		fillMode = value;
	}

	public TextAlignment2 LineMode()
	{
		return lineMode;
	}

	public void LineMode(TextAlignment2 value)
	{
		lineMode = value;
	}

	public PriorityBand Anchor()
	{
		return anchor;
	}

	public void Anchor(PriorityBand value)
	{
		anchor = value;
	}

	public BufferSize2 Align()
	{
		return align;
	}

	public void Align(BufferSize2 value)
	{
		align = value;
	}

	public int ZOrder()
	{
		return zOrder;
	}

	public void ZOrder(int value)
	{
		zOrder = value;
	}

	private bool IsAutoFit()
	{
		return isAutoFit;
	}

	private void IsAutoFit(bool value)
	{
		isAutoFit = value;
	}

	public float MarginLeft()
	{
		return marginLeft;
	}

	public void MarginLeft(float value)
	{
		marginLeft = value;
	}

	public float MarginTop()
	{
		return marginTop;
	}

	public void MarginTop(float value)
	{
		marginTop = value;
	}

	public float MarginRight()
	{
		return marginRight;
	}

	public void MarginRight(float value)
	{
		marginRight = value;
	}

	public float MarginBottom()
	{
		return marginBottom;
	}

	public void MarginBottom(float value)
	{
		marginBottom = value;
	}

	public string Caption()
	{
		return caption;
	}

	public void Caption(string value)
	{
		caption = value;
	}

	/// <summary>
	/// Returns the live list, so callers add to it directly.
	/// </summary>
	public ArrayList Notes()
	{
		return notes;
	}

	public RetryPolicy3 Direction()
	{
		return direction;
	}

	public void Direction(RetryPolicy3 value)
	{
		direction = value;
	}

	public IList Inputs()
	{
		return inputs;
	}

	public void Inputs(IList value)
	{
		inputs = value;
	}

	public int Index()
	{
		return index;
	}

	public void Index(int value)
	{
		index = value;
	}

	public IList Outputs()
	{
		return outputs;
	}

	public void Outputs(IList value)
	{
		outputs = value;
	}

	public string Name()
	{
		return name;
	}

	public void Name(string value)
	{
		name = value;
	}

	public bool IsFlipped()
	{
		return isFlipped;
	}

	public void IsFlipped(bool value)
	{
		isFlipped = value;
	}

	public bool IsRotated()
	{
		return isRotated;
	}

	public void IsRotated(bool value)
	{
		isRotated = value;
	}

	internal EquationNode Group()
	{
		return group;
	}

	internal void Group(EquationNode value)
	{
		group = value;
	}

	internal bool IsHidden()
	{
		return isHidden;
	}

	internal void IsHidden(bool value)
	{
		isHidden = value;
	}

	internal Workbook2 Fill()
	{
		return fill;
	}

	internal void Fill(Workbook2 value)
	{
		fill = value;
	}

	internal Worksheet4 Line()
	{
		return line;
	}

	internal void Line(Worksheet4 value)
	{
		line = value;
	}

	internal ParagraphFormat Paragraph()
	{
		return paragraph;
	}

	internal void Paragraph(ParagraphFormat value)
	{
		paragraph = value;
	}

	internal Margins Geometry()
	{
		return geometry;
	}

	internal void Geometry(Margins value)
	{
		geometry = value;
	}

	internal RectangleF TextBounds()
	{
		return textBounds;
	}

	internal System.Drawing.Drawing2D.GraphicsPath Path()
	{
		return path;
	}

	internal void Path(System.Drawing.Drawing2D.GraphicsPath value)
	{
		path = value;
	}

	/// <summary>
	/// Computes the bounds on first use only. Because the flag is shared with renderBounds, if
	/// ComputeRenderBounds ran first this returns layoutBounds without computing it.
	/// </summary>
	internal RectangleF LayoutBounds()
	{
		if (!boundsComputed)
		{
			ComputeLayoutBounds();
		}
		return layoutBounds;
	}

	/// <summary>
	/// Lazy in the same way as LayoutBounds and shares the same flag, so it returns renderBounds as
	/// stored once either computation has run.
	/// </summary>
	internal RectangleF RenderBounds()
	{
		if (!boundsComputed)
		{
			ComputeRenderBounds();
		}
		return renderBounds;
	}

	/// <summary>
	/// Starts from this shape's own frame and widens it to cover each shape in the list, plus the
	/// direct children of Group entries. Example: an own frame of (0,0,100,50) and a child at
	/// (80,40) sized 40 by 30 give topLeft (0,0) and bottomRight (120,70).
	/// </summary>
	internal void GetChildBounds(ArrayList shapes, out PointF topLeft, out PointF bottomRight)
	{
		float minX = Left();
		float minY = Top();
		float maxX = left + Width();
		float maxY = Top() + Height();
		for (int i = 0; i < shapes.Count; i++)
		{
			DrawingShape shape = (DrawingShape)shapes[i];
			ExpandBounds(shape, ref minX, ref minY, ref maxX, ref maxY);
			if (shape.Kind() == ShapeKind2.Group)
			{
				for (int j = 0; j < shape.children.Count; j++)
				{
					ExpandBounds((DrawingShape)shape.children[j], ref minX, ref minY, ref maxX, ref maxY);
				}
			}
		}
		topLeft = new PointF(minX, minY);
		bottomRight = new PointF(maxX, maxY);
	}

	/// <summary>
	/// Widens the running min/max box by one shape. Shapes whose preset is not Code20 use their
	/// frame. Code20 shapes use the text box's rotated bounds, whose array is read as x, y, width
	/// and height.
	/// </summary>
	private void ExpandBounds(DrawingShape shape, ref float minX, ref float minY, ref float maxX, ref float maxY)
	{
		if (shape.preset != ProcessState.Code20)
		{
			if (minX > shape.left)
			{
				minX = shape.left;
			}
			if (minY > shape.top)
			{
				minY = shape.top;
			}
			if (maxX < shape.left + shape.width)
			{
				maxX = shape.left + shape.width;
			}
			if (maxY < shape.top + shape.height)
			{
				maxY = shape.top + shape.height;
			}
			return;
		}
		// The angle adds 90 for each of the two text box flags that is set, plus the text box's
		// own rotation angle. With both flags set and an angle of 30, the total is 210.
		int angle = 0;
		if (shape.textBox.get_IsEditable())
		{
			angle += 90;
		}
		if (shape.textBox.get_IsSelectable())
		{
			angle += 90;
		}
		if (shape.textBox.RotationAngle() != 0)
		{
			angle += shape.textBox.RotationAngle();
		}
		int[] array = shape.textBox.GetRotatedBounds(angle, true);
		if (minX > (float)array[0])
		{
			minX = array[0];
		}
		if (minY > (float)array[1])
		{
			minY = array[1];
		}
		if (maxX < (float)(array[0] + array[2]))
		{
			maxX = array[0] + array[2];
		}
		if (maxY < (float)(array[1] + array[3]))
		{
			maxY = array[1] + array[3];
		}
	}

	/// <summary>
	/// Walks up from the given shape and returns the first non-zero rotation found on an ancestor,
	/// or 0 when there is none. When called with this, it checks this shape's parent first and
	/// never this shape itself.
	/// </summary>
	private int GetParentRotation(DrawingShape shape)
	{
		int result = 0;
		for (; shape.parent != null; shape = shape.parent)
		{
			if (shape.parent.rotation != 0)
			{
				result = shape.parent.rotation;
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// With applyOffset true, the shape is moved so its layout box begins at Left/Top before
	/// drawing. Canvas children are rendered with false so that their positions are not shifted a
	/// second time.
	/// </summary>
	public virtual void Render(IGraphicsCanvas canvas, bool applyOffset)
	{
		// Layout bounds must exist before OffsetLayout and the preset drawers use them.
		if (!boundsComputed)
		{
			ComputeLayoutBounds();
		}
		if (applyOffset)
		{
			OffsetLayout();
		}
		canvas.ResetClip();
		// Kinds with no case here, such as Group, draw nothing in this method.
		switch (Kind())
		{
		case ShapeKind2.Canvas:
		{
			// Render-target path: each child becomes a transform applied to the underlying canvas
			// instead of being drawn.
			if (canvas is GraphicsRenderTarget)
			{
				for (int i = 0; i < children.Count; i++)
				{
					DrawingShape child = (DrawingShape)children[i];
					float childLeft = child.Left();
					float childTop = child.Top();
					// Non-group children are moved to zero so their transform is built at the
					// origin. Their original Left and Top survive only in childLeft and childTop,
					// and the child keeps the zeroed values after the loop.
					if (child.Kind() != ShapeKind2.Group)
					{
						child.Left(0f);
						child.Top(0f);
					}
					// Counter-rotates captioned moveable children of a rotated canvas. With a
					// parent rotation of 30, the child gets 330 and is marked as adjusted.
					if (GetParentRotation(this) != 0 && child.Kind() == ShapeKind2.MoveableShape && child.rotation == 0 && !string.IsNullOrEmpty(child.Caption()))
					{
						child.rotation = 360 - GetParentRotation(this);
						child.rotationAdjusted = true;
					}
					spr䟎 transform;
					// Chart children that have a picture take their transform from the chart
					// model; all other children get one from ShapeMatrixHelper.
					if (child.Kind() == ShapeKind2.Chart && child.picture != null)
					{
						transform = child.picture.ToMetafile();
					}
					else
					{
						transform = ShapeMatrixHelper.CreateTransform(child);
					}
					float[] elements = transform.ᜄ().ᜐ();
					// Elements 0 and 3 of the six-value array are forced to 1 before the matrix is
					// rebuilt from the array.
					elements[0] = 1f;
					elements[3] = 1f;
					transform.ᜀ(new spr䎮(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]));
					// Only non-group children get their saved position passed back here.
					if (child.Kind() != ShapeKind2.Group)
					{
						transform.ᜄ().ᜁ(childLeft, childTop);
					}
					((canvas as GraphicsRenderTarget).GetCanvas() as spr䟑).ᜀ(transform);
				}
				// After all children are handled, this canvas's own transform matrix is applied to
				// the render target.
				float[] elements2 = ShapeBase.GetTransformMatrix(this).Elements;
				(canvas as GraphicsRenderTarget).GetCanvas().ᜀ(new spr䎮(elements2[0], elements2[1], elements2[2], elements2[3], elements2[4], elements2[5]));
			}
			else if (rotation != 0 && parent != null)
			{
				// Rotated nested canvas: children are drawn onto a bitmap sized to their combined
				// bounds, then that bitmap is drawn once, rotated about the frame centre. Example:
				// bounds from (10,20) to (110,70) give a bitmap of 101 by 51.
				PointF minPoint = default(PointF);
				PointF maxPoint = default(PointF);
				GetChildBounds(children, out minPoint, out maxPoint);
				float centerX = (minPoint.X + maxPoint.X) / 2f;
				float centerY = (minPoint.Y + maxPoint.Y) / 2f;
				Size size = new Size((int)(maxPoint.X - minPoint.X + 1f), (int)(maxPoint.Y - minPoint.Y + 1f));
				Bitmap bitmap = MellaRio.Core.Spreadsheet.UtilityMethods.CreateBitmap(size.Width, size.Height);
				Graphics graphics = Graphics.FromImage(bitmap);
				Stream stream = new MemoryStream();
				IGraphicsCanvas imageCanvas = null;
				MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
				// Children render through this canvas onto the bitmap rather than onto the outer
				// canvas.
				imageCanvas = new ImageRenderer(graphics, bitmap, System.Drawing.Imaging.ImageFormat.Png, converterSetting, stream, this);
				imageCanvas.SetBuffer(new RenderCallback(graphics));
				for (int j = 0; j < children.Count; j++)
				{
					DrawingShape child2 = (DrawingShape)children[j];
					// Children are moved so that the top-left of the combined bounds lands at the
					// bitmap origin. X is shifted only when minPoint.X is positive, Y is always
					// shifted, and a Group child's own children move the same way. These moves
					// change the stored positions.
					if (!child2.isPicture)
					{
						if (minPoint.X > 0f)
						{
							child2.left -= minPoint.X;
						}
						child2.top -= minPoint.Y;
						if (child2.Kind() == ShapeKind2.Group)
						{
							for (int k = 0; k < child2.children.Count; k++)
							{
								DrawingShape grandChild = (DrawingShape)child2.children[k];
								if (minPoint.X > 0f)
								{
									grandChild.left -= minPoint.X;
								}
								grandChild.top -= minPoint.Y;
							}
						}
						// Passing false keeps OffsetLayout from moving the child again.
						child2.Render(imageCanvas, false);
						continue;
					}
					// Picture children skip the bitmap and are drawn straight onto the outer
					// canvas from an EMF rendering of their chart. An empty stream draws nothing.
					ChartModel2 chart = child2.picture;
					MemoryStream memoryStream = new MemoryStream();
					chart.SaveToStreamWithFormat(memoryStream, System.Drawing.Imaging.ImageFormat.Emf);
					if (memoryStream.Length != 0L)
					{
						Image image = MellaRio.Core.Spreadsheet.UtilityMethods.LoadImage(memoryStream);
						// The source rectangle starts one pixel before the image and is one pixel
						// wider and taller. The target position is raised to at least 2 on each
						// axis, so (0,5) becomes (2,5).
						RectangleF rect = new RectangleF(-1f, -1f, image.Width + 1, image.Height + 1);
						RectangleF target = child2.Frame();
						if (target.X <= 2f)
						{
							target.X = 2f;
						}
						if (target.Y <= 2f)
						{
							target.Y = 2f;
						}
						canvas.DrawImageCroppedF(image, target, rect, GraphicsUnit.Pixel);
						memoryStream.Close();
						image.Dispose();
					}
				}
				RectangleF source = new RectangleF(-1f, -1f, size.Width, size.Height);
				RectangleF frame = Frame();
				// Translates to the frame, then to its centre, rotates, and translates back, so
				// the bitmap turns about the frame centre. A 200 by 100 frame rotates about
				// (100,50) relative to its corner. The steps after drawing undo these in reverse
				// order, returning the canvas transform to its starting state.
				canvas.TranslateClipF(frame.X, frame.Y);
				centerX = frame.Width / 2f;
				centerY = frame.Height / 2f;
				canvas.TranslateClipF(centerX, centerY);
				canvas.RotateTransform(rotation);
				canvas.TranslateClipF(0f - centerX, 0f - centerY);
				canvas.DrawImageCroppedF(bitmap, new RectangleF(0f, 0f, source.Width, source.Height), source, GraphicsUnit.Pixel);
				canvas.TranslateClipF(centerX, centerY);
				canvas.RotateTransform(-rotation);
				canvas.TranslateClipF(0f - centerX, 0f - centerY);
				canvas.TranslateClipF(0f - frame.X, 0f - frame.Y);
				// Finishes the offscreen canvas after its bitmap has been drawn onto the outer
				// canvas.
				imageCanvas.EndFrame();
			}
			else
			{
				// Unrotated or top-level canvas: pictures are drawn from EMF as above, and all
				// other children render directly onto the same canvas.
				for (int l = 0; l < children.Count; l++)
				{
					DrawingShape child3 = (DrawingShape)children[l];
					if (child3.isPicture)
					{
						ChartModel2 chart2 = child3.picture;
						MemoryStream memoryStream2 = new MemoryStream();
						chart2.SaveToStreamWithFormat(memoryStream2, System.Drawing.Imaging.ImageFormat.Emf);
						if (memoryStream2.Length != 0L)
						{
							Image image2 = MellaRio.Core.Spreadsheet.UtilityMethods.LoadImage(memoryStream2);
							RectangleF rect2 = new RectangleF(-1f, -1f, image2.Width + 1, image2.Height + 1);
							RectangleF target2 = child3.Frame();
							if (target2.X <= 2f)
							{
								target2.X = 2f;
							}
							if (target2.Y <= 2f)
							{
								target2.Y = 2f;
							}
							canvas.DrawImageCroppedF(image2, target2, rect2, GraphicsUnit.Pixel);
							memoryStream2.Close();
							image2.Dispose();
						}
					}
					else
					{
						// Same counter-rotation as the render-target path, but here moveable
						// children are adjusted whether or not they have a caption.
						if (GetParentRotation(this) != 0 && child3.Kind() == ShapeKind2.MoveableShape && child3.rotation == 0)
						{
							child3.rotation = 360 - GetParentRotation(this);
							child3.rotationAdjusted = true;
						}
						child3.Render(canvas, false);
					}
				}
			}
			break;
		}
		// The Rectangle kind shares DrawShapeKind20 with presets Code20 and Code32.
		case ShapeKind2.Rectangle:
			PointGeometry.DrawShapeKind20(canvas, this);
			break;
		case ShapeKind2.MoveableShape:
			PointGeometry.DrawShapeKind01(canvas, this);
			break;
		case ShapeKind2.Cylinder:
			PointGeometry.DrawRotatedShape(canvas, this);
			break;
		case ShapeKind2.Folder:
			PointGeometry.DrawShapeKind02(canvas, this);
			break;
		case ShapeKind2.Moon:
			PointGeometry.DrawRaisedFrame(canvas, this);
			break;
		case ShapeKind2.Triangle:
			PointGeometry.DrawPictureObject(canvas, this);
			break;
		case ShapeKind2.FlowChart:
			PointGeometry.DrawCheckBox(canvas, this);
			break;
		case ShapeKind2.FlowChart2:
			PointGeometry.DrawRadioButton(canvas, this);
			break;
		case ShapeKind2.Donut:
			PointGeometry.DrawVerticalText(canvas, this);
			break;
		case ShapeKind2.YellowStar:
			PointGeometry.DrawScrollBar(canvas, this);
			break;
		case ShapeKind2.Arrow:
			PointGeometry.DrawLabelBox(canvas, this);
			break;
		case ShapeKind2.FlowChart3:
			PointGeometry.DrawToolbarHandle(canvas, this);
			break;
		case ShapeKind2.ScrollType:
			PointGeometry.DrawEmbeddedPicture(canvas, this);
			break;
		case ShapeKind2.Diamond:
			PointGeometry.DrawCalloutLine(canvas, this);
			break;
		case ShapeKind2.PrintedArc:
			// Preset chooses the drawer, and several presets share one: Code1 and Code109, Code2
			// and Code176, Code4 and Code110, Code5 and Code127, Code9 and Code117. A preset with
			// no case draws nothing.
			switch (Preset())
			{
			case ProcessState.Code182:
				PointGeometry.DrawShapeKind91(canvas, this);
				break;
			case ProcessState.Code183:
				PointGeometry.DrawShapeKind90(canvas, this);
				break;
			case ProcessState.Code184:
				PointGeometry.DrawShapeKind102(canvas, this);
				break;
			case ProcessState.Code185:
				PointGeometry.DrawShapeKind46(canvas, this);
				break;
			case ProcessState.Code186:
				PointGeometry.DrawShapeKind47(canvas, this);
				break;
			case ProcessState.Code187:
				PointGeometry.DrawShapeKind104(canvas, this);
				break;
			case ProcessState.Code188:
				PointGeometry.DrawShapeKind143(canvas, this);
				break;
			case ProcessState.Code2049:
				PointGeometry.DrawShapeKind55(canvas, this);
				break;
			case ProcessState.Code2050:
				PointGeometry.DrawShapeKind56(canvas, this);
				break;
			case ProcessState.Code2051:
				PointGeometry.DrawShapeKind57(canvas, this);
				break;
			case ProcessState.Code2052:
				PointGeometry.DrawShapeKind106(canvas, this);
				break;
			case ProcessState.Code2053:
				PointGeometry.DrawShapeKind107(canvas, this);
				break;
			case ProcessState.Code2054:
				PointGeometry.DrawShapeKind109(canvas, this);
				break;
			case ProcessState.Code2055:
				PointGeometry.DrawShapeKind110(canvas, this);
				break;
			case ProcessState.Code2056:
				PointGeometry.DrawShapeKind17(canvas, this);
				break;
			case ProcessState.Code2057:
				PointGeometry.DrawShapeKind18(canvas, this);
				break;
			case ProcessState.Code2058:
				PointGeometry.DrawShapeKind19(canvas, this);
				break;
			case ProcessState.Code2059:
				PointGeometry.DrawShapeKind16(canvas, this);
				break;
			case ProcessState.Code2060:
				PointGeometry.DrawShapeKind05(canvas, this);
				break;
			case ProcessState.Code2061:
				PointGeometry.DrawShapeKind14(canvas, this);
				break;
			case ProcessState.Code2062:
				PointGeometry.DrawShapeKind15(canvas, this);
				break;
			case ProcessState.Code2063:
				PointGeometry.DrawShapeKind60(canvas, this);
				break;
			case ProcessState.Code2064:
				PointGeometry.DrawShapeKind58(canvas, this);
				break;
			case ProcessState.Code2065:
				PointGeometry.DrawShapeKind34(canvas, this);
				break;
			case ProcessState.Code2066:
				PointGeometry.DrawShapeKind41(canvas, this);
				break;
			case ProcessState.Code2067:
				PointGeometry.DrawShapeKind40(canvas, this);
				break;
			case ProcessState.Code2068:
				PointGeometry.DrawShapeKind33(canvas, this);
				break;
			case ProcessState.Code2069:
				PointGeometry.DrawShapeKind59(canvas, this);
				break;
			case ProcessState.Code2070:
				PointGeometry.DrawShapeKind89(canvas, this);
				break;
			case ProcessState.Code2071:
				PointGeometry.DrawShapeKind48(canvas, this);
				break;
			case ProcessState.Code2072:
				PointGeometry.DrawShapeKind49(canvas, this);
				break;
			case ProcessState.Code2073:
				PointGeometry.DrawShapeKind50(canvas, this);
				break;
			case ProcessState.Code2074:
				PointGeometry.DrawShapeKind52(canvas, this);
				break;
			case ProcessState.Code2075:
				PointGeometry.DrawShapeKind51(canvas, this);
				break;
			case ProcessState.Code2076:
				PointGeometry.DrawShapeKind119(canvas, this);
				break;
			case ProcessState.Code0:
				PointGeometry.DrawShapeKind148(canvas, this);
				break;
			case ProcessState.Code1:
				PointGeometry.DrawShapeKind67(canvas, this);
				break;
			case ProcessState.Code2:
				PointGeometry.DrawShapeKind04(canvas, this);
				break;
			case ProcessState.Code4:
				PointGeometry.DrawShapeKind10(canvas, this);
				break;
			case ProcessState.Code5:
				PointGeometry.DrawShapeKind06(canvas, this);
				break;
			case ProcessState.Code6:
				PointGeometry.DrawShapeKind07(canvas, this);
				break;
			case ProcessState.Code7:
				PointGeometry.DrawShapeKind08(canvas, this);
				break;
			case ProcessState.Code8:
				PointGeometry.DrawShapeKind09(canvas, this);
				break;
			case ProcessState.Code9:
				PointGeometry.DrawShapeKind12(canvas, this);
				break;
			case ProcessState.Code10:
				PointGeometry.DrawShapeKind13(canvas, this);
				break;
			case ProcessState.Code11:
				PointGeometry.DrawShapeKind32(canvas, this);
				break;
			case ProcessState.Code12:
				PointGeometry.DrawShapeKind105(canvas, this);
				break;
			case ProcessState.Code13:
				PointGeometry.DrawShapeKind23(canvas, this);
				break;
			case ProcessState.Code15:
				PointGeometry.DrawShapeKind98(canvas, this);
				break;
			case ProcessState.Code16:
				PointGeometry.DrawShapeKind29(canvas, this);
				break;
			case ProcessState.Code19:
				PointGeometry.DrawShapeKind39(canvas, this);
				break;
			case ProcessState.Code20:
				PointGeometry.DrawShapeKind20(canvas, this);
				break;
			case ProcessState.Code21:
				PointGeometry.DrawShapeKind35(canvas, this);
				break;
			case ProcessState.Code22:
				PointGeometry.DrawShapeKind30(canvas, this);
				break;
			case ProcessState.Code23:
				PointGeometry.DrawShapeKind64(canvas, this);
				break;
			case ProcessState.Code32:
				PointGeometry.DrawShapeKind20(canvas, this);
				break;
			case ProcessState.Code33:
				PointGeometry.DrawShapeKind43(canvas, this);
				break;
			case ProcessState.Code34:
				PointGeometry.DrawShapeKind42(canvas, this);
				break;
			case ProcessState.Code35:
				PointGeometry.DrawShapeKind44(canvas, this);
				break;
			case ProcessState.Code36:
				PointGeometry.DrawShapeKind45(canvas, this);
				break;
			case ProcessState.Code38:
				PointGeometry.DrawShapeKind144(canvas, this);
				break;
			case ProcessState.Code39:
				PointGeometry.DrawShapeKind154(canvas, this);
				break;
			case ProcessState.Code42:
				PointGeometry.DrawShapeKind128(canvas, this);
				break;
			case ProcessState.Code43:
				PointGeometry.DrawShapeKind130(canvas, this);
				break;
			case ProcessState.Code44:
				PointGeometry.DrawShapeKind132(canvas, this);
				break;
			case ProcessState.Code45:
				PointGeometry.DrawShapeKind134(canvas, this);
				break;
			case ProcessState.Code46:
				PointGeometry.DrawShapeKind136(canvas, this);
				break;
			case ProcessState.Code48:
				PointGeometry.DrawShapeKind127(canvas, this);
				break;
			case ProcessState.Code49:
				PointGeometry.DrawShapeKind129(canvas, this);
				break;
			case ProcessState.Code50:
				PointGeometry.DrawShapeKind131(canvas, this);
				break;
			case ProcessState.Code51:
				PointGeometry.DrawShapeKind133(canvas, this);
				break;
			case ProcessState.Code52:
				PointGeometry.DrawShapeKind135(canvas, this);
				break;
			case ProcessState.Code53:
				PointGeometry.DrawShapeKind141(canvas, this);
				break;
			case ProcessState.Code54:
				PointGeometry.DrawShapeKind140(canvas, this);
				break;
			case ProcessState.Code55:
				PointGeometry.DrawShapeKind99(canvas, this);
				break;
			case ProcessState.Code56:
				PointGeometry.DrawShapeKind11(canvas, this);
				break;
			case ProcessState.Code57:
				PointGeometry.DrawShapeKind118(canvas, this);
				break;
			case ProcessState.Code58:
				PointGeometry.DrawShapeKind108(canvas, this);
				break;
			case ProcessState.Code59:
				PointGeometry.DrawShapeKind111(canvas, this);
				break;
			case ProcessState.Code60:
				PointGeometry.DrawShapeKind113(canvas, this);
				break;
			case ProcessState.Code61:
				PointGeometry.DrawShapeKind21(canvas, this);
				break;
			case ProcessState.Code62:
				PointGeometry.DrawShapeKind114(canvas, this);
				break;
			case ProcessState.Code63:
				PointGeometry.DrawShapeKind22(canvas, this);
				break;
			case ProcessState.Code64:
				PointGeometry.DrawShapeKind142(canvas, this);
				break;
			case ProcessState.Code65:
				PointGeometry.DrawShapeKind66(canvas, this);
				break;
			case ProcessState.Code66:
				PointGeometry.DrawShapeKind24(canvas, this);
				break;
			case ProcessState.Code67:
				PointGeometry.DrawShapeKind26(canvas, this);
				break;
			case ProcessState.Code68:
				PointGeometry.DrawShapeKind25(canvas, this);
				break;
			case ProcessState.Code69:
				PointGeometry.DrawShapeKind27(canvas, this);
				break;
			case ProcessState.Code70:
				PointGeometry.DrawShapeKind28(canvas, this);
				break;
			case ProcessState.Code71:
				PointGeometry.DrawShapeKind86(canvas, this);
				break;
			case ProcessState.Code72:
				PointGeometry.DrawShapeKind87(canvas, this);
				break;
			case ProcessState.Code73:
				PointGeometry.DrawShapeKind62(canvas, this);
				break;
			case ProcessState.Code74:
				PointGeometry.DrawShapeKind61(canvas, this);
				break;
			case ProcessState.Code76:
				PointGeometry.DrawShapeKind88(canvas, this);
				break;
			case ProcessState.Code77:
				PointGeometry.DrawShapeKind120(canvas, this);
				break;
			case ProcessState.Code78:
				PointGeometry.DrawShapeKind100(canvas, this);
				break;
			case ProcessState.Code79:
				PointGeometry.DrawShapeKind121(canvas, this);
				break;
			case ProcessState.Code80:
				PointGeometry.DrawShapeKind101(canvas, this);
				break;
			case ProcessState.Code81:
				PointGeometry.DrawShapeKind122(canvas, this);
				break;
			case ProcessState.Code83:
				PointGeometry.DrawShapeKind123(canvas, this);
				break;
			case ProcessState.Code84:
				PointGeometry.DrawShapeKind63(canvas, this);
				break;
			case ProcessState.Code85:
				PointGeometry.DrawShapeKind149(canvas, this);
				break;
			case ProcessState.Code86:
				PointGeometry.DrawShapeKind150(canvas, this);
				break;
			case ProcessState.Code87:
				PointGeometry.DrawShapeKind53(canvas, this);
				break;
			case ProcessState.Code88:
				PointGeometry.DrawShapeKind54(canvas, this);
				break;
			case ProcessState.Code89:
				PointGeometry.DrawShapeKind94(canvas, this);
				break;
			case ProcessState.Code90:
				PointGeometry.DrawShapeKind95(canvas, this);
				break;
			case ProcessState.Code91:
				PointGeometry.DrawShapeKind92(canvas, this);
				break;
			case ProcessState.Code92:
				PointGeometry.DrawShapeKind112(canvas, this);
				break;
			case ProcessState.Code93:
				PointGeometry.DrawShapeKind124(canvas, this);
				break;
			case ProcessState.Code94:
				PointGeometry.DrawShapeKind97(canvas, this);
				break;
			case ProcessState.Code95:
				PointGeometry.DrawShapeKind65(canvas, this);
				break;
			case ProcessState.Code96:
				PointGeometry.DrawShapeKind03(canvas, this);
				break;
			case ProcessState.Code97:
				PointGeometry.DrawShapeKind138(canvas, this);
				break;
			case ProcessState.Code98:
				PointGeometry.DrawShapeKind139(canvas, this);
				break;
			case ProcessState.Code99:
				PointGeometry.DrawShapeKind151(canvas, this);
				break;
			case ProcessState.Code101:
				PointGeometry.DrawShapeKind93(canvas, this);
				break;
			case ProcessState.Code102:
				PointGeometry.DrawShapeKind96(canvas, this);
				break;
			case ProcessState.Code103:
				PointGeometry.DrawShapeKind147(canvas, this);
				break;
			case ProcessState.Code104:
				PointGeometry.DrawShapeKind145(canvas, this);
				break;
			case ProcessState.Code105:
				PointGeometry.DrawShapeKind146(canvas, this);
				break;
			case ProcessState.Code106:
				PointGeometry.DrawShapeKind137(canvas, this);
				break;
			case ProcessState.Code109:
				PointGeometry.DrawShapeKind67(canvas, this);
				break;
			case ProcessState.Code110:
				PointGeometry.DrawShapeKind10(canvas, this);
				break;
			case ProcessState.Code111:
				PointGeometry.DrawShapeKind117(canvas, this);
				break;
			case ProcessState.Code112:
				PointGeometry.DrawShapeKind68(canvas, this);
				break;
			case ProcessState.Code113:
				PointGeometry.DrawShapeKind69(canvas, this);
				break;
			case ProcessState.Code114:
				PointGeometry.DrawShapeKind115(canvas, this);
				break;
			case ProcessState.Code115:
				PointGeometry.DrawShapeKind116(canvas, this);
				break;
			case ProcessState.Code116:
				PointGeometry.DrawShapeKind70(canvas, this);
				break;
			case ProcessState.Code117:
				PointGeometry.DrawShapeKind12(canvas, this);
				break;
			case ProcessState.Code118:
				PointGeometry.DrawShapeKind71(canvas, this);
				break;
			case ProcessState.Code119:
				PointGeometry.DrawShapeKind72(canvas, this);
				break;
			case ProcessState.Code120:
				PointGeometry.DrawRotatedShape(canvas, this);
				break;
			case ProcessState.Code121:
				PointGeometry.DrawShapeKind74(canvas, this);
				break;
			case ProcessState.Code122:
				PointGeometry.DrawShapeKind75(canvas, this);
				break;
			case ProcessState.Code123:
				PointGeometry.DrawShapeKind76(canvas, this);
				break;
			case ProcessState.Code124:
				PointGeometry.DrawShapeKind31(canvas, this);
				break;
			case ProcessState.Code125:
				PointGeometry.DrawShapeKind77(canvas, this);
				break;
			case ProcessState.Code126:
				PointGeometry.DrawShapeKind78(canvas, this);
				break;
			case ProcessState.Code127:
				PointGeometry.DrawShapeKind06(canvas, this);
				break;
			case ProcessState.Code128:
				PointGeometry.DrawShapeKind79(canvas, this);
				break;
			case ProcessState.Code130:
				PointGeometry.DrawShapeKind80(canvas, this);
				break;
			case ProcessState.Code131:
				PointGeometry.DrawShapeKind82(canvas, this);
				break;
			case ProcessState.Code132:
				PointGeometry.DrawShapeKind83(canvas, this);
				break;
			case ProcessState.Code133:
				PointGeometry.DrawShapeKind84(canvas, this);
				break;
			case ProcessState.Code134:
				PointGeometry.DrawShapeKind85(canvas, this);
				break;
			case ProcessState.Code135:
				PointGeometry.DrawShapeKind81(canvas, this);
				break;
			case ProcessState.Code176:
				PointGeometry.DrawShapeKind04(canvas, this);
				break;
			case ProcessState.Code177:
				PointGeometry.DrawShapeKind73(canvas, this);
				break;
			case ProcessState.Code178:
				PointGeometry.DrawShapeKind126(canvas, this);
				break;
			case ProcessState.Code180:
				PointGeometry.DrawShapeKind125(canvas, this);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Starts from the frame and enlarges it by kind and preset, then sets boundsComputed. Some
	/// branches also enlarge the stored width and height.
	/// </summary>
	private void ComputeLayoutBounds()
	{
		layoutBounds = Frame();
		switch (Kind())
		{
		case ShapeKind2.PrintedArc:
		{
			ProcessState presetKind = Preset();
			RectangleF bounds = default(RectangleF);
			switch (presetKind)
			{
			// Thin outlines (line width of 1 or less) use head bounds and thicker ones use arrow
			// bounds. A vertical shape turned 90 or 270 degrees has its width and height swapped,
			// so 40 by 6 becomes 6 by 40.
			case ProcessState.Code20:
				if (Outline().get_LineWidth() <= 1f)
				{
					bounds = GraphicsHelper.ComputeHeadBounds(this);
				}
				else
				{
					bounds = GraphicsHelper.ComputeArrowBounds(this);
				}
				if (isVertical && (Rotation() == 90 || Rotation() == 270))
				{
					float boundsHeight = bounds.Height;
					float boundsWidth = bounds.Width;
					bounds.Width = boundsHeight;
					bounds.Height = boundsWidth;
				}
				break;
			case ProcessState.Code32:
				if (Outline().get_LineWidth() <= 1f)
				{
					bounds = GraphicsHelper.ComputeHeadBounds(this);
				}
				else
				{
					bounds = GraphicsHelper.ComputeArrowBounds(this);
				}
				if (isVertical && (Rotation() == 90 || Rotation() == 270))
				{
					float boundsHeight2 = bounds.Height;
					float boundsWidth2 = bounds.Width;
					bounds.Width = boundsHeight2;
					bounds.Height = boundsWidth2;
				}
				break;
			case ProcessState.Code34:
				// A width or height of 1 or less is raised by 2 in both the bounds and the stored
				// size, so 0.5 becomes 2.5.
				bounds = layoutBounds;
				if (Width() <= 1f)
				{
					bounds.Width += 2f;
					width += 2f;
				}
				if (Height() <= 1f)
				{
					bounds.Height += 2f;
					height += 2f;
				}
				// Rotations other than 0 and 180 use rotated bounds. Otherwise the preset bounds
				// are kept in textBounds, and the layout box moves to the origin with 5 extra
				// height, so 80 by 20 becomes (0,0,80,25).
				if (Rotation() > 0 && Rotation() != 180)
				{
					bounds = GraphicsHelper.ComputeRotatedBoundsWithArrows(this);
					textBounds = bounds;
				}
				else
				{
					bounds = GraphicsHelper.ComputePresetBoundsA(this);
					textBounds = bounds;
					bounds = new RectangleF(0f, 0f, bounds.Width, bounds.Height + 5f);
				}
				break;
			case ProcessState.Code35:
				bounds = layoutBounds;
				if (Width() <= 1f)
				{
					bounds.Width += 2f;
					width += 2f;
				}
				if (Height() <= 1f)
				{
					bounds.Height += 2f;
					height += 2f;
				}
				// For Code35, any positive rotation, including 180, takes the rotated path.
				if (Rotation() > 0)
				{
					bounds = GraphicsHelper.ComputeRotatedBoundsPlain(this);
					textBounds = bounds;
				}
				else
				{
					bounds = GraphicsHelper.ComputePresetBoundsB(this);
					textBounds = bounds;
				}
				break;
			case ProcessState.Code33:
			case ProcessState.Code36:
				bounds = layoutBounds;
				if (Width() <= 1f)
				{
					bounds.Width += 2f;
					width += 2f;
				}
				if (Height() <= 1f)
				{
					bounds.Height += 2f;
					height += 2f;
				}
				if (Rotation() > 0)
				{
					bounds = GraphicsHelper.ComputeRotatedBoundsWithArrows(this);
					textBounds = bounds;
				}
				else
				{
					bounds = GraphicsHelper.ComputePresetBoundsA(this);
					textBounds = bounds;
				}
				break;
			case ProcessState.Code37:
			case ProcessState.Code38:
			case ProcessState.Code39:
			case ProcessState.Code40:
				bounds = layoutBounds;
				if (Width() <= 1f)
				{
					bounds.Width += 2f;
					width += 2f;
				}
				if (Height() <= 1f)
				{
					bounds.Height += 2f;
					height += 2f;
				}
				// As with Code34, a rotation of 180 is treated as unrotated here and uses
				// one-sided outline bounds.
				if (Rotation() > 0 && Rotation() != 180)
				{
					bounds = GraphicsHelper.ComputeRotatedBoundsWithArrows(this);
					textBounds = bounds;
				}
				else
				{
					bounds = GraphicsHelper.ComputeOneSidedOutlineBounds(this);
					textBounds = bounds;
				}
				break;
			// Each pair of presets shares one helper.
			case ProcessState.Code42:
			case ProcessState.Code48:
				bounds = GraphicsHelper.ComputeAdjustedBoundsFive(this);
				break;
			case ProcessState.Code43:
			case ProcessState.Code49:
				bounds = GraphicsHelper.ComputeAdjustedBoundsEight(this);
				break;
			case ProcessState.Code44:
			case ProcessState.Code50:
				bounds = GraphicsHelper.ComputeAdjustedBoundsThree(this);
				break;
			case ProcessState.Code45:
			case ProcessState.Code51:
				bounds = GraphicsHelper.ComputeAdjustedBoundsSix(this);
				break;
			case ProcessState.Code46:
			case ProcessState.Code52:
				bounds = GraphicsHelper.ComputeAdjustedBoundsEightAlt(this);
				break;
			case ProcessState.Code61:
			case ProcessState.Code62:
			case ProcessState.Code63:
				bounds = GraphicsHelper.ComputeTextBounds(this);
				break;
			// A zero width or height becomes 1 in the stored size. The result is the frame
			// inflated by half the line width on each side, so (10,10,50,20) with line width 2
			// gives (9,9,52,22).
			case ProcessState.Code0:
				bounds = layoutBounds;
				if (Width() == 0f)
				{
					bounds.Width += 1f;
					width += 1f;
				}
				if (Height() == 0f)
				{
					bounds.Height += 1f;
					height += 1f;
				}
				layoutBounds.Inflate(outline.get_LineWidth() / 2f, outline.get_LineWidth() / 2f);
				bounds = layoutBounds;
				break;
			case ProcessState.Code106:
				bounds = GraphicsHelper.ComputeEllipseBounds(this);
				break;
			case ProcessState.Code178:
			case ProcessState.Code180:
				bounds = GraphicsHelper.ComputeAdjustedBounds(this);
				break;
			default:
				// Presets with no rule of their own keep the frame and inflate it by half the
				// outline width on each side.
				layoutBounds.Inflate(outline.get_LineWidth() / 2f, outline.get_LineWidth() / 2f);
				bounds = layoutBounds;
				break;
			}
			layoutBounds = bounds;
			// Code6 keeps its X and Y but takes its width and height from the rotated-with-arrows
			// bounds.
			if (preset == ProcessState.Code6)
			{
				RectangleF rotated = GraphicsHelper.ComputeRotatedBoundsWithArrows(this);
				layoutBounds.Width = rotated.Width;
				layoutBounds.Height = rotated.Height;
			}
			break;
		}
		case ShapeKind2.Canvas:
			// Width and height first grow by the line width, then by half of it on each side. A
			// 100 by 50 frame at (0,0) with line width 2 becomes (-1,-1,104,54).
			layoutBounds = new RectangleF(Frame().X, Frame().Y, Frame().Width + outline.get_LineWidth(), Frame().Height + outline.get_LineWidth());
			layoutBounds.Inflate(outline.get_LineWidth() / 2f, outline.get_LineWidth() / 2f);
			break;
		case ShapeKind2.Rectangle:
			layoutBounds = GraphicsHelper.ComputeArrowBounds(this);
			break;
		case ShapeKind2.Arrow:
		{
			// After a 0.5 inflate on every side, a non-empty caption extends the box upward by
			// half the font height. With a font height of 14, Y moves up 7 and the height grows by
			// 7.
			float captionHeight = 0f;
			if (Caption() != null && Caption() != "" && Caption() != string.Empty)
			{
				captionHeight = Font().Height;
			}
			layoutBounds.Inflate(0.5f, 0.5f);
			layoutBounds.Y -= captionHeight / 2f;
			layoutBounds.Height += captionHeight / 2f;
			break;
		}
		case ShapeKind2.Moon:
		case ShapeKind2.YellowStar:
		case ShapeKind2.FlowChart3:
			layoutBounds.Inflate(0.5f, 0.5f);
			break;
		case ShapeKind2.Triangle:
		case ShapeKind2.ScrollType:
			// These kinds inflate by the full line width on each side, twice the margin used for
			// the kinds below, and only when a border is drawn.
			if (!Outline().get_NoBorder())
			{
				layoutBounds.Inflate(outline.get_LineWidth(), outline.get_LineWidth());
			}
			break;
		case ShapeKind2.MoveableShape:
		case ShapeKind2.Cylinder:
		case ShapeKind2.Folder:
		case ShapeKind2.FlowChart:
		case ShapeKind2.FlowChart2:
		case ShapeKind2.Diamond:
			if (!Outline().get_NoBorder())
			{
				layoutBounds.Inflate(outline.get_LineWidth() / 2f, outline.get_LineWidth() / 2f);
			}
			break;
		}
		// Set last, so an exception thrown above leaves the bounds uncomputed for the next call.
		boundsComputed = true;
	}

	/// <summary>
	/// Shifts by the gap between Left/Top and the corner of the layout box. With Left 10 and a
	/// layout X of 9, the offset is 1: Left becomes 11 and the layout X becomes 10. Locked Code20
	/// shapes, and vertical Code20 or Code32 shapes, keep their Left/Top, but the layout box is
	/// shifted in every case.
	/// </summary>
	private void OffsetLayout()
	{
		float offsetX = Left() - LayoutBounds().X;
		float offsetY = Top() - LayoutBounds().Y;
		if (!isLocked || Preset() != ProcessState.Code20)
		{
			if (!isVertical || (Preset() != ProcessState.Code20 && Preset() != ProcessState.Code32))
			{
				Left(Left() + offsetX);
				Top(Top() + offsetY);
			}
		}
		layoutBounds.X += offsetX;
		layoutBounds.Y += offsetY;
	}

	/// <summary>
	/// Computes layout bounds ahead of drawing; does nothing once either bounds computation has
	/// run.
	/// </summary>
	public void EnsureLayout()
	{
		if (!boundsComputed)
		{
			ComputeLayoutBounds();
		}
	}

	/// <summary>
	/// Computes render bounds ahead of use; does nothing once either bounds computation has run.
	/// </summary>
	public void EnsureRenderBounds()
	{
		if (!boundsComputed)
		{
			ComputeRenderBounds();
		}
	}

	IGraphicsCanvas IGraphicsHolder.get_Graphics()
	{
		return graphicsCanvas;
	}

	public void set_Graphics(IGraphicsCanvas value)
	{
		graphicsCanvas = value;
	}

	/// <summary>
	/// Draws the shape on the canvas set through set_Graphics, with the layout offset applied.
	/// </summary>
	void IGraphicsHolder.Release()
	{
		Render(((IGraphicsHolder)this).get_Graphics(), true);
	}

	/// <summary>
	/// Code20, Code32 and Code34 always count as drawable. For Code0, each call first grows the
	/// layout bounds and the stored size by 1. Other presets are drawable only when the layout
	/// width and height are both positive, with layout bounds computed first if needed.
	/// </summary>
	internal bool IsRenderable()
	{
		if (Preset() != ProcessState.Code20 && Preset() != ProcessState.Code32 && Preset() != ProcessState.Code34)
		{
			if (Preset() == ProcessState.Code0)
			{
				layoutBounds.Width += 1f;
				layoutBounds.Height += 1f;
				Width(Width() + 1f);
				Height(Height() + 1f);
			}
			if (LayoutBounds().Width <= 0f || LayoutBounds().Height <= 0f)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Follows the same shape as ComputeLayoutBounds, with its own rules for line presets and thin
	/// connectors, and sets the same boundsComputed flag.
	/// </summary>
	private void ComputeRenderBounds()
	{
		renderBounds = Frame();
		switch (Kind())
		{
		case ShapeKind2.PrintedArc:
		{
			ProcessState presetKind = Preset();
			RectangleF bounds = default(RectangleF);
			switch (presetKind)
			{
			case ProcessState.Code20:
				if (Outline().get_LineWidth() <= 1f)
				{
					bounds = GraphicsHelper.ComputeHeadBounds(this);
				}
				else
				{
					bounds = GraphicsHelper.ComputeArrowBounds(this);
				}
				if (isVertical && (Rotation() == 90 || Rotation() == 270))
				{
					float boundsHeight = bounds.Height;
					float boundsWidth = bounds.Width;
					bounds.Width = boundsHeight;
					bounds.Height = boundsWidth;
				}
				break;
			case ProcessState.Code32:
				if (Outline().get_LineWidth() <= 1f)
				{
					bounds = GraphicsHelper.ComputeHeadBounds(this);
				}
				else
				{
					bounds = GraphicsHelper.ComputeArrowBounds(this);
				}
				if (isVertical && (Rotation() == 90 || Rotation() == 270))
				{
					float boundsHeight2 = bounds.Height;
					float boundsWidth2 = bounds.Width;
					bounds.Width = boundsHeight2;
					bounds.Height = boundsWidth2;
				}
				break;
			// Code33 to Code40 always use ComputeRotatedBounds here, whatever the rotation, after
			// the same bump for thin sizes.
			case ProcessState.Code33:
			case ProcessState.Code34:
			case ProcessState.Code35:
			case ProcessState.Code36:
				bounds = renderBounds;
				if (Width() <= 1f)
				{
					bounds.Width += 2f;
					width += 2f;
				}
				if (Height() <= 1f)
				{
					bounds.Height += 2f;
					height += 2f;
				}
				bounds = GraphicsHelper.ComputeRotatedBounds(this);
				break;
			case ProcessState.Code37:
			case ProcessState.Code38:
			case ProcessState.Code39:
			case ProcessState.Code40:
				bounds = renderBounds;
				if (Width() <= 1f)
				{
					bounds.Width += 2f;
					width += 2f;
				}
				if (Height() <= 1f)
				{
					bounds.Height += 2f;
					height += 2f;
				}
				bounds = GraphicsHelper.ComputeRotatedBounds(this);
				break;
			case ProcessState.Code42:
			case ProcessState.Code48:
				bounds = GraphicsHelper.ComputeAdjustedBoundsFive(this);
				break;
			case ProcessState.Code43:
			case ProcessState.Code49:
				bounds = GraphicsHelper.ComputeAdjustedBoundsEight(this);
				break;
			case ProcessState.Code44:
			case ProcessState.Code50:
				bounds = GraphicsHelper.ComputeAdjustedBoundsThree(this);
				break;
			case ProcessState.Code45:
			case ProcessState.Code51:
				bounds = GraphicsHelper.ComputeAdjustedBoundsSix(this);
				break;
			case ProcessState.Code46:
			case ProcessState.Code52:
				bounds = GraphicsHelper.ComputeAdjustedBoundsEightAlt(this);
				break;
			case ProcessState.Code61:
			case ProcessState.Code62:
			case ProcessState.Code63:
				bounds = GraphicsHelper.ComputeTextBounds(this);
				break;
			case ProcessState.Code0:
				bounds = renderBounds;
				if (Width() == 0f)
				{
					bounds.Width += 1f;
					width += 1f;
				}
				if (Height() == 0f)
				{
					bounds.Height += 1f;
					height += 1f;
				}
				renderBounds.Inflate(outline.get_LineWidth() / 2f, outline.get_LineWidth() / 2f);
				bounds = renderBounds;
				break;
			case ProcessState.Code106:
				bounds = GraphicsHelper.ComputeEllipseBounds(this);
				break;
			case ProcessState.Code178:
			case ProcessState.Code180:
				bounds = GraphicsHelper.ComputeAdjustedBounds(this);
				break;
			default:
				renderBounds.Inflate(outline.get_LineWidth() / 2f, outline.get_LineWidth() / 2f);
				bounds = renderBounds;
				break;
			}
			renderBounds = bounds;
			// Thin Code20/Code32 connectors with line width 1 or less are centred on the line.
			// With a height of 0.5 and bounds (10,20,50,4), Y moves to 18. A thin width instead
			// shifts X left by half the bounds width, and when both are thin only the X shift
			// remains.
			if (Preset() == ProcessState.Code20 || Preset() == ProcessState.Code32)
			{
				if (height <= 1f)
				{
					if (outline.get_LineWidth() <= 1f)
					{
						RectangleF shifted = new RectangleF(bounds.X, bounds.Y - bounds.Height / 2f, bounds.Width, bounds.Height);
						renderBounds = shifted;
					}
					else
					{
						renderBounds = bounds;
					}
				}
				if (width <= 1f)
				{
					if (outline.get_LineWidth() <= 1f)
					{
						RectangleF shifted2 = new RectangleF(bounds.X - bounds.Width / 2f, bounds.Y, bounds.Width, bounds.Height);
						renderBounds = shifted2;
					}
					else
					{
						renderBounds = bounds;
					}
				}
			}
			break;
		}
		case ShapeKind2.Canvas:
			renderBounds = new RectangleF(Frame().X, Frame().Y, Frame().Width + outline.get_LineWidth(), Frame().Height + outline.get_LineWidth());
			renderBounds.Inflate(outline.get_LineWidth() / 2f, outline.get_LineWidth() / 2f);
			break;
		case ShapeKind2.Rectangle:
			renderBounds = GraphicsHelper.ComputeArrowBounds(this);
			break;
		// Unlike ComputeLayoutBounds, Diamond has no case here and keeps the plain frame.
		case ShapeKind2.MoveableShape:
		case ShapeKind2.Cylinder:
		case ShapeKind2.Folder:
		case ShapeKind2.FlowChart:
		case ShapeKind2.FlowChart2:
			if (!Outline().get_NoBorder())
			{
				renderBounds.Inflate(outline.get_LineWidth() / 2f, outline.get_LineWidth() / 2f);
			}
			break;
		case ShapeKind2.Arrow:
		{
			float captionHeight = 0f;
			if (Caption() != null && Caption() != "" && Caption() != string.Empty)
			{
				captionHeight = Font().Height;
			}
			renderBounds.Inflate(0.5f, 0.5f);
			renderBounds.Y -= captionHeight / 2f;
			renderBounds.Height += captionHeight / 2f;
			break;
		}
		case ShapeKind2.Moon:
		case ShapeKind2.YellowStar:
		case ShapeKind2.FlowChart3:
			renderBounds.Inflate(0.5f, 0.5f);
			break;
		case ShapeKind2.Triangle:
		case ShapeKind2.ScrollType:
			if (!Outline().get_NoBorder())
			{
				renderBounds.Inflate(outline.get_LineWidth(), outline.get_LineWidth());
			}
			break;
		}
		// The same flag as in ComputeLayoutBounds, so after this runs LayoutBounds no longer
		// computes.
		boundsComputed = true;
	}
}

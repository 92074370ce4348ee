/*
 * Holds one diagram element's position, size, rotation, styling and text settings, and paints it
 * on an IGraphicsCanvas by choosing an ElementRenderer method from Kind, or from State for kind
 * const_22. Setting X, Y, Width, Height, Rotation, Title or State marks a cached display rectangle
 * as stale, and it is rebuilt lazily from Bounds, the spacer's method_12 value and DrawingHelper
 * methods before painting or when DisplayBounds is read. Paint with align set moves the element
 * once so that its display rectangle starts where its X and Y were, and setting X or Y allows this
 * again. The const_1 kind paints its Children in list order and draws embedded children from their
 * Picture through an EMF stream. Through IGraphicsHolder, a caller stores a canvas in Graphics and
 * then calls Release, which paints with alignment only when IsRenderable holds.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;

internal class DiagramElement : IGraphicsHolder
{
	/// <summary>
	/// Null when the element is built with the constructor that takes only a kind.
	/// </summary>
	private Worksheet2 worksheet;

	private ElementKind2 kind;

	private float width;

	private float height;

	private float x;

	private float y;

	private int rotation;

	/// <summary>
	/// Both sizer and spacer are created in the constructor with a reference back to this element,
	/// and the spacer's method_12 value feeds nearly every branch of ComputeBounds.
	/// </summary>
	private SizeHelper sizer;

	private Padding spacer;

	private PriorityBand flow;

	private float paddingLeft;

	private float paddingTop;

	private float paddingRight;

	private float paddingBottom;

	private Geometry outline;

	private Pen2 border;

	private Brush2 stroke;

	private FillStyle background;

	/// <summary>
	/// Default text settings come from DrawingHelper.font_0 and black until they are replaced
	/// through the properties.
	/// </summary>
	private Font textFont = DrawingHelper.font_0;

	private Color textColor = Color.Black;

	private TextAlignment2 primaryAlignment = TextAlignment2.const_7;

	private TextAlignment2 secondaryAlignment = TextAlignment2.const_9;

	private BufferSize2 mode = BufferSize2.Value2;

	private string title = "";

	/// <summary>
	/// Items has a getter only, so callers fill this same list and cannot swap it, unlike entries
	/// and links, which can be replaced.
	/// </summary>
	private ArrayList items = new ArrayList();

	private ZoomLevel4 format;

	private int depth;

	private bool locked;

	private bool hidden;

	private IList entries = new ArrayList();

	private IList links = new ArrayList();

	private string caption = "";

	/// <summary>
	/// Not read or written anywhere in this class.
	/// </summary>
	public DiagramElement Parent;

	public int zoom = 1;

	/// <summary>
	/// Paint reads this list only for kind const_1 and casts each item to DiagramElement, so an
	/// entry of another type makes the cast throw InvalidCastException.
	/// </summary>
	public ArrayList Children = new ArrayList();

	public bool NeedsRefresh;

	/// <summary>
	/// When true for a child of a const_1 element, the parent draws the child's Picture as an image
	/// instead of calling the child's Paint.
	/// </summary>
	public bool IsEmbedded;

	public bool Exported;

	public ChartModel2 Picture;

	public PointF Location = PointF.Empty;

	public PointF Offset = PointF.Empty;

	public ChartObject Stratum;

	/// <summary>
	/// Cached result of ComputeBounds, valid only while boundsDirty is false; AlignToDisplayBounds
	/// also shifts it in place.
	/// </summary>
	private RectangleF displayBounds;

	public Controller Controller;

	/// <summary>
	/// Starts true, so the first read of DisplayBounds, EnsureBounds or Paint computes the cache.
	/// </summary>
	private bool boundsDirty = true;

	/// <summary>
	/// Set by AlignToDisplayBounds and cleared only by the X and Y setters; changing Width, Height,
	/// Rotation, Title or State does not clear it.
	/// </summary>
	private bool aligned;

	private ProcessState state;

	/// <summary>
	/// Shared storage behind the explicit IGraphicsHolder.Graphics property and the write-only
	/// public Graphics property.
	/// </summary>
	private IGraphicsCanvas graphics;

	internal Geometry Outline
	{
		get
		{
			return outline;
		}
		set
		{
			outline = value;
		}
	}

	internal Pen2 Border
	{
		get
		{
			return border;
		}
		set
		{
			border = value;
		}
	}

	internal Brush2 Stroke
	{
		get
		{
			return stroke;
		}
		set
		{
			stroke = value;
		}
	}

	internal FillStyle Background
	{
		get
		{
			return background;
		}
		set
		{
			background = value;
		}
	}

	public DiagramElement(Worksheet2 worksheet, ElementKind2 kind)
	{
		this.worksheet = worksheet;
		this.kind = kind;
		sizer = new SizeHelper(this);
		spacer = new Padding(this);
	}

	public DiagramElement(ElementKind2 kind)
		: this(null, kind)
	{
	}

	public Worksheet2 Worksheet
	{
		get
		{
			return worksheet;
		}
	}

	public ElementKind2 Kind
	{
		get
		{
			return kind;
		}
	}

	public float Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
			// Width and Height feed Bounds, so every branch of ComputeBounds depends on them.
			boundsDirty = true;
		}
	}

	public float Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
			boundsDirty = true;
		}
	}

	public float X
	{
		get
		{
			return x;
		}
		set
		{
			x = value;
			boundsDirty = true;
			// A new position means the one-time shift in AlignToDisplayBounds must run again on
			// the next aligned Paint.
			aligned = false;
		}
	}

	public float Y
	{
		get
		{
			return y;
		}
		set
		{
			y = value;
			boundsDirty = true;
			aligned = false;
		}
	}

	public int Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			// Folds the angle into 0 to 360: -90 gives 360 + (-90 % 360) = 270, 720 gives 0, and
			// both 360 and -360 end as 360 because 360 is not greater than 360.
			boundsDirty = true;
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
	}

	public RectangleF Bounds
	{
		get
		{
			// Built fresh on each call from the raw fields, with no rotation or spacer applied;
			// ComputeBounds starts from it.
			return new RectangleF(x, y, width, height);
		}
	}

	public SizeHelper Sizer
	{
		get
		{
			return sizer;
		}
		set
		{
			sizer = value;
		}
	}

	public Padding Spacer
	{
		get
		{
			return spacer;
		}
		set
		{
			spacer = value;
		}
	}

	public Font TextFont
	{
		get
		{
			return textFont;
		}
		set
		{
			textFont = value;
		}
	}

	public Color TextColor
	{
		get
		{
			return textColor;
		}
		set
		{
			textColor = value;
		}
	}

	public TextAlignment2 PrimaryAlignment
	{
		get
		{
			return primaryAlignment;
		}
		set
		{
			primaryAlignment = value;
		}
	}

	public TextAlignment2 SecondaryAlignment
	{
		get
		{
			return secondaryAlignment;
		}
		set
		{
			secondaryAlignment = value;
		}
	}

	public PriorityBand Flow
	{
		get
		{
			return flow;
		}
		set
		{
			flow = value;
		}
	}

	public BufferSize2 Mode
	{
		get
		{
			return mode;
		}
		set
		{
			mode = value;
		}
	}

	public float PaddingLeft
	{
		get
		{
			return paddingLeft;
		}
		set
		{
			// The padding setters do not mark the cached display rectangle as stale, since
			// ComputeBounds never reads these fields.
			paddingLeft = value;
		}
	}

	public float PaddingTop
	{
		get
		{
			return paddingTop;
		}
		set
		{
			paddingTop = value;
		}
	}

	public float PaddingRight
	{
		get
		{
			return paddingRight;
		}
		set
		{
			paddingRight = value;
		}
	}

	public float PaddingBottom
	{
		get
		{
			return paddingBottom;
		}
		set
		{
			paddingBottom = value;
		}
	}

	public string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
			// Marks the cache stale because kind const_18 extends its display rectangle upward
			// when the title is non-empty.
			boundsDirty = true;
		}
	}

	public ArrayList Items
	{
		get
		{
			return items;
		}
	}

	public ZoomLevel4 Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	public IList Entries
	{
		get
		{
			return entries;
		}
		set
		{
			entries = value;
		}
	}

	public int Depth
	{
		get
		{
			return depth;
		}
		set
		{
			depth = value;
		}
	}

	public IList Links
	{
		get
		{
			return links;
		}
		set
		{
			links = value;
		}
	}

	public string Caption
	{
		get
		{
			return caption;
		}
		set
		{
			caption = value;
		}
	}

	public bool Locked
	{
		get
		{
			return locked;
		}
		set
		{
			locked = value;
		}
	}

	public bool Hidden
	{
		get
		{
			return hidden;
		}
		set
		{
			hidden = value;
		}
	}

	internal RectangleF DisplayBounds
	{
		get
		{
			// Lazy refresh: a stale cache is rebuilt here, so reading this property can change
			// width and height for some states of kind const_22.
			if (boundsDirty)
			{
				ComputeBounds();
			}
			return displayBounds;
		}
	}

	public virtual void Paint(IGraphicsCanvas canvas, bool align)
	{
		// Brings the cache up to date before the alignment step and the kind-specific renderer use
		// it.
		if (boundsDirty)
		{
			ComputeBounds();
		}
		if (align)
		{
			AlignToDisplayBounds();
		}
		// Clears any clip left on the canvas so that earlier drawing does not cut off this
		// element.
		canvas.ResetClip();
		// Kinds not listed here fall through the switch and draw nothing, though bounds and
		// alignment have still been updated.
		switch (Kind)
		{
		case ElementKind2.const_1:
			// Children are drawn in list order, so later entries paint over earlier ones, and each
			// is painted without alignment so its stored position is kept.
			for (int i = 0; i < Children.Count; i++)
			{
				DiagramElement child = (DiagramElement)Children[i];
				if (child.IsEmbedded)
				{
					ChartModel2 picture = child.Picture;
					// The embedded picture is saved as EMF into memory and loaded back as an
					// Image, which is then drawn scaled into the child's Bounds.
					MemoryStream memoryStream = new MemoryStream();
					picture.SaveToStreamWithFormat(memoryStream, ImageFormat.Emf);
					Image foreImage = MellaRio.Core.Spreadsheet.UtilityMethods.smethod_28(memoryStream);
					// The source rectangle covers the whole loaded image, so all of it is drawn
					// into the child's rectangle.
					RectangleF sourceRect = new RectangleF(0f, 0f, foreImage.Width, foreImage.Height);
					RectangleF recordBounds = child.Bounds;
					canvas.DrawImageCroppedF(foreImage, recordBounds, sourceRect, GraphicsUnit.Pixel);
					// The stream and image are released after each embedded child is drawn.
					memoryStream.Close();
					foreImage.Dispose();
				}
				else
				{
					child.Paint(canvas, false);
				}
			}
			break;
		case ElementKind2.const_2:
			// Several kinds map to the same renderers that PaintShape uses for some states;
			// const_2 and Code20 share smethod_1, const_10 and Code0 share smethod_22, and const_7
			// and Code202 share smethod_0.
			ElementRenderer.smethod_1(canvas, this);
			break;
		case ElementKind2.const_3:
			ElementRenderer.smethod_80(canvas, this);
			break;
		case ElementKind2.const_4:
			ElementRenderer.smethod_3(canvas, this);
			break;
		case ElementKind2.const_7:
			ElementRenderer.smethod_0(canvas, this);
			break;
		case ElementKind2.const_8:
			ElementRenderer.smethod_6(canvas, this);
			break;
		case ElementKind2.const_9:
			ElementRenderer.smethod_13(canvas, this);
			break;
		case ElementKind2.const_10:
			ElementRenderer.smethod_22(canvas, this);
			break;
		case ElementKind2.const_11:
			ElementRenderer.smethod_7(canvas, this);
			break;
		case ElementKind2.const_12:
			ElementRenderer.smethod_8(canvas, this);
			break;
		case ElementKind2.const_13:
			ElementRenderer.smethod_4(canvas, this);
			break;
		case ElementKind2.const_17:
			ElementRenderer.smethod_9(canvas, this);
			break;
		case ElementKind2.const_18:
			ElementRenderer.smethod_5(canvas, this);
			break;
		case ElementKind2.const_19:
			ElementRenderer.smethod_11(canvas, this);
			break;
		case ElementKind2.const_21:
			ElementRenderer.smethod_15(canvas, this);
			break;
		case ElementKind2.const_20:
			ElementRenderer.smethod_12(canvas, this);
			break;
		case ElementKind2.const_22:
			PaintShape(canvas);
			break;
		}
	}

	private void PaintShape(IGraphicsCanvas canvas)
	{
		// Used only for kind const_22, where State alone picks the renderer; Code136 and Code172
		// share smethod_154.
		switch (State)
		{
		case ProcessState.Code0:
			ElementRenderer.smethod_22(canvas, this);
			break;
		case ProcessState.Code1:
			ElementRenderer.smethod_2(canvas, this);
			break;
		case ProcessState.Code2:
			ElementRenderer.smethod_84(canvas, this);
			break;
		case ProcessState.Code3:
			ElementRenderer.smethod_88(canvas, this);
			break;
		case ProcessState.Code4:
			ElementRenderer.smethod_83(canvas, this);
			break;
		case ProcessState.Code5:
			ElementRenderer.smethod_86(canvas, this);
			break;
		case ProcessState.Code6:
			ElementRenderer.smethod_87(canvas, this);
			break;
		case ProcessState.Code7:
			ElementRenderer.smethod_81(canvas, this);
			break;
		case ProcessState.Code8:
			ElementRenderer.smethod_82(canvas, this);
			break;
		case ProcessState.Code9:
			ElementRenderer.smethod_89(canvas, this);
			break;
		case ProcessState.Code10:
			ElementRenderer.smethod_85(canvas, this);
			break;
		case ProcessState.Code11:
			ElementRenderer.smethod_90(canvas, this);
			break;
		case ProcessState.Code12:
			ElementRenderer.smethod_122(canvas, this);
			break;
		case ProcessState.Code13:
			ElementRenderer.smethod_30(canvas, this);
			break;
		case ProcessState.Code15:
			ElementRenderer.smethod_41(canvas, this);
			break;
		case ProcessState.Code16:
			ElementRenderer.smethod_93(canvas, this);
			break;
		case ProcessState.Code19:
			ElementRenderer.smethod_104(canvas, this);
			break;
		case ProcessState.Code20:
			ElementRenderer.smethod_1(canvas, this);
			break;
		case ProcessState.Code21:
			ElementRenderer.smethod_100(canvas, this);
			break;
		case ProcessState.Code22:
			ElementRenderer.smethod_92(canvas, this);
			break;
		case ProcessState.Code23:
			ElementRenderer.smethod_97(canvas, this);
			break;
		case ProcessState.Code32:
			ElementRenderer.smethod_20(canvas, this);
			break;
		case ProcessState.Code33:
			ElementRenderer.smethod_25(canvas, this);
			break;
		case ProcessState.Code34:
			ElementRenderer.smethod_21(canvas, this);
			break;
		case ProcessState.Code35:
			ElementRenderer.smethod_23(canvas, this);
			break;
		case ProcessState.Code36:
			ElementRenderer.smethod_24(canvas, this);
			break;
		case ProcessState.Code37:
			ElementRenderer.smethod_27(canvas, this);
			break;
		case ProcessState.Code38:
			ElementRenderer.smethod_26(canvas, this);
			break;
		case ProcessState.Code39:
			ElementRenderer.smethod_28(canvas, this);
			break;
		case ProcessState.Code40:
			ElementRenderer.smethod_29(canvas, this);
			break;
		case ProcessState.Code41:
			ElementRenderer.smethod_151(canvas, this);
			break;
		case ProcessState.Code42:
			ElementRenderer.smethod_152(canvas, this);
			break;
		case ProcessState.Code43:
			ElementRenderer.smethod_153(canvas, this);
			break;
		case ProcessState.Code44:
			ElementRenderer.smethod_147(canvas, this);
			break;
		case ProcessState.Code45:
			ElementRenderer.smethod_148(canvas, this);
			break;
		case ProcessState.Code46:
			ElementRenderer.smethod_149(canvas, this);
			break;
		case ProcessState.Code47:
			ElementRenderer.smethod_139(canvas, this);
			break;
		case ProcessState.Code48:
			ElementRenderer.smethod_140(canvas, this);
			break;
		case ProcessState.Code49:
			ElementRenderer.smethod_141(canvas, this);
			break;
		case ProcessState.Code50:
			ElementRenderer.smethod_143(canvas, this);
			break;
		case ProcessState.Code51:
			ElementRenderer.smethod_144(canvas, this);
			break;
		case ProcessState.Code52:
			ElementRenderer.smethod_145(canvas, this);
			break;
		case ProcessState.Code53:
			ElementRenderer.smethod_107(canvas, this);
			break;
		case ProcessState.Code54:
			ElementRenderer.smethod_106(canvas, this);
			break;
		case ProcessState.Code55:
			ElementRenderer.smethod_42(canvas, this);
			break;
		case ProcessState.Code56:
			ElementRenderer.smethod_91(canvas, this);
			break;
		case ProcessState.Code57:
			ElementRenderer.smethod_116(canvas, this);
			break;
		case ProcessState.Code58:
			ElementRenderer.smethod_123(canvas, this);
			break;
		case ProcessState.Code59:
			ElementRenderer.smethod_124(canvas, this);
			break;
		case ProcessState.Code60:
			ElementRenderer.smethod_126(canvas, this);
			break;
		case ProcessState.Code61:
			ElementRenderer.smethod_135(canvas, this);
			break;
		case ProcessState.Code62:
			ElementRenderer.smethod_136(canvas, this);
			break;
		case ProcessState.Code63:
			ElementRenderer.smethod_137(canvas, this);
			break;
		case ProcessState.Code64:
			ElementRenderer.smethod_129(canvas, this);
			break;
		case ProcessState.Code65:
			ElementRenderer.smethod_95(canvas, this);
			break;
		case ProcessState.Code66:
			ElementRenderer.smethod_31(canvas, this);
			break;
		case ProcessState.Code67:
			ElementRenderer.smethod_33(canvas, this);
			break;
		case ProcessState.Code68:
			ElementRenderer.smethod_34(canvas, this);
			break;
		case ProcessState.Code69:
			ElementRenderer.smethod_32(canvas, this);
			break;
		case ProcessState.Code70:
			ElementRenderer.smethod_35(canvas, this);
			break;
		case ProcessState.Code71:
			ElementRenderer.smethod_119(canvas, this);
			break;
		case ProcessState.Code72:
			ElementRenderer.smethod_120(canvas, this);
			break;
		case ProcessState.Code73:
			ElementRenderer.smethod_98(canvas, this);
			break;
		case ProcessState.Code74:
			ElementRenderer.smethod_110(canvas, this);
			break;
		case ProcessState.Code76:
			ElementRenderer.smethod_36(canvas, this);
			break;
		case ProcessState.Code77:
			ElementRenderer.smethod_45(canvas, this);
			break;
		case ProcessState.Code78:
			ElementRenderer.smethod_44(canvas, this);
			break;
		case ProcessState.Code79:
			ElementRenderer.smethod_46(canvas, this);
			break;
		case ProcessState.Code80:
			ElementRenderer.smethod_47(canvas, this);
			break;
		case ProcessState.Code81:
			ElementRenderer.smethod_48(canvas, this);
			break;
		case ProcessState.Code82:
			ElementRenderer.smethod_49(canvas, this);
			break;
		case ProcessState.Code83:
			ElementRenderer.smethod_50(canvas, this);
			break;
		case ProcessState.Code84:
			ElementRenderer.smethod_94(canvas, this);
			break;
		case ProcessState.Code85:
			ElementRenderer.smethod_117(canvas, this);
			break;
		case ProcessState.Code86:
			ElementRenderer.smethod_118(canvas, this);
			break;
		case ProcessState.Code87:
			ElementRenderer.smethod_101(canvas, this);
			break;
		case ProcessState.Code88:
			ElementRenderer.smethod_102(canvas, this);
			break;
		case ProcessState.Code89:
			ElementRenderer.smethod_38(canvas, this);
			break;
		case ProcessState.Code90:
			ElementRenderer.smethod_39(canvas, this);
			break;
		case ProcessState.Code91:
			ElementRenderer.smethod_37(canvas, this);
			break;
		case ProcessState.Code92:
			ElementRenderer.smethod_125(canvas, this);
			break;
		case ProcessState.Code93:
			ElementRenderer.smethod_43(canvas, this);
			break;
		case ProcessState.Code94:
			ElementRenderer.smethod_40(canvas, this);
			break;
		case ProcessState.Code95:
			ElementRenderer.smethod_108(canvas, this);
			break;
		case ProcessState.Code96:
			ElementRenderer.smethod_96(canvas, this);
			break;
		case ProcessState.Code97:
			ElementRenderer.smethod_127(canvas, this);
			break;
		case ProcessState.Code98:
			ElementRenderer.smethod_128(canvas, this);
			break;
		case ProcessState.Code99:
			ElementRenderer.smethod_115(canvas, this);
			break;
		case ProcessState.Code101:
			ElementRenderer.smethod_131(canvas, this);
			break;
		case ProcessState.Code102:
			ElementRenderer.smethod_111(canvas, this);
			break;
		case ProcessState.Code103:
			ElementRenderer.smethod_112(canvas, this);
			break;
		case ProcessState.Code104:
			ElementRenderer.smethod_114(canvas, this);
			break;
		case ProcessState.Code105:
			ElementRenderer.smethod_113(canvas, this);
			break;
		case ProcessState.Code106:
			ElementRenderer.smethod_138(canvas, this);
			break;
		case ProcessState.Code107:
			ElementRenderer.smethod_132(canvas, this);
			break;
		case ProcessState.Code108:
			ElementRenderer.smethod_133(canvas, this);
			break;
		case ProcessState.Code109:
			ElementRenderer.smethod_52(canvas, this);
			break;
		case ProcessState.Code110:
			ElementRenderer.smethod_75(canvas, this);
			break;
		case ProcessState.Code111:
			ElementRenderer.smethod_55(canvas, this);
			break;
		case ProcessState.Code112:
			ElementRenderer.smethod_67(canvas, this);
			break;
		case ProcessState.Code113:
			ElementRenderer.smethod_60(canvas, this);
			break;
		case ProcessState.Code114:
			ElementRenderer.smethod_59(canvas, this);
			break;
		case ProcessState.Code115:
			ElementRenderer.smethod_65(canvas, this);
			break;
		case ProcessState.Code116:
			ElementRenderer.smethod_72(canvas, this);
			break;
		case ProcessState.Code117:
			ElementRenderer.smethod_78(canvas, this);
			break;
		case ProcessState.Code118:
			ElementRenderer.smethod_62(canvas, this);
			break;
		case ProcessState.Code119:
			ElementRenderer.smethod_63(canvas, this);
			break;
		case ProcessState.Code120:
			ElementRenderer.smethod_79(canvas, this);
			break;
		case ProcessState.Code121:
			ElementRenderer.smethod_53(canvas, this);
			break;
		case ProcessState.Code122:
			ElementRenderer.smethod_68(canvas, this);
			break;
		case ProcessState.Code123:
			ElementRenderer.smethod_74(canvas, this);
			break;
		case ProcessState.Code124:
			ElementRenderer.smethod_73(canvas, this);
			break;
		case ProcessState.Code125:
			ElementRenderer.smethod_54(canvas, this);
			break;
		case ProcessState.Code126:
			ElementRenderer.smethod_70(canvas, this);
			break;
		case ProcessState.Code127:
			ElementRenderer.smethod_77(canvas, this);
			break;
		case ProcessState.Code128:
			ElementRenderer.smethod_64(canvas, this);
			break;
		case ProcessState.Code130:
			ElementRenderer.smethod_71(canvas, this);
			break;
		case ProcessState.Code131:
			ElementRenderer.smethod_69(canvas, this);
			break;
		case ProcessState.Code132:
			ElementRenderer.smethod_61(canvas, this);
			break;
		case ProcessState.Code133:
			ElementRenderer.smethod_57(canvas, this);
			break;
		case ProcessState.Code134:
			ElementRenderer.smethod_58(canvas, this);
			break;
		case ProcessState.Code135:
			ElementRenderer.smethod_56(canvas, this);
			break;
		case ProcessState.Code136:
		case ProcessState.Code172:
			ElementRenderer.smethod_154(canvas, this);
			break;
		case ProcessState.Code176:
			ElementRenderer.smethod_76(canvas, this);
			break;
		case ProcessState.Code177:
			ElementRenderer.smethod_66(canvas, this);
			break;
		case ProcessState.Code178:
			ElementRenderer.smethod_150(canvas, this);
			break;
		case ProcessState.Code179:
			ElementRenderer.smethod_146(canvas, this);
			break;
		case ProcessState.Code180:
			ElementRenderer.smethod_134(canvas, this);
			break;
		case ProcessState.Code181:
			ElementRenderer.smethod_142(canvas, this);
			break;
		case ProcessState.Code182:
			ElementRenderer.smethod_51(canvas, this);
			break;
		case ProcessState.Code183:
			ElementRenderer.smethod_99(canvas, this);
			break;
		case ProcessState.Code184:
			ElementRenderer.smethod_109(canvas, this);
			break;
		case ProcessState.Code185:
			ElementRenderer.smethod_105(canvas, this);
			break;
		case ProcessState.Code186:
			ElementRenderer.smethod_103(canvas, this);
			break;
		case ProcessState.Code187:
			ElementRenderer.smethod_121(canvas, this);
			break;
		case ProcessState.Code188:
			ElementRenderer.smethod_130(canvas, this);
			break;
		case ProcessState.Code202:
			ElementRenderer.smethod_0(canvas, this);
			break;
		default:
			// For any state not listed, the element is drawn with smethod_22 only when Stroke
			// exists and its method_0 collection has at least one entry; otherwise nothing is
			// drawn.
			if (Stroke != null && Stroke.method_0().Count > 0)
			{
				ElementRenderer.smethod_22(canvas, this);
			}
			break;
		}
	}

	/// <summary>
	/// Works out the area the element really covers on the canvas, which can be larger than Bounds
	/// because of the line width from the spacer, titles or the shape type. The result is cached.
	/// Setting X, Y, Width, Height, Rotation, Title or State sets boundsDirty back to true, so it
	/// is computed again.
	/// </summary>
	private void ComputeBounds()
	{
		// Kinds missing from the switch keep plain Bounds as their display rectangle.
		displayBounds = Bounds;
		ElementKind2 @enum = Kind;
		switch (@enum)
		{
		case ElementKind2.const_1:
			// Grows right and bottom by method_12, then inflates by half of it on every side;
			// Bounds of 10,20,100,50 with method_12 of 4 gives 10,20,104,54 and then 8,18,108,58.
			displayBounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width + spacer.method_12(), Bounds.Height + spacer.method_12());
			displayBounds.Inflate(spacer.method_12() / 2f, spacer.method_12() / 2f);
			break;
		case ElementKind2.const_2:
			displayBounds = DrawingHelper.smethod_15(this);
			break;
		case ElementKind2.const_3:
			displayBounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width + spacer.method_12(), Bounds.Height + spacer.method_12());
			displayBounds.Inflate(spacer.method_12() / 2f, spacer.method_12() / 2f);
			break;
		case ElementKind2.const_4:
		case ElementKind2.const_7:
		case ElementKind2.const_11:
		case ElementKind2.const_12:
			// When Spacer.method_0 returns true these kinds keep plain Bounds.
			if (!Spacer.method_0())
			{
				displayBounds.Inflate(spacer.method_12() / 2f, spacer.method_12() / 2f);
			}
			break;
		case ElementKind2.const_8:
		case ElementKind2.const_17:
		case ElementKind2.const_19:
			displayBounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width + spacer.method_12(), Bounds.Height + spacer.method_12());
			// A fixed half unit on every side, so width and height each grow by 1 beyond the
			// method_12 growth.
			displayBounds.Inflate(0.5f, 0.5f);
			break;
		case ElementKind2.const_18:
		{
			float num = 0f;
			// A null or empty title adds nothing.
			if (Title != null && Title != "")
			{
				num = 12f;
			}
			displayBounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width + spacer.method_12(), Bounds.Height + spacer.method_12());
			displayBounds.Inflate(0.5f, 0.5f);
			// Extends the top only: with a title and Bounds.Y of 40, Y becomes 39.5 after the
			// inflate and then 33.5, and Height grows by 6 to match, so the bottom edge stays put.
			displayBounds.Y -= num / 2f;
			displayBounds.Height += num / 2f;
			break;
		}
		case ElementKind2.const_21:
		case ElementKind2.const_9:
			if (!Spacer.method_0())
			{
				// Inflates by the full method_12 on each side, so a value of 3 widens the
				// rectangle by 6 and heightens it by 6.
				displayBounds.Inflate(spacer.method_12(), spacer.method_12());
			}
			break;
		case ElementKind2.const_22:
			// For kind const_22 the state decides both the renderer in PaintShape and the rule
			// used here, so the State setter marks the cache stale.
			switch (State)
			{
			case ProcessState.Code61:
			case ProcessState.Code62:
			case ProcessState.Code63:
				displayBounds = DrawingHelper.smethod_20(this);
				break;
			case ProcessState.Code32:
				// A method_12 above 1 uses the same DrawingHelper.smethod_15 as kind const_2; 1 or
				// less uses smethod_23.
				if (Spacer.method_12() > 1f)
				{
					displayBounds = DrawingHelper.smethod_15(this);
				}
				else
				{
					displayBounds = DrawingHelper.smethod_23(this);
				}
				break;
			case ProcessState.Code33:
			case ProcessState.Code34:
			case ProcessState.Code35:
			case ProcessState.Code36:
				// Sizes of 1 or less are raised by 2 through the fields, which skips the setters
				// and leaves a lasting change in Bounds; a width of 0.5 becomes 2.5.
				if (Width <= 1f)
				{
					width += 2f;
				}
				if (Height <= 1f)
				{
					height += 2f;
				}
				// Rotation 0 and 180 use the unrotated helper, and any other value, including 360,
				// uses smethod_25.
				if (Rotation > 0 && Rotation != 180)
				{
					displayBounds = DrawingHelper.smethod_25(this);
				}
				else
				{
					displayBounds = DrawingHelper.smethod_24(this);
				}
				break;
			case ProcessState.Code37:
			case ProcessState.Code38:
			case ProcessState.Code39:
			case ProcessState.Code40:
				if (Width <= 1f)
				{
					width += 2f;
				}
				if (Height <= 1f)
				{
					height += 2f;
				}
				if (Rotation > 0 && Rotation != 180)
				{
					displayBounds = DrawingHelper.smethod_25(this);
				}
				else
				{
					displayBounds = DrawingHelper.smethod_26(this);
				}
				break;
			case ProcessState.Code66:
			case ProcessState.Code67:
			case ProcessState.Code68:
				// Grows only right and bottom by method_12, with no inflate on the left or top.
				displayBounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width + spacer.method_12(), Bounds.Height + spacer.method_12());
				break;
			case ProcessState.Code180:
				displayBounds = DrawingHelper.smethod_28(this);
				break;
			case ProcessState.Code136:
				// Adds a fixed 25 to the width on top of method_12, with no inflate.
				displayBounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width + spacer.method_12() + 25f, Bounds.Height + spacer.method_12());
				break;
			default:
				displayBounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width + spacer.method_12(), Bounds.Height + spacer.method_12());
				displayBounds.Inflate(spacer.method_12() / 2f, spacer.method_12() / 2f);
				break;
			}
			break;
		}
		// Cleared only after a branch finishes, so a helper that throws leaves the cache marked
		// stale.
		boundsDirty = false;
	}

	/// <summary>
	/// Shifts the element by the gap between its own corner and the display corner. X=10 with a
	/// display X of 8 gives a shift of 2, so X becomes 12 and the display X becomes 10. Afterwards
	/// the display rectangle starts where the element used to start. The cached displayBounds is
	/// moved by the same amount, so it stays consistent without recomputing. After one shift,
	/// later calls change nothing until X or Y is set again.
	/// </summary>
	private void AlignToDisplayBounds()
	{
		if (aligned)
		{
			return;
		}
		// Reading DisplayBounds recomputes the cache first if it is stale, so the shift is
		// measured against current values.
		float num = X - DisplayBounds.X;
		float num2 = Y - DisplayBounds.Y;
		x = x + num;
		y = y + num2;
		displayBounds.X += num;
		displayBounds.Y += num2;
		aligned = true;
	}

	/// <summary>
	/// Refreshes the cached display rectangle without painting, so callers can read fresh
	/// DisplayBounds-based geometry beforehand.
	/// </summary>
	public void EnsureBounds()
	{
		if (boundsDirty)
		{
			ComputeBounds();
		}
	}

	public ProcessState State
	{
		get
		{
			return state;
		}
		set
		{
			state = value;
			// Marks the cache stale because several const_22 states use their own DrawingHelper
			// rules or size changes in ComputeBounds.
			boundsDirty = true;
		}
	}

	IGraphicsCanvas IGraphicsHolder.Graphics
	{
		get
		{
			return graphics;
		}
		set
		{
			graphics = value;
		}
	}

	/// <summary>
	/// Write-only public route to the same canvas that the explicit IGraphicsHolder.Graphics
	/// property returns.
	/// </summary>
	public IGraphicsCanvas Graphics
	{
		set
		{
			graphics = value;
		}
	}

	void IGraphicsHolder.Release()
	{
		// Paints on the stored canvas with alignment on, so Graphics must be set beforehand, since
		// Paint calls ResetClip on it first.
		if (IsRenderable())
		{
			Paint(((IGraphicsHolder)this).Graphics, true);
		}
	}

	internal bool IsRenderable()
	{
		// Code20 and Code32 are drawn whatever their size; any other state needs a display
		// rectangle with positive width and height. Kind const_1 with width 0 and method_12 of 2
		// has a display width of 0 + 2 + 2 = 4 and is still drawn.
		if (State != ProcessState.Code20 && State != ProcessState.Code32 && (DisplayBounds.Width <= 0f || DisplayBounds.Height <= 0f))
		{
			return false;
		}
		return true;
	}
}

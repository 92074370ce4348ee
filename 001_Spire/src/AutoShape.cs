/*
 * AutoShape holds one shape's formatting objects and flags, built in the constructor from the
 * shared document and owning container and then adjusted by kind in ApplyDefaults. Setting
 * TextKind later does not rerun those defaults. Many members come in pairs: an internal accessor
 * with the concrete type and a public or interface view of the same object. Several numeric
 * setters either ignore out-of-range input or clamp it. A family of read-only flags classifies the
 * shape by TextKind through fixed case lists, and the shape's position in its container's Shapes
 * list supplies its default name and hash code.
 */
using System;
using System.Drawing;

internal class AutoShape : IChartParent
{
	#region  Fields
	private CacheContext document;
	private ShapeFill fillFormat;
	private ChartSeries textFrame;
	private ChartSeries alternateTextFrame;
	private LineFormat outlineFormat;
	private FillFormat2 shadowFormat;
	private LineEndPainter geometryFormat;
	private string name;
	private bool isHidden;
	private IRunCollection transformFormat;
	private bool isLocked;
	private HyperlinkCollection hyperlinks;
	private AxisKind textKind;
	private bool isPinned;
	private bool isGrouped;
	private bool isLockedAspect;
	private bool isTextWrapped = true;
	private LineFormat headArrow;
	private LineFormat arrowFormat;
	private LineFormat tailArrow;
	private ITextShape leftBorder;
	private ITextShape rightBorder;
	private bool isSelected;
	/// <summary>
	/// Starts true and is cleared the first time IsSelected is assigned, even when the value
	/// assigned is false.
	/// </summary>
	private bool isDefaultState = true;
	private int width;
	private int offset;
	private int rotation;
	/// <summary>
	/// Kept within 10..90 by the Opacity setter, which clamps rather than rejects.
	/// </summary>
	private int opacity = 50;
	/// <summary>
	/// Kept within 5..200 by the Scale setter, which leaves the old value on bad input.
	/// </summary>
	private int scale = 75;
	private bool isSnapped;
	private LineFormat lineStyle;
	/// <summary>
	/// Only the upper bound is enforced: MaxLength caps values above 300 at 300.
	/// </summary>
	private int maxLength = 100;
	private bool isFixed;
	private ShapeGroupInfo groupInfo;
	private int zOrder;
	private AxisKind currentToken;
	private SegmentKind animation;
	private ShapeContainer container;
	private IBulletStyle group;
	private int id;
	private int priority;
	internal Size canvasSize = new Size(0, 0);
	private bool isReady;
	#endregion

	#region Constructor

	internal AutoShape(CacheContext document, ShapeContainer container, AxisKind kind)
	{
		// Document and container are stored first because every format object created below
		// receives the document.
		this.document = document;
		this.container = container;
		// TextKind must be set before ApplyDefaults runs, because both of its switches read it.
		this.TextKind = kind;
		this.fillFormat = new ShapeFill(document, this, FormatSlot.Slot12);
		this.outlineFormat = new LineFormat(document, FormatOption.Option8);
		this.shadowFormat = new FillFormat2(document, this, FormatSlot.Slot6);
		this.geometryFormat = new LineEndPainter(document, this);
		this.lineStyle = new LineFormat(document, FormatOption.Option20);
		this.hyperlinks = new HyperlinkCollection(document, this);
		this.transformFormat = new IRunCollection(document, this);
		// Assigned straight to the field, bypassing the Width setter's range check; 150 lies
		// within 0..500 anyway.
		this.width = 150;
		this.headArrow = new LineFormat(document, FormatOption.Option21);
		this.arrowFormat = new LineFormat(document, FormatOption.Option22);
		this.tailArrow = new LineFormat(document, FormatOption.Option23);
		this.leftBorder = new ITextShape(document, this, FormatSlot.Slot14, FormatOption.Option16);
		this.rightBorder = new ITextShape(document, this, FormatSlot.Slot15, FormatOption.Option17);
		// Only the right border's fill is set to black here; the left border keeps whatever its
		// constructor gives it.
		this.rightBorder.Fill.Color = Color.Black;
		// Runs last because it changes outlineFormat, GeometryFormat and transformFormat, which
		// must already exist.
		ApplyDefaults();
	}
	#endregion

	/// <summary>
	/// Two independent switches, so one kind can pick up settings from both. For example, Kind62
	/// gets EndKind Kind5 and IsLocked from the first switch and an outline width of 3 from the
	/// second. Kind60 gets only the outline mode, because it is absent from the second list.
	/// </summary>
	private void ApplyDefaults()
	{
		switch (TextKind)
		{
			case AxisKind.Kind7:
			case AxisKind.Kind8:
			case AxisKind.Kind10:
			case AxisKind.Kind11:
			case AxisKind.Kind15:
			case AxisKind.Kind16:
			case AxisKind.Kind19:
			case AxisKind.Kind20:
				// Goes through the Offset setter; 100 is the top of its accepted range of
				// -100..100, so it is stored.
				Offset = 100;
				break;
			case AxisKind.Kind37:
			case AxisKind.Kind38:
			case AxisKind.Kind39:
			case AxisKind.Kind57:
			case AxisKind.Kind64:
				GeometryFormat.EndKind = BulletType.Kind5;
				break;
			case AxisKind.Kind46:
			case AxisKind.Kind49:
				// This is the only place group is created, so Group returns null for every other
				// kind. The new group shares this shape's transformFormat instance.
				group = new IBulletStyle(document);
				group.Transform = transformFormat;
				IsSnapped = true;
				break;
			case AxisKind.Kind60:
				outlineFormat.Mode = BrushKind.Kind0;
				break;
			case AxisKind.Kind61:
				IsLocked = true;
				break;
			case AxisKind.Kind62:
				GeometryFormat.EndKind = BulletType.Kind5;
				IsLocked = true;
				break;
		}

		switch (TextKind)
		{
			case AxisKind.Kind37:
			case AxisKind.Kind38:
			case AxisKind.Kind39:
			case AxisKind.Kind40:
			case AxisKind.Kind41:
			case AxisKind.Kind42:
			case AxisKind.Kind57:
			case AxisKind.Kind58:
			case AxisKind.Kind61:
			case AxisKind.Kind62:
			case AxisKind.Kind63:
			case AxisKind.Kind64:
				outlineFormat.Width.Value = 3d;
				break;
		}
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
			return false;
		if (!(obj is AutoShape))
			return false;
		AutoShape other = (AutoShape)obj;
		// Only the same instance passes this check, so any other AutoShape, even one in the same
		// container, yields false.
		if ((object)this != obj)
			return false;
		return (object)container == (object)other.container;
	}

	public override int GetHashCode()
	{
		// Depends on the shape's current list position. For example, index 2 gives 3 plus the
		// container's hash. A shape missing from Shapes has index -1, which gives 0 plus the hash.
		// The hash therefore changes if the shape moves within the list.
		return (GetIndex + 1).GetHashCode() + container.GetHashCode();
	}

	internal CacheContext Document
	{
		get { return document; }
		set { document = value; }
	}

	internal ShapeFill FillFormat
	{
		get { return fillFormat; }
	}

	IShape2 IChartParent.FillFormat
	{
		get { return fillFormat; }
	}

	internal IBulletStyle Group
	{
		get { return group; }
	}

	IShapeGroup IChartParent.Group
	{
		get { return group; }
	}

	internal ChartSeries TextFrame
	{
		get
		{
			// Created lazily on first access and reused afterwards.
			if (textFrame == null)
			{
				textFrame = new ChartSeries(document, this);
			}
			return textFrame;
		}
	}

	public IChartSeries TextBody
	{
		get { return TextFrame; }
	}

	internal ChartSeries AlternateTextFrame
	{
		get
		{
			if (alternateTextFrame == null)
			{
				alternateTextFrame = new ChartSeries(document, this);
			}
			// Reset on every read, so a visibility a caller sets on this frame does not survive
			// the next access through this property.
			alternateTextFrame.IsVisible = false;
			return alternateTextFrame;
		}
	}

	public IChartSeries AlternateTextBody
	{
		get { return AlternateTextFrame; }
	}

	internal LineFormat OutlineFormat
	{
		get { return outlineFormat; }
	}

	ILineFormat IChartParent.OutlineFormat
	{
		get { return outlineFormat; }
	}

	internal FillFormat2 ShadowFormat
	{
		get { return shadowFormat; }
	}

	public IFillBrush ShadowFormatView
	{
		get { return shadowFormat; }
	}

	internal LineEndPainter GeometryFormat
	{
		get { return geometryFormat; }
	}

	public IGeometryFormat GeometryFormatView
	{
		get { return geometryFormat; }
	}

	public string ShapeName
	{
		get
		{
			// The default name is the 1-based list position: a shape at index 2 is named "3", and
			// a shape not found in Shapes is named "0". Assigning null restores this default.
			if (name == null)
				return "" + (GetIndex + 1);
			return name;
		}
		set { name = value; }
	}

	internal string GetDisplayName()
	{
		return ShapeName;
	}

	public bool IsHidden
	{
		get { return isHidden; }
		set { isHidden = value; }
	}

	internal IRunCollection TransformFormat
	{
		get { return transformFormat; }
	}

	public ITransform TransformFormatView
	{
		get { return transformFormat; }
	}

	public bool IsLocked
	{
		get { return isLocked; }
		set { isLocked = value; }
	}

	internal HyperlinkCollection Hyperlinks
	{
		get { return hyperlinks; }
	}

	public IHyperlinkCollection HyperlinksView
	{
		get { return hyperlinks; }
	}

	public AxisKind TextKind
	{
		get { return textKind; }
		set { textKind = value; }
	}

	public SegmentKind Animation
	{
		get { return animation; }
		set { animation = value; }
	}

	public bool IsSelected
	{
		get { return isSelected; }
		set
		{
			isSelected = value;
			// Records that selection was explicitly assigned; IsDefaultState reports this.
			isDefaultState = false;
		}
	}

	internal bool IsDefaultState
	{
		get { return isDefaultState; }
	}

	public int Width
	{
		get { return width; }
		set
		{
			// Out-of-range input is silently ignored and the previous width is kept; for example,
			// 600 leaves 150.
			if (value < 0 || value > 500)
				return;
			width = value;
		}
	}

	public int Offset
	{
		get { return offset; }
		set
		{
			// Values outside -100..100 are ignored rather than clamped.
			if (value < -100 || value > 100)
				return;
			offset = value;
		}
	}

	public bool IsPinned
	{
		get { return isPinned; }
		set { isPinned = value; }
	}

	public bool IsGrouped
	{
		get { return isGrouped; }
		set { isGrouped = value; }
	}

	public bool IsLockedAspect
	{
		get { return isLockedAspect; }
		set { isLockedAspect = value; }
	}

	internal LineFormat ArrowFormat
	{
		get { return arrowFormat; }
	}

	public ILineFormat ArrowFormatView
	{
		get { return arrowFormat; }
	}

	internal LineFormat TailArrow
	{
		get { return tailArrow; }
	}

	public ILineFormat TailArrowView
	{
		get { return tailArrow; }
	}

	public bool IsTextWrapped
	{
		get { return isTextWrapped; }
		set { isTextWrapped = value; }
	}

	internal LineFormat HeadArrow
	{
		get { return headArrow; }
	}

	public ILineFormat HeadArrowView
	{
		get { return headArrow; }
	}

	internal ITextShape LeftBorder
	{
		get { return leftBorder; }
	}

	public IBorderFormat LeftBorderView
	{
		get { return leftBorder; }
	}

	internal ITextShape RightBorder
	{
		get { return rightBorder; }
	}

	public IBorderFormat RightBorderView
	{
		get { return rightBorder; }
	}

	public int Rotation
	{
		get { return rotation; }
		// C# remainder keeps the sign of the dividend: 370 becomes 10, -30 stays -30 and -370
		// becomes -10. Stored values therefore lie in -359..359.
		set { rotation = value % 360; }
	}

	public int Opacity
	{
		get { return opacity; }
		set
		{
			// Clamps instead of rejecting: 5 is stored as 10 and 95 as 90.
			if (value < 10)
			{
				opacity = 10;
				return;
			}
			if (value > 90)
			{
				opacity = 90;
				return;
			}
			opacity = value;
		}
	}

	public int Scale
	{
		get { return scale; }
		set
		{
			// Unlike Opacity, out-of-range input here is dropped and the old scale kept.
			if (value < 5 || value > 200)
				return;
			scale = value;
		}
	}

	public bool IsSnapped
	{
		get { return isSnapped; }
		set { isSnapped = value; }
	}

	internal LineFormat LineStyle
	{
		get { return lineStyle; }
	}

	public ILineFormat LineStyleView
	{
		get { return lineStyle; }
	}

	public int MaxLength
	{
		get { return maxLength; }
		set
		{
			// Values above 300 are clamped to 300; values of 300 or less, including negatives, are
			// stored unchanged.
			if (value > 300)
			{
				maxLength = 300;
				return;
			}
			maxLength = value;
		}
	}

	public bool IsFixed
	{
		get { return isFixed; }
		set { isFixed = value; }
	}

	public ShapeGroupInfo GroupInfo
	{
		get { return groupInfo; }
		set { groupInfo = value; }
	}

	public int ZOrder
	{
		get { return zOrder; }
		set { zOrder = value; }
	}

	public void Translate(params double[] values)
	{
		// Forwards all arguments, in order, to the shared transform object.
		TransformFormat.Transform(values);
	}

	public void Resize(params double[] values)
	{
		TransformFormat.Resize(values);
	}

	public void Rotate(params double[] values)
	{
		transformFormat.Transform(values);
	}

	internal SeriesKind Visibility
	{
		get
		{
			// Maps the IsHidden flag onto a two-valued SeriesKind.
			if (IsHidden)
				return SeriesKind.Unspecified2;
			return SeriesKind.Unspecified;
		}
		set
		{
			// Only Unspecified2 hides the shape; any other value makes it visible.
			if (value == SeriesKind.Unspecified2)
			{
				IsHidden = true;
				return;
			}
			IsHidden = false;
		}
	}

	internal AxisKind CurrentToken
	{
		get { return currentToken; }
		set { currentToken = value; }
	}

	internal bool ContainsToken(AxisKind[] kinds)
	{
		// Linear scan against TextKind. An empty array returns false, and a null array throws when
		// foreach starts.
		foreach (AxisKind kind in kinds)
		{
			if (TextKind == kind)
				return true;
		}
		return false;
	}

	internal bool MatchesCurrentToken(AxisKind[] kinds)
	{
		// Same scan, but against currentToken, which is set independently of TextKind.
		foreach (AxisKind kind in kinds)
		{
			if (currentToken == kind)
				return true;
		}
		return false;
	}

	internal ShapeContainer Container
	{
		get { return container; }
		set { container = value; }
	}

	internal int GetIndex
	{
		// Linear search on each call; it returns -1 when the shape is not in its container's list.
		// ShapeName and GetHashCode both depend on it.
		get { return container.Shapes.IndexOf(this); }
	}

	public int Id
	{
		get { return id; }
		set { id = value; }
	}

	internal bool IsSymbolStart
	{
		get
		{
			// These are the same kinds that get an outline width of 3 in ApplyDefaults, plus
			// Kind60.
			switch (TextKind)
			{
				case AxisKind.Kind37:
				case AxisKind.Kind38:
				case AxisKind.Kind39:
				case AxisKind.Kind40:
				case AxisKind.Kind41:
				case AxisKind.Kind42:
				case AxisKind.Kind57:
				case AxisKind.Kind58:
				case AxisKind.Kind60:
				case AxisKind.Kind61:
				case AxisKind.Kind62:
				case AxisKind.Kind63:
				case AxisKind.Kind64:
					return true;
				default:
					return false;
			}
		}
	}

	internal bool IsWordToken
	{
		get
		{
			switch (TextKind)
			{
				case AxisKind.Kind37:
				case AxisKind.Kind38:
				case AxisKind.Kind39:
				case AxisKind.Kind40:
				case AxisKind.Kind41:
				case AxisKind.Kind42:
				case AxisKind.Kind57:
				case AxisKind.Kind58:
				case AxisKind.Kind60:
				case AxisKind.Kind61:
				case AxisKind.Kind62:
				case AxisKind.Kind63:
				case AxisKind.Kind64:
					// Uses the same kind list as IsSymbolStart, but the result also depends on
					// whether the outline is visible.
					return OutlineFormat.IsVisible;
				default:
					return false;
			}
		}
	}

	internal bool IsLiteralEnd
	{
		get { return TextKind == AxisKind.Kind14; }
	}

	internal bool IsIdentifierPart
	{
		get
		{
			switch (TextKind)
			{
				case AxisKind.Kind1:
				case AxisKind.Kind4:
				case AxisKind.Kind7:
				case AxisKind.Kind10:
				case AxisKind.Kind15:
				case AxisKind.Kind19:
				case AxisKind.Kind22:
				case AxisKind.Kind25:
				case AxisKind.Kind29:
				case AxisKind.Kind32:
				case AxisKind.Kind38:
				case AxisKind.Kind41:
				case AxisKind.Kind51:
				case AxisKind.Kind54:
					return true;
				default:
					return false;
			}
		}
	}

	internal bool IsDotToken
	{
		get
		{
			AxisKind kind = TextKind;
			// A subset of the IsIdentifierPart kinds.
			return kind == AxisKind.Kind1 || kind == AxisKind.Kind4;
		}
	}

	internal bool IsKeywordStart
	{
		get
		{
			switch (TextKind)
			{
				case AxisKind.Kind2:
				case AxisKind.Kind5:
				case AxisKind.Kind8:
				case AxisKind.Kind11:
				case AxisKind.Kind16:
				case AxisKind.Kind20:
				case AxisKind.Kind23:
				case AxisKind.Kind26:
				case AxisKind.Kind30:
				case AxisKind.Kind33:
				case AxisKind.Kind39:
				case AxisKind.Kind42:
				case AxisKind.Kind52:
				case AxisKind.Kind55:
					return true;
				default:
					return false;
			}
		}
	}

	internal bool IsSignToken
	{
		get
		{
			AxisKind kind = TextKind;
			// A subset of the IsKeywordStart kinds.
			return kind == AxisKind.Kind2 || kind == AxisKind.Kind5;
		}
	}

	internal bool IsSeparator
	{
		get
		{
			switch (TextKind)
			{
				case AxisKind.Kind35:
				case AxisKind.Kind36:
				case AxisKind.Kind44:
				case AxisKind.Kind45:
				case AxisKind.Kind46:
				case AxisKind.Kind47:
				case AxisKind.Kind48:
				case AxisKind.Kind49:
					return true;
				default:
					return false;
			}
		}
	}

	internal bool IsDigitToken
	{
		get
		{
			switch (TextKind)
			{
				case AxisKind.Kind57:
				case AxisKind.Kind58:
				case AxisKind.Kind59:
					return true;
				default:
					return false;
			}
		}
	}

	internal bool IsParenToken
	{
		get
		{
			switch (TextKind)
			{
				// Both kinds also count as whitespace in IsWhitespace.
				case AxisKind.Kind12:
				case AxisKind.Kind13:
					return true;
				default:
					return false;
			}
		}
	}

	internal bool IsWhitespace
	{
		get
		{
			switch (TextKind)
			{
				case AxisKind.Kind12:
				case AxisKind.Kind13:
				case AxisKind.Kind60:
				case AxisKind.Kind61:
				case AxisKind.Kind62:
				case AxisKind.Kind63:
				case AxisKind.Kind64:
					return true;
				default:
					return false;
			}
		}
	}

	internal bool HasAnyMatch
	{
		get
		{
			// Each item is cast to IBulletStyle by foreach, so an item of another type throws. The
			// loop stops at the first item whose Shape is a symbol start; an empty collection
			// yields false.
			foreach (IBulletStyle item in TransformFormat)
			{
				if (item.Shape.IsSymbolStart)
					return true;
			}
			return false;
		}
	}

	public int Priority
	{
		get { return priority; }
		set { priority = value; }
	}

	public bool IsReady
	{
		get { return isReady; }
		set { isReady = value; }
	}
}

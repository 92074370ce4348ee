/// <summary>
/// Holds the geometry and formatting state of one chart layout element owned by a ChartModel2. That
/// state is position and size, margins, content bounds and a byte of flag bits, plus a border,
/// annotation, text surface and shadow that are created only when first needed. The public position
/// and size setters clear layoutValid, mark sizeDirty and clear the matching fixed flags, while the
/// internal Set/Get pairs touch only the raw field. The surface is built on first use, either from
/// the workbook record at sourceIndex or from the owner's selection-state surface. CopyFrom and
/// SameAs walk largely the same field set, so the two are kept in step.
/// </summary>
internal class LayoutNode
{
	internal Theme Theme;

	/// <summary>
	/// Bit field behind the Is/Set pairs: 1 enabled (also visible), 2 expanded (also selected), 4
	/// collapsed, 8 fixed, 16 locked. Setting any bit except 8 also sets stylesChanged. Clearing
	/// uses the complement mask, e.g. 239 keeps every bit but 16.
	/// </summary>
	private byte flags;

	private bool sizeDirty;

	private bool offsetsDirty;

	private bool boundsSet;

	private int marginLeft;

	private int marginTop;

	private int marginRight;

	private int marginBottom;

	private int contentLeft;

	private int contentTop;

	private int contentRight;

	private int contentBottom;

	private int left;

	private int top;

	private int width;

	private int height;

	private CellMode cellMode;

	private ChartModel2 owner;

	private FillFormat2 border;

	private Annotation annotation;

	protected FontRecord surface;

	protected LabelPosition alignment;

	private bool stylesChanged;

	internal bool autoSize;

	private bool layoutLocked;

	private Margins2 margins;

	private EffectFormat shadow;

	protected internal bool leftFixed = true;

	protected internal bool topFixed = true;

	/// <summary>
	/// -1 means no workbook source; any other value is passed to the workbook's method_105 and to
	/// FindConnectorById when the surface is built.
	/// </summary>
	protected int sourceIndex = -1;

	protected bool hasSurface = true;

	protected internal bool widthFixed = true;

	/// <summary>
	/// Starts true; cleared by Invalidate, SetBorder, SetAnnotation, the public geometry setters
	/// and a changing AutoSize.
	/// </summary>
	private bool layoutValid = true;

	/// <summary>
	/// The state argument is ignored; the call only marks the layout as needing recomputation.
	/// </summary>
	internal void Invalidate(object state)
	{
		this.layoutValid = false;
	}

	public bool IsLocked()
	{
		return (byte)(this.flags & 16) != 0;
	}

	public void SetLocked(bool value)
	{
		if (value)
		{
			this.flags |= 16;
			this.stylesChanged = true;
			return;
		}
		this.flags = (byte)(this.flags & 239);
	}

	/// <summary>
	/// Visible and Selected are public aliases over bits 1 and 2 of flags.
	/// </summary>
	public bool IsVisible()
	{
		return this.IsEnabled();
	}

	public void SetVisible(bool value)
	{
		this.SetEnabled(value);
	}

	public bool IsSelected()
	{
		return this.IsExpanded();
	}

	public void SetSelected(bool value)
	{
		this.SetExpanded(value);
	}

	internal bool IsEnabled()
	{
		return (byte)(this.flags & 1) != 0;
	}

	internal void SetEnabled(bool value)
	{
		if (value)
		{
			this.flags |= 1;
			this.stylesChanged = true;
			return;
		}
		this.flags = (byte)(this.flags & 254);
	}

	internal bool IsExpanded()
	{
		return (byte)(this.flags & 2) != 0;
	}

	internal void SetExpanded(bool value)
	{
		if (value)
		{
			this.flags |= 2;
			this.stylesChanged = true;
			return;
		}
		this.flags = (byte)(this.flags & 253);
	}

	internal bool IsCollapsed()
	{
		return (byte)(this.flags & 4) != 0;
	}

	internal void SetCollapsed(bool value)
	{
		if (value)
		{
			this.flags |= 4;
			this.stylesChanged = true;
			return;
		}
		this.flags = (byte)(this.flags & 251);
	}

	internal bool IsFixed()
	{
		return (byte)(this.flags & 8) != 0;
	}

	internal void SetFixed(bool value)
	{
		if (value)
		{
			this.flags |= 8;
			return;
		}
		this.flags = (byte)(this.flags & 247);
	}

	internal ChartModel2 OwnerDocument()
	{
		return this.owner;
	}

	internal LayoutNode(ChartModel2 chart)
	{
		this.owner = chart;
	}

	internal CellMode CellMode()
	{
		return this.cellMode;
	}

	internal void SetCellMode(CellMode value)
	{
		this.cellMode = value;
	}

	/// <summary>
	/// Writes the four geometry fields directly, leaving the fixed flags, sizeDirty and layoutValid
	/// untouched.
	/// </summary>
	internal void ResetDefaultSize()
	{
		this.left = 365;
		this.top = 213;
		this.width = 3270;
		this.height = 3574;
	}

	/// <summary>
	/// Creates the border bound to this node the first time it is read. layoutValid is saved and
	/// restored around the construction, so creating the border on read leaves validity as it was,
	/// whereas SetBorder always invalidates. ElementState nodes get a border with theme use turned
	/// off.
	/// </summary>
	public FillFormat2 GetOrCreateBorder()
	{
		if (this.border == null)
		{
			bool wasValid = this.layoutValid;
			this.border = new FillFormat2(this.owner, this);
			if (this is ElementState)
			{
				this.border.SetUseTheme(false);
			}
			this.layoutValid = wasValid;
		}
		return this.border;
	}

	internal FillFormat2 Border()
	{
		return this.border;
	}

	internal void SetBorder(FillFormat2 value)
	{
		this.border = value;
		if (value != null)
		{
			value.SetTag(this);
		}
		this.layoutValid = false;
	}

	/// <summary>
	/// Follows the same create-on-first-read pattern as GetOrCreateBorder; for ElementState nodes
	/// the new annotation gets ElementVisibility.const_2.
	/// </summary>
	public Annotation GetOrCreateAnnotation()
	{
		if (this.annotation == null)
		{
			bool wasValid = this.layoutValid;
			this.annotation = new Annotation(this.owner, this);
			if (this is ElementState)
			{
				this.annotation.method_9(ElementVisibility.const_2);
			}
			this.layoutValid = wasValid;
		}
		return this.annotation;
	}

	internal Annotation Annotation()
	{
		return this.annotation;
	}

	internal void SetAnnotation(Annotation value)
	{
		this.annotation = value;
		if (value != null)
		{
			value.object_0 = this;
		}
		this.layoutValid = false;
	}

	public virtual FontRecord Surface()
	{
		return this.BuildSurface();
	}

	/// <summary>
	/// Builds the surface once and caches it. With a source index, the workbook record at that
	/// index is copied in, and a connector label found under the same id is cloned onto it. Without
	/// one, a ChartTitle2 under the workbook's method_80 condition is laid out by ApplyTitleLayout
	/// and returned at once, skipping the label step. Any other node takes the selection state's
	/// surface as its base and gets a fresh DataLabel4 when HasSurface is true.
	/// </summary>
	public virtual FontRecord BuildSurface()
	{
		if (this.surface == null)
		{
			this.surface = new FontRecord(this.owner.get_Workbook(), null, true);
			this.surface.method_44(10.0);
			FontRecord baseFont = null;
			if (this.sourceIndex != -1)
			{
				baseFont = this.OwnerDocument().get_Workbook().method_105(this.sourceIndex);
				this.surface.method_55(baseFont);
				this.surface.class2360_0.method_6(true);
				DataLabel4 source = this.OwnerDocument().FindConnectorById(this.sourceIndex);
				if (source != null)
				{
					DataLabel4 copy = new DataLabel4(source.class2010_0, 0, false);
					copy.method_1(source);
					this.surface.method_6(copy);
				}
			}
			else
			{
				if (this.owner.get_Workbook().method_34().method_80() && this is ChartTitle2)
				{
					ChartTitle2.ApplyTitleLayout(this.owner, this.surface, ((ChartTitle2)this).chartSource == null);
					return this.surface;
				}
				baseFont = this.owner.get_SelectionState().BuildSurface();
				this.surface.method_55(baseFont);
				if (this.HasSurface())
				{
					this.surface.method_6(new DataLabel4(this.OwnerDocument(), 10, true));
				}
			}
			return this.surface;
		}
		return this.surface;
	}

	/// <summary>
	/// Returns the surface without building it: the cached one, else the workbook record at
	/// sourceIndex, else null. SameAs uses this so that comparing nodes does not create surfaces.
	/// </summary>
	internal FontRecord ExistingSurface()
	{
		if (this.surface == null && this.sourceIndex != -1)
		{
			return this.owner.get_Workbook().method_105(this.sourceIndex);
		}
		return this.surface;
	}

	internal int SourceIndex()
	{
		return this.sourceIndex;
	}

	internal void SourceIndex(int value)
	{
		this.sourceIndex = value;
	}

	public virtual bool HasSurface()
	{
		return this.hasSurface;
	}

	/// <summary>
	/// Does nothing when the value is unchanged. Turning it on attaches a new label only if a
	/// surface already exists; turning it off calls BuildSurface, so the surface may be created
	/// just to clear its label.
	/// </summary>
	public virtual void HasSurface(bool value)
	{
		if (this.hasSurface == value)
		{
			return;
		}
		if (value)
		{
			if (this.surface != null)
			{
				DataLabel4 label = new DataLabel4(this.owner, this.surface.method_42(), true);
				this.surface.method_6(label);
			}
		}
		else
		{
			this.BuildSurface().method_6(null);
		}
		this.hasSurface = value;
	}

	/// <summary>
	/// Unlike HasSurface(bool), stores the flag even when no surface exists yet; in that case the
	/// given label is not kept anywhere.
	/// </summary>
	internal void SetSurfaceFill(bool value, DataLabel4 label)
	{
		this.hasSurface = value;
		if (value)
		{
			if (this.surface != null)
			{
				this.surface.method_6(label);
				return;
			}
		}
		else if (this.surface != null)
		{
			this.surface.method_6(null);
		}
	}

	/// <summary>
	/// Alignment, Alignment2 and ApplyAlignment all read or write the same alignment field.
	/// </summary>
	public LabelPosition Alignment()
	{
		return this.alignment;
	}

	public void Alignment(LabelPosition value)
	{
		this.alignment = value;
	}

	public LabelPosition Alignment2()
	{
		return this.alignment;
	}

	public void Alignment2(LabelPosition value)
	{
		this.alignment = value;
	}

	internal void ApplyAlignment(LabelPosition value)
	{
		this.alignment = value;
	}

	internal bool HasAnyFixed()
	{
		return this.leftFixed || this.topFixed;
	}

	internal bool IsLeftFixed()
	{
		return this.leftFixed;
	}

	internal void IsLeftFixed(bool value)
	{
		this.leftFixed = value;
	}

	internal bool IsTopFixed()
	{
		return this.topFixed;
	}

	internal void IsTopFixed(bool value)
	{
		this.topFixed = value;
	}

	internal bool IsWidthFixed()
	{
		return this.widthFixed;
	}

	/// <summary>
	/// Only clearing the flag invalidates the layout; setting it leaves layoutValid as it is.
	/// </summary>
	internal void IsWidthFixed(bool value)
	{
		this.widthFixed = value;
		if (!value)
		{
			this.SetLayoutValid(false);
		}
	}

	public bool IsWidthFixed2()
	{
		return this.widthFixed;
	}

	public void IsWidthFixed2(bool value)
	{
		this.IsWidthFixed(value);
	}

	public virtual int Left()
	{
		return this.left;
	}

	/// <summary>
	/// Public setters invalidate the layout, mark sizeDirty and clear the fixed flag. Left and Top
	/// also set stylesChanged; Width and Height do not.
	/// </summary>
	public virtual void Left(int value)
	{
		this.left = value;
		this.SetLayoutValid(false);
		this.leftFixed = false;
		this.stylesChanged = true;
		this.sizeDirty = true;
	}

	internal void SetLeft(int value)
	{
		this.left = value;
	}

	internal int GetLeft()
	{
		return this.left;
	}

	public virtual int Top()
	{
		return this.top;
	}

	/// <summary>
	/// Clears leftFixed as well as topFixed, so after any Top call HasAnyFixed returns false.
	/// </summary>
	public virtual void Top(int value)
	{
		this.top = value;
		this.SetLayoutValid(false);
		this.topFixed = false;
		this.leftFixed = false;
		this.stylesChanged = true;
		this.sizeDirty = true;
	}

	internal void SetTop(int value)
	{
		this.top = value;
	}

	internal int GetTop()
	{
		return this.top;
	}

	public bool StylesChanged()
	{
		return this.stylesChanged;
	}

	internal void SetStylesChanged(bool value)
	{
		this.stylesChanged = value;
	}

	public virtual int Width()
	{
		return this.width;
	}

	public virtual void Width(int value)
	{
		this.width = value;
		this.SetLayoutValid(false);
		this.widthFixed = false;
		this.sizeDirty = true;
	}

	internal int GetWidth()
	{
		return this.width;
	}

	internal void SetWidth(int value)
	{
		this.width = value;
	}

	public virtual int Height()
	{
		return this.height;
	}

	/// <summary>
	/// Clears widthFixed, the same flag the Width setter clears; no separate height flag exists.
	/// </summary>
	public virtual void Height(int value)
	{
		this.height = value;
		this.SetLayoutValid(false);
		this.widthFixed = false;
		this.sizeDirty = true;
	}

	internal void SetHeight(int value)
	{
		this.height = value;
	}

	internal int GetHeight()
	{
		return this.height;
	}

	/// <summary>
	/// Parameters come in left, top, height, width order, with height before width; no flag or
	/// dirty marker is touched.
	/// </summary>
	internal void SetBounds(int leftValue, int topValue, int heightValue, int widthValue)
	{
		this.left = leftValue;
		this.top = topValue;
		this.height = heightValue;
		this.width = widthValue;
	}

	public bool AutoSize()
	{
		return this.autoSize;
	}

	/// <summary>
	/// Invalidates only when the value actually changes.
	/// </summary>
	public void AutoSize(bool value)
	{
		if (this.autoSize != value)
		{
			this.SetLayoutValid(false);
		}
		this.autoSize = value;
	}

	internal bool IsLayoutValid()
	{
		return this.layoutValid;
	}

	internal bool IsLayoutLocked()
	{
		return this.layoutLocked;
	}

	internal void SetLayoutLocked(bool value)
	{
		this.layoutLocked = value;
	}

	internal void SetLayoutValid(bool value)
	{
		this.layoutValid = value;
	}

	/// <summary>
	/// Deep-copies other into this node while keeping this node's owner. layoutValid is copied
	/// first, so GetOrCreateAnnotation and GetOrCreateBorder, which restore it around creation,
	/// leave the copied value in place.
	/// </summary>
	internal void CopyFrom(LayoutNode other)
	{
		this.layoutValid = other.layoutValid;
		if (other.annotation != null)
		{
			// Nulling first forces a new annotation bound to this node instead of reusing the
			// current one or sharing other's.
			this.annotation = null;
			this.GetOrCreateAnnotation().method_18(other.annotation);
		}
		else
		{
			this.annotation = null;
		}
		if (other.border != null)
		{
			this.border = null;
			this.GetOrCreateBorder().CopyFrom(other.border);
		}
		else
		{
			this.border = null;
		}
		this.hasSurface = other.hasSurface;
		this.alignment = other.alignment;
		// The copy never keeps a source index; it gets its own surface with other's surface copied
		// in. Calling other.BuildSurface builds other's surface if other had only a source index.
		this.sourceIndex = -1;
		if (other.surface != null || other.sourceIndex != -1)
		{
			this.surface = new FontRecord(this.owner.get_Workbook(), null, true);
			this.surface.method_55(other.BuildSurface());
			// The label is cloned only when other's surface has one and other.hasSurface is true.
			if (other.BuildSurface().method_5() != null && other.hasSurface)
			{
				DataLabel4 source = (DataLabel4)other.BuildSurface().method_5();
				DataLabel4 copy = new DataLabel4(this.owner, 0, false);
				copy.method_1(source);
				this.surface.method_6(copy);
			}
		}
		// Theme, cellMode, layoutLocked and stylesChanged are not copied.
		this.width = other.width;
		this.height = other.height;
		this.left = other.left;
		this.top = other.top;
		this.leftFixed = other.leftFixed;
		this.topFixed = other.topFixed;
		this.widthFixed = other.widthFixed;
		this.autoSize = other.autoSize;
		this.flags = other.flags;
		this.contentLeft = other.contentLeft;
		this.contentTop = other.contentTop;
		this.contentRight = other.contentRight;
		this.contentBottom = other.contentBottom;
		this.boundsSet = other.boundsSet;
		this.marginLeft = other.marginLeft;
		this.marginTop = other.marginTop;
		this.marginRight = other.marginRight;
		this.marginBottom = other.marginBottom;
		this.offsetsDirty = other.offsetsDirty;
		this.sizeDirty = other.sizeDirty;
		// When other has no margins or no shadow, this node keeps whatever it already had.
		if (other.margins != null)
		{
			this.margins = new Margins2();
			this.margins.int_0 = other.margins.int_0;
			this.margins.int_1 = other.margins.int_1;
			this.margins.int_2 = other.margins.int_2;
			this.margins.int_3 = other.margins.int_3;
		}
		if (other.shadow != null)
		{
			this.shadow = new EffectFormat(this.owner, this, EffectType.const_11);
			this.shadow.method_11(other.shadow);
		}
	}

	/// <summary>
	/// Compares the scalar fields CopyFrom copies, the margins by their four values, and the
	/// surfaces through smethod_13 on ExistingSurface. Annotation, border and shadow are not
	/// compared.
	/// </summary>
	internal bool SameAs(LayoutNode other)
	{
		if (this.layoutValid != other.layoutValid)
		{
			return false;
		}
		if (this.hasSurface != other.hasSurface)
		{
			return false;
		}
		if (this.alignment != other.alignment)
		{
			return false;
		}
		if (this.width != other.width)
		{
			return false;
		}
		if (this.height != other.height)
		{
			return false;
		}
		if (this.left != other.left)
		{
			return false;
		}
		if (this.top != other.top)
		{
			return false;
		}
		if (this.leftFixed != other.leftFixed)
		{
			return false;
		}
		if (this.topFixed != other.topFixed)
		{
			return false;
		}
		if (this.widthFixed != other.widthFixed)
		{
			return false;
		}
		if (this.autoSize != other.autoSize)
		{
			return false;
		}
		if (this.flags != other.flags)
		{
			return false;
		}
		if (this.contentLeft != other.contentLeft)
		{
			return false;
		}
		if (this.contentTop != other.contentTop)
		{
			return false;
		}
		if (this.contentRight != other.contentRight)
		{
			return false;
		}
		if (this.contentBottom != other.contentBottom)
		{
			return false;
		}
		if (this.boundsSet != other.boundsSet)
		{
			return false;
		}
		if (this.marginLeft != other.marginLeft)
		{
			return false;
		}
		if (this.marginTop != other.marginTop)
		{
			return false;
		}
		if (this.marginRight != other.marginRight)
		{
			return false;
		}
		if (this.marginBottom != other.marginBottom)
		{
			return false;
		}
		if (this.offsetsDirty != other.offsetsDirty)
		{
			return false;
		}
		if (this.sizeDirty != other.sizeDirty)
		{
			return false;
		}
		// Two null margins count as equal; exactly one null counts as different.
		if (this.margins != null && other.margins != null)
		{
			if (this.margins.int_0 != other.margins.int_0 || this.margins.int_1 != other.margins.int_1 || this.margins.int_2 != other.margins.int_2 || this.margins.int_3 != other.margins.int_3)
			{
				return false;
			}
		}
		else if (this.margins != null || other.margins != null)
		{
			return false;
		}
		if (!ChartXmlWriterBase.smethod_13(this.ExistingSurface(), other.ExistingSurface()))
		{
			return false;
		}
		return true;
	}

	internal Margins2 Margins()
	{
		return this.margins;
	}

	internal void SetMargins(Margins2 value)
	{
		this.margins = value;
	}

	/// <summary>
	/// Creates the shadow on first read without saving layoutValid, unlike the border and
	/// annotation getters.
	/// </summary>
	public EffectFormat Shadow()
	{
		if (this.shadow == null)
		{
			this.shadow = new EffectFormat(this.owner, this, EffectType.const_11);
		}
		return this.shadow;
	}

	internal bool IsSizeDirty()
	{
		return this.sizeDirty;
	}

	public bool BoundsSet()
	{
		return this.boundsSet;
	}

	public int ContentLeft()
	{
		return this.contentLeft;
	}

	public int ContentTop()
	{
		return this.contentTop;
	}

	public int ContentRight()
	{
		return this.contentRight;
	}

	public int ContentBottom()
	{
		return this.contentBottom;
	}

	/// <summary>
	/// Recording content bounds also sets boundsSet, and no method here clears it again.
	/// </summary>
	internal void SetContent(int leftValue, int topValue, int rightValue, int bottomValue)
	{
		this.boundsSet = true;
		this.contentLeft = leftValue;
		this.contentTop = topValue;
		this.contentRight = rightValue;
		this.contentBottom = bottomValue;
	}

	internal bool OffsetsDirty()
	{
		return this.offsetsDirty;
	}

	internal int MarginLeft()
	{
		return this.marginLeft;
	}

	/// <summary>
	/// Each single-margin setter marks offsetsDirty; the four-argument SetMargins at the end writes
	/// the values without doing so.
	/// </summary>
	internal void MarginLeft(int value)
	{
		this.offsetsDirty = true;
		this.marginLeft = value;
	}

	internal int MarginTop()
	{
		return this.marginTop;
	}

	internal void MarginTop(int value)
	{
		this.offsetsDirty = true;
		this.marginTop = value;
	}

	internal int MarginRight()
	{
		return this.marginRight;
	}

	internal void MarginRight(int value)
	{
		this.offsetsDirty = true;
		this.marginRight = value;
	}

	internal int MarginBottom()
	{
		return this.marginBottom;
	}

	internal void MarginBottom(int value)
	{
		this.offsetsDirty = true;
		this.marginBottom = value;
	}

	internal void SetMargins(int leftValue, int topValue, int rightValue, int bottomValue)
	{
		this.marginLeft = leftValue;
		this.marginTop = topValue;
		this.marginRight = rightValue;
		this.marginBottom = bottomValue;
	}
}

/*
 * Holds one gradient fill as three parts: a spec with style, variant, colour kind and degree; a
 * content object that is either a Rotation2 (linear fills) or an Offset2 (path fills); and a page
 * of colour stops. The builders (Initialize, InitializeFromBytes, ConfigureGradient, the
 * Set*Gradient pair and ApplyShapeLayout) write content and stops together. The readers recover
 * style, variant and colour kind through Normalize whenever spec is null. Render and the two
 * colour resolvers pick a first and second colour from the stops by style and variant, so builders
 * and readers must agree on stop order for each variant. CopyFrom deep-copies geometry and stops
 * from another element.
 */
using System;
using System.Drawing;

class GradientElement
{
	/// <summary>
	/// Null until a builder runs, and reset to null by ApplyShapeLayout. Normalize then rebuilds it
	/// from content and stops, so code that reads style or variant should go through the Get*
	/// methods and not this field.
	/// </summary>
	private GradientSpec spec;
	/// <summary>
	/// Holds a Rotation2 for the four linear styles or an Offset2 for centre, corner and shape
	/// fills; the type check on this field decides which geometry every reader uses.
	/// </summary>
	internal object content;
	/// <summary>
	/// Extra offsets set only by ApplyShapeLayout's corner cases or by GetOrCreateSecondaryOffset;
	/// null otherwise.
	/// </summary>
	private Offset2 secondaryOffset;
	internal bool isEnabled;
	/// <summary>
	/// Colour stops in position order as added; each page is created with this element as its
	/// owner.
	/// </summary>
	private Page3 stops;
	/// <summary>
	/// Preset selector handed to PageBuilder.BuildPage; Normalize resets it to Default when the
	/// stops match no two-colour pattern.
	/// </summary>
	private ColorIndex2 sizeMode;
	private object owner;
	/// <summary>
	/// Workbook used to turn stop ColorRecords into colours in the resolvers and in Normalize.
	/// </summary>
	internal Workbook2 context;

	/// <summary>
	/// Starts enabled, with Default size mode and a fresh stops page owned by this element; spec
	/// and content stay null until a builder runs.
	/// </summary>
	internal GradientElement(Object A_0, Workbook2 A_1)
	{
		this.owner = A_0;
		this.context = A_1;
		this.stops = new Page3(this);
		this.sizeMode = ColorIndex2.Default;
		this.isEnabled = true;
	}

	/// <summary>
	/// Copies settings from A_0 into this element, but owner and context are kept, so the copy
	/// still resolves colours against its own workbook. Every reference part is rebuilt rather than
	/// shared, so later edits to either element do not reach the other.
	/// </summary>
	internal void CopyFrom(GradientElement A_0)
	{
		this.sizeMode = A_0.sizeMode;
		this.isEnabled = A_0.isEnabled;
		// Any content that is not a Rotation2 is copied as an Offset2.
		if (A_0.content == null)
		{
			this.content = null;
		}
		else if (A_0.content is Rotation2)
		{
			this.content = new Rotation2();
			((Rotation2)this.content).CopyFrom((Rotation2)A_0.content);
		}
		else
		{
			this.content = new Offset2();
			((Offset2)this.content).CopyFrom((Offset2)A_0.content);
		}
		if (A_0.spec == null)
		{
			this.spec = null;
		}
		else
		{
			this.spec = new GradientSpec();
			this.spec.ColorKind = A_0.spec.ColorKind;
			this.spec.Degree = A_0.spec.Degree;
			this.spec.Style = A_0.spec.Style;
			this.spec.Variant = A_0.spec.Variant;
		}
		if (A_0.secondaryOffset == null)
		{
			this.secondaryOffset = null;
		}
		else
		{
			this.secondaryOffset = new Offset2();
			this.secondaryOffset.CopyFrom(A_0.secondaryOffset);
		}
		if (A_0.stops == null)
		{
			this.stops = null;
			return;
		}
		// The new page is created with this element as owner before the stops are copied, so
		// copied stops belong to this element and not to A_0.
		this.stops = new Page3(this);
		this.stops.CopyFrom(A_0.stops);
	}

	public Page3 Stops
	{
		get
		{
			return this.stops;
		}
	}

	/// <summary>
	/// Null content counts as a rotation, which matches GetShapeKind reporting Linear when there is
	/// no content.
	/// </summary>
	internal bool HasRotation()
	{
		if (this.content != null)
		{
			return this.content is Rotation2;
		}
		return true;
	}

	internal Rotation2 GetRotation()
	{
		if (this.content == null)
		{
			return null;
		}
		if (!(this.content is Rotation2))
		{
			return null;
		}
		return (Rotation2)this.content;
	}

	internal Offset2 GetOffset()
	{
		if (this.content == null)
		{
			return null;
		}
		if (!(this.content is Offset2))
		{
			return null;
		}
		return (Offset2)this.content;
	}

	/// <summary>
	/// Creates the secondary offset on first use; GetSecondaryOffset, by contrast, can return null.
	/// </summary>
	internal Offset2 GetOrCreateSecondaryOffset()
	{
		if (this.secondaryOffset == null)
		{
			this.secondaryOffset = new Offset2();
		}
		return this.secondaryOffset;
	}

	internal Offset2 GetSecondaryOffset()
	{
		return this.secondaryOffset;
	}

	/// <summary>
	/// Replaces the geometry with one of four layout kinds. For an unknown kind, spec and
	/// secondaryOffset are still cleared but content is left as it was.
	/// </summary>
	public void ApplyShapeLayout(LayerKind A_0, double A_1, PathOrigin A_2)
	{
		// Clearing spec makes the next style or variant query rebuild it from the new content
		// through Normalize.
		this.spec = null;
		this.secondaryOffset = null;
		switch (A_0)
		{
		case LayerKind.Linear:
		{
			Rotation2 rotation = new Rotation2();
			// A_1 is scaled by AngleScale.Unit and truncated toward zero, so the fractional part
			// of the product is dropped.
			rotation.Angle = (int)(A_1 * (double)AngleScale.Unit);
			this.content = rotation;
			return;
		}
		case LayerKind.Radial:
		case LayerKind.Rectangular:
		{
			Offset2 offset = new Offset2();
			this.content = offset;
			// Radial gets a circular path and Rectangular a rectangular one; both then share the
			// same origin offsets.
			if (A_0 != LayerKind.Rectangular)
			{
				offset.PathKind = FillKind4.Circle;
			}
			else
			{
				offset.PathKind = FillKind4.Rect;
			}
			// Offsets appear to be in thousandths of a percent, with 50000 meaning half of a side.
			// Each corner pairs a primary offset with a secondaryOffset of -100000 on the other
			// two sides; Center sets no secondaryOffset.
			switch (A_2)
			{
			case PathOrigin.TopLeft:
			{
				offset.Top = 50000;
				offset.Left = 50000;
				this.secondaryOffset = new Offset2();
				this.secondaryOffset.Right = -100000;
				this.secondaryOffset.Bottom = -100000;
				return;
			}
			case PathOrigin.TopRight:
			{
				offset.Bottom = 50000;
				offset.Top = 50000;
				this.secondaryOffset = new Offset2();
				this.secondaryOffset.Right = -100000;
				this.secondaryOffset.Left = -100000;
				return;
			}
			case PathOrigin.BottomLeft:
			{
				offset.Right = 50000;
				offset.Left = 50000;
				this.secondaryOffset = new Offset2();
				this.secondaryOffset.Bottom = -100000;
				this.secondaryOffset.Top = -100000;
				return;
			}
			case PathOrigin.BottomRight:
			{
				offset.Right = 50000;
				offset.Bottom = 50000;
				this.secondaryOffset = new Offset2();
				this.secondaryOffset.Top = -100000;
				this.secondaryOffset.Left = -100000;
				return;
			}
			case PathOrigin.Center:
			{
				offset.Top = 50000;
				offset.Right = 50000;
				offset.Bottom = 50000;
				offset.Left = 50000;
				return;
			}
			default:
				return;
			}
		}
		// The Path kind uses the same centred offsets as PathOrigin.Center, but with a Shape path
		// kind.
		case LayerKind.Path:
		{
			Offset2 offset = new Offset2();
			this.content = offset;
			offset.PathKind = FillKind4.Shape;
			offset.Right = 50000;
			offset.Top = 50000;
			offset.Bottom = 50000;
			offset.Left = 50000;
			return;
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Maps the Offset2 path kind back to a layout kind. Rotation content, null content and an
	/// unrecognised path kind all read as Linear.
	/// </summary>
	public LayerKind GetShapeKind()
	{
		if (this.content != null)
		{
			if (this.content is Offset2)
			{
				FillKind4 pathKind = ((Offset2)this.content).PathKind;
				switch (pathKind)
				{
				case FillKind4.Circle:
					return LayerKind.Radial;
				case FillKind4.Rect:
					return LayerKind.Rectangular;
				case FillKind4.Shape:
					return LayerKind.Path;
				}
				return LayerKind.Linear;
			}
		}
		return LayerKind.Linear;
	}

	/// <summary>
	/// Recognises the corner offsets written by Initialize's FromCorner branch. Variant 1 (Right
	/// and Bottom) reads as TopLeft, 2 (Right and Left) as TopRight, 3 (Top and Bottom) as
	/// BottomLeft, and 4 (Top and Left) as BottomRight. An all-50000 offset reads as Center.
	/// </summary>
	public PathOrigin GetPositionKind()
	{
		if (this.content != null)
		{
			if (this.content is Offset2)
			{
				Offset2 offset = (Offset2)this.content;
				FillKind4 pathKind = offset.PathKind;
				switch (pathKind)
				{
				case FillKind4.Circle:
				case FillKind4.Rect:
					// The checks run in order, so an offset with all four sides at 100000 matches
					// this first test and reads as BottomRight.
					if (offset.Top == 100000 && offset.Left == 100000)
					{
						return PathOrigin.BottomRight;
					}
					if (offset.Top == 100000 && offset.Bottom == 100000)
					{
						return PathOrigin.BottomLeft;
					}
					if (offset.Left == 50000 && offset.Bottom == 50000 && offset.Top == 50000 && offset.Right == 50000)
					{
						return PathOrigin.Center;
					}
					if (offset.Right == 100000 && offset.Left == 100000)
					{
						return PathOrigin.TopRight;
					}
					if (offset.Right == 100000 && offset.Bottom == 100000)
					{
						return PathOrigin.TopLeft;
					}
					return PathOrigin.None;
				}
				return PathOrigin.None;
			}
		}
		return PathOrigin.None;
	}

	/// <summary>
	/// Integer division by AngleScale.Unit drops any remainder, so a stored angle that is not an
	/// exact multiple of Unit loses its fraction; with no rotation content it returns 0.
	/// </summary>
	public int GetAngle()
	{
		if (this.content != null)
		{
			if (this.content is Rotation2)
			{
				return ((Rotation2)this.content).Angle / AngleScale.Unit;
			}
		}
		return 0;
	}

	/// <summary>
	/// Has no effect unless the content is a Rotation2; path fills ignore it.
	/// </summary>
	public void SetAngle(int value)
	{
		if (this.content != null)
		{
			if (this.content is Rotation2)
			{
				((Rotation2)this.content).Angle = value * AngleScale.Unit;
			}
		}
	}

	/// <summary>
	/// Sends a start and end colour to the chart series. Normalize runs first, so spec is non-null
	/// below even for an element whose spec was never set.
	/// </summary>
	internal void Render(ChartSeries A_0, Workbook2 A_1)
	{
		this.Normalize(A_1);
		ColorRecord c;
		ColorRecord b;
		// With fewer than two stops there is nothing to pick, so both colours are empty
		// ColorRecord(false) values.
		if (this.stops == null || this.stops.Count < 2)
		{
			c = new ColorRecord(false);
			b = new ColorRecord(false);
		}
		else if (this.spec.Style == StyleKind.FromCorner)
		{
			// Reached only when at least two stops exist.
			c = this.stops.GetStop(0).ColorValue;
			b = this.stops.GetStop(1).ColorValue;
		}
		else
		{
			// Variants 2 and 4 store stops in reverse, so indexes 1 and 0 are swapped to recover
			// the original pair. Example: ConfigureColorGradient variant 2 stores [second, first],
			// so c becomes first and b becomes second, the same result as variant 1's [first,
			// second].
			switch (this.spec.Variant)
			{
			case 1:
			case 3:
				c = this.stops.GetStop(0).ColorValue;
				b = this.stops.GetStop(1).ColorValue;
				break;
			case 2:
			case 4:
				c = this.stops.GetStop(1).ColorValue;
				b = this.stops.GetStop(0).ColorValue;
				break;
			default:
				c = new ColorRecord(false);
				b = new ColorRecord(false);
				break;
			}
		}
		A_0.SetGradient(c, b, this.spec.Style, this.spec.Variant);
	}

	/// <summary>
	/// Uses the same stop selection as Render but converts through ToColor with this element's
	/// context. Returns Color.Empty when there are no stops or the variant is outside 1 to 4.
	/// </summary>
	internal Color ResolveStartColor()
	{
		if (this.stops != null)
		{
			if (this.stops.Count != 0)
			{
				this.Normalize(this.context);
				if (this.spec.Style == StyleKind.FromCorner)
				{
					return this.stops.GetStop(0).ColorValue.ToColor(this.context);
				}
				switch (this.spec.Variant)
				{
				case 1:
				case 3:
					return this.stops.GetStop(0).ColorValue.ToColor(this.context);
				case 2:
				case 4:
					return this.stops.GetStop(1).ColorValue.ToColor(this.context);
				}
				return Color.Empty;
			}
		}
		return Color.Empty;
	}

	/// <summary>
	/// Mirror of ResolveStartColor: each branch takes the other stop index, so start and end swap
	/// consistently for every variant.
	/// </summary>
	internal Color ResolveEndColor()
	{
		if (this.stops != null)
		{
			if (this.stops.Count != 0)
			{
				this.Normalize(this.context);
				if (this.spec.Style == StyleKind.FromCorner)
				{
					return this.stops.GetStop(1).ColorValue.ToColor(this.context);
				}
				switch (this.spec.Variant)
				{
				case 1:
				case 3:
					return this.stops.GetStop(1).ColorValue.ToColor(this.context);
				case 2:
				case 4:
					return this.stops.GetStop(0).ColorValue.ToColor(this.context);
				}
				return Color.Empty;
			}
		}
		return Color.Empty;
	}

	/// <summary>
	/// Reads Degree directly without running Normalize, so it returns 0.0 when spec is null.
	/// </summary>
	internal double GetSweep()
	{
		if (this.spec != null)
		{
			return this.spec.Degree;
		}
		return 0.0;
	}

	/// <summary>
	/// Builds a preset gradient. Style picks the geometry and variant picks the two PageBuilder
	/// flags. The spec is marked Preset and keeps the variant as given, even when no stops are
	/// built for it.
	/// </summary>
	internal void Initialize(ColorIndex2 A_0, StyleKind A_1, int A_2)
	{
		this.sizeMode = A_0;
		this.spec = new GradientSpec();
		this.spec.ColorKind = ColorKind3.Preset;
		this.spec.Style = A_1;
		this.spec.Variant = A_2;
		switch (A_1)
		{
		case StyleKind.DiagonalUp:
		case StyleKind.DiagonalDown:
		case StyleKind.Horizontal:
		case StyleKind.Vertical:
		{
			Rotation2 rotation = new Rotation2();
			this.content = rotation;
			switch (A_1)
			{
			case StyleKind.DiagonalUp:
				rotation.Angle = 315 * AngleScale.Unit;
				break;
			case StyleKind.DiagonalDown:
				rotation.Angle = 45 * AngleScale.Unit;
				break;
			case StyleKind.Horizontal:
				// Horizontal uses this literal raw value, while the diagonals are written as
				// multiples of AngleScale.Unit; Normalize recognises each raw value separately.
				rotation.Angle = 5400000;
				break;
			case StyleKind.Vertical:
				rotation.Angle = 0;
				break;
			}
			rotation.RotateWithShape = true;
			// Variants 1 to 4 map to the flag pairs (false,false), (true,false), (false,true) and
			// (true,true). Any other variant leaves the existing stops page in place.
			switch (A_2)
			{
			case 1:
				this.stops = PageBuilder.BuildPage(this, A_0, false, false);
				return;
			case 2:
				this.stops = PageBuilder.BuildPage(this, A_0, true, false);
				return;
			case 3:
				this.stops = PageBuilder.BuildPage(this, A_0, false, true);
				return;
			case 4:
				this.stops = PageBuilder.BuildPage(this, A_0, true, true);
				return;
			default:
				return;
			}
		}
		case StyleKind.FromCenter:
		{
			// FromCenter passes true as the first flag only for variant 1; every other variant
			// builds the same page with false.
			this.stops = PageBuilder.BuildPage(this, A_0, A_2 == 1, false);
			Offset2 offset = new Offset2();
			offset.PathKind = FillKind4.Rect;
			this.content = offset;
			offset.Right = 50000;
			offset.Top = 50000;
			offset.Bottom = 50000;
			offset.Left = 50000;
			return;
		}
		case StyleKind.FromCorner:
		{
			Offset2 offset = new Offset2();
			offset.PathKind = FillKind4.Rect;
			this.content = offset;
			this.stops = PageBuilder.BuildPage(this, A_0, false, false);
			// The corner offsets here are the patterns that GetPositionKind and Normalize read
			// back as variants 1 to 4.
			switch (A_2)
			{
			case 1:
				offset.Right = 100000;
				offset.Bottom = 100000;
				return;
			case 2:
				offset.Right = 100000;
				offset.Left = 100000;
				return;
			case 3:
				offset.Bottom = 100000;
				offset.Top = 100000;
				return;
			case 4:
				offset.Top = 100000;
				offset.Left = 100000;
				return;
			default:
				return;
			}
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Like Initialize, but the stops come from A_0. The spec is left as Preset, with no variant,
	/// unless the decoded stop count matches the two-colour layout checked below; sizeMode is not
	/// touched.
	/// </summary>
	internal void InitializeFromBytes(byte[] A_0, StyleKind A_1, int A_2)
	{
		this.spec = new GradientSpec();
		this.spec.ColorKind = ColorKind3.Preset;
		this.spec.Style = A_1;
		switch (A_1)
		{
		case StyleKind.DiagonalUp:
		case StyleKind.DiagonalDown:
		case StyleKind.Horizontal:
		case StyleKind.Vertical:
		{
			Rotation2 rotation = new Rotation2();
			this.content = rotation;
			switch (A_1)
			{
			case StyleKind.DiagonalUp:
				rotation.Angle = 315 * AngleScale.Unit;
				break;
			case StyleKind.DiagonalDown:
				rotation.Angle = 45 * AngleScale.Unit;
				break;
			case StyleKind.Horizontal:
				rotation.Angle = 5400000;
				break;
			case StyleKind.Vertical:
				rotation.Angle = 0;
				break;
			}
			rotation.RotateWithShape = true;
			// Two-colour detection expects 2 stops for variants 1 and 2 and 3 stops for variants 3
			// and 4, matching the stop counts that ConfigureColorGradient builds for those
			// variants.
			bool twoColor = false;
			switch (A_2)
			{
			case 1:
				this.stops = PageBuilder.BuildPageFromBytes(this, A_0, false, false);
				twoColor = this.stops.Count == 2;
				break;
			case 2:
				this.stops = PageBuilder.BuildPageFromBytes(this, A_0, true, false);
				twoColor = this.stops.Count == 2;
				break;
			case 3:
				this.stops = PageBuilder.BuildPageFromBytes(this, A_0, false, true);
				twoColor = this.stops.Count == 3;
				break;
			case 4:
				this.stops = PageBuilder.BuildPageFromBytes(this, A_0, true, true);
				twoColor = this.stops.Count == 3;
				break;
			}
			// Variant is recorded only when the two-colour check passes; otherwise spec.Variant
			// keeps its default.
			if (twoColor)
			{
				this.spec.ColorKind = ColorKind3.TwoColor;
				this.spec.Variant = A_2;
			}
			return;
		}
		case StyleKind.FromCenter:
		{
			// For FromCenter and FromCorner the variant only shapes the stops or offsets and is
			// never stored in spec.
			this.stops = PageBuilder.BuildPageFromBytes(this, A_0, A_2 == 1, false);
			Offset2 offset = new Offset2();
			offset.PathKind = FillKind4.Rect;
			this.content = offset;
			offset.Right = 50000;
			offset.Top = 50000;
			offset.Bottom = 50000;
			offset.Left = 50000;
			return;
		}
		case StyleKind.FromCorner:
		{
			this.stops = PageBuilder.BuildPageFromBytes(this, A_0, false, false);
			Offset2 offset = new Offset2();
			offset.PathKind = FillKind4.Rect;
			this.content = offset;
			switch (A_2)
			{
			case 1:
				offset.Right = 100000;
				offset.Bottom = 100000;
				return;
			case 2:
				offset.Right = 100000;
				offset.Left = 100000;
				return;
			case 3:
				offset.Bottom = 100000;
				offset.Top = 100000;
				return;
			case 4:
				offset.Top = 100000;
				offset.Left = 100000;
				return;
			default:
				return;
			}
		}
		default:
			return;
		}
	}

	/// <summary>
	/// One-colour gradient: the second colour is derived from A_0 by AdjustBrightness using A_1 as
	/// the degree, and A_0 is passed for both colour slots.
	/// </summary>
	public void SetSolidGradient(Color A_0, double A_1, StyleKind A_2, int A_3)
	{
		this.ConfigureColorGradient(ColorKind3.OneColor, A_0, A_1, A_0, A_2, A_3);
	}

	/// <summary>
	/// The degree is passed as 0.0; it is stored in spec but not used to derive a colour for
	/// TwoColor.
	/// </summary>
	public void SetTwoColorGradient(Color A_0, Color A_1, StyleKind A_2, int A_3)
	{
		this.ConfigureColorGradient(ColorKind3.TwoColor, A_0, 0.0, A_1, A_2, A_3);
	}

	/// <summary>
	/// Variant of ConfigureColorGradient that takes ColorRecords directly. It adds stops to the
	/// current stops page instead of creating a new one, so whatever the page already holds stays
	/// ahead of these stops.
	/// </summary>
	internal void ConfigureGradient(ColorKind3 A_0, ColorRecord A_1, double A_2, ColorRecord A_3, StyleKind A_4, int A_5)
	{
		this.spec = new GradientSpec();
		this.spec.Style = A_4;
		this.spec.Variant = A_5;
		this.spec.Degree = A_2;
		this.spec.ColorKind = A_0;
		GradientStop stop = null;
		switch (A_4)
		{
		case StyleKind.DiagonalUp:
		case StyleKind.DiagonalDown:
		case StyleKind.Horizontal:
		case StyleKind.Vertical:
		{
			Rotation2 rotation = new Rotation2();
			this.content = rotation;
			switch (A_4)
			{
			case StyleKind.DiagonalUp:
				rotation.Angle = 315 * AngleScale.Unit;
				break;
			case StyleKind.DiagonalDown:
				rotation.Angle = 45 * AngleScale.Unit;
				break;
			case StyleKind.Horizontal:
				rotation.Angle = 5400000;
				break;
			case StyleKind.Vertical:
				rotation.Angle = 0;
				break;
			}
			rotation.RotateWithShape = true;
			switch (A_5)
			{
			case 1:
			{
				// Stop layouts per variant: 1 places A_1 then A_3 at 0 and 100; 2 reverses them; 3
				// places A_1, A_3, A_1 at 0, 50 and 100; 4 places A_3, A_1, A_3.
				stop = new GradientStop(this.stops);
				stop.ColorValue = A_1;
				stop.SetPosition(0.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = A_3;
				stop.SetPosition(100.0);
				this.stops.Add(stop);
				return;
			}
			case 2:
			{
				stop = new GradientStop(this.stops);
				stop.ColorValue = A_3;
				stop.SetPosition(0.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = A_1;
				stop.SetPosition(100.0);
				this.stops.Add(stop);
				return;
			}
			case 3:
			{
				stop = new GradientStop(this.stops);
				stop.ColorValue = A_1;
				stop.SetPosition(0.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = A_3;
				stop.SetPosition(50.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = A_1;
				stop.SetPosition(100.0);
				this.stops.Add(stop);
				return;
			}
			case 4:
			{
				stop = new GradientStop(this.stops);
				stop.ColorValue = A_3;
				stop.SetPosition(0.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = A_1;
				stop.SetPosition(50.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = A_3;
				stop.SetPosition(100.0);
				this.stops.Add(stop);
				return;
			}
			default:
				return;
			}
		}
		case StyleKind.FromCenter:
		{
			// For FromCenter, every variant except 1 swaps the two colours, so the second colour
			// sits at position 0.
			if (A_5 != 1)
			{
				ColorRecord swap = A_1;
				A_1 = A_3;
				A_3 = swap;
			}
			stop = new GradientStop(this.stops);
			stop.ColorValue = A_1;
			stop.SetPosition(0.0);
			this.stops.Add(stop);
			stop = new GradientStop(this.stops);
			stop.ColorValue = A_3;
			stop.SetPosition(100.0);
			this.stops.Add(stop);
			Offset2 offset = new Offset2();
			offset.PathKind = FillKind4.Rect;
			this.content = offset;
			offset.Right = 50000;
			offset.Top = 50000;
			offset.Bottom = 50000;
			offset.Left = 50000;
			return;
		}
		case StyleKind.FromCorner:
		{
			stop = new GradientStop(this.stops);
			stop.ColorValue = A_1;
			stop.SetPosition(0.0);
			this.stops.Add(stop);
			stop = new GradientStop(this.stops);
			stop.ColorValue = A_3;
			stop.SetPosition(100.0);
			this.stops.Add(stop);
			Offset2 offset = new Offset2();
			offset.PathKind = FillKind4.Rect;
			this.content = offset;
			switch (A_5)
			{
			case 2:
				offset.Bottom = 100000;
				offset.Left = 100000;
				return;
			case 3:
				offset.Right = 100000;
				offset.Top = 100000;
				return;
			case 4:
				offset.Right = 100000;
				offset.Bottom = 100000;
				offset.Top = 100000;
				offset.Left = 100000;
				return;
			default:
				return;
			}
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Creates a fresh spec and stops page, wraps both colours as RGB ColorRecords, then lays out
	/// stops and geometry by style and variant.
	/// </summary>
	private void ConfigureColorGradient(ColorKind3 A_0, Color A_1, double A_2, Color A_3, StyleKind A_4, int A_5)
	{
		this.spec = new GradientSpec();
		this.spec.Style = A_4;
		this.spec.Variant = A_5;
		this.spec.Degree = A_2;
		this.spec.ColorKind = A_0;
		ColorRecord first = new ColorRecord(true);
		ColorRecord second = new ColorRecord(true);
		// A new page replaces the old one, so no earlier stops survive a reconfiguration.
		this.stops = new Page3(this);
		first.SetValue(ColorChannel.Rgb, A_1.ToArgb());
		// For OneColor, A_3 is ignored and the second colour is A_1 adjusted by the degree A_2;
		// for example, degree 0.5 leaves it equal to A_1.
		if (A_0 == ColorKind3.OneColor)
		{
			Color adjusted = AdjustBrightness(A_1, A_2);
			second.SetValue(ColorChannel.Rgb, adjusted.ToArgb());
		}
		else
		{
			second.SetValue(ColorChannel.Rgb, A_3.ToArgb());
		}
		GradientStop stop = null;
		switch (A_4)
		{
		case StyleKind.DiagonalUp:
		case StyleKind.DiagonalDown:
		case StyleKind.Horizontal:
		case StyleKind.Vertical:
		{
			Rotation2 rotation = new Rotation2();
			this.content = rotation;
			switch (A_4)
			{
			case StyleKind.DiagonalUp:
				rotation.Angle = 315 * AngleScale.Unit;
				break;
			case StyleKind.DiagonalDown:
				rotation.Angle = 45 * AngleScale.Unit;
				break;
			case StyleKind.Horizontal:
				rotation.Angle = 5400000;
				break;
			case StyleKind.Vertical:
				rotation.Angle = 0;
				break;
			}
			rotation.RotateWithShape = true;
			// Same per-variant stop order as ConfigureGradient. The colours at indexes 0 and 1 are
			// what Render and the resolvers read, so changing this order changes the rendered
			// start and end.
			switch (A_5)
			{
			case 1:
			{
				stop = new GradientStop(this.stops);
				stop.ColorValue = first;
				stop.SetPosition(0.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = second;
				stop.SetPosition(100.0);
				this.stops.Add(stop);
				return;
			}
			case 2:
			{
				stop = new GradientStop(this.stops);
				stop.ColorValue = second;
				stop.SetPosition(0.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = first;
				stop.SetPosition(100.0);
				this.stops.Add(stop);
				return;
			}
			case 3:
			{
				stop = new GradientStop(this.stops);
				stop.ColorValue = first;
				stop.SetPosition(0.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = second;
				stop.SetPosition(50.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = first;
				stop.SetPosition(100.0);
				this.stops.Add(stop);
				return;
			}
			case 4:
			{
				stop = new GradientStop(this.stops);
				stop.ColorValue = second;
				stop.SetPosition(0.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = first;
				stop.SetPosition(50.0);
				this.stops.Add(stop);
				stop = new GradientStop(this.stops);
				stop.ColorValue = second;
				stop.SetPosition(100.0);
				this.stops.Add(stop);
				return;
			}
			default:
				return;
			}
		}
		case StyleKind.FromCenter:
		{
			// Non-1 variants swap the colours. Render then reads variant 2 from stop 1, which
			// again yields the original first colour.
			if (A_5 != 1)
			{
				ColorRecord swap = first;
				first = second;
				second = swap;
			}
			stop = new GradientStop(this.stops);
			stop.ColorValue = first;
			stop.SetPosition(0.0);
			this.stops.Add(stop);
			stop = new GradientStop(this.stops);
			stop.ColorValue = second;
			stop.SetPosition(100.0);
			this.stops.Add(stop);
			Offset2 offset = new Offset2();
			offset.PathKind = FillKind4.Rect;
			this.content = offset;
			offset.Right = 50000;
			offset.Top = 50000;
			offset.Bottom = 50000;
			offset.Left = 50000;
			return;
		}
		case StyleKind.FromCorner:
		{
			stop = new GradientStop(this.stops);
			stop.ColorValue = first;
			stop.SetPosition(0.0);
			this.stops.Add(stop);
			stop = new GradientStop(this.stops);
			stop.ColorValue = second;
			stop.SetPosition(100.0);
			this.stops.Add(stop);
			Offset2 offset = new Offset2();
			offset.PathKind = FillKind4.Rect;
			this.content = offset;
			switch (A_5)
			{
			case 1:
				offset.Right = 100000;
				offset.Bottom = 100000;
				return;
			case 2:
				offset.Right = 100000;
				offset.Left = 100000;
				return;
			case 3:
				offset.Bottom = 100000;
				offset.Top = 100000;
				return;
			case 4:
				offset.Top = 100000;
				offset.Left = 100000;
				return;
			default:
				return;
			}
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Runs Normalize first so the colour kind can be derived from content and stops when no spec
	/// was set.
	/// </summary>
	internal ColorKind3 GetShadeMode()
	{
		this.Normalize(this.context);
		return this.spec.ColorKind;
	}

	internal ColorIndex2 GetSizeMode()
	{
		return this.sizeMode;
	}

	/// <summary>
	/// Rebuilds the stops as a preset page with both flags false, whatever the current variant. An
	/// existing spec is switched to Preset, but a null spec stays null.
	/// </summary>
	internal void SetSizeMode(ColorIndex2 value)
	{
		this.sizeMode = value;
		if (this.spec != null)
		{
			this.spec.ColorKind = ColorKind3.Preset;
		}
		this.stops = PageBuilder.BuildPage(this, value, false, false);
	}

	internal int GetStyleIndex()
	{
		this.Normalize(this.context);
		return this.spec.Variant;
	}

	internal StyleKind GetStyleKind()
	{
		this.Normalize(this.context);
		return this.spec.Style;
	}

	/// <summary>
	/// Rebuilds spec from content and stops only when spec is null; an existing spec is never
	/// overwritten. With null content the new spec keeps GradientSpec's defaults.
	/// </summary>
	private void Normalize(Workbook2 A_0)
	{
		if (this.spec != null)
		{
			return;
		}
		this.spec = new GradientSpec();
		if (this.content == null)
		{
			return;
		}
		if (this.content is Rotation2)
		{
			// Raw angles map to styles: 0 gives Vertical, 2700000 DiagonalDown, 5400000 Horizontal
			// and 18900000 DiagonalUp. Any other value becomes Horizontal and returns at once,
			// leaving colour kind and variant at their defaults.
			int angle = ((Rotation2)this.content).Angle;
			if (angle > 2700000)
			{
				if (angle == 5400000)
				{
					this.spec.Style = StyleKind.Horizontal;
				}
				else if (angle == 18900000)
				{
					this.spec.Style = StyleKind.DiagonalUp;
				}
				else
				{
					this.spec.Style = StyleKind.Horizontal;
					return;
				}
			}
			else if (angle == 0)
			{
				this.spec.Style = StyleKind.Vertical;
			}
			else if (angle == 2700000)
			{
				this.spec.Style = StyleKind.DiagonalDown;
			}
			else
			{
				this.spec.Style = StyleKind.Horizontal;
				return;
			}
			// Only a recognised angle reaches the stop analysis below.
			if (this.stops == null)
			{
				this.spec.ColorKind = ColorKind3.Preset;
				this.sizeMode = ColorIndex2.Default;
				return;
			}
			// Zero or one stop leaves colour kind and variant at their defaults. Two stops read as
			// two-colour variant 1; ConfigureColorGradient's variant 2 also has two stops and so
			// reads back as variant 1.
			switch (this.stops.Count)
			{
			case 0:
			case 1:
				return;
			case 2:
				this.spec.Variant = 1;
				this.spec.ColorKind = ColorKind3.TwoColor;
				return;
			case 3:
				// Three stops at 0, 50 and 100 whose outer colours share an RGB value match the
				// variant 3 layout; the two-colour kind is assigned only then.
				if (this.stops.GetStop(0).GetPosition() == 0.0 && this.stops.GetStop(1).GetPosition() == 50.0 && this.stops.GetStop(2).GetPosition() == 100.0 && !(this.stops.GetStop(0).ColorValue.GetRgb(A_0) != this.stops.GetStop(2).ColorValue.GetRgb(A_0)))
				{
					this.spec.ColorKind = ColorKind3.TwoColor;
					this.spec.Variant = 3;
					return;
				}
				if (this.stops.GetStop(0).GetPosition() == 50.0 && this.stops.GetStop(1).GetPosition() == 0.0 && this.stops.GetStop(2).GetPosition() == 100.0 && !(this.stops.GetStop(1).ColorValue.GetRgb(A_0) != this.stops.GetStop(2).ColorValue.GetRgb(A_0)))
				{
					this.spec.ColorKind = ColorKind3.TwoColor;
					this.spec.Variant = 4;
					return;
				}
				this.spec.ColorKind = ColorKind3.Preset;
				this.sizeMode = ColorIndex2.Default;
				return;
			default:
				this.spec.ColorKind = ColorKind3.Preset;
				this.sizeMode = ColorIndex2.Default;
				return;
			}
		}
		if (!(this.content is Offset2))
		{
			return;
		}
		// Two-colour is decided only by there being exactly two stops; their positions are not
		// checked here.
		bool twoColor = this.stops != null && this.stops.Count == 2;
		Offset2 offset = (Offset2)this.content;
		// A centred offset reads as FromCenter variant 1 whichever variant built it, because the
		// centre geometry is the same for every variant.
		if (offset.Right == 50000 && offset.Left == 50000 && offset.Top == 50000 && offset.Right == 50000)
		{
			this.spec.Style = StyleKind.FromCenter;
			this.spec.Variant = 1;
			this.spec.ColorKind = twoColor ? ColorKind3.TwoColor : ColorKind3.Preset;
			return;
		}
		this.spec.Style = StyleKind.FromCorner;
		this.spec.ColorKind = twoColor ? ColorKind3.TwoColor : ColorKind3.Preset;
		// The corner variant is read from Left and Top. For example, Initialize's FromCorner
		// variant 3 sets Top and Bottom to 100000; with Left at 0 and Top non-zero this gives 3. A
		// Left value other than 0 or 100000 leaves the variant at its default.
		if (offset.Left == 0)
		{
			this.spec.Variant = (offset.Top != 0) ? 3 : 1;
		}
		else if (offset.Left == 100000)
		{
			this.spec.Variant = (offset.Top != 0) ? 4 : 2;
		}
	}

	/// <summary>
	/// Darkens below 0.5 and lightens above it; exactly 0.5 returns the input unchanged. The
	/// adjusted branches build the result with Color.FromArgb(r, g, b), so the output is opaque.
	/// A_1 must stay within 0 to 1, or a channel leaves 0 to 255 and FromArgb throws.
	/// </summary>
	internal static Color AdjustBrightness(Color A_0, double A_1)
	{
		int num = (int)A_0.R;
		int num2 = (int)A_0.G;
		int num3 = (int)A_0.B;
		if (A_1 < 0.5)
		{
			// Darkening scales each channel toward 0. For example, A_1 = 0.25 gives a factor of
			// 0.5, so R = 200 becomes 100; the cast truncates fractions.
			double num5 = A_1 * 2.0;
			A_0 = Color.FromArgb((int)((double)num * num5), (int)((double)num2 * num5), (int)((double)num3 * num5));
		}
		else if (A_1 > 0.5)
		{
			// Lightening moves each channel toward 255. For example, A_1 = 0.75 gives a factor of
			// 0.5, so R = 200 becomes 200 + 55 * 0.5 = 227.5, truncated to 227.
			double num4 = (A_1 - 0.5) * 2.0;
			A_0 = Color.FromArgb((int)((double)num + (double)(255 - num) * num4), (int)((double)num2 + (double)(255 - num2) * num4), (int)((double)num3 + (double)(255 - num3) * num4));
		}
		return A_0;
	}
}

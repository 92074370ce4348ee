/*
 * Holds a gradient fill as either a linear AxisData angle or a CellBorder3 path rectangle in Fill,
 * together with an ordered list of colour stops and a cached FillSettings record of kind, scale,
 * style and variant. ApplySolid, ApplyTwoColors, ApplyGradient, Initialize and LoadFromBytes build
 * the geometry and the stops for a PrintMode style and a variant from 1 to 4, and write settings
 * at the same time. ConfigureMode sets only the geometry and clears settings. While settings is
 * null, UpdateSettings works out style, variant and kind from the angle or edges and the stop
 * layout, so Kind, Variant, Style, Render, StartColor and EndColor call it before reading
 * settings.
 */
using System;
using System.Drawing;
internal partial class GradientFill
{


	/// <summary>
	/// Either an AxisData (linear, angle in tuz) or a CellBorder3 (path, edges and format);
	/// IsLinear and Mode treat null as linear.
	/// </summary>
	internal object Fill;

	internal bool Enabled;
	internal WorkbookContext3 Theme;
	private object owner;
	/// <summary>
	/// Cached FillSettings: aktc holds the FillKind2, akte the brightness scale, aktb the PrintMode
	/// style and aktd the variant. Null means the cache must be rebuilt from Fill and stops by
	/// UpdateSettings.
	/// </summary>
	private FillSettings settings;
	/// <summary>
	/// Second rectangle that ConfigureMode sets for the four corner directions; PathRect creates it
	/// on demand and CopyFrom deep-copies it.
	/// </summary>
	private CellBorder3 pathRect;
	private GradientStopList stops;
	private PivotFieldType preset;
	/// <summary>
	/// Starts with an empty stop list owned by this fill, preset Text1 and settings null, so the
	/// first Kind, Style or Variant call derives settings from the geometry.
	/// </summary>
	internal GradientFill(object A_0, WorkbookContext3 A_1)
	{

		this.owner = A_0;
		this.Theme = A_1;

		this.stops = new GradientStopList(this);
		this.preset = PivotFieldType.Text1;
		this.Enabled = true;
	}
	/// <summary>
	/// Deep copy: each nested object is rebuilt rather than shared, and the source's runtime Fill
	/// type decides whether an AxisData or a CellBorder3 copy is made. Owner and Theme are kept
	/// from this instance and are not copied.
	/// </summary>
	internal void CopyFrom(GradientFill A_0)
	{

		this.preset = A_0.preset;
		this.Enabled = A_0.Enabled;

		if (A_0.Fill == null)
		{
			this.Fill = null;
		}
		else
		{
			if(A_0.Fill is AxisData)
			{
				this.Fill = new AxisData();
				((AxisData) this.Fill).tvb((AxisData) A_0.Fill);
			}
			else
			{
				this.Fill = new CellBorder3();
				((CellBorder3) this.Fill).CopyFrom((CellBorder3) A_0.Fill);
			}
		}
		if (A_0.pathRect == null)
		{
			pathRect = null;
		}
		else
		{
			this.pathRect = new CellBorder3();
			this.pathRect.CopyFrom(A_0.pathRect);
		}
		if (A_0.settings == null)
		{
			this.settings = null;
		}
		else
		{
			this.settings = new FillSettings();
			this.settings.aktc = A_0.settings.aktc;
			this.settings.akte = A_0.settings.akte;
			this.settings.aktb = A_0.settings.aktb;
			this.settings.aktd = A_0.settings.aktd;
		}
		if (A_0.stops == null)
		{
			this.stops = null;
			return;
		}
		// The new list is owned by this fill, not the source, and is then filled from the source
		// list through apiw.
		this.stops = new GradientStopList(this);
		this.stops.apiw(A_0.stops);
	}
	public GradientStopList Stops()
	{
		return this.stops;
	}
	/// <summary>
	/// A missing Fill counts as linear, which matches Mode returning Linear for null.
	/// </summary>
	internal bool IsLinear()
	{
		if (Fill == null)
		{
			return true;
		}
		return Fill is AxisData;
	}
	/// <summary>
	/// Returns null when Fill is a path or missing; PathFill below is the opposite case.
	/// </summary>
	internal AxisData LinearFill()
	{
		if ((Fill is AxisData))
		{
			return (AxisData) Fill;
		}

		return null;
	}
	internal CellBorder3 PathFill()
	{
		if ((Fill is CellBorder3))
		{
			return (CellBorder3) this.Fill;
		}

		return null;
	}

	/// <summary>
	/// Creates an empty rectangle on first use so callers can set edges directly; GetRawPathRect
	/// reads without creating one.
	/// </summary>
	internal CellBorder3 PathRect()
	{
		if (pathRect == null)
		{
			pathRect = new CellBorder3();
		}
		return this.pathRect;
	}

	internal CellBorder3 GetRawPathRect()
	{

		return this.pathRect;
	}
	/// <summary>
	/// Replaces only the geometry. Stops are left as they are, and settings and pathRect are
	/// cleared, so the next Style, Variant or Kind call derives them again from the new Fill.
	/// </summary>
	public void ConfigureMode(FillMode2 A_0, double A_1, PathShapeKind A_2)
	{

		this.settings = null;
		this.pathRect = null;

		switch (A_0)
		{
			case FillMode2.Linear:
				AxisData linear = new AxisData();
				// The double angle is multiplied by AngleUnits.mjn and cast to int, which drops
				// any fraction toward zero.
				linear.tuz = (int) (A_1 * AngleUnits.mjn);
				this.Fill = linear;
				break;
			case FillMode2.Circle:
			case FillMode2.Rectangle:
				CellBorder3 rect = new CellBorder3();
				this.Fill = rect;
				// Only Circle and Rectangle reach this branch, so any value other than Rectangle
				// is stored as Circle.
				if (A_0 != FillMode2.Rectangle)
				{
					rect.format = CellFormat10.Circle;
				}
				else
				{
					rect.format = CellFormat10.Rectangle;
				}
				// Each corner direction puts two named edges at 50000 and creates a pathRect whose
				// other two edges are -100000. FromCenter puts all four edges at 50000 with no
				// pathRect. Any other direction leaves the edges unset and pathRect null.
				switch (A_2)
				{
					case PathShapeKind.FromTopRight:
						rect.leftEdge = rect.rightEdge = 50000;
						this.pathRect = new CellBorder3();
						this.pathRect.bottomEdge = this.pathRect.topEdge = -100000;
						break;
					case PathShapeKind.FromBottomRight:
						rect.bottomEdge = rect.rightEdge = 50000;
						this.pathRect = new CellBorder3();
						this.pathRect.topEdge = this.pathRect.leftEdge = -100000;
						break;
					case PathShapeKind.FromTopLeft:
						rect.topEdge = rect.leftEdge = 50000;
						this.pathRect = new CellBorder3();
						this.pathRect.bottomEdge = this.pathRect.rightEdge = -100000;
						break;
					case PathShapeKind.FromBottomLeft:
						rect.topEdge = rect.bottomEdge = 50000;
						this.pathRect = new CellBorder3();
						this.pathRect.rightEdge = this.pathRect.leftEdge = -100000;
						break;
					case PathShapeKind.FromCenter:
						rect.rightEdge = 50000;
						rect.topEdge = 50000;
						rect.bottomEdge = 50000;
						rect.leftEdge = 50000;
						break;
				}
				break;
			case FillMode2.Shape:
				CellBorder3 shape = new CellBorder3();
				this.Fill = shape;
				shape.format = CellFormat10.Shape;
				shape.topEdge = 50000;
				shape.rightEdge = 50000;
				shape.bottomEdge = 50000;
				shape.leftEdge = 50000;
				break;
		}
	}
	/// <summary>
	/// A path whose format is not Circle, Rectangle or Shape falls through and is reported as
	/// Linear.
	/// </summary>
	public FillMode2 Mode()
	{
		if (Fill == null)
		{
			return FillMode2.Linear;
		}
		if (Fill is CellBorder3)
		{
			switch (((CellBorder3) Fill).format)
			{
				case CellFormat10.Circle:
					return FillMode2.Circle;
				case CellFormat10.Rectangle:
					return FillMode2.Rectangle;
				case CellFormat10.Shape:
					return FillMode2.Shape;
			}
		}
		return FillMode2.Linear;
	}
	/// <summary>
	/// The edge pairs are tested in a fixed order, so the first match wins. For example, a
	/// rectangle with all four edges at 100000 returns FromBottomLeft. Only an exact 50000 on every
	/// edge gives FromCenter, and Shape or a linear fill gives None.
	/// </summary>
	public PathShapeKind Direction()
	{
		int num = 100000;
		if (Fill == null)
		{
			return PathShapeKind.None;
		}
		if (Fill is CellBorder3)
		{
			CellBorder3 obj = (CellBorder3) Fill;
			switch (obj.format)
			{
				case CellFormat10.Circle:
				case CellFormat10.Rectangle:
					if (obj.rightEdge == num && obj.leftEdge == num)
					{
						return PathShapeKind.FromBottomLeft;
					}
					if (obj.rightEdge == num && obj.bottomEdge == num)
					{
						return PathShapeKind.FromTopLeft;
					}
					if (obj.leftEdge == num / 2 && obj.bottomEdge == num / 2 && obj.rightEdge == num / 2 &&
					    obj.topEdge == num / 2)
					{
						return PathShapeKind.FromCenter;
					}
					if (obj.topEdge == num && obj.leftEdge == num)
					{
						return PathShapeKind.FromBottomRight;
					}
					if (obj.topEdge == num && obj.bottomEdge == num)
					{
						return PathShapeKind.FromTopRight;
					}
					break;
			}
		}
		return PathShapeKind.None;
	}
	/// <summary>
	/// Integer division drops any remainder, so a fill set by ConfigureMode with 45.5 degrees reads
	/// back as 45. Path fills return 0.
	/// </summary>
	public int Angle()
	{
		if (Fill is AxisData)
		{
			return ((AxisData) Fill).tuz/AngleUnits.mjn;
		}
		return 0;
	}
	/// <summary>
	/// Does nothing for path fills, and leaves settings untouched, so a cached style is not
	/// re-derived from the new angle.
	/// </summary>
	public void SetAngle(int A_0)
	{
		if (Fill is AxisData)
		{
			((AxisData) Fill).tuz = A_0*AngleUnits.mjn;
		}
	}
	internal void Render(CellStyle2 A_0, WorkbookContext3 A_1)
	{

		ColorValue obj1;
		ColorValue obj2;
		// Ensures settings is not null before aktb and aktd are read below.
		this.UpdateSettings(A_1);
		// Corner fills always pass the stops in stored order. For other styles, variants 2 and 4
		// swap the first and second stops, so the caller receives the start colour first. With
		// fewer than two stops, empty colours are passed.
		if (this.stops == null || this.stops.Count < 2)
		{
			obj1 = new ColorValue(false);
			obj2 = new ColorValue(false);
		}
		else if (this.settings.aktb == PrintMode.FromCorner)
		{
			obj1 = this.stops.apiw(0).colorOptions;
			obj2 = this.stops.apiw(1).colorOptions;
		}
		else
		{
			switch (this.settings.aktd)
			{
				case 1:
				case 3:
					obj1 = this.stops.apiw(0).colorOptions;
					obj2 = this.stops.apiw(1).colorOptions;
					break;
				case 2:
				case 4:
					obj1 = this.stops.apiw(1).colorOptions;
					obj2 = this.stops.apiw(0).colorOptions;
					break;
				default:
					obj1 = new ColorValue(false);
					obj2 = new ColorValue(false);
					break;
			}
		}

		// The style and variant are passed along with the two colours, so the receiver gets the
		// same choice this method used to order them.
		A_0.apce(obj1, obj2, this.settings.aktb, this.settings.aktd);
	}

	/// <summary>
	/// Resolves the chosen stop through Theme. It follows the same stop choice as Render: stop 0
	/// for corner fills and for variants 1 and 3, stop 1 for variants 2 and 4, and Empty for any
	/// other variant.
	/// </summary>
	internal Color StartColor()
	{

		if (this.stops == null || this.stops.Count == 0)
		{
			return System.Drawing.Color.Empty;
		}

		this.UpdateSettings(this.Theme);
		if (this.settings.aktb == PrintMode.FromCorner)
		{
			return this.stops.apiw(0).colorOptions.GetColor(this.Theme);
		}
		switch (this.settings.aktd)
		{
			case 1:
			case 3:
				return this.stops.apiw(0).colorOptions.GetColor(this.Theme);
			case 2:
			case 4:
				return this.stops.apiw(1).colorOptions.GetColor(this.Theme);
			default:
				return System.Drawing.Color.Empty;
		}
	}

	/// <summary>
	/// Mirror of StartColor: stop 1 for corner fills and for variants 1 and 3, stop 0 for variants
	/// 2 and 4.
	/// </summary>
	internal Color EndColor()
	{
		if (this.stops == null || this.stops.Count == 0)
		{
			return System.Drawing.Color.Empty;
		}

		this.UpdateSettings(this.Theme);
		if (this.settings.aktb == PrintMode.FromCorner)
		{
			return this.stops.apiw(1).colorOptions.GetColor(this.Theme);
		}
		switch (this.settings.aktd)
		{
			case 1:
			case 3:
				return this.stops.apiw(1).colorOptions.GetColor(this.Theme);
			case 2:
			case 4:
				return this.stops.apiw(0).colorOptions.GetColor(this.Theme);
			default:
				return System.Drawing.Color.Empty;
		}
	}

	/// <summary>
	/// Does not call UpdateSettings and UpdateSettings never sets akte, so this is 0.0 unless an
	/// Apply method stored a scale.
	/// </summary>
	internal double Scale()
	{
		if (this.settings != null)
		{
			return this.settings.akte;
		}

		return 0.0;
	}

	/// <summary>
	/// Builds a preset fill: the stops come from StopFactory.luj for preset A_0, and the kind stays
	/// Preset. The two flags passed to luj encode the variant: 1 gives (false,false), 2 gives
	/// (true,false), 3 gives (false,true) and 4 gives (true,true). A variant outside 1 to 4 keeps
	/// the existing stops.
	/// </summary>
	internal void Initialize(PivotFieldType A_0, PrintMode A_1, int A_2)
	{

		this.preset = A_0;
		this.settings = new FillSettings();
		this.settings.aktc = FillKind2.Preset;
		this.settings.aktb = A_1;
		this.settings.aktd = A_2;
		switch (A_1)
		{
			case PrintMode.DiagonalUp:
			case PrintMode.DiagonalDown:
			case PrintMode.Horizontal:
			case PrintMode.Vertical:
				AxisData obj = new AxisData();
				this.Fill = obj;
				// UpdateSettings maps angles back to a style only for the exact values 0, 2700000,
				// 5400000 and 18900000, so these stored angles must match them for Style to read
				// them back unchanged.
				switch (A_1)
				{
					case PrintMode.DiagonalUp:
						obj.tuz = 315*AngleUnits.mjn;
						break;
					case PrintMode.DiagonalDown:
						obj.tuz = 45*AngleUnits.mjn;
						break;
					case PrintMode.Horizontal:
						obj.tuz = 5400000;
						break;
					case PrintMode.Vertical:
						obj.tuz = 0;
						break;
				}
				// The tva flag is set on every linear fill built by Initialize, LoadFromBytes and
				// the Apply methods; ConfigureMode does not set it.
				obj.tva = true;
				switch (A_2)
				{
					case 1:
						this.stops = StopFactory.luj(this, A_0, false, false);
						break;
					case 2:
						this.stops = StopFactory.luj(this, A_0, true, false);
						break;
					case 3:
						this.stops = StopFactory.luj(this, A_0, false, true);
						break;
					case 4:
						this.stops = StopFactory.luj(this, A_0, true, true);
						break;
				}

				break;
			case PrintMode.FromCenter:
				// Only variant 1 sets the first luj flag; every other variant is built with both
				// flags false.
				this.stops = StopFactory.luj(this, A_0, A_2 == 1, false);
				CellBorder3 obj3 = new CellBorder3();
				obj3.format = CellFormat10.Rectangle;
				this.Fill = obj3;
				obj3.topEdge = 50000;
				obj3.rightEdge = 50000;
				obj3.bottomEdge = 50000;
				obj3.leftEdge = 50000;
				break;
			case PrintMode.FromCorner:
				CellBorder3 objA = new CellBorder3();
				objA.format = CellFormat10.Rectangle;
				this.Fill = objA;
				this.stops = StopFactory.luj(this, A_0, false, false);
				// Each variant puts two edges at 100000; UpdateSettings reads the variant back
				// only from the left and right edges.
				switch (A_2)
				{
					case 1:
						objA.topEdge = objA.bottomEdge = 100000;
						break;
					case 2:
						objA.topEdge = objA.leftEdge = 100000;
						break;
					case 3:
						objA.bottomEdge = objA.rightEdge = 100000;
						break;
					case 4:
						objA.rightEdge = objA.leftEdge = 100000;
						break;
				}

				break;
		}
	}


	/// <summary>
	/// Like Initialize, but the stops are read from bytes and the preset field is left alone. The
	/// kind starts as Preset and aktd is set only in the linear branch.
	/// </summary>
	internal void LoadFromBytes(byte[] A_0, PrintMode A_1, int A_2)
	{

		this.settings = new FillSettings();
		this.settings.aktc = FillKind2.Preset;
		this.settings.aktb = A_1;

		switch (A_1)
		{
			case PrintMode.DiagonalUp:
			case PrintMode.DiagonalDown:
			case PrintMode.Horizontal:
			case PrintMode.Vertical:
				AxisData obj5 = new AxisData();
				this.Fill = obj5;
				switch (A_1)
				{
					case PrintMode.DiagonalUp:
						obj5.tuz = 315*AngleUnits.mjn;
						break;
					case PrintMode.DiagonalDown:
						obj5.tuz = 45*AngleUnits.mjn;
						break;
					case PrintMode.Horizontal:
						obj5.tuz = 5400000;
						break;
					case PrintMode.Vertical:
						obj5.tuz = 0;
						break;
				}

				obj5.tva = true;
				bool flag = false;
				switch (A_2)
				{
					case 1:
						this.stops = StopFactory.luj(this, A_0, false, false);
						flag = this.stops.Count == 2;
						break;
					case 2:
						this.stops = StopFactory.luj(this, A_0, true, false);
						flag = this.stops.Count == 2;
						break;
					case 3:
						this.stops = StopFactory.luj(this, A_0, false, true);
						flag = this.stops.Count == 3;
						break;
					case 4:
						this.stops = StopFactory.luj(this, A_0, true, true);
						flag = this.stops.Count == 3;
						break;
				}

				// The fill is treated as a two-colour gradient only when the stop count matches
				// the layout the variant implies: 2 stops for variants 1 and 2, or 3 stops for
				// variants 3 and 4. Otherwise it stays Preset and aktd is left unset.
				if (flag)
				{
					this.settings.aktc = FillKind2.TwoColor;
					this.settings.aktd = A_2;
				}
				break;
			case PrintMode.FromCenter:
				this.stops = StopFactory.luj(this, A_0, A_2 == 1, false);
				CellBorder3 obj1 = new CellBorder3();
				obj1.format = CellFormat10.Rectangle;
				this.Fill = obj1;
				obj1.topEdge = 50000;
				obj1.rightEdge = 50000;
				obj1.bottomEdge = 50000;
				obj1.leftEdge = 50000;
				break;
			case PrintMode.FromCorner:
				this.stops = StopFactory.luj(this, A_0, false, false);
				CellBorder3 obj2 = new CellBorder3();
				obj2.format = CellFormat10.Rectangle;
				this.Fill = obj2;
				switch (A_2)
				{
					case 1:
						obj2.topEdge = obj2.bottomEdge = 100000;
						break;
					case 2:
						obj2.topEdge = obj2.leftEdge = 100000;
						break;
					case 3:
						obj2.bottomEdge = obj2.rightEdge = 100000;
						break;
					case 4:
						obj2.rightEdge = obj2.leftEdge = 100000;
						break;
				}

				break;
		}
	}

	/// <summary>
	/// The colour is passed twice, but with OneColor ApplyColorGradient replaces the second colour
	/// with AdjustBrightness of the first at scale A_1.
	/// </summary>
	public void ApplySolid(System.Drawing.Color A_0, double A_1, PrintMode A_2, int A_3)
	{

		this.ApplyColorGradient(FillKind2.OneColor, A_0, A_1, A_0, A_2, A_3);
	}
	/// <summary>
	/// The scale is fixed at 0.0 because two explicit colours need no brightness step.
	/// </summary>
	public void ApplyTwoColors(System.Drawing.Color A_0, System.Drawing.Color A_1, PrintMode A_2, int A_3)
	{

		this.ApplyColorGradient(FillKind2.TwoColor, A_0, 0.0, A_1, A_2, A_3);
	}
	/// <summary>
	/// Themed version of ApplyColorGradient that takes ColorValue arguments. It appends new stops
	/// to the current stops list instead of creating a new one, so stops already in the list come
	/// before them.
	/// </summary>
	internal void ApplyGradient(FillKind2 A_0, ColorValue A_1, double A_2, ColorValue A_3, PrintMode A_4, int A_5)
	{

		ColorSettings obj;

		this.settings = new FillSettings();
		this.settings.aktb = A_4;
		this.settings.aktd = A_5;
		this.settings.akte = A_2;
		this.settings.aktc = A_0;
		switch (A_4)
		{
			case PrintMode.DiagonalUp:
			case PrintMode.DiagonalDown:
			case PrintMode.Horizontal:
			case PrintMode.Vertical:
				AxisData obj1 = new AxisData();
				this.Fill = obj1;
				switch (A_4)
				{
					case PrintMode.DiagonalUp:
						obj1.tuz = 315*AngleUnits.mjn;
						break;
					case PrintMode.DiagonalDown:
						obj1.tuz = 45*AngleUnits.mjn;
						break;
					case PrintMode.Horizontal:
						obj1.tuz = 5400000;
						break;
					case PrintMode.Vertical:
						obj1.tuz = 0;
						break;
				}
				obj1.tva = true;
				// Stop layouts: 1 puts A_1 at 0 and A_3 at 100; 2 swaps them; 3 puts A_1 at 0 and
				// 100 with A_3 at 50; 4 puts A_3 at 0 and 100 with A_1 at 50. UpdateSettings
				// recognises layouts 3 and 4 only when the first and last colours match.
				switch (A_5)
				{
					case 1:
						obj = new ColorSettings(this.stops);
						obj.colorOptions = A_1;
						obj.SetScale(0.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = A_3;
						obj.SetScale(100.0);
						this.stops.apiw(obj);
						break;
					case 2:
						obj = new ColorSettings(this.stops);
						obj.colorOptions = A_3;
						obj.SetScale(0.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = A_1;
						obj.SetScale(100.0);
						this.stops.apiw(obj);
						break;
					case 3:
						obj = new ColorSettings(this.stops);
						obj.colorOptions = A_1;
						obj.SetScale(0.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = A_3;
						obj.SetScale(50.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = A_1;
						obj.SetScale(100.0);
						this.stops.apiw(obj);
						break;
					case 4:
						obj = new ColorSettings(this.stops);
						obj.colorOptions = A_3;
						obj.SetScale(0.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = A_1;
						obj.SetScale(50.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = A_3;
						obj.SetScale(100.0);
						this.stops.apiw(obj);
						break;
				}

				break;
			case PrintMode.FromCenter:
				// Every variant except 1 reverses the two colours, so only variants 1 and 2 can be
				// told apart for a centre fill.
				if (A_5 != 1)
				{
					ColorValue swap = A_1;
					A_1 = A_3;
					A_3 = swap;
				}
				obj = new ColorSettings(this.stops);
				obj.colorOptions = A_1;
				obj.SetScale(0.0);
				this.stops.apiw(obj);
				obj = new ColorSettings(this.stops);
				obj.colorOptions = A_3;
				obj.SetScale(100.0);
				this.stops.apiw(obj);
				CellBorder3 objA = new CellBorder3();
				objA.format = CellFormat10.Rectangle;
				this.Fill = objA;
				objA.topEdge = 50000;
				objA.rightEdge = 50000;
				objA.bottomEdge = 50000;
				objA.leftEdge = 50000;
				break;
			case PrintMode.FromCorner:
				obj = new ColorSettings(this.stops);
				obj.colorOptions = A_1;
				obj.SetScale(0.0);
				this.stops.apiw(obj);
				obj = new ColorSettings(this.stops);
				obj.colorOptions = A_3;
				obj.SetScale(100.0);
				this.stops.apiw(obj);
				CellBorder3 objB = new CellBorder3();
				objB.format = CellFormat10.Rectangle;
				this.Fill = objB;
				// In this method variant 1 leaves all edges unset, 2 and 3 set two edges each, and
				// 4 sets all four edges to 100000.
				switch (A_5)
				{
					case 2:
						objB.bottomEdge = objB.leftEdge = 100000;
						break;
					case 3:
						objB.topEdge = objB.rightEdge = 100000;
						break;
					case 4:
						objB.topEdge = objB.bottomEdge = 100000;
						objB.rightEdge = objB.leftEdge = 100000;
						break;
				}
				break;
		}
	}

	/// <summary>
	/// Builds a fresh stop list from RGB colours, discarding earlier stops. For OneColor the second
	/// colour is the first one darkened or lightened by scale A_2.
	/// </summary>
	private void ApplyColorGradient(FillKind2 A_0, Color A_1, double A_2, Color A_3, PrintMode A_4, int A_5)
	{

		ColorSettings obj;

		this.settings = new FillSettings();
		this.settings.aktb = A_4;
		this.settings.aktd = A_5;
		this.settings.akte = A_2;
		this.settings.aktc = A_0;
		// A new list is created here so that repeated calls replace the stops instead of adding to
		// them.
		this.stops = new GradientStopList(this);
		ColorValue obj1 = new ColorValue(true);
		ColorValue obj2 = new ColorValue(true);
		// The colour is stored as an RGB value of its packed ARGB integer.
		obj1.SetKind(BorderLineStyle.Rgb, A_1.ToArgb());
		if (A_0 != FillKind2.OneColor)
		{
			obj2.SetKind(BorderLineStyle.Rgb, A_3.ToArgb());
		}
		else
		{
			Color color = AdjustBrightness(A_1, A_2);
			obj2.SetKind(BorderLineStyle.Rgb, color.ToArgb());
		}
		switch (A_4)
		{
			case PrintMode.DiagonalUp:
			case PrintMode.DiagonalDown:
			case PrintMode.Horizontal:
			case PrintMode.Vertical:
				AxisData obj3 = new AxisData();
				this.Fill = obj3;
				switch (A_4)
				{
					case PrintMode.DiagonalUp:
						obj3.tuz = 315*AngleUnits.mjn;
						break;
					case PrintMode.DiagonalDown:
						obj3.tuz = 45*AngleUnits.mjn;
						break;
					case PrintMode.Horizontal:
						obj3.tuz = 5400000;
						break;
					case PrintMode.Vertical:
						obj3.tuz = 0;
						break;
				}
				obj3.tva = true;
				switch (A_5)
				{
					case 1:
						obj = new ColorSettings(this.stops);
						obj.colorOptions = obj1;
						obj.SetScale(0.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = obj2;
						obj.SetScale(100.0);
						this.stops.apiw(obj);
						break;
					case 2:
						obj = new ColorSettings(this.stops);
						obj.colorOptions = obj2;
						obj.SetScale(0.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = obj1;
						obj.SetScale(100.0);
						this.stops.apiw(obj);
						break;
					case 3:
						obj = new ColorSettings(this.stops);
						obj.colorOptions = obj1;
						obj.SetScale(0.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = obj2;
						obj.SetScale(50.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = obj1;
						obj.SetScale(100.0);
						this.stops.apiw(obj);
						break;
					case 4:
						obj = new ColorSettings(this.stops);
						obj.colorOptions = obj2;
						obj.SetScale(0.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = obj1;
						obj.SetScale(50.0);
						this.stops.apiw(obj);
						obj = new ColorSettings(this.stops);
						obj.colorOptions = obj2;
						obj.SetScale(100.0);
						this.stops.apiw(obj);
						break;
				}

				break;
			case PrintMode.FromCenter:
				// As in ApplyGradient, every variant other than 1 puts the second colour first.
				if (A_5 != 1)
				{
					ColorValue swap = obj1;
					obj1 = obj2;
					obj2 = swap;
				}
				obj = new ColorSettings(this.stops);
				obj.colorOptions = obj1;
				obj.SetScale(0.0);
				this.stops.apiw(obj);
				obj = new ColorSettings(this.stops);
				obj.colorOptions = obj2;
				obj.SetScale(100.0);
				this.stops.apiw(obj);
				CellBorder3 objD = new CellBorder3();
				objD.format = CellFormat10.Rectangle;
				this.Fill = objD;
				objD.topEdge = 50000;
				objD.rightEdge = 50000;
				objD.bottomEdge = 50000;
				objD.leftEdge = 50000;
				break;
			case PrintMode.FromCorner:
				obj = new ColorSettings(this.stops);
				obj.colorOptions = obj1;
				obj.SetScale(0.0);
				this.stops.apiw(obj);
				obj = new ColorSettings(this.stops);
				obj.colorOptions = obj2;
				obj.SetScale(100.0);
				this.stops.apiw(obj);
				CellBorder3 dv = new CellBorder3();
				dv.format = CellFormat10.Rectangle;
				this.Fill = dv;
				// Same variant-to-edge mapping as Initialize and LoadFromBytes. If the unset edges
				// stay 0, UpdateSettings reads the left and right edges back as variants 1, 2, 3
				// and 4.
				switch (A_5)
				{
					case 1:
						dv.topEdge = dv.bottomEdge = 100000;
						break;
					case 2:
						dv.topEdge = dv.leftEdge = 100000;
						break;
					case 3:
						dv.bottomEdge = dv.rightEdge = 100000;
						break;
					case 4:
						dv.rightEdge = dv.leftEdge = 100000;
						break;
				}

				break;
		}
	}

	internal FillKind2 Kind()
	{
		UpdateSettings(Theme);
		return this.settings.aktc;
	}
	internal PivotFieldType Preset()
	{
		return this.preset;
	}

	/// <summary>
	/// Switching to a preset marks an existing cached kind as Preset and rebuilds the stops with
	/// both flags false. Style and variant stay as they were.
	/// </summary>
	internal void SetPreset(PivotFieldType A_0)
	{

		this.preset = A_0;
		if (this.settings != null)
		{
			this.settings.aktc = FillKind2.Preset;
		}
		this.stops = StopFactory.luj(this, A_0, false, false);
	}
	internal int Variant()
	{
		UpdateSettings(Theme);
		return this.settings.aktd;
	}
	internal PrintMode Style()
	{
		UpdateSettings(Theme);
		return this.settings.aktb;
	}
	/// <summary>
	/// Runs only while settings is null, so values set explicitly by the Apply methods or
	/// Initialize are never overwritten. With no Fill the new settings keep their default values.
	/// </summary>
	private void UpdateSettings(WorkbookContext3 A_0)
	{
		if (this.settings != null)
		{
			return;
		}
		this.settings = new FillSettings();
		if (this.Fill == null)
		{
			return;
		}
		if (this.Fill is AxisData)
		{
			int angle = ((AxisData) this.Fill).tuz;
			// Exact angles map to styles: 0 is Vertical, 2700000 is DiagonalDown, 5400000 is
			// Horizontal and 18900000 is DiagonalUp. Any other angle, including a negative one,
			// falls back to Horizontal.
			if (angle > 2700000)
			{
				if (angle == 5400000)
				{
					this.settings.aktb = PrintMode.Horizontal;
				}
				else if (angle == 18900000)
				{
					this.settings.aktb = PrintMode.DiagonalUp;
				}
				else
				{
					this.settings.aktb = PrintMode.Horizontal;
				}
			}
			else if (angle == 0)
			{
				this.settings.aktb = PrintMode.Vertical;
			}
			else if (angle == 2700000)
			{
				this.settings.aktb = PrintMode.DiagonalDown;
			}
			else
			{
				this.settings.aktb = PrintMode.Horizontal;
			}

			if (this.stops == null)
			{
				this.settings.aktc = FillKind2.Preset;
				this.preset = PivotFieldType.Text1;
				return;
			}

			// Zero or one stop leaves kind and variant at their defaults. Exactly two stops are
			// read as variant 1, because the stored order already gives the start colour first.
			switch (this.stops.Count)
			{
				case 0:
				case 1:
					return;
				case 2:
					this.settings.aktd = 1;
					this.settings.aktc = FillKind2.TwoColor;
					return;
				case 3:
					// Variant 3 needs stops at 0, 50 and 100 with the outer two colours equal.
					// Variant 4 needs scales 50, 0 and 100 in list order with stops 1 and 2 equal.
					// The ARGB values are compared after resolving them through A_0.
					if (this.stops.apiw(0).GetScale() == 0.0 && this.stops.apiw(1).GetScale() == 50.0 &&
					    this.stops.apiw(2).GetScale() == 100.0 &&
					    this.stops.apiw(0).colorOptions.GetArgbValue(A_0) == this.stops.apiw(2).colorOptions.GetArgbValue(A_0))
					{
						this.settings.aktc = FillKind2.TwoColor;
						this.settings.aktd = 3;
						return;
					}
					if (this.stops.apiw(0).GetScale() == 50.0 && this.stops.apiw(1).GetScale() == 0.0 &&
					    this.stops.apiw(2).GetScale() == 100.0 &&
					    this.stops.apiw(1).colorOptions.GetArgbValue(A_0) == this.stops.apiw(2).colorOptions.GetArgbValue(A_0))
					{
						this.settings.aktc = FillKind2.TwoColor;
						this.settings.aktd = 4;
						return;
					}
					// Any other three-stop layout, and four or more stops, is treated as a preset
					// and the preset is reset to Text1.
					this.settings.aktc = FillKind2.Preset;
					this.preset = PivotFieldType.Text1;
					return;
				default:
					this.settings.aktc = FillKind2.Preset;
					this.preset = PivotFieldType.Text1;
					return;
			}
		}

		if (!(this.Fill is CellBorder3))
		{
			return;
		}

		// Path fills count as two-colour only with exactly two stops; any other count, or no list,
		// gives Preset.
		bool flag = this.stops != null && this.stops.Count == 2;
		CellBorder3 obj2 = (CellBorder3) this.Fill;
		// The bottom edge is not checked, so top, left and right at 50000 are enough to read the
		// fill as FromCenter.
		if (obj2.topEdge == 50000 && obj2.leftEdge == 50000 && obj2.rightEdge == 50000)
		{
			this.settings.aktb = PrintMode.FromCenter;
			this.settings.aktd = 1;
			this.settings.aktc = flag ? FillKind2.TwoColor : FillKind2.Preset;
			return;
		}

		this.settings.aktb = PrintMode.FromCorner;
		this.settings.aktc = flag ? FillKind2.TwoColor : FillKind2.Preset;
		// The corner variant is read from the left and right edges only: left 0 with right 0 gives
		// 1, left 0 with right set gives 3, left 100000 with right 0 gives 2, and left 100000 with
		// right set gives 4. Any other left value leaves aktd unset.
		if (obj2.leftEdge == 0)
		{
			if (obj2.rightEdge != 0)
			{
				this.settings.aktd = 3;
			}
			else
			{
				this.settings.aktd = 1;
			}
		}
		else if (obj2.leftEdge == 100000)
		{
			if (obj2.rightEdge != 0)
			{
				this.settings.aktd = 4;
			}
			else
			{
				this.settings.aktd = 2;
			}
		}
	}

	/// <summary>
	/// Scales each channel by A_1. Below 0.5 the colour moves toward black; above 0.5 it moves
	/// toward white; at exactly 0.5 it is returned unchanged, alpha included. Adjusted colours are
	/// rebuilt with FromArgb(r, g, b), so their alpha is always 255.
	/// </summary>
	internal static Color AdjustBrightness(Color A_0, double A_1)
	{

		int R = A_0.R;
		int G = A_0.G;
		int B = A_0.B;
		switch (A_1 < 0.5)
		{
			case true:
			{
				// Example: A_1 0.25 gives a factor of 0.5, so (200,100,50) becomes (100,50,25). An
				// A_1 below 0 gives negative components, which Color.FromArgb rejects with an
				// exception.
				double num = 2.0*A_1;
				A_0 = Color.FromArgb((int) (R*num), (int) (G*num), (int) (B*num));
				break;
			}
		}

		switch (A_1 > 0.5)
		{
			case true:
			{
				// Example: A_1 0.75 gives 0.5 of the distance to 255, so (200,100,50) becomes
				// (227,177,152) after truncation. An A_1 above 1 overshoots 255 and Color.FromArgb
				// throws.
				double num = (A_1 - 0.5)*2.0;
				A_0 = Color.FromArgb((int) (R + (255 - R)*num), (int) (G + (255 - G)*num), (int) (B + (255 - B)*num));
				break;
			}
		}

		return A_0;
	}
}

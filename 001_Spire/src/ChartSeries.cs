/*
 * Holds the settings of one effect entry in a NodeList: the shared ChartData2, a set of helper
 * objects built in the constructor, lazily built path objects, and plain flags and numbers behind
 * getter/setter pairs. Most helpers are exposed twice: an internal accessor returning the concrete
 * type and a public one returning an interface or base type over the same field. The constructor
 * sets the kind first, because ApplyKindDefaults reads it to preset values. Numeric setters either
 * clamp or silently ignore out-of-range input, and the Is*Kind predicates classify the current
 * kind by fixed switch lists.
 */
using System;
using System.Drawing;

internal class ChartSeries : BaseEffect
{
	/// <summary>
	/// Passed to every helper built in the constructor; path objects created later use whatever
	/// value SetPresentation has stored here by then.
	/// </summary>
	private ChartData2 data;
	private SliceLabel timing;
	/// <summary>
	/// Stays null until Path/PathShape first runs; exitPath likewise waits for
	/// ExitPath/ExitPathShape.
	/// </summary>
	private ValueSeries path;
	private ValueSeries exitPath;
	private ShapeFormat2 trigger;
	private Bounds2 bounds;
	private BulletStyle sound;
	private string label;
	private bool curved;
	private DataSeries values;
	private bool inverted;
	private ItemCollection5 format;
	private SymbolSet currentKind;
	private DataPoint sequence;
	private bool loop;
	private bool reversed;
	private bool paused;
	private bool enabled = true;
	private ShapeFormat2 delay;
	private ShapeFormat2 start;
	private ShapeFormat2 end;
	private BorderStyle3 fill;
	private BorderStyle3 background;
	private bool hidden;
	/// <summary>
	/// Starts true and is cleared by SetHidden, so IsHiddenDefault can tell an explicit
	/// SetHidden(false) from a value never set.
	/// </summary>
	private bool hiddenDefault = true;
	private int duration;
	private int rotation;
	private int rotation2;
	/// <summary>
	/// Both delay defaults lie inside the ranges their setters accept.
	/// </summary>
	private int minDelay = 50;
	private int maxDelay = 75;
	private bool autoPlay;
	private ShapeFormat2 startState;
	private int speed = 100;
	private bool selected;
	private BorderStyle style;
	private int index;
	private SymbolSet targetKind;
	private LayoutPhase phase;
	private NodeList parent;
	private int order;
	private bool expanded;
	internal System.Drawing.Size Extent = new System.Drawing.Size(0, 0);
	private int groupIndex;
	private bool marked;

	internal DataPoint Sequence()
	{
		return this.sequence;
	}

	/// <summary>
	/// Null unless the kind at construction was Kind46 or Kind49, the only branch that creates a
	/// DataPoint.
	/// </summary>
	public IAnimationOptions PointOptions()
	{
		return this.sequence;
	}

	/// <summary>
	/// The kind is stored before anything else because ApplyKindDefaults, called last, reads it; it
	/// also needs values, sound and trigger to exist already.
	/// </summary>
	public ChartSeries(ChartData2 A_0, NodeList A_1, SymbolSet A_2)
	{
		this.data = A_0;
		this.SetCurrentKind(A_2);
		this.parent = A_1;
		this.timing = new SliceLabel(A_0, this, RenderStage.Stage12);
		this.trigger = new ShapeFormat2(A_0);
		this.bounds = new Bounds2(A_0);
		this.sound = new BulletStyle(A_0, this);
		this.startState = new ShapeFormat2(A_0);
		this.format = new ItemCollection5(A_0, this);
		this.values = new DataSeries(A_0, this);
		this.duration = 150;
		this.delay = new ShapeFormat2(A_0);
		this.start = new ShapeFormat2(A_0);
		this.end = new ShapeFormat2(A_0);
		this.fill = new BorderStyle3(A_0, this, RenderStage.Stage14);
		this.background = new BorderStyle3(A_0, this, RenderStage.Stage15);
		// Only the background helper gets a preset colour (black); fill keeps whatever
		// BorderStyle3 starts with.
		this.background.gqp().FillColor(System.Drawing.Color.Black);
		this.ApplyKindDefaults();
	}

	/// <summary>
	/// Applies per-kind presets once, at construction; changing the kind later with SetCurrentKind
	/// does not rerun it. The 100 passed to SetRotation is the upper bound that setter accepts, so
	/// it is stored.
	/// </summary>
	private void ApplyKindDefaults()
	{
		SymbolSet kind = this.CurrentKind();
		switch (kind)
		{
		case SymbolSet.Kind7:
		case SymbolSet.Kind8:
		case SymbolSet.Kind10:
		case SymbolSet.Kind11:
		case SymbolSet.Kind15:
		case SymbolSet.Kind16:
		case SymbolSet.Kind19:
		case SymbolSet.Kind20:
			this.SetRotation(100);
			return;
		case SymbolSet.Kind37:
		case SymbolSet.Kind38:
		case SymbolSet.Kind39:
		case SymbolSet.Kind57:
		case SymbolSet.Kind64:
			this.Sound().__n5feceb66ffc86f38d952786c(ActionKind.Kind1);
			return;
		case SymbolSet.Kind46:
		case SymbolSet.Kind49:
			// The new DataPoint is tied to the values collection, which is why values must be
			// created before this method runs.
			this.sequence = new DataPoint(this.data);
			this.sequence.__n5feceb66ffc86f38d952786c(this.values);
			this.SetAutoPlay(true);
			return;
		case SymbolSet.Kind60:
			this.trigger.__n5feceb66ffc86f38d952786c(default(FrameKind));
			return;
		case SymbolSet.Kind61:
			this.SetInverted(true);
			return;
		case SymbolSet.Kind62:
			this.Sound().__n5feceb66ffc86f38d952786c(ActionKind.Kind1);
			this.SetInverted(true);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Null and non-ChartSeries arguments give false, and any other instance gives false even when
	/// all its settings match.
	/// </summary>
	public override bool Equals2(object A_0)
	{
		if (A_0 == null)
		{
			return false;
		}

		if (!(A_0 is ChartSeries))
		{
			return false;
		}

		ChartSeries other = (ChartSeries)A_0;
		if ((object)this != (object)other)
		{
			return false;
		}

		return this.parent == other.parent;
	}

	public override int GetHashCode2()
	{
		// Built from the position in the parent's inner nodes plus the parent's hash, so it
		// changes when the series is moved or reparented and needs a non-null parent.
		return (this.IndexInParent() + 1).GetHashCode() + this.parent.GetHashCode();
	}

	internal ChartData2 Presentation()
	{
		return this.data;
	}

	internal void SetPresentation(ChartData2 A_0)
	{
		this.data = A_0;
	}

	internal SliceLabel Timing()
	{
		return this.timing;
	}

	public IEffectSettings TimingSettings()
	{
		return this.timing;
	}

	internal ValueSeries Path()
	{
		// Lazy creation: repeated calls return the same object, and PathShape shares this field,
		// so both accessors see one ValueSeries.
		if (this.path == null)
		{
			this.path = new ValueSeries(this.data, this);
		}

		return this.path;
	}

	public ShapeBase2 PathShape()
	{
		if (this.path == null)
		{
			this.path = new ValueSeries(this.data, this);
		}

		return this.path;
	}

	internal ValueSeries ExitPath()
	{
		if (this.exitPath == null)
		{
			this.exitPath = new ValueSeries(this.data, this);
		}

		// The call with false is made on every access, not just on creation, so any earlier change
		// to that setting on the reused object is reset.
		this.exitPath.__n6b86b273ff34fce19d6b804e(false);
		return this.exitPath;
	}

	public ShapeBase2 ExitPathShape()
	{
		if (this.exitPath == null)
		{
			this.exitPath = new ValueSeries(this.data, this);
		}

		this.exitPath.__n6b86b273ff34fce19d6b804e(false);
		return this.exitPath;
	}

	internal ShapeFormat2 Trigger()
	{
		return this.trigger;
	}

	public ChartElement TriggerElement()
	{
		return this.trigger;
	}

	internal Bounds2 Bounds()
	{
		return this.bounds;
	}

	public BrushOwner BoundsOwner()
	{
		return this.bounds;
	}

	internal BulletStyle Sound()
	{
		return this.sound;
	}

	public Hyperlink2 SoundLink()
	{
		return this.sound;
	}

	/// <summary>
	/// With no label, the fallback joins the string returned by b with Order()+1, so order 0 gives
	/// a suffix of 1. Label() instead uses the position in the parent, so the two fallbacks can
	/// differ.
	/// </summary>
	public string DisplayName()
	{
		int num = 7;
		if (this.label == null)
		{
			return string.Concat(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), (this.Order() + 1).ToString());
		}

		return this.label;
	}

	public void SetLabel(string A_0)
	{
		this.label = A_0;
	}

	public string Label()
	{
		int num = 1;
		if (this.label == null)
		{
			return Spire.Presentation.Collections.AnimationEffectCollection.b("", num) + (this.IndexInParent() + 1).ToString();
		}

		return this.label;
	}

	public bool IsCurved()
	{
		return this.curved;
	}

	public void SetCurved(bool A_0)
	{
		this.curved = A_0;
	}

	internal DataSeries Values2()
	{
		return this.values;
	}

	public IItemList2 Values()
	{
		return this.values;
	}

	public bool IsInverted()
	{
		return this.inverted;
	}

	public void SetInverted(bool A_0)
	{
		this.inverted = A_0;
	}

	internal ItemCollection5 Format2()
	{
		return this.format;
	}

	public IItemCollection Format()
	{
		return this.format;
	}

	public SymbolSet CurrentKind()
	{
		return this.currentKind;
	}

	public void SetCurrentKind(SymbolSet A_0)
	{
		this.currentKind = A_0;
	}

	public LayoutPhase Phase()
	{
		return this.phase;
	}

	public void SetPhase(LayoutPhase A_0)
	{
		this.phase = A_0;
	}

	public bool Hidden()
	{
		return this.hidden;
	}

	public void SetHidden(bool A_0)
	{
		this.hidden = A_0;
		this.hiddenDefault = false;
	}

	internal bool IsHiddenDefault()
	{
		return this.hiddenDefault;
	}

	public int Duration()
	{
		return this.duration;
	}

	public void SetDuration(int A_0)
	{
		// Values outside 0..500 are ignored and the previous value stays; SetDuration(600) on a
		// new object leaves 150.
		if (A_0 < 0 || A_0 > 500)
		{
			return;
		}

		this.duration = A_0;
	}

	public int Rotation()
	{
		return this.rotation;
	}

	public void SetRotation(int A_0)
	{
		// Out-of-range input is ignored rather than clamped; -101 keeps the old value.
		if (A_0 < -100 || A_0 > 100)
		{
			return;
		}

		this.rotation = A_0;
	}

	public bool Loop()
	{
		return this.loop;
	}

	public void SetLoop(bool A_0)
	{
		this.loop = A_0;
	}

	public bool Reversed()
	{
		return this.reversed;
	}

	public void SetReversed(bool A_0)
	{
		this.reversed = A_0;
	}

	public bool IsPaused()
	{
		return this.paused;
	}

	public void SetPaused(bool A_0)
	{
		this.paused = A_0;
	}

	internal ShapeFormat2 Start()
	{
		return this.start;
	}

	public ChartElement End()
	{
		return this.start;
	}

	internal ShapeFormat2 End2()
	{
		return this.end;
	}

	public ChartElement EndTrigger()
	{
		return this.end;
	}

	public bool Enabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool A_0)
	{
		this.enabled = A_0;
	}

	internal ShapeFormat2 DelayFormat()
	{
		return this.delay;
	}

	public ChartElement Delay()
	{
		return this.delay;
	}

	internal BorderStyle3 Fill()
	{
		return this.fill;
	}

	public ContentNode FillForeground()
	{
		return this.fill;
	}

	internal BorderStyle3 Background()
	{
		return this.background;
	}

	public ContentNode FillBackground()
	{
		return this.background;
	}

	public int Rotation2()
	{
		return this.rotation2;
	}

	public void SetRotation2(int A_0)
	{
		// The C# remainder keeps the sign of the input: 370 stores 10, -370 stores -10, 360 stores
		// 0.
		this.rotation2 = A_0 % 360;
	}

	public int MinDelay()
	{
		return this.minDelay;
	}

	public void SetMinDelay(int A_0)
	{
		// Clamps into 10..90, so 5 stores 10 and 95 stores 90, unlike SetMaxDelay, which ignores
		// bad input. The two delays are not checked against each other.
		if (A_0 < 10)
		{
			this.minDelay = 10;
			return;
		}

		if (A_0 > 90)
		{
			this.minDelay = 90;
			return;
		}

		this.minDelay = A_0;
	}

	public int MaxDelay()
	{
		return this.maxDelay;
	}

	public void SetMaxDelay(int A_0)
	{
		// Input outside 5..200 leaves maxDelay unchanged.
		if (A_0 < 5 || A_0 > 200)
		{
			return;
		}

		this.maxDelay = A_0;
	}

	public bool AutoPlay()
	{
		return this.autoPlay;
	}

	public void SetAutoPlay(bool A_0)
	{
		this.autoPlay = A_0;
	}

	internal ShapeFormat2 StartState()
	{
		return this.startState;
	}

	public ChartElement StartTrigger()
	{
		return this.startState;
	}

	public int Speed()
	{
		return this.speed;
	}

	public void SetSpeed(int A_0)
	{
		// Only an upper cap of 300 is applied; zero and negative values are stored as given.
		if (A_0 > 300)
		{
			this.speed = 300;
			return;
		}

		this.speed = A_0;
	}

	public bool Selected()
	{
		return this.selected;
	}

	public void SetSelected(bool A_0)
	{
		this.selected = A_0;
	}

	public BorderStyle Style()
	{
		return this.style;
	}

	public void SetStyle(BorderStyle A_0)
	{
		this.style = A_0;
	}

	public int Index()
	{
		return this.index;
	}

	public void SetIndex(int A_0)
	{
		this.index = A_0;
	}

	/// <summary>
	/// SetValues and SetValueArray reach the same method on the same DataSeries, one through
	/// Values2 and one through the field; UpdateValues calls a different method.
	/// </summary>
	public void SetValues(params double[] A_0)
	{
		this.Values2().__nd4735e3a265e16eee03f5971(A_0);
	}

	public void UpdateValues(params double[] A_0)
	{
		this.Values2().hvu(A_0);
	}

	public void SetValueArray(params double[] A_0)
	{
		this.values.__nd4735e3a265e16eee03f5971(A_0);
	}

	/// <summary>
	/// Mode is derived from the curved flag alone; SetMode maps every value other than Curved to
	/// false.
	/// </summary>
	internal ArrowType2 Mode()
	{
		if (this.IsCurved())
		{
			return ArrowType2.Curved;
		}

		return ArrowType2.Straight;
	}

	internal void SetMode(ArrowType2 A_0)
	{
		if (A_0 == ArrowType2.Curved)
		{
			this.SetCurved(true);
			return;
		}

		this.SetCurved(false);
	}

	internal SymbolSet TargetKind()
	{
		return this.targetKind;
	}

	internal void SetTargetKind(SymbolSet A_0)
	{
		this.targetKind = A_0;
	}

	/// <summary>
	/// Linear scan: an empty array gives false, and a null array throws NullReferenceException on
	/// Length.
	/// </summary>
	internal bool IsCurrentKindIn(SymbolSet[] A_0)
	{
		for (int i = 0; i < A_0.Length; i++)
		{
			if (this.CurrentKind() == A_0[i])
			{
				return true;
			}
		}

		return false;
	}

	internal bool IsTargetKindIn(SymbolSet[] A_0)
	{
		for (int i = 0; i < A_0.Length; i++)
		{
			if (this.targetKind == A_0[i])
			{
				return true;
			}
		}

		return false;
	}

	internal NodeList Parent()
	{
		return this.parent;
	}

	internal void SetParent(NodeList A_0)
	{
		this.parent = A_0;
	}

	/// <summary>
	/// Needs a non-null parent; the result drives both Label and GetHashCode2.
	/// </summary>
	internal int IndexInParent()
	{
		return this.parent.GetInnerNodes().IndexOf(this);
	}

	public int Order()
	{
		return this.order;
	}

	public void SetOrder(int A_0)
	{
		this.order = A_0;
	}

	internal bool IsExpanded()
	{
		return this.expanded;
	}

	internal void SetExpanded(bool A_0)
	{
		this.expanded = A_0;
	}

	internal bool IsRemote()
	{
		// These thirteen kinds are the same list IsEnabled checks, but IsEnabled additionally
		// requires the trigger to report HasFill.
		switch (this.CurrentKind())
		{
		case SymbolSet.Kind37:
		case SymbolSet.Kind38:
		case SymbolSet.Kind39:
		case SymbolSet.Kind40:
		case SymbolSet.Kind41:
		case SymbolSet.Kind42:
		case SymbolSet.Kind57:
		case SymbolSet.Kind58:
		case SymbolSet.Kind60:
		case SymbolSet.Kind61:
		case SymbolSet.Kind62:
		case SymbolSet.Kind63:
		case SymbolSet.Kind64:
			return true;
		default:
			return false;
		}
	}

	internal bool IsEnabled()
	{
		switch (this.CurrentKind())
		{
		case SymbolSet.Kind37:
		case SymbolSet.Kind38:
		case SymbolSet.Kind39:
		case SymbolSet.Kind40:
		case SymbolSet.Kind41:
		case SymbolSet.Kind42:
		case SymbolSet.Kind57:
		case SymbolSet.Kind58:
		case SymbolSet.Kind60:
		case SymbolSet.Kind61:
		case SymbolSet.Kind62:
		case SymbolSet.Kind63:
		case SymbolSet.Kind64:
			return this.Trigger().HasFill();
		default:
			return false;
		}
	}

	public int GroupIndex()
	{
		return this.groupIndex;
	}

	public void SetGroupIndex(int A_0)
	{
		this.groupIndex = A_0;
	}

	internal bool IsTextKind()
	{
		return this.CurrentKind() == SymbolSet.Kind14;
	}

	/// <summary>
	/// The kind predicates overlap: Kind1 and Kind4 also pass IsPictureKind, Kind38 and Kind41 also
	/// pass IsRemote, so callers cannot treat them as exclusive.
	/// </summary>
	internal bool IsShapeKind()
	{
		switch (this.CurrentKind())
		{
		case SymbolSet.Kind1:
		case SymbolSet.Kind4:
		case SymbolSet.Kind7:
		case SymbolSet.Kind10:
		case SymbolSet.Kind15:
		case SymbolSet.Kind19:
		case SymbolSet.Kind22:
		case SymbolSet.Kind25:
		case SymbolSet.Kind29:
		case SymbolSet.Kind32:
		case SymbolSet.Kind38:
		case SymbolSet.Kind41:
		case SymbolSet.Kind51:
		case SymbolSet.Kind54:
			return true;
		default:
			return false;
		}
	}

	internal bool IsPictureKind()
	{
		SymbolSet kind = this.CurrentKind();
		return kind == SymbolSet.Kind1 || kind == SymbolSet.Kind4;
	}

	internal bool IsGroupKind()
	{
		// Kind2 and Kind5 also pass IsConnectorKind, and Kind39 and Kind42 pass IsRemote as well.
		switch (this.CurrentKind())
		{
		case SymbolSet.Kind2:
		case SymbolSet.Kind5:
		case SymbolSet.Kind8:
		case SymbolSet.Kind11:
		case SymbolSet.Kind16:
		case SymbolSet.Kind20:
		case SymbolSet.Kind23:
		case SymbolSet.Kind26:
		case SymbolSet.Kind30:
		case SymbolSet.Kind33:
		case SymbolSet.Kind39:
		case SymbolSet.Kind42:
		case SymbolSet.Kind52:
		case SymbolSet.Kind55:
			return true;
		default:
			return false;
		}
	}

	internal bool IsConnectorKind()
	{
		SymbolSet kind = this.CurrentKind();
		return kind == SymbolSet.Kind2 || kind == SymbolSet.Kind5;
	}

	internal bool IsLineKind()
	{
		// Kind45 and Kind48 also pass IsTableKind; Kind46 and Kind49 are the kinds that get a
		// DataPoint at construction.
		switch (this.CurrentKind())
		{
		case SymbolSet.Kind35:
		case SymbolSet.Kind36:
		case SymbolSet.Kind44:
		case SymbolSet.Kind45:
		case SymbolSet.Kind46:
		case SymbolSet.Kind47:
		case SymbolSet.Kind48:
		case SymbolSet.Kind49:
			return true;
		default:
			return false;
		}
	}

	internal bool IsTableKind()
	{
		SymbolSet kind = this.CurrentKind();
		return kind == SymbolSet.Kind45 || kind == SymbolSet.Kind48;
	}

	internal bool IsChartKind()
	{
		switch (this.CurrentKind())
		{
		case SymbolSet.Kind57:
		case SymbolSet.Kind58:
		case SymbolSet.Kind59:
			return true;
		default:
			return false;
		}
	}

	internal bool IsSmartArtKind()
	{
		// Both kinds listed here also pass IsOleKind.
		switch (this.CurrentKind())
		{
		case SymbolSet.Kind12:
		case SymbolSet.Kind13:
			return true;
		default:
			return false;
		}
	}

	internal bool IsOleKind()
	{
		switch (this.CurrentKind())
		{
		case SymbolSet.Kind12:
		case SymbolSet.Kind13:
		case SymbolSet.Kind60:
		case SymbolSet.Kind61:
		case SymbolSet.Kind62:
		case SymbolSet.Kind63:
		case SymbolSet.Kind64:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Stops at the first data point whose clw().ckf() is true; an empty values collection gives
	/// false.
	/// </summary>
	internal bool GetEnumerator3()
	{
		foreach (DataPoint point in this.Values2())
		{
			if (point.clw().ckf())
			{
				return true;
			}
		}

		return false;
	}

	public bool Marked()
	{
		return this.marked;
	}

	public void SetMarked(bool A_0)
	{
		this.marked = A_0;
	}
}

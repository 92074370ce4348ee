/*
 * Holds the settings of one effect tied to a PrintLayout and chosen by an AxisDirection kind,
 * mostly as paired get and set methods over private fields. The constructor fills defaults and
 * builds three LineFormat timelines, an EffectTimer, a ShapeTextFormat and a LabelPosition,
 * handing this to the last three so they can reach back into this object. Some setters also change
 * a status flag or the state (easing, duration, offsets, distance), and some ignore or reject
 * values outside a range. While IsRunning is true, the Scaled getters return values as logarithms
 * in LogBase, and ClampOffset uses those values as its bounds.
 */
using System;
using System.Collections;
using System.Drawing;

using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;


internal class AnimationEffect6 : IRenderOptions
{
	private PrintLayout slide;

	private AxisDirection kind;

	private bool isActive;

	private LineFormat timeline;

	private CropMode easing;

	private AxisKind spin;

	private double duration;

	private CrossesCode state;

	private bool isRunning;

	private bool isLooping;

	private bool isPreserved;

	private LineFormat mainTimeline;

	private LineFormat auxTimeline;

	private Alignment6 repeatMode;

	private double repeatCount;

	private CropMode fadeEase;

	private double startOffset;

	private Alignment6 restartMode;

	private double endOffset;

	private CropMode moveEase;

	private double moveDistance;

	private QuadKind fillMode;

	private ShapeTextFormat keyFrames;

	private int frameCount;

	private bool isAutoReverse;

	private int loopLimit;

	private EffectTimer timer;

	private bool isReady;

	private bool isPathDirty;

	private bool isSpeedDirty;

	private bool isInitialized;

	private LabelPosition motionPath;

	internal double originX;

	internal double originY;

	internal double targetX;

	internal double targetY;

	internal float scaleX;

	internal float scaleY;

	internal float rotation;

	internal float skewX;

	internal float skewY;

	internal float alpha;

	internal ArrayList pathPoints;

	internal int pointCount;

	internal bool needsRefresh;

	private SaveOption group;

	private bool isAnimating;

	/// <summary>
	/// Starts true, unlike the other status flags, which take their first value in the constructor.
	/// </summary>
	private bool isVisible = true;

	internal ArrayList observers = new ArrayList();

	internal bool autoStart = true;

	/// <summary>
	/// Defaults to 10, which lies inside the 2 to 1000 range that the LogBase setter enforces.
	/// </summary>
	private double logBase = 10.0;

	/// <summary>
	/// Both points start as PointF.Empty and change only through their setters.
	/// </summary>
	private PointF centerPoint = PointF.Empty;

	private PointF anchorPoint = PointF.Empty;

	[System.Runtime.CompilerServices.SpecialName]
	internal SaveOption Group()
	{
		return group;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Group(SaveOption value)
	{
		group = value;
	}

	/// <summary>
	/// True only for kinds 0 and 2, while CanStop covers kinds 1 and 3, so the two never hold for
	/// the same kind and both are false for kind 4 or any other value.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool CanStart()
	{
		return (int)Kind() == 0 || Kind() == (AxisDirection)2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool CanStop()
	{
		return Kind() == (AxisDirection)1 || Kind() == (AxisDirection)3;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsAnimating()
	{
		return isAnimating;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void IsAnimating(bool value)
	{
		isAnimating = value;
	}

	internal AnimationEffect6(PrintLayout slide, AxisDirection kind)
	{
		this.slide = slide;
		this.kind = kind;
		isActive = true;
		// The three timelines are built with different EffectKind3 values (4, 2 and 3), so each
		// one is a separate LineFormat on the same slide.
		timeline = new LineFormat(slide, (EffectKind3)4);
		easing = (CropMode)1;
		spin = (AxisKind)1;
		state = (CrossesCode)0;
		mainTimeline = new LineFormat(slide, (EffectKind3)2);
		auxTimeline = new LineFormat(slide, (EffectKind3)3);
		// The auxiliary timeline is always put in FrameKind state 0, but the main timeline gets
		// that state only for kinds 0, 2, 3 and 4. Kind 1 keeps whatever state LineFormat sets on
		// creation.
		auxTimeline.State((FrameKind)0);
		switch (kind)
		{
		case (AxisDirection)4:
			IsActive(true);
			mainTimeline.State((FrameKind)0);
			break;
		case (AxisDirection)0:
		case (AxisDirection)2:
		case (AxisDirection)3:
			mainTimeline.State((FrameKind)0);
			break;
		}
		// The timer gets this while the constructor is still running, so any fields assigned below
		// this line still hold their default values (false, 0 or null) if EffectTimer reads them
		// during its own construction.
		timer = new EffectTimer(slide, this, (RenderStage)9, (EffectKind3)11);
		isRunning = false;
		isLooping = false;
		isPreserved = true;
		repeatMode = (Alignment6)3;
		repeatCount = 0.0;
		fadeEase = (CropMode)1;
		startOffset = 0.0;
		restartMode = (Alignment6)2;
		endOffset = 0.0;
		moveEase = (CropMode)1;
		moveDistance = 0.0;
		fillMode = (QuadKind)2;
		keyFrames = new ShapeTextFormat(this);
		frameCount = 1;
		isAutoReverse = true;
		loopLimit = 1;
		isReady = true;
		isPathDirty = true;
		isSpeedDirty = true;
		isInitialized = true;
		pathPoints = new ArrayList();
		// Built last, after every other field has its starting value, and also given this.
		motionPath = new LabelPosition(slide, this, (RenderStage)13);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PrintLayout Slide()
	{
		return slide;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal AxisDirection Kind()
	{
		return kind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsActive()
	{
		return isActive;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsActive(bool value)
	{
		isActive = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LineFormat Timeline()
	{
		return timeline;
	}

	/// <summary>
	/// Returns the same instance as Timeline, typed as ChartElement, so a change made through
	/// either one is seen through both. The other View, Target and Source getters below work the
	/// same way.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public ChartElement TimelineView()
	{
		return timeline;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CropMode Easing()
	{
		return easing;
	}

	/// <summary>
	/// Any new easing clears IsPreserved, even when the value equals the current one.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void EaseType(CropMode value)
	{
		easing = value;
		IsPreserved(false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AxisKind Spin()
	{
		return spin;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Spin(AxisKind value)
	{
		spin = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Duration()
	{
		return duration;
	}

	/// <summary>
	/// Setting any duration moves the state to CrossesCode 2, replacing the state set before.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void Duration(double value)
	{
		duration = value;
		state = (CrossesCode)2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CrossesCode State()
	{
		return state;
	}

	/// <summary>
	/// Only state 1 sets needsRefresh. This setter never clears the flag, and other values leave it
	/// as it is.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void State(CrossesCode value)
	{
		state = value;
		if (value == (CrossesCode)1)
		{
			needsRefresh = true;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsRunning()
	{
		return isRunning;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsRunning(bool value)
	{
		isRunning = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double LogBase()
	{
		return logBase;
	}

	/// <summary>
	/// Values below 2 or above 1000 throw ArgumentException, and logBase stays unchanged.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void LogBase(double value)
	{
		if (value < 2.0 || value > 1000.0)
		{
			throw new ArgumentException(AnimationEffectCollection.b("", 1));
		}
		// When the helper reports more than one, the value is rounded to two decimals and the last
		// character of its text form is dropped. For example, 2.567 rounds to 2.57, whose text
		// "2.57" becomes "2.5", so logBase becomes 2.5. The conversion back uses the current
		// culture, the same one ToString used.
		if (ShapeLayoutHelper.GetSignificantDigits(value) > 1)
		{
			double num = Math.Round(value, 2);
			logBase = Convert.ToDouble(num.ToString().Substring(0, num.ToString().Length - 1));
		}
		else
		{
			logBase = value;
		}
	}

	/// <summary>
	/// Math.Log with the stored base: with base 10, a value of 100 gives 2. A value of 0 gives
	/// negative infinity and a negative value gives NaN.
	/// </summary>
	internal double ComputeLog(double value)
	{
		double result = Math.Log(value, LogBase());
		return result;
	}

	/// <summary>
	/// Inverse of ComputeLog for the same base: with base 10, an input of 2 gives 100.
	/// </summary>
	internal double ComputePow(double value)
	{
		return Math.Pow(LogBase(), value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLooping()
	{
		return isLooping;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsLooping(bool value)
	{
		isLooping = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsPreserved()
	{
		return isPreserved;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsPreserved(bool value)
	{
		isPreserved = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsVisible()
	{
		return isVisible;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsVisible(bool value)
	{
		isVisible = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LineFormat MainTimeline()
	{
		return mainTimeline;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ChartElement MainTimelineView()
	{
		return mainTimeline;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LineFormat AuxTimeline()
	{
		return auxTimeline;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ChartElement AuxTimelineView()
	{
		return auxTimeline;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Alignment6 RepeatMode()
	{
		return repeatMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RepeatMode(Alignment6 value)
	{
		repeatMode = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double RepeatCount()
	{
		return repeatCount;
	}

	/// <summary>
	/// Zero and negative values are ignored without error. A positive value is stored and also
	/// clears isSpeedDirty.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void RepeatCount(double value)
	{
		if (value > 0.0)
		{
			repeatCount = value;
			isSpeedDirty = false;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CropMode FadeEase()
	{
		return fadeEase;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void FadeEase(CropMode value)
	{
		fadeEase = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double StartOffset()
	{
		return startOffset;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void StartOffset(double value)
	{
		// Every assignment, whatever its value, sets isPathDirty to false.
		startOffset = value;
		isPathDirty = false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Alignment6 RestartMode()
	{
		return restartMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void RestartMode(Alignment6 value)
	{
		restartMode = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double EndOffset()
	{
		return endOffset;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void EndOffset(double value)
	{
		// Every assignment marks the effect as not initialized.
		endOffset = value;
		IsInitialized(false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CropMode MoveEase()
	{
		return moveEase;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void MoveEase(CropMode value)
	{
		moveEase = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double MoveDistance()
	{
		return moveDistance;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void MoveDistance(double value)
	{
		// Every assignment sets IsReady to false.
		moveDistance = value;
		IsReady(false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public QuadKind FillMode()
	{
		return fillMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void FillMode(QuadKind value)
	{
		fillMode = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeTextFormat KeyFrames()
	{
		return keyFrames;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ITextStyle KeyFramesView()
	{
		return keyFrames;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int FrameCount()
	{
		return frameCount;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void FrameCount(int value)
	{
		// Non-positive counts are ignored, so frameCount stays at least 1, its starting value.
		if (value > 0)
		{
			frameCount = value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsAutoReverse()
	{
		return isAutoReverse;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsAutoReverse(bool value)
	{
		isAutoReverse = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int LoopLimit()
	{
		return loopLimit;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void LoopLimit(int value)
	{
		// Same rule as FrameCount: loopLimit starts at 1 and only positive values replace it.
		if (value > 0)
		{
			loopLimit = value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal EffectTimer Timer()
	{
		return timer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ITextSettings TimerTarget()
	{
		return timer;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsReady()
	{
		return isReady;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsReady(bool value)
	{
		isReady = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsPathDirty()
	{
		return isPathDirty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsPathDirty(bool value)
	{
		isPathDirty = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSpeedDirty()
	{
		return isSpeedDirty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsSpeedDirty(bool value)
	{
		isSpeedDirty = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsInitialized()
	{
		return isInitialized;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsInitialized(bool value)
	{
		isInitialized = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal LabelPosition MotionPath()
	{
		return motionPath;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IMotionPathSource PathSource()
	{
		return motionPath;
	}

	/// <summary>
	/// The five Scaled getters share one pattern: while running they pass the raw value through
	/// ComputeLog, and otherwise they return it unchanged. With base 10 and a start offset of 1000,
	/// a running effect reports 3, while a stopped one reports 1000. A raw value of 0 gives
	/// negative infinity while running.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal double ScaledStartOffset()
	{
		if (IsRunning())
		{
			return ComputeLog(StartOffset());
		}
		return StartOffset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double ScaledMoveDistance()
	{
		if (IsRunning())
		{
			return ComputeLog(MoveDistance());
		}
		return MoveDistance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double ScaledDuration()
	{
		if (IsRunning())
		{
			return ComputeLog(Duration());
		}
		return Duration();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double ScaledRepeatCount()
	{
		if (IsRunning())
		{
			return ComputeLog(RepeatCount());
		}
		return RepeatCount();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double ScaledEndOffset()
	{
		if (IsRunning())
		{
			return ComputeLog(EndOffset());
		}
		return EndOffset();
	}

	/// <summary>
	/// The upper bound is ScaledStartOffset and the lower bound is ScaledMoveDistance. With bounds
	/// 5 and 2, an input of 7 becomes 5 and an input of 1 becomes 2. The lower bound is applied
	/// second, so it wins when the bounds cross: with bounds 1 and 3, an input of 2 drops to 1 and
	/// then rises to 3.
	/// </summary>
	internal double ClampOffset(double value)
	{
		if (value > ScaledStartOffset())
		{
			value = ScaledStartOffset();
		}
		if (value < ScaledMoveDistance())
		{
			value = ScaledMoveDistance();
		}
		return value;
	}

	/// <summary>
	/// Maps each kind to one of the slide's four page views: 0 to three, 1 to one, 2 to four and 3
	/// to two. Kind 4 and any other value return null, so callers must handle a null result.
	/// </summary>
	internal AnimationEffect6 ResolveEffect()
	{
		switch (Kind())
		{
		case (AxisDirection)0:
			return Slide().GetPageThreeView();
		case (AxisDirection)1:
			return Slide().GetPageOneView();
		case (AxisDirection)2:
			return Slide().GetPageFourView();
		case (AxisDirection)3:
			return Slide().GetPageTwoView();
		default:
			return null;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PointF CenterPoint()
	{
		return centerPoint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void CenterPoint(PointF value)
	{
		centerPoint = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PointF AnchorPoint()
	{
		return anchorPoint;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void AnchorPoint(PointF value)
	{
		anchorPoint = value;
	}
}

/*
 * Holds the settings of one chart element. These are a border line format, an owning item
 * collection, numeric layout values, visibility flags, and a label text that is either stored or
 * built from the series. The constructor creates the line format and label settings against the
 * given layout and sets defaults, so every accessor returns a value from the start. Most members
 * are plain get/set pairs. Two setters also change other state: setting the scale marks it as
 * explicitly set, and setting the display text turns generated text off.
 */
using Spire.Presentation.Collections;
using LanvoDex.Graphics;
using Spire.Presentation.Drawing;
using System.Drawing;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
internal class BackgroundStyle : Element2
{
	private LineFormat line;

	/// <summary>
	/// The collection passed to the constructor; DisplayText reads its Source series, so it must be
	/// usable whenever generated text is enabled.
	/// </summary>
	private ItemCollection4 sequence;

	private double length;

	private bool manual;

	private bool hidden;

	private double offset;

	private double scale;

	private bool enabled;

	private string displayText;

	private int duration;

	private int repeatIndex;

	private Alignment4 kind;

	private SliceLabel2 label;

	private double[] keyframes;

	private double weight;

	private bool hasScale;

	private int order;

	private bool frozen;

	internal PointF origin = PointF.Empty;

	[SpecialName]
	internal ItemCollection4 EffectSequenceAccessor()
	{
		return sequence;
	}

	[SpecialName]
	public IItemCollection Sequence()
	{
		return sequence;
	}

	[SpecialName]
	internal LineFormat EffectSlotAccessor()
	{
		return line;
	}

	[SpecialName]
	public ChartElement Border()
	{
		return line;
	}

	[SpecialName]
	public double Length()
	{
		return length;
	}

	[SpecialName]
	public void SetLength(double A_0)
	{
		length = A_0;
	}

	[SpecialName]
	public bool IsManual()
	{
		return manual;
	}

	[SpecialName]
	public void SetManual(bool A_0)
	{
		manual = A_0;
	}

	[SpecialName]
	public bool IsHidden()
	{
		return hidden;
	}

	[SpecialName]
	public void SetHidden(bool A_0)
	{
		hidden = A_0;
	}

	[SpecialName]
	public double Offset()
	{
		return offset;
	}

	[SpecialName]
	public void SetOffset(double A_0)
	{
		offset = A_0;
	}

	[SpecialName]
	public double Scale()
	{
		return scale;
	}

	[SpecialName]
	public void SetScale(double A_0)
	{
		scale = A_0;
		// Recorded so HasScale can tell a scale set to 0.0 from the constructor default of 0.0;
		// nothing in this class clears it again.
		hasScale = true;
	}

	[SpecialName]
	internal bool HasScale()
	{
		return hasScale;
	}

	[SpecialName]
	public bool IsEnabled()
	{
		return enabled;
	}

	[SpecialName]
	public void SetEnabled(bool A_0)
	{
		enabled = A_0;
	}

	[SpecialName]
	public string DisplayText()
	{
		// When enabled, the text is rebuilt from the series name on every call and the stored
		// displayText is ignored; when disabled, the stored text is returned unchanged.
		if (IsEnabled())
		{
			ChartSeries2 series = sequence.Source();
			Alignment4 alignment = Kind();
			switch (alignment)
			{
			case Alignment4.Left:
				return "" + series.GetName() + "";
			case Alignment4.Center:
				return "" + series.GetName() + "";
			case Alignment4.Right:
				return "" + series.GetName() + "";
			case Alignment4.Justify:
				// Only the Justify kind puts the repeat index in front of the series name; with
				// the default repeatIndex of 2 the result starts with "2".
				return repeatIndex + "" + series.GetName() + "";
			case Alignment4.Distributed:
				return "" + series.GetName() + "";
			case Alignment4.Top:
				return "" + series.GetName() + "";
			}
			// A kind outside these six cases returns an empty string, not the stored text.
			return "";
		}
		return displayText;
	}

	[SpecialName]
	public void SetDisplayText(string A_0)
	{
		displayText = A_0;
		// Storing a text switches generation off, so DisplayText returns this string until
		// SetEnabled(true) is called again.
		SetEnabled(false);
	}

	[SpecialName]
	public int Duration()
	{
		return duration;
	}

	[SpecialName]
	public void SetDuration(int A_0)
	{
		duration = A_0;
	}

	[SpecialName]
	public int RepeatIndex()
	{
		return repeatIndex;
	}

	[SpecialName]
	public void SetRepeatIndex(int A_0)
	{
		repeatIndex = A_0;
	}

	[SpecialName]
	public Alignment4 Kind()
	{
		return kind;
	}

	[SpecialName]
	public void SetKind(Alignment4 A_0)
	{
		kind = A_0;
	}

	[SpecialName]
	internal SliceLabel2 TimelineAccessor()
	{
		return label;
	}

	[SpecialName]
	public IEffectSettings EffectSettings()
	{
		return label;
	}

	[SpecialName]
	internal double[] Keyframes()
	{
		return keyframes;
	}

	[SpecialName]
	internal void SetKeyframes(double[] A_0)
	{
		keyframes = A_0;
	}

	[SpecialName]
	internal double Weight()
	{
		return weight;
	}

	[SpecialName]
	internal void SetWeight(double A_0)
	{
		weight = A_0;
	}

	[SpecialName]
	public int Order()
	{
		return order;
	}

	[SpecialName]
	public void SetOrder(int A_0)
	{
		order = A_0;
	}

	[SpecialName]
	internal bool IsFrozen()
	{
		return frozen;
	}

	[SpecialName]
	internal void SetFrozen(bool A_0)
	{
		frozen = A_0;
	}

	internal BackgroundStyle(PrintLayout A_0, ItemCollection4 A_1)
	{
		// The border and the label settings are built on the same layout, and the label also
		// receives this instance as its owner.
		line = new LineFormat(A_0, EffectKind3.DataLabel);
		sequence = A_1;
		length = 0.0;
		manual = false;
		hidden = false;
		offset = 0.0;
		scale = 0.0;
		enabled = false;
		displayText = "";
		// duration and repeatIndex both start at 2, so a Justify label shows 2 before any
		// SetRepeatIndex call.
		duration = 2;
		repeatIndex = 2;
		kind = Alignment4.Left;
		label = new SliceLabel2(A_0, this, RenderStage.DataLabel);
	}
}

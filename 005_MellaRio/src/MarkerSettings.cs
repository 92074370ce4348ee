/*
 * Holds a marker's symbol, size, fill, border and effect, creating the fill, border and effect
 * objects only when they are first requested. The constructor picks a default size of 7 for Open
 * XML workbooks and 5 for others. Public setters call DetachFromOwner, which disables auto update
 * on the series format, and most then call AssignAutoSymbol so that an Automatic symbol becomes a
 * concrete one. The Raw and Apply methods change state without these steps. GetOwnerChart reaches
 * the chart through whichever owner type is held.
 */
using System;
using System.Drawing;

internal class MarkerSettings
{
	private FillFormat2 fill;
	private Annotation border;
	private MarkerKind2 kind;
	private object owner;
	private SeriesFormat format;
	private EffectFormat effect;
	/// <summary>
	/// Kept as is when the format has no source chart; otherwise the constructor sets it.
	/// </summary>
	private int size = 5;
	internal bool autoSize = true;

	internal MarkerSettings(object owner, SeriesFormat format)
	{
		this.owner = owner;
		this.format = format;
		ChartModel2 chart = format.GetSourceItem();
		if (chart != null)
		{
			if (chart.Workbook.GetOptions().IsOpenXml())
			{
				size = 7;
				return;
			}
			size = 5;
		}
	}

	internal void DetachFromOwner()
	{
		format.DisableAutoUpdate(null);
	}

	public FillFormat2 GetFill()
	{
		if (fill == null)
		{
			fill = new FillFormat2(format.GetSourceItem(), this);
		}
		return fill;
	}

	public Annotation GetBorder()
	{
		if (border == null)
		{
			border = new Annotation(format.GetSourceItem(), this);
		}
		return border;
	}

	public MarkerKind2 GetSymbol()
	{
		return kind;
	}

	public void SetSymbol(MarkerKind2 value)
	{
		kind = value;
		DetachFromOwner();
		// Automatic and None also set the fill color source and the border visibility to match;
		// other symbols leave the fill and border alone.
		if (value == MarkerKind2.Automatic)
		{
			GetFill().SetColorSource(ColorSourceKind.Automatic);
			GetBorder().SetVisibility(ElementVisibility.Automatic);
		}
		else if (value == MarkerKind2.None)
		{
			GetFill().SetColorSource(ColorSourceKind.None);
			GetBorder().SetVisibility(ElementVisibility.None);
		}
	}

	internal void SetSymbolRaw(MarkerKind2 value)
	{
		kind = value;
	}

	public int GetSize()
	{
		return size;
	}

	public void SetSize(int value)
	{
		// Accepts 2 through 72 inclusive, and anything else throws before any state changes.
		if (value < 2 || value > 72)
		{
			throw new ArgumentException("Invalid marker size : it must be between 2 and 72.");
		}
		size = value;
		DetachFromOwner();
		AssignAutoSymbol();
		autoSize = false;
	}

	internal Annotation PeekBorder()
	{
		return border;
	}

	internal FillFormat2 PeekFill()
	{
		return fill;
	}

	internal void ApplyFormatCode(ChartCommand command)
	{
		// Line, stacked line, smooth or straight scatter and radar commands turn markers off, and
		// any other command leaves them unchanged.
		switch (command)
		{
			case ChartCommand.Line:
			case ChartCommand.LineStacked:
			case ChartCommand.LineStacked100:
			case ChartCommand.ScatterSmooth:
			case ChartCommand.ScatterStraight:
			case ChartCommand.Radar:
				SetSymbol(MarkerKind2.None);
				DetachFromOwner();
				break;
		}
	}

	internal void CopyFrom(MarkerSettings source)
	{
		kind = source.kind;
		// Copying goes through SetSize, so it also checks the size, detaches the format and may
		// resolve the Automatic symbol copied just above; autoSize is then restored from the
		// source.
		SetSize(source.GetSize());
		autoSize = source.autoSize;
		// Fill, border and effect are rebuilt against this object's own source chart only when the
		// source has them; ones already here are kept when the source has none.
		if (source.fill != null)
		{
			fill = new FillFormat2(format.GetSourceItem(), this);
			fill.CopyFrom(source.fill);
		}
		if (source.border != null)
		{
			border = new Annotation(format.GetSourceItem(), this);
			border.CopyFrom(source.border);
		}
		if (source.effect != null)
		{
			effect = new EffectFormat(format.GetSourceItem(), this, EffectType.Marker);
			effect.CopyFrom(source.effect);
		}
	}

	internal Color GetColor()
	{
		return GetFill().GetColor();
	}

	internal void SetColor(Color value)
	{
		GetFill().SetColor(value);
		GetFill().SetColorSource(ColorSourceKind.Custom);
		DetachFromOwner();
		AssignAutoSymbol();
	}

	internal ElementVisibility GetFillKind()
	{
		if (fill != null)
		{
			// A Custom color source still reads as Automatic while the fill style is automatic,
			// and a missing fill or an unlisted source also reads as Automatic.
			switch (fill.GetColorSource())
			{
				case ColorSourceKind.Automatic:
					return ElementVisibility.Automatic;
				case ColorSourceKind.Custom:
					if (!fill.Style.IsAutomatic())
					{
						return ElementVisibility.Custom;
					}
					return ElementVisibility.Automatic;
				case ColorSourceKind.None:
					return ElementVisibility.None;
			}
		}
		return ElementVisibility.Automatic;
	}

	internal void SetFillKind(ElementVisibility value)
	{
		switch (value)
		{
			case ElementVisibility.None:
				GetFill().SetColorSource(ColorSourceKind.None);
				break;
			case ElementVisibility.Automatic:
				GetFill().SetColorSource(ColorSourceKind.Automatic);
				// Automatic also marks the fill style as automatic, which GetFillKind checks in
				// its Custom case.
				GetFill().Style.SetAutomatic(true);
				break;
			default:
				GetFill().SetColorSource(ColorSourceKind.Custom);
				break;
		}
		DetachFromOwner();
		AssignAutoSymbol();
	}

	internal Color GetBorderColor()
	{
		return GetBorder().GetColor();
	}

	internal void SetBorderColor(Color value)
	{
		GetBorder().SetColor(value);
		GetBorder().SetVisibility(ElementVisibility.Custom);
		DetachFromOwner();
		AssignAutoSymbol();
	}

	internal ElementVisibility GetBorderKind()
	{
		return GetBorder().GetVisibility();
	}

	internal void SetBorderKind(ElementVisibility value)
	{
		GetBorder().SetVisibility(value);
		DetachFromOwner();
		AssignAutoSymbol();
	}

	internal void ApplyFillKind(ElementVisibility value)
	{
		// Unlike SetFillKind, Automatic here only marks the style as automatic and leaves the
		// color source as it was; nothing is detached or resolved.
		switch (value)
		{
			case ElementVisibility.None:
				GetFill().SetColorSource(ColorSourceKind.None);
				return;
			case ElementVisibility.Automatic:
				GetFill().Style.SetAutomatic(true);
				return;
		}
		GetFill().SetColorSource(ColorSourceKind.Custom);
	}

	internal void SetBorderKindRaw(ElementVisibility value)
	{
		GetBorder().SetVisibility(value);
	}

	internal ChartModel2 GetOwnerChart()
	{
		if (owner == null)
		{
			return null;
		}
		// Axis3 and Annotation2 owners reach the chart through their series or owner, and an owner
		// of any other type gives null.
		if (owner is Axis3 axis)
		{
			return axis.GetSeries().GetCollection().GetChart();
		}
		if (owner is ChartSeries4 series)
		{
			return series.GetCollection().GetChart();
		}
		if (owner is Annotation2 annotation)
		{
			return annotation.GetOwner().GetChart();
		}
		return null;
	}

	private void AssignAutoSymbol()
	{
		if (kind != MarkerKind2.Automatic)
		{
			return;
		}
		if (owner is ChartSeries4 series)
		{
			// A non-negative index maps to 2..10 and cycles through nine symbols: index 0 gives
			// Diamond, 4 gives Star and 9 wraps back to Diamond. A negative index that is not a
			// multiple of 9, such as -1, gives 1 and falls to None.
			int index = series.GetIndex() % 9 + 2;
			switch (index)
			{
				case 2:
					kind = MarkerKind2.Diamond;
					return;
				case 3:
					kind = MarkerKind2.Square;
					return;
				case 4:
					kind = MarkerKind2.Triangle;
					return;
				case 5:
					kind = MarkerKind2.X;
					return;
				case 6:
					kind = MarkerKind2.Star;
					return;
				case 7:
					kind = MarkerKind2.Circle;
					return;
				case 8:
					kind = MarkerKind2.Plus;
					return;
				case 9:
					kind = MarkerKind2.Dash;
					return;
				case 10:
					kind = MarkerKind2.Dot;
					return;
				default:
					kind = MarkerKind2.None;
					return;
			}
		}
		// An owner that is not a ChartSeries4 always gets Diamond.
		kind = MarkerKind2.Diamond;
	}

	internal EffectFormat GetLabel()
	{
		if (effect == null)
		{
			// The Marker effect format is created on the first call and reused after that.
			effect = new EffectFormat(format.GetSourceItem(), this, EffectType.Marker);
		}
		return effect;
	}

	internal object GetOwner()
	{
		return owner;
	}
}

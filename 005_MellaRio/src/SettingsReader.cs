internal partial class SettingsReader
{
	/// <summary>
	/// The shape whose property bag every getter reads; it is set once, in the constructor.
	/// </summary>
	private ChartShape shape;

	public SettingsReader(ChartShape shape)
	{
		this.shape = shape;
	}

	/// <summary>
	/// The bag is fetched again on every call, so each getter sees the shape's current properties
	/// rather than a snapshot.
	/// </summary>
	internal PropertyBag2 Values()
	{
		return shape.GetProperties().awxe();
	}

	/// <summary>
	/// Numeric getters differ only in the property key and the second argument they pass to bant;
	/// keys here run from 640 to 647 and from 704 to 730.
	/// </summary>
	internal double Width()
	{
		return Values().bant(640, 0f);
	}

	internal double Height()
	{
		return Values().bant(641, 1f);
	}

	internal double Margin()
	{
		return Values().bant(642, 5);
	}

	internal double Spacing()
	{
		// The bant result is divided by AmPmMarkers.mir, so stored values and the 12700 argument
		// are scaled alike; Padding, Gap, Scaling, MinShift and MaxShift work the same way.
		return Values().bant(643, 12700) / AmPmMarkers.mir;
	}

	internal double Padding()
	{
		return Values().bant(644, 0) / AmPmMarkers.mir;
	}

	internal double Gap()
	{
		return Values().bant(645, 457200) / AmPmMarkers.mir;
	}

	internal int Columns()
	{
		return Values().bant(646, 0);
	}

	/// <summary>
	/// The colour uses the banp overload, with Color.Empty as its second argument.
	/// </summary>
	internal System.Drawing.Color Tint()
	{
		return Values().banp(647, System.Drawing.Color.Empty);
	}

	/// <summary>
	/// Four flags share key 703 and are told apart by the middle argument, 3 down to 0; only
	/// OptionFlagD passes true as its last argument.
	/// </summary>
	internal bool OptionFlagA()
	{
		return Values().bant(703, 3, false);
	}

	internal bool OptionFlagB()
	{
		return Values().bant(703, 2, false);
	}

	internal bool OptionFlagC()
	{
		return Values().bant(703, 1, false);
	}

	internal bool OptionFlagD()
	{
		return Values().bant(703, 0, true);
	}

	internal double Threshold()
	{
		return Values().bant(704, 0f);
	}

	internal double Limit()
	{
		return Values().bant(705, 0f);
	}

	internal int Capacity()
	{
		return Values().bant(706, 100);
	}

	internal int Quota()
	{
		return Values().bant(707, 100);
	}

	internal int Batch()
	{
		return Values().bant(708, 100);
	}

	internal double Delay()
	{
		return Values().bant(709, 0f);
	}

	internal double Timeout()
	{
		return Values().bant(710, 0f);
	}

	internal double Tolerance()
	{
		return Values().bant(711, 0f);
	}

	internal double Offset()
	{
		return Values().bant(712, 0f);
	}

	internal int Retries()
	{
		return Values().bant(713, 0);
	}

	/// <summary>
	/// Here only the second argument goes through the static PropertyBag2.banp, and the bag's
	/// result is returned undivided.
	/// </summary>
	internal double Ceiling()
	{
		return Values().bant(714, PropertyBag2.banp(30000));
	}

	internal double Scaling()
	{
		return Values().bant(715, 1250000) / AmPmMarkers.mir;
	}

	internal double MinShift()
	{
		return Values().bant(716, -1250000) / AmPmMarkers.mir;
	}

	internal double MaxShift()
	{
		return Values().bant(717, 9000000) / AmPmMarkers.mir;
	}

	internal double Amplitude()
	{
		return Values().bant(718, PropertyBag2.banp(32768));
	}

	internal double Floor()
	{
		return Values().bant(719, PropertyBag2.banp(-32768));
	}

	internal double Sentinel()
	{
		return Values().bant(720, PropertyBag2.banp(-8847360));
	}

	internal int Count()
	{
		return Values().bant(721, 50);
	}

	internal double Radius()
	{
		return Values().bant(722, PropertyBag2.banp(20000));
	}

	internal int Budget()
	{
		return Values().bant(723, 50000);
	}

	internal int Index()
	{
		return Values().bant(724, 0);
	}

	internal int Interval()
	{
		return Values().bant(725, 10000);
	}

	internal double Altitude()
	{
		return Values().bant(726, PropertyBag2.banp(38000));
	}

	internal int Bias()
	{
		return Values().bant(727, -50000);
	}

	internal int Seed()
	{
		return Values().bant(728, 0);
	}

	internal double Range()
	{
		return Values().bant(729, 10000);
	}

	internal double Elevation()
	{
		return Values().bant(730, PropertyBag2.banp(38000));
	}

	/// <summary>
	/// Key 767 holds five flags, indexed 4 to 0; Active, Locked and Pinned pass true last, while
	/// Visible and Hidden pass false.
	/// </summary>
	internal bool Active()
	{
		return Values().bant(767, 4, true);
	}

	internal bool Visible()
	{
		return Values().bant(767, 3, false);
	}

	internal bool Locked()
	{
		return Values().bant(767, 2, true);
	}

	internal bool Pinned()
	{
		return Values().bant(767, 1, true);
	}

	internal bool Hidden()
	{
		return Values().bant(767, 0, false);
	}
}

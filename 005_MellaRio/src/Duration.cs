/// <summary>
/// Stores two durations as integers scaled by UnitScale.igl and exposes them as doubles, together
/// with a kind flag. Setting either value above zero while the kind is None moves the kind to
/// NotDefined.
/// </summary>
internal class Duration
{
	internal int primaryScaled;

	internal int secondaryScaled;

	private DurationKind kind;

	internal Duration()
	{
		this.kind = DurationKind.NotDefined;
	}

	public double PrimaryValue
	{
		get
		{
			return (double)this.primaryScaled / UnitScale.igl;
		}
		set
		{
			if (value > 0.0 && this.kind == DurationKind.None)
			{
				this.kind = DurationKind.NotDefined;
			}
			// The int cast truncates toward zero, so any fraction smaller than one scaled unit is
			// dropped rather than rounded.
			this.primaryScaled = (int)(value * UnitScale.igl);
		}
	}

	public double SecondaryValue
	{
		get
		{
			return (double)this.secondaryScaled / UnitScale.igl;
		}
		set
		{
			if (value > 0.0 && this.kind == DurationKind.None)
			{
				this.kind = DurationKind.NotDefined;
			}
			this.secondaryScaled = (int)(value * UnitScale.igl);
		}
	}

	public DurationKind Kind
	{
		get
		{
			return this.kind;
		}
		set
		{
			this.kind = value;
		}
	}

	internal void CopyFrom(Duration other)
	{
		this.kind = other.kind;
		this.secondaryScaled = other.secondaryScaled;
		this.primaryScaled = other.primaryScaled;
	}
}

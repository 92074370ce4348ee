internal class Duration
{
	internal int primaryScaled;

	internal int secondaryScaled;

	private ValueKind kind;

	internal Duration()
	{
		this.kind = ValueKind.NotDefined;
	}

	public double PrimaryValue
	{
		get
		{
			return (double)this.primaryScaled / UnitScale.igl;
		}
		set
		{
			if (value > 0.0 && this.kind == ValueKind.None)
			{
				this.kind = ValueKind.NotDefined;
			}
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
			if (value > 0.0 && this.kind == ValueKind.None)
			{
				this.kind = ValueKind.NotDefined;
			}
			this.secondaryScaled = (int)(value * UnitScale.igl);
		}
	}

	public ValueKind Kind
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

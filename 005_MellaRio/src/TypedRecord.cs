/// <summary>
/// A ChartShape built with element kind 4 whose six typed properties are stored as integers in its
/// property bag under keys 464 to 469. Each getter reads its key with 0 as the second argument and
/// casts the result to Gear, Rank or Visibility2. Each setter casts the enum back to int, boxes it
/// and writes it with default AccessFlags2.
/// </summary>
internal class TypedRecord : ChartShape
{
	internal TypedRecord(ShapeCollection shapes)
		: base(shapes, (ElementKind4)4, (object)shapes)
	{
	}

	public Gear GetCurrentGear()
	{
		return (Gear)GetProperties().awxe().bant(464, 0);
	}

	public void SetCurrentGear(Gear value)
	{
		GetProperties().awxe().banp(464, default(AccessFlags2), (object)(int)value);
	}

	public Rank GetCurrentRank()
	{
		return (Rank)GetProperties().awxe().bant(466, 0);
	}

	public void SetCurrentRank(Rank value)
	{
		GetProperties().awxe().banp(466, default(AccessFlags2), (object)(int)value);
	}

	public Visibility2 GetCurrentVisibility()
	{
		return (Visibility2)GetProperties().awxe().bant(467, 0);
	}

	public void SetCurrentVisibility(Visibility2 value)
	{
		GetProperties().awxe().banp(467, default(AccessFlags2), (object)(int)value);
	}

	public Gear GetNextGear()
	{
		return (Gear)GetProperties().awxe().bant(465, 0);
	}

	public void SetNextGear(Gear value)
	{
		GetProperties().awxe().banp(465, default(AccessFlags2), (object)(int)value);
	}

	public Rank GetNextRank()
	{
		return (Rank)GetProperties().awxe().bant(468, 0);
	}

	public void SetNextRank(Rank value)
	{
		GetProperties().awxe().banp(468, default(AccessFlags2), (object)(int)value);
	}

	public Visibility2 GetPreviousVisibility()
	{
		return (Visibility2)GetProperties().awxe().bant(469, 0);
	}

	public void SetPreviousVisibility(Visibility2 value)
	{
		GetProperties().awxe().banp(469, default(AccessFlags2), (object)(int)value);
	}

	/// <summary>
	/// Forward only delegates to the inherited CopyFrom and passes the options through unchanged.
	/// </summary>
	internal void Forward(TypedRecord source, CopyOptions options)
	{
		CopyFrom(source, options);
	}
}

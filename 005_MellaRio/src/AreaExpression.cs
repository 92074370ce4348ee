/// <summary>
/// Represents an area reference made of two endpoint bindings, held in the base class's two-slot
/// binding array, plus a token byte and reference kind that each copy carries over. The public
/// constructors build the endpoints from two cells. OffsetBy and ShiftBy return a new instance with
/// each non-null endpoint transformed. They return this instance unchanged when the inherited gve
/// or gvf flag equals 1.
/// </summary>
internal class AreaExpression : FormulaGroupBase
{
	private byte tokenCode;

	private ReferenceKind referenceKind;

	public AreaExpression(CriteriaSpec A_0, EvalContext3 A_1, ReferenceKind A_2)
		: base(A_1, BuildBindings(A_0.toq(), A_0.tor(), A_1, A_2))
	{
		referenceKind = A_2;
		tokenCode = A_0.__n31489056e0916d59fe3add79();
	}

	public AreaExpression(byte A_0, Cell A_1, Cell A_2, EvalContext3 A_3, ReferenceKind A_4)
		: base(A_3, BuildBindings(A_1, A_2, A_3, A_4))
	{
		referenceKind = A_4;
		tokenCode = A_0;
	}

	private AreaExpression(byte A_0, EvalContext3 A_1, Binding A_2, Binding A_3, ReferenceKind A_4)
		: base(A_1, new Binding[2] { A_2, A_3 })
	{
		referenceKind = A_4;
		tokenCode = A_0;
	}

	/// <summary>
	/// A null cell leaves its slot null, so later code must null-check each endpoint before using
	/// it.
	/// </summary>
	private static Binding[] BuildBindings(Cell A_0, Cell A_1, EvalContext3 A_2, ReferenceKind A_3)
	{
		Binding[] array = new Binding[2];
		if (A_0 != null)
		{
			array[0] = A_0.__n5feceb66ffc86f38d952786c(A_2, A_3);
		}
		if (A_1 != null)
		{
			array[1] = A_1.__n5feceb66ffc86f38d952786c(A_2, A_3);
		}
		return array;
	}

	public override ValueKind Kind()
	{
		return ValueKind.Area;
	}

	public override Binding OffsetBy(int A_0)
	{
		if (gve == 1)
		{
			return this;
		}
		return new AreaExpression(tokenCode, gvj, (gvk[0] == null) ? null : gvk[0].__n3d914f9348c9cc0ff8a79716(A_0), (gvk[1] == null) ? null : gvk[1].__n3d914f9348c9cc0ff8a79716(A_0), referenceKind);
	}

	public override Binding ShiftBy(int A_0)
	{
		if (gvf == 1)
		{
			return this;
		}
		return new AreaExpression(tokenCode, gvj, (gvk[0] == null) ? null : gvk[0].__n73475cb40a568e8da8a045ce(A_0), (gvk[1] == null) ? null : gvk[1].__n73475cb40a568e8da8a045ce(A_0), referenceKind);
	}
}

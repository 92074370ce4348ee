/// <summary>
/// An operand token that holds one byte code and returns it from both integer accessors, masked
/// with 0xFF so the value lies between 0 and 255. Each constructor passes its return and operand
/// kinds to the base, and IsFixedSize returns true.
/// </summary>
internal class ByteOperand : OperandToken
{
	private byte operandCode;

	public ByteOperand(ReferenceKind returnKind, byte code)
		: base(returnKind)
	{
		operandCode = code;
	}

	public ByteOperand(ReferenceKind returnKind, ReferenceKind firstKind, ReferenceKind secondKind, byte code)
		: base(returnKind, firstKind, secondKind)
	{
		operandCode = code;
	}

	public ByteOperand(ReferenceKind returnKind, ReferenceKind[] firstKinds, ReferenceKind[] secondKinds, byte code)
		: base(returnKind, firstKinds, secondKinds)
	{
		operandCode = code;
	}

	[System.Runtime.CompilerServices.SpecialName] public override int __n5feceb66ffc86f38d952786c()
	{
		return operandCode & 0xFF;
	}

	[System.Runtime.CompilerServices.SpecialName] public override int GetOperandCode()
	{
		return operandCode & 0xFF;
	}

	[System.Runtime.CompilerServices.SpecialName] public override bool IsFixedSize()
	{
		return true;
	}
}

/// <summary>
/// Stores two byte values on an instruction node and returns them as integers from 0 to 255. It
/// always reports itself inactive. The constructors differ only in the operand scopes passed to the
/// base.
/// </summary>
internal class StyledRange : Instruction
{
	private byte firstValue;
	private byte secondValue;
	public StyledRange(BindingScope scope, byte first, byte second)
		: base(scope)
	{
		firstValue = first;
		secondValue = second;
	}
	public StyledRange(BindingScope scope, BindingScope left, BindingScope right, byte first, byte second)
		: base(scope, left, right)
	{
		firstValue = first;
		secondValue = second;
	}
	public StyledRange(BindingScope scope, BindingScope[] left, BindingScope[] right, byte first, byte second)
		: base(scope, left, right)
	{
		firstValue = first;
		secondValue = second;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override int __n5feceb66ffc86f38d952786c()
	{
		// The mask keeps the result non-negative, within 0 to 255.
		return secondValue & 255;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override int FirstValue()
	{
		return firstValue & 255;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsActive()
	{
		return false;
	}
}

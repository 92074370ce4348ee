internal partial class OperandWithClass : ReferenceTokenBase
{
	public OperandWithClass(ResultClass returnClass, byte argumentCount)
		: base(returnClass)
	{
		this.argumentCount = argumentCount;
	}

	public OperandWithClass(ResultClass returnClass, ResultClass argumentClass, ResultClass repeatedClass, byte argumentCount)
		: base(returnClass, argumentClass, repeatedClass)
	{
		this.argumentCount = argumentCount;
	}

	public OperandWithClass(ResultClass returnClass, ResultClass[] argumentClasses, ResultClass[] repeatedClasses, byte argumentCount)
		: base(returnClass, argumentClasses, repeatedClasses)
	{
		this.argumentCount = argumentCount;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int MinimumArgs()
	{
		// Minimum and maximum both come from the one stored byte, so the operand always takes
		// exactly argumentCount arguments; masking with 0xFF reads the byte as 0 to 255.
		return (argumentCount & 0xFF);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int MaximumArgs()
	{
		return (argumentCount & 0xFF);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsArray()
	{
		// Always reports array handling, whatever classes the constructor received.
		return true;
	}
}

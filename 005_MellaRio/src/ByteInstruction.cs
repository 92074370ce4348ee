internal partial class ByteInstruction : Instruction
{
	public ByteInstruction(BindingScope A_0, byte A_1) : base(A_0)
	{
		tag = A_1;
	}

	public ByteInstruction(BindingScope A_0, BindingScope A_1, BindingScope A_2, byte A_3) : base(A_0, A_1, A_2)
	{
		tag = A_3;
	}

	public ByteInstruction(BindingScope A_0, BindingScope[] A_1, BindingScope[] A_2, byte A_3) : base(A_0, A_1, A_2)
	{
		tag = A_3;
	}

	/// <summary>
	/// Masks the tag to 0–255, so a tag of 200 reads back as 200; Width returns this same number.
	/// </summary>
	public override int Code
	{
		get
		{
			return tag & 255;
		}
	}

	public override int Width
	{
		get
		{
			return tag & 255;
		}
	}

	/// <summary>
	/// Reports valid for any tag and any scopes passed in.
	/// </summary>
	public override bool IsValid
	{
		get
		{
			return true;
		}
	}
}

/// <summary>
/// Builds a code-51 record whose first payload byte encodes the stage: edit 1, sharing 2, view 3,
/// otherwise 0.
/// </summary>
internal class OptionRecord : PacketBase
{
	internal OptionRecord(ParserStage stage)
	{
		base.SetCode(51);
		base.SetLength(2);
		this.Data = new byte[2];
		switch (stage)
		{
		case ParserStage.xlpmSharing:
			this.Data[0] = 2;
			return;
		case ParserStage.xlpmView:
			this.Data[0] = 3;
			return;
		case ParserStage.xlpmEdit:
			this.Data[0] = 1;
			return;
		}
		this.Data[0] = 0;
	}
}

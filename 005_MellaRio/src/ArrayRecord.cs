/// <summary>
/// Builds a code-4118 record whose payload is a count byte followed by 1-based indices at even
/// offsets; count 2 gives bytes 2,0,1,0,2,0.
/// </summary>
internal class ArrayRecord : PacketBase
{
	internal ArrayRecord()
	{
		base.SetCode(4118);
		base.SetLength(10);
	}

	internal void SetIndexedBytes(int count)
	{
		this.SetLength((short)(count * 2 + 2));
		this.Data = new byte[(int)this.GetLength()];
		this.Data[0] = (byte)count;
		for (int i = 1; i <= count; i++)
		{
			this.Data[i * 2] = (byte)i;
		}
	}
}

/// <summary>
/// Writes the base record and, when HeaderBytes is set, a block tagged 512 with the bytes' length
/// as a short, followed by the bytes.
/// </summary>
internal class HeaderChunk : PacketBase
{
	private byte[] headerBytes;

	internal HeaderChunk()
	{
		eos((short)144);
	}

	internal byte[] HeaderBytes
	{
		get
		{
			return headerBytes;
		}
		set
		{
			headerBytes = value;
		}
	}

	internal override void WriteTo(PacketWriter A_0)
	{
		base.WriteTo(A_0);
		if (headerBytes != null)
		{
			A_0.zie(512);
			A_0.zif((short)headerBytes.Length);
			A_0.zif(headerBytes);
		}
	}
}

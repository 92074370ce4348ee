/// <summary>
/// Builds message 351: byte 0 zero, bytes 1–4 the yzn length, then yzn, then four zero bytes; null
/// yzn gives nine zero bytes.
/// </summary>
internal class ItemWriteRequest : MessageBase
{
	internal ItemWriteRequest(ItemDescriptor A_0)
	{
		base.hjc = 351;
		int num = 0;
		if (A_0.yzn != null)
		{
			num = A_0.yzn.Length;
		}
		base.hjb = new byte[5 + num + 4];
		if (A_0.yzn != null)
		{
			System.Array.Copy(System.BitConverter.GetBytes(num), 0, base.hjb, 1, 4);
			System.Array.Copy(A_0.yzn, 0, base.hjb, 5, num);
		}
	}
}

/*
 * Writes a RenderState as a 17-byte code-170 record: a flag byte (1 Visible, 2 Enabled, 4 UserData
 * present), Layer as a double at 1, and UserData as a double at 9 only when it is not null.
 */
using System;

internal class TopFilterRecord : BaseRecord
{
	internal TopFilterRecord()
	{
		Code = 170;
	}

	internal void Encode(RenderState filter)
	{
		Data = new byte[17];
		byte flags = 0;
		if (filter.Visible())
		{
			flags |= 1;
		}
		if (filter.Enabled())
		{
			flags |= 2;
		}
		if (filter.UserData() != null)
		{
			flags |= 4;
		}
		Data[0] = flags;
		Array.Copy(BitConverter.GetBytes((double)filter.Layer()), 0, Data, 1, 8);
		if (filter.UserData() != null)
		{
			Array.Copy(BitConverter.GetBytes((double)filter.UserData()), 0, Data, 9, 8);
		}
	}
}

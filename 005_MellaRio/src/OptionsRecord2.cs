/// <summary>
/// Represents OptionsRecord2 class.
/// </summary>
internal class OptionsRecord2 : PacketBase
{
	internal OptionsRecord2()
	{
		fyz((short)4195);
		fyv(2);

		fyr = new byte[2];

		fyr[0] = 0x000F;
	}

	#region Setters

	/// <summary>
	/// Clears the flags that the style does not set.
	/// </summary>
	/// <param name="style"></param>
	internal void ApplyOptions(BorderStyle4 style)
	{
		if (!style.xxj())
		{
			fyr[0] &= 0xFE;
		}

		if (!style.xxl())
		{
			fyr[0] &= 0xFB;
		}

		if (!style.xxk())
		{
			fyr[0] &= 0xFD;
		}

		if (!style.xxm())
		{
			fyr[0] &= 0x0007;
		}
	}

	#endregion
}

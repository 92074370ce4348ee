using System.Drawing;

internal struct ColorMath
{
	static ColorMath()
	{
		ColorMath.DefaultTintLow = 0.3f;
		ColorMath.DefaultTintHigh = 0.5f;
	}

	public static Color ShadeColor(Color A_0, float A_1)
	{
		float num = (float)((int)A_0.R);
		float num2 = (float)((int)A_0.G);
		float num3 = (float)((int)A_0.B);
		if (A_1 == 0f)
		{
			return A_0;
		}
		if (A_1 < 0f)
		{
			A_1 = 1f + A_1;
			num *= A_1;
			num2 *= A_1;
			num3 *= A_1;
		}
		else
		{
			num = (255f - num) * A_1 + num;
			num2 = (255f - num2) * A_1 + num2;
			num3 = (255f - num3) * A_1 + num3;
		}
		return Color.FromArgb((int)A_0.A, (int)num, (int)num2, (int)num3);
	}

	public static readonly float DefaultTintLow;

	public static readonly float DefaultTintHigh;
}

/// <summary>
/// Builds a body in hsb from a Workbook2: a marker byte, flag bits, lno, eight 0xFF bytes and then
/// the lpy text.
/// </summary>
internal class StyleRecord
	: BiffRecordBase
{
	internal StyleRecord()
	{
		hsc = 147;
	}

	internal void Fill(Workbook2 A_0)
	{
		string text = A_0.lpy();
		// For example, a 5-character text gives 23 + 10 = 33 bytes, while a null text keeps 23.
		int num2 = 23;
		if (text != null)
		{
			num2 += text.Length * 2;
		}
		hsb = new byte[num2];
		int num = 0;
		if (!A_0.lop().wgo())
		{
			num |= 1;
		}
		if (A_0.lnr())
		{
			num |= 4;
		}
		hsb[0] = 201;
		hsb[1] = (byte)num;
		hsd(hsb, 3, A_0.lno());
		for (int num4 = 11; num4 <= 18; num4++)
		{
			hsb[num4] = byte.MaxValue;
		}
		int num3 = 19;
		BinaryHelper2.avfw(hsb, ref num3, text);
	}
}

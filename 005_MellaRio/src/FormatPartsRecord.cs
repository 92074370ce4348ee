/// <summary>
/// Builds a 51-byte body in hsb from a FormatRecord. Byte 0 holds flags from mzo (2) and mzn (1),
/// and parts start every 10 bytes from offset 1.
/// </summary>
internal class FormatPartsRecord
	: BiffRecordBase
{
	internal FormatPartsRecord()
	{
		hsc = 46;
	}

	internal void Fill(FormatRecord A_0)
	{
		hsb = new byte[51];
		int num = 0;
		if (A_0.mzo)
		{
			num |= 2;
		}
		if (A_0.mzn)
		{
			num |= 1;
		}
		hsb[0] = (byte)num;
		WritePart(1, A_0.mzg);
		WritePart(11, A_0.mzi);
		WritePart(21, A_0.mzh);
		WritePart(31, A_0.mzj);
		// mzk at offset 41 is written only when either flag is set; otherwise those bytes stay
		// zero.
		if (A_0.mzo || A_0.mzn)
		{
			WritePart(41, A_0.mzk);
		}
	}

	private void WritePart(int A_0, FormatRecordPart A_1)
	{
		hsb[A_0] = (byte)ByteConverter.bbkm(A_1.apqh);
		hsd(hsb, A_0 + 2, A_1.apqg, 64);
	}
}

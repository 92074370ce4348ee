/// <summary>
/// Fills a 12-byte type-485 payload from the grid's arct and the context's tbq. Bytes 0–3 hold
/// (arct*tbq+5)*256/tbq, truncated to int. Bytes 4–5 hold (arct*tbq+5) divided by tbq, without the
/// 256 scale. Bytes 6–7 hold agpj as an int, and byte 8 gets bit 2 when agpj is exactly 0. Bytes 10
/// and 11 hold the column and row outline levels, and byte 9 stays zero.
/// </summary>
internal class HeaderBlock : TaggedPayload
{
	internal HeaderBlock(WorkbookContext sheet, EvaluationContext context)
	{
		typeCode = 485;
		payload = new byte[12];
		int value = (int)(((double)sheet.lnm().Cells().arct() * context.afnx().tbq() + 5.0) * 256.0 / context.afnx().tbq());
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, payload, 0, 4);
		int value2 = (int)((double)sheet.lnm().Cells().arct() * context.afnx().tbq() + 5.0) / context.afnx().tbq();
		System.Array.Copy(System.BitConverter.GetBytes(value2), 0, payload, 4, 2);
		value = (int)sheet.lnm().agpj();
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, payload, 6, 2);
		byte b = 0;
		if (sheet.lnm().agpj() == 0.0)
		{
			b = (byte)((uint)b | 2u);
		}
		payload[8] = b;
		payload[10] = sheet.lnm().ColumnOutlineLevel();
		payload[11] = sheet.lnm().RowOutlineLevel();
	}
}

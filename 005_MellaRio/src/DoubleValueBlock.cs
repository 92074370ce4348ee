/// <summary>
/// Builds a type-471 payload of 24 bytes. Bytes 0–3 hold Checksum.bble of cell.Mode() and bytes
/// 4–11 hold the cell's double. Bytes 12 and 16 are set to 1 when the cell is enabled. When
/// HasPrefix() is true, the Data() length goes at 20 and the bytes themselves are appended from 24.
/// </summary>
internal class DoubleValueBlock : TaggedPayload
{
	internal DoubleValueBlock(CellValue6 cell)
	{
		typeCode = 471;
		byte[] array = null;
		if (cell.HasPrefix())
		{
			array = cell.Data();
		}
		if (array != null)
		{
			payload = new byte[24 + array.Length];
		}
		else
		{
			payload = new byte[24];
		}
		System.Array.Copy(System.BitConverter.GetBytes(Checksum.bble(cell.Mode())), 0, payload, 0, 4);
		if (cell.IsEnabled())
		{
			payload[12] = 1;
			payload[16] = 1;
		}
		double value = cell.NumericValue();
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, payload, 4, 8);
		if (array != null)
		{
			System.Array.Copy(System.BitConverter.GetBytes(array.Length), 0, payload, 20, 4);
			System.Array.Copy(array, 0, payload, 24, array.Length);
		}
	}
}

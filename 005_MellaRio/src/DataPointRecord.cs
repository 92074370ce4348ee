/// <summary>
/// Packs one data point from the series source into a 29-byte payload under record type 151: two
/// doubles at 0 and 8, two 4-byte values at 16 and 20, a byte at 24, and bit 0 of byte 28.
/// </summary>
internal class DataPointRecord : DataRecordBase
{
	internal DataPointRecord()
	{
		this.fha = 151;
	}

	internal void SerializeDataPoint(DataSeriesSource A_0)
	{
		DataPoint2 point = A_0.eay();
		this.fgz = new byte[29];
		System.Array.Copy(System.BitConverter.GetBytes((double)point.aqve()), 0, this.fgz, 0, 8);
		System.Array.Copy(System.BitConverter.GetBytes((double)point.aqvd()), 0, this.fgz, 8, 8);
		System.Array.Copy(System.BitConverter.GetBytes(point.aqux()), 0, this.fgz, 16, 4);
		System.Array.Copy(System.BitConverter.GetBytes(point.aqvc()), 0, this.fgz, 20, 4);
		this.fgz[24] = point.aqva();
		if (A_0.ebr())
		{
			this.fgz[28] |= 1;
		}
	}
}

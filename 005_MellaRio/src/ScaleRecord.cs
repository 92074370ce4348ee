using System;

/// <summary>
/// Stores width in 1/256 units plus padding, rounded: width 2.5 with padding 5 gives floor(645.5) =
/// 645. A width of zero or less stores 0.
/// </summary>
internal class ScaleRecord : RecordBase
{
	internal ScaleRecord(double width, int padding)
	{
		SetCode(153);
		SetLength(2);
		data = new byte[2];
		if (width > 0.0)
		{
			Array.Copy(BitConverter.GetBytes((ushort)Math.Floor(width * 256.0 + (double)padding + 0.5)), data, 2);
		}
	}
}

using System;
using System.Text;

/// <summary>
/// Represents a column width record.
/// </summary>
internal class ScaledRecord : PacketBase
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="_width"></param>
	/// <param name="_entry"></param>
	internal ScaledRecord(double _width, int _entry)
	{
		fyz((short)153);
		fyv(2);
		fyr = new byte[2];
		if (_width > 0)
		{
			UInt16 width = (UInt16)Math.Floor(_width * 256 + _entry +0.5);
			Array.Copy(BitConverter.GetBytes(width), fyr, 2);
		}

	}
}

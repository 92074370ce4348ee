using System;

/// <summary>
/// Builds a body from a 20-byte header followed by the default table style name and then the
/// default pivot style name, both encoded as UTF-16. Each name's character count goes into byte 16
/// or byte 18, and the body only grows for a name that is not null.
/// </summary>
internal class DoubleStringRecord : RecordBase
{
	internal DoubleStringRecord(GroupCollection styles)
	{
		SetCode(2190);
		SetLength(20);
		if (styles.DefaultTableStyle() != null)
		{
			// UTF-16 uses two bytes per char, so a 10-char name adds 20 bytes.
			SetLength((short)(GetLength() + (short)(styles.DefaultTableStyle().Length * 2)));
		}
		if (styles.DefaultPivotStyle() != null)
		{
			SetLength((short)(GetLength() + (short)(styles.DefaultPivotStyle().Length * 2)));
		}
		data = new byte[GetLength()];
		data[0] = 142;
		data[1] = 8;
		data[12] = 145;
		int offset = 20;
		if (styles.DefaultTableStyle() != null)
		{
			data[16] = (byte)styles.DefaultTableStyle().Length;
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes(styles.DefaultTableStyle());
			Array.Copy(bytes, 0, data, offset, bytes.Length);
			offset += bytes.Length;
		}
		if (styles.DefaultPivotStyle() != null)
		{
			data[18] = (byte)styles.DefaultPivotStyle().Length;
			byte[] bytes2 = System.Text.Encoding.Unicode.GetBytes(styles.DefaultPivotStyle());
			Array.Copy(bytes2, 0, data, offset, bytes2.Length);
			offset += bytes2.Length;
		}
	}
}

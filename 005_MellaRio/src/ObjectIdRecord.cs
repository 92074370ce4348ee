using System;

/// <summary>
/// Builds a 24-byte body with the element's converted type code, stripe size and format index as
/// 32-bit values at offsets 12, 16 and 20.
/// </summary>
internal class ObjectIdRecord : RecordBase
{
	internal ObjectIdRecord(BorderLine element)
	{
		SetCode(2192);
		SetLength(24);
		data = new byte[GetLength()];
		data[0] = 144;
		data[1] = 8;
		Array.Copy(BitConverter.GetBytes(EnumConverter.ToElementCode(element.ElementType())), 0, data, 12, 4);
		Array.Copy(BitConverter.GetBytes(element.StripeSize()), 0, data, 16, 4);
		Array.Copy(BitConverter.GetBytes(element.formatIndex), 0, data, 20, 4);
	}
}

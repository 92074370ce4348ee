/*
 * Builds an object payload sized by the color's level: Code4 gives 40 bytes, with the id at
 * offsets 16 and 20 and color data from 24; other levels give 20 bytes. Byte 12 holds the payload
 * length.
 */
using System;
using System.Text;

internal class ObjectRecord : RecordBase
{
	public ObjectRecord(int objectId, ColorChoice color)
	{
		method_5(2146);
		if (color.method_4() == ThicknessLevel.Code4)
		{
			method_1(40);
			byte_0 = new byte[40];
			byte_0[12] = 40;
			byte_0[20] = (byte)objectId;
		}
		else
		{
			method_1(20);
			byte_0 = new byte[20];
			byte_0[12] = 20;
		}
		byte_0[0] = 98;
		byte_0[1] = 8;
		Array.Copy(BitConverter.GetBytes(objectId), 0, byte_0, 16, 4);
		if (color.method_4() == ThicknessLevel.Code4)
		{
			ObjectHelpers.smethod_6(color, byte_0, 24);
		}
	}
}

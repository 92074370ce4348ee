using System;

/// <summary>
/// Encodes and decodes numbers in the compact 30-bit form.
/// </summary>
internal class RkNumberCodec
{
	/// <summary>
	/// Verify whether specified value fits into the 30-bit integer range.
	/// </summary>
	/// <param name="value"> the value to be checked</param>
	/// <returns><b>True</b> if the value is within the range.</returns>
	internal static bool IsInIntegerRange(int value)
	{
		// 0x1FFFFFFF is 536870911, the largest magnitude a signed 30-bit field holds once it is
		// shifted left by 2 for the flag bits.
		return value >= -0x1FFFFFFF && value <= 0x1FFFFFFF;
	}

	/// <summary>
	/// Determines whether the value stored in buffer can be written
	/// in the compact form.
	/// </summary>
	/// <param name="buffer">Buffer which contains the value.</param>
	/// <param name="offset">Offset where value starts.</param>
	/// <returns><b>True</b> if the value can be converted,
	/// <b>false</b> if the value cannot be converted.</returns>
	internal static bool HasRkEncoding(byte[] buffer, int offset)
	{
		// A double fits unchanged when its low 32 bits are zero and the two lowest bits of byte 4
		// are clear, because those two bits carry the flags in the encoded form.
		if (((buffer[offset + 4] & 0x03) == 0) && (buffer[offset] == 0) && (buffer[offset + 1] == 0)
			&& (buffer[offset + 2] == 0) && (buffer[offset + 3] == 0))
		{
			return true;
		}

		// Bit 0 of the encoded form means divide by 100, so a value whose hundredfold fits is also
		// accepted.
		double val = BitConverter.ToDouble(buffer, offset) * 100d;
		byte[] tempArray = BitConverter.GetBytes(val);
		if (((tempArray[4] & 0x3) == 0) && (tempArray[0] == 0) && (tempArray[1] == 0)
			&& (tempArray[2] == 0) && (tempArray[3] == 0))
		{
			return true;
		}

		// double.Epsilon is the smallest positive double, so this is an exact whole-number test.
		// The bound is exclusive, one tighter than IsInIntegerRange.
		if (Math.Abs(val - (int)val) < double.Epsilon && Math.Abs((int)val) < 536870911)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Determines whether the value can be written in the compact form.
	/// </summary>
	/// <param name="value">Value which is being checked.</param>
	/// <returns><b>True</b> if the value can be converted,
	/// <b>false</b> if the value cannot be converted.</returns>
	internal static bool CanEncodeAsRk(double value)
	{
		try
		{
			byte[] array = new byte[8];
			array = BitConverter.GetBytes(value);

			if (((array[4] & 0x03) == 0) && (array[0] == 0) && (array[1] == 0) 
				&& (array[2] == 0) && (array[3] == 0))
			{
				return true;
			}

			// The checks follow the order the encoders use: plain double, then integer, then each
			// again scaled by 100.
			if (Math.Abs(value - (int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
			{
				return true;
			}

			double scaled = value * 100d;
			array = BitConverter.GetBytes(scaled);

			if (((array[4] & 0x3) == 0) && (array[0] == 0) && (array[1] == 0) 
				&& (array[2] == 0) && (array[3] == 0))
			{
				return true;
			}

			if (Math.Abs(scaled - (int)scaled) < double.Epsilon && Math.Abs((int)scaled) < 536870911)
			{
				return true;
			}
			
			return false;
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Converts the value to double value.
	/// </summary>
	/// <param name="buffer">Buffer where value is stored.</param>
	/// <param name="offset">Offset where the value is stored.</param>
	/// <returns>Double value.</returns>
	internal static double DecodeRk(byte[] buffer, int offset)
	{
		double result = 0;
		// If bit 1 is set, the upper 30 bits are a signed integer, and the arithmetic shift keeps
		// its sign. Example: 22 >> 2 = 5.
		if ((buffer[offset] & 0x2) != 0)
		{
			result = BitConverter.ToInt32(buffer, offset) >> 2;
		}
		else
		{
			byte[] tempPropertyValue = new byte[8];
			// The four bytes become the high half of a double whose low half is zero.
			Array.Copy(buffer, offset, tempPropertyValue, 4, 4);
			// A byte value is never negative, so % 4 removes only the two flag bits.
			tempPropertyValue[4] -= (byte)(tempPropertyValue[4] % 4);

			result = BitConverter.ToDouble(tempPropertyValue, 0);
		}

		// Scaling is undone after either form. Example: 4939 is 1234 << 2 with both flags set,
		// giving 12.34.
		if ((buffer[offset] & 0x1) != 0)
		{
			result /= 100d;
		}

		return result;
	}
   
	/// <summary>
	/// Converts the value to double.
	/// </summary>
	/// <param name="propertyValue">Value which has to be converted to double.</param>
	/// <returns>Double value.</returns>
	internal static double DecodeRkInt(int propertyValue)
	{
		double result = 0;
		if ((propertyValue & 0x2) != 0)
		{
			result = propertyValue >> 2;
		}
		else
		{
			// Clearing the flags leaves the high 32 bits of the double.
			int newValue = propertyValue - (propertyValue & 3);
			byte[] tempPropertyValue = new byte[8];
			Array.Copy(BitConverter.GetBytes(newValue), 0, tempPropertyValue, 4, 4);
			result = BitConverter.ToDouble(tempPropertyValue, 0);
		}

		if ((propertyValue & 0x1) != 0)
		{
			result /= 100d;
		}

		return result;
	}

	/// <summary>
	/// Writes the specified value compressed when possible.
	/// </summary>
	/// <param name="value">Value to write.</param>
	/// <param name="buffer">Buffer to store the value to.</param>
	/// <param name="offset">The position of the first byte to write.</param>
	internal static void EncodeRk(double value, byte[] buffer, int offset)
	{
		// When no form fits, buffer is left unchanged.
		byte[] valueAsBytes = BitConverter.GetBytes(value);

		if (((valueAsBytes[4] & 0x03) == 0) && (valueAsBytes[0] == 0) && (valueAsBytes[1] == 0)
			&& (valueAsBytes[2] == 0) && (valueAsBytes[3] == 0))
		{
			buffer[offset] = valueAsBytes[4];
			buffer[offset + 1] = valueAsBytes[5];
			buffer[offset + 2] = valueAsBytes[6];
			buffer[offset + 3] = valueAsBytes[7];
			return;
		}

		if (Math.Abs(value - (int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
		{
			// The shift makes room for the flags, and the bound keeps the shifted value within
			// int.
			valueAsBytes = BitConverter.GetBytes((int)value << 2);
			buffer[offset] = (byte)(valueAsBytes[0] | 0x2);
			buffer[offset + 1] = valueAsBytes[1];
			buffer[offset + 2] = valueAsBytes[2];
			buffer[offset + 3] = valueAsBytes[3];
			return;
		}

		// Limits the magnitude so multiplying by 100 cannot overflow to infinity.
		if (value <= 1.7976931348623156E+306 && value >= -1.7976931348623156E+306)
		{
			double tempVal = value * 100d;
			valueAsBytes = BitConverter.GetBytes(tempVal);

			if ((valueAsBytes[4] & 0x3) == 0 && valueAsBytes[0] == 0 && valueAsBytes[1] == 0
				&& valueAsBytes[2] == 0 && valueAsBytes[3] == 0)
			{
				buffer[offset] = (byte)(valueAsBytes[4] | 0x1);
				buffer[offset + 1] = valueAsBytes[5];
				buffer[offset + 2] = valueAsBytes[6];
				buffer[offset + 3] = valueAsBytes[7];
				return;
			}

			if (Math.Abs(tempVal - (int)tempVal) < double.Epsilon && Math.Abs((int)tempVal) < 536870911)
			{
				valueAsBytes = BitConverter.GetBytes((int)tempVal << 2);
				// Both flags mark a scaled integer. Example: a value whose hundredfold is 1234
				// stores 1234 << 2 | 3 = 4939.
				buffer[offset] = (byte)(valueAsBytes[0] | 0x1 | 0x2);
				buffer[offset + 1] = valueAsBytes[1];
				buffer[offset + 2] = valueAsBytes[2];
				buffer[offset + 3] = valueAsBytes[3];
				return;
			}
		}
	}

	/// <summary>
	/// Converts the value stored in buffer to the compact form.
	/// </summary>
	/// <param name="isSigned">If value stored in buffer is a double.</param>
	/// <param name="buffer">Buffer, where value is stored.</param>
	/// <param name="offset">Offset where the value is stored.</param>
	/// <param name="newBuffer">Buffer where converted value should be stored.</param>
	/// <param name="newOffset">New buffer offset.</param>
	internal static void ConvertRk(bool isSigned, byte[] buffer, int offset, byte[] newBuffer, int newOffset)
	{
		if (isSigned)
		{
			if (((buffer[offset + 4] & 0x03) == 0) && (buffer[offset] == 0) && (buffer[offset + 1] == 0)
				&& (buffer[offset + 2] == 0) && (buffer[offset + 3] == 0))
			{
				newBuffer[newOffset] = buffer[offset + 4];
				newBuffer[newOffset + 1] = buffer[offset + 5];
				newBuffer[newOffset + 2] = buffer[offset + 6];
				newBuffer[newOffset + 3] = buffer[offset + 7];
				return;
			}

			double propVal = BitConverter.ToDouble(buffer, offset);

			if (Math.Abs(propVal - (int)propVal) < double.Epsilon && Math.Abs((int)propVal) < 536870911)
			{
				// Reassigning buffer only replaces the local reference, so the caller's source
				// array is not written.
				buffer = BitConverter.GetBytes((int)propVal << 2);
				newBuffer[newOffset] = (byte)(buffer[0] | 0x2);
				newBuffer[newOffset + 1] = buffer[1];
				newBuffer[newOffset + 2] = buffer[2];
				newBuffer[newOffset + 3] = buffer[3];
				return;
			}

			double tempVal = propVal * 100d;
			buffer = BitConverter.GetBytes(tempVal);

			if (((buffer[4] & 0x3) == 0) && (buffer[0] == 0) && (buffer[1] == 0)
				&& (buffer[2] == 0) && (buffer[3] == 0))
			{
				newBuffer[newOffset] = (byte)(buffer[4] | 0x1);
				newBuffer[newOffset + 1] = buffer[5];
				newBuffer[newOffset + 2] = buffer[6];
				newBuffer[newOffset + 3] = buffer[7];
				return;
			}

			if (Math.Abs(tempVal - (int)tempVal) < double.Epsilon && Math.Abs((int)tempVal) < 536870911)
			{
				buffer = BitConverter.GetBytes((int)tempVal << 2);
				newBuffer[newOffset] = (byte)(buffer[0] | 0x1 | 0x2);
				newBuffer[newOffset + 1] = buffer[1];
				newBuffer[newOffset + 2] = buffer[2];
				newBuffer[newOffset + 3] = buffer[3];
				return;
			}
		}
		else
		{
			// When isSigned is false, a 32-bit int is read. The shift drops its top two bits, so
			// only values within IsInIntegerRange keep their value.
			int tempVal = BitConverter.ToInt32(buffer, offset) << 2;
			buffer = BitConverter.GetBytes(tempVal);
			newBuffer[newOffset] = (byte)(buffer[0] | 0x2);
			newBuffer[newOffset + 1] = buffer[1];
			newBuffer[newOffset + 2] = buffer[2];
			newBuffer[newOffset + 3] = buffer[3];
		}
	}
	
	/// <summary>
	/// Converts the double to a byte array value.
	/// </summary>
	/// <param name="value">Double value to convert.</param>
	/// <returns>Four encoded bytes, or null if the value cannot be encoded.</returns>
	internal static byte[] EncodeRkValue(double value)
	{
		byte[] valueAsBytes = BitConverter.GetBytes(value);
		byte[] resBytes = new byte[4];

		if (((valueAsBytes[4] & 0x03) == 0) && (valueAsBytes[0] == 0) && (valueAsBytes[1] == 0)
			&& (valueAsBytes[2] == 0) && (valueAsBytes[3] == 0))
		{
			resBytes[0] = valueAsBytes[4];
			resBytes[1] = valueAsBytes[5];
			resBytes[2] = valueAsBytes[6];
			resBytes[3] = valueAsBytes[7];
			return resBytes;
		}

		if (Math.Abs(value - (int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
		{
			resBytes = BitConverter.GetBytes((int)value << 2);
			resBytes[0] = (byte)(resBytes[0] | 0x2);
			return resBytes;
		}

		if (value <= 1.7976931348623156E+306 && value >= -1.7976931348623156E+306)
		{
			double tempVal = value * 100d;
			valueAsBytes = BitConverter.GetBytes(tempVal);

			if (((valueAsBytes[4] & 0x3) == 0) && (valueAsBytes[0] == 0) && (valueAsBytes[1] == 0)
				&& (valueAsBytes[2] == 0) && (valueAsBytes[3] == 0))
			{
				resBytes[0] = (byte)(valueAsBytes[4] | 0x1);
				resBytes[1] = valueAsBytes[5];
				resBytes[2] = valueAsBytes[6];
				resBytes[3] = valueAsBytes[7];
				return resBytes;
			}

			if (Math.Abs(tempVal - (int)tempVal) < double.Epsilon && Math.Abs((int)tempVal) < 536870911)
			{
				resBytes = BitConverter.GetBytes((int)tempVal << 2);
				resBytes[0] = (byte)(resBytes[0] | 0x1 | 0x2);
				return resBytes;
			}
		}

		// Null means none of the four forms fits.
		return null;
	}
}

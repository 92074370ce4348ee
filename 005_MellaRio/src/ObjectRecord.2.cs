/*
 * Builds the binary payload for a record with type code 39 from a formula object. Serialize first
 * adds up the exact byte size, allocates the payload once, then writes the same fields in the same
 * order, so the sizing branches and the writing branches must stay in step. Each optional string
 * takes two bytes per character plus four, or four bytes of 0xFF when it is null.
 */
using System;


internal class ObjectRecord : TaggedPayload
{
	internal ObjectRecord()
	{
		typeCode = 39;
	}

	/// <summary>
	/// Layout: a 4-byte id, 1 flag byte, a 4-byte index, then name, data and label, and four extra
	/// strings only when extended. Example: name "ab", no data, no label and not extended gives 9 +
	/// 8 + 8 + 4 = 29 bytes.
	/// </summary>
	internal void Serialize(Formula3 formula)
	{
		int size = 9;
		string name = formula.Name();
		if (name != null)
		{
			size += name.Length * 2 + 4;
		}
		else
		{
			size += 4;
		}
		byte[] data = formula.Data();
		byte[] dataCopy = null;
		if (data != null)
		{
			dataCopy = new byte[data.Length];
			Array.Copy(data, 0, dataCopy, 0, data.Length);
			size += dataCopy.Length;
		}
		else
		{
			// Missing data still reserves eight bytes. The write pass skips them, so they stay
			// zero from the new array.
			size += 8;
		}
		if (formula.Label() != null)
		{
			size += formula.Label().Length * 2 + 4;
		}
		else
		{
			size += 4;
		}
		// This is computed once so that sizing and writing agree on whether the four extra strings
		// appear.
		bool extended = formula.HasExtension() && !formula.IsSimple();
		if (extended)
		{
			if (formula.ExtraText1() != null)
			{
				size += formula.ExtraText1().Length * 2 + 4;
			}
			else
			{
				size += 4;
			}
			if (formula.ExtraText2() != null)
			{
				size += formula.ExtraText2().Length * 2 + 4;
			}
			else
			{
				size += 4;
			}
			if (formula.ExtraText3() != null)
			{
				size += formula.ExtraText3().Length * 2 + 4;
			}
			else
			{
				size += 4;
			}
			if (formula.ExtraText4() != null)
			{
				size += formula.ExtraText4().Length * 2 + 4;
			}
			else
			{
				size += 4;
			}
		}
		payload = new byte[size];
		Array.Copy(BitConverter.GetBytes((int)formula.Id()), 0, payload, 0, 4);
		payload[4] = formula.Flags();
		// The index is stored one lower than Index() returns.
		Array.Copy(BitConverter.GetBytes(formula.Index() - 1), 0, payload, 5, 4);
		int position = 9;
		byte[] emptyMarker = new byte[]
		{
			byte.MaxValue,
			byte.MaxValue,
			byte.MaxValue,
			byte.MaxValue
		};
		if (name != null)
		{
			PacketSerializer.WriteString(payload, ref position, name);
		}
		else
		{
			Array.Copy(emptyMarker, 0, payload, position, 4);
			position += 4;
		}
		if (dataCopy != null)
		{
			Array.Copy(dataCopy, 0, payload, position, dataCopy.Length);
			position += dataCopy.Length;
		}
		else
		{
			position += 8;
		}
		if (formula.Label() != null)
		{
			PacketSerializer.WriteString(payload, ref position, formula.Label());
		}
		else
		{
			Array.Copy(emptyMarker, 0, payload, position, 4);
			position += 4;
		}
		if (!extended)
		{
			return;
		}
		if (formula.ExtraText1() != null)
		{
			PacketSerializer.WriteString(payload, ref position, formula.ExtraText1());
		}
		else
		{
			Array.Copy(emptyMarker, 0, payload, position, 4);
			position += 4;
		}
		if (formula.ExtraText2() != null)
		{
			PacketSerializer.WriteString(payload, ref position, formula.ExtraText2());
		}
		else
		{
			Array.Copy(emptyMarker, 0, payload, position, 4);
			position += 4;
		}
		if (formula.ExtraText3() != null)
		{
			PacketSerializer.WriteString(payload, ref position, formula.ExtraText3());
		}
		else
		{
			Array.Copy(emptyMarker, 0, payload, position, 4);
			position += 4;
		}
		if (formula.ExtraText4() != null)
		{
			PacketSerializer.WriteString(payload, ref position, formula.ExtraText4());
			return;
		}
		Array.Copy(emptyMarker, 0, payload, position, 4);
	}
}

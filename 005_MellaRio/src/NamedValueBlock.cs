/// <summary>
/// Builds a type-639 payload with a 14-byte head. Bytes 0–3 hold 0 when akac() is true, otherwise
/// 1. Bytes 4–7 hold 1 when akau() is true, and bytes 8–11 hold ValueFormatter.anhs(ahoa). Byte 12
/// gets bit 1 when akab() is true. Next comes akaq as a string sized at 4 bytes plus 2 per char, or
/// a 4-byte zero when akaq is null or empty. The tail is the raw akaa() bytes when akab() is true,
/// otherwise the ahob string. The size is computed first from the same conditions, so the two
/// branch sets must stay in step.
/// </summary>
internal class NamedValueBlock : TaggedPayload
{
	internal NamedValueBlock(AttachmentPart part)
	{
		typeCode = 639;
		int num = 14;
		byte[] array = null;
		if (part.ahnz.akab())
		{
			array = part.ahnz.akaa();
			num += array.Length;
		}
		else
		{
			num += 4 + part.ahob.Length * 2;
		}
		if (part.ahnz.akaq() != null && part.ahnz.akaq().Length > 0)
		{
			num += 4 + part.ahnz.akaq().Length * 2;
		}
		else
		{
			num += 4;
		}
		payload = new byte[num];
		int value = 1;
		if (part.ahnz.akac())
		{
			value = 0;
		}
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, payload, 0, 4);
		int value2 = 0;
		if (part.ahnz.akau())
		{
			value2 = 1;
		}
		System.Array.Copy(System.BitConverter.GetBytes(value2), 0, payload, 4, 4);
		value = ValueFormatter.anhs(part.ahoa);
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, payload, 8, 4);
		byte b = 0;
		if (part.ahnz.akab())
		{
			b = (byte)((uint)b | 1u);
		}
		payload[12] = b;
		int offset = 14;
		if (part.ahnz.akaq() != null && part.ahnz.akaq().Length > 0)
		{
			PacketSerializer.WriteString(payload, ref offset, part.ahnz.akaq());
		}
		else
		{
			value = 0;
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, payload, offset, 4);
			offset += 4;
		}
		if (part.ahnz.akab())
		{
			System.Array.Copy(array, 0, payload, offset, array.Length);
		}
		else
		{
			PacketSerializer.WriteString(payload, ref offset, part.ahob);
		}
	}
}

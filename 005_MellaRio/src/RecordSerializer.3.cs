/*
 * Builds a fixed 28-byte record body from a Node. The constructor sets the record code and the
 * length of 28 and allocates the buffer. Serialize then fills it with a kind byte, a second byte,
 * two flag bytes and three doubles.
 */
using System;

internal partial class RecordSerializer : BiffRecord
{

	public RecordSerializer()
	{
		base.ᜁ((short)4171);
		base.ᜂ(28);
		epp = new byte[28];
	}

	internal void Serialize(Node node)
	{
		// The second byte defaults to 1, and only the ᜃ and ᜄ cases replace it.
		epp[1] = 1;
		switch (node.ᜍ())
		{
			case sprᲟ.ᜀ:
				epp[0] = 1;
				break;
			case sprᲟ.ᜁ:
				break;
			case sprᲟ.ᜂ:
				epp[0] = 2;
				break;
			case sprᲟ.ᜃ:
				epp[0] = 4;
				epp[1] = (byte)node.ᜇ();
				break;
			case sprᲟ.ᜄ:
				epp[1] = (byte)node.ᜑ();
				break;
			case sprᲟ.ᜅ:
				epp[0] = 3;
				break;
		}
		Array.Copy(BitConverter.GetBytes((double)node.ᜂ()), 0, epp, 2, 8);
		// When this check fails, bytes 2–5 and 7–9 of the double just copied are overwritten, and
		// byte 6 is left unchanged.
		if (!node.ᜊ())
		{
			for (int num = 2; num < 6; num++)
			{
				epp[num] = byte.MaxValue;
			}
			epp[7] = 1;
			epp[8] = 255;
			epp[9] = 255;
		}
		if (node.ᜆ())
		{
			epp[10] = 1;
		}
		if (node.ᜐ())
		{
			epp[11] = 1;
		}
		Array.Copy(BitConverter.GetBytes((double)node.ᜏ()), 0, epp, 12, 8);
		Array.Copy(BitConverter.GetBytes((double)node.ᜄ()), 0, epp, 20, 8);
	}
}

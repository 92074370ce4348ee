/*
 * Writes a feature's rectangles, a name string and an optional trailing byte block into a byte
 * buffer sized up front. The constructor only passes 2152 to ᜁ; Fill then builds the whole epp
 * buffer.
 */
using System;
using System.Text;

internal class FeatProtectionRecord : bv
{
	public FeatProtectionRecord()
	{
		ᜁ((short)2152);
	}

	internal void Fill(ajt feature)
	{
		// Size is 27 fixed bytes, plus 8 per rectangle, plus 8 + 3, plus two bytes per UTF-16
		// character; one rectangle and name "ab" give 27+8+8+3+4 = 50.
		this.ᜂ((short)(27 + feature.ᜅ().Count * 8 + 8 + 3 + feature.ᜂ().Length * 2));
		if (feature.mis != null)
		{
			this.ᜂ((short)(this.ᜋ() + (short)feature.mis.Length));
		}
		epp = new byte[this.ᜋ()];
		epp[0] = 104;
		epp[1] = 8;
		// Rectangles start at offset 27, right after the count field at 19.
		epp[12] = 2;
		int i = 19;
		Array.Copy(BitConverter.GetBytes((ushort)feature.ᜅ().Count), 0, epp, i, 2);
		i += 8;
		aqd rect;
		for (int j = 0; j < feature.ᜅ().Count; j++)
		{
			rect = (aqd)feature.ᜅ()[j];
			Array.Copy(BitConverter.GetBytes((ushort)rect.nwb), 0, epp, i, 2);
			Array.Copy(BitConverter.GetBytes((ushort)rect.ᜁ), 0, epp, i + 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)rect.ᜂ), 0, epp, i + 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)rect.ᜃ), 0, epp, i + 6, 2);
			i += 8;
		}
		if (feature.mis != null)
		{
			epp[i] = 1;
		}
		i += 4;
		Array.Copy(BitConverter.GetBytes(feature.ᜁ()), 0, epp, i, 2);
		i += 4;
		Array.Copy(BitConverter.GetBytes((ushort)feature.ᜂ().Length), 0, epp, i, 2);
		epp[i + 2] = 1;
		i += 3;
		// In the 50-byte example the name fills bytes 46 to 49, exactly reaching the buffer end.
		Array.Copy(Encoding.Unicode.GetBytes(feature.ᜂ()), 0, epp, i, feature.ᜂ().Length * 2);
		i += feature.ᜂ().Length * 2;
		if (feature.mis != null)
		{
			Array.Copy(feature.mis, 0, epp, i, feature.mis.Length);
		}
	}
}

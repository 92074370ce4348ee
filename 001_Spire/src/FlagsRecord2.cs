/*
 * Holds a 32-bit flags value for a property id and writes it as a two-field entry.
 */
using System.IO;

internal class FlagsRecord2 : BinaryRecord
{
	uint flags;

	internal FlagsRecord2(int id, bool isBlipId, uint flags)
		: base(id, isBlipId)
	{
		this.flags = flags;
	}

	internal override void Write(BinaryWriter writer)
	{
		int id = Id;
		// The OR sets bit 0x4000 for blip ids, so id 927 becomes 0x439F.
		writer.Write((short)(id | (IsBlipId ? 0x4000 : 0)));
		writer.Write(flags);
	}

	internal override int GetTypeCode()
	{
		return 6;
	}

	internal uint Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
		}
	}
}

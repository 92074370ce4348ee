/*
 * Represents the record type with id 61756. Both constructors push that id through dxk().ᜀ, and
 * TypeCode reports it. Entry looks up a child by id 11009 and falls back to id 11003.
 */
using System;

#nullable disable
internal class ExtendedRecord : RecordBase2
{
	internal const int RecordTypeId = 61756;

	public ExtendedRecord()
	{
		dxk().ᜀ(61756);
	}

	internal ExtendedRecord(object owner, int offset, int length, int instance, byte[] data)
		: base(owner, offset, length, instance, data)
	{
		dxk().ᜀ(61756);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BinaryRecordBase Entry()
	{
		// A null result from the first lookup triggers the second one. Either cast throws if the
		// lookup returns an object of an incompatible type.
		BinaryRecordBase entry = (FixedRecord)ᜀ(11009);
		if (entry == null)
		{
			entry = (RecordItem)ᜀ(11003);
		}
		return entry;
	}

	internal override int TypeCode()
	{
		return 61756;
	}
}

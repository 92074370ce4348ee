/*
 * Unpacks a flat int array into a record: element 0 is RecordId, element 1 the CellFlag kind,
 * element 2 the offset, element 3 a 16-bit flag word, and the remainder is copied into Payload.
 * The flag word holds a slot index in bits 1–8, a dirty bit at 512, merged at 1024, locked at 2048
 * and extended at 4096. IsValid combines the dirty, merged and locked bits with a range check on
 * Kind.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class Record2
{
	internal ushort Flags;

	internal int RecordId;

	internal CellFlag Kind;

	internal System.Collections.ArrayList Items;

	internal int Offset;

	internal int[] Payload;

	internal  Record2(int[] values)
	{
		// values needs at least four elements, and exactly four leaves Payload empty; the cast
		// keeps only the low 16 bits of values[3].
		RecordId = values[0];
		Kind = (CellFlag)values[1];
		Offset = values[2];
		Flags = (ushort) values[3];
		Payload = new int[values.Length - 4];
		System.Array.Copy(values, 4, Payload, 0, Payload.Length);
	}

	internal  Record2(int[] values, System.Collections.ArrayList items, bool flag)
	{
		// Same unpacking as the one-argument constructor, then stores the items list in Items.
		RecordId = values[0];
		Kind = (CellFlag)values[1];
		Offset = values[2];
		Flags = (ushort) values[3];
		Payload = new int[values.Length - 4];
		System.Array.Copy(values, 4, Payload, 0, Payload.Length);
		Items = items;
	}

	internal  Record2(int[] values, System.Collections.ArrayList items)
	{
		RecordId = values[0];
		Kind = (CellFlag)values[1];
		Offset = values[2];
		Flags = (ushort) values[3];
		Payload = new int[values.Length - 4];
		System.Array.Copy(values, 4, Payload, 0, Payload.Length);
	}


	internal int SlotIndex
	{
		get
		{
			// Mask 510, then shift right by 1: Flags 518 gives 6 >> 1 = 3.
			return (Flags & 510) >> 1;
		}
	}

	internal string KindLabel()
	{
		string result;
		
		switch (Kind)
		{
			case CellFlag.jno:
				result = RecordTableEnumerator.b("", 14);
				break;
			case CellFlag.jnp:
				result = RecordTableEnumerator.b("", 14);
				break;
			case CellFlag.jnq:
				result = RecordTableEnumerator.b("", 14);
				break;
			case CellFlag.jnr:
				result = RecordTableEnumerator.b("", 14);
				break;
			case CellFlag.jns:
				result = RecordTableEnumerator.b("", 14);
				break;
			case CellFlag.jnt:
				result = RecordTableEnumerator.b("", 14);
				break;
			case CellFlag.jnu:
				result = RecordTableEnumerator.b("", 14);
				break;
			case CellFlag.jnv:
				result = RecordTableEnumerator.b("", 14);
				break;
			case CellFlag.jnw:
				result = RecordTableEnumerator.b("", 14);
				break;
			case CellFlag.jnx:
				result = RecordTableEnumerator.b("", 14);
				break;
			case CellFlag.jny:
				result = RecordTableEnumerator.b("", 14);
				break;
			case CellFlag.jnz:
				result = RecordTableEnumerator.b("", 14);
				break;
			
			// The default branch still yields a string for any Kind outside the twelve listed
			// cases.
			default:
				result = RecordTableEnumerator.b("", 14);
				break;
		}
		return result;
	}

	internal bool IsValid
	{
		get
		{
			// Valid needs bit 512 set, Kind in 1–13, and bits 1024 and 2048 clear: Flags 512 with
			// Kind 5 passes, while Flags 2560 fails as locked.
			if ((this.Flags & 512) == 0)
				return false;
			if ((int) this.Kind < 1)
				return false;
			if ((int) this.Kind > 13)
				return false;
			if (this.IsMerged)
				return false;
			if (this.IsLocked)
				return false;
			return true;
		}
	}

	internal void SetDirtyFlag(bool value)
	{     
  // Touches bit 512 only and leaves the slot index and the other bits as they were.
  if (value) 
      this.Flags |= (ushort)512;
 else
      this.Flags &= unchecked((ushort)(~512));
 }

	internal bool IsLocked
	{
		get
		{
			return (this.Flags & 2048) != 0;
		}
	}

	internal void SetLocked(bool value)
	{     
  if (value) 
      this.Flags |= (ushort)2048;
 else
      this.Flags &= unchecked((ushort)(~2048));
 }

	internal bool IsExtended
	{
		get
		{
			return (this.Flags & 0x1000) != 0;
		}
	}

	internal int Position
	{
		get
		{
			return (this.Flags & 510) >> 1;
		}
	}

	internal bool IsMerged
	{
		get
		{
			return (this.Flags & 1024) != 0;
		}
	}
} // Record2

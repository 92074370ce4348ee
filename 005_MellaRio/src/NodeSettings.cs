/*
 * Holds a node's block state and a flag word, and keeps an associated CellRecord14 in step with
 * them. Each state change marks the record as not defined. set_State also updates the record's
 * field set according to whether the state is Initial, and sets bit 4 in Flags for Standard
 * states. SetState changes only the state and the IsDefined marker. CopyFrom copies the state and
 * flags but not the record or Text.
 */
using System;

internal class NodeSettings
{
    internal NodeSettings(CellRecord14 record)
    {
        this.record = record;
        this.state = BlockKind2.Initial;
        // 36 is 32 + 4, so bit 4 starts set.
        this.Flags = 36;
    }

    internal void CopyFrom(NodeSettings source)
    {
        state = source.state;
        Flags = source.Flags;
    }
    internal bool HasFlag(int mask)
    {
        return 0 != (this.Flags & mask);
    }

    internal void SetFlag(bool value, int mask)
    {
        // Flags is an int, but this cast keeps only the low 16 bits. SetFlag therefore also drops
        // any higher bits that were set.
        this.Flags = (ushort)(this.Flags & ~mask);
        this.Flags = (ushort)(this.Flags | (ushort)(value ? mask : 0));
    }
    internal void SetState(BlockKind2 value)
    {
        // Unlike set_State, this does not update the record's field set or Flags.
        record.IsDefined = false;
        this.state = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal BlockKind2 get_State() { return state; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void set_State(BlockKind2 value)
    {
        this.record.IsDefined = false;
        this.state = value;

        // Initial and non-initial states call lwa with different arguments, so changing the state
        // always rewrites the field set.
        if (get_IsInitialState())
            record.FieldSet.lwa(false, 496);
        else
            record.FieldSet.lwa(true, 1008);

        // Bit 4 is only ever added here and is never cleared when the state leaves a Standard
        // value.
        if (get_IsStandardState())
            this.Flags |= 4;
    }

	[System.Runtime.CompilerServices.SpecialName]
	internal bool get_IsExtendedState()
	{
		// Only the ten Extended values return true; Initial and every other value fall through to
		// false.
		switch (this.state)
		{
			case BlockKind2.Extended1:
			case BlockKind2.Extended2:
			case BlockKind2.Extended3:
			case BlockKind2.Extended4:
			case BlockKind2.Extended5:
			case BlockKind2.Extended6:
			case BlockKind2.Extended7:
			case BlockKind2.Extended8:
			case BlockKind2.Extended9:
			case BlockKind2.Extended10:
				return true;
		}
		return false;
	}


	[System.Runtime.CompilerServices.SpecialName]
	internal bool get_IsStandardState()
	{
		switch (this.state)
		{
			case BlockKind2.Standard1:
			case BlockKind2.Standard2:
			case BlockKind2.Standard3:
			case BlockKind2.Standard4:
			case BlockKind2.Standard5:
			case BlockKind2.Standard6:
			case BlockKind2.Standard7:
			case BlockKind2.Standard8:
			case BlockKind2.Standard9:
			case BlockKind2.Standard10:
				return true;
		}
		return false;
	}


	[System.Runtime.CompilerServices.SpecialName]
	internal bool get_IsInitialState() { return this.state == BlockKind2.Initial; }

	private CellRecord14 record;
	internal int Flags;
	
	private BlockKind2 state;
	internal string Text;
}

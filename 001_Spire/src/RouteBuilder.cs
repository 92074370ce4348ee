/// <summary>
/// Builds linked chains of slots in the inherited mxj array, where -1 marks a free slot and -2 the
/// end of a chain. FillCells sizes the array from the chunks before AllocateSlot or ComputeSpan
/// claim slots.
/// </summary>
internal class RouteBuilder : sprₚ
{
	private int cursor;

	private int size;

	public RouteBuilder(int size)
	{
		this.size = size;
	}

	public void FillCells(int start, ItemIndecydaRel indecydaRel, ChunkLookup chunks)
	{
        int[] indices = indecydaRel.ᜄ(start);
        mxj = new int[indices.Length * chunks.ᜀ(0).ᜀ().Length];
        for (int i = 0; i < indices.Length; i++) {
            ByteChunk chunk = chunks.ᜀ(indices[i]);
            ᜀ(chunk, chunk.ᜀ().Length);
        }
	}

	public int AllocateSlot(int previous)
	{
        int[] chain = previous >= 0 ? ᜄ(previous) : new int[0];
        int slot = NextFree();
        if (chain.Length != 0) {
            // This links the chain's current tail to the new slot, which then becomes the tail
            // marked -2.
            mxj[chain[chain.Length - 1]] = slot;
        }
        mxj[slot] = -2;
        return slot;
	}

	private int NextFree()
	{
        if (cursor + 1 > mxj.Length - 1) {
            ᜆ();
        }
        while (mxj[cursor] != -1) {
            cursor++;
        }
        return cursor;
	}

	public int ComputeSpan(int count)
	{
        // Any negative argument starts a new chain. With a count of 3, this claims slots a, b and
        // c linked a to b to c and returns a.
        int last = AllocateSlot(-5);
        int first = last;
        for (int i = 1; i < count; i++) {
            last = AllocateSlot(last);
        }
        return first;
	}
}

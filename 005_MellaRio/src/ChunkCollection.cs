/// <summary>
/// Exposes the collection's ChunkEntry items one at a time through IChunkSource, returning zero for
/// success and 0x80004005 when a request cannot be met. A private cursor in position is shared by
/// all the methods. The parameterless overload rewinds it, the count overload skips ahead, and the
/// fetch overload steps once and reads the header at the new spot. The clone overload always
/// returns 0x80000001 and leaves its argument untouched.
/// </summary>
[System.CLSCompliant(false)]
[System.Runtime.InteropServices.ComVisible(true)]
internal class ChunkCollection : System.Collections.ArrayList, IChunkSource
{
    public System.UInt32 __n5feceb66ffc86f38d952786c(ref IChunkSource clone)
    {
        return unchecked((System.UInt32)0x80000001);
    }

    /// <summary>
    /// At most one item is fetched per call, so requested 5 gives count 1. On failure the header
    /// and fetched values are left unchanged, but the cursor has still moved.
    /// </summary>
    public System.UInt32 __n5feceb66ffc86f38d952786c(System.UInt32 requested, ref ChunkHeader2 header, ref System.UInt32 fetched)
    {
        int count = requested > 0x1 ? 1 : (int)requested;
        this.position += count;
        if (this.position >= base.Count)
        {
            return unchecked((System.UInt32)0x80004005);
        }

        header = ((ChunkEntry)base[this.position]).abfd();
        fetched = (System.UInt32)count;
        return unchecked((System.UInt32)0x00000000);
    }

    /// <summary>
    /// A cursor of -1 means the next fetch reads entry 0.
    /// </summary>
    public System.UInt32 __n5feceb66ffc86f38d952786c()
    {
        this.position = -1;
        return unchecked((System.UInt32)0x00000000);
    }
    public System.UInt32 __n5feceb66ffc86f38d952786c(System.UInt32 count)
    {
        // The sum is taken as long so that a large unsigned count cannot overflow. The cursor may
        // stop exactly at Count, and the next fetch then fails.
        if (this.position + (long)count <= base.Count)
        {
            this.position += (int)count;
            return unchecked((System.UInt32)0x00000000);
        }
        else
        {
            return unchecked((System.UInt32)0x80004005);
        }
    }

    private int position = -1;
}

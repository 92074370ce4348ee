/// <summary>
/// Holds the fields of a read in progress. A new instance has state zero, so HasState returns false
/// until state is set to a nonzero value.
/// </summary>
internal class ReadState
{
    private int state;
    private LinkHeader linkHeader;
    private ChunkHeader chunkHeader;
    private int count;
    private FrameHeader frameHeader;
    private FrameBody frameBody;
    private NodeCursor primaryCursor;
    private NodeBuffer primaryBuffer;
    private NodeEntry primaryEntry;
    private NodeCursor secondaryCursor;
    private NodeBuffer secondaryBuffer;
    private NodeEntry secondaryEntry;

    internal bool HasState()
    {
        return state != 0;
    }

    public ReadState()
    {
    }
}

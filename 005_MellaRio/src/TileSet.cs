/// <summary>
/// Serves frame kinds for a tile. The parameterless GetFrontFrame returns the base frame. The
/// indexed front and back getters read their arrays and clamp any index past the end to the last
/// entry, so with three front frames, index 5 yields the entry at index 2.
/// </summary>
internal class TileSet : BlockSource
{
    private readonly ReferenceKind baseFrame;
    private readonly ReferenceKind[] frontFrames;
    private readonly ReferenceKind[] backFrames;

    public TileSet(ReferenceKind baseFrame, ReferenceKind[] frontFrames, ReferenceKind[] backFrames)
    {
        this.baseFrame = baseFrame;
        this.frontFrames = frontFrames;
        this.backFrames = backFrames;
    }

    public ReferenceKind GetFrontFrame()
    {
        return this.baseFrame;
    }

    public ReferenceKind GetFrontFrame(int index)
    {
        if (index >= this.frontFrames.Length)
            return this.frontFrames[this.frontFrames.Length - 1];
        return this.frontFrames[index];
    }

    public ReferenceKind GetBackFrame(int index)
    {
        if (index >= this.backFrames.Length)
            return this.backFrames[this.backFrames.Length - 1];
        return this.backFrames[index];
    }
}

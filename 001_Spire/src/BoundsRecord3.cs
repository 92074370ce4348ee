internal partial class BoundsRecord3 : RecordBase2, FrameTarget
{
    /// <summary>
    /// Normalized rectangle: Read turns the two stored corners into a top-left origin with
    /// non-negative width and height.
    /// </summary>
    private System.Drawing.Rectangle bounds;

    /// <summary>
    /// Starts as an empty rectangle, so the accessors and Write give zeros before any Read.
    /// </summary>
    internal BoundsRecord3() : base(61455, 0)
    {
        bounds = new System.Drawing.Rectangle(0, 0, 0, 0);
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        // x1
        int i = reader.ReadInt32();
        // y1
        int j = reader.ReadInt32();
        // x2
        int k = reader.ReadInt32();
        // y2
        int l = reader.ReadInt32();

        // Corners may come in either order; for example x1=10, x2=4 gives X=4 and Width=6, so the
        // size is never negative.
        bounds = new System.Drawing.Rectangle(System.Math.Min(i, k), System.Math.Min(j, l), System.Math.Abs(k - i), System.Math.Abs(l - j));
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        writer.Write(bounds.X);
        writer.Write(bounds.Y);
        // The far edge is rebuilt as X+Width, so corners read in reverse order are written back in
        // ascending order.
        writer.Write(bounds.X + bounds.Width);
        writer.Write(bounds.Y + bounds.Height);
    }

    internal override int GetSize()
    {
        return 24;
    }

    public int Left()
    {
        return bounds.X;
    }

    public void Left(int value)
    {
        // Only the origin moves and Width is kept, so the far edge written by Write shifts by the
        // same amount.
        bounds.X = value;
    }

    public int Top()
    {
        return bounds.Y;
    }

    public void Top(int value)
    {
        bounds.Y = value;
    }

    public int Width()
    {
        return bounds.Width;
    }

    public void Width(int value)
    {
        bounds.Width = value;
    }

    public int Height()
    {
        return bounds.Height;
    }

    public void Height(int value)
    {
        bounds.Height = value;
    }

}

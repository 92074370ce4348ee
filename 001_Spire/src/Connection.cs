/// <summary>
/// Sealed type, built empty or from a Bus and SegmentList passed to its base constructor.
/// </summary>
internal sealed class Connection : IGeometrySource
{
    public Connection()
    {
    }

    public Connection(Bus bus, SegmentList nodeData)
      : base(bus, nodeData)
    {
    }
}

/// <summary>
/// Adds no members of its own; its constructor passes both Point2D2 arguments to ForwardingBase.
/// </summary>
internal class ArgumentForwarder : ForwardingBase
{
    internal ArgumentForwarder(Point2D2 first, Point2D2 second)
        : base(first, second)
    {
    }
}

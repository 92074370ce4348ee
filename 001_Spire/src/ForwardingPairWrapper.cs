/// <summary>
/// Adds nothing to ForwardingBase and passes both Point2D2 arguments straight to its constructor.
/// </summary>
internal class ForwardingPairWrapper : ForwardingBase
{
    internal ForwardingPairWrapper(Point2D2 first, Point2D2 second) : base(first, second)
    {

    }

}

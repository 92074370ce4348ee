// FrameTarget: written from its implementers (the anchor records BoundsRecord3 and BoundsRecord5) and its caller
// ShapeRenderer, which reads and writes a shape's frame through the target its group gives.
internal interface FrameTarget
{
    int Left();
    void Left(int value);
    int Top();
    void Top(int value);
    int Width();
    void Width(int value);
    int Height();
    void Height(int value);
}

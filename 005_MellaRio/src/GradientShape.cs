/// <summary>
/// The shape of a gradient fill (linear, rectangle, circle, path), the corner or centre a path
/// gradient grows from, and the four variants of a preset gradient, under the names the gradient
/// builders and fills give them.
/// </summary>
internal enum GradientShape
{
    Linear,
    Rectangle,
    Circle,
    Path,
    Center,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
    Variant1,
    Variant2,
    Variant3,
    Variant4,
}

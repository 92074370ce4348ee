// SmartArt layout helpers: a constraint kind that is a size of a shape (its width or height), which ValueRange and
// the snake layout treat by magnitude; the kinds the composite layout places by; an aspect ratio fitted into a box.
internal partial struct GeometryHelper
{
    internal static bool bcar(ShapeProperty property)
    {
        return property == ShapeProperty.Width || property == ShapeProperty.Height;
    }

    // A kind the composite layout places its children by: a size or an edge or centre.
    internal static bool bcaq(ShapeProperty property)
    {
        switch (property)
        {
            case ShapeProperty.Width:
            case ShapeProperty.Height:
            case ShapeProperty.Left:
            case ShapeProperty.Top:
            case ShapeProperty.Right:
            case ShapeProperty.Bottom:
            case ShapeProperty.CenterX:
            case ShapeProperty.CenterY:
                return true;
            default:
                return false;
        }
    }

    // The largest extent of an aspect ratio (width over height) within a width and a height.
    internal static Extent bcap(double ratio, double width, double height)
    {
        if (width / height > ratio)
        {
            return new Extent(height * ratio, height);
        }
        return new Extent(width, width / ratio);
    }
}

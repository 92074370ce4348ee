// A SmartArt constraint's kind that is a size of a shape (its width or height): ValueRange and the snake layout treat
// those by their magnitude.
internal partial struct GeometryHelper
{
    internal static bool bcar(ShapeProperty property)
    {
        return property == ShapeProperty.Width || property == ShapeProperty.Height;
    }
}

using Spire.Presentation.Drawing;

namespace Spire.Presentation
{
    /// <summary>
    /// Represents the different types of fill can be applied to a PPT shape.
    /// </summary>
    public enum ShapeElementFillSource
    {
        NoFill,
        Shape,
        Lighten,
        LightenLess,
        Darken,
        DarkenLess
    }
}

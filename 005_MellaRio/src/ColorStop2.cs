/*
 * Pairs a Color with a float weight and compares two such pairs component by component.
 */
using System.Drawing;


internal class ColorStop2
{
    // Fields
    private Color tint;
    private float weight;

    // Properties
    public Color Tint
    {
        get { return this.tint; }
        set { this.tint = value; }
    }

    public float Weight
    {
        get { return this.weight; }
        set { this.weight = value; }
    }

    // Methods
    internal bool MatchesComponents(ColorStop2 other)
    {
        // Compares A, R, G and B one by one instead of Color equality, so colors with the same
        // channels match even if only one is named; weight needs exact float equality.
        return ((((this.Tint.A == other.Tint.A) && (this.Tint.R == other.Tint.R)) && (this.Tint.G == other.Tint.G)) && (this.Tint.B == other.Tint.B) && (this.Weight == other.Weight));
    }
}

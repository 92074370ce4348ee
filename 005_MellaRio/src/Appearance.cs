/*
 * Holds eleven style settings, from opacity and fill to offsets, transforms and thicknesses, as a
 * mutable set of properties. Only Opacity checks its input; every other setter stores the value as
 * given. Clone builds a fresh instance from these properties, and Equals compares all eleven of
 * them one by one.
 */
using System;

internal class Appearance : ICloneable, IStyled
{
    /// <summary>
    /// Opacity starts at 1.0, the top of its allowed range; Shadow and Outline are not set here and
    /// keep their field defaults.
    /// </summary>
    internal Appearance()
    {
        this.opacity = 1.0;
        this.fill = default(Brush2);
        this.mode = BlendMode.Normal;
        this.offset = default(Vector2);
        this.pivot = default(Transform);
        this.border = default(Thickness);
        this.anchor = default(Vector2);
        this.layer = default(Transform);
        this.mask = default(Thickness);
    }

    public double Opacity
    {
        get { return this.opacity; }
        set
        {
            // An out-of-range value resets opacity to 1.0 instead of clamping it, so both 1.5 and
            // -0.2 become 1.0, and 0.4 is stored as is. NaN fails both comparisons, so it is
            // stored.
            if (value < 0.0 || value > 1.0)
            {
                this.opacity = 1.0;
                return;
            }
            this.opacity = value;
        }
    }

    public Brush2 Fill
    {
        get { return this.fill; }
        set { this.fill = value; }
    }

    public BlendMode Mode
    {
        get { return this.mode; }
        set { this.mode = value; }
    }

    public ShadowStyle Shadow
    {
        get { return this.shadow; }
        set { this.shadow = value; }
    }

    public OutlineStyle Outline
    {
        get { return this.outline; }
        set { this.outline = value; }
    }

    public Vector2 Offset
    {
        get { return this.offset; }
        set { this.offset = value; }
    }

    public Transform Pivot
    {
        get { return this.pivot; }
        set { this.pivot = value; }
    }

    public Thickness Border
    {
        get { return this.border; }
        set { this.border = value; }
    }

    public Vector2 Anchor
    {
        get { return this.anchor; }
        set { this.anchor = value; }
    }

    public Transform Layer
    {
        get { return this.layer; }
        set { this.layer = value; }
    }

    public Thickness Mask
    {
        get { return this.mask; }
        set { this.mask = value; }
    }

    /// <summary>
    /// Each property is compared with ==, so each member type's own == operator decides what counts
    /// as equal.
    /// </summary>
    internal bool Equals(Appearance A_0)
    {
        return this.Opacity == A_0.Opacity && this.Fill == A_0.Fill && this.Mode == A_0.Mode && this.Shadow == A_0.Shadow && this.Outline == A_0.Outline && this.Offset == A_0.Offset && this.Pivot == A_0.Pivot && this.Border == A_0.Border && this.Anchor == A_0.Anchor && this.Layer == A_0.Layer && this.Mask == A_0.Mask;
    }

    /// <summary>
    /// Values go through the setters, so Opacity passes its range check again. The copy is returned
    /// as object, so callers must cast it back to Appearance.
    /// </summary>
    public object Clone()
    {
        Appearance appearance = new Appearance();
        appearance.Opacity = this.Opacity;
        appearance.Fill = this.Fill;
        appearance.Mode = this.Mode;
        appearance.Shadow = this.Shadow;
        appearance.Outline = this.Outline;
        appearance.Offset = this.Offset;
        appearance.Pivot = this.Pivot;
        appearance.Border = this.Border;
        appearance.Anchor = this.Anchor;
        appearance.Layer = this.Layer;
        appearance.Mask = this.Mask;
        return appearance;
    }

    private double opacity;
    private Brush2 fill;
    private BlendMode mode;
    private ShadowStyle shadow;
    private OutlineStyle outline;
    private Vector2 offset;
    private Transform pivot;
    private Thickness border;
    private Vector2 anchor;
    private Transform layer;
    private Thickness mask;
}

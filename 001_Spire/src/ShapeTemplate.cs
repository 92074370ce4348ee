internal sealed partial class ShapeTemplate
{
    /// <summary>
    /// Write sets this first through SetOwner and Matches checks it first, so a kind mismatch
    /// rejects before any other value is compared.
    /// </summary>
    internal ShapeKind2
    Kind;
    /// <summary>
    /// Raw unsigned values copied unchanged: PrimaryFlags goes to SetForeColorRaw, SecondaryFlags
    /// to SetBackColorRaw and Options to SetOpacityRaw.
    /// </summary>
    internal uint
    PrimaryFlags,
    SecondaryFlags,
    Options;
    /// <summary>
    /// Values for the EMU setters: OffsetX feeds SetWidthEmu, OffsetY feeds SetHeightEmu, ExtraX
    /// feeds SetLeftEmu and Rotation feeds SetTopEmu.
    /// </summary>
    internal int
    OffsetX,
    OffsetY,
    ExtraX,
    Rotation;
    /// <summary>
    /// Write maps ScaleX to SetScaleX, ScaleY to SetSkewX, CosAngle to SetScaleY and SinAngle to
    /// SetSkewY. For the first preset that means scale X 1, skew X 0, scale Y 0 and skew Y 1.
    /// </summary>
    internal float
    ScaleX,
    ScaleY,
    CosAngle,
    SinAngle;
    /// <summary>
    /// Shift feeds SetRotation, Divisor feeds SetFlip and Depth feeds SetShadow; every preset sets
    /// Depth to 256.
    /// </summary>
    internal int
    Shift,
    Divisor,
    Depth;
    /// <summary>
    /// These feed SetBlur and SetFeather and, like the other floats, are matched within a
    /// tolerance.
    /// </summary>
    internal float
    CenterX,
    CenterY;
    /// <summary>
    /// Twenty templates built once by the static constructor and shared. Their fields are internal
    /// and writable, so changing a preset's field changes it for every later Write or Matches that
    /// uses it.
    /// </summary>
    internal static ShapeTemplate[]
    Presets;
    /// <summary>
    /// Leaves every field at its default: zero numbers and the default ShapeKind2 value.
    /// </summary>
    public ShapeTemplate() { }
    /// <summary>
    /// Parameters follow the field declaration order, which each Presets entry relies on when it
    /// lists its seventeen values positionally.
    /// </summary>
    public ShapeTemplate(ShapeKind2 kind, uint primaryFlags, uint secondaryFlags, uint options, int offsetX, int offsetY, int extraX, int rotation, float scaleX, float scaleY, float cosAngle, float sinAngle, int shift, int divisor, int depth, float centerX, float centerY)
    {
        Kind = kind;
        PrimaryFlags = primaryFlags;
        Options = options;
        SecondaryFlags = secondaryFlags;
        OffsetX = offsetX;
        OffsetY = offsetY;
        ExtraX = extraX;
        Rotation = rotation;
        ScaleX = scaleX;
        ScaleY = scaleY;
        CosAngle = cosAngle;
        SinAngle = sinAngle;
        Shift = shift;
        Divisor = divisor;
        Depth = depth;
        CenterX = centerX;
        CenterY = centerY;
    }
    /// <summary>
    /// Calls one setter per field, so applying a template overwrites all seventeen of these
    /// properties rather than merging with what was there.
    /// </summary>
    internal void Write(ShapeProperties properties)
    {
        properties.SetOwner(Kind);
        properties.SetOpacityRaw(Options);
        properties.SetForeColorRaw(PrimaryFlags);
        properties.SetBackColorRaw(SecondaryFlags);
        properties.SetWidthEmu(OffsetX);
        properties.SetHeightEmu(OffsetY);
        properties.SetLeftEmu(ExtraX);
        properties.SetTopEmu(Rotation);
        properties.SetScaleX(ScaleX);
        properties.SetSkewX(ScaleY);
        properties.SetScaleY(CosAngle);
        properties.SetSkewY(SinAngle);
        properties.SetRotation(Shift);
        properties.SetFlip(Divisor);
        properties.SetShadow(Depth);
        properties.SetBlur(CenterX);
        properties.SetFeather(CenterY);
    }
    /// <summary>
    /// Compares the same field-to-property pairs that Write sets and returns false at the first
    /// difference. Kind and the integer and unsigned values must be equal; the six float values
    /// need only agree within 0.0001.
    /// </summary>
    internal bool Matches(ShapeProperties properties)
    {
        if (properties.Owner() != Kind)
            return false;
        if (properties.OpacityRaw() != Options)
            return false;
        if (properties.ForeColorRaw() != PrimaryFlags)
            return false;
        if (properties.BackColorRaw() != SecondaryFlags)
            return false;
        if (properties.WidthEmu() != OffsetX)
            return false;
        if (properties.HeightEmu() != OffsetY)
            return false;
        if (properties.LeftEmu() != ExtraX)
            return false;
        if (properties.TopEmu() != Rotation)
            return false;
        // A stored ScaleX of 0.75 accepts a property value of 0.75005, a gap of 0.00005, but
        // rejects 0.7502, a gap of 0.0002.
        if (System.Math.Abs(properties.ScaleX() - ScaleX) > 0.0001)
            return false;
        if (System.Math.Abs(properties.SkewX() - ScaleY) > 0.0001)
            return false;
        if (System.Math.Abs(properties.ScaleY() - CosAngle) > 0.0001)
            return false;
        if (System.Math.Abs(properties.SkewY() - SinAngle) > 0.0001)
            return false;
        if (properties.Rotation() != Shift)
            return false;
        if (properties.Flip() != Divisor)
            return false;
        if (properties.Shadow() != Depth)
            return false;
        if (System.Math.Abs(properties.Blur() - CenterX) > 0.0001)
            return false;
        if (System.Math.Abs(properties.Feather() - CenterY) > 0.0001)
            return false;
        return true;
    }
    static ShapeTemplate()
    {
        // Entries differ mainly in kind, EMU values and the four scale and skew floats. Only the
        // thirteenth uses skEffective and only the fourteenth has Options 65536. Only the
        // seventeenth and eighteenth, both skShape1, use 278462961 as PrimaryFlags.
        Presets = new ShapeTemplate[]
        {
            new ShapeTemplate(ShapeKind2.skNormal, 134217730u, 4274768843u, 32768u, -76200, -76200, 0, 0, 1.0f, 0.0f, 0.0f, 1.0f, 0, 0, 256, 0.0f, 0.0f),
            new ShapeTemplate(ShapeKind2.skNormal, 134217730u, 4274768843u, 32768u, 76200, -76200, 0, 0, 1.0f, 0.0f, 0.0f, 1.0f, 0, 0, 256, 0.0f, 0.0f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, 0, 0, 0, 0, 1.0f, 0.0f, 0.8660278f, 0.5f, 0, 0, 256, 0.0f, 0.5f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, 0, 0, 0, 0, 1.0f, 0.0f, -0.8660278f, 0.5f, 0, 0, 256, 0.0f, 0.5f),
            new ShapeTemplate(ShapeKind2.skNormal, 134217730u, 4274768843u, 32768u, -76200, 76200, 0, 0, 1.0f, 0.0f, 0.0f, 1.0f, 0, 0, 256, 0.0f, 0.0f),
            new ShapeTemplate(ShapeKind2.skNormal, 134217730u, 4274768843u, 32768u, 76200, 76200, 0, 0, 1.0f, 0.0f, 0.0f, 1.0f, 0, 0, 256, 0.0f, 0.0f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, 0, 0, 0, 0, 1.0f, 0.0f, 0.8660278f, -0.5f, 0, 0, 256, 0.0f, 0.5f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, 0, 0, 0, 0, 1.0f, 0.0f, -0.8660278f, -0.5f, 0, 0, 256, 0.0f, 0.5f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, -76200, -76200, 0, 0, 0.75f, 0.0f, 0.0f, 0.75f, 0, 0, 256, -0.5f, -0.5f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, -76200, -76200, 0, 0, 1.25f, 0.0f, 0.0f, 1.25f, 0, 0, 256, 0.5f, 0.5f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, 0, 0, 0, 0, 1.0f, 0.0f, 1.414185f, 1.0f, 0, -16, 256, -0.5f, 0.5f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, 0, 0, 0, 0, 1.0f, 0.0f, -1.414185f, 1.0f, 0, -16, 256, 0.5f, 0.5f),
            new ShapeTemplate(ShapeKind2.skEffective, 134217730u, 275121139u, 32768u, -38100, -38100, -76200, -76200, 1.0f, 0.0f, 0.0f, 1.0f, 0, 0, 256, 0.0f, 0.0f),
            new ShapeTemplate(ShapeKind2.skNormal, 134217730u, 4274768843u, 65536u, 25400, 25400, 0, 0, 1.0f, 0.0f, 0.0f, 1.0f, 0, 0, 256, 0.0f, 0.0f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, 0, 0, 0, 0, 1.0f, 0.0f, 1.414185f, -1.0f, 0, -16, 256, -0.5f, 0.5f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, 0, 0, 0, 0, 1.0f, 0.0f, -1.414185f, -1.0f, 0, -16, 256, 0.5f, 0.5f),
            new ShapeTemplate(ShapeKind2.skShape1, 278462961u, 275121139u, 32768u, 12700, 12700, 0, 0, 1.0f, 0.0f, 0.0f, 1.0f, 0, 0, 256, 0.0f, 0.0f),
            new ShapeTemplate(ShapeKind2.skShape1, 278462961u, 275121139u, 32768u, -12700, -12700, 0, 0, 1.0f, 0.0f, 0.0f, 1.0f, 0, 0, 256, 0.0f, 0.0f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, 0, 0, 0, 0, 1.0f, 0.0f, 0.0f, 0.5f, 0, -8, 256, 0.0f, 0.5f),
            new ShapeTemplate(ShapeKind2.skAdj1, 134217730u, 4274768843u, 32768u, 0, 0, 0, 0, 1.0f, 0.0f, 0.0f, -1.0f, 0, 0, 256, 0.0f, 0.5f),
        };
    }
}

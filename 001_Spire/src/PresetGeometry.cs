internal abstract class PresetGeometry : TextFormatBase
{
    // Its kind (Kind) and its outline (CreateTextFormat, and the other names its presets override) are steps of
    // TextFormatBase (ShapeBase3), where the presets' own versions declare them.
    protected PresetGeometry(ShapeContext context) : base(context)
    {
    }
}

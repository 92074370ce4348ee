/// <summary>
/// Holds default layout values as plain fields on a PropertyBag. The constructor fills the text
/// fields from GradientStopDataCollection.b with key 4 and sets the numeric starting values.
/// </summary>
internal class DefaultLayoutSettings : PropertyBag {
    internal string Name;

    internal int Level;

    internal string Description;

    internal string Tag;

    internal string Prefix;

    internal string Suffix;

    internal string Label;

    internal string Caption;

    internal float ScaleX;

    internal float ScaleY;

    internal float OffsetX;

    internal float OffsetY;

    internal float WidthRatio;

    internal float HeightRatio;

    /// <summary>
    /// Level starts at 2 and both scales start at 100. OffsetX, OffsetY, WidthRatio and HeightRatio
    /// stay at the float default of 0.
    /// </summary>
    public DefaultLayoutSettings() {
        Name = Spire.Presentation.Collections.GradientStopDataCollection.b("", 4);
        Level = 2;
        Description = Spire.Presentation.Collections.GradientStopDataCollection.b("", 4);
        Tag = Spire.Presentation.Collections.GradientStopDataCollection.b("", 4);
        Prefix = Spire.Presentation.Collections.GradientStopDataCollection.b("", 4);
        Suffix = Spire.Presentation.Collections.GradientStopDataCollection.b("", 4);
        Label = Spire.Presentation.Collections.GradientStopDataCollection.b("", 4);
        Caption = Spire.Presentation.Collections.GradientStopDataCollection.b("", 4);
        ScaleX = 100f;
        ScaleY = 100f;
    }
}

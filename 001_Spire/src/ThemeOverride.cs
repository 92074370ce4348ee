/// <summary>
/// Theme whose color, font and format schemes start as another theme's and can be replaced one at a
/// time from an override part. The constructor calls CopyFrom, which takes the three schemes and
/// shk from the source and clears the she flag. ApplyValues swaps in each scheme the part supplies
/// and keeps the rest. On its first call after a copy it appends a suffix to shk, and the flag
/// stops later calls from appending it again.
/// </summary>
internal class ThemeOverride : Spire.Presentation.Theme
{
    internal ThemeOverride(PresentationContext context, Spire.Presentation.Theme theme) : base(context)
    {
        this.CopyFrom(theme);
    }

    public void CopyFrom(Spire.Presentation.Theme theme)
    {
        this.shb = theme.ColorScheme;
        this.shc = theme.FontScheme;
        this.shd = theme.FormatScheme;
        this.shk = theme.shk;
        this.she = false;
    }

    public void ApplyValues(ThemeOverridePart overridePart)
    {
        int key = 0;
        if (overridePart == null)
        {
            // A null part leaves the theme unchanged, including shk and the flag.
            return;
        }

        if (overridePart.GetFontScheme() != null)
        {
            this.shc = overridePart.GetFontScheme();
        }

        if (overridePart.GetColorScheme() != null)
        {
            this.shb = overridePart.GetColorScheme();
        }

        if (overridePart.GetFormatScheme() != null)
        {
            this.shd = overridePart.GetFormatScheme();
        }

        if (!this.she)
        {
            this.she = true;
            this.shk += Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
        }
    }

    public override Spire.Presentation.Drawing.ColorScheme ColorScheme
    {
        get
        {
            return this.shb;
        }
    }

    public override Spire.Presentation.FontScheme FontScheme
    {
        get
        {
            return this.shc;
        }
    }

    public override Spire.Presentation.Drawing.FormatScheme FormatScheme
    {
        get
        {
            return this.shd;
        }
    }
}

/*
 * Holds a theme's color, font and format schemes and its part name in fields of its own so an
 * override can replace them: the constructor copies them from a source theme through CopyFrom, and
 * ApplyChanges swaps in whichever override schemes are non-null.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal class CustomTheme : Theme
{
    public void CopyFrom(Theme theme)
    {
        this.m_colorScheme = theme.ColorScheme;
        this.m_fontScheme = theme.FontScheme;
        this.m_formatScheme = theme.FormatScheme;
        this.m_partName = theme.m_partName;
        this.m_isClone = false;
    }

    public void ApplyChanges(ThemeOverride themeOverride)
    {
        if (themeOverride == null)
        {
            return;
        }
        if (themeOverride.FontSchemeValue != null)
        {
            this.m_fontScheme = themeOverride.FontSchemeValue;
        }
        if (themeOverride.ColorSchemeValue != null)
        {
            this.m_colorScheme = themeOverride.ColorSchemeValue;
        }
        if (themeOverride.FormatSchemeValue != null)
        {
            this.m_formatScheme = themeOverride.FormatSchemeValue;
        }
        // The suffix is added only on the first non-null override after CopyFrom, which resets the
        // flag, and it is added even when every scheme in the override is null.
        if (!m_isClone)
        {
            this.m_isClone = true;
            this.m_partName += TextLineFormatCollection.b(583);
        }
        return;
    }
    internal CustomTheme(IPresentationHost presentationContext, Theme theme)
        : base(presentationContext)
    {
        this.CopyFrom(theme);
    }

    public override ColorScheme ColorScheme
    {
        get
        {
            return this.m_colorScheme;
        }
    }

    public override FontScheme FontScheme
    {
        get
        {
            return this.m_fontScheme;
        }
    }

    public override FormatScheme FormatScheme
    {
        get
        {
            return this.m_formatScheme;
        }
    }

    /// <summary>
    /// True once the part name carries the override suffix.
    /// </summary>
    private bool m_isClone;
}

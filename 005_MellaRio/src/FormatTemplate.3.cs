/*
 * Holds a BaseSettings built from the two constructor arguments, an optional CellFormat6 cache and
 * an IsActive flag, and copies them into several kinds of target objects. Each public CopyTo
 * overload first pushes the settings through the private CopyTo(BaseSettings), then passes the
 * cache to CopyCache, and on three of the targets also passes IsActive. The fill pattern is always
 * copied, but the detailed fill data is copied only for one pattern value.
 */
using System;

internal class FormatTemplate
{
    private BaseSettings settings;

    internal CellFormat6 Cache;

    internal bool IsActive;

    internal FormatTemplate(WorkbookContext2 A_0, object A_1)
        : base()
    {
        this.settings = new BaseSettings(A_0, A_1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal BaseSettings GetSettings()
    {
        return this.settings;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSettings(BaseSettings A_0)
    {
        this.settings = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprⱫ GetFillPattern()
    {
        return this.settings.ᜊ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFillPattern(sprⱫ A_0)
    {
        this.settings.ᜀ(A_0);
    }

    /// <summary>
    /// Copies the fill pattern first. The later steps run only when that pattern equals sprⱫ.ᜁ, and
    /// then copy just the one sub-object that matches the source's FillKind, after setting the
    /// target's kind to the same value.
    /// </summary>
    private void CopyTo(BaseSettings A_0)
    {
        A_0.ᜀ(this.settings.ᜊ());
        // Any other pattern returns here and leaves the target's existing fill details as they
        // were.
        if (this.settings.ᜊ() != sprⱫ.ᜁ)
        {
            return;
        }

        if (this.settings.ᜐ().ᜈ() == FillKind.ᜁ)
        {
            A_0.ᜐ().ᜀ(FillKind.ᜁ);
            A_0.ᜐ().ᜍ().ᜀ(this.settings.ᜐ().ᜍ());
            return;
        }

        if (this.settings.ᜐ().ᜈ() == FillKind.ᜃ)
        {
            A_0.ᜐ().ᜀ(FillKind.ᜃ);
            A_0.ᜐ().xjy().ᜀ(this.settings.ᜐ().xjy());
            return;
        }

        if (this.settings.ᜐ().ᜈ() == FillKind.ᜂ)
        {
            A_0.ᜐ().ᜀ(FillKind.ᜂ);
            A_0.ᜐ().ᜁ().ᜀ(this.settings.ᜐ().ᜁ());
            return;
        }

        // This is the fallback for any kind other than ᜁ, ᜃ and ᜂ: it sets the kind through the
        // AlignmentKind overload and copies the ᜀ() sub-object.
        A_0.ᜐ().ᜀ(AlignmentKind.ᜂ);
        A_0.ᜐ().ᜀ().ᜀ(this.settings.ᜐ().ᜀ());
    }

    internal void CopyTo(BaseRecord3 A_0)
    {
        this.CopyTo(A_0.ᝂ());
        this.CopyCache(A_0.ᝈ());
        A_0.jbw(this.IsActive);
    }

    internal void CopyTo(CellRecord4 A_0)
    {
        this.CopyTo(A_0.usv());
        this.CopyCache(A_0.usx());
        A_0.ᜆ(this.IsActive);
    }

    internal void CopyTo(sprỀ A_0)
    {
        this.CopyTo(A_0.Outline());
        this.CopyCache(A_0.Source());
        A_0.Visible(this.IsActive);
    }

    /// <summary>
    /// The target is cast to BaseSettings for the settings copy, and no IsActive value is passed to
    /// it.
    /// </summary>
    internal void CopyTo(LayoutSettings A_0)
    {
        this.CopyTo((BaseSettings)A_0);
        this.CopyCache(A_0.Labels());
    }

    internal void CopyTo(sprẞ A_0, Workbook2 A_1)
    {
        this.CopyTo(A_0.ᜆ());
        this.CopyCache(A_0.ᜁ());
    }

    /// <summary>
    /// With no Cache set, the target format stays as it is; otherwise its CopyFrom takes the cached
    /// values.
    /// </summary>
    internal void CopyCache(CellFormat6 A_0)
    {
        if (this.Cache == null)
        {
            return;
        }
        A_0.CopyFrom(this.Cache);
    }

    internal void CopyTo(CellFormat2 A_0)
    {
        this.CopyTo(A_0.ᜁ());
        this.CopyCache(A_0.ᜂ());
    }
}

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Checks an axis scale's explicit settings and throws ArgumentException at the first rule
    /// broken, with every message built from the same key; before the unit checks it may also clear
    /// the major or minor unit flag.
    /// </summary>
    private static void ValidateFormat(AxisScale2 scale)
    {
        const int messageKey = 6;

        // Min is checked only when set explicitly, and against max only when max is explicit too,
        // so min 5 with an automatic max passes.
        if (!scale.IsMinAuto())
        {
            if (scale.GetMin() < 0d)
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", messageKey));
            if (!scale.IsMaxAuto() && scale.GetMin() > scale.GetMax())
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", messageKey));
        }

        if (!scale.IsMaxAuto() && scale.GetMax() < 0d)
            throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", messageKey));

        // These two flag updates run before the explicit-unit checks below, so those checks see
        // the scale after any flag change.
        if (scale.GetMajorUnit() > 0d && scale.GetMajorTimeUnit() >= scale.GetBaseTimeUnit())
            scale.SetMajorUnitFlag(false);

        if (scale.GetMinorUnit() > 0d && scale.GetMinorTimeUnit() >= scale.GetBaseTimeUnit())
            scale.SetMinorUnitFlag(false);

        // An explicit major unit must be positive, and its time unit may not be finer than the
        // base: days are rejected under a months base, and days or months under a years base.
        if (!scale.IsMajorUnitAuto())
        {
            if (scale.GetMajorUnit() <= 0d)
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", messageKey));
            if (scale.GetBaseTimeUnit() == PairedIndex.Months && scale.GetMajorTimeUnit() == PairedIndex.Days)
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", messageKey));
            if (scale.GetBaseTimeUnit() == PairedIndex.Years
                && (scale.GetMajorTimeUnit() == PairedIndex.Days || scale.GetMajorTimeUnit() == PairedIndex.Months))
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", messageKey));
        }

        // The same rules as for the major unit, applied to the minor unit.
        if (!scale.IsMinorUnitAuto())
        {
            if (scale.GetMinorUnit() <= 0d)
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", messageKey));
            if (scale.GetBaseTimeUnit() == PairedIndex.Months && scale.GetMinorTimeUnit() == PairedIndex.Days)
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", messageKey));
            if (scale.GetBaseTimeUnit() == PairedIndex.Years
                && (scale.GetMinorTimeUnit() == PairedIndex.Days || scale.GetMinorTimeUnit() == PairedIndex.Months))
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", messageKey));
        }

        // The span comparison needs both units explicit, so one automatic unit ends validation
        // here.
        if (scale.IsMajorUnitAuto() || scale.IsMinorUnitAuto())
            return;

        // Both spans use the same base unit, the same factor of 1, and the owner's 1904 date
        // setting, so they compare in like terms; equal spans pass, and only a major span smaller
        // than the minor one throws.
        if (ChartLabelLayout.ConvertUnitSpan(scale.GetBaseTimeUnit(), scale.GetMajorTimeUnit(), (int)scale.GetMajorUnit(), 1, scale.GetOwner().UseDate1904())
            < ChartLabelLayout.ConvertUnitSpan(scale.GetBaseTimeUnit(), scale.GetMinorTimeUnit(), (int)scale.GetMinorUnit(), 1, scale.GetOwner().UseDate1904()))
            throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", messageKey));
    }
}

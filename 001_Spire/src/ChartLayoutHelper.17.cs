internal partial class ChartLayoutHelper {
    /// <summary>
    /// Checks a value axis's bounds and units, throwing ArgumentException at the first broken rule;
    /// its only change to the axis is turning off auto major or minor units, which must happen
    /// before the unit checks that depend on them.
    /// </summary>
    private static void LayoutLines(ValueAxis axis) {
        // A fixed minimum must be non-negative and, when the maximum is also fixed, not above it;
        // min 5 with max 3 throws, while auto bounds skip these checks.
        if (!axis.IsAutoMinimum()) {
            if (axis.GetMinimum() < 0d) {
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 19));
            }
            if (!axis.IsAutoMaximum() && axis.GetMinimum() > axis.GetMaximum()) {
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 19));
            }
        }
        // Kept outside the minimum block so a fixed maximum is still checked when the minimum is
        // auto.
        if (!axis.IsAutoMaximum() && axis.GetMaximum() < 0d) {
            throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 19));
        }
        // A positive unit whose scale is at least the base unit in enum order is marked explicit,
        // so the checks below then apply to it.
        if (axis.GetMajorUnit() > 0d && axis.GetMajorUnitScale() >= axis.GetBaseUnit()) {
            axis.SetAutoMajorUnit(false);
        }
        if (axis.GetMinorUnit() > 0d && axis.GetMinorUnitScale() >= axis.GetBaseUnit()) {
            axis.SetAutoMinorUnit(false);
        }
        // An explicit major unit must be positive, and its scale may not be Days under a Months
        // base, or Days or Months under a Years base.
        if (!axis.IsAutoMajorUnit()) {
            if (axis.GetMajorUnit() <= 0d) {
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 19));
            }
            if (axis.GetBaseUnit() == PairedIndex.Months && axis.GetMajorUnitScale() == PairedIndex.Days) {
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 19));
            }
            if (axis.GetBaseUnit() == PairedIndex.Years && (axis.GetMajorUnitScale() == PairedIndex.Days || axis.GetMajorUnitScale() == PairedIndex.Months)) {
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 19));
            }
        }
        // The same rules apply to an explicit minor unit.
        if (!axis.IsAutoMinorUnit()) {
            if (axis.GetMinorUnit() <= 0d) {
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 19));
            }
            if (axis.GetBaseUnit() == PairedIndex.Months && axis.GetMinorUnitScale() == PairedIndex.Days) {
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 19));
            }
            if (axis.GetBaseUnit() == PairedIndex.Years && (axis.GetMinorUnitScale() == PairedIndex.Days || axis.GetMinorUnitScale() == PairedIndex.Months)) {
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 19));
            }
        }
        // With both units explicit, AddDateUnits runs once for each unit with the chart's 1904
        // date setting, and a major result below the minor result throws; the int casts truncate,
        // so a unit of 2.7 counts as 2.
        if (!axis.IsAutoMajorUnit() && !axis.IsAutoMinorUnit()) {
            if (ChartLabelLayout3.AddDateUnits(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), 1, axis.GetParentChart().IsDate1904()) < ChartLabelLayout3.AddDateUnits(axis.GetBaseUnit(), axis.GetMinorUnitScale(), (int)axis.GetMinorUnit(), 1, axis.GetParentChart().IsDate1904())) {
                throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 19));
            }
        }
    }
}

/*
 * Holds the formatting of one chart series, data point or axis element. Histogram binning settings
 * pass through to a HistogramAxisFormat, and box-and-whisker options live in packed bit flags. A
 * data-point kind comes from the owner's chart command unless it has been overridden. Labels,
 * border, marker and spacing objects are created lazily; for a series owner, the first three start
 * as copies of the default point's matching objects when those exist. The owner is an untyped
 * object, checked against ChartSeries4, Annotation2 and Axis3 to find the chart command and chart
 * model.
 */
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio;

internal class SeriesFormat {
    internal byte[] RawBytes;
    private Annotation labels;
    private FillFormat2 border;
    private MarkerSettings point;
    private SeriesSpacing spacing;
    private bool isLinkedToSource;
    private bool hasCustomFill;
    internal bool IsLocked;
    private object parent;
    /// <summary>
    /// Bit-packed storage behind ShowMeanMarker, ShowOutliers, IsInnerPointsVisible, ShowMeanLine
    /// and QuartileCalculation; CopyFrom copies it as one raw value.
    /// </summary>
    private PackedFlags packedFlags;
    /// <summary>
    /// Stays null until assigned or copied, so assign HistogramAxisFormat before using the binning
    /// properties below, which read through it with no null check.
    /// </summary>
    private HistogramAxisFormat histogramAxisFormat;
    /// <summary>
    /// While false, Kind is derived from the owner's chart command and the kind field is only a
    /// fallback.
    /// </summary>
    internal bool IsKindOverridden;
    private DataPointKind kind;
    /// <summary>
    /// Bit value 1 records that HasCustomFill was assigned, and bit value 2 records that
    /// IsLinkedToSource was assigned; CustomFillFlag and LinkedFlag read and write these bits.
    /// </summary>
    internal ushort FlagBits;
    private bool isAutoScaled;
    private bool showLabels = true;
    private ExcelTreeMapLabelOption labelOption = ExcelTreeMapLabelOption.Overlapping;
    /// <summary>
    /// Starts on; the IsLinkedToSource, HasCustomFill and IsAutoScaled setters and
    /// SeriesSpacing.Gap switch it off.
    /// </summary>
    private bool isAutoUpdate = true;
    internal SeriesFormat(object owner) {
        parent = owner;
    }
    internal HistogramAxisFormat HistogramAxisFormat {
        get {
            return histogramAxisFormat;
        }
        set {
            histogramAxisFormat = value;
        }
    }
    public bool ShowLabels {
        get {
            return showLabels;
        }
        set {
            showLabels = value;
        }
    }
    public ExcelTreeMapLabelOption LabelOption {
        get {
            return labelOption;
        }
        set {
            labelOption = value;
        }
    }
    public bool ShowMeanMarker {
        get {
            return packedFlags.GetFlagOne();
        }
        set {
            packedFlags.SetFlagOne(value);
        }
    }
    public bool ShowOutliers {
        get {
            return packedFlags.GetFlagTwo();
        }
        set {
            packedFlags.SetFlagTwo(value);
        }
    }
    public bool IsInnerPointsVisible {
        get {
            return packedFlags.GetFlagFour();
        }
        set {
            packedFlags.SetFlagFour(value);
        }
    }
    public bool ShowMeanLine {
        get {
            return packedFlags.GetFlagEight();
        }
        set {
            packedFlags.SetFlagEight(value);
        }
    }
    public ExcelQuartileCalculation QuartileCalculation {
        get {
            return packedFlags.GetQuartileMethod();
        }
        set {
            packedFlags.SetQuartileMethod(value);
        }
    }
    /// <summary>
    /// This and the following binning properties pass straight through to histogramAxisFormat and
    /// keep no state of their own.
    /// </summary>
    internal bool IsBinningByCategory {
        get {
            return histogramAxisFormat.IsBinningByCategory;
        }
        set {
            histogramAxisFormat.IsBinningByCategory = value;
        }
    }
    internal bool HasAutomaticBins {
        get {
            return histogramAxisFormat.HasAutomaticBins;
        }
        set {
            histogramAxisFormat.HasAutomaticBins = value;
        }
    }
    internal int NumberOfBins {
        get {
            return histogramAxisFormat.NumberOfBins;
        }
        set {
            histogramAxisFormat.NumberOfBins = value;
        }
    }
    internal double BinWidth {
        get {
            return histogramAxisFormat.BinWidth;
        }
        set {
            histogramAxisFormat.BinWidth = value;
        }
    }
    internal double OverflowBinValue {
        get {
            return histogramAxisFormat.OverflowBinValue;
        }
        set {
            histogramAxisFormat.OverflowBinValue = value;
        }
    }
    internal double UnderflowBinValue {
        get {
            return histogramAxisFormat.UnderflowBinValue;
        }
        set {
            histogramAxisFormat.UnderflowBinValue = value;
        }
    }
    internal bool IsIntervalClosedInLeft {
        get {
            return histogramAxisFormat.IsIntervalClosedinLeft;
        }
        set {
            histogramAxisFormat.IsIntervalClosedinLeft = value;
        }
    }
    /// <summary>
    /// The sender argument is ignored; the call only clears isAutoUpdate.
    /// </summary>
    internal void DisableAutoUpdate(object sender) {
        isAutoUpdate = false;
    }
    internal bool IsAutoUpdate {
        get {
            if (isAutoUpdate) {
                return true;
            }
            return false;
        }
        set {
            isAutoUpdate = value;
        }
    }
    internal void SetAutoUpdate(bool value) {
        isAutoUpdate = value;
    }
    /// <summary>
    /// Asks a ChartSeries4 or Annotation2 owner for its chart command; any other owner, including
    /// null or Axis3, yields const_14.
    /// </summary>
    internal ChartCommand GetChartElementType() {
        if (parent is ChartSeries4) {
            return ((ChartSeries4)parent).GetChartCommand();
        }
        if (parent is Annotation2) {
            return ((Annotation2)parent).GetChartCommand();
        }
        return ChartCommand.const_14;
    }
    /// <summary>
    /// Before an override, four groups of seven chart commands map to fixed kinds, so an owner
    /// reporting const_21 gives const_4 whatever the kind field holds. Any other command returns
    /// the stored kind.
    /// </summary>
    public DataPointKind Kind {
        get {
            if (!IsKindOverridden) {
                switch (GetChartElementType()) {
                case ChartCommand.const_9:
                case ChartCommand.const_10:
                case ChartCommand.const_11:
                case ChartCommand.const_17:
                case ChartCommand.const_18:
                case ChartCommand.const_19:
                case ChartCommand.const_20:
                    return DataPointKind.const_0;
                case ChartCommand.const_21:
                case ChartCommand.const_22:
                case ChartCommand.const_23:
                case ChartCommand.const_24:
                case ChartCommand.const_25:
                case ChartCommand.const_26:
                case ChartCommand.const_27:
                    return DataPointKind.const_4;
                case ChartCommand.const_28:
                case ChartCommand.const_29:
                case ChartCommand.const_30:
                case ChartCommand.const_31:
                case ChartCommand.const_32:
                case ChartCommand.const_33:
                case ChartCommand.const_34:
                    return DataPointKind.const_3;
                // The default label sits mid-switch, but C# matches case labels regardless of
                // their position, so const_50 to const_56 still reach their own case.
                default:
                    return kind;
                case ChartCommand.const_50:
                case ChartCommand.const_51:
                case ChartCommand.const_52:
                case ChartCommand.const_53:
                case ChartCommand.const_54:
                case ChartCommand.const_55:
                case ChartCommand.const_56:
                    return DataPointKind.const_1;
                }
            }
            return kind;
        }
        set {
            // The assignment is silently dropped when ChartElementRules rejects the owner's
            // command, so the stored kind and the override flag stay unchanged.
            if (ChartElementRules.SupportsDataPointKind(GetChartElementType())) {
                IsKindOverridden = true;
                kind = value;
            }
        }
    }
    /// <summary>
    /// Unlike the Kind setter, this skips the support check and always marks the kind as
    /// overridden.
    /// </summary>
    internal void SetKindOverride(DataPointKind value) {
        IsKindOverridden = true;
        kind = value;
    }
    /// <summary>
    /// Returns the stored kind without the chart-command mapping that Kind applies.
    /// </summary>
    internal DataPointKind GetKindValue() {
        return kind;
    }
    /// <summary>
    /// Copies the scalar state and flag bits. Sub-objects are copied only when the source has them;
    /// otherwise this instance keeps its own. Labels, border and marker go through their Ensure
    /// methods, so they may first be seeded from the default point and then overwritten. Spacing
    /// and histogram settings are replaced with new instances. RawBytes, IsLocked and the owner are
    /// not copied.
    /// </summary>
    internal void CopyFrom(SeriesFormat source) {
        FlagBits = source.FlagBits;
        hasCustomFill = source.hasCustomFill;
        isLinkedToSource = source.isLinkedToSource;
        isAutoScaled = source.isAutoScaled;
        kind = source.kind;
        IsKindOverridden = source.IsKindOverridden;
        isAutoUpdate = source.isAutoUpdate;
        labelOption = source.labelOption;
        showLabels = source.showLabels;
        packedFlags.SetRawValue(source.packedFlags.GetRawValue());
        if (source.labels != null) {
            EnsureLabels();
            labels.CopyFrom(source.labels);
        }
        if (source.border != null) {
            EnsureBorder();
            border.CopyFrom(source.border);
        }
        if (source.point != null) {
            EnsurePoint();
            point.CopyFrom(source.point);
        }
        if (source.spacing != null) {
            // The new spacing is owned by this format, so later Gap changes disable auto-update
            // here and not on the source.
            spacing = new SeriesSpacing(this);
            spacing.CopyFrom(source.spacing);
        }
        if (source.histogramAxisFormat != null) {
            histogramAxisFormat = new HistogramAxisFormat();
            histogramAxisFormat.CopyFrom(source.histogramAxisFormat);
        }
    }
    /// <summary>
    /// Created on first read; use GetLabelsIfCreated to inspect without creating.
    /// </summary>
    internal Annotation Labels {
        get {
            EnsureLabels();
            return labels;
        }
    }
    internal FillFormat2 Border {
        get {
            EnsureBorder();
            return border;
        }
    }
    /// <summary>
    /// Returns null when the border was never created. EnsureBorder relies on this so that reading
    /// a default point does not create objects on it.
    /// </summary>
    internal FillFormat2 GetBorderIfCreated() {
        return border;
    }
    internal Annotation GetLabelsIfCreated() {
        return labels;
    }
    internal SeriesSpacing GetSpacing() {
        return spacing;
    }
    internal MarkerSettings Point {
        get {
            EnsurePoint();
            return point;
        }
    }
    internal MarkerSettings GetPointIfCreated() {
        return point;
    }
    /// <summary>
    /// Created lazily, but unlike labels, border and marker, it is not seeded from the default
    /// point.
    /// </summary>
    internal SeriesSpacing Spacing {
        get {
            if (spacing == null) {
                spacing = new SeriesSpacing(this);
            }
            return spacing;
        }
    }
    internal bool IsLinkedToSource {
        get {
            return isLinkedToSource;
        }
        // FlagBits bit 2 is set even when the value is false, so LinkedFlag reports that the
        // property was assigned, not its value.
        set {
            isLinkedToSource = value;
            FlagBits |= 2;
            SetAutoUpdate(false);
        }
    }
    internal bool LinkedFlag {
        get {
            return (FlagBits & 2) != 0;
        }
        set {
            if (value) {
                FlagBits |= 2;
                return;
            }
            // 65533 is every bit of a ushort except value 2, so only the linked bit is cleared.
            FlagBits &= 65533;
        }
    }
    internal bool HasCustomFill {
        get {
            return hasCustomFill;
        }
        // As with IsLinkedToSource, bit value 1 is set on any assignment and auto-update is turned
        // off.
        set {
            hasCustomFill = value;
            FlagBits |= 1;
            SetAutoUpdate(false);
        }
    }
    internal bool CustomFillFlag {
        get {
            return (FlagBits & 1) != 0;
        }
        set {
            if (value) {
                FlagBits |= 1;
                return;
            }
            // 65534 clears only bit value 1 and keeps the linked bit.
            FlagBits &= 65534;
        }
    }
    internal bool IsAutoScaled {
        get {
            return isAutoScaled;
        }
        // Unlike the two properties above, this records no FlagBits bit.
        set {
            isAutoScaled = value;
            SetAutoUpdate(false);
        }
    }
    /// <summary>
    /// Walks up from the owner to its chart model; the chain differs per owner type, and a null or
    /// unrecognised owner yields null.
    /// </summary>
    internal ChartModel2 GetSourceItem() {
        if (parent == null) {
            return null;
        }
        if (parent is Axis3) {
            return ((Axis3)parent).GetOwner().GetParent().GetChart();
        }
        if (parent is ChartSeries4) {
            return ((ChartSeries4)parent).GetParent().GetChart();
        }
        if (parent is Annotation2) {
            return ((Annotation2)parent).GetOwner().GetChart();
        }
        return null;
    }
    /// <summary>
    /// Creates labels once. For a series owner, it copies the default point's labels when that
    /// point's format already has them, reading them through GetLabelsIfCreated so nothing is
    /// created on the default point.
    /// </summary>
    private void EnsureLabels() {
        if (labels == null) {
            labels = new Annotation(GetSourceItem(), this);
            if (parent != null && parent is ChartSeries4) {
                Annotation2 c = ((ChartSeries4)parent).GetDefaultPoint();
                if (c != null && c.GetFormat() != null) {
                    Annotation d = c.GetFormat().GetLabelsIfCreated();
                    if (d != null) {
                        labels.CopyFrom(d);
                    }
                }
            }
        }
    }
    private void EnsureBorder() {
        if (border == null) {
            border = new FillFormat2(GetSourceItem(), this);
            if (parent != null && parent is ChartSeries4) {
                Annotation2 c = ((ChartSeries4)parent).GetDefaultPoint();
                if (c != null && c.GetFormat() != null) {
                    FillFormat2 d = c.GetFormat().GetBorderIfCreated();
                    if (d != null) {
                        border.CopyFrom(d);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Unlike labels and border, the marker receives the owner itself rather than the chart model.
    /// </summary>
    private void EnsurePoint() {
        if (point == null) {
            point = new MarkerSettings(parent, this);
            if (parent != null && parent is ChartSeries4) {
                Annotation2 c = ((ChartSeries4)parent).GetDefaultPoint();
                if (c != null && c.GetFormat() != null) {
                    MarkerSettings d = c.GetFormat().GetPointIfCreated();
                    if (d != null) {
                        point.CopyFrom(d);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Presets sub-objects according to the owner's chart command; commands not listed change
    /// nothing. The Point getter creates the marker before the format code is applied.
    /// </summary>
    internal void ApplyElementType() {
        ChartCommand c = GetChartElementType();
        switch (c) {
        case ChartCommand.const_13:
            // Writes the field and flag directly instead of using HasCustomFill, so auto-update is
            // left unchanged.
            hasCustomFill = true;
            CustomFillFlag = true;
            EnsureBorder();
            EnsureLabels();
            Point.ApplyFormatCode(GetChartElementType());
            return;
        case ChartCommand.const_12:
            EnsureBorder();
            Point.ApplyFormatCode(GetChartElementType());
            return;
        case ChartCommand.const_60:
            // The Border getter creates the border if needed before the theme is switched off.
            Border.SetUseTheme(false);
            Point.ApplyFormatCode(GetChartElementType());
            return;
        case ChartCommand.const_61:
        case ChartCommand.const_62:
            // Sets the field and LinkedFlag directly, bypassing IsLinkedToSource, which would also
            // turn off auto-update.
            isLinkedToSource = true;
            LinkedFlag = true;
            EnsureBorder();
            Point.ApplyFormatCode(GetChartElementType());
            return;
        case ChartCommand.const_64:
            EnsureBorder();
            Point.ApplyFormatCode(GetChartElementType());
            return;
        case ChartCommand.const_37:
        case ChartCommand.const_38:
        case ChartCommand.const_39:
        case ChartCommand.const_57:
            Point.ApplyFormatCode(GetChartElementType());
            return;
        case ChartCommand.const_44:
            // Replaces any existing spacing with a gap of 0; going through the Gap setter also
            // turns off auto-update.
            spacing = new SeriesSpacing(this);
            spacing.Gap = 0;
            return;
        case ChartCommand.const_35:
        case ChartCommand.const_36:
        case ChartCommand.const_47:
        case ChartCommand.const_48:
            // A fresh spacing keeps its default gap of 25 and leaves auto-update untouched.
            spacing = new SeriesSpacing(this);
            return;
        }
    }
}

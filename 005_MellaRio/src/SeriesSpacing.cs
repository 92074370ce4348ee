/// <summary>
/// Stores a gap that defaults to 25; setting Gap also turns off auto-update on the owning
/// SeriesFormat, while CopyFrom does not.
/// </summary>
internal class SeriesSpacing {
    private SeriesFormat owner;
    private int gap = 25;
    internal SeriesSpacing(SeriesFormat format) {
        owner = format;
    }
    internal void CopyFrom(SeriesSpacing source) {
        gap = source.gap;
    }
    internal int Gap {
        get {
            return gap;
        }
        set {
            gap = value;
            owner.SetAutoUpdate(false);
        }
    }
}

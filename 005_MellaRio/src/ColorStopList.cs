/// <summary>
/// Stores FillStyle4 entries in insertion order; AddEntry builds each one from a color and opacity,
/// and ContentEquals compares two lists position by position.
/// </summary>
internal class ColorStopList : System.Collections.CollectionBase {
    public FillStyle4 GetEntry(int index) {
        return (FillStyle4)InnerList[index];
    }

    public void AddEntry(System.Drawing.Color color, float opacity) {
        FillStyle4 entry = new FillStyle4();
        entry.Tint(color);
        entry.Opacity(opacity);
        InnerList.Add(entry);
    }

    internal FillStyle4 GetEntryAt(int index) {
        return (FillStyle4)InnerList[index];
    }

    internal bool ContentEquals(ColorStopList other) {
        // Returning early on unequal counts also keeps other.GetEntryAt(i) within range in the
        // loop.
        if (Count != other.Count) {
            return false;
        }
        for (int i = 0; i < InnerList.Count; i++) {
            if (!GetEntryAt(i).SameAppearance(other.GetEntryAt(i))) {
                return false;
            }
        }
        return true;
    }
}

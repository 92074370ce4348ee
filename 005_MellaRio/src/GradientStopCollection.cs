/*
 * Holds gradient stops as FillStyle items, each built from a color and an opacity and appended in
 * order. SameAs compares two collections stop by stop.
 */
using System;
using System.Drawing;

[System.Reflection.DefaultMember("Item")]
internal partial class GradientStopCollection : System.Collections.CollectionBase {
    [System.Runtime.CompilerServices.SpecialName]
    public FillStyle StopAt(int index) { return (FillStyle)InnerList[index]; }

    public void AddStop(Color color, float opacity) {
        FillStyle value = new FillStyle();
        value.SetColor(color);
        value.SetOpacity(opacity);
        InnerList.Add(value);
    }

    internal FillStyle GetStop(int index) { return (FillStyle)InnerList[index]; }

    /// <summary>
    /// Order matters: the two collections need equal counts and Matches at each index, and a count
    /// mismatch returns false at once.
    /// </summary>
    internal bool SameAs(GradientStopCollection other) {
        if (Count != other.Count) return false;

        for (int i = 0; i < InnerList.Count; i++) {
            if (GetStop(i).Matches(other.GetStop(i)) == false) return false;
        }

        return true;
    }
}

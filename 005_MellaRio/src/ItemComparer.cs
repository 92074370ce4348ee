internal partial class ItemComparer : System.Collections.IComparer {
    /// <summary>
    /// Orders ascending by azyl(), so smaller values sort first and equal values return 0.
    /// </summary>
    public int Compare(object x, object y) {
        // An argument that isn't a RankedItem throws InvalidCastException here.
        RankedItem a = (RankedItem)x;
        RankedItem b = (RankedItem)y;
        if (a.azyl() < b.azyl()) return -1;
        if (a.azyl() > b.azyl()) return 1;
        return 0;
    }
}

// The points of a series of the renderer's chart model, in order (also named DataPointCollection2 by its users,
// see GlobalUsings.Chart.cs). Written from its callers: it holds the points in a list; its other values are kept in
// fields under the names the callers use.
internal partial class PointCollection
{
    private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();
    private readonly ChartSeries2 _series;

    internal PointCollection() { }

    // A series' points know their series (ChartSeries2 makes them with itself as owner).
    internal PointCollection(ChartSeries2 series) => _series = series;

    // Adds a point; the point then hands out this collection (DataPoint.ajua/cls).
    internal int Add(DataPoint point)
    {
        point.SetCollection(this);
        return items.Add(point);
    }

    // The series the points belong to, under the names the 3-D pie and bar layouts use, and a point by index.
    internal ChartSeries2 ahyj() => _series;
    internal ChartSeries2 GetSeries() => _series;
    internal ChartSeries2 hvu() => _series;
    internal DataPoint hvu(int a0) => (DataPoint)items[a0];

    internal int Count => items.Count;
    internal DataPoint Get(int a0) => (DataPoint)items[a0];
    internal DataPoint GetAt(int a0) => (DataPoint)items[a0];
    internal DataPoint GetDataPoint(int a0) => (DataPoint)items[a0];
    internal object GetEntry(int a0) => default;
    internal DataPoint GetItem(int a0) => (DataPoint)items[a0];
    internal DataPoint GetPoint(int a0) => (DataPoint)items[a0];
    internal object GetValue(int a0) => default;
    internal PointCollection GetValueCell(int a0) => default;
    internal object ItemAt(int a0) => default;
    internal object PointAt(int a0) => default;
    internal object __n5feceb66ffc86f38d952786c(int a0) => default;
    internal DataPoint aeoa(int a0) => (DataPoint)items[a0];
    internal DataPoint aeog(int a0) => (DataPoint)items[a0];
    internal DataPoint ahyk(int a0) => (DataPoint)items[a0];
    internal object fie(int a0) => default;
}

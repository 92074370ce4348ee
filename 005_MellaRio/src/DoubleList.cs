[global::System.Reflection.DefaultMember("Item")]
internal partial class DoubleList
{
    private double[]    items;
    /// <summary>
    /// The number of slots added when the array is full; when it is below 1, the array grows by its
    /// current count instead, which doubles it.
    /// </summary>
    private int         growth;
    private int         count;
    public  DoubleList(int capacity, int growth) { this.items = new double[capacity]; this.growth = growth; }
    public  int     Count() { return this.count; }
    public  void    Add(double value)
    {
        // Example: with capacity 4 and growth 0, the fifth Add allocates an array of 8; with
        // growth 3 it allocates 7.
        if (this.count == this.items.Length)
        {
            int             increase = ((this.growth >= 1) ? this.growth : this.count);
            double[] enlarged = new double[this.count + increase];
            global::System.Array.Copy((global::System.Array)this.items, 0, (global::System.Array)enlarged, 0, this.count);
            this.items = enlarged;
        }
        this.items[count++] = value;
    }
    public  double  Item(int index) { return this.items[index]; }
    /// <summary>
    /// Removes indexes from start up to, but not including, end by moving the tail left; slots
    /// beyond the new count keep their old values.
    /// </summary>
    public  void    RemoveRange(int start, int end)
    {
        if (this.count > end) { global::System.Array.Copy((global::System.Array)this.items, end, (global::System.Array)this.items, start, this.count - end); }
        this.count -= end - start;
    }
    public  double[]    ToArray()
    {
        double[] result = new double[this.count];
        global::System.Array.Copy((global::System.Array)this.items, 0, (global::System.Array)result, 0, this.count);
        return result;
    }
    /// <summary>
    /// Returns the backing array itself, whose length can exceed Count.
    /// </summary>
    public  double[]    Items() { return this.items; }
}

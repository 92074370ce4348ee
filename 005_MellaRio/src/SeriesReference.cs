/// <summary>
/// Holds two 16-bit indexes and a marker. The one-argument constructor sets SecondIndex, with
/// FirstIndex 0 and Marker 65535. The two-argument one sets SecondIndex and Marker to 65535 and
/// adds the pair as CellCoordinates to Collection. Collection creates the SeriesCollection on first
/// access, while GetCollection returns null until then. Casts truncate, so 70000 becomes 4464.
/// </summary>
internal class SeriesReference
{
    internal ushort FirstIndex;
    internal ushort SecondIndex;
    internal ushort Marker;
    private SeriesCollection m_collection;

    internal SeriesReference()
    {
    }

    internal SeriesReference(int secondIndex)
    {
        this.SecondIndex = (ushort)secondIndex;
        this.FirstIndex = 0;
        this.Marker = 65535;
    }

    internal SeriesReference(int first, int second)
    {
        this.SecondIndex = 65535;
        this.Marker = 65535;
        CellCoordinates coordinates = new CellCoordinates();
        coordinates.ᜀ = (ushort)first;
        coordinates.ᜁ = (ushort)second;
        this.Collection.ᜀ(coordinates);
    }

    internal SeriesCollection GetCollection()
    {
        return this.m_collection;
    }

    internal SeriesCollection Collection
    {
        get
        {
            if (this.m_collection == null)
                this.m_collection = new SeriesCollection();
            return this.m_collection;
        }
    }
}

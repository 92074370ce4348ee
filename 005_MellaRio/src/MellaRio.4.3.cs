/*
 * Keeps a typed, append-only list of lu items, and holds X/Y offsets plus an index whose spr᮱
 * point list is built only on first use.
 */
using System.Collections;

internal class ItemCollection : CollectionBase
{
    internal ItemCollection() : base()
    {
    }

    public lu this[int index]
    {
        get
        {
            return (lu)InnerList[index];
        }
    }

    internal int Add(lu item)
    {
        InnerList.Add(item);
        // The item was just appended, so its position is Count - 1; the first Add returns 0.
        return Count - 1;
    }
}

internal class ShapeOffset
{
    internal ushort OffsetX;
    internal ushort OffsetY;
    internal ushort Index;
    private spr᮱ points;

    internal ShapeOffset() : base()
    {
    }

    internal ShapeOffset(int offsetY)
    {
        OffsetY = (ushort)offsetY;
        OffsetX = 0;
        Index = 65535;
    }

    internal ShapeOffset(int x, int y)
    {
        OffsetY = 65535;
        Index = 65535;
        asl a = new asl();
        // Casts keep only the low 16 bits: x = 70000 stores 4464.
        a.ᜀ = (ushort)x;
        a.ᜁ = (ushort)y;
        // Goes through Points so the list exists before the add.
        Points.ᜀ(a);
    }

    internal spr᮱ GetPoints()
    {
        // Unlike Points, this returns null until a list has been created.
        return points;
    }

    internal spr᮱ Points
    {
        get
        {
            if (points == null)
            {
                points = new spr᮱();
            }
            return points;
        }
    }
}

/*
 * Keeps a pair of integer coordinates in an spr584 record and reads and writes them as two 32-bit
 * integers through its Serialize and Deserialize overrides.
 */
using System;
using System.IO;

internal class PointRecord : spr584
{
    private int x;
    private int y;
    
    internal PointRecord()
        : base(61448, 0)
    {
    }

    /// <summary>
    /// Index has no backing field here, so both get and set go through the object that dyw()
    /// returns.
    /// </summary>
    internal int Index
    {
        get
        {
            return dyw().gae();
        }
        set
        {
            this.dyw().__n4e07408562bedb8b60ce05c1(value);
        }
    }

    internal int X
    {
        get
        {
            return this.x;
        }
        set
        {
            this.x = value;
        }
    }

    internal int Y
    {
        get
        {
            return this.y;
        }
        set
        {
            this.y = value;
        }
    }
    
    /// <summary>
    /// Reads X then Y, the same order that Serialize writes them, so the two methods must change
    /// together.
    /// </summary>
    protected override void Deserialize(BinaryReader reader) {
        this.x = reader.ReadInt32();
        this.y = reader.ReadInt32();
    }

    protected override void Serialize(BinaryWriter writer) {
        writer.Write(this.x);
        writer.Write(this.y);
    }

    internal override int GetSerializedSize() {
        return 16;
    }
}

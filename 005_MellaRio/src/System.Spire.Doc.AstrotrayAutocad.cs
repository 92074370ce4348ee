/*
 * Groups small support types that share no state: a writer that sends primitive values to a
 * BinaryWriter over a stream, passing integers through helper conversions first; a growable list
 * of doubles; a reader that exposes chosen reflected properties of each item in a collection as
 * named, indexed columns; and exception helpers. The reader's indexers read from the enumerator's
 * current item, so MoveNext must succeed before any value is read.
 */
using System;
using System.Collections;
using System.Reflection;

internal class PrimitiveWriter
{
    private System.IO.BinaryWriter writer;

    private PrimitiveWriter()
    {
    }

    public PrimitiveWriter(System.IO.Stream A_0)
    {
        this.writer = new System.IO.BinaryWriter(A_0);
    }

    public System.IO.Stream Output
    {
        get
        {
            return writer.BaseStream;
        }
    }

    /// <summary>
    /// Signed and unsigned integers pass through helper conversions before the BinaryWriter writes
    /// them.
    /// </summary>
    public void WriteInt32(int A_0)
    {
        writer.Write(BitFlagsHelper.aotx(A_0));
    }

    public void WriteUInt32(uint A_0)
    {
        writer.Write(BitFlagsHelper.aoty(A_0));
    }

    public void WriteInt16(int A_0)
    {
        // The value is cast to short first, so only its low 16 bits take part.
        writer.Write(spr6101.wmi((short) A_0));
    }

    public void WriteUInt16(ushort A_0)
    {
        writer.Write(BitFlagsHelper.aotx(A_0));
    }

    public void WriteByte(byte A_0)
    {
        writer.Write(A_0);
    }

    public void WriteBytes(byte[] A_0, int A_1, int A_2)
    {
        writer.Write(A_0, A_1, A_2);
    }

    public void Flush()
    {
        writer.Flush();
    }
}

internal partial class DoubleList
{
    /// <summary>
    /// Slots at or beyond count may hold stale values.
    /// </summary>
    private double[] items;
    private int growthStep;
    private int count;

    public DoubleList(int A_0, int A_1)
    {
        this.items = new double[A_0];
        this.growthStep = A_1;
    }

    public int Count
    {
        get
        {
            return this.count;
        }
    }

    public void Add(double A_0)
    {
        if (this.count == this.items.Length)
        {
            // A step below 1 means the list doubles instead: a full list of 4 with step 0 grows by
            // max(4,1)=4 to 8 slots, and an empty zero-capacity list grows to 1.
            int growth = this.growthStep >= 1 ? this.growthStep : System.Math.Max(this.count, 1);
            double[] destinationArray = new double[this.count + growth];
            System.Array.Copy(this.items, 0, destinationArray, 0, this.count);
            this.items = destinationArray;
        }
        this.items[this.count++] = A_0;
    }

    public double this[int A_0]
    {
        get
        {
            return this.items[A_0];
        }
    }

    /// <summary>
    /// A_1 is an exclusive end index, not a length: with count 10, RemoveRange(2,5) moves items
    /// 5..9 to 2..6 and leaves count 7.
    /// </summary>
    public void RemoveRange(int A_0, int A_1)
    {
        if (this.count > A_1)
        {
            System.Array.Copy(this.items, A_1, this.items, A_0, this.count - A_1);
        }
        this.count -= A_1 - A_0;
    }

    public double[] ToArray()
    {
        double[] destinationArray = new double[this.count];
        System.Array.Copy(this.items, 0, destinationArray, 0, this.count);
        return destinationArray;
    }

    /// <summary>
    /// Exposes the backing array itself, whose length can exceed Count.
    /// </summary>
    public double[] Storage
    {
        get
        {
            return this.items;
        }
    }
}

internal class PropertyValueReader : ITableSource
{
    internal string[] propertyNames;
    internal System.Collections.ICollection Source;
    private System.Collections.Hashtable propertiesByName;
    private System.Collections.IEnumerator enumerator;
    private System.Reflection.PropertyInfo[] properties;

    internal PropertyValueReader(System.Collections.ICollection A_0, System.Reflection.PropertyInfo[] A_1)
    {
        this.Source = A_0;
        this.properties = A_1;
        this.propertyNames = new string[this.properties.Length];
        // Hashtable.Add throws if two properties share a name.
        this.propertiesByName = new System.Collections.Hashtable(this.properties.Length);
        for (int i = 0; i < A_1.Length; i++)
        {
            this.propertyNames[i] = A_1[i].Name;
            this.propertiesByName.Add(A_1[i].Name, A_1[i]);
        }
        this.enumerator = this.Source.GetEnumerator();
    }

    public string[] ColumnNames
    {
        get
        {
            return this.propertyNames;
        }
    }

    public int Count
    {
        get
        {
            return this.Source.Count;
        }
    }

    /// <summary>
    /// Takes a fresh enumerator, so the next MoveNext starts again from the first item.
    /// </summary>
    public void Reset()
    {
        this.enumerator = this.Source.GetEnumerator();
    }

    public object this[int A_0]
    {
        get
        {
            // Reads column A_0, in the order of the PropertyInfo array given to the constructor.
            return this.properties[A_0].GetValue(this.enumerator.Current, null);
        }
    }

    public object this[string A_0]
    {
        get
        {
            return ((System.Reflection.PropertyInfo) this.propertiesByName[A_0]).GetValue(this.enumerator.Current, null);
        }
    }

    public bool MoveNext()
    {
        if (this.enumerator == null)
        {
            return false;
        }
        return this.enumerator.MoveNext();
    }
}

internal class ExceptionHelper
{
    internal static string GetStackTrace(System.Exception A_0)
    {
        return A_0.StackTrace;
    }

    internal static string GetMessage(System.Exception A_0)
    {
        return A_0.Message;
    }

    /// <summary>
    /// Logging is always reported as off, and the two log methods below discard their input.
    /// </summary>
    internal static bool IsLogging()
    {
        return false;
    }

    internal static void LogMessage(string A_0)
    {
    }

    internal static void LogException(System.Exception A_0)
    {
    }
}

// Repeats of classes that are built from their own files (CloneableList.2.cs, IValueHolder.2.cs,
// LabelSstRecord.cs, StreamHelper.2.cs, ControlPacket.cs, MellaRio.Base31.cs), moved unchanged out of the files that held them beside other
// classes, so that those files and the built copies no longer collide. Listed in Copies.props: not built.

// from ISerializable.cs
/// <summary>
/// A List whose indexer returns null instead of throwing for reads out of range, and pads with
/// nulls when a write lands past the end.
/// </summary>
internal class CloneableList<T0> : System.Collections.Generic.List<T0>, MellaRio.Core.ICloneParent where T0 : class
{
    public CloneableList() { }
    public CloneableList(System.Collections.Generic.ICollection<T0> A_0) : base(A_0) { }

    /// <summary>
    /// Shallow-copies the list, except that ICloneable items are replaced by their Clone(). Other
    /// items, nulls included, are shared with the source. A Clone() result that is not a T0 makes
    /// the cast throw InvalidCastException.
    /// </summary>
    public object CloneElements()
    {
        CloneableList<T0> result = new CloneableList<T0>();
        foreach (T0 item in this)
        {
            T0 copy;
            if (item is System.ICloneable)
                copy = (T0)((System.ICloneable)item).Clone();
            else
                copy = item;
            result.Add(copy);
        }
        return result;
    }

    /// <summary>
    /// Builds a new list of the same order and count. Items implementing ICloneParent are cloned
    /// with A_0 passed on as the new parent; other items, nulls included, are shared.
    /// </summary>
    public object Clone(object A_0)
    {
        CloneableList<T0> result = new CloneableList<T0>();
        foreach (T0 current in this)
        {
            T0 item = current;
            MellaRio.Core.ICloneParent cloneParent = item as MellaRio.Core.ICloneParent;
            if (cloneParent != null)
                item = (T0)cloneParent.Clone(A_0);
            result.Add(item);
        }
        return result;
    }

    /// <summary>
    /// This hides the base indexer, so the lenient behaviour applies only when the static type is
    /// CloneableList. Through List&lt;T0&gt; or IList&lt;T0&gt;, out-of-range access still throws.
    /// </summary>
    public new T0 this[int A_0]
    {
        get
        {
            // Reads at a negative index or at Count or beyond give null, since T0 is a reference
            // type.
            if (A_0 >= Count || A_0 < 0)
                return default(T0);
            return base[A_0];
        }
        set
        {
            // The list must hold A_0 + 1 items before base[A_0] can be assigned. A negative A_0
            // adds nothing, and the assignment then throws.
            ExtendTo(A_0 + 1);
            base[A_0] = value;
        }
    }

    /// <summary>
    /// Pads the end with nulls until Count reaches A_0; it never shrinks the list. Example: with
    /// Count 2, ExtendTo(5) appends 3 nulls. A later write to index 4 leaves indices 2 and 3 null.
    /// </summary>
    public void ExtendTo(int A_0)
    {
        int count = Count;
        if (count >= A_0)
            return;
        AddRange(new T0[A_0 - count]);
    }
}

// from MellaRio.8.cs
internal class CloneableList<T> : List<T>, ICloneParent where T : class
{
    public CloneableList()
    {
    }

    public CloneableList(ICollection<T> items) : base(items)
    {
    }

    public object CloneElements()
    {
        CloneableList<T> result = new CloneableList<T>();
        foreach (T item in this)
        {
            T copy;
            if (item is ICloneable)
            {
                copy = (T)((ICloneable)item).Clone();
            }
            else
            {
                copy = item;
            }
            result.Add(copy);
        }
        return result;
    }

    public object Clone(object parent)
    {
        CloneableList<T> result = new CloneableList<T>();
        foreach (T item in this)
        {
            T copy = item;
            ICloneParent cloneable = copy as ICloneParent;
            if (cloneable != null)
            {
                copy = (T)cloneable.Clone(parent);
            }
            result.Add(copy);
        }
        return result;
    }

    public new T this[int index]
    {
        get
        {
            if (index < 0 || index >= Count)
            {
                return default(T);
            }
            return base[index];
        }
        set
        {
            ExtendTo(index + 1);
            base[index] = value;
        }
    }

    public void ExtendTo(int count)
    {
        int current = Count;
        if (current < count)
        {
            base.AddRange(new T[count - current]);
        }
    }
}

// from Interfaces.2.cs
internal partial interface IValueHolder
{
    object Value { get; set; }
}

// from Program.cs
//Cell that refers to an entry of the shared string table
[RecordType(TBIFFRecord.LabelSST)]
[CLSCompliant(false)]
internal class LabelSstRecord : BiffRecord, ICloneable
{
    private int sstIndex;

    public int SstIndex
    {
        get { return sstIndex; }
        set { sstIndex = value; }
    }

    public override int FixedDataSize
    {
        get { return 10; }
    }

    public override int StoredSize
    {
        get { return 10; }
    }

    public override int MaximumDataSize
    {
        get { return 10; }
    }

    public LabelSstRecord()
    {
    }

    protected override void ReadSstIndex(DataProvider provider, int offset, ExcelVersion version)
    {
        sstIndex = provider.ReadInt32(offset);
    }

    protected override void WriteSstIndex(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteInt32(offset, sstIndex);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        int size = 10;
        if (version != ExcelVersion.Version97to2003)
        {
            size += 4;
        }
        return size;
    }

    public static void WriteIndex(DataProvider provider, int offset, int index, ExcelVersion version)
    {
        if (provider == null)
        {
            throw new ArgumentNullException();
        }

        offset += 10;
        if (version != ExcelVersion.Version97to2003)
        {
            offset += 4;
        }
        provider.WriteInt32(offset, index);
    }

    public static int ReadIndex(DataProvider provider, int offset, ExcelVersion version)
    {
        if (provider == null)
        {
            throw new ArgumentNullException();
        }

        offset += 10;
        if (version != ExcelVersion.Version97to2003)
        {
            offset += 4;
        }
        return provider.ReadInt32(offset);
    }
}

// from MellaRio.4.cs
internal partial class StreamHelper

{

    // Static Methods
    public static void CopyStream(Stream source, Stream destination)

    {
        if (source == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u202A\u2067\u202E\u200E\u206E", 11));
        }
        if (destination == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u202A\u2067\u202E\u200E\u206E", 11));
        }
        byte[] buffer = new byte[4096];
        int num = source.Read(buffer, 0, buffer.Length);
        while (num > 0)
        {
            destination.Write(buffer, 0, num);
            num = source.Read(buffer, 0, buffer.Length);
        }
    }

    internal static byte[] ReadStreamBytes(Stream stream, bool closeStream)
    {
        int num2 = (int)stream.Length;
        byte[] buffer = null;
        if (num2 != 0)
        {
            buffer = new byte[num2];
            if (stream.CanSeek)
            {
                stream.Position = 0L;
            }
            stream.Read(buffer, 0, num2);
            if (closeStream)
            {
                stream.Close();
            }
            return buffer;
        }
        if (stream.CanSeek)
        {
            stream.Position = 0L;
        }
        buffer = new byte[4096];
        MemoryStream memoryStream = new MemoryStream();
        int num = stream.Read(buffer, 0, buffer.Length);
        while (num > 0)
        {
            memoryStream.Write(buffer, 0, num);
            num = stream.Read(buffer, 0, buffer.Length);
        }
        return memoryStream.ToArray();
    }

    internal static byte[] ReadFileBytes(string path)
    {
        byte[] result;
        using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            result = new byte[(int)fileStream.Length];
            fileStream.Read(result, 0, result.Length);
        }
        return result;
    }
}

// from SourceCode.cs
internal sealed class ControlPacket : RecordBase
{
    internal ControlPacket(CellPosition position, BiffRecord record)
    {
        fxp(4123);
        fxg = position;
        fxl(6);
        fxh = new byte[6];
        // In this case the record gets fixed bytes and skips all of the fields below.
        if (CellFilter.ammy(record.aktm()))
        {
            fxh[0] = 100;
            fxh[2] = 1;
            return;
        }

        Array.Copy(BitConverter.GetBytes((ushort)record.akuo()), 0, fxh, 0,
            2);
        // A value type not listed here leaves byte 2 at zero.
        switch (record.akup())
        {
            case ValueType.akux:
                fxh[2] = 2;
                break;
            case ValueType.akuy:
                fxh[2] = 1;
                break;
        }

        // Byte 4 always has bit 1 set. Bits 2 and 4 are added by the two checks below.
        fxh[4] = 1;
        if (record.akuh())
        {
            fxh[4] |= 2;
        }

        if (record.akuq())
        {
            fxh[4] |= 4;
        }
    }
}

// from index.cs (copy of ITextStyle, built from MellaRio.Base31.cs)
internal partial interface ITextStyle : IDisposable
{
[SpecialName]
AnchorKind Anchor();
[SpecialName]
void SetAnchor(AnchorKind anchor);
[SpecialName]
string Caption();
[SpecialName]
void SetCaption(string caption);
[SpecialName]
Font TextFont();
[SpecialName]
void SetTextFont(Font font);
[SpecialName]
Color TextColor();
[SpecialName]
void SetTextColor(Color color);
}

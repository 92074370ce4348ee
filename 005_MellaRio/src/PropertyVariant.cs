/*
 * Keeps one property value in a block of unmanaged memory laid out like a PROPVARIANT: a 16-bit
 * type tag at offset 0, then a primary word at offset 8 and a secondary pointer-sized word after
 * it. The typed setters write this block and record every unmanaged string, array and child
 * variant they create so that FreeAllocations and Dispose can release them. A RawPropertyValue
 * beside the block identifies the property, either by numeric id (Kind 1) or by a pointer to a
 * UTF-16 name (Kind 0). NativeStorage fills the block through ReadMultiple and writes it back
 * through WriteMultiple. GetValue turns the stored type tag back into a managed object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS.Net;
using System.Runtime.InteropServices.ComTypes;

internal partial class PropertyVariant : IDisposable, IPropertyData
{
    public const int TypeOffset = 0;
    public const int ValueOffset = 8;
    private const int Int32Size = 4;
    private const int LowByteMask = 0xff;
    private const long LowDwordMask = 4294967295L;
    private const ulong HighDwordMask = 0xffffffff00000000L;
    private const int DwordShift = 0x20;
    /// <summary>
    /// Added to a FILETIME count to get DateTime ticks, and subtracted in the other direction,
    /// because the two types count from different starting points.
    /// </summary>
    internal const long FileTimeEpochTicks = 504911232000000000;
    /// <summary>
    /// Bit set in a property id to mark it as an array id; IsArray tests it and GetBaseId removes
    /// it.
    /// </summary>
    internal const int ArrayFlag = 0x1000000;

    /// <summary>
    /// Every HGlobal string and block written into the variant is listed here, so it can be freed
    /// once the value is replaced or the object is disposed.
    /// </summary>
    private List<IntPtr> allocatedStrings = new List<IntPtr>();
    private List<IntPtr> allocatedBlocks = new List<IntPtr>();
    /// <summary>
    /// The static constructor has already set VariantSize when this initializer runs, so the block
    /// is the full size for the current pointer width.
    /// </summary>
    private IntPtr buffer = Marshal.AllocHGlobal(VariantSize);
    /// <summary>
    /// When Kind is 1, IdOrName holds a numeric id. When Kind is 0, it holds an HGlobal UTF-16 name
    /// pointer that FreeName owns.
    /// </summary>
    private RawPropertyValue propertySpec;
    public static readonly int VariantSize, SecondaryOffset;
    /// <summary>
    /// Non-owning variants placed over slots of an object-array block; they are disposed so that
    /// the strings they allocated are freed.
    /// </summary>
    private List<PropertyVariant> childValues = new List<PropertyVariant>();
    /// <summary>
    /// Becomes false when the block is borrowed through SetNativePointer; Dispose then leaves that
    /// memory alone.
    /// </summary>
    private bool ownsBuffer = true;

    /// <summary>
    /// Starts in id mode and zeroes the block in 4-byte steps. On 64-bit that is 6 writes covering
    /// 24 bytes, which leaves the type as VT_EMPTY.
    /// </summary>
    public PropertyVariant ()
    {
        propertySpec.Kind = (IntPtr)1;
        for (int i = 0, offset = 0; i < VariantSize/4; ++i, offset += 4)
            Marshal.WriteInt32 (buffer, offset, 0);
    }
    /// <summary>
    /// Wraps an existing variant, for example an element inside a vector block; the memory is not
    /// owned by this object.
    /// </summary>
    public PropertyVariant (IntPtr pointer) : this ()
    {
        SetNativePointer (pointer);
    }

    /// <summary>
    /// Loads the value from storage by the source's id; see InitializeFrom.
    /// </summary>
    internal PropertyVariant (PropertySource source, NativeStorage storage, bool skipName) : this ()
    {
        InitializeFrom (source, storage, skipName);
    }

    public int ReadValueInt32 ()
    {
        return ReadPrimary ().ToInt32 ();
    }

    public void SetIntValue (int value)
    {
        FreeAllocations (); SetVarType (VarEnum.VT_INT); WritePrimary ((IntPtr)value); WriteSecondary (IntPtr.Zero);
    }

    public int ReadIntValue ()
    {
        return ReadPrimary ().ToInt32 ();
    }

    public void SetInt32Value (int value)
    {
        FreeAllocations (); SetVarType (VarEnum.VT_I4); WritePrimary ((IntPtr)value); WriteSecondary (IntPtr.Zero);
    }

    public IntPtr NativeHandle () { return buffer; }

    /// <summary>
    /// Releases what the current value allocated before switching to the given memory, and marks
    /// the new memory as not owned.
    /// </summary>
    public void SetNativePointer (IntPtr pointer)
    {
        FreeAllocations ();
        if (buffer == pointer) return;
        buffer = pointer;
        ownsBuffer = false;
    }

    /// <summary>
    /// Reads the property id slot, not the stored value; date conversions compare it against
    /// EditTime.
    /// </summary>
    public CodePageValue GetCodePage ()
    {
        return (CodePageValue)(int)propertySpec.IdOrName;
    }

    public void SetCodePage (CodePageValue value)
    {
        propertySpec.Kind = (IntPtr)1; propertySpec.IdOrName = (IntPtr)(int)value;
    }

    public PropertyFlags GetFlags ()
    {
        return (PropertyFlags)(int)propertySpec.IdOrName;
    }

    public void SetFlags (PropertyFlags value)
    {
        propertySpec.IdOrName = (IntPtr)(int)value;
    }

    /// <summary>
    /// Splits the 64-bit word at offset 8 into its high and low halves. For example,
    /// 0x0000000100000005 gives high 1 and low 5.
    /// </summary>
    public System.Runtime.InteropServices.ComTypes.FILETIME GetFileTime ()
    {
        System.Runtime.InteropServices.ComTypes.FILETIME ft = new System.Runtime.InteropServices.ComTypes.FILETIME();
        long timestamp = System.Runtime.InteropServices.Marshal.ReadInt64(buffer, 8);
        ft.dwHighDateTime = (int)((timestamp >> 32) & uint.MaxValue);
        ft.dwLowDateTime = (int)(timestamp & uint.MaxValue);
        return ft;
    }

    public void SetFileTime (System.Runtime.InteropServices.ComTypes.FILETIME value)
    {
        SetVarType(VarEnum.VT_FILETIME);
        // The low half is cast to uint first, so a set top bit adds as an unsigned value instead
        // of sign-extending and lowering the high half.
        long w = ((long)value.dwHighDateTime << 32) + (uint)value.dwLowDateTime;
        System.Runtime.InteropServices.Marshal.WriteInt64(buffer, 8, w);
    }

    /// <summary>
    /// Only the primary word is tested, so an int 0 or a bool false also reports no value.
    /// </summary>
    public bool HasValue ()
    {
        return ReadPrimary() != IntPtr.Zero;
    }

    public void SetBool (bool value)
    {
        SetVarType(VarEnum.VT_BOOL);
        WritePrimary(value ? (IntPtr)1 : (IntPtr)0);
        WriteSecondary(IntPtr.Zero);
    }

    public string GetUnicodeString ()
    {
        return Marshal.PtrToStringUni(ReadPrimary());
    }

    /// <summary>
    /// The string copy stays alive until FreeAllocations runs; the variant stores only its pointer.
    /// </summary>
    public void SetUnicodeString (string value)
    {
        IntPtr strptr = Marshal.StringToHGlobalUni(value);
        SetVarType(VarEnum.VT_LPWSTR);
        WritePrimary(strptr);
        WriteSecondary(IntPtr.Zero);
        allocatedStrings.Add(strptr);
    }

    /// <summary>
    /// Rebuilds the 64-bit FILETIME and shifts it by FileTimeEpochTicks to get DateTime ticks; a
    /// stored 0 gives exactly FileTimeEpochTicks.
    /// </summary>
    public DateTime GetDateTime ()
    {
        System.Runtime.InteropServices.ComTypes.FILETIME ft = GetFileTime();
        long timestamp = ((long)ft.dwHighDateTime << 32) + (uint)ft.dwLowDateTime;
        timestamp += FileTimeEpochTicks;
        DateTime dt = new DateTime(timestamp);
        // Values are stored in UTC and shown as local time, except under the EditTime id, which is
        // returned unconverted.
        if (GetCodePage() != CodePageValue.EditTime)
            dt = dt.ToLocalTime();
        return dt;
    }

    /// <summary>
    /// Does the reverse of GetDateTime: converts to UTC unless the id is EditTime, subtracts the
    /// epoch offset, then splits the result into FILETIME halves.
    /// </summary>
    public void SetDateTime (DateTime value)
    {
        ulong ticks;
        if (GetCodePage() != CodePageValue.EditTime)
            value = value.ToUniversalTime();
        ticks = (ulong)(value.Ticks - FileTimeEpochTicks);
        System.Runtime.InteropServices.ComTypes.FILETIME ft = new System.Runtime.InteropServices.ComTypes.FILETIME ();
        // The masks and shift give the upper and lower 32 bits. For example, ticks 0x100000005
        // gives high 1 and low 5.
        ft.dwHighDateTime = (int)((ticks & HighDwordMask) >> 32);
        ft.dwLowDateTime = (int)(ticks & LowDwordMask);
        SetFileTime (ft);
    }

    public double GetDouble ()
    {
        long nval = Marshal.ReadInt64 (buffer, 8);
        return System.BitConverter.Int64BitsToDouble(nval);
    }

    public void SetDouble (double value)
    {
        SetVarType(VarEnum.VT_R8);
        long nval = BitConverter.DoubleToInt64Bits(value);
        Marshal.WriteInt64 (buffer, 8, nval);
    }

    /// <summary>
    /// Returns a name only when the spec is in name mode (Kind 0); an id-mode property has no name
    /// here.
    /// </summary>
    string IPropertyData.Name
    {
        get
        {
            if (propertySpec.Kind == (System.IntPtr)0)
            {
                IntPtr p = propertySpec.IdOrName;
                return Marshal.PtrToStringUni(p);
            }
            return null;
        }
    }

    public void SetStringChecked(string value)
    {
        if (value == null) {
            throw new ArgumentNullException ("value");
        }
        SetString (value);
    }

    object IPropertyData.Value {
        get { return GetValue (); }
    }

    /// <summary>
    /// True only for an id-mode spec whose id has the array bit set.
    /// </summary>
    public bool IsArray ()
    {
        return propertySpec.Kind == (IntPtr)1 && (((int)(IntPtr)propertySpec.IdOrName & ArrayFlag) != 0);
    }

    /// <summary>
    /// Removes the array bit. For example, id 0x1000005 gives 5, while a non-array id is returned
    /// as it is.
    /// </summary>
    public int GetBaseId ()
    {
        return IsArray () ? ((IntPtr)propertySpec.IdOrName).ToInt32 () - ArrayFlag : ((IntPtr)propertySpec.IdOrName).ToInt32 ();
    }

    int IPropertyData.Id
    {
        get { return ((IntPtr)propertySpec.IdOrName).ToInt32 (); }
        set {
            propertySpec.Kind = (IntPtr)1;
            propertySpec.IdOrName = (IntPtr)value;
        }
    }

    /// <summary>
    /// A string vector keeps its count in the primary word and a pointer to an array of string
    /// pointers in the secondary word; each element is IntPtr.Size bytes apart.
    /// </summary>
    public string[] GetStringArray()
    {
        int count = ReadPrimary().ToInt32();
        string[] items = new string[count];
        IntPtr ptr = ReadSecondary();
        for(int i = 0; i < count; ++i)
        {
            IntPtr next = Marshal.ReadIntPtr(ptr, i * IntPtr.Size);
            items[i] = ReadStringAt(next);
        }
        return items;
    }

    /// <summary>
    /// The low byte of the variant type tag decides between single-byte decoding and UTF-16. A null
    /// element pointer throws.
    /// </summary>
    private string ReadStringAt(IntPtr ptr)
    {
        if(ptr == IntPtr.Zero)
            throw new ArgumentNullException("ptr");
        int type = (int)GetVariantType() & LowByteMask;
        if(type == 0x1e)
            return ReadAnsiString(ptr);
        return Marshal.PtrToStringUni(ptr);
    }
 
    /// <summary>
    /// Scans to the terminating zero byte, then decodes the bytes before it with the process
    /// default encoding.
    /// </summary>
    private string ReadAnsiString(IntPtr ptr)
    {
        if(ptr == IntPtr.Zero)
            throw new ArgumentNullException("ptr");
        int len = 0;
        while(Marshal.ReadByte(ptr, len) != 0)
            ++len;
        byte[] data = new byte[len];
        Marshal.Copy(ptr, data, 0, len);
        Encoding encoding = Encoding.Default;
        string result = encoding.GetString(data, 0, len);
        return result;
    }
    
    /// <summary>
    /// The secondary word points to count variants stored back to back, VariantSize bytes each.
    /// Each one is read through a non-owning wrapper, so on 64-bit element 2 starts 48 bytes in.
    /// </summary>
    public object[] GetObjectArray()
    {
        int count = ReadPrimary().ToInt32();
        object[] data = new object[count];
        int index = 0;
        int offset = 0;
        while(index < count)
        {
            IntPtr ptr2 = ReadSecondary();
            PropertyVariant item = new PropertyVariant(new IntPtr(ptr2.ToInt64() + offset));
            data[index] = item.GetValue();
            ++index;
            offset += VariantSize;
        }
        return data;
    }
    
    /// <summary>
    /// Builds a pointer array plus one UTF-16 copy per string, and records all of them for freeing.
    /// The count goes in the primary word and the array pointer in the secondary word.
    /// </summary>
    public void SetStringArray(string[] values)
    {
        FreeAllocations();
        SetVarType((VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR));
        int count = values.Length;
        IntPtr p = Marshal.AllocHGlobal(count * IntPtr.Size);
        allocatedBlocks.Add(p);
        IntPtr[] array = new IntPtr[count];
        for(int i = 0; i < count; ++i)
        {
            array[i] = Marshal.StringToHGlobalUni(values[i]);
            allocatedStrings.Add(array[i]);
        }
        int offset = 0;
        for(int i = 0; i < count; ++i)
        {
            Marshal.WriteIntPtr(p, offset, array[i]);
            offset += IntPtr.Size;
        }

        WritePrimary((IntPtr)count);
        WriteSecondary(p);
    }
    
    /// <summary>
    /// Allocates count consecutive variant slots and writes int and string elements into them
    /// through child wrappers. The offset moves forward for every element, so each slot index
    /// matches its input index.
    /// </summary>
    public void SetObjectArray(object[] values)
    {
        FreeAllocations();
        SetVarType((VarEnum.VT_VARIANT | VarEnum.VT_VECTOR));
        int count = values.Length;
        IntPtr p = Marshal.AllocHGlobal(VariantSize * count);
        allocatedBlocks.Add(p);
        int offset = 0;
        for(int i = 0; i < count; ++i)
        {
            if(values[i] is int)
            {
                PropertyVariant property = new PropertyVariant(new IntPtr(p.ToInt64() + offset));
                property.SetIntValue((int)values[i]);
                // SetIntValue tags the slot as VT_INT; the tag is then changed to VT_I4 and the
                // same 32-bit value is kept.
                property.SetVarType(VarEnum.VT_I4);
                childValues.Add(property);
            }
            else if(values[i] is string)
            {
                PropertyVariant property = new PropertyVariant(new IntPtr(p.ToInt64() + offset));
                property.SetUnicodeString((string)values[i]);
                childValues.Add(property);
            }
            offset += VariantSize;
        }
        WritePrimary((IntPtr)count);
        WriteSecondary(p);
    }
    
    /// <summary>
    /// Copies the bytes into a new HGlobal block, with the length in the primary word and the block
    /// pointer in the secondary word.
    /// </summary>
    public void SetBlob(byte[] value)
    {
        if (value == null)
            throw new ArgumentNullException ("value");
        FreeAllocations ();
        SetVarType (VarEnum.VT_BLOB);
        int count = value.Length;
        WritePrimary ((IntPtr)count);
        IntPtr p = Marshal.AllocHGlobal (count);
        Marshal.Copy (value, 0, p, count);
        WriteSecondary (p);
        allocatedBlocks.Add (p);
    }

    /// <summary>
    /// Puts the spec into name mode. A null or empty name is rejected.
    /// </summary>
    public void SetString(string value)
    {
        if(value == null)
            throw new ArgumentNullException("value");
        else if(value.Length == 0)
            throw new ArgumentException("value");

        // Any name string owned earlier is released before its pointer is overwritten.
        FreeName();
        propertySpec.Kind = IntPtr.Zero;
        IntPtr p = Marshal.StringToHGlobalUni(value);
        propertySpec.IdOrName = p;
    }
    /// <summary>
    /// Passes the value to the matching setter. A value of the wrong runtime type throws
    /// InvalidCastException, and an unhandled type returns false with nothing written.
    /// </summary>
    public bool SetValue(object value, Spire.CompoundFile.XLS.PropertyType type)
    {
        switch (type)
        {
            case Spire.CompoundFile.XLS.PropertyType.Int32:
                SetInt32Value((int)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Double:
                SetDouble((double)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Bool:
                SetBool((bool)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Int:
                SetIntValue((int)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.String:
                SetUnicodeString(value.ToString());
                break;
            case Spire.CompoundFile.XLS.PropertyType.DateTime:
                SetDateTime((DateTime)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Blob:
                SetBlob((byte[])value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.ObjectArray:
                SetObjectArray((object[])value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.StringArray:
                SetStringArray((string[])value);
                break;
            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// The primary word sits at offset 8; the secondary word follows at 8 + IntPtr.Size, which is
    /// 16 on 64-bit and 12 on 32-bit.
    /// </summary>
    private IntPtr ReadPrimary () { return Marshal.ReadIntPtr (buffer, 8); }
    private void WritePrimary(IntPtr value) { Marshal.WriteIntPtr (buffer, 8, value); }
    private IntPtr ReadSecondary() { return Marshal.ReadIntPtr (buffer, SecondaryOffset); }
    private void WriteSecondary(IntPtr value) { Marshal.WriteIntPtr (buffer, SecondaryOffset, value); }

    /// <summary>
    /// The type tag is the first 16 bits of the block.
    /// </summary>
    VarEnum IPropertyData.Type
    {
        get { return (VarEnum)Marshal.ReadInt16(buffer, 0); }
    }
    public void SetVarType(VarEnum value) { Marshal.WriteInt16(buffer, 0, (short)value); }

    /// <summary>
    /// Frees owned strings and blocks, then disposes the child wrappers.
    /// </summary>
    private void FreeAllocations()
    {
        for (int i = 0; i < allocatedStrings.Count; ++i)
        {
            IntPtr p = allocatedStrings[i];
            Marshal.FreeHGlobal(p);
        }
        for (int i = 0; i < allocatedBlocks.Count; ++i)
        {
            IntPtr p = allocatedBlocks[i];
            Marshal.FreeHGlobal(p);
        }
        // The lists are cleared, so a second call finds nothing to free.
        allocatedStrings.Clear();
        allocatedBlocks.Clear();

        for (int i = 0; i < childValues.Count; ++i)
        {
            PropertyVariant p = childValues[i];
            p.Dispose();
        }
        childValues.Clear();
    }

    /// <summary>
    /// Does something only in name mode with a non-null pointer; it resets the pointer to zero, so
    /// calling it again does nothing.
    /// </summary>
    private void FreeName()
    {
        if (propertySpec.Kind == (IntPtr)0)
        {
            long p = (long)propertySpec.IdOrName;
            if (p != 0)
            {
                IntPtr str = new IntPtr(p);
                Marshal.FreeHGlobal (str);
                propertySpec.IdOrName = IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Maps the type tag to a managed value. Types without a case, including VT_R4, give null.
    /// </summary>
    private object GetValue()
    {
        VarEnum vt = GetVariantType();
        IntPtr ptr = new IntPtr(buffer.ToInt64() + 8);
        switch (vt)
        {
            case VarEnum.VT_LPSTR:
            case VarEnum.VT_LPWSTR:
                {
                    string s = ReadStringAt(ReadPrimary());
                    // A single-byte string is rewritten in place as a UTF-16 copy, so later reads
                    // see VT_LPWSTR.
                    if (vt == VarEnum.VT_LPSTR)
                        SetUnicodeString(s);
                    return s;
                }
            case VarEnum.VT_I4:
            case VarEnum.VT_INT:
                return Marshal.ReadInt32(ptr);
            case VarEnum.VT_R8:
                {
                    long num = Marshal.ReadInt64(ptr);
                    return System.BitConverter.Int64BitsToDouble(num);
                }
            case VarEnum.VT_FILETIME:
                return GetDateTime();
            case VarEnum.VT_BOOL: return Marshal.ReadInt32 (ptr) != 0;
            case (VarEnum.VT_BLOB):
                int len = ReadPrimary().ToInt32();
                byte[] blob = new byte[len];
                IntPtr ptr1 = ReadSecondary();
                Marshal.Copy(ptr1, blob, 0, len);
                return blob;
            case (VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR):
            case (VarEnum.VT_VECTOR | VarEnum.VT_LPSTR):
                {
                    string[] items = GetStringArray();
                    // After reading, the vector's type tag is changed to the UTF-16 string vector
                    // type.
                    SetVarType((VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR));
                    return items;
                }
            case (VarEnum.VT_VECTOR | VarEnum.VT_VARIANT):
                return GetObjectArray();
            case VarEnum.VT_EMPTY:
            case VarEnum.VT_NULL:
            case VarEnum.VT_R4:
            default:
                return null;
        }
    }
    /// <summary>
    /// Writes one property. For an id-mode spec the id is passed as the flags; otherwise
    /// FirstUsable is used.
    /// </summary>
    [CLSCompliant(false)]
    public void SaveToStorage(NativeStorage storage)
    {
        StorageFlags flags = StorageFlags.FirstUsable;
        if (propertySpec.Kind == (System.IntPtr)1)
            flags = (StorageFlags)(uint)(int)propertySpec.IdOrName;
        storage.WriteMultiple(1, ref propertySpec, NativeHandle(), flags);
    }

    /// <summary>
    /// Reads the stored value by the source's numeric id first, because the lookup needs the id.
    /// </summary>
    internal void InitializeFrom(PropertySource source, NativeStorage storage, bool skipName)
    {
        propertySpec.IdOrName = (System.IntPtr)(long)source.Id;
        propertySpec.Kind = (System.IntPtr)1;
        storage.ReadMultiple(1, ref propertySpec, buffer);
        // If a name is to be kept, the spec then switches to the source's name. Array ids keep
        // their id, and a null name throws.
        if(skipName)
        {
            return;
        }
        else if(((int)(System.IntPtr)propertySpec.IdOrName & ArrayFlag) != 0)
        {
            return;
        }
        SetStringChecked(source.Name);
    }
    /// <summary>
    /// Reads the stored value for the current spec back into the block.
    /// </summary>
    [CLSCompliant(false)]
    public void FlushToStorage(NativeStorage storage, bool flag)
    {
        storage.ReadMultiple(1, ref propertySpec, buffer);
    }

    #region IDisposable
    /// <summary>
    /// Releases child allocations and any owned name. The block itself is freed only if this object
    /// allocated it.
    /// </summary>
    public void Dispose()
    {
        if (buffer != IntPtr.Zero)
        {
            FreeAllocations();
            FreeName();
            // Borrowed memory belongs to its owner, so buffer is left pointing at it and is not
            // freed.
            if (ownsBuffer)
            {
                Marshal.FreeHGlobal(buffer);
                buffer = IntPtr.Zero;
            }
        }
        GC.SuppressFinalize(this);
    }
    #endregion
    /// <summary>
    /// Runs the same cleanup if Dispose was never called.
    /// </summary>
    ~PropertyVariant()
    {
        Dispose();
    }
    /// <summary>
    /// Sizes depend on pointer width: 8 + 2 × 8 = 24 bytes with the secondary word at 16 on 64-bit,
    /// and 8 + 2 × 4 = 16 bytes with it at 12 on 32-bit.
    /// </summary>
    static PropertyVariant()
    {
        VariantSize = 8 + IntPtr.Size * 2;
        SecondaryOffset = 8 + IntPtr.Size;
    }
}

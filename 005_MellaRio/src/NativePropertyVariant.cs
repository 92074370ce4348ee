/// <summary>
/// Wraps one PROPVARIANT-shaped block of unmanaged memory plus a property spec, and converts
/// managed values (ints, doubles, bools, strings, FILETIME dates, blobs, and string and variant
/// vectors) into that block and back. The block holds a 16-bit type tag at offset 0, an inline
/// value or count at offset 8, and a data pointer at ValueOffset, and each setter writes the tag
/// and then these slots. Memory a setter allocates is tracked in the allocation lists and released
/// by FreeAllocations, which most setters call first and Dispose calls too. The spec's iau field
/// decides whether iav is a numeric id (1) or a pointer to a Unicode name (0), and the PropertySet
/// calls receive this spec and buffer together.
/// </summary>
internal class NativePropertyVariant : System.IDisposable, Spire.CompoundFile.XLS.Net.IPropertyData {
    public const int TypeOffset = 0;

    public const int FileTimeOffset = 8;

    private const int IntSize = 4;

    private const int ByteMask = 255;

    /// <summary>
    /// Keeps the low 32 bits of a 64-bit value; it is also applied after the right shift in
    /// GetFileTime to clear the sign bits an arithmetic shift copies in.
    /// </summary>
    private const long LowDWordMask = 0xFFFFFFFFL;

    private const ulong HighDWordMask = 0xFFFFFFFF00000000uL;

    private const int DWordBits = 32;

    /// <summary>
    /// Added to a FILETIME count to get DateTime ticks in GetDateTime, and subtracted again in
    /// SetDateTime.
    /// </summary>
    internal const long FileTimeEpochTicks = 0x701CE1722770000L;

    /// <summary>
    /// Bit 24 of a numeric id; HasFlagBit tests it and GetPropertyId strips it, and
    /// InitializeFromRecord skips the name when it is set.
    /// </summary>
    internal const int PropertyFlagBit = 1 << 24;

    /// <summary>
    /// Set in the static constructor to 8 + 2 * IntPtr.Size, so 24 bytes in a 64-bit process and 16
    /// in a 32-bit one; it is also the stride between elements of a variant vector.
    /// </summary>
    public static readonly int PropVariantSize;

    /// <summary>
    /// Offset of the data pointer, 8 + IntPtr.Size, just after the pointer-sized value slot at
    /// offset 8; this is 16 on 64-bit and 12 on 32-bit.
    /// </summary>
    public static readonly int ValueOffset;

    private System.Collections.Generic.List<System.IntPtr> allocatedStrings = new System.Collections.Generic.List<System.IntPtr>();

    private System.Collections.Generic.List<System.IntPtr> allocatedBuffers = new System.Collections.Generic.List<System.IntPtr>();

    /// <summary>
    /// Allocated as each instance is created; it stays owned (freed in Dispose) until
    /// SetBufferPointer swaps in a block the caller supplies.
    /// </summary>
    private System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(PropVariantSize);

    /// <summary>
    /// The iau field says how iav is read: 1 means iav is a numeric id, and 0 means iav points to a
    /// Unicode name string allocated by SetString.
    /// </summary>
    private VariantCore propertySpec = default(VariantCore);

    /// <summary>
    /// Wrappers over the slots of a vector built by SetObjectArray; FreeAllocations disposes them,
    /// so their string allocations are freed with this instance.
    /// </summary>
    private System.Collections.Generic.List<NativePropertyVariant> childVariants = new System.Collections.Generic.List<NativePropertyVariant>();

    private bool ownsBuffer = true;

    /// <summary>
    /// Starts with the spec in numeric-id mode (iau = 1, iav = 0) and zeroes the whole buffer four
    /// bytes at a time, e.g. 24 / 4 = 6 writes on 64-bit, leaving the type tag empty.
    /// </summary>
    public NativePropertyVariant() {
        propertySpec.iau = (System.IntPtr)1;
        int index = 0;
        int offset = 0;
        while (index < PropVariantSize / IntSize) {
            System.Runtime.InteropServices.Marshal.WriteInt32(buffer, offset, 0);
            index++;
            offset += IntSize;
        }
    }

    /// <summary>
    /// Wraps memory owned elsewhere, such as one slot of a variant vector; the buffer allocated by
    /// the default constructor is freed inside SetBufferPointer.
    /// </summary>
    public NativePropertyVariant(System.IntPtr pointer)
        : this() {
        SetBufferPointer(pointer);
    }

    /// <summary>
    /// Builds the variant from a stored record through InitializeFromRecord.
    /// </summary>
    internal NativePropertyVariant(PropertyRecord2 record, PropertySet propertySet, bool skipName)
        : this() {
        InitializeFromRecord(record, propertySet, skipName);
    }

    public int GetIntValue() {
        return ReadValue().ToInt32();
    }

    /// <summary>
    /// Frees earlier allocations, then stores the int in the value slot and clears the data
    /// pointer, so GetValue and HasPointer read only this value.
    /// </summary>
    public void SetIntValue(int value) {
        FreeAllocations();
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_INT);
        WriteValue((System.IntPtr)value);
        WriteDataPointer(System.IntPtr.Zero);
    }

    public int GetInt32Value() {
        return ReadValue().ToInt32();
    }

    public void SetInt32Value(int value) {
        FreeAllocations();
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_I4);
        WriteValue((System.IntPtr)value);
        WriteDataPointer(System.IntPtr.Zero);
    }

    public System.IntPtr GetBufferPointer() {
        return buffer;
    }

    /// <summary>
    /// Frees this instance's tracked allocations, then, if the pointer differs, frees the buffer it
    /// owns and adopts the new one without owning it, so Dispose will not free caller memory.
    /// Passing the current pointer only frees the allocations.
    /// </summary>
    public void SetBufferPointer(System.IntPtr value) {
        FreeAllocations();
        if (buffer != value) {
            if (ownsBuffer)
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            buffer = value;
            ownsBuffer = false;
        }
    }

    /// <summary>
    /// Reads iav as an id whatever iau holds; if the spec holds a name, the result is taken from
    /// the pointer bits.
    /// </summary>
    public Spire.CompoundFile.XLS.Native.PIDSI GetPidsi() {
        return (Spire.CompoundFile.XLS.Native.PIDSI)(int)(System.IntPtr)propertySpec.iav;
    }

    /// <summary>
    /// Also puts the spec back into numeric-id mode; SetPiddsi below does not change iau.
    /// </summary>
    public void SetPidsi(Spire.CompoundFile.XLS.Native.PIDSI value) {
        propertySpec.iau = (System.IntPtr)1;
        propertySpec.iav = (System.IntPtr)(int)value;
    }

    public Spire.CompoundFile.XLS.Native.PIDDSI GetPiddsi() {
        return (Spire.CompoundFile.XLS.Native.PIDDSI)(int)(System.IntPtr)propertySpec.iav;
    }

    public void SetPiddsi(Spire.CompoundFile.XLS.Native.PIDDSI value) {
        propertySpec.iav = (System.IntPtr)(int)value;
    }

    /// <summary>
    /// Splits the 64-bit value at offset 8 into the two FILETIME halves, masking the high half
    /// after the shift so a set top bit does not leak into it.
    /// </summary>
    public System.Runtime.InteropServices.ComTypes.FILETIME GetFileTime() {
        System.Runtime.InteropServices.ComTypes.FILETIME result = default(System.Runtime.InteropServices.ComTypes.FILETIME);
        long bits = System.Runtime.InteropServices.Marshal.ReadInt64(buffer, FileTimeOffset);
        result.dwLowDateTime = (int)(bits & LowDWordMask);
        result.dwHighDateTime = (int)((bits >> DWordBits) & LowDWordMask);
        return result;
    }

    /// <summary>
    /// The low half is cast to uint so it is not sign-extended: a dwLowDateTime of -1 adds
    /// 4294967295 rather than subtracting 1.
    /// </summary>
    public void SetFileTime(System.Runtime.InteropServices.ComTypes.FILETIME value) {
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_FILETIME);
        long bits = ((long)value.dwHighDateTime << 32) + (uint)value.dwLowDateTime;
        System.Runtime.InteropServices.Marshal.WriteInt64(buffer, FileTimeOffset, bits);
    }

    /// <summary>
    /// True when the pointer-sized value slot is non-zero; for string types this is the string
    /// pointer, and for vectors and blobs it is the count.
    /// </summary>
    public bool HasPointer() {
        return ReadValue() != System.IntPtr.Zero;
    }

    public void SetBool(bool value) {
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_BOOL);
        WriteValue((System.IntPtr)(value ? 1 : 0));
        WriteDataPointer(System.IntPtr.Zero);
    }

    /// <summary>
    /// Reads the value slot as a pointer to a null-terminated UTF-16 string, so it fits only the
    /// VT_LPWSTR layout set by SetUnicodeString.
    /// </summary>
    public string GetUnicodeString() {
        return System.Runtime.InteropServices.Marshal.PtrToStringUni(ReadValue());
    }

    /// <summary>
    /// Unlike the int setters, this does not call FreeAllocations first; the new string is added to
    /// allocatedStrings so the next FreeAllocations or Dispose releases it.
    /// </summary>
    public void SetUnicodeString(string value) {
        System.IntPtr pointer = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(value);
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_LPWSTR);
        WriteValue(pointer);
        WriteDataPointer(System.IntPtr.Zero);
        allocatedStrings.Add(pointer);
    }

    /// <summary>
    /// Rebuilds the 64-bit count from the FILETIME halves and adds the epoch offset to get DateTime
    /// ticks; the result is converted to local time for every property id except EditTime.
    /// </summary>
    public System.DateTime GetDateTime() {
        System.Runtime.InteropServices.ComTypes.FILETIME fileTime = GetFileTime();
        long ticks = ((long)fileTime.dwHighDateTime << 32) + (uint)fileTime.dwLowDateTime;
        ticks += FileTimeEpochTicks;
        System.DateTime result = new System.DateTime(ticks);
        if (GetPidsi() != Spire.CompoundFile.XLS.Native.PIDSI.EditTime)
            result = result.ToLocalTime();
        return result;
    }

    /// <summary>
    /// Mirrors GetDateTime: the value is converted to UTC unless the id is EditTime, then split
    /// into halves, e.g. 0x0000000100000002 gives a high half of 1 and a low half of 2.
    /// </summary>
    public void SetDateTime(System.DateTime value) {
        if (GetPidsi() != Spire.CompoundFile.XLS.Native.PIDSI.EditTime)
            value = value.ToUniversalTime();
        ulong ticks = (ulong)(value.Ticks - FileTimeEpochTicks);
        System.Runtime.InteropServices.ComTypes.FILETIME fileTime = default(System.Runtime.InteropServices.ComTypes.FILETIME);
        fileTime.dwHighDateTime = (int)((ticks & HighDWordMask) >> DWordBits);
        fileTime.dwLowDateTime = (int)(ticks & 0xFFFFFFFFu);
        SetFileTime(fileTime);
    }

    /// <summary>
    /// Offset 8 is the inline value slot, here read as the 64-bit pattern of a double.
    /// </summary>
    public double GetDouble() {
        long bits = System.Runtime.InteropServices.Marshal.ReadInt64(buffer, 8);
        return System.BitConverter.Int64BitsToDouble(bits);
    }

    public void SetDouble(double value) {
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_R8);
        long bits = System.BitConverter.DoubleToInt64Bits(value);
        System.Runtime.InteropServices.Marshal.WriteInt64(buffer, 8, bits);
    }

    /// <summary>
    /// Returns the Unicode name only when the spec is in name mode (iau = 0); with a numeric id it
    /// returns null.
    /// </summary>
    string Spire.CompoundFile.XLS.Net.IPropertyData.Name {
        get {
            string result = null;
            if (propertySpec.iau == (System.IntPtr)0L) {
                System.IntPtr pointer = propertySpec.iav;
                result = System.Runtime.InteropServices.Marshal.PtrToStringUni(pointer);
            }
            return result;
        }
    }

    /// <summary>
    /// Applies the property name through SetString, which also rejects an empty string.
    /// </summary>
    public void SetNonNullString(string value) {
        if (value == null)
            throw new System.ArgumentNullException("value");
        SetString(value);
    }

    object Spire.CompoundFile.XLS.Net.IPropertyData.Value {
        get {
            return GetValue();
        }
    }

    /// <summary>
    /// True only when the spec holds a numeric id and bit 24 of it is set.
    /// </summary>
    public bool HasFlagBit() {
        return propertySpec.iau == (System.IntPtr)1 && ((((System.IntPtr)propertySpec.iav).ToInt32() & PropertyFlagBit) != 0);
    }

    /// <summary>
    /// Removes the flag bit when present, e.g. an iav of 0x01000005 gives 5; otherwise it returns
    /// iav unchanged.
    /// </summary>
    public int GetPropertyId() {
        return HasFlagBit() ? (((System.IntPtr)propertySpec.iav).ToInt32() - PropertyFlagBit) : ((System.IntPtr)propertySpec.iav).ToInt32();
    }

    /// <summary>
    /// The getter returns the raw iav, flag bit included, and the setter also switches the spec to
    /// numeric-id mode.
    /// </summary>
    int Spire.CompoundFile.XLS.Net.IPropertyData.Id {
        get {
            return ((System.IntPtr)propertySpec.iav).ToInt32();
        }
        set {
            propertySpec.iau = (System.IntPtr)1;
            propertySpec.iav = (System.IntPtr)value;
        }
    }

    /// <summary>
    /// For string vectors the value slot holds the element count and the data pointer holds an
    /// array of IntPtr.Size-wide string pointers; ReadString picks ANSI or Unicode decoding from
    /// the type tag.
    /// </summary>
    public string[] GetStringArray() {
        int count = ReadValue().ToInt32();
        string[] array = new string[count];
        System.IntPtr items = ReadDataPointer();
        int index = 0;
        while (index < count) {
            System.IntPtr pointer = System.Runtime.InteropServices.Marshal.ReadIntPtr(items, index * System.IntPtr.Size);
            array[index] = ReadString(pointer);
            index++;
        }
        return array;
    }

    private string ReadString(System.IntPtr pointer) {
        if (pointer == System.IntPtr.Zero)
            throw new System.ArgumentNullException("pStr");
        // Masking with 255 drops the VT_VECTOR flag, so both VT_LPSTR and VT_VECTOR | VT_LPSTR
        // decode as ANSI.
        if (((int)((Spire.CompoundFile.XLS.Net.IPropertyData)this).Type & ByteMask) == (int)System.Runtime.InteropServices.VarEnum.VT_LPSTR)
            return ReadAnsiString(pointer);
        return System.Runtime.InteropServices.Marshal.PtrToStringUni(pointer);
    }

    /// <summary>
    /// Counts bytes up to the first zero byte, then decodes them with the platform default
    /// encoding; an empty string yields a zero-length array.
    /// </summary>
    private string ReadAnsiString(System.IntPtr pointer) {
        if (pointer == System.IntPtr.Zero)
            throw new System.ArgumentNullException("pwz");
        int length = 0;
        while (System.Runtime.InteropServices.Marshal.ReadByte(pointer, length) != 0)
            length++;
        byte[] array = new byte[length];
        System.Runtime.InteropServices.Marshal.Copy(pointer, array, 0, length);
        return System.Text.Encoding.Default.GetString(array, 0, length);
    }

    /// <summary>
    /// Each element is a PropVariantSize block at count-times-stride offsets from the data pointer,
    /// e.g. element 2 is at data + 48 on 64-bit; each is wrapped without ownership and decoded
    /// through GetValue.
    /// </summary>
    public object[] GetObjectArray() {
        int count = ReadValue().ToInt32();
        object[] array = new object[count];
        int index = 0;
        int offset = 0;
        while (index < count) {
            System.IntPtr items = ReadDataPointer();
            NativePropertyVariant item = new NativePropertyVariant(new System.IntPtr(items.ToInt64() + offset));
            array[index] = item.GetValue();
            index++;
            offset += PropVariantSize;
        }
        return array;
    }

    /// <summary>
    /// Allocates all strings first and then writes their pointers into the array; both the array
    /// and each string are tracked, so FreeAllocations releases them together. A null array throws
    /// before anything is allocated.
    /// </summary>
    public void SetStringArray(string[] value) {
        FreeAllocations();
        int count = value.Length;
        System.IntPtr[] array = new System.IntPtr[count];
        System.IntPtr items = System.Runtime.InteropServices.Marshal.AllocHGlobal(count * System.IntPtr.Size);
        allocatedBuffers.Add(items);
        int index = 0;
        while (index < count) {
            array[index] = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(value[index]);
            allocatedStrings.Add(array[index]);
            index++;
        }
        int offset = 0;
        index = 0;
        while (index < count) {
            System.Runtime.InteropServices.Marshal.WriteIntPtr(items, offset, array[index]);
            offset += System.IntPtr.Size;
            index++;
        }
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPWSTR);
        WriteValue((System.IntPtr)count);
        WriteDataPointer(items);
    }

    /// <summary>
    /// Each element gets its own PropVariantSize slot, wrapped by a non-owning child; only string
    /// and int elements are written, and elements of other types get no write but keep their slot,
    /// so the count still covers every element.
    /// </summary>
    public void SetObjectArray(object[] value) {
        FreeAllocations();
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_VARIANT);
        int count = value.Length;
        System.IntPtr items = System.Runtime.InteropServices.Marshal.AllocHGlobal(PropVariantSize * count);
        allocatedBuffers.Add(items);
        int index = 0;
        int offset = 0;
        while (index < count) {
            if (value[index] is string) {
                NativePropertyVariant item = new NativePropertyVariant(new System.IntPtr(items.ToInt64() + offset));
                item.SetUnicodeString((string)value[index]);
                childVariants.Add(item);
            }
            else if (value[index] is int) {
                NativePropertyVariant item = new NativePropertyVariant(new System.IntPtr(items.ToInt64() + offset));
                item.SetIntValue((int)value[index]);
                // SetIntValue tags the slot VT_INT; this overrides the tag with VT_I4.
                item.SetVarType(System.Runtime.InteropServices.VarEnum.VT_I4);
                childVariants.Add(item);
            }
            index++;
            offset += PropVariantSize;
        }
        WriteValue((System.IntPtr)count);
        WriteDataPointer(items);
    }

    /// <summary>
    /// The value slot holds the byte count and the data pointer holds a copy of the bytes; an empty
    /// array gives a zero-length allocation.
    /// </summary>
    public void SetBlob(byte[] value) {
        if (value == null)
            throw new System.ArgumentNullException("value");
        FreeAllocations();
        SetVarType(System.Runtime.InteropServices.VarEnum.VT_BLOB);
        int length = value.Length;
        WriteValue((System.IntPtr)length);
        System.IntPtr data = System.Runtime.InteropServices.Marshal.AllocHGlobal(length);
        System.Runtime.InteropServices.Marshal.Copy(value, 0, data, length);
        WriteDataPointer(data);
        allocatedBuffers.Add(data);
    }

    /// <summary>
    /// Sets the property name, not the value: it frees any previous name, switches the spec to name
    /// mode, and stores a new Unicode copy in iav, replacing any numeric id.
    /// </summary>
    public void SetString(string value) {
        if (value == null)
            throw new System.ArgumentNullException("value");
        if (value.Length == 0)
            throw new System.ArgumentException("Property name can not be empty.");
        FreeName();
        propertySpec.iau = (System.IntPtr)0L;
        System.IntPtr pointer = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(value);
        propertySpec.iav = pointer;
    }

    /// <summary>
    /// Returns false, leaving the variant unchanged, for a type it does not handle; a value whose
    /// runtime type does not match the case throws InvalidCastException on the cast, and a null
    /// String value throws on ToString.
    /// </summary>
    public bool SetValue(object value, Spire.CompoundFile.XLS.PropertyType type) {
        switch (type) {
            case Spire.CompoundFile.XLS.PropertyType.Double:
                SetDouble((double)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Bool:
                SetBool((bool)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.String:
                SetUnicodeString(value.ToString());
                break;
            case Spire.CompoundFile.XLS.PropertyType.Int32:
                SetInt32Value((int)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Int:
                SetIntValue((int)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Blob:
                SetBlob((byte[])value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.DateTime:
                SetDateTime((System.DateTime)value);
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
    /// The value slot at offset 8 is pointer-sized: an inline int, a string pointer, or an element
    /// or byte count, depending on the type tag.
    /// </summary>
    private System.IntPtr ReadValue() {
        return System.Runtime.InteropServices.Marshal.ReadIntPtr(buffer, 8);
    }

    private void WriteValue(System.IntPtr value) {
        System.Runtime.InteropServices.Marshal.WriteIntPtr(buffer, 8, value);
    }

    private System.IntPtr ReadDataPointer() {
        return System.Runtime.InteropServices.Marshal.ReadIntPtr(buffer, ValueOffset);
    }

    private void WriteDataPointer(System.IntPtr value) {
        System.Runtime.InteropServices.Marshal.WriteIntPtr(buffer, ValueOffset, value);
    }

    System.Runtime.InteropServices.VarEnum Spire.CompoundFile.XLS.Net.IPropertyData.Type {
        get {
            return (System.Runtime.InteropServices.VarEnum)System.Runtime.InteropServices.Marshal.ReadInt16(buffer, TypeOffset);
        }
    }

    /// <summary>
    /// Writes only the 16-bit tag; the value slots are left untouched, so callers write them
    /// afterwards.
    /// </summary>
    public void SetVarType(System.Runtime.InteropServices.VarEnum value) {
        System.Runtime.InteropServices.Marshal.WriteInt16(buffer, TypeOffset, (short)value);
    }

    /// <summary>
    /// Releases every string, buffer and child recorded since the last call, then empties the lists
    /// so a second call frees nothing twice.
    /// </summary>
    private void FreeAllocations() {
        for (int i = 0; i < allocatedStrings.Count; i++) {
            System.IntPtr pointer = allocatedStrings[i];
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pointer);
        }
        for (int j = 0; j < allocatedBuffers.Count; j++) {
            System.IntPtr pointer = allocatedBuffers[j];
            System.Runtime.InteropServices.Marshal.FreeHGlobal(pointer);
        }
        for (int k = 0; k < childVariants.Count; k++) {
            childVariants[k].Dispose();
        }
        allocatedStrings.Clear();
        allocatedBuffers.Clear();
        childVariants.Clear();
    }

    /// <summary>
    /// Only frees iav when the spec is in name mode and the pointer is non-zero, so a numeric id is
    /// never passed to FreeHGlobal; iav is zeroed afterwards.
    /// </summary>
    private void FreeName() {
        if (propertySpec.iau == (System.IntPtr)0L) {
            long address = (long)(System.IntPtr)propertySpec.iav;
            if (address != 0) {
                System.IntPtr pointer = (System.IntPtr)address;
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pointer);
                propertySpec.iav = System.IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Decodes the value by its exact type tag, so a tag with extra flags matches no case and
    /// yields null.
    /// </summary>
    private object GetValue() {
        System.IntPtr valuePointer = new System.IntPtr(buffer.ToInt64() + 8L);
        System.Runtime.InteropServices.VarEnum type = ((Spire.CompoundFile.XLS.Net.IPropertyData)this).Type;
        switch (type) {
            case System.Runtime.InteropServices.VarEnum.VT_INT:
            case System.Runtime.InteropServices.VarEnum.VT_I4:
                return System.Runtime.InteropServices.Marshal.ReadInt32(valuePointer);
            case System.Runtime.InteropServices.VarEnum.VT_R8: {
                long bits = System.Runtime.InteropServices.Marshal.ReadInt64(valuePointer);
                return System.BitConverter.Int64BitsToDouble(bits);
            }
            case System.Runtime.InteropServices.VarEnum.VT_BOOL:
                return System.Runtime.InteropServices.Marshal.ReadInt32(valuePointer) != 0;
            case System.Runtime.InteropServices.VarEnum.VT_LPSTR:
            case System.Runtime.InteropServices.VarEnum.VT_LPWSTR: {
                string result = ReadString(ReadValue());
                // An ANSI string is rewritten as a Unicode copy, so later reads take the VT_LPWSTR
                // path.
                if (type == System.Runtime.InteropServices.VarEnum.VT_LPSTR)
                    SetUnicodeString(result);
                return result;
            }
            case System.Runtime.InteropServices.VarEnum.VT_FILETIME:
                return GetDateTime();
            case System.Runtime.InteropServices.VarEnum.VT_BLOB: {
                int length = ReadValue().ToInt32();
                byte[] array = new byte[length];
                System.IntPtr data = ReadDataPointer();
                System.Runtime.InteropServices.Marshal.Copy(data, array, 0, length);
                return array;
            }
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_VARIANT:
                return GetObjectArray();
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPSTR:
            case System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPWSTR: {
                object result = GetStringArray();
                // After reading, the tag is changed to a Unicode string vector, although the
                // element pointers written earlier are kept.
                SetVarType(System.Runtime.InteropServices.VarEnum.VT_VECTOR | System.Runtime.InteropServices.VarEnum.VT_LPWSTR);
                return result;
            }
            default:
                return null;
        }
    }

    [System.CLSCompliant(false)]
    public void WriteToPropertySet(PropertySet propertySet) {
        Spire.CompoundFile.XLS.Native.PID firstId = Spire.CompoundFile.XLS.Native.PID.PID_FIRST_USABLE;
        if (propertySpec.iau == (System.IntPtr)1)
            firstId = (Spire.CompoundFile.XLS.Native.PID)(uint)(int)(System.IntPtr)propertySpec.iav;
        propertySet.__n5feceb66ffc86f38d952786c(1u, ref propertySpec, GetBufferPointer(), firstId);
    }

    /// <summary>
    /// Loads the numeric id from the record and passes the spec by ref with the buffer; iav is
    /// tested after that call, and only when the flag bit is clear and skipName is false is the
    /// record's name applied, which switches the spec to name mode.
    /// </summary>
    internal void InitializeFromRecord(PropertyRecord2 record, PropertySet propertySet, bool skipName) {
        propertySpec.iav = (System.IntPtr)(long)record.ias;
        propertySpec.iau = (System.IntPtr)1;
        propertySet.__n5feceb66ffc86f38d952786c(1u, ref propertySpec, buffer);
        if (!skipName && ((((System.IntPtr)propertySpec.iav).ToInt32() & PropertyFlagBit) == 0))
            SetNonNullString(record.iar);
    }

    [System.CLSCompliant(false)]
    public void WriteRawToPropertySet(PropertySet propertySet, bool raw) {
        propertySet.__n5feceb66ffc86f38d952786c(1u, ref propertySpec, buffer);
    }

    /// <summary>
    /// Skips everything once an owned buffer has been freed and zeroed; a borrowed buffer is never
    /// freed here, only the allocations and name this instance made.
    /// </summary>
    public void Dispose() {
        if (buffer != System.IntPtr.Zero) {
            FreeAllocations();
            FreeName();
            if (ownsBuffer) {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                buffer = System.IntPtr.Zero;
            }
        }
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs the same cleanup if Dispose was never called; Dispose suppresses this finalizer.
    /// </summary>
    ~NativePropertyVariant() {
        Dispose();
    }

    /// <summary>
    /// Both sizes depend on IntPtr.Size, so they are fixed at type load for the current process's
    /// bitness.
    /// </summary>
    static NativePropertyVariant() {
        PropVariantSize = 8 + System.IntPtr.Size * 2;
        ValueOffset = 8 + System.IntPtr.Size;
    }
}

/*
 * Holds an OLE object that sits as a shape in a DrawingObjectCollection, and converts its payload
 * between raw bytes, compound-file containers and an Ole10Native package stream. LoadFromOleBytes
 * parses incoming bytes into data, classId, objectKind and fileName. BuildOleContainer goes the
 * other way when writing: it returns the raw bytes, or wraps them in an Ole10Native stream or a
 * CONTENTS stream. Link state lives in flags, LinkIndex and objectId, which get_LinkIndex,
 * ParseLinkReference, BuildLinkBytes and ApplyLinkBytes match against formula records in the
 * workbook's books. A second path builds nativeData, a compound file with an ObjectPool storage,
 * through ReplaceEmbeddedFile; get_Stream and SaveObjectPool later read that storage back out.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

internal class EmbeddedOleObject : ChartObject
{
    private bool isLinked;
    /// <summary>
    /// Bit field read by the accessors below: bit 1 is enabled, bit 2 is linked object, bit 8 is
    /// placeholder and bit 16 is hidden. IsEmbeddable also tests the whole byte against fixed
    /// values.
    /// </summary>
    private byte flags;
    /// <summary>
    /// Payload bytes. Depending on the load path this is a whole compound file, the CONTENTS stream
    /// or the data cut out of an Ole10Native stream.
    /// </summary>
    private byte[] data;
    private bool isOle10Native;
    private string className;
    private bool hasUpdate;
    private string fileName;
    /// <summary>
    /// Index into the workbook's book collection. -1 means not yet resolved, and get_LinkIndex then
    /// searches again on each call.
    /// </summary>
    internal int LinkIndex;
    private int objectId;
    private int sequence;
    private Guid classId;
    /// <summary>
    /// Serialized compound file whose ObjectPool storage holds one storage per embedded file. It is
    /// built by ReplaceEmbeddedFile and read by ExtractObjectStorage.
    /// </summary>
    private byte[] nativeData;
    /// <summary>
    /// Cached result of ExtractObjectStorage. It stays null while nativeData is empty, so
    /// get_Stream keeps retrying.
    /// </summary>
    private Stream stream;
    private EmbeddedKind objectKind;
    /// <summary>
    /// Name of this object's storage under ObjectPool. It is used as the storage name in
    /// ExtractObjectStorage and SaveObjectPool.
    /// </summary>
    public string StorageName = "";

    internal EmbeddedOleObject(DrawingObjectCollection collection)
        : base(collection, ShapeKind4.const_21, collection)
    {
        isLinked = false;
        // 1 sets only the enabled bit, so a new object is enabled, not linked and not a
        // placeholder.
        flags = 1;
        // const_10 is the unresolved kind: get_ObjectKind may still refine it from classId or
        // className, and SetSourcePath acts only while it is set.
        objectKind = EmbeddedKind.const_10;
        classId = Guid.Empty;
        LinkIndex = -1;
    }

    internal bool get_IsLinked()
    {
        return isLinked;
    }

    internal void set_IsLinked(bool value)
    {
        isLinked = value;
    }

    internal byte get_Flags()
    {
        return flags;
    }

    internal void set_Flags(byte value)
    {
        flags = value;
    }

    public bool get_IsEnabled()
    {
        return (flags & 1) != 0;
    }

    public void set_IsEnabled(bool value)
    {
        if (value)
        {
            flags |= 1;
        }
        else
        {
            flags &= 254;
        }
    }

    public bool get_IsLinkedObject()
    {
        return (flags & 2) == 2;
    }

    internal void SetIsUpdatable(bool value)
    {
        // Only ORs bit 2 in, so a false argument leaves an already set bit unchanged.
        flags |= (byte)((value ? 1 : 0) << 1);
    }

    public bool get_IsPlaceholder()
    {
        return (flags & 8) != 0;
    }

    public void set_IsPlaceholder(bool value)
    {
        if (value)
        {
            flags |= 8;
        }
        else
        {
            // 247 masks out bit 8 and keeps the other flags. For example, flags 9 becomes 1.
            flags = (byte)(flags & 247);
        }
    }

    internal bool get_IsHidden()
    {
        return (flags & 16) != 0;
    }

    internal OlePicture GetPicture()
    {
        // The stored index is 1-based and 0 means no picture, which is why the lookup subtracts
        // one.
        if (GetPictureIndex() > 0)
        {
            return method_60().method_160().method_2().method_3(GetPictureIndex() - 1);
        }
        return null;
    }

    internal PictureBlip GetPictureBlip()
    {
        if (GetPicture() != null)
        {
            return GetPicture().method_10();
        }
        return null;
    }

    internal int GetPictureIndex()
    {
        return method_62().method_3().method_14(16644, 0);
    }

    internal void SetPictureIndex(int index)
    {
        // The same index is written under two property ids, 16644 and 267. GetPictureIndex and
        // set_FileLabel use only 16644.
        method_62().method_3().method_10(16644, SeverityLevel.Code0, index);
        method_62().method_3().method_10(267, SeverityLevel.Code0, index);
    }

    public byte[] GetPictureBytes()
    {
        OlePicture picture = GetPicture();
        if (picture == null)
        {
            return null;
        }
        return picture.method_1();
    }

    public byte[] get_Data()
    {
        if (data == null)
        {
            // Replacing null with an empty array means this getter never returns null.
            // BuildPackageStream and WriteOle10NativeStream read data.Length, so a null value
            // would fail there.
            data = new byte[0];
        }
        return data;
    }

    public void set_Data(byte[] value)
    {
        data = value;
    }

    public string get_FileLabel()
    {
        // Storage flags must share a bit with 10 for the label to be returned. set_FileLabel
        // writes 14, and 14 & 10 = 10 passes the test.
        if ((GetStorageFlags() & 10) != 0)
        {
            return method_62().method_3().method_13(49413);
        }
        return null;
    }

    public void set_FileLabel(string value)
    {
        method_62().method_3().method_10(49413, SeverityLevel.Code2, value);
        // Marks the label as present so that get_FileLabel returns it.
        SetStorageFlags(14);
        // When a picture index is stored, the picture gets method_14 called on it and the index
        // property is removed, so GetPictureIndex then returns 0.
        if (method_62().method_3().method_9(16644) != null)
        {
            GetPicture().method_14();
            method_62().method_3().method_3(16644);
        }
    }

    internal int GetStorageFlags()
    {
        return method_62().method_3().method_14(262, 0);
    }

    internal void SetStorageFlags(int value)
    {
        method_62().method_3().method_10(262, SeverityLevel.Code0, value);
    }

    /// <summary>
    /// Tells whether fileName ends in one of 13 extensions of the newer Office file formats. The
    /// test is case-sensitive, so ".DOCX" does not match.
    /// </summary>
    internal bool HasOfficeExtension()
    {
        if (fileName != null && fileName != "")
        {
            string extension = Path.GetExtension(fileName);
            // The hash only selects a case; the string comparison that follows confirms the match,
            // so a hash collision cannot give a wrong true.
            uint hash = NameHasher.smethod_0(extension);

            switch (hash)
            {
                case 1616086803u:
                    if (extension == ".docx")
                    {
                        return true;
                    }
                    break;
                case 1719562636u:
                    if (extension == ".dotx")
                    {
                        return true;
                    }
                    break;
                case 284567498u:
                    if (extension == ".xltm")
                    {
                        return true;
                    }
                    break;
                case 285406141u:
                    if (extension == ".xlsm")
                    {
                        return true;
                    }
                    break;
                case 502676545u:
                    if (extension == ".xltx")
                    {
                        return true;
                    }
                    break;
                case 1932458402u:
                    if (extension == ".sldx")
                    {
                        return true;
                    }
                    break;
                case 1932828157u:
                    if (extension == ".pptx")
                    {
                        return true;
                    }
                    break;
                case 1937671683u:
                    if (extension == ".dotm")
                    {
                        return true;
                    }
                    break;
                case 1934861564u:
                    if (extension == ".docm")
                    {
                        return true;
                    }
                    break;
                case 138877352u:
                    if (extension == ".potx")
                    {
                        return true;
                    }
                    break;
                case 2117381966u:
                    if (extension == ".pptm")
                    {
                        return true;
                    }
                    break;
                case 4249290839u:
                    if (extension == ".potm")
                    {
                        return true;
                    }
                    break;
                case 469959950u:
                    if (extension == ".xlsx")
                    {
                        return true;
                    }
                    break;
            }

        }

        return false;
    }

    internal byte[] BuildOleContainer()
    {
        if (get_Data() == null)
        {
            set_Data(new byte[0]);
        }
        // Objects whose file has an Office extension, and objects whose kind converts to zero,
        // keep their bytes as they are. Only the other objects get wrapped.
        if (!HasOfficeExtension() && get_ObjectKind() != 0)
        {
            // Package objects are wrapped as a compound file with this classId, holding one
            // Ole10Native stream built by BuildPackageStream.
            if (isOle10Native)
            {
                CompoundFile container = new CompoundFile(classId);
                MemoryStream packageStream = new MemoryStream(BuildPackageStream());
                container.method_13().method_0("\u0001Ole10Native", packageStream);
                MemoryStream output = new MemoryStream();
                container.method_3(output);
                return output.ToArray();
            }
            // If smethod_16 accepts the bytes they are returned unchanged. LoadFromOleBytes uses
            // the same test before it parses bytes as a compound file.
            if (StringHelper.smethod_16(data))
            {
                return data;
            }
            // Other payloads go back under a CONTENTS stream, which mirrors the CONTENTS branch of
            // LoadFromOleBytes.
            CompoundFile contentsFile = new CompoundFile(classId);
            MemoryStream contentsStream = new MemoryStream(data);
            contentsFile.method_13().method_0("CONTENTS", contentsStream);
            MemoryStream result = new MemoryStream();
            contentsFile.method_3(result);
            return result.ToArray();
        }
        return data;
    }

    internal void LoadFromOleBytes(byte[] bytes)
    {
        // Bytes that fail smethod_16 are stored as they are, and no kind or classId is derived
        // from them.
        if (StringHelper.smethod_16(bytes))
        {
            MemoryStream input = new MemoryStream(bytes);
            CompoundFile compoundFile = new CompoundFile(input);
            OleStorageEntry root = compoundFile.method_13();
            // The root storage's class id is kept, so BuildOleContainer can write the same id back
            // when it wraps the payload again.
            classId = root.method_6();
            isLinked = false;
            // A package root only takes the Ole10Native stream, which sets data and fileName.
            // objectKind is not changed on this path.
            if (StringHelper.smethod_18(root))
            {
                MemoryStream nativeStream = root.method_2("\u0001Ole10Native");
                isOle10Native = true;
                ParseOle10NativeStream(nativeStream);
                return;
            }
            // Here the kind is taken from whichever top-level stream is present, checked in the
            // order Workbook, PowerPoint Document, WordDocument, Equation Native. The first match
            // wins, and if none matches the kind is not changed.
            if (StringHelper.smethod_17(root))
            {
                if (root.method_2("Workbook") != null)
                {
                    SetObjectKindInternal(EmbeddedKind.const_0);
                }
                else if (root.method_2("PowerPoint Document") != null)
                {
                    SetObjectKindInternal(EmbeddedKind.const_2);
                }
                else if (root.method_2("WordDocument") != null)
                {
                    SetObjectKindInternal(EmbeddedKind.const_1);
                    root.Remove("\u0001Ole");
                }
                else if (root.method_2("Equation Native") != null)
                {
                    SetObjectKindInternal(EmbeddedKind.const_4);
                }
                data = bytes;
            }
            else
            {
                // In this branch only the CONTENTS stream is kept. BuildOleContainer wraps it
                // again under the same stream name. Without that stream the whole file is kept.
                MemoryStream contentsStream = root.method_2("CONTENTS");
                data = contentsStream != null ? contentsStream.ToArray() : bytes;
            }
        }
        else
        {
            data = bytes;
        }
    }

    /// <summary>
    /// Decides from the whole flags byte. 0, 1, 5, 8 and 9 are accepted. 3 (enabled plus linked) is
    /// accepted only for class "Equation". Any other value, hidden bit 16 included, is rejected.
    /// </summary>
    internal bool IsEmbeddable()
    {
        switch (flags)
        {
            case 0:
            case 1:
            case 5:
            case 8:
            case 9:
                return true;
            case 3:
                return className != null && className == "Equation";
            default:
                return false;
        }
    }

    /// <summary>
    /// Builds an Ole10Native stream body: a 4-byte size, type 2, a null-terminated label, a
    /// null-terminated path, four bytes with 3 at the third, the path length plus one, the path
    /// again, the data length and the data. ParseOle10NativeStream reads this same layout.
    /// </summary>
    internal byte[] BuildPackageStream()
    {

        if (fileName != null && !("" == fileName))
        {
            string path = fileName;
            int separatorIndex = path.LastIndexOf('\\');
            // The label is the part after the last backslash. A path with no backslash gives
            // LastIndexOf -1, so the whole path is used.
            string label = path.Substring(separatorIndex + 1);
            byte[] labelBytes = Encoding.Default.GetBytes(label);
            byte[] pathBytes = Encoding.Default.GetBytes(fileName);

            // Example: "C:\a\b.txt" with 3 data bytes gives label 5 bytes and path 10 bytes, so
            // size = 20 + 5 + 19 + 3 = 47 and the buffer holds 51 bytes. The data ends at offset
            // 48 and the bytes after it stay zero.
            int size = pathBytes.Length * 2 + labelBytes.Length + 19 + data.Length;
            byte[] buffer = new byte[size + 4];
            Array.Copy(BitConverter.GetBytes(size), 0, buffer, 0, 4);
            int offset = 4;
            buffer[offset] = 2;
            // Offsets 4 and 5 hold the 16-bit type value 2, so the label starts at 6.
            offset = 6;
            Array.Copy(labelBytes, 0, buffer, 6, labelBytes.Length);
            // The + 1 skips one byte, which is already zero in the new array and acts as the
            // string terminator. The same holds for each + 1 after a string below.
            offset += labelBytes.Length + 1;
            Array.Copy(pathBytes, 0, buffer, offset, pathBytes.Length);
            offset += pathBytes.Length + 1;
            buffer[offset + 2] = 3;
            offset += 4;
            Array.Copy(BitConverter.GetBytes(pathBytes.Length + 1), 0, buffer, offset, 4);
            offset += 4;
            Array.Copy(pathBytes, 0, buffer, offset, pathBytes.Length);
            offset += pathBytes.Length + 1;
            Array.Copy(BitConverter.GetBytes(data.Length), 0, buffer, offset, 4);
            offset += 4;
            Array.Copy(data, 0, buffer, offset, data.Length);
            return buffer;
        }
        // Without a file name the stream is just a 4-byte length followed by the data, which is
        // the non-type-2 form ParseOle10NativeStream accepts.
        if (data != null && data.Length != 0)
        {
            int length = data.Length;
            byte[] result = new byte[length + 4];
            Array.Copy(BitConverter.GetBytes(length), 0, result, 0, 4);
            Array.Copy(data, 0, result, 4, data.Length);
            return result;
        }
        return new byte[0];
    }

    internal void ParseOle10NativeStream(MemoryStream nativeStream)
    {
        byte[] bytes = nativeStream.ToArray();
        if (bytes.Length == 0)
        {
            return;
        }
        int totalSize = BitConverter.ToInt32(bytes, 0);
        // A 16-bit value of 2 at offset 4 marks the full package layout. Any other value means the
        // first int is a length of raw data that directly follows it.
        if (BitConverter.ToInt16(bytes, 4) != 2)
        {
            int length = totalSize;
            // The length must fit in the bytes after the 4-byte prefix. For example, a 10-byte
            // stream allows at most 6.
            if (length < 0 || length > bytes.Length - 4)
            {
                throw new InvalidDataException("Invalid Ole10Native stream length.");
            }
            byte[] rawData = new byte[length];
            Array.Copy(bytes, 4, rawData, 0, length);
            data = rawData;
            return;
        }
        int offset = 6;
        // The first string is the label and is discarded. fileName is taken from the path that
        // follows it.
        ReadNullTerminatedString(bytes, ref offset);
        fileName = ReadNullTerminatedString(bytes, ref offset);
        // Skips the four marker bytes and the 4-byte length that comes before the second copy of
        // the path. That copy is then skipped by scanning for its terminator.
        offset += 8;
        SkipNullTerminatedString(bytes, ref offset);
        int dataLength = BitConverter.ToInt32(bytes, offset);
        offset += 4;
        // Checks the declared data length against the bytes left after the length field before
        // copying. With the 51-byte example from BuildPackageStream, offset is 45 here and a
        // length of 3 fits.
        if (dataLength < 0 || dataLength > bytes.Length - offset)
        {
            throw new InvalidDataException("Invalid Ole10Native data length.");
        }
        byte[] content = new byte[dataLength];
        Array.Copy(bytes, offset, content, 0, dataLength);
        data = content;
    }

    /// <summary>
    /// Reads bytes up to and including the zero terminator and leaves offset just past it. The
    /// terminator itself is not part of the returned text.
    /// </summary>
    internal static string ReadNullTerminatedString(byte[] bytes, ref int offset)
    {
        int start = offset;
        bool hasExtendedChars = false;
        do
        {
            if (bytes[offset] > 127)
            {
                hasExtendedChars = true;
            }
        }
        while (bytes[offset++] != 0);
        // The result is decoded with Encoding.Default when any byte is above 127, and as ASCII
        // otherwise.
        if (hasExtendedChars)
        {
            return Encoding.Default.GetString(bytes, start, offset - start - 1);
        }
        return Encoding.ASCII.GetString(bytes, start, offset - start - 1);
    }

    /// <summary>
    /// Moves offset to just past the next zero byte without decoding anything.
    /// </summary>
    internal static void SkipNullTerminatedString(byte[] bytes, ref int offset)
    {
        int index;
        do
        {
            index = offset++;
        }
        while (bytes[index] != 0);
    }

    internal bool get_IsOle10Native()
    {
        return this.isOle10Native;
    }

    internal void set_IsOle10Native(bool value)
    {
        this.isOle10Native = true;
    }

    public void InitializeFromFile(string path)
    {
        fileName = path;
        isOle10Native = true;
        // The same class id that GetClassIdForKind returns for const_10.
        classId = new Guid("0003000c-0000-0000-c000-000000000046");
        className = "Package";
    }

    public string get_ClassName()
    {
        // A missing class name reads as "Document". The field itself stays null.
        if (className == null)
        {
            return "Document";
        }
        return className;
    }

    public void set_ClassName(string value)
    {
        className = value;
    }

    /// <summary>
    /// Resolves const_10 lazily. It becomes const_3 when classId equals the const_3 id or className
    /// is "Acrobat Document", and the result is cached in objectKind.
    /// </summary>
    public EmbeddedKind get_ObjectKind()
    {
        if (objectKind == EmbeddedKind.const_10)
        {
            Guid guid = get_ClassId();
            if (guid.Equals(GetClassIdForKind(EmbeddedKind.const_3)))
            {
                objectKind = EmbeddedKind.const_3;
                return objectKind;
            }
        }
        if (objectKind == EmbeddedKind.const_10 && className != null && className != "" && className == "Acrobat Document")
        {
            objectKind = EmbeddedKind.const_3;
        }
        return objectKind;
    }

    public void set_ObjectKind(EmbeddedKind kind)
    {
        // classId is reset from GetClassIdForKind only when the kind changes, and className is set
        // only for const_0 to const_3. Other kinds keep the previous class name.
        if (kind != objectKind)
        {
            classId = GetClassIdForKind(kind);
            switch (kind)
            {
                case EmbeddedKind.const_0:
                    className = "Worksheet";
                    break;
                case EmbeddedKind.const_1:
                    className = "Document";
                    break;
                case EmbeddedKind.const_2:
                    className = "Presentation";
                    break;
                case EmbeddedKind.const_3:
                    className = "Acrobat Document";
                    break;
            }
            objectKind = kind;
        }
    }

    internal void SetObjectKindInternal(EmbeddedKind kind)
    {
        objectKind = kind;
    }

    /// <summary>
    /// Only const_10 and const_3 have a fixed class id here. Any other kind gets default(Guid).
    /// </summary>
    internal static Guid GetClassIdForKind(EmbeddedKind kind)
    {
        switch (kind)
        {
            case EmbeddedKind.const_10:
                return new Guid("0003000c-0000-0000-c000-000000000046");
            case EmbeddedKind.const_3:
                return new Guid("b801ca65-a1fc-11d0-85ad-444553540000");
            default:
                return default(Guid);
        }
    }

    public string get_FileName()
    {
        return fileName;
    }

    public void SetSourcePath(string path)
    {
        // Only objects whose stored kind is still const_10 are turned into packages or sound
        // objects here. The check reads the field, not get_ObjectKind, so no lazy resolution takes
        // place.
        if (objectKind != EmbeddedKind.const_10)
        {
            return;
        }
        // The extension compare is case-insensitive through ToLower. A .wav path sets flags to 9
        // (enabled plus placeholder) and does not store the path in fileName.
        if (Path.GetExtension(path).ToLower() == ".wav")
        {
            isOle10Native = true;
            className = "Sound Recorder Document";
            flags = 9;
            classId = new Guid("0003000d-0000-0000-c000-000000000046");
        }
        else
        {
            fileName = path;
            isOle10Native = true;
            className = "Package";
        }
    }

    internal void ApplyOfficeClassId(string path, bool applyClassId, bool option)
    {
        // fileName is stored even when applyClassId is false. The class id and kind change only
        // for the 13 extensions that HasOfficeExtension also accepts.
        fileName = path;
        if (applyClassId && fileName != null && fileName != "")
        {
            string extension = Path.GetExtension(fileName);
            uint hash = NameHasher.smethod_0(extension);
            // Extensions map to three groups: .docx, .dotx, .docm and .dotm give const_8; .xlsx,
            // .xlsm, .xltx and .xltm give const_6; .pptx, .pptm, .potx, .potm and .sldx give
            // const_9. As in HasOfficeExtension, the string check confirms each hash case.
            switch (hash)
            {
                case 1616086803u:
                    {
                        if (extension == ".docx")
                        {
                            set_ClassId(new Guid("f4754c9b-64f5-4b40-8af4-679732ac0607"));
                            objectKind = EmbeddedKind.const_8;
                            return;
                        }
                        break;
                    }
                case 1719562636u:
                    {
                        if (extension == ".dotx")
                        {
                            set_ClassId(new Guid("f4754c9b-64f5-4b40-8af4-679732ac0607"));
                            objectKind = EmbeddedKind.const_8;
                            return;
                        }
                        break;
                    }
                case 284567498u:
                    {
                        if (extension == ".xltm")
                        {
                            set_ClassId(new Guid("00020830-0000-0000-c000-000000000046"));
                            objectKind = EmbeddedKind.const_6;
                            return;
                        }
                        break;
                    }
                case 285406141u:
                    {
                        if (extension == ".xlsm")
                        {
                            set_ClassId(new Guid("00020830-0000-0000-c000-000000000046"));
                            objectKind = EmbeddedKind.const_6;
                            return;
                        }
                        break;
                    }
                case 502676545u:
                    {
                        if (extension == ".xltx")
                        {
                            set_ClassId(new Guid("00020830-0000-0000-c000-000000000046"));
                            objectKind = EmbeddedKind.const_6;
                            return;
                        }
                        break;
                    }
                case 469959950u:
                    {
                        if (extension == ".xlsx")
                        {
                            set_ClassId(new Guid("00020830-0000-0000-c000-000000000046"));
                            objectKind = EmbeddedKind.const_6;
                            return;
                        }
                        break;
                    }
                case 1932458402u:
                    {
                        if (extension == ".sldx")
                        {
                            set_ClassId(new Guid("cf4f55f4-8f87-4d47-80bb-5808164bb3f8"));
                            objectKind = EmbeddedKind.const_9;
                            return;
                        }
                        break;
                    }
                case 1932828157u:
                    {
                        if (extension == ".pptx")
                        {
                            set_ClassId(new Guid("cf4f55f4-8f87-4d47-80bb-5808164bb3f8"));
                            objectKind = EmbeddedKind.const_9;
                            return;
                        }
                        break;
                    }
                case 1937671683u:
                    {
                        if (extension == ".dotm")
                        {
                            set_ClassId(new Guid("f4754c9b-64f5-4b40-8af4-679732ac0607"));
                            objectKind = EmbeddedKind.const_8;
                            return;
                        }
                        break;
                    }
                case 1934861564u:
                    {
                        if (extension == ".docm")
                        {
                            set_ClassId(new Guid("f4754c9b-64f5-4b40-8af4-679732ac0607"));
                            objectKind = EmbeddedKind.const_8;
                            return;
                        }
                        break;
                    }
                case 138877352u:
                    {
                        if (extension == ".potx")
                        {
                            set_ClassId(new Guid("cf4f55f4-8f87-4d47-80bb-5808164bb3f8"));
                            objectKind = EmbeddedKind.const_9;
                            return;
                        }
                        break;
                    }
                case 2117381966u:
                    {
                        if (extension == ".pptm")
                        {
                            set_ClassId(new Guid("cf4f55f4-8f87-4d47-80bb-5808164bb3f8"));
                            objectKind = EmbeddedKind.const_9;
                            return;
                        }
                        break;
                    }
                case 4249290839u:
                    {
                        if (extension == ".potm")
                        {
                            set_ClassId(new Guid("cf4f55f4-8f87-4d47-80bb-5808164bb3f8"));
                            objectKind = EmbeddedKind.const_9;
                            return;
                        }
                        break;
                    }
            }

        }
    }

    internal int get_LinkIndex()
    {
        // The search runs only for linked objects (flags bit 2) whose index is still -1. A found
        // index is cached in LinkIndex.
        if (get_IsLinkedObject() && LinkIndex == -1)
        {
            // Searches books of kind const_4 for a formula record whose method_4 equals this
            // objectId. The position of the first such book becomes the link index.
            CellCollection books = method_56().method_87().method_88();
            for (int i = 0; i < books.Count; i++)
            {
                Cell3 book = books.method_0(i);
                if (book.method_0() == CellKind2.const_4)
                {
                    ArrayList formulas = book.method_2();
                    if (formulas != null && formulas.Count >= 1)
                    {
                        for (int j = 0; j < formulas.Count; j++)
                        {
                            if (((CellFormula3)formulas[j]).method_4() == objectId)
                            {
                                LinkIndex = i;
                                return LinkIndex;
                            }
                        }
                    }
                }
            }
        }
        return LinkIndex;
    }

    internal void set_LinkIndex(int value)
    {
        LinkIndex = value;
    }

    internal string GetSheetReference()
    {
        if (get_IsLinkedObject())
        {
            int index = get_LinkIndex();
            if (index == -1)
            {
                return null;
            }
            Workbook3 workbook = method_56().method_87();
            workbook.method_88();
            // The index is shifted up by one once it falls below method_52(). LinkIndex itself is
            // not changed, so every call gives the same result.
            index += ((workbook.method_52() <= index) ? 0 : 1);
            // Example: index 2 and method_52() returning 5 gives 3, so the result is "[3]!''''".
            return "[" + index.ToString() + "]!''''";
        }
        return null;
    }

    internal void ParseLinkReference(string reference)
    {
        isLinked = true;
        // Expects text such as "[2]...": the characters between position 1 and the first "]" are
        // read as a book index. Without a "]", or when smethod_23 rejects that text, the whole
        // reference is kept as fileName.
        int closeIndex = reference.IndexOf("]");
        if (closeIndex == -1)
        {
            fileName = reference;
            return;
        }
        string indexText = reference.Substring(1, closeIndex - 1);
        if (!StringHelper.smethod_23(indexText))
        {
            fileName = reference;
            return;
        }
        // 3 is enabled plus linked, so IsEmbeddable then accepts the object only when its class
        // name is "Equation".
        flags = 3;
        int bookIndex = int.Parse(indexText);
        Workbook3 workbook = class2157_0.method_87();
        Cell3 book = workbook.method_88().method_0(bookIndex);
        fileName = book.method_29();
        LinkIndex = bookIndex;
        // For books of kind const_4, an empty stream named "LNK" plus the formatted objectId is
        // added to the workbook's compound file, which is created first if needed. The book's
        // formula record is then tied to this objectId.
        if (book.method_0() == CellKind2.const_4)
        {
            if (workbook.method_16() == null)
            {
                workbook.method_17(new CompoundFile(Workbook3.guid_0));
            }
            var memoryStream = new MemoryStream();
            string key = "LNK" + IndexFormatter.smethod_36(this.objectId);
            workbook.method_16().method_13().method_0(key, memoryStream);
            // With no formula records, a new one is created with this objectId, value 86 and a
            // fixed three-byte body. Otherwise only the first record is reused, with bit 16 ORed
            // into its method_15 value.
            if (book.method_2().Count == 0)
            {
                CellFormula3 formula = new CellFormula3(book);
                book.method_2().Add(formula);
                formula.method_5(objectId);
                formula.method_16(86);
                formula.method_11(new byte[]
                {
                    1,
                    0,
                    39
                });
                return;
            }
            CellFormula3 existing = (CellFormula3)book.method_2()[0];
            existing.method_5(objectId);
            existing.method_16((ushort)((uint)existing.method_15() | 16u));
        }
    }

    internal byte[] BuildLinkBytes()
    {
        // Builds a 15-byte record: byte 0 is 7, byte 4 is 89, bytes 5-6 hold the sheet reference
        // from method_45().method_9 and bytes 7-8 hold the 1-based formula number. ApplyLinkBytes
        // reads back bytes 5 to 8.
        byte[] buffer = new byte[15];
        buffer[0] = 7;
        buffer[4] = 89;
        Workbook3 workbook = method_56().method_87();
        ArrayList formulas = workbook.method_88().method_0(get_LinkIndex()).method_2();
        int formulaIndex = -1;
        if (formulas != null && formulas.Count >= 1)
        {
            // The loop does not stop at a match, so the last matching record wins. Without a match
            // formulaIndex stays -1 and 0 is written.
            for (int i = 0; i < formulas.Count; i++)
            {
                if (((CellFormula3)formulas[i]).method_4() == objectId)
                {
                    formulaIndex = i;
                }
            }
        }
        Array.Copy(BitConverter.GetBytes(workbook.method_45().method_9(get_LinkIndex(), 65534, 65534)), 0, buffer, 5, 2);
        // Example: a match at position 0 writes 1, and ApplyLinkBytes subtracts one to find the
        // record again.
        Array.Copy(BitConverter.GetBytes(formulaIndex + 1), 0, buffer, 7, 2);
        return buffer;
    }

    internal void ApplyLinkBytes(byte[] bytes)
    {
        byte[] buffer = bytes;
        // Bytes 5-6 are a sheet reference, which method_45().method_15 maps back to a book index,
        // the reverse of method_9 in BuildLinkBytes.
        int sheetReference = (int)BitConverter.ToUInt16(buffer, 5);
        int bookIndex = this.method_60().method_45().method_15(sheetReference);
        Cell3 book = this.method_60().method_88().method_0(bookIndex);
        var formulaNumber = BitConverter.ToUInt16(buffer, 7);
        CellFormula3 formula = (CellFormula3)book.method_2()[(int)formulaNumber - 1];
        // For const_4 books this repeats the setup in ParseLinkReference: it creates the "LNK"
        // stream and ties the formula record to this objectId with bit 16 set.
        if (book.method_0() == CellKind2.const_4)
        {
            Workbook3 workbook = this.method_60();
            if (workbook.method_16() == null)
            {
                workbook.method_17(new CompoundFile(Workbook3.guid_0));
            }
            MemoryStream linkStream = new MemoryStream();
            string key = "LNK" + IndexFormatter.smethod_36(this.objectId);
            workbook.method_16().method_13().method_0(key, linkStream);
            formula.method_5(this.objectId);
            formula.method_16((ushort)((uint)formula.method_15() | 16u));
        }
    }

    internal bool get_HasUpdate()
    {
        return this.hasUpdate;
    }

    internal void set_HasUpdate(bool value)
    {
        this.hasUpdate = value;
    }

    internal int get_ObjectId()
    {
        return this.objectId;
    }

    internal void set_ObjectId(int value)
    {
        this.objectId = value;
    }

    internal int get_Sequence()
    {
        return this.sequence;
    }

    internal void set_Sequence(int value)
    {
        this.sequence = value;
    }

    internal Guid get_ClassId()
    {
        return this.classId;
    }

    internal void set_ClassId(Guid value)
    {
        this.classId = value;
    }

    internal void CopyFrom(EmbeddedOleObject source, CopyContext context)
    {
        // Base state is copied first so that method_60 refers to this object's own workbook for
        // the steps below.
        method_46(source, context);
        bool sameWorkbook = source.method_60() == method_60();
        flags = source.flags;
        classId = source.classId;
        isLinked = source.isLinked;
        className = source.className;
        Workbook3 workbook = method_60();
        // The copy takes a fresh object id instead of the source's. The workbook counter is
        // incremented and the new value is used, so a counter of 7 becomes 8 and objectId is 8.
        int nextId = workbook.method_4();
        workbook.method_5(nextId + 1);
        objectId = method_60().method_4();
        hasUpdate = source.hasUpdate;
        fileName = source.fileName;
        isOle10Native = source.isOle10Native;
        objectKind = source.objectKind;
        // The picture goes through method_4, which is told whether both objects share a workbook.
        // The index it returns is stored under both picture properties.
        SetPictureIndex(method_60().method_160().method_2().method_4(source.GetPicture(), source.GetPictureIndex(), sameWorkbook));
        // data is copied element by element, so later changes to either array do not affect the
        // other. When the source has no data, this object's data is left as it was.
        if (source.data != null)
        {
            data = new byte[source.data.Length];
            Array.Copy(source.data, 0, data, 0, data.Length);
        }
    }

    public ImageFormat get_PreviewFormat()
    {
        OlePicture picture = GetPicture();
        if (picture != null && picture.method_10() != null && picture.method_10().method_8() != null)
        {
            // The format comes from the picture only when both its blip and the blip's method_8
            // are present. In every other case the preview is reported as Bmp.
            return picture.method_0();
        }
        return ImageFormat.Bmp;
    }

    public byte[] get_NativeData()
    {
        return nativeData;
    }

    public void set_NativeData(byte[] value)
    {
        nativeData = value;
    }

    public void SetEmbeddedFile(string filePath, string storageName)
    {
        // Does nothing when either argument is null. Otherwise nativeData is rebuilt with a
        // package storage for the file.
        if (storageName != null && filePath != null)
        {
            ReplaceEmbeddedFile(filePath, storageName);
        }
    }

    public void ReplaceEmbeddedFile(string filePath, string storageName)
    {
        // First makes sure an ObjectPool storage with this entry exists, then writes the package
        // streams into it. The result replaces nativeData.
        byte[] pool = EnsureObjectPoolEntry(storageName);
        nativeData = WritePackageStreams(pool, filePath, storageName);
    }

    private byte[] EnsureObjectPoolEntry(string storageName)
    {
        try
        {
            CompoundFile compoundFile = null;
            OleStorageEntry pool;
            // With existing nativeData, the pool is looked up in the bytes returned by get_Data().
            // With none, a new compound file with an ObjectPool storage is created.
            if (nativeData != null && nativeData.Length != 0)
            {
                compoundFile = new CompoundFile(new MemoryStream(get_Data()));
                pool = compoundFile.method_13().method_4(ObjectPoolName);
            }
            else
            {
                compoundFile = new CompoundFile(Guid.Empty);
                pool = compoundFile.method_13().method_8(ObjectPoolName);
            }
            OleStorageEntry entry = pool.method_8(storageName);
            if (entry != null)
            {
                // The entry is marked with the package class id, the same id InitializeFromFile
                // uses.
                entry.method_7(GetPackageClassId());
            }
            MemoryStream memoryStream = new MemoryStream();
            compoundFile.method_3(memoryStream);
            memoryStream.Flush();
            nativeData = memoryStream.ToArray();
            memoryStream.Close();
        }
        catch (Exception)
        {
        }
        return nativeData;
    }

    private static Guid GetPackageClassId()
    {
        Guid guid = Guid.NewGuid();
        string text = "0003000c-0000-0000-c000-000000000046";
        if (text != null)
        {
            guid = new Guid(text);
        }
        return guid;
    }

    private byte[] WritePackageStreams(byte[] pool, string filePath, string storageName)
    {
        MemoryStream input = new MemoryStream(pool);
        CompoundFile compoundFile = new CompoundFile(input);
        OleStorageEntry storage = compoundFile.method_13().method_4(ObjectPoolName).method_4(storageName);
        WriteOleStream(storage, filePath);
        WriteObjInfoStream(storage);
        WriteCompObjStream(storage);
        WriteOle10NativeStream(storage, filePath);
        MemoryStream memoryStream = new MemoryStream();
        compoundFile.method_3(memoryStream);
        memoryStream.Flush();
        memoryStream.Close();
        input.Close();
        // MemoryStream.ToArray still returns the contents after Close, so the bytes written above
        // are kept.
        return memoryStream.ToArray();
    }

    private void WriteOleStream(OleStorageEntry storage, string filePath)
    {
        MemoryStream memoryStream = storage.method_9(OleStreamName);
        OlePackageInfoWriter writer = new OlePackageInfoWriter(filePath);
        writer.method_0(memoryStream);
        memoryStream.Flush();
    }

    private void WriteObjInfoStream(OleStorageEntry storage)
    {
        MemoryStream memoryStream = storage.method_9(ObjInfoStreamName);
        ObjInfoWriter writer = new ObjInfoWriter();
        writer.method_1(memoryStream);
        memoryStream.Flush();
    }

    private void WriteCompObjStream(OleStorageEntry storage)
    {
        MemoryStream memoryStream = storage.method_9(CompObjStreamName);
        storage.method_9(CompObjStreamName);
        CompObjWriter writer = new CompObjWriter();
        writer.method_2(memoryStream);
        memoryStream.Flush();
    }

    /// <summary>
    /// Writes the same Ole10Native layout as BuildPackageStream, with two differences: the label
    /// comes from Path.GetFileName and both strings are encoded with the GBK code page instead of
    /// Encoding.Default.
    /// </summary>
    private void WriteOle10NativeStream(OleStorageEntry storage, string filePath)
    {
        new ASCIIEncoding();
        string label = Path.GetFileName(filePath);
        byte[] labelBytes = Encoding.GetEncoding("GBK").GetBytes(label);
        byte[] pathBytes = Encoding.GetEncoding("GBK").GetBytes(filePath);
        byte[] header = new byte[]
        {
            2,
            0
        };
        byte[] marker = new byte[]
        {
            0,
            0,
            3,
            0
        };

        // Example: "C:\x\a.txt" (10 bytes, label 5) with 3 data bytes gives 4 + 2 + 6 + 11 + 4 + 4
        // + 11 + 4 + 3 + 2 = 51 bytes. The first field is 47 and the two trailing bytes stay zero.
        int size = 4;
        size += header.Length;
        size += labelBytes.Length + 1;
        size += pathBytes.Length + 1;
        size += marker.Length;
        size += 4;
        size += pathBytes.Length + 1;
        size += 4;
        size += data.Length;
        size += 2;
        // A one-element array serves as a write cursor that WriteInt32 and WriteBytes advance.
        int[] position = new int[1];
        byte[] buffer = new byte[size];
        WriteInt32(buffer, position, size - 4);
        WriteBytes(buffer, position, header);
        WriteBytes(buffer, position, labelBytes);
        // Stepping past one byte leaves the zero of the new buffer in place as the label's
        // terminator. The same is done after each path.
        position[0]++;
        WriteBytes(buffer, position, pathBytes);
        position[0]++;

        WriteBytes(buffer, position, marker);
        WriteInt32(buffer, position, pathBytes.Length + 1);
        WriteBytes(buffer, position, pathBytes);
        position[0]++;
        WriteInt32(buffer, position, data.Length);
        WriteBytes(buffer, position, data);
        MemoryStream memoryStream = storage.method_9(Ole10NativeStreamName);
        memoryStream.Write(buffer, 0, buffer.Length);
        memoryStream.Flush();
    }

    /// <summary>
    /// Writes the value in the machine's byte order from BitConverter and advances the cursor by 4.
    /// </summary>
    private static void WriteInt32(byte[] buffer, int[] position, int value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        WriteBytes(buffer, position, bytes);
    }

    private static void WriteBytes(byte[] buffer, int[] position, byte[] source)
    {
        int length = source.Length;
        byte[] array = source;
        Array target = buffer;

        Buffer.BlockCopy(array, 0, target, position[0], length);
        for (int i = 0; i < buffer.Length; i++)
        {
            buffer[i] = (byte)target.GetValue(i);
        }

        // The cursor moves by the source length, so consecutive calls lay fields end to end.
        position[0] += length;
    }

    public Stream get_Stream()
    {
        if (stream == null)
        {
            stream = ExtractObjectStorage();
        }
        return stream;
    }

    public void set_Stream(Stream value)
    {
        stream = value;
    }

    /// <summary>
    /// Copies this object's storage under ObjectPool into a new compound file as a top-level
    /// storage with the same name. The returned stream is left positioned at its end, and it is
    /// null when nativeData is empty.
    /// </summary>
    private Stream ExtractObjectStorage()
    {
        MemoryStream memoryStream = null;
        if (get_NativeData() != null && get_NativeData().Length != 0)
        {
            CompoundFile source = new CompoundFile(new MemoryStream(get_NativeData()));
            OleStorageEntry storage = source.method_13().method_4(ObjectPoolName).method_4(StorageName.ToString());
            memoryStream = new MemoryStream();
            CompoundFile target = new CompoundFile(Guid.Empty);
            target.method_13().method_1(StorageName.ToString(), storage);
            target.method_3(memoryStream);
            memoryStream.Flush();
        }
        return memoryStream;
    }

    public MemoryStream SaveObjectPool()
    {
        EmbeddedOleObject source = this;
        string storageName = source.StorageName;
        if (source.get_Stream() == null)
        {
            throw new Exception("Null value");
        }
        // The position is reset because ExtractObjectStorage leaves its stream at the end.
        source.get_Stream().Position = 0L;
        CompoundFile input = new CompoundFile(source.get_Stream());
        // Takes the top-level storage named StorageName, as laid out by ExtractObjectStorage, and
        // copies each child stream by key into the root of a new compound file that carries the
        // package class id.
        OleStorageEntry storage = input.method_13().method_4(storageName);
        CompoundFile output = new CompoundFile(GetPackageClassId());
        int i = 0;
        int count = storage.Count;
        while (i < count)
        {
            MemoryStream targetStream = output.method_13().method_9((string)storage.GetKey(i));
            MemoryStream sourceStream = storage.method_2((string)storage.GetKey(i));
            byte[] buffer = new byte[(int)sourceStream.Length];
            sourceStream.Read(buffer, 0, buffer.Length);
            targetStream.Write(buffer, 0, buffer.Length);
            sourceStream.Close();
            sourceStream.Dispose();
            i++;
        }
        MemoryStream result = new MemoryStream();

        output.method_3(result);
        // Rewound so that callers can read the serialized file from the start.
        result.Position = 0L;
        return result;
    }

    /// <summary>
    /// Storage and stream names shared by the ObjectPool writers and readers. The leading control
    /// characters are part of the names.
    /// </summary>
    private static readonly string ObjectPoolName = "ObjectPool";
    private static readonly string OleStreamName = "\u0001Ole";
    private static readonly string ObjInfoStreamName = "\u0003ObjInfo";
    private static readonly string CompObjStreamName = "\u0001CompObj";
    private static readonly string Ole10NativeStreamName = "\u0001Ole10Native";

}

/*
 * Holds the state of an OLE object shape: a one-byte option field whose bits back several boolean
 * properties, plus a link path, program id, class id, storage id and the raw native bytes. Picture
 * properties read and write numbered shape properties through fth().awwm() and find the picture
 * record through a one-based blip index. ObjectData converts between the stored bytes and a
 * compound document; on write it unpacks the document and may call ReadLinkPack, which parses the
 * same length-prefixed layout that CreatePackage builds. LinkIndex, LinkReference and FormulaData
 * tie the object to sheet entries by matching its storage id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;


internal class EmbeddedObject : Cell4
{
    #region Fields
    /// <summary>
    /// Set to true by the LinkReference setter, cleared by the ObjectData setter, and copied by
    /// CopyFrom.
    /// </summary>
    private bool _isBuildIn = false;
    /// <summary>
    /// Native object bytes: rgbOle exposes this array itself, ObjectData wraps it in a compound
    /// document, and CopyFrom gives each copy its own array.
    /// </summary>
    private byte[] _olePic;

    /// <summary>
    /// A non-empty value makes CreatePackage write the link layout and lets IsKnownLinkType test
    /// its extension.
    /// </summary>
    private string _linkPath;

    /// <summary>
    /// When true and IsKnownLinkType is false, ObjectData builds its output from CreatePackage.
    /// </summary>
    private bool _isLinked = false;

    private string _progID;
    /// <summary>
    /// Bit 0 (1) backs IsLinked, bit 1 (2) AutoLoad, bit 3 (8) UpdateOnChange and bit 4 (0x10)
    /// AsIcon, so the default of 1 starts the object as linked.
    /// </summary>
    private byte _optionFlag = 1;

    /// <summary>
    /// Unknown means the type is not settled yet; the OleType getter resolves it lazily from the
    /// class id or program id.
    /// </summary>
    private LinkState _oleType = LinkState.Unknown;
    /// <summary>
    /// Cached position of the matching sheet entry; -1 means none was found.
    /// </summary>
    internal int index = -1;
    private Guid _clsid = Guid.Empty;

    private bool _needRefresh;
    /// <summary>
    /// Key compared with each item's axti() in LinkIndex and FormulaData, and part of the stream
    /// name created in LinkReference and FormulaData.
    /// </summary>
    private int _storageId;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EmbeddedObject"/> class.
    /// </summary>
    /// <param name="collection">The shape collection.</param>
    internal EmbeddedObject(ShapeCollection collection)
        : base(collection, ObjectKind.OleObject, collection)
    {
        _isBuildIn = false;
        _clsid = Guid.Empty;
    }

    #endregion

    #region Attributes
    internal bool IsBuildIn
    {
        get
        {
            return _isBuildIn;
        }
        set
        {
            _isBuildIn = value;
        }
    }

    /// <summary>
    /// Writing this replaces all bits at once, which can change IsLinked, AutoLoad, UpdateOnChange
    /// and AsIcon together.
    /// </summary>
    internal byte OptionFlag
    {
        get { return _optionFlag; }
        set { _optionFlag = value; }
    }

    /// <summary>
    /// The setter changes only bit 0; for example, a flag of 9 set to false becomes 8, so
    /// UpdateOnChange stays on.
    /// </summary>
    public bool IsLinked
    {
        get
        {
            return (_optionFlag & 1) == 1;
        }
        set
        {
            if (value)
                _optionFlag |= 1;
            else
                _optionFlag = (byte)(_optionFlag & 0xFE);
        }
    }

    /// <summary>
    /// Read-only here; bit 1 is set through InitIsLinked or by assigning a whole flag value such as
    /// 3.
    /// </summary>
    public bool AutoLoad
    {
        get
        {
            return (_optionFlag & 2) == 2;
        }
    }

    /// <summary>
    /// ORs the value into bit 1 (value 2), the bit AutoLoad reads; passing false leaves the flag
    /// unchanged, so this can set the bit but never clear it.
    /// </summary>
    internal void InitIsLinked(bool value)
    {
        _optionFlag |= (byte)((value ? 1 : 0) << 1);
    }

    /// <summary>
    /// Bit 3; clearing masks with 0xF7, so a flag of 9 becomes 1 and IsLinked is kept.
    /// </summary>
    public bool UpdateOnChange
    {
        get
        {
            return (_optionFlag & 8) != 0;
        }
        set
        {
            if (value)
                _optionFlag |= 8;
            else
                _optionFlag = (byte)(_optionFlag & 0xF7);
        }
    }

    internal bool AsIcon
    {
        get
        {
            return (_optionFlag & 0x10) != 0;
        }
    }

    /// <summary>
    /// Picture entry referenced by the blip index.
    /// </summary>
    internal RecordEntry PictureEntry
    {
        get
        {
            // The blip index is one-based, so 0 means no picture and index 3 reads entry 2.
            if (BlipIndex > 0)
                return ftf().tee().aqlc().aolv(BlipIndex - 1);
            return null;
        }
    }

    internal PictureData Picture
    {
        get
        {
            // Null whenever there is no picture entry.
            if (PictureEntry != null)
                return PictureEntry.aqlw();
            return null;
        }
    }

    internal int BlipIndex
    {
        get
        {
            // Property 16644 read with a default of 0, which PictureEntry treats as no picture.
            return fth().awwm().banb((ushort)16644, 0);
        }
        set
        {
            // The same value goes under both 16644 and 267 so the two properties stay equal.
            fth().awwm().bamx((ushort)16644, PropertyKind2.Simple, value);
            fth().awwm().bamx((ushort)267, PropertyKind2.Simple, value);
        }
    }

    /// <summary>
    /// Picture bytes of the object
    /// </summary>
    public byte[] OlePicture
    {
        get
        {
            // Null when no picture entry exists; otherwise the entry's bytes.
            RecordEntry entry = PictureEntry;
            if (entry == null)
                return null;

            return entry.aqlq();
        }
    }

    /// <summary>
    /// OLE data
    /// </summary>
    public byte[] rgbOle
    {
        get
        {
            return _olePic;
        }
        set
        {
            _olePic = value;
        }
    }

    public string LinkedImagePath
    {
        get
        {
            // The mask 10 tests bits 1 and 3, so the path is returned only when either is set.
            if ((PictureFlags & 10) != 0)
            {
                return fth().awwm().bamz((ushort)49413);
            }
            return null;
        }
        set
        {
            // Writing the path and then setting PictureFlags to 14 (bits 1, 2 and 3) makes the
            // getter return it, since 14 & 10 is 10.
            fth().awwm().bamx((ushort)49413, PropertyKind2.Complex, value);
            PictureFlags = 14;
            // When a blip property is present, the entry is told via aqlz and property 16644 is
            // removed, so BlipIndex then reads 0.
            if (fth().awwm().bamw((ushort)16644) != null)
            {
                PictureEntry.aqlz();
                fth().awwm().bamy((ushort)16644);
            }
        }
    }

    internal int PictureFlags
    {
        get
        {
            // Property 262 with a default of 0, which LinkedImagePath's mask reads as no linked
            // path.
            return fth().awwm().banb((ushort)262, 0);
        }
        set
        {
            fth().awwm().bamx((ushort)262, PropertyKind2.Simple, value);
        }
    }

    internal bool IsKnownLinkType
    {
        get
        {
            // Null or empty paths can never match, so the lookup is skipped.
            if (_linkPath == null || _linkPath == "")
                return false;

            string extension = System.IO.Path.GetExtension(_linkPath);
            if (extension == null)
                return false;

            // The 13-entry table is built once and cached in a static shared by all instances; the
            // dictionary's default comparer matches extensions case-sensitively, including the
            // leading dot.
            if (LookupTables.bcne == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(13);
                table.Add(RecordTableEnumerator.b("", 17), 0);
                table.Add(RecordTableEnumerator.b("", 17), 1);
                table.Add(RecordTableEnumerator.b("", 17), 2);
                table.Add(RecordTableEnumerator.b("", 17), 3);
                table.Add(RecordTableEnumerator.b("", 17), 4);
                table.Add(RecordTableEnumerator.b("", 17), 5);
                table.Add(RecordTableEnumerator.b("", 17), 6);
                table.Add(RecordTableEnumerator.b("", 17), 7);
                table.Add(RecordTableEnumerator.b("", 17), 8);
                table.Add(RecordTableEnumerator.b("", 17), 9);
                table.Add(RecordTableEnumerator.b("", 17), 10);
                table.Add(RecordTableEnumerator.b("", 17), 11);
                table.Add(RecordTableEnumerator.b("", 17), 12);
                LookupTables.bcne = table;
            }

            int kind;
            // Only membership matters; the mapped number is discarded.
            return LookupTables.bcne.TryGetValue(extension, out kind);
        }
    }

    internal bool IsFileLinked
    {
        get
        {
            return _isLinked;
        }
        set
        {
            _isLinked = true;
        }
    }

    public string ProgID
    {
        get
        {
            // The getter never returns null; an unset id falls back to a fixed table string.
            if (_progID == null)
                return RecordTableEnumerator.b("", 6);
            return _progID;
        }
        set
        {
            _progID = value;
        }
    }

    public LinkState OleType
    {
        get
        {
            // Detection runs only while the type is Unknown; the first match is cached, so later
            // changes to Clsid or ProgID do not reclassify the object.
            if (_oleType == LinkState.Unknown)
            {
                Guid clsid = Clsid;
                if (clsid.Equals(GetClassId(LinkState.Package)))
                {
                    _oleType = LinkState.Package;
                    return _oleType;
                }
            }
            // Second test: a program id equal to a fixed string also counts as a package.
            if (_oleType == LinkState.Unknown && _progID != null && _progID != "" && _progID == RecordTableEnumerator.b("", 7))
            {
                _oleType = LinkState.Package;
            }
            return _oleType;
        }
        set
        {
            // Assigning the current type does nothing, so the class id and program id keep their
            // values.
            if (value == _oleType)
                return;

            // GetClassId returns Guid.Empty for every type except Package and Unknown.
            _clsid = GetClassId(value);
            // Only these four types set a program id; any other type keeps the previous one.
            switch (value)
            {
                case LinkState.Document:
                    _progID = RecordTableEnumerator.b("", 19);
                    break;
                case LinkState.Workbook:
                    _progID = RecordTableEnumerator.b("", 19);
                    break;
                case LinkState.Presentation:
                    _progID = RecordTableEnumerator.b("", 19);
                    break;
                case LinkState.Package:
                    _progID = RecordTableEnumerator.b("", 19);
                    break;
            }
            _oleType = value;
        }
    }

    public string Path
    {
        get
        {
            return _linkPath;
        }
        set
        {
            // Once the type is known, the assignment is ignored; a null value makes ToLower throw
            // because GetExtension returns null.
            if (_oleType != LinkState.Unknown)
                return;

            string extension = System.IO.Path.GetExtension(value).ToLower();
            // The extension is lowercased before comparison, unlike IsKnownLinkType.
            if (extension == RecordTableEnumerator.b("", 11))
            {
                _isLinked = true;
                _progID = RecordTableEnumerator.b("", 11);
                // 9 sets bits 0 and 3 (IsLinked and UpdateOnChange); in this branch _linkPath is
                // left unchanged.
                _optionFlag = 9;
                _clsid = new Guid(RecordTableEnumerator.b("", 11));
                return;
            }
            _linkPath = value;
            _isLinked = true;
            _progID = RecordTableEnumerator.b("", 11);
        }
    }

    internal int LinkIndex
    {
        get
        {
            // With AutoLoad clear, the cached value is returned without searching, so it stays -1
            // unless assigned.
            if (!AutoLoad)
                return index;
            if (index != -1)
                return index;

            // Scans entries in order and caches the first OleLink entry that holds an item whose
            // axti() equals this storage id.
            SheetContext3 context = ftd().vxu();
            RecordCollection3 entries = context.tdb();
            for (int i = 0; i < entries.Count; i++)
            {
                SheetEntry entry = entries.ajxj(i);
                if (entry.aoig() != CellKind5.OleLink)
                    continue;

                ArrayList items = entry.aoii();
                if (items == null || items.Count < 1)
                    continue;

                for (int j = 0; j < items.Count; j++)
                {
                    if (((CellFormat6)items[j]).axti() == _storageId)
                    {
                        index = i;
                        return index;
                    }
                }
            }
            // Reaching here means no match, so index is still -1.
            return index;
        }
        set
        {
            index = value;
        }
    }

    internal string LinkReference
    {
        get
        {
            // Null unless AutoLoad is set and a matching entry exists.
            if (!AutoLoad)
                return null;

            int linkIndex = LinkIndex;
            if (linkIndex == -1)
                return null;

            SheetContext3 context = ftd().vxu();
            context.tdb();
            // The number is raised by one when context.tcm() exceeds the link index, and the
            // raised value is stored back into index before formatting.
            index = index + (context.tcm() > linkIndex ? 1 : 0);
            return string.Concat(RecordTableEnumerator.b("", 2), index, RecordTableEnumerator.b("", 2));
        }
        set
        {
            _isBuildIn = true;
            // Without the separator, the whole value is taken as the link path.
            int separator = value.IndexOf(RecordTableEnumerator.b("", 1));
            if (separator == -1)
            {
                _linkPath = value;
                return;
            }

            // Characters from position 1 up to the separator form the number, so the first
            // character is skipped; a separator at position 0 makes Substring throw.
            string number = value.Substring(1, separator - 1);
            if (!TextHelper2.bbis(number))
            {
                _linkPath = value;
                return;
            }

            // 3 sets bits 0 and 1, so both IsLinked and AutoLoad read true.
            _optionFlag = 3;
            int linkIndex = int.Parse(number);
            SheetContext3 context = fqt.vxu();
            SheetEntry entry = context.tdb().ajxj(linkIndex);
            _linkPath = entry.aoim();
            index = linkIndex;

            if (entry.aoig() != CellKind5.OleLink)
                return;

            // Creates the compound document on first use so the named stream can be added.
            if (context.tbl() == null)
                context.tbd(new CompoundDocument(SheetContext3.szk));

            MemoryStream stream = new MemoryStream();
            // The stream name is a fixed prefix plus the formatted storage id; the stream itself
            // starts empty.
            string name = RecordTableEnumerator.b("", 1) + NumberFormatter.auai(_storageId);
            context.tbl().RootStorage.wiw(name, stream);

            // An entry with no items gets a new item holding this storage id, the value 86 and a
            // 3-byte payload of 1, 0, 39.
            if (entry.aoii().Count == 0)
            {
                CellFormat6 item = new CellFormat6(entry);
                entry.aoii().Add(item);
                item.axtg(_storageId);
                item.axtg((ushort)86);
                byte[] data = new byte[3];
                data[0] = 1;
                data[2] = 39;
                item.axtk(data);
                return;
            }

            // Otherwise the first item takes this storage id and gets bit 16 ORed into its axtm()
            // value.
            CellFormat6 first = (CellFormat6)entry.aoii()[0];
            first.axtg(_storageId);
            first.axtg((ushort)(first.axtm() | 16));
        }
    }

    internal byte[] FormulaData
    {
        get
        {
            // Builds a 15-byte record: byte 0 is 7, byte 4 is 89, bytes 5–6 hold the reference and
            // bytes 7–8 the one-based item position, all other bytes zero.
            byte[] formula = new byte[15];
            formula[0] = 7;
            formula[4] = 89;
            SheetContext3 context = ftd().vxu();
            RecordCollection3 entries = context.tdb();
            SheetEntry entry = entries.ajxj(LinkIndex);
            ArrayList items = entry.aoii();
            int position = -1;
            // The loop does not stop at the first match, so the last matching item's position is
            // used.
            if (items != null && items.Count >= 1)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (((CellFormat6)items[i]).axti() == _storageId)
                        position = i;
                }
            }
            // Only the low two bytes of each int are copied, in the machine's byte order; a
            // position of -1 is written as 0.
            int reference = context.tci().mdr(LinkIndex, 65534, 65534);
            Array.Copy(BitConverter.GetBytes(reference), 0, formula, 5, 2);
            Array.Copy(BitConverter.GetBytes(position + 1), 0, formula, 7, 2);
            return formula;
        }
        set
        {
            SheetContext3 context = ftf();
            byte[] data = value;
            int offset = 5;
            // Reads the reference and position at the same offsets the getter writes them.
            int reference = BitConverter.ToUInt16(data, offset);
            int linkIndex = ftf().tci().mdq(reference);
            SheetEntry entry = ftf().tdb().ajxj(linkIndex);
            offset += 2;
            int position = BitConverter.ToUInt16(data, offset);
            // The position is one-based, so 0 makes the index -1 and the list access throws; this
            // lookup happens before the kind check.
            CellFormat6 item = (CellFormat6)entry.aoii()[position - 1];

            if (entry.aoig() != CellKind5.OleLink)
                return;

            if (context.tbl() == null)
                context.tbd(new CompoundDocument(SheetContext3.szk));

            MemoryStream stream = new MemoryStream();
            // Same stream creation as the LinkReference setter, but with a different name prefix.
            string name = RecordTableEnumerator.b("", 15) + NumberFormatter.auai(_storageId);
            context.tbl().RootStorage.wiw(name, stream);
            // The item then takes this storage id and gets bit 16 ORed into its axtm() value, as
            // in the LinkReference setter.
            item.axtg(_storageId);
            item.axtg((ushort)(item.axtm() | 16));
        }
    }

    internal bool OleNeedRefresh
    {
        get
        {
            return _needRefresh;
        }
        set
        {
            _needRefresh = value;
        }
    }

    internal int StorageId
    {
        // Changing this breaks the match with items already stamped with the old id.
        get
        {
            return _storageId;
        }
        set
        {
            _storageId = value;
        }
    }

    internal Guid Clsid
    {
        get
        {
            return _clsid;
        }
        set
        {
            _clsid = value;
        }
    }

    public ImageFormat PictureFormat
    {
        get
        {
            // Any missing link in the entry, picture and adim() chain falls back to Bmp.
            RecordEntry entry = PictureEntry;
            if (entry == null)
                return ImageFormat.Bmp;
            if (entry.aqlw() == null)
                return ImageFormat.Bmp;
            if (entry.aqlw().adim() == null)
                return ImageFormat.Bmp;
            return entry.aqlp();
        }
    }

    #endregion

    #region Get/Set
    internal byte[] ObjectData
    {
        get
        {
            // The order matters: a known link extension returns the raw bytes even when _isLinked
            // is true.
            if (IsKnownLinkType)
                return _olePic;

            if (_isLinked)
            {
                // A linked object is written as a new compound document with this class id, whose
                // root holds the package under a fixed stream name.
                CompoundDocument document = new CompoundDocument(_clsid);
                MemoryStream package = new MemoryStream(CreatePackage());
                document.RootStorage.wiw(RecordTableEnumerator.b("", 16), package);
                MemoryStream output = new MemoryStream();
                document.WriteTo(output);
                return output.ToArray();
            }

            // Bytes that pass bbin are returned as they are; any others are wrapped the same way
            // as the package.
            if (TextHelper2.bbin(_olePic))
                return _olePic;

            CompoundDocument storage = new CompoundDocument(_clsid);
            MemoryStream data = new MemoryStream(_olePic);
            storage.RootStorage.wiw(RecordTableEnumerator.b("", 16), data);
            MemoryStream result = new MemoryStream();
            storage.WriteTo(result);
            return result.ToArray();
        }
        set
        {
            // Values that fail bbin are stored raw with no parsing.
            if (!TextHelper2.bbin(value))
            {
                _olePic = value;
                return;
            }

            MemoryStream stream = new MemoryStream(value);
            CompoundDocument document = new CompoundDocument(stream);
            PackageWriter storage = document.RootStorage;
            // The class id is taken from the root storage, and _isBuildIn is cleared for every
            // parsed value.
            _clsid = storage.wiw();
            _isBuildIn = false;

            // This branch reads a link pack from a named stream, which sets _linkPath and replaces
            // the native bytes.
            if (TextHelper2.bbin(storage))
            {
                stream = storage.wix(RecordTableEnumerator.b("", 2));
                _isLinked = true;
                ReadLinkPack(stream);
                return;
            }

            // When bbim fails, only the named stream's contents are kept instead of the whole
            // document.
            if (!TextHelper2.bbim(storage))
            {
                stream = storage.wix(RecordTableEnumerator.b("", 2));
                _olePic = stream.ToArray();
                return;
            }

            // Streams are probed in order and the first present one sets the type; the workbook
            // case also removes its stream before the whole value is stored.
            if (storage.wix(RecordTableEnumerator.b("", 2)) != null)
            {
                SetOleType(LinkState.Document);
            }
            else if (storage.wix(RecordTableEnumerator.b("", 2)) != null)
            {
                SetOleType(LinkState.Presentation);
            }
            else if (storage.wix(RecordTableEnumerator.b("", 2)) != null)
            {
                SetOleType(LinkState.Workbook);
                storage.Remove(RecordTableEnumerator.b("", 2));
            }
            else if (storage.wix(RecordTableEnumerator.b("", 2)) != null)
            {
                SetOleType(LinkState.StorageObject);
            }
            _olePic = value;
        }
    }

    internal bool IsOptionSupported
    {
        get
        {
            // Accepts flag values 0, 1, 5, 8 and 9; for example, 9 (IsLinked and UpdateOnChange)
            // passes while 2 fails.
            switch (_optionFlag)
            {
                case 0:
                case 1:
                case 5:
                case 8:
                case 9:
                    return true;
                case 3:
                    // 3 passes only with one fixed program id.
                    if (_progID == null)
                        return false;
                    return _progID == RecordTableEnumerator.b("", 8);
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Builds the package stream for the object data, with the link path when there is one.
    /// </summary>
    internal byte[] CreatePackage()
    {
        // The link branch reads _olePic.Length, so the native bytes must be non-null here.
        if (_linkPath != null && _linkPath != "")
        {
            string path = _linkPath;
            // With no backslash, LastIndexOf gives -1 and the whole path becomes the file name.
            int slash = path.LastIndexOf('\\');
            string fileName = path.Substring(slash + 1);
            // Encoding.Default follows the platform, so non-ASCII names may encode differently
            // across runtimes.
            byte[] nameBytes = Encoding.Default.GetBytes(fileName);
            byte[] pathBytes = Encoding.Default.GetBytes(_linkPath);
            // For a 9-byte path, a 4-byte name and 10 native bytes, the length is 9*2 + 4 + 19 +
            // 10 = 51, and the array is 55 bytes.
            int length = pathBytes.Length * 2 + nameBytes.Length + 19 + _olePic.Length;
            byte[] package = new byte[length + 4];
            Array.Copy(BitConverter.GetBytes(length), 0, package, 0, 4);
            int offset = 4;
            package[offset] = 2;
            offset += 2;
            Array.Copy(nameBytes, 0, package, offset, nameBytes.Length);
            offset += nameBytes.Length + 1;
            Array.Copy(pathBytes, 0, package, offset, pathBytes.Length);
            offset += pathBytes.Length + 1;
            package[offset + 2] = 3;
            offset += 4;
            // The stored length counts the path plus its zero terminator.
            Array.Copy(BitConverter.GetBytes(pathBytes.Length + 1), 0, package, offset, 4);
            offset += 4;
            Array.Copy(pathBytes, 0, package, offset, pathBytes.Length);
            offset += pathBytes.Length + 1;
            Array.Copy(BitConverter.GetBytes(_olePic.Length), 0, package, offset, 4);
            offset += 4;
            Array.Copy(_olePic, 0, package, offset, _olePic.Length);
            return package;
        }

        // Without a link path, the output is a 4-byte length followed by the data; null or empty
        // data gives an empty array.
        if (_olePic == null || _olePic.Length == 0)
            return new byte[0];

        int dataLength = _olePic.Length;
        byte[] data = new byte[dataLength + 4];
        Array.Copy(BitConverter.GetBytes(dataLength), 0, data, 0, 4);
        Array.Copy(_olePic, 0, data, 4, _olePic.Length);
        return data;
    }

    internal void ReadLinkPack(MemoryStream data)
    {
        int packageLength;
        byte[] buff = data.ToArray();
        // Empty input leaves every field unchanged.
        if (buff.Length == 0)
            return;

        if (buff.Length < 6)
            throw new InvalidDataException();

        int len = BitConverter.ToInt32(buff, 0);
        ushort streamid = BitConverter.ToUInt16(buff, 4);

        // Any type other than 2 means the bytes after the prefix are native data, bounded by the
        // available length.
        if (streamid != 2)
        {
            if (len < 0 || len > buff.Length - 4)
                throw new InvalidDataException();
            byte[] native = new byte[len];
            Array.Copy(buff, 4, native, 0, len);
            this._olePic = native;
            return;
        }

        // After the 6-byte header come the file name (skipped), the path, 8 skipped bytes and a
        // second terminated string before the data length.
        int index = 6;
        GetANSIString(buff, ref index);
        _linkPath = GetANSIString(buff, ref index);
        index += 8;

        IgnoreUnicodeString(buff, ref index);
        if (index < 0 || index > buff.Length - 4)
            throw new InvalidDataException();
        packageLength = BitConverter.ToInt32(buff, index);
        index += 4;
        // Each length is checked against the remaining bytes, so truncated input throws
        // InvalidDataException instead of reading past the end.
        if (packageLength < 0 || packageLength > buff.Length - index)
            throw new InvalidDataException();
        byte[] v = new byte[packageLength];
        Array.Copy(buff, index, v, 0, packageLength);
        this._olePic = v;
    }

    internal static string GetANSIString(byte[] arr, ref int index)
    {
        // Scans to a zero byte, throwing if the array ends first; on return, index sits one past
        // the terminator.
        int start = index;
        bool flag = false;
        do
        {
            if (index < 0 || index >= arr.Length)
                throw new InvalidDataException();
            // Any byte above 127 switches decoding to Encoding.Default; otherwise ASCII is used.
            if (arr[index] > 127)
            {
                flag = true;
            }
        }
        while (arr[index++] != 00);
        if (flag)
        {
            // The terminator is excluded; for example, bytes 'h', 'i', 0 starting at 6 leave index
            // at 9 and decode 2 bytes.
            return Encoding.Default.GetString(arr, start, index - start - 1);
        }
        return Encoding.ASCII.GetString(arr, start, index - start - 1);
    }

    internal static void IgnoreUnicodeString(byte[] arr, ref Int32 index)
    {
        // Advances index past the next zero byte without decoding, with the same bounds check as
        // GetANSIString.
        do
        {
            if (index < 0 || index >= arr.Length)
                throw new InvalidDataException();
        }
        while (arr[index++] != 00);
    }

    public void SetLinkedFile(string path)
    {
        // The class id and program id come from the same table entry; _optionFlag and _oleType are
        // left as they are.
        _linkPath = path;
        _isLinked = true;
        _clsid = new Guid(RecordTableEnumerator.b("", 7));
        _progID = RecordTableEnumerator.b("", 7);
    }

    internal void SetOleType(LinkState value)
    {
        // Unlike the OleType setter, this leaves the class id and program id untouched.
        _oleType = value;
    }

    internal static Guid GetClassId(LinkState state)
    {
        if (state == LinkState.Package)
            return new Guid(RecordTableEnumerator.b("", 19));
        if (state == LinkState.Unknown)
            return new Guid(RecordTableEnumerator.b("", 19));
        // Every other state yields Guid.Empty.
        return default(Guid);
    }

    internal void InitLink(string path, bool detectType, bool update)
    {
        // The path is stored even when detection is off or the extension is not recognized.
        _linkPath = path;
        if (!detectType)
            return;
        if (_linkPath == null || _linkPath == "")
            return;

        string extension = System.IO.Path.GetExtension(_linkPath);
        if (extension == null)
            return;

        // A second lazily built table, cached statically, maps 13 extensions to kinds 0–12.
        if (LookupTables.bcnf == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(13);
            table.Add(RecordTableEnumerator.b("", 18), 0);
            table.Add(RecordTableEnumerator.b("", 18), 1);
            table.Add(RecordTableEnumerator.b("", 18), 2);
            table.Add(RecordTableEnumerator.b("", 18), 3);
            table.Add(RecordTableEnumerator.b("", 18), 4);
            table.Add(RecordTableEnumerator.b("", 18), 5);
            table.Add(RecordTableEnumerator.b("", 18), 6);
            table.Add(RecordTableEnumerator.b("", 18), 7);
            table.Add(RecordTableEnumerator.b("", 18), 8);
            table.Add(RecordTableEnumerator.b("", 18), 9);
            table.Add(RecordTableEnumerator.b("", 18), 10);
            table.Add(RecordTableEnumerator.b("", 18), 11);
            table.Add(RecordTableEnumerator.b("", 18), 12);
            LookupTables.bcnf = table;
        }

        int kind;
        // An unrecognized extension leaves Clsid and the type unchanged.
        if (!LookupTables.bcnf.TryGetValue(extension, out kind))
            return;

        // Kinds 0–3 give LinkedDocument, 4–7 LinkedWorkbook and 8–12 LinkedPresentation; for
        // example, kind 5 gives LinkedWorkbook.
        switch (kind)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                Clsid = new Guid(RecordTableEnumerator.b("", 18));
                _oleType = LinkState.LinkedDocument;
                return;
            case 4:
            case 5:
            case 6:
            case 7:
                Clsid = new Guid(RecordTableEnumerator.b("", 18));
                _oleType = LinkState.LinkedWorkbook;
                return;
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                Clsid = new Guid(RecordTableEnumerator.b("", 18));
                _oleType = LinkState.LinkedPresentation;
                return;
        }
    }

    internal void CopyFrom(EmbeddedObject source, CellFormat9 options)
    {
        // The base state is copied first; sameSheet is later passed to the picture copy so it
        // knows whether both objects use the same context.
        fru(source, options);
        bool sameSheet = object.ReferenceEquals(source.ftf(), ftf());
        _optionFlag = source._optionFlag;
        _clsid = source._clsid;
        _isBuildIn = source._isBuildIn;
        _progID = source._progID;
        SheetContext3 context = ftf();
        // Raising the context counter gives the copy a new storage id, so its sheet items never
        // match the source's.
        context.tbb(context.tba() + 1);
        _storageId = ftf().tba();
        _needRefresh = source._needRefresh;
        _linkPath = source._linkPath;
        _isLinked = source._isLinked;
        _oleType = source._oleType;
        // The returned index goes through the BlipIndex setter, which writes both properties.
        BlipIndex = ftf().tee().aqlc().aolv(source.PictureEntry, source.BlipIndex, sameSheet);
        // The native bytes are copied into a new array; a null source leaves this object's bytes
        // as they were.
        if (source._olePic != null)
        {
            _olePic = new byte[source._olePic.Length];
            Array.Copy(source._olePic, 0, _olePic, 0, _olePic.Length);
        }
    }
    #endregion
}

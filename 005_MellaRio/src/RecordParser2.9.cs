/*
 * Decodes binary records from a RecordStream into spreadsheet cell, column, drawing and string
 * models. Most readers first call ahfa and then read fixed offsets from the shared buffer ahen, so
 * ahen must already hold the current record. Decoded results go either into the SheetRangeModel's
 * FormatStore or into collections on ahef. Readers that walk several records peek at each record
 * id with bblo, and on an id they don't handle they call bblm(-2) so the caller still sees that
 * record.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;

internal partial class RecordParser2
{
    /// <summary>
    /// Decodes a cell with two value slots: a tag byte at offset 4 and a type byte at offset 5 for
    /// the primary slot (amos/amop), and the same pair at offsets 14 and 15 for the secondary slot
    /// (amor/SecondaryKind).
    /// </summary>
    private void		ReadCell(RecordStream A_0, SheetRangeModel A_1)
    {
	    CellRecord9 a = null;
	    int j, k, len;
	    byte chr;
	    bool isSingleByte;
	    string text;
	    try
	    {
		    ahfa(A_0);
		    UInt16 t = BitConverter.ToUInt16(ahen, 0);
		    a = new CellRecord9(t);
		    a.amoo = BitConverter.ToUInt16(ahen, 2);
		    j = 4;
		    // k is a separate cursor for string text, which starts at offset 24. If the primary
		    // string is 3 ASCII characters, k moves from 24 to 28, so the secondary string's flag
		    // byte is read at 28.
		    k = 24;
		    isSingleByte = false;
		    chr = ahen[j];
		    switch (chr)
		    {
			// Tag 0 leaves the primary value unset and skips the type byte. Tags not listed here
			// also leave the value unset but still map the type byte.
			case 0:
			    isSingleByte = true;
			    break;
			case 2:
			    // Tags 2 and 4 read their value two bytes after the tag: a packed Int32 unpacked
			    // by PackedNumberCodec, or a raw double.
			    a.amos = PackedNumberCodec.UnpackInt(BitConverter.ToInt32(ahen, j + 2));
			    break;
			case 4:
			    a.amos = BitConverter.ToDouble(ahen, j + 2);
			    break;
			case 6:
			    len = ahen[j + 6];
			    // A nonzero flag byte selects UTF-16, which takes two bytes per character.
			    if (ahen[k] != 0)
			    {
				    a.amos = System.Text.Encoding.Unicode.GetString(ahen, k + 1, len * 2);
				    k += 1 + len * 2;
			    }
			    else
			    {
				    a.amos = System.Text.Encoding.ASCII.GetString(ahen, k + 1, len);
				    k += 1 + len;
			    }
			    break;
			case 8:
			    // When the byte at j+3 is 1, the byte at j+2 is an error code, and amos is set
			    // only if ErrorCodeMap knows that code. Otherwise the byte at j+2 is a boolean.
			    if (ahen[j + 3] != 1)
			    {
				    a.amos = ahen[j + 2] == 1;
			    }
			    else
			    {
				    text = ErrorCodeMap(ahen[j + 2]);
				    if (text != null)
				    {
					    a.amos = text;
				    }
			    }
			    break;
			case 12:
			    a.amop = CellType.Boolean;
			    // Returning here still runs the finally block, so the cell is stored without the
			    // type byte being read.
			    return;
			case 13:
			    a.amop = CellType.Blank;
			    return;
		    }
		    if (!isSingleByte)
		    {
			    switch (ahen[j + 1])
			    {
				case 0:
				    a.amop = CellType.Unknown;
				    break;
				case 1:
				    a.amop = CellType.String;
				    break;
				case 2:
				    a.amop = CellType.Boolean;
				    break;
				case 3:
				    a.amop = CellType.Number;
				    break;
				case 4:
				    a.amop = CellType.Error;
				    break;
				case 5:
				    a.amop = CellType.Blank;
				    break;
				case 6:
				    a.amop = CellType.Formula;
				    break;
			    }
		    }
		    j += 10;
		    chr = ahen[j];
		    switch (chr)
		    {
			// A tag of 0 in the secondary slot ends decoding with only the primary value filled
			// in.
			case 0:
			    return;
			case 2:
			    a.amor = PackedNumberCodec.UnpackInt(BitConverter.ToInt32(ahen, j + 2));
			    break;
			case 4:
			    a.amor = BitConverter.ToDouble(ahen, j + 2);
			    break;
			case 6:
			    len = ahen[j + 6];
			    if (ahen[k] != 0)
			    {
				    a.amor = System.Text.Encoding.Unicode.GetString(ahen, k + 1, len * 2);
				    k += 1 + len * 2;
			    }
			    else
			    {
				    a.amor = System.Text.Encoding.ASCII.GetString(ahen, k + 1, len);
				    k += 1 + len;
			    }
			    break;
			case 8:
			    if (ahen[j + 3] != 1)
			    {
				    a.amor = ahen[j + 2] == 1;
			    }
			    else
			    {
				    text = ErrorCodeMap(ahen[j + 2]);
				    if (text != null)
				    {
					    a.amor = text;
				    }
			    }
			    break;
			case 12:
			    a.SecondaryKind = CellType.Boolean;
			    return;
			case 13:
			    a.SecondaryKind = CellType.Blank;
			    return;
		    }
		    switch (ahen[j + 1])
		    {
			case 0:
			    a.SecondaryKind = CellType.Unknown;
			    break;
			case 1:
			    a.SecondaryKind = CellType.String;
			    break;
			case 2:
			    a.SecondaryKind = CellType.Boolean;
			    break;
			case 3:
			    a.SecondaryKind = CellType.Number;
			    break;
			case 4:
			    a.SecondaryKind = CellType.Error;
			    break;
			case 5:
			    a.SecondaryKind = CellType.Blank;
			    break;
			case 6:
			    a.SecondaryKind = CellType.Formula;
			    break;
		    }
	    }
	    finally
	    {
		    // This runs on every exit path, including early returns and exceptions, so every call
		    // converts a to a record, adds it to the FormatStore and clears agsi.
		    CellEntry4 l = a.ToRecord(A_1.FormatStore());
		    A_1.FormatStore().arix(l);
		    A_1.agsi = false;
	    }
    }
    /// <summary>
    /// Returns a non-null string for seven listed codes and null for any other code, and callers
    /// treat null as "leave the value unset".
    /// </summary>
    private string		ErrorCodeMap(byte cerr)
    {
	    switch (cerr)
	    {
		case 0x00:
		    return "";
		case 0x07:
		    return "";
		case 0x0F:
		    return "";
		case 0x17:
		    return "";
		case 0x1D:
		    return "";
		case 0x24:
		    return "";
		case 0x2A:
		    return "";
	    }
	    return null;
    }
    /// <summary>
    /// Builds a CellEntry4 from a header record followed by count column records and attributeCount
    /// attribute records, all of which must have id 2175.
    /// </summary>
    private void		ReadSheetRecord(RecordStream A_0, SheetRangeModel A_1)
    {
	    UInt16 x;
	    CellEntry4 b;
	    int c, i, t;
	    int count, attributeCount, j;
	    AttributeItem u;
	    ColumnBuilder e;
	    byte cBreakType, cRowType;

	    ahfa(A_0);
	    x = BitConverter.ToUInt16(ahen, 12);
	    b = new CellEntry4(A_1.Formats(), x);
	    b.arjj(BitConverter.ToInt32(ahen, 14) == 1);
	    c = BitConverter.ToInt32(ahen, 18);
	    t = BitConverter.ToInt32(ahen, 22);
	    // If either Int32 is nonzero, the method returns before reading any sub-records, and b is
	    // discarded unstored.
	    if (c != 0 || t != 0)
	    {
		    return;
	    }
	    count = BitConverter.ToInt32(ahen, 26);
	    attributeCount = BitConverter.ToInt32(ahen, 30);
	    e = new ColumnBuilder();
	    for (i = 0; i < count; i++)
	    {
		    recordId = A_0.bblo(ahem);
		    if (recordId != 2175)
		    {
			    // On an unexpected id, b is dropped without being added to the FormatStore.
			    A_0.bblm(-2);
			    return;
		    }
		    ahfa(A_0);
		    cBreakType = ahen[12];
		    if (cBreakType == 6)
		    {
			    // The text length is at offset 14 and the encoding flag at 22, and the text itself
			    // starts at 23.
			    if (ahen[13] == 2)
			    {
				    if (ahen[22] != 0)
				    {
					    e.aybc(System.Text.Encoding.Unicode.GetString(ahen, 23, ahen[14] * 2));
				    }
				    else
				    {
					    e.aybc(System.Text.Encoding.ASCII.GetString(ahen, 23, ahen[14]));
				    }
			    }
		    }
		    else if (cBreakType == 12)
		    {
			    e.aybc(true);
		    }
	    }
	    for (j = 0; j < attributeCount; j++)
	    {
		    recordId = A_0.bblo(ahem);
		    if (recordId != 2175)
		    {
			    A_0.bblm(-2);
			    return;
		    }
		    ahfa(A_0);
		    u = new AttributeItem();
		    u.xxz(BitConverter.ToInt16(ahen, 12));
		    u.xxw(BitConverter.ToInt16(ahen, 14));
		    u.xxv(BitConverter.ToInt32(ahen, 16));
		    u.xxx(BitConverter.ToInt16(ahen, 20));
		    u.xyc(BitConverter.ToInt16(ahen, 22));
		    u.xya(BitConverter.ToInt16(ahen, 24));
		    // Bytes 1 to 5 map to attribute kinds, and any other value becomes Unknown.
		    cRowType = ahen[32];
		    switch (cRowType)
		    {
			    case 1:
				    u.xxv(AttributeKind.Logical);
				    break;
			    case 2:
				    u.xxv(AttributeKind.Number);
				    break;
			    case 3:
				    u.xxv(AttributeKind.Text);
				    break;
			    case 4:
				    u.xxv(AttributeKind.Date);
				    break;
			    case 5:
				    u.xxv(AttributeKind.Error);
				    break;
			    default:
				    u.xxv(AttributeKind.Unknown);
				    break;
		    }
		    e.aybc(u);
	    }
	    b.arjh(e);
	    b.arjj(ChartType.Column);
	    A_1.FormatStore().arix(b);
    }
    /// <summary>
    /// Finds the shape in ahef.lqp() whose Code matches the UInt16 at offset 6, and fills its
    /// content only when that shape is a File2.
    /// </summary>
    private void		ReadNamedItems(RecordStream A_0)
    {
	    UInt16 v;
	    DrawingShape a, b;
	    CellValue4 c;
	    int e;

	    ahfa(A_0);
	    v = BitConverter.ToUInt16(ahen, 6);
	    b = null;
	    IEnumerator ie = ahef.lqp().GetEnumerator();
	    try
	    {
		    while (ie.MoveNext())
		    {
			    a = (DrawingShape)ie.Current;
			    if (a.Code() == v)
			    {
				    b = a;
				    break;
			    }
		    }
	    }
	    finally
	    {
		    IDisposable disposable = ie as IDisposable;
		    if (disposable != null)
		    {
			    disposable.Dispose();
		    }
	    }
	    if (b == null)
	    {
		    return;
	    }
	    if (!(b is File2))
	    {
		    return;
	    }
	    c = ((File2)b).GetContent();
	    c.tjv(BitConverter.ToUInt16(ahen, 0));
	    c.tjo(ahen[2]);
	    c.tjq(true);
	    // A length of 5 reads 10 bytes in UTF-16 or 5 bytes in ASCII, starting at offset 11.
	    e = BitConverter.ToUInt16(ahen, 8);
	    if (ahen[10] != 0)
	    {
		    c.tjo(System.Text.Encoding.Unicode.GetString(ahen, 11, e * 2));
	    }
	    else
	    {
		    c.tjo(System.Text.Encoding.ASCII.GetString(ahen, 11, e));
	    }
    }
    /// <summary>
    /// Collects a record and its continuations until the byte total at offset 8 is covered.
    /// </summary>
    private void		ReadContinuedRecords(RecordStream A_0)
    {
	    ArrayList array;
	    int i;
	    int cbags;

	    array = new ArrayList();
	    A_0.bblm(-2);
	    ahhb(A_0);
	    array.Add(ahen);

	    // The first record's payload excludes a 12-byte header, and each continuation excludes 4
	    // bytes. For example, a total of 100 with a first buffer of 52 bytes leaves 60, and one
	    // continuation of 64 bytes then ends the loop.
	    int a = ahen.Length - 12;
	    cbags = BitConverter.ToInt32(ahen, 8);
	    cbags -= a;
	    while (cbags > 0)
	    {
		    ahhb(A_0);
		    i = BitConverter.ToInt16(ahen, 0);
		    // Only ids 233 and 60 are accepted as continuations, and any other id raises an
		    // IOException.
		    if (i == 233 || i == 60)
		    {
			    array.Add(ahen);
			    cbags -= ahen.Length - 4;
		    }
		    else
		    {
			    throw new IOException("");
		    }
	    }
	    ahef.lod(array);
    }
    private void		ReadStringRecord(RecordStream A_0)
    {
	    ahfa(A_0);
	    // A zero flag sends the bytes from offset 3 to StringDecoder.algp, while any other flag
	    // decodes them as UTF-16.
	    if(ahen[2] == 0)
	    {
		    ahef.lod(StringDecoder.algp(ahen, 3, ahen.Length - 3));
	    }
	    else
	    {
		    ahef.lod(System.Text.Encoding.Unicode.GetString(ahen, 3, ahen.Length - 3));
	    }
    }
    private void		DispatchRecord(RecordStream A_0)
    {
	    SheetRecordReader b;

	    // The reader gets the shared state and this parser, and no reference to it is kept after
	    // Initialize.
	    b = new SheetRecordReader();
	    b.Initialize(ahed, ahef, this, A_0);
    }
    private void		ReadEntries(RecordStream A_0)
    {
	    DrawingAnchor a;
	    CellBounds j;

	    // The layer set is created lazily on first use.
	    if (ahef.lqo() == null)
	    {
		    ahef.loa(new LayerSet(ahef));
	    }
	    ahfa(A_0);
	    a = new DrawingAnchor(ahen[0]);
	    a.oez(ahen[0]);
	    a.oez(BitConverter.ToUInt16(ahen, 1));
	    a.ofb(BitConverter.ToInt16(ahen, 3));
	    a.ofa(BitConverter.ToUInt16(ahen, 5));
	    // Reads 6-byte bounds entries starting at offset 9 while a whole entry fits. A 21-byte
	    // buffer gives two entries, at 9 and 15.
	    for (int k = 9; k + 6 <= ahen.Length; k += 6)
	    {
		    j = new CellBounds();
		    j.Left = BitConverter.ToUInt16(ahen, k);
		    j.aeer = BitConverter.ToUInt16(ahen, k + 2);
		    j.aees = ahen[k + 4];
		    j.Bottom = ahen[k + 5];
		    a.ofb().Add(j);
	    }
	    ahef.lqo().Add(a);
    }
    /// <summary>
    /// Stores raw records in ahef.lqm() until one of the ids 442, 10, 239 or 432 appears, and
    /// leaves that record for the caller.
    /// </summary>
    private void		ReadNextRecord(RecordStream A_0)
    {
	    A_0.bblm(-2);
	    if (ahef.lqm() == null)
	    {
		    ahef.loa(new ArrayList());
	    }
	    for (;;)
	    {
		    recordId = A_0.bblo(ahem);
		    if (recordId == 442 || recordId == 10 || recordId == 239 || recordId == 432)
		    {
			    A_0.bblm(-2);
			    return;
		    }
		    ahel = A_0.bblo(ahem);
		    A_0.bblm(-4);
		    // The buffer holds the 4-byte id and length header plus ahel body bytes, and the
		    // bblm(-4) call before it lets the header be read again into this buffer.
		    ahen = new byte[ahel + 4];
		    A_0.bblm(ahen);
		    ahef.lqm().Add(ahen);
	    }
    }
}

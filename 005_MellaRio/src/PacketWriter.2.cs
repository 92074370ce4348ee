/*
 * Builds one binary record, with record code 93, that describes a form-control shape. The record
 * is a 22-byte attribute block followed by kind-specific sub-records, each starting with a 4-byte
 * header whose first byte is an identifier and whose third byte is the payload length. WriteNode
 * picks a writer from the shape's kind. Each writer first grows the size through ReservBytes, then
 * allocates `data` once from GetRecordSize(), calls WriteAttributes, and fills the sub-records in
 * order. Flush then emits the record header, `data`, and any continuation blocks that
 * WriteListData created for list items that did not fit.
 */
using System;
using System.Collections;
using System.Text;

internal partial class PacketWriter : PacketBase
{
  /// <summary>
  /// Holds the 8228-byte continuation blocks built when list items overflow the main record. It
  /// stays null otherwise, and Flush writes its blocks after the main record.
  /// </summary>
  private ArrayList continueBlocks;

  internal PacketWriter()
  {
    this.SetRecordCode((short) 93);
  }

  /// <summary>
  /// On the first call this builds a fixed 70-byte record: 22 attribute bytes, a 24-byte scroll
  /// sub-record, 20 bytes for combo boxes, and 4 zero bytes. When `data` already exists, a later
  /// call only stamps the object id.
  /// </summary>
  internal void WriteNodeHeader(ShapeObject shape, int objectId)
  {
    if (this.data != null)
    {
      // Bytes 6 and 7 are where WriteAttributes stores shape.GetFlags(), so the id replaces that
      // value in place.
      Array.Copy(BitConverter.GetBytes((ushort) objectId), 0, this.data, 6, 2);
      return;
    }
    this.ReservBytes((short) 70);
    this.data = new byte[this.GetRecordSize()];
    int offset = this.WriteAttributes(shape);
    // These assignments replace, rather than OR into, the two option bytes that WriteAttributes
    // just set, so the shape's lock, visibility and recalc bits do not survive here.
    this.data[8] = 1;
    this.data[9] = 33;
    // The maximum is 100 and the page size is 10, so the next free offset is 22 + 24 = 46.
    offset += this.WriteDefaultScrollData(offset, 100, 10);
    RecordKind2 kind = shape.GetState();
    if (kind != RecordKind2.ComboBox)
      return;
    // One of three 20-byte tables is copied verbatim at offset 46, chosen by the runtime type of
    // the context. If no type matches, those bytes stay zero.
    object context = ((ComboBoxShape) shape).Context();
    if (context is ExtendedFormat)
    {
      byte[] formatData = new byte[] { 19, 0, 238, 31, 0, 0, 0, 0, 4, 0, 1, 3, 0, 0, 2, 0, 8, 0, 108, 0 };
      Array.Copy(formatData, 0, this.data, offset, formatData.Length);
    }
    else if (context is ListNode)
    {
      byte[] listData = new byte[] { 19, 0, 238, 31, 0, 0, 0, 0, 1, 0, 1, 6, 0, 0, 2, 0, 8, 0, 64, 0 };
      Array.Copy(listData, 0, this.data, offset, listData.Length);
    }
    else if (context is TableSource)
    {
      byte[] tableData = new byte[] { 19, 0, 238, 31, 0, 0, 0, 0, 0, 0, 1, 1, 0, 0, 2, 0, 8, 0, 0, 0 };
      Array.Copy(tableData, 0, this.data, offset, tableData.Length);
    }
  }

  /// <summary>
  /// Check boxes, option buttons, list boxes and combo boxes are dispatched first, as is an ActiveX
  /// control with a picture. Any other shape that carries extra records is copied verbatim by
  /// WriteChildren. The rest get a base size of 26 (22 attribute bytes plus 4 zero bytes) before a
  /// kind-specific writer or the raw-data fallback runs.
  /// </summary>
  internal void WriteNode(ShapeObject shape)
  {
    RecordKind2 kind = shape.GetState();
    switch (kind)
    {
      case RecordKind2.CheckBox:
        this.WriteContainerNode((ChartElementLink) shape);
        return;
      case RecordKind2.OptionButton:
        this.WriteArrayNode((OptionButtonShape) shape);
        return;
      case RecordKind2.ListBox:
        this.WriteDictionaryNode((FormulaRecord4) shape);
        return;
      case RecordKind2.ComboBox:
        // When the host options say to preserve controls, the stored extra records are copied as
        // they are instead of rebuilding the combo box sub-records.
        if (shape.GetHost().Options().PreserveControls())
          this.WriteChildren(shape);
        else
          this.WriteResourceNode((ComboBoxShape) shape);
        return;
      default:
        if (kind == RecordKind2.ActiveXControl && ((FileSource) shape).HasPicture())
        {
          this.WritePictureNode((FileSource) shape);
          return;
        }
        break;
    }
    // This runs before the 26-byte reservation, so shapes routed to WriteChildren never include
    // that base size.
    if (shape.GetTarget().ExtraRecords != null && shape.GetTarget().ExtraRecords.Count != 0)
    {
      this.WriteChildren(shape);
      return;
    }
    this.ReservBytes((short) 26);
    RecordKind2 state = shape.GetState();
    if (state == RecordKind2.Group)
    {
      this.WritePlaceholderNode((DocumentView) shape);
      return;
    }
    switch (state)
    {
      case RecordKind2.Spinner:
      case RecordKind2.ScrollBar:
        this.WriteValueNode(shape);
        return;
      case RecordKind2.GroupBox:
        this.WriteFooterNode((FooterNode) shape);
        return;
      // An ActiveX control without a picture ends here as well, provided it had no extra records.
      case RecordKind2.ActiveXControl:
        this.WritePictureNode((FileSource) shape);
        return;
    }
    // The fallback record is the attribute block followed by the raw bytes. The size is 26 plus
    // the raw length, so the last 4 bytes stay zero.
    byte[] rawData = shape.GetTarget().RawData;
    if (rawData != null)
      this.ReservBytes((short) (this.GetRecordSize() + (short) rawData.Length));
    this.data = new byte[this.GetRecordSize()];
    int offset = this.WriteAttributes(shape);
    if (rawData == null)
      return;
    Array.Copy(rawData, 0, this.data, offset, rawData.Length);
    offset += rawData.Length;
  }

  /// <summary>
  /// Sums the byte lengths of the target's extra records and returns 0 when there are none.
  /// WritePictureNode uses this sum to size its record before copying those records.
  /// </summary>
  internal int MeasureNode(ShapeObject shape)
  {
    int length = 0;
    if (shape.GetTarget().ExtraRecords != null && shape.GetTarget().ExtraRecords.Count != 0)
    {
      foreach (byte[] record in shape.GetTarget().ExtraRecords)
        length += (short) record.Length;
    }
    return length;
  }

  /// <summary>
  /// The size is 22 for the attributes plus each extra record's length. The records follow the
  /// attributes in list order, with no zero bytes added after them.
  /// </summary>
  internal void WriteChildren(ShapeObject shape)
  {
    this.ReservBytes((short) 22);
    if (shape.GetTarget().ExtraRecords != null && shape.GetTarget().ExtraRecords.Count != 0)
    {
      foreach (byte[] record in shape.GetTarget().ExtraRecords)
        this.ReservBytes((short) (this.GetRecordSize() + (short) record.Length));
    }
    this.data = new byte[this.GetRecordSize()];
    int offset = this.WriteAttributes(shape);
    if (shape.GetTarget().ExtraRecords == null || shape.GetTarget().ExtraRecords.Count == 0)
      return;
    foreach (byte[] record in shape.GetTarget().ExtraRecords)
    {
      Array.Copy(record, 0, this.data, offset, record.Length);
      offset += (short) record.Length;
    }
  }

  /// <summary>
  /// This is called after WriteNode has reserved 26 bytes, so the record totals 36 bytes: 22
  /// attribute bytes, this 10-byte sub-record, and 4 zero bytes.
  /// </summary>
  internal void WriteFooterNode(FooterNode node)
  {
    this.ReservBytes((short) (this.GetRecordSize() + 10));
    this.data = new byte[this.GetRecordSize()];
    int offset = this.WriteAttributes(node);
    this.data[offset] = 15;
    this.data[offset + 2] = 6;
    offset += 4;
    // The flag byte is set only for unshaded nodes. A shaded node leaves it zero.
    if (!node.IsShaded())
      this.data[offset + 4] = 1;
  }

  /// <summary>
  /// The record totals 26 + 6 = 32 bytes, of which the 6-byte sub-record carries a 2-byte zero
  /// payload.
  /// </summary>
  internal void WritePlaceholderNode(DocumentView view)
  {
    this.ReservBytes((short) (this.GetRecordSize() + 6));
    this.data = new byte[this.GetRecordSize()];
    int offset = this.WriteAttributes(view);
    this.data[offset] = 6;
    this.data[offset + 2] = 2;
  }

  /// <summary>
  /// The 72-byte base is 22 (attributes) + 16 + 10 + 12 + 8 (the four fixed sub-records) + 4 zero
  /// bytes. A formula adds 11 plus its length, and extra records add their lengths. Everything must
  /// be reserved before `data` is allocated, because the array is never grown.
  /// </summary>
  internal void WriteArrayNode(OptionButtonShape button)
  {
    this.ReservBytes((short) 72);
    byte[] formula = button.Data2();
    if (formula != null)
      this.ReservBytes((short) (this.GetRecordSize() + (short) (11 + formula.Length)));
    if (button.GetTarget().ExtraRecords != null && button.GetTarget().ExtraRecords.Count > 0)
    {
      foreach (byte[] record in button.GetTarget().ExtraRecords)
        this.ReservBytes((short) (this.GetRecordSize() + (short) record.Length));
    }
    this.data = new byte[this.GetRecordSize()];
    int offset = this.WriteAttributes(button);
    this.data[offset] = 10;
    this.data[offset + 2] = 12;
    offset += 4;
    // A checked button puts 1 into the first payload byte here and again into the later sub-record
    // that has the 18 identifier.
    if (button.IsChecked())
      this.data[offset] = 1;
    if (formula != null)
    {
      this.data[offset + 2] = 12;
      this.data[offset + 4] = 108;
      this.data[offset + 5] = 1;
    }
    this.data[offset + 10] = 3;
    offset += 12;
    this.data[offset] = 11;
    this.data[offset + 2] = 6;
    offset += 4;
    if (button.IsChecked())
    {
      this.data[offset] = 88;
      this.data[offset + 1] = 14;
    }
    else
    {
      this.data[offset] = 240;
      this.data[offset + 1] = 37;
    }
    this.data[offset + 2] = 202;
    this.data[offset + 3] = 1;
    this.data[offset + 4] = 1;
    offset += 6;
    // The formula sub-record goes between the 10-byte and the 12-byte sub-records, shifting
    // everything after it by 11 plus the formula length.
    if (formula != null)
      offset += this.WriteLinkFormula(offset, formula);
    this.data[offset] = 18;
    this.data[offset + 2] = 8;
    offset += 4;
    if (button.IsChecked())
      this.data[offset] = 1;
    // The byte is 2 for a shaded button and 3 otherwise.
    if (button.IsShaded())
      this.data[offset + 6] = 2;
    else
      this.data[offset + 6] = 3;
    offset += 8;
    this.data[offset] = 17;
    this.data[offset + 2] = 4;
    offset += 4;
    this.data[offset + 2] = 1;
    offset += 4;
    // Extra records are appended after the last fixed sub-record. The 4 reserved zero bytes
    // therefore come after them.
    if (button.GetTarget().ExtraRecords == null || button.GetTarget().ExtraRecords.Count <= 0)
      return;
    foreach (byte[] record in button.GetTarget().ExtraRecords)
    {
      Array.Copy(record, 0, this.data, offset, record.Length);
      offset += (short) record.Length;
    }
  }

  /// <summary>
  /// The 54-byte base is 22 (attributes) + 16 + 12 + 4 zero bytes, added to whatever size was
  /// already reserved. The state byte from GetStateInternal is written into both fixed sub-records.
  /// </summary>
  internal void WriteContainerNode(ChartElementLink link)
  {
    this.ReservBytes((short) (this.GetRecordSize() + 54));
    HAlignment2 state = link.GetStateInternal();
    byte[] formula = link.Data2();
    if (formula != null)
      this.ReservBytes((short) (this.GetRecordSize() + (short) (11 + formula.Length)));
    if (link.GetTarget().ExtraRecords != null && link.GetTarget().ExtraRecords.Count > 0)
    {
      foreach (byte[] record in link.GetTarget().ExtraRecords)
        this.ReservBytes((short) (this.GetRecordSize() + (short) record.Length));
    }
    this.data = new byte[this.GetRecordSize()];
    int offset = this.WriteAttributes(link);
    this.data[offset] = 10;
    this.data[offset + 2] = 12;
    offset += 4;
    this.data[offset] = (byte) state;
    if (formula != null)
    {
      this.data[offset + 2] = 12;
      this.data[offset + 4] = 201;
      this.data[offset + 5] = 1;
    }
    offset += 12;
    if (formula != null)
      offset += this.WriteLinkFormula(offset, formula);
    // Extra records whose first two bytes are 4 and 0 are placed before the 12-byte sub-record.
    // The second pass after it copies all other records, so each record is written exactly once.
    if (link.GetTarget().ExtraRecords != null && link.GetTarget().ExtraRecords.Count > 0)
    {
      foreach (byte[] record in link.GetTarget().ExtraRecords)
      {
        if (record[0] == 4 && record[1] == 0)
        {
          Array.Copy(record, 0, this.data, offset, record.Length);
          offset += (short) record.Length;
        }
      }
    }
    this.data[offset] = 18;
    this.data[offset + 2] = 8;
    offset += 4;
    this.data[offset] = (byte) state;
    // Enabled writes 2 and disabled writes 3, at the same payload position WriteArrayNode uses for
    // its shaded flag.
    if (link.IsEnabled2())
      this.data[offset + 6] = 2;
    else
      this.data[offset + 6] = 3;
    offset += 8;
    if (link.GetTarget().ExtraRecords == null || link.GetTarget().ExtraRecords.Count <= 0)
      return;
    foreach (byte[] record in link.GetTarget().ExtraRecords)
    {
      if (record[0] != 4 || record[1] != 0)
      {
        Array.Copy(record, 0, this.data, offset, record.Length);
        offset += (short) record.Length;
      }
    }
  }

  /// <summary>
  /// The 70-byte base is 22 (attributes) + 24 (scroll data) + 20 (list sub-record with width, no
  /// formula, no items) + 4. Cached bytes add 7 plus their length, because the formula form of the
  /// list header is that much longer.
  /// </summary>
  internal void WriteResourceNode(ComboBoxShape combo)
  {
    this.ReservBytes((short) 70);
    if (combo.GetTarget().ExtraRecords != null && combo.GetTarget().ExtraRecords.Count > 0)
    {
      foreach (byte[] record in combo.GetTarget().ExtraRecords)
        this.ReservBytes((short) (this.GetRecordSize() + (short) record.Length));
    }
    byte[] formula = combo.Data2();
    if (formula != null)
      this.ReservBytes((short) (this.GetRecordSize() + (short) (11 + formula.Length)));
    int lineCount = 0;
    byte[] cachedBytes = combo.CachedBytes();
    if (cachedBytes != null)
    {
      lineCount = combo.ItemCount();
      this.ReservBytes((short) (this.GetRecordSize() + (short) (7 + cachedBytes.Length)));
    }
    // Each item needs 3 + 2 × its character count bytes. Reservation stops at the first item that
    // would push the size past 8224. For example, at a size of 8200 a 12-character item (27 bytes)
    // stops it, and WriteListData moves that item and all later ones into continuation blocks.
    if (combo.Items != null)
    {
      for (int index = 0; index < combo.Items.Length; ++index)
      {
        short itemLength = (short) (3 + combo.Items[index].Length * 2);
        if (this.GetRecordSize() + itemLength > 8224)
          break;
        this.ReservBytes((short) (this.GetRecordSize() + itemLength));
      }
    }
    this.data = new byte[this.GetRecordSize()];
    int offset = this.WriteAttributes(combo);
    offset += this.WriteDefaultScrollData(offset, 0, 8);
    // Extra records whose first byte is 4 go before the scroll formula, and all others go after
    // it. The list sub-record is always written last.
    if (combo.GetTarget().ExtraRecords != null && combo.GetTarget().ExtraRecords.Count > 0)
    {
      foreach (byte[] record in combo.GetTarget().ExtraRecords)
      {
        if (record[0] == 4)
        {
          Array.Copy(record, 0, this.data, offset, record.Length);
          offset += (short) record.Length;
        }
      }
    }
    if (formula != null)
      offset += this.WriteScrollFormula(offset, formula);
    if (combo.GetTarget().ExtraRecords != null && combo.GetTarget().ExtraRecords.Count > 0)
    {
      foreach (byte[] record in combo.GetTarget().ExtraRecords)
      {
        if (record[0] != 4)
        {
          Array.Copy(record, 0, this.data, offset, record.Length);
          offset += (short) record.Length;
        }
      }
    }
    // A combo box always passes selection type 0, so only its selected index is stored (one-based)
    // and no per-line selection bytes are written.
    this.WriteListData(offset, cachedBytes, lineCount, combo.SelectedIndex(), combo.IsModified(), (byte) 0, combo.Width(), (ArrayList) null, combo.Items);
  }

  /// <summary>
  /// The 60-byte base is 22 (attributes) + 24 (scroll data) + 14 (list sub-record without width or
  /// items). When bytes are present they add 7 plus their length. A nonzero ValueKind also adds one
  /// byte per token for the selection array.
  /// </summary>
  internal void WriteDictionaryNode(FormulaRecord4 list)
  {
    this.ReservBytes((short) 60);
    if (list.GetTarget().ExtraRecords != null && list.GetTarget().ExtraRecords.Count > 0)
    {
      foreach (byte[] record in list.GetTarget().ExtraRecords)
        this.ReservBytes((short) (this.GetRecordSize() + (short) record.Length));
    }
    byte[] formula = list.Data2();
    if (formula != null)
      this.ReservBytes((short) (this.GetRecordSize() + (short) (11 + formula.Length)));
    int lineCount = 0;
    byte[] cachedBytes = list.Bytes();
    if (cachedBytes != null)
    {
      lineCount = list.TokenCount();
      this.ReservBytes((short) (this.GetRecordSize() + (short) (7 + cachedBytes.Length)));
      if (list.ValueKind() != 0)
        this.ReservBytes((short) (this.GetRecordSize() + (short) lineCount));
    }
    this.data = new byte[this.GetRecordSize()];
    int offset = this.WriteAttributes(list);
    // Row, Column, Span, Level and MaxCount fill the value, minimum, maximum, increment and page
    // slots in that order. IsDirty is passed as the shaded flag.
    offset += this.WriteScrollData(offset, list.Row(), list.Column(), list.Span(), list.Level(), list.MaxCount(), list.IsDirty());
    if (formula != null)
      offset += this.WriteScrollFormula(offset, formula);
    this.WriteListData(offset, cachedBytes, lineCount, list.FirstToken(), list.IsDirty(), (byte) list.ValueKind(), -1, list.Tokens(), (string[]) null);
  }

  /// <summary>
  /// Called after WriteNode's 26-byte reservation, so without a formula the record is 26 + 24 = 50
  /// bytes. Spinners read their data through PrimitiveNode and scroll bars through ShapeBounds.
  /// </summary>
  internal void WriteValueNode(ShapeObject shape)
  {
    this.ReservBytes((short) (this.GetRecordSize() + 24));
    byte[] formula = null;
    if (shape.GetState() != RecordKind2.ScrollBar)
      formula = ((PrimitiveNode) shape).Data2();
    else
      formula = ((ShapeBounds) shape).Data2();
    if (formula != null)
      this.ReservBytes((short) (this.GetRecordSize() + (short) (11 + formula.Length)));
    this.data = new byte[this.GetRecordSize()];
    int offset = this.WriteAttributes(shape);
    if (shape.GetState() != RecordKind2.ScrollBar)
      offset += this.WriteSpinnerData(offset, (PrimitiveNode) shape);
    else
      offset += this.WriteScrollBarData(offset, (ShapeBounds) shape);
    if (formula == null)
      return;
    offset += this.WriteScrollFormula(offset, formula);
  }

  /// <summary>
  /// The 20-byte payload starts with 4 zero bytes, followed by value, minimum, maximum, increment
  /// and page size as 16-bit values at payload offsets 4 to 13. It always returns 24.
  /// </summary>
  private int WriteSpinnerData(int offset, PrimitiveNode spinner)
  {
    this.data[offset] = 12;
    this.data[offset + 2] = 20;
    offset += 4;
    offset += 4;
    Array.Copy(BitConverter.GetBytes((ushort) spinner.CurrentValue()), 0, this.data, offset, 2);
    Array.Copy(BitConverter.GetBytes((ushort) spinner.MinValue()), 0, this.data, offset + 2, 2);
    Array.Copy(BitConverter.GetBytes((ushort) spinner.MaxValue()), 0, this.data, offset + 4, 2);
    Array.Copy(BitConverter.GetBytes((ushort) spinner.Increment()), 0, this.data, offset + 6, 2);
    Array.Copy(BitConverter.GetBytes((ushort) spinner.PageSize()), 0, this.data, offset + 8, 2);
    this.data[offset + 12] = 16;
    // An unshaded spinner writes 9 and a shaded one writes 1, matching WriteScrollData.
    if (!spinner.IsShaded())
      this.data[offset + 14] = 9;
    else
      this.data[offset + 14] = 1;
    return 24;
  }

  private int WriteScrollBarData(int offset, ShapeBounds scrollBar)
  {
    this.data[offset] = 12;
    this.data[offset + 2] = 20;
    offset += 4;
    offset += 4;
    Array.Copy(BitConverter.GetBytes((ushort) scrollBar.CurrentValue()), 0, this.data, offset, 2);
    Array.Copy(BitConverter.GetBytes((ushort) scrollBar.MinValue()), 0, this.data, offset + 2, 2);
    Array.Copy(BitConverter.GetBytes((ushort) scrollBar.MaxValue()), 0, this.data, offset + 4, 2);
    Array.Copy(BitConverter.GetBytes((ushort) scrollBar.Increment()), 0, this.data, offset + 6, 2);
    Array.Copy(BitConverter.GetBytes((ushort) scrollBar.PageSize()), 0, this.data, offset + 8, 2);
    // Only scroll bars set this orientation byte. Spinners and WriteScrollData leave it zero.
    if (scrollBar.IsHorizontal())
      this.data[offset + 10] = 1;
    this.data[offset + 12] = 16;
    if (scrollBar.IsShaded())
      this.data[offset + 14] = 1;
    else
      this.data[offset + 14] = 9;
    return 24;
  }

  /// <summary>
  /// Uses the same 24-byte layout as WriteScrollData with value and minimum left at 0 and the
  /// increment fixed at 1. The last flag byte is 1, the value WriteScrollData writes when shaded is
  /// true.
  /// </summary>
  private int WriteDefaultScrollData(int offset, int maximum, int pageSize)
  {
    this.data[offset] = 12;
    this.data[offset + 2] = 20;
    offset += 4;
    // Only one 4-byte step has been taken here, so offset + 8 is the same payload position
    // WriteScrollData reaches with its second step plus 4.
    Array.Copy(BitConverter.GetBytes((ushort) maximum), 0, this.data, offset + 8, 2);
    this.data[offset + 10] = 1;
    Array.Copy(BitConverter.GetBytes((ushort) pageSize), 0, this.data, offset + 12, 2);
    this.data[offset + 16] = 16;
    this.data[offset + 18] = 1;
    return 24;
  }

  private int WriteScrollData(int offset, int value, int minimum, int maximum, int increment, int pageSize, bool shaded)
  {
    this.data[offset] = 12;
    this.data[offset + 2] = 20;
    offset += 4;
    offset += 4;
    Array.Copy(BitConverter.GetBytes((ushort) value), 0, this.data, offset, 2);
    Array.Copy(BitConverter.GetBytes((ushort) minimum), 0, this.data, offset + 2, 2);
    Array.Copy(BitConverter.GetBytes((ushort) maximum), 0, this.data, offset + 4, 2);
    Array.Copy(BitConverter.GetBytes((ushort) increment), 0, this.data, offset + 6, 2);
    Array.Copy(BitConverter.GetBytes((ushort) pageSize), 0, this.data, offset + 8, 2);
    this.data[offset + 12] = 16;
    if (!shaded)
      this.data[offset + 14] = 9;
    else
      this.data[offset + 14] = 1;
    return 24;
  }

  /// <summary>
  /// The header length is 7 + n and the total returned is 4 + 7 + n. For a 9-byte formula the
  /// result is 20. The length field is a single byte, so it only holds the formula size modulo 256.
  /// </summary>
  private int WriteScrollFormula(int offset, byte[] formula)
  {
    this.data[offset] = 14;
    this.data[offset + 2] = (byte) (7 + formula.Length);
    offset += 4;
    this.data[offset] = (byte) formula.Length;
    this.data[offset + 2] = 104;
    this.data[offset + 3] = 42;
    this.data[offset + 4] = 202;
    this.data[offset + 5] = 1;
    Array.Copy(formula, 0, this.data, offset + 6, formula.Length);
    return 11 + formula.Length;
  }

  /// <summary>
  /// Writes the list sub-record at `offset` and returns its byte count. With a formula, the header
  /// carries the formula length plus 7, four fixed bytes, the formula, one byte and the line count.
  /// Without one, it carries the item count. The selected index, flags, optional width, inline
  /// items and per-line selection bytes follow. Items that reach the end of the reserved record
  /// spill into continuation blocks.
  /// </summary>
  private int WriteListData(int offset, byte[] formula, int lineCount, int selectedIndex, bool shaded, byte selectionType, int width, ArrayList selections, string[] items)
  {
    int start = offset;
    // The fixed length in this header stays as written unless items overflow, in which case it is
    // replaced with the length actually used.
    this.data[offset] = 19;
    this.data[offset + 2] = 238;
    this.data[offset + 3] = 31;
    offset += 4;
    if (formula != null)
    {
      Array.Copy(BitConverter.GetBytes((ushort) (formula.Length + 7)), 0, this.data, offset, 2);
      Array.Copy(BitConverter.GetBytes((ushort) formula.Length), 0, this.data, offset + 2, 2);
      offset += 4;
      this.data[offset++] = 104;
      this.data[offset++] = 42;
      this.data[offset++] = 192;
      this.data[offset++] = 1;
      Array.Copy(formula, 0, this.data, offset, formula.Length);
      offset += formula.Length;
      this.data[offset++] = 240;
      if (lineCount != 0)
        Array.Copy(BitConverter.GetBytes((ushort) lineCount), 0, this.data, offset, 2);
      offset += 2;
    }
    else
    {
      if (items != null)
        Array.Copy(BitConverter.GetBytes((ushort) items.Length), 0, this.data, offset + 2, 2);
      offset += 4;
    }
    // The selected index is stored one-based, so index 0 becomes 1, and -1 leaves the field zero.
    if (selectionType == 0 && selectedIndex != -1)
      Array.Copy(BitConverter.GetBytes((ushort) (selectedIndex + 1)), 0, this.data, offset, 2);
    // The selection type fills the high nibble, 2 marks inline items with no formula, and 8 marks
    // unshaded. For type 1, unshaded, with inline items, the flags are 16 | 2 | 8 = 26.
    byte flags = (byte) (selectionType << 4);
    if (items != null && formula == null)
      flags |= 2;
    if (!shaded)
      flags |= 8;
    this.data[offset + 2] = flags;
    offset += 6;
    if (width != -1)
    {
      Array.Copy(BitConverter.GetBytes((ushort) width), 0, this.data, offset + 2, 2);
      offset += 6;
    }
    if (items != null)
    {
      offset += 4;
      int index = 0;
      while (index < items.Length)
      {
        // Items are written while the offset is inside the reserved size. The first one past it
        // switches every remaining item to continuation blocks.
        if (offset < this.GetRecordSize())
        {
          Array.Copy(BitConverter.GetBytes((ushort) items[index].Length), 0, this.data, offset, 2);
          this.data[offset + 2] = 1;
          Array.Copy(Encoding.Unicode.GetBytes(items[index]), 0, this.data, offset + 3, items[index].Length * 2);
          offset += 3 + items[index].Length * 2;
          ++index;
        }
        else
        {
          // BitConverter.GetBytes(int) yields four bytes, and only the low two are copied into the
          // length field.
          int recordLength = this.GetRecordSize() - (start + 4) - 1;
          Array.Copy(BitConverter.GetBytes(recordLength), 0, this.data, start + 2, 2);
          this.continueBlocks = new ArrayList();
          // Each block has a 4-byte header with 60 as its first byte, and items start at position
          // 4. A block's used length (position − 4) is written into bytes 2 and 3 when it fills
          // up, and once more for the last block.
          byte[] block = new byte[8228];
          block[0] = 60;
          this.continueBlocks.Add(block);
          int position = 4;
          while (index < items.Length)
          {
            // The space check measures the item about to be written.
            if (position + 3 + 2 * items[index].Length > block.Length)
            {
              Array.Copy(BitConverter.GetBytes(position - 4), 0, block, 2, 2);
              block = new byte[8228];
              block[0] = 60;
              this.continueBlocks.Add(block);
              position = 4;
            }
            Array.Copy(BitConverter.GetBytes((ushort) items[index].Length), 0, block, position, 2);
            block[position + 2] = 1;
            Array.Copy(Encoding.Unicode.GetBytes(items[index]), 0, block, position + 3, items[index].Length * 2);
            position += 3 + items[index].Length * 2;
            ++index;
          }
          if (position > 4)
            Array.Copy(BitConverter.GetBytes(position - 4), 0, block, 2, 2);
        }
      }
    }
    if (selectionType != 0 && selections != null && selections.Count != 0)
    {
      foreach (ushort selected in selections)
        this.data[offset + selected] = 1;
      offset += lineCount;
    }
    return offset - start;
  }

  /// <summary>
  /// Same layout as WriteScrollFormula but with identifier 20 and different fixed bytes. It returns
  /// 11 plus the formula length.
  /// </summary>
  private int WriteLinkFormula(int offset, byte[] formula)
  {
    this.data[offset] = 20;
    this.data[offset + 2] = (byte) (7 + formula.Length);
    offset += 4;
    this.data[offset] = (byte) formula.Length;
    this.data[offset + 2] = 184;
    this.data[offset + 3] = 44;
    this.data[offset + 4] = 202;
    this.data[offset + 5] = 1;
    Array.Copy(formula, 0, this.data, offset + 6, formula.Length);
    return 11 + formula.Length;
  }

  /// <summary>
  /// Writes two 6-byte sub-records followed by a picture formula. The formula is either a fixed
  /// 20-byte external reference, when the source is linked and both its sheet index and name can be
  /// resolved, or a longer form carrying the ProgId and storage id. Extra records follow last.
  /// </summary>
  internal void WritePictureNode(FileSource source)
  {
    this.ReservBytes((short) 26);
    int formulaLength = 0;
    byte[] progIdBytes = null;
    bool padded = false;
    byte[] linkFormula = null;
    bool linked = source.HasExternalLink();
    if (linked)
    {
      linkFormula = new byte[] { 9, 0, 16, 0, 14, 0, 7, 0, 232, 72, 230, 4, 57, 0, 0, 0, 0, 0, 0, 0 };
      int sheetIndex = source.ExternSheetIndex();
      // An external link falls back to the ProgId form when there is no sheet index. It also falls
      // back when no child reference of that book matches StorageId.
      if (sheetIndex == -1)
      {
        linked = false;
      }
      else
      {
        ExternalBook book = source.SourceInfo().ExternalBooks().GetBook(sheetIndex);
        int nameIndex = -1;
        for (int index = 0; index < book.Children().Count; ++index)
        {
          SheetReference reference = (SheetReference) book.Children()[index];
          if (reference.Id() == source.StorageId())
          {
            // The name index is one-based: a match at child position 0 is written as 1.
            nameIndex = index + 1;
            break;
          }
        }
        if (nameIndex == -1)
        {
          linked = false;
        }
        else
        {
          Array.Copy(BitConverter.GetBytes(sheetIndex), 0, linkFormula, 13, 2);
          Array.Copy(BitConverter.GetBytes(nameIndex), 0, linkFormula, 15, 2);
          // The 20-byte array already includes its 4-byte header, so the payload length is 16.
          formulaLength = linkFormula.Length - 4;
        }
      }
    }
    if (!linked)
    {
      progIdBytes = StringCodec.ToLatin1Bytes(source.ProgId());
      // The payload is 2 length bytes + 12 fixed bytes + 3 bytes of count and flag + the ProgId
      // bytes + 4 storage-id bytes = 21 + n. With n = 12 that is 33, which is odd, so it is padded
      // to 34.
      formulaLength = 21 + progIdBytes.Length;
      padded = formulaLength % 2 != 0;
      if (padded)
        ++formulaLength;
    }
    // 12 covers the two 6-byte sub-records and 4 covers the formula header. The reservation must
    // happen before `data` is allocated.
    this.ReservBytes((short) (this.GetRecordSize() + (short) (12 + formulaLength + 4)));
    int extraLength = this.MeasureNode(source);
    this.ReservBytes((short) (this.GetRecordSize() + (short) extraLength));
    this.data = new byte[this.GetRecordSize()];
    int offset = this.WriteAttributes(source);
    this.data[offset] = 7;
    this.data[offset + 2] = 2;
    this.data[offset + 4] = 2;
    offset += 6;
    this.data[offset] = 8;
    this.data[offset + 2] = 2;
    this.data[offset + 4] = source.OptionFlags();
    offset += 6;
    if (linked)
    {
      Array.Copy(linkFormula, 0, this.data, offset, linkFormula.Length);
      offset += linkFormula.Length;
    }
    else
    {
      this.data[offset] = 9;
      Array.Copy(BitConverter.GetBytes((ushort) formulaLength), 0, this.data, offset + 2, 2);
      offset += 4;
      // The inner length is 6 less than the payload length, so 28 for a padded length of 34.
      Array.Copy(BitConverter.GetBytes((ushort) (formulaLength - 6)), 0, this.data, offset, 2);
      offset += 2;
      byte[] formulaHeader = new byte[] { 5, 0, 148, 14, 202, 1, 2, 220, 19, 168, 1, 3 };
      Array.Copy(formulaHeader, 0, this.data, offset, formulaHeader.Length);
      offset += formulaHeader.Length;
      Array.Copy(BitConverter.GetBytes((ushort) source.ProgId().Length), 0, this.data, offset, 2);
      // The flag is 0 when the encoded ProgId has one byte per character and 1 otherwise.
      this.data[offset + 2] = progIdBytes.Length == source.ProgId().Length ? (byte) 0 : (byte) 1;
      offset += 3;
      Array.Copy(progIdBytes, 0, this.data, offset, progIdBytes.Length);
      offset += progIdBytes.Length;
      // The padding byte is skipped and stays zero, so the storage id starts at an even payload
      // length.
      if (padded)
        ++offset;
      Array.Copy(BitConverter.GetBytes(source.StorageId()), 0, this.data, offset, 4);
      offset += 4;
    }
    if (extraLength == 0)
      return;
    foreach (byte[] record in source.GetTarget().ExtraRecords)
    {
      Array.Copy(record, 0, this.data, offset, record.Length);
      offset += record.Length;
    }
  }

  /// <summary>
  /// Requires `data` to hold at least 22 bytes. It fills the 4-byte header and the 18-byte payload
  /// and returns 22, the offset where kind-specific sub-records begin.
  /// </summary>
  internal int WriteAttributes(ShapeObject shape)
  {
    this.data[0] = 21;
    this.data[2] = 18;
    int offset = 4;
    RecordKind2 kind = shape.GetState();
    // ActiveX controls are written with kind byte 8. Every other kind writes its own enum value.
    if (kind != RecordKind2.ActiveXControl)
      this.data[offset] = (byte) shape.GetState();
    else
      this.data[offset] = 8;
    Array.Copy(BitConverter.GetBytes(shape.GetFlags()), 0, this.data, offset + 2, 2);
    // Byte 8 collects the lock (1) and visibility (16) bits. Byte 9 collects the target's UI (1),
    // needs-recalc (32) and always-recalc (64) bits.
    if (shape.IsLocked())
      this.data[offset + 4] |= 1;
    if (shape.IsVisible2())
      this.data[offset + 4] |= 16;
    if (shape.GetTarget().IsUIObject())
      this.data[offset + 5] |= 1;
    if (shape.GetTarget().NeedsRecalc())
      this.data[offset + 5] |= 32;
    if (shape.GetTarget().AlwaysRecalc())
      this.data[offset + 5] |= 64;
    offset += 18;
    return offset;
  }

  /// <summary>
  /// Produces a range reference with 16-bit rows and columns stored as single bytes in 2-byte
  /// slots. With sheet 2, rows 0 to 9 and columns 1 to 3, the result is 59,2,0,0,0,9,0,1,0,3,0.
  /// Without a sheet (-1), the result is 9 bytes with leading byte 37.
  /// </summary>
  internal byte[] BuildStreamHeader(int sheetIndex, CellRange range)
  {
    byte[] header = null;
    int offset = 1;
    if (sheetIndex == -1)
    {
      header = new byte[9];
      header[0] = 37;
    }
    else
    {
      header = new byte[11];
      header[0] = 59;
      Array.Copy(BitConverter.GetBytes((ushort) sheetIndex), 0, header, 1, 2);
      offset = 3;
    }
    Array.Copy(BitConverter.GetBytes((ushort) range.FirstRow), 0, header, offset, 2);
    Array.Copy(BitConverter.GetBytes((ushort) range.LastRow), 0, header, offset + 2, 2);
    header[offset + 4] = (byte) range.FirstColumn;
    header[offset + 6] = (byte) range.LastColumn;
    return header;
  }

  /// <summary>
  /// The main record is 2 bytes of code, 2 bytes of size, then `data`. It expects the size to equal
  /// data.Length, which holds whenever `data` was allocated from GetRecordSize().
  /// </summary>
  internal void Flush(ByteSink sink)
  {
    byte[] record = new byte[this.data.Length + 4];
    Array.Copy(BitConverter.GetBytes(this.GetRecordCode()), 0, record, 0, 2);
    Array.Copy(BitConverter.GetBytes(this.GetRecordSize()), 0, record, 2, 2);
    Array.Copy(this.data, 0, record, 4, this.data.Length);
    sink.Write(record);
    if (this.continueBlocks == null)
      return;
    for (int index = 0; index < this.continueBlocks.Count; ++index)
    {
      byte[] block = (byte[]) this.continueBlocks[index];
      // Only the 4-byte header and the used part of each block are written, not the full 8228
      // bytes.
      int length = BitConverter.ToInt16(block, 2);
      sink.Write(block, length + 4);
    }
  }
}

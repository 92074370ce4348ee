/*
 * Holds a view's name, label, option bits and revision, plus five EntryLists (all, column, row,
 * data, page) built over one shared CellRecord14 context. CopyFrom pushes another view's settings
 * into the context's entries, groups, headers, footers and summaries, and may move the context's
 * Default entry between headers and footers. WriteTo serializes everything as a record tagged 0xb0
 * and fills in its 2-byte length at the end. ByteSize reports 48 bytes plus the name and label
 * byte lengths.
 */
using System;
using System.Text;

internal partial class PivotViewRecord {
    internal CellRecord14 Context;
    internal EntryList AllFields;
    internal EntryList DataFields;
    internal EntryList RowFields;
    internal EntryList ColumnFields;
    internal EntryList PageFields;
    internal string Name;
    internal string Label;
    /// <summary>
    /// Bit set that SetOption edits and HasOption tests; both constructors start it at 0x20f.
    /// </summary>
    internal ushort Options;
    internal short Revision;

    /// <summary>
    /// Name stays null here, and AllFields is built with ContentKind2.None instead of from
    /// Context.Link as in the named constructor.
    /// </summary>
    internal PivotViewRecord(CellRecord14 A_0) {
        this.Context = A_0;
        this.Label = "";
        this.Options = 0x20f;
        this.Revision = 1;
        this.AllFields = new EntryList(this.Context, ContentKind2.None);
        this.ColumnFields = new EntryList(this.Context, ContentKind2.Column);
        this.RowFields = new EntryList(this.Context, ContentKind2.Row);
        this.DataFields = new EntryList(this.Context, ContentKind2.Data);
        this.PageFields = new EntryList(this.Context, ContentKind2.Page);
    }

    internal PivotViewRecord(CellRecord14 A_0, string A_1) {
        this.Context = A_0;
        this.Name = A_1;
        this.Label = "";
        this.Options = 0x20f;
        this.Revision = 1;
        this.AllFields = new EntryList(this.Context, this.Context.Link);
        this.ColumnFields = new EntryList(this.Context, ContentKind2.Column);
        this.RowFields = new EntryList(this.Context, ContentKind2.Row);
        this.DataFields = new EntryList(this.Context, ContentKind2.Data);
        this.PageFields = new EntryList(this.Context, ContentKind2.Page);
    }

    /// <summary>
    /// Replaces only AllFields, building it anew from Context.Link and A_0; the other four lists
    /// keep their contents.
    /// </summary>
    internal void RebuildAllFields(int A_0) {
        this.AllFields = new EntryList(this.Context, this.Context.Link, A_0);
    }

    /// <summary>
    /// Copies the scalar settings, then maps each source list onto the context's own collections,
    /// which must already hold matching items. Headers, Footers and Summaries are written only when
    /// the looked-up index is in range; Entries and Groups are indexed without that check.
    /// </summary>
    internal void CopyFrom(PivotViewRecord A_0) {
        this.Name = A_0.Name;
        this.Label = A_0.Label;
        this.Options = A_0.Options;
        this.Revision = A_0.Revision;
        int num = 0;
        int num2 = 0;
        // The n-th AllFields item of the source overwrites the n-th item of the context's Entries.
        foreach (CellEntry3 element in A_0.AllFields.Items) {
            this.Context.Entries().ItemAt(num2).CopyFrom(element);
            num2++;
        }
        foreach (CellEntry3 info2 in A_0.DataFields.Items) {
            num = this.Context.IndexOfPosition(ContentKind2.Data, info2.Position());
            this.Context.Groups().ItemAt(num).CopyFrom(info2);
        }
        foreach (CellEntry3 info3 in A_0.ColumnFields.Items) {
            // A negative position is not looked up; it moves Default from Footers to Headers,
            // relabelled Column, but only while Default is a Row, so repeated entries move it at
            // most once.
            if (info3.Position() >= 0) {
                num = this.Context.IndexOfPosition(ContentKind2.Column, info3.Position());
                if (num >= 0 && num < this.Context.Headers().Count()) {
                    this.Context.Headers().ItemAt(num).CopyFrom(info3);
                }
            } else if (this.Context.Default().Kind == ContentKind2.Row) {
                this.Context.Footers().DetachFromIndex(this.Context.Default());
                this.Context.Default().Kind = ContentKind2.Column;
                this.Context.Headers().Items.Add(this.Context.Default());
            }
        }
        // Mirror of the column loop: a negative position moves Default from Headers to Footers,
        // relabelled Row, only while it is a Column.
        foreach (CellEntry3 info4 in A_0.RowFields.Items) {
            if (info4.Position() >= 0) {
                num = this.Context.IndexOfPosition(ContentKind2.Row, info4.Position());
                if (num >= 0 && num < this.Context.Footers().Count()) {
                    this.Context.Footers().ItemAt(num).CopyFrom(info4);
                }
            } else if (this.Context.Default().Kind == ContentKind2.Column) {
                this.Context.Headers().DetachFromIndex(this.Context.Default());
                this.Context.Default().Kind = ContentKind2.Row;
                this.Context.Footers().Items.Add(this.Context.Default());
            }
        }
        foreach (CellEntry3 info5 in A_0.PageFields.Items) {
            num = this.Context.IndexOfPosition(ContentKind2.Page, info5.Position());
            if (num >= 0 && num < this.Context.Summaries().Count()) {
                this.Context.Summaries().ItemAt(num).CopyFrom(info5);
            }
        }
    }

    /// <summary>
    /// Clears the mask bits, then sets them back only when A_0 is true; e.g. 0x20f with
    /// SetOption(false, 0x8) gives 0x207, and SetOption(true, 0x10) then gives 0x217.
    /// </summary>
    internal void SetOption(bool A_0, int A_1) {
        this.Options = (ushort) (this.Options & ((int) (~A_1 & 0xffff)));
        this.Options = (ushort) (this.Options | ((ushort) (A_0 ? A_1 : 0)));
    }

    /// <summary>
    /// True when any bit of the mask is set, so a multi-bit mask does not demand all of them.
    /// </summary>
    internal bool HasOption(int A_0) {
        return ((this.Options & A_0) != 0);
    }

    internal int ByteSize {
        get {
            int num = NameValidator.ByteLength(this.Name);
            return ((0x30 + num) + NameValidator.ByteLength(this.Label));
        }
    }

    /// <summary>
    /// Writes at offset A_1 of A_0 and returns the bytes written, including the 4-byte header; A_0
    /// must already be large enough.
    /// </summary>
    internal int WriteTo(byte[] A_0, int A_1) {
        int num2;
        // Bytes 0-1 hold type 0xb0 in little-endian order; bytes 2-3 are filled only at the end,
        // once the body length is known.
        A_0[A_1] = 0xb0;
        A_0[A_1 + 1] = 0;
        int num = A_1 + 4;
        // The context's location range takes 8 bytes, as the following advance assumes.
        RecordTable.WriteRange(A_0, num, this.Context.Location());
        num += 8;
        CellBounds info = this.Context.DataOrigin();
        // By default the two rows are Left+1 and Top+1; e.g. with Left 2 and Top 3 that gives 3
        // and 4. When there are data and row fields but no column fields, both become Top+1 (4 in
        // that example).
        int headRow = info.Left + 1;
        int dataRow = info.Top + 1;
        if (this.DataFields.Count() != 0 && this.RowFields.Count() != 0 && this.ColumnFields.Count() == 0) {
            headRow = dataRow = info.Top + 1;
        }
        Array.Copy(BitConverter.GetBytes((ushort) headRow), 0, A_0, num, 2);
        Array.Copy(BitConverter.GetBytes((ushort) dataRow), 0, A_0, num + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort) info.Right), 0, A_0, num + 4, 2);
        num += 6;
        // The source cache index is followed by a zero word.
        Array.Copy(BitConverter.GetBytes((short) this.Context.Link.CacheIndex()), 0, A_0, num, 2);
        Array.Copy(BitConverter.GetBytes((short) 0), 0, A_0, num + 2, 2);
        num += 4;
        // With two or more data fields, the first word gives Default's side (1 for Row, 2 for
        // Column) and the second its index. 0xFFFF stands for the last slot on that side; e.g.
        // with 3 footers and index 2 it writes 0xFFFF. With fewer data fields the pair is always 1
        // and 0xFFFF.
        if (this.DataFields.Count() >= 2) {
            CellEntry3 dataAxis = this.Context.Default();
            int position = dataAxis.Index();
            ContentKind2 kind = dataAxis.Kind;
            if (kind == ContentKind2.Row) {
                Array.Copy(BitConverter.GetBytes((short) 1), 0, A_0, num, 2);
                if (position == (this.Context.Footers().Count() - 1)) {
                    position = -1;
                }
            } else if (kind == ContentKind2.Column) {
                Array.Copy(BitConverter.GetBytes((short) 2), 0, A_0, num, 2);
                if (position == (this.Context.Headers().Count() - 1)) {
                    position = -1;
                }
            }
            if (position != -1) {
                Array.Copy(BitConverter.GetBytes((ushort) position), 0, A_0, num + 2, 2);
            } else {
                Array.Copy(BitConverter.GetBytes((ushort) 0xffff), 0, A_0, num + 2, 2);
            }
        } else {
            Array.Copy(BitConverter.GetBytes((short) 1), 0, A_0, num, 2);
            Array.Copy(BitConverter.GetBytes((ushort) 0xffff), 0, A_0, num + 2, 2);
        }
        num += 4;
        Array.Copy(BitConverter.GetBytes((short) this.AllFields.Count()), 0, A_0, num, 2);
        num += 2;
        Array.Copy(BitConverter.GetBytes((short) this.RowFields.Count()), 0, A_0, num, 2);
        Array.Copy(BitConverter.GetBytes((short) this.ColumnFields.Count()), 0, A_0, num + 2, 2);
        Array.Copy(BitConverter.GetBytes((short) this.PageFields.Count()), 0, A_0, num + 4, 2);
        Array.Copy(BitConverter.GetBytes((short) this.DataFields.Count()), 0, A_0, num + 6, 2);
        num += 8;
        // A zero row or column count is written as 1.
        int[] numArray = new int[] { this.Context.RowCount(), this.Context.ColumnCount() };
        numArray[0] = (numArray[0] == 0) ? 1 : numArray[0];
        numArray[1] = (numArray[1] == 0) ? 1 : numArray[1];
        Array.Copy(BitConverter.GetBytes((short) numArray[0]), 0, A_0, num, 2);
        Array.Copy(BitConverter.GetBytes((short) numArray[1]), 0, A_0, num + 2, 2);
        num += 4;
        Array.Copy(BitConverter.GetBytes(this.Options), 0, A_0, num, 2);
        num += 2;
        Array.Copy(BitConverter.GetBytes(this.Revision), 0, A_0, num, 2);
        num += 2;
        // Both character counts come before both strings, so Name and Label follow back to back
        // after the two prefixes.
        int length = this.Name.Length;
        Array.Copy(BitConverter.GetBytes((short) length), 0, A_0, num, 2);
        num += 2;
        num2 = this.Label.Length;
        Array.Copy(BitConverter.GetBytes((short) num2), 0, A_0, num, 2);
        num += 2;
        num += StringDecoder.WriteString(A_0, num, this.Name);
        num += StringDecoder.WriteString(A_0, num, this.Label);
        // Stores the number of bytes after the 4-byte header; e.g. starting at 100 and ending at
        // 160 it stores 56, and the method returns 60.
        Array.Copy(BitConverter.GetBytes((short) ((num - A_1) - 4)), 0, A_0, A_1 + 2, 2);
        return (num - A_1);
    }
}

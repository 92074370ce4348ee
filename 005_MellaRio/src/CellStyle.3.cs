/*
 * Holds one text style: italic, edge, underline, script, locked, shadowed, outlined, fill-pattern
 * and wrapped states packed into the int flags, plus weight, a signed offset amount, row height in
 * twentieths of a point, a caption and a colour kept in the BorderSpec Fill. Most setters call
 * RaiseChange, which sets a bit in the changes mask and then notifies the tag object. IsFlagged
 * reads that mask, and Assign uses it to copy only the flagged properties from another style.
 * LoadFromBytes fills a style from a fixed binary layout, and the IsSame methods compare different
 * subsets of the fields.
 */
using MellaRio.Core;
using MellaRio.Core.IO;
using MellaRio.Core.Spreadsheet;
using System;
using System.Text;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

[Serializable]
internal partial class CellStyle
{
	/// <summary>
	/// Set by SetRevision, by LoadFromBytes from byte 12, and by the caption setters, which store
	/// 134 for a few fixed caption values and 0 for any other caption.
	/// </summary>
	private byte revision;

	/// <summary>
	/// Holds the colour; when Fill.fnj() reports true, GetColor returns black and MeasureLength
	/// returns 32767.
	/// </summary>
	internal BorderSpec Fill;

	/// <summary>
	/// Left null by the three-argument constructor when it is given a null context.
	/// </summary>
	internal WorkbookContext2 Container;

	/// <summary>
	/// Owner told of changes by RaiseChange; only CellFormat and CellRecord3 tags get a call, and
	/// any other object is ignored.
	/// </summary>
	private object tag;

	/// <summary>
	/// Height in twentieths of a point, so the default 200 reads back as 10 points.
	/// </summary>
	private ushort rowHeight;

	/// <summary>
	/// Signed offset: GetSignum maps a negative value to 2, a positive one to 1 and zero to 0; the
	/// percent accessors scale it against EpochDates.knm.
	/// </summary>
	private int amount;

	private byte level;

	/// <summary>
	/// 400 is the normal weight; IsBold treats 700 and above as bold, so 800 and 900 also count.
	/// </summary>
	private short weight = 400;

	private string caption;

	/// <summary>
	/// When null or empty, GetDisplayText falls back to caption.
	/// </summary>
	private string displayText;

	/// <summary>
	/// Bit layout: 4 italic, 24 (bits 3-4) edge, 96 (bits 5-6) underline, 384 (bits 7-8) script,
	/// 512 locked, 1024 shadowed, 2048 outlined, 126976 (bits 12-16) fill pattern, 131072 wrapped.
	/// </summary>
	private int flags;

	private int index = -1;

	/// <summary>
	/// One bit per ChangeKind; RaiseChange sets the bits, IsFlagged reads them and ClearAttributes
	/// zeroes them.
	/// </summary>
	private short changes;

        /// <summary>
        /// Gives a fixed string for the Builtin and Function script states and null for None.
        /// </summary>
        internal string BuildLabel()
        {
            switch (GetScript())
            {
                case CellFormatFlags.Builtin:
                    return "";

                case CellFormatFlags.Function:
                    return "";
            }
            return null;
        }

        /// <summary>
        /// Null or empty input clears the script. Any other input is lower-cased and matched
        /// against fixed names, and a name that matches none leaves the script as it was.
        /// SetScript(None) clears the bits without recording a change.
        /// </summary>
        internal void ApplyName(string A_0)
        {
            if (A_0 == null)
            {
                SetScript(CellFormatFlags.None);
            }
            else if (A_0 == "")
            {
                SetScript(CellFormatFlags.None);
            }
            else
            {
                string a = A_0.ToLower();
                if (a == "")
                {
                    SetScript(CellFormatFlags.Builtin);
                }
                else if (a == "")
                {
                    SetScript(CellFormatFlags.Function);
                }
                else if (a == "")
                {
                    SetScript(CellFormatFlags.None);
                }
            }
        }

        internal byte GetRevision()
        {
            return this.revision;
        }

        internal void SetRevision(byte A_0)
        {
            this.revision = A_0;
            // Sets the YextCellComment bit (4) in changes.
            RaiseChange(ChangeKind.YextCellComment);
        }

	    /// <summary>
	    /// Returns the 32767 cap when Fill has no colour set; otherwise Fill.fni computes the
	    /// result from Container with the same cap, and its out flag is discarded.
	    /// </summary>
	    internal int MeasureLength()
        {
            if (Fill.fnj())
            {
                return 32767;
            }
            bool a = false;
            int b = Fill.fni(Container, 32767, out a);
            return b;
        }

        /// <summary>
        /// Assigns fields directly, so changes stays zero and the tag is not notified. Weight 400
        /// and index -1 come from the field initializers.
        /// </summary>
        internal CellStyle(WorkbookContext2 A_0, object A_1)
        {
            caption = "";
            rowHeight = 200;
            Container = A_0;
            tag = A_1;
            Fill = new BorderSpec(false);
            Fill.fnj(true);
            level = 2;
        }

        /// <summary>
        /// With a context, caption and row height are taken from the first style in A_0.rea() when
        /// that collection has any; otherwise they come from the values under A_0.rcp().acwp().
        /// </summary>
        internal CellStyle(WorkbookContext2 A_0, object A_1, bool A_2)
        {
            if (A_0 == null)
            {
                caption = "";
                rowHeight = 200;
            }
            else
            {
                if (A_0.rea().Count > 0)
                {
                    CellStyle a = (CellStyle)A_0.rea()[0];
                    caption = a.GetCaption();
                    rowHeight = a.rowHeight;
                }
                else
                {
                    caption = A_0.rcp().acwp().xgl();
                    rowHeight = A_0.rcp().acwp().xff();
                }
                Container = A_0;
            }
            tag = A_1;
            Fill = new BorderSpec(A_2);
            Fill.fnj(true);
            level = 2;
        }

        internal object GetTag()
        {
            return tag;
        }

        internal void SetTag(object A_0)
        {
            tag = A_0;
        }

        internal bool HasTag()
        {
            // True only when tag is a CellRecord3; a null tag fails the type test.
            return tag is CellRecord3 && tag != null;
        }

        public bool IsItalic()
        {
            return (flags & 4) != 0;
        }

        public void SetItalic(bool A_0)
        {
            if (A_0)
            {
                flags |=4;
            }
            else
            {
                // -5 is ~4, so only the italic bit is cleared.
                flags &=-5;
            }
            RaiseChange(ChangeKind.XflComment);
        }

        public bool IsBold()
        {
            return weight >= 700;
        }

        /// <summary>
        /// Records XestCF1, which also pushes the row height to a CellRecord3 tag.
        /// </summary>
        public void ApplyBoldWeight(bool A_0)
        {
            if (A_0)
            {
                weight = 700;
            }
            else
            {
                weight = 400;
            }
            RaiseChange(ChangeKind.XestCF1);
        }

        /// <summary>
        /// Same weights as ApplyBoldWeight, but records no change and does not notify the tag.
        /// </summary>
        internal void SetBold(bool A_0)
        {
            if (A_0)
            {
                weight = 700;
            }
            else
            {
                weight = 400;
            }
        }

        public UnderlineKind GetUnderline()
        {
            // Bits 5-6: 1 maps to xlReplace and 2 to xlAdd, while 0 or 3 map to xlReplaceOrAdd.
            // For example, flags 64 gives (64 & 96) >> 5 = 2, which is xlAdd.
            int a = (flags & 96) >> 5;
            switch (a)
            {
                case 1:
                    return UnderlineKind.xlReplace;

                case 2:
                    return UnderlineKind.xlAdd;
            }
            return UnderlineKind.xlReplaceOrAdd;
        }

        public void SetUnderline(UnderlineKind A_0)
        {
            // -97 is ~96, which clears both underline bits; xlReplaceOrAdd then leaves them at
            // zero.
            flags &=-97;
            UnderlineKind a = A_0;
            switch (a)
            {
                case UnderlineKind.xlAdd:
                    flags |=64;
                    break;

                case UnderlineKind.xlReplace:
                    flags |=32;
                    break;
            }
        }

        public EdgeKind GetEdge()
        {
            // Bits 3-4: 1 maps to xltNone and 2 to xltAbsolute, while 0 or 3 map to xltAll.
            int a = (flags & 24) >> 3;
            switch (a)
            {
                case 1:
                    return EdgeKind.xltNone;

                case 2:
                    return EdgeKind.xltAbsolute;
            }
            return EdgeKind.xltAll;
        }

        public void SetEdge(EdgeKind A_0)
        {
            // -25 is ~24, which clears both edge bits before the new value is set.
            flags &=-25;
            EdgeKind a = A_0;
            switch (a)
            {
                case EdgeKind.xltNone:
                    flags |=8;
                    break;

                case EdgeKind.xltAbsolute:
                    flags |=16;
                    break;
            }
            RaiseChange(ChangeKind.ExclPwd);
        }

        public bool IsEdgeNone()
        {
            return GetEdge() == EdgeKind.xltNone;
        }

        /// <summary>
        /// True forces the edge to xltNone. False resets it to xltAll only if it is currently
        /// xltNone, so an xltAbsolute edge stays. Each path records ExclPwd, either through SetEdge
        /// or directly.
        /// </summary>
        public void SetDiagonalBorder(bool A_0)
        {
            if (A_0)
            {
                SetEdge(EdgeKind.xltNone);
                return;
            }
            if (GetEdge() == EdgeKind.xltNone)
            {
                SetEdge(EdgeKind.xltAll);
                return;
            }
            RaiseChange(ChangeKind.ExclPwd);
        }

        internal byte GetSignum()
        {
            if (amount < 0)
            {
                return 2;
            }
            if (amount > 0)
            {
                return 1;
            }
            return 0;
        }

        internal int GetAmount()
        {
            return amount;
        }

        internal void SetAmount(int A_0)
        {
            amount = A_0;
            RaiseChange(ChangeKind.ExtPencil);
        }

        public double GetPercent()
        {
            // Percent of EpochDates.knm: an amount equal to knm gives 100.
            return (double)amount / (double)EpochDates.knm * 100f;
        }

        public void SetPercent(double A_0)
        {
            // Math.Truncate rounds toward zero, so a percent that does not land on a whole amount
            // loses its fraction.
            amount = (int) Math.Truncate(A_0 / 100 * (double)EpochDates.knm);
            RaiseChange(ChangeKind.ExtPencil);
        }

        public bool IsPositive()
        {
            return amount > 0;
        }

        /// <summary>
        /// True sets amount to 30 percent of knm only when amount is not already positive. False
        /// zeroes a positive amount and leaves a negative one alone. The product is taken before
        /// dividing, so integer truncation happens once.
        /// </summary>
        public void SetScaled(bool A_0)
        {
            if (A_0)
            {
                if (amount <= 0)
                {
                    amount = 30 * EpochDates.knm / 100;
                }
            }
            else if (amount > 0)
            {
                amount = 0;
            }
            RaiseChange(ChangeKind.ExtPencil);
        }

        public bool IsNegative()
        {
            return amount < 0;
        }

        /// <summary>
        /// Mirror of SetScaled with -25 percent: true replaces a zero or positive amount, and false
        /// clears only a negative one.
        /// </summary>
        public void SetReduced(bool A_0)
        {
            if (A_0)
            {
                if (amount >= 0)
                {
                    amount = -25 * EpochDates.knm / 100;
                }
            }
            else if (amount < 0)
            {
                amount = 0;
            }
            RaiseChange(ChangeKind.ExtPencil);
        }

        internal int GetWeight()
        {
            return weight;
        }

        internal void SetWeight(int A_0)
        {
            // Values outside 0..900 are ignored with no change recorded.
            if (A_0 < 0 || A_0 > 900)
            {
                return;
            }
            if (A_0 == 0)
            {
                weight = 400;
            }
            else
            {
                // Rounds down to whole hundreds: 650 becomes 600 and 50 becomes 0.
                weight = (short)(A_0 / 100 * 100);
            }
            RaiseChange(ChangeKind.XestCF1);
        }

        public FillPattern3 GetFillPattern()
        {
            // Bits 12-16 give five bits, so pattern values 0..31.
            return (FillPattern3)((flags & 126976) >> 12);
        }

        public void SetFillPattern(FillPattern3 A_0)
        {
            byte a = (byte)A_0;
            // -126977 is ~126976, which clears the pattern bits. The byte is shifted into place,
            // so a value above 31 would reach bit 17, the wrapped flag.
            flags &=-126977;
            flags |= a << 12;
            RaiseChange(ChangeKind.XestrEx);
        }

        internal byte GetLevel()
        {
            return level;
        }

        internal void SetLevel(byte A_0)
        {
            level = A_0;
            // XumProc is one of the kinds for which RaiseChange updates a CellRecord3 tag.
            RaiseChange(ChangeKind.XumProc);
        }

        public string GetCaption()
        {
            return caption;
        }

        /// <summary>
        /// Records CwDefRowOffset and recomputes revision from the caption, then clears the script
        /// bits through SetScript(None).
        /// </summary>
        public void SetCaption(string A_0)
        {
            caption = A_0;
            RaiseChange(ChangeKind.CwDefRowOffset);
            if (caption == "")
            {
                revision = 134;
            }
            else if (caption == "")
            {
                revision = 134;
            }
            else if (caption == "")
            {
                revision = 134;
            }
            else
            {
                revision = 0;
            }
            SetScript(CellFormatFlags.None);
        }

        /// <summary>
        /// Same as SetCaption but keeps the current script bits.
        /// </summary>
        internal void SetLabel(string A_0)
        {
            caption = A_0;
            RaiseChange(ChangeKind.CwDefRowOffset);
            if (caption == "")
            {
                revision = 134;
            }
            else if (caption == "")
            {
                revision = 134;
            }
            else if (caption == "")
            {
                revision = 134;
            }
            else
            {
                revision = 0;
            }
        }

        /// <summary>
        /// Same as SetCaption, but finishes by setting the given script; passing None clears the
        /// script without recording NsinfCF.
        /// </summary>
        internal void SetLabelWithScript(string A_0, CellFormatFlags A_1)
        {
            caption = A_0;
            RaiseChange(ChangeKind.CwDefRowOffset);
            if (caption == "")
            {
                revision = 134;
            }
            else if (caption == "")
            {
                revision = 134;
            }
            else if (caption == "")
            {
                revision = 134;
            }
            else
            {
                revision = 0;
            }
            SetScript(A_1);
        }

        internal string GetDisplayText()
        {
            if (string.IsNullOrEmpty(displayText))
            {
                return caption;
            }
            return displayText;
        }

        internal void SetDisplayText(string A_0)
        {
            displayText = A_0;
        }

        public double GetRowHeightPoints()
        {
            // 200 twentieths gives 10.0 points.
            return (double)rowHeight / 20f;
        }

        public void SetRowHeightPoints(double A_0)
        {
            // Written as a negated range test so that NaN, which fails both comparisons, also
            // throws.
            if (!(A_0 >= 1d && A_0 <= 409))
            {
                throw new FormulaParseException(ErrorCode.Graph, RecordTableEnumerator.b("", 12));
            }
            // Truncates to whole twentieths: 12.34 points becomes 246.8, which is stored as 246.
            rowHeight = (ushort) Math.Truncate(A_0 * 20);
            RaiseChange(ChangeKind.NmselCFIdx);
        }

        public int GetRowHeightTwips()
        {
            // Integer division drops fractional points: a stored 250 returns 12.
            return (short)(rowHeight / 20);
        }

        /// <summary>
        /// Takes whole points from 1 to 409 and stores them times 20, so 409 gives 8180, which fits
        /// in a ushort.
        /// </summary>
        public void SetRowHeightTwips(int A_0)
        {
            if (A_0 < 1 || A_0 > 409)
            {
                throw new FormulaParseException(ErrorCode.Graph, RecordTableEnumerator.b("", 2));
            }
            rowHeight = (ushort)(A_0 * 20);
            RaiseChange(ChangeKind.NmselCFIdx);
        }

        /// <summary>
        /// Like SetRowHeightPoints but with no range check and no change recorded.
        /// </summary>
        internal void AssignRowHeight(double A_0)
        {
            rowHeight = (ushort) Math.Truncate(A_0 * 20);
        }

        internal int GetRowHeightRaw()
        {
            return rowHeight;
        }

        internal void SetRowHeightRaw(int A_0)
        {
            // Takes raw twentieths; the cast to ushort keeps only the low 16 bits.
            rowHeight = (ushort)A_0;
            RaiseChange(ChangeKind.NmselCFIdx);
        }

        public ColorReference GetColorReference()
        {
            // Only a colour stored with the ExcelPOI property kind is returned as a reference;
            // other kinds give null.
            if (Fill.fnk() == BorderProperty.ExcelPOI)
            {
                ColorData a = ByteTextFormatter.vxh(Fill.fnm());
                return new ColorReference(a, Fill.fnn());
            }
            return null;
        }

        public void SetColorReference(ColorReference A_0)
        {
            Fill.fni(BorderProperty.ExcelPOI, ByteTextFormatter.vxi(A_0.adkq()));
            Fill.fnj(A_0.adkr());
            RaiseChange(ChangeKind.JaCF);
        }

        public Color GetColor()
        {
            if (Fill.fnj())
            {
                return Color.Black;
            }
            // Resolves the stored colour through the container's rcp() object.
            return Fill.fnl(Container.rcp());
        }

        public void SetColor(Color A_0)
        {
            // Color.Empty marks Fill as unset instead of storing an ARGB value.
            if (A_0.IsEmpty)
            {
                Fill.fnj(true);
            }
            else
            {
                Fill.fni(BorderProperty.PaletteIndex, A_0.ToArgb());
            }
            // Called on both paths, after the unset mark or the stored value.
            Fill.fni();
            RaiseChange(ChangeKind.JaCF);
        }

        public bool IsSameAs(CellStyle A_0)
        {
            // Ignores amount, level, revision, changes and index.
            return Fill.fnl(A_0.Fill) && rowHeight == A_0.rowHeight && caption == A_0.caption && flags == A_0.flags && weight == A_0.weight;
        }

        internal bool IsSameLayout(CellStyle A_0)
        {
            // Same fields as IsSameAs plus amount.
            return Fill.fnl(A_0.Fill) && rowHeight == A_0.rowHeight && caption == A_0.caption && flags == A_0.flags && weight == A_0.weight && amount == A_0.amount;
        }

        internal bool IsSameFormat(CellStyle A_0)
        {
            // Also compares the changes mask, so two styles with equal values but different change
            // histories differ.
            return weight == A_0.weight && changes == A_0.changes && caption == A_0.caption && rowHeight == A_0.rowHeight && amount == A_0.amount && flags == A_0.flags && Fill.fnl(A_0.Fill);
        }

        internal bool IsSameWithOptions(CellStyle A_0, Workbook2 A_1, Workbook2 A_2)
        {
            // Fill is compared through Fill.fnj with both workbooks instead of fnl.
            return flags == A_0.flags && amount == A_0.amount && rowHeight == A_0.rowHeight && caption == A_0.caption && weight == A_0.weight && Fill.fnj(A_0.Fill, A_1, A_2);
        }

        /// <summary>
        /// Fields are assigned directly, so no change bits are raised and the tag is not notified.
        /// The changes mask and index are copied too, while displayText and tag keep their own
        /// values.
        /// </summary>
        internal void CopyFrom(CellStyle A_0)
        {
            revision = A_0.revision;
            // When the containers differ and the source colour is an ExcelXML value, that value is
            // resolved against the source container and stored as a PaletteIndex. The copy then
            // does not need the other container to read it.
            if (Container == A_0.Container || A_0.Fill.fnk() != BorderProperty.ExcelXML)
            {
                Fill.fnj(A_0.Fill);
            }
            else
            {
                Fill.fni(BorderProperty.PaletteIndex, A_0.Fill.fni(A_0.Container.rcp()));
            }
            level = A_0.level;
            rowHeight = A_0.rowHeight;
            caption = A_0.caption;
            changes = A_0.changes;
            flags = A_0.flags;
            weight = A_0.weight;
            index = A_0.index;
            amount = A_0.amount;
        }

        internal int GetIndex()
        {
            return index;
        }

        internal void SetIndex(int A_0)
        {
            index = A_0;
        }

        public bool IsWrapped()
        {
            return (flags & 131072) != 0;
        }

        /// <summary>
        /// Sets or clears bit 17 (131072); -131073 is ~131072.
        /// </summary>
        public void SetWrapped(bool A_0)
        {
            if (A_0)
            {
                flags |=131072;
            }
            else
            {
                flags &=-131073;
            }
        }

        internal CellFormatFlags GetScript()
        {
            // Bits 7-8: 1 maps to Builtin and 2 to Function, while 0 or 3 map to None.
            int a = flags >> 7 & 3;
            switch (a)
            {
                case 1:
                    return CellFormatFlags.Builtin;

                case 2:
                    return CellFormatFlags.Function;
            }
            return CellFormatFlags.None;
        }

        internal void SetScript(CellFormatFlags A_0)
        {
            short a = 0;
            CellFormatFlags b = A_0;
            switch (b)
            {
                case CellFormatFlags.Builtin:
                    a = 1;
                    break;

                case CellFormatFlags.Function:
                    a = 2;
                    break;
            }
            // -385 is ~384, which clears both script bits. A None value leaves them at zero and
            // raises no change.
            flags &=-385;
            if (a != 0)
            {
                flags |= a << 7;
                RaiseChange(ChangeKind.NsinfCF);
            }
        }

        internal bool IsLocked()
        {
            return (flags & 512) != 0;
        }

        internal void SetLocked(bool A_0)
        {
            if (A_0)
            {
                flags |=512;
            }
            else
            {
                flags &=-513;
            }
            RaiseChange(ChangeKind.CntlSave);
        }

        internal bool IsShadowed()
        {
            return (flags & 1024) != 0;
        }

        internal void SetShadowed(bool A_0)
        {
            if (A_0)
            {
                flags |=1024;
            }
            else
            {
                flags &=-1025;
            }
            RaiseChange(ChangeKind.CntlCF);
        }

        internal bool IsOutlined()
        {
            return (flags & 2048) != 0;
        }

        internal void SetOutlined(bool A_0)
        {
            if (A_0)
            {
                flags |=2048;
            }
            else
            {
                flags &=-2049;
            }
            RaiseChange(ChangeKind.HvScrollEx);
        }

        internal void ClearAttributes()
        {
            changes = 0;
        }

        internal bool HasSameAttributes(CellStyle A_0)
        {
            return changes == A_0.changes;
        }

        /// <summary>
        /// Copies each property whose change bit is set on A_0, using this style's setters, so the
        /// same bits are raised here and the tag is notified. Only these eight kinds are
        /// transferred; flagged changes to level, revision, script, locked, shadowed or outlined
        /// are not.
        /// </summary>
        internal void Assign(CellStyle A_0)
        {
            if (A_0.IsFlagged(ChangeKind.CwDefRowOffset))
            {
                SetLabel(A_0.caption);
            }
            if (A_0.IsFlagged(ChangeKind.NmselCFIdx))
            {
                // Goes through whole points, so a height of 250 twentieths arrives as 240. A
                // source below 20 twentieths reads as 0 and makes SetRowHeightTwips throw.
                SetRowHeightTwips(A_0.GetRowHeightTwips());
            }
            if (A_0.IsFlagged(ChangeKind.JaCF))
            {
                // The direct Fill copy bypasses SetColor, so JaCF is raised by hand.
                Fill.fnj(A_0.Fill);
                RaiseChange(ChangeKind.JaCF);
            }
            if (A_0.IsFlagged(ChangeKind.XflComment))
            {
                SetItalic(A_0.IsItalic());
            }
            if (A_0.IsFlagged(ChangeKind.ExclPwd))
            {
                // Only whether the source edge is xltNone is carried over; a source xltAbsolute
                // edge leaves this edge unchanged unless this one is xltNone.
                SetDiagonalBorder(A_0.IsEdgeNone());
            }
            if (A_0.IsFlagged(ChangeKind.ExtPencil))
            {
                SetAmount(A_0.GetAmount());
            }
            if (A_0.IsFlagged(ChangeKind.XestrEx))
            {
                SetFillPattern(A_0.GetFillPattern());
            }
            if (A_0.IsFlagged(ChangeKind.XestCF1))
            {
                SetWeight(A_0.GetWeight());
            }
        }

        internal void AppendDescription(StringBuilder A_0)
        {
            // Values are appended back to back with no separators.
            A_0.Append(revision.ToString());
            A_0.Append(GetColor().ToString());
            A_0.Append(level.ToString());
            A_0.Append(rowHeight.ToString());
            A_0.Append(flags.ToString());
            A_0.Append(caption);
            A_0.Append(weight.ToString());
        }

        /// <summary>
        /// Layout: bytes 0-1 height in twentieths; byte 2 with bit 0 bold, bit 1 italic and bit 3
        /// edge none; bytes 4-5 colour index; bytes 6-7 weight; byte 8 offset; byte 10 pattern
        /// code; byte 11 level; byte 12 revision; byte 14 character count; byte 15 encoding; the
        /// caption from byte 16. BitConverter reads in machine byte order.
        /// </summary>
        internal void LoadFromBytes(byte[] A_0)
        {
            rowHeight = BitConverter.ToUInt16(A_0, 0);
            RaiseChange(ChangeKind.NmselCFIdx);
            int a = A_0[2] & 1;
            if (a != 1)
            {
                weight = 400;
            }
            else
            {
                weight = 700;
            }
            a = A_0[2] & 2;
            SetItalic(a != 0);
            a = A_0[2] & 8;
            SetDiagonalBorder(a != 0);
            int b = BitConverter.ToUInt16(A_0, 4);
            // An index of 64 or more marks the colour unset; smaller values are stored as ExcelXML
            // indexes.
            if (b >= 64)
            {
                Fill.fnj(true);
            }
            else
            {
                Fill.fni(BorderProperty.ExcelXML, b);
            }
            // Runs after the bold bit, so a stored weight of 0 resets weight to 400, while a value
            // above 900 leaves the bold-bit result.
            SetWeight(BitConverter.ToUInt16(A_0, 6));
            switch (A_0[8])
            {
                case 1:
                    SetScaled(true);
                    break;

                case 2:
                    SetReduced(true);
                    break;
            }
            switch (A_0[10])
            {
                case 1:
                    SetFillPattern(FillPattern3.xlConstant);
                    break;

                case 2:
                    SetFillPattern(FillPattern3.xlReference);
                    break;

                case 33:
                    SetFillPattern(FillPattern3.xlFunction);
                    break;

                case 34:
                    SetFillPattern(FillPattern3.xlDisplay);
                    break;

                default:
                    SetFillPattern(FillPattern3.xlNone);
                    break;
            }
            level = A_0[11];
            revision = A_0[12];
            // Byte 14 counts characters: with byte 14 = 5, ASCII reads 5 bytes, while UTF-16 (code
            // 1) reads 10 bytes from offset 16.
            switch (A_0[15])
            {
                case 0:
                    caption = Encoding.ASCII.GetString(A_0, 16, (int)A_0[14]);
                    break;

                case 1:
                    caption = Encoding.Unicode.GetString(A_0, 16, A_0[14] * 2);
                    break;

                default:
                    throw new FormulaParseException(ErrorCode.Graph, RecordTableEnumerator.b("", 9));
            }
            // The caption was assigned directly, so no CwDefRowOffset change is recorded. Certain
            // fixed captions then force bold, returning early, or force italic.
            string g = caption;
            if (g == "" || g == "")
            {
                weight = 700;
                return;
            }
            if (g == "" || g == "")
            {
                SetItalic(true);
            }
        }

        internal bool IsFlagged(ChangeKind A_0)
        {
            switch (A_0)
            {
                // True when any change bit is set.
                case ChangeKind.AnyChange:
                    return changes != 0;
                case ChangeKind.NmselCFIdx:
                    return (changes & 256) != 0;
                case ChangeKind.CwDefRowOffset:
                    return (changes & 128) != 0;
                case ChangeKind.XumProc:
                    return (changes & 2) != 0;
                case ChangeKind.YextCellComment:
                    return (changes & 4) != 0;
                case ChangeKind.JaCF:
                    return (changes & 512) != 0;
                case ChangeKind.XestCF1:
                    return (changes & 1024) != 0;
                case ChangeKind.XflComment:
                    return (changes & 2048) != 0;
                case ChangeKind.XestrEx:
                    return (changes & 8192) != 0;
                case ChangeKind.ExclPwd:
                    return (changes & 4096) != 0;
                // Lowered and Raised share the amount bit (1) and add the sign of amount.
                case ChangeKind.Lowered:
                    if ((changes & 1) == 0)
                    {
                        return false;
                    }
                    return IsNegative();
                case ChangeKind.Raised:
                    if ((changes & 1) == 0)
                    {
                        return false;
                    }
                    return IsPositive();
                case ChangeKind.ExtPencil:
                    return (changes & 1) != 0;
                case ChangeKind.NsinfCF:
                    return (changes & 8) != 0;
                case ChangeKind.CntlSave:
                    return (changes & 16) != 0;
                case ChangeKind.CntlCF:
                    return (changes & 32) != 0;
                case ChangeKind.HvScrollEx:
                    return (changes & 64) != 0;
            }
            return false;
        }

        /// <summary>
        /// Sets the bit for the kind, then notifies the tag. For a CellFormat, ameg(true) is called
        /// only when amfa() is false. For a CellRecord3, ablx gets the whole-point row height after
        /// height, level, weight or italic changes.
        /// </summary>
        internal void RaiseChange(ChangeKind A_0)
        {
            switch (A_0)
            {
                case ChangeKind.NmselCFIdx:
                    changes |= 256;
                    break;

                case ChangeKind.CwDefRowOffset:
                    changes |= 128;
                    break;

                case ChangeKind.XumProc:
                    changes |= 2;
                    break;

                case ChangeKind.YextCellComment:
                    changes |= 4;
                    break;

                case ChangeKind.JaCF:
                    changes |= 512;
                    break;

                case ChangeKind.XestCF1:
                    changes |= 1024;
                    break;

                case ChangeKind.XflComment:
                    changes |= 2048;
                    break;

                case ChangeKind.XestrEx:
                    changes |= 8192;
                    break;

                case ChangeKind.ExclPwd:
                    changes |= 4096;
                    break;

                case ChangeKind.ExtPencil:
                    changes |= 1;
                    break;

                case ChangeKind.NsinfCF:
                    changes |= 8;
                    break;

                case ChangeKind.CntlSave:
                    changes |= 16;
                    break;

                case ChangeKind.CntlCF:
                    changes |= 32;
                    break;

                case ChangeKind.HvScrollEx:
                    changes |= 64;
                    break;
            }
            if (tag == null)
            {
                return;
            }
            if (tag is CellFormat)
            {
                CellFormat a = (CellFormat)tag;
                if (!a.amfa())
                {
                    a.ameg(true);
                }
                return;
            }
            if (!(tag is CellRecord3))
            {
                return;
            }
            CellRecord3 b = (CellRecord3)tag;
            switch (A_0)
            {
                case ChangeKind.NmselCFIdx:
                case ChangeKind.XumProc:
                case ChangeKind.XestCF1:
                case ChangeKind.XflComment:
                    b.ablx(GetRowHeightTwips());
                    break;
            }
        }

        /// <summary>
        /// Uses System.Drawing values 1 Bold, 2 Italic, 4 Underline and 8 Strikeout, so an xltNone
        /// edge maps to Strikeout and any fill pattern other than xlNone maps to Underline.
        /// </summary>
        internal FontStyle GetFontStyle()
        {
            return (FontStyle)(((IsBold() ? 1 : 0) | (IsItalic() ? 2 : 0) | (IsEdgeNone() ? 8 : 0) | (GetFillPattern() != FillPattern3.xlNone ? 4 : 0)));
        }

        /// <summary>
        /// Builds multi-line text: caption, height in points, one line for the bold/italic state,
        /// one for a set pattern, then the colour.
        /// </summary>
        public string ToString2()
        {
            StringBuilder a = new StringBuilder();
            a.Append(Environment.NewLine + caption);
            a.Append(Environment.NewLine + GetRowHeightPoints());
            if (!IsBold() && !IsItalic())
            {
                a.Append(Environment.NewLine);
            }
            else
            {
                if (IsBold())
                {
                    a.Append(Environment.NewLine);
                }
                if (IsItalic())
                {
                    a.Append(Environment.NewLine);
                }
            }
            FillPattern3 b = GetFillPattern();
            if (b == FillPattern3.xlConstant)
            {
                a.Append(Environment.NewLine);
            }
            else if (b == FillPattern3.xlReference)
            {
                a.Append(Environment.NewLine);
            }
            else if (b == FillPattern3.xlFunction)
            {
                a.Append(Environment.NewLine);
            }
            else if (b == FillPattern3.xlDisplay)
            {
                a.Append(Environment.NewLine);
            }
            a.Append(Environment.NewLine + GetColor());
            a.Append(Environment.NewLine);
            return a.ToString();
        }
}

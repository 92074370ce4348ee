/*
 * Walks a byte buffer of formula tokens, where the byte at Offset decides how far to advance and
 * whether the token names a sheet. Subclasses supply the buffer and the evaluation methods, and
 * all members share Buffer, Offset, Limit and Mark. SkipRecord steps over one token per call until
 * HasMore turns false. ReadEntry consumes a sheet-bearing token and resolves it against the
 * workbook. The Matches properties test the byte at Offset without moving it.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

internal abstract class FormulaTokenReader
{
    #region Fields

    /// <summary>
    /// Index of the current token's leading byte. Every read in this class is relative to it.
    /// </summary>
    protected int Offset;
    /// <summary>
    /// Exclusive end of the token data. HasMore compares Offset against it.
    /// </summary>
    protected int Limit;
    /// <summary>
    /// Only read and written through Marker in this class.
    /// </summary>
    protected int Mark;
    protected byte[] Buffer;

    #endregion
    #region Methods

    public abstract void Fill(byte[] buffer, int offset, int length);
    public abstract CellArea Resolve(EvaluationContext2 context);
    public abstract ArrayElement[][] GetSegments();
    public abstract string Describe();

    #endregion
    #region Properties

    public int Position
    {
        get { return this.Offset; }
        set { this.Offset = value; }
    }

    public int Marker
    {
        get { return this.Mark; }
        set { this.Mark = value; }
    }

    public bool HasMore
    {
        get { return this.Offset < this.Limit; }
    }

    #endregion
    #region Public

    /// <summary>
    /// Advances Offset past the token at Offset. Most codes have a fixed width, and a few take
    /// their width from the bytes that follow. Returns true when the token was recognised.
    /// </summary>
    public virtual bool SkipRecord()
    {
        byte b = this.Buffer[this.Offset];
        switch (b)
        {
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
                this.Offset++;
                return true;
            // Width depends on the next byte: 14 bytes when it is 25, otherwise 6.
            case 24:
                if (this.Buffer[this.Offset + 1] != 25)
                {
                    this.Offset += 6;
                }
                else
                {
                    this.Offset += 14;
                }
                return true;
            case 25:
                if (this.Buffer[this.Offset + 1] != 4)
                {
                    this.Offset += 4;
                }
                else
                {
                    // Variable width built from a 16-bit count at Offset+2. For example, a count
                    // of 3 advances 3*2+6 = 12 bytes.
                    int count = BitConverter.ToUInt16(this.Buffer, this.Offset + 2);
                    this.Offset += count * 2 + 6;
                }
                return true;
            case 28:
            case 29:
                this.Offset += 2;
                return true;
            case 30:
                this.Offset += 3;
                return true;
            case 31:
                this.Offset += 9;
                return true;
            // Each group below lists codes 32 apart, and every code in a group takes the same
            // width.
            case 33:
            case 65:
            case 97:
                this.Offset += 3;
                return true;
            case 34:
            case 66:
            case 98:
                this.Offset += 4;
                return true;
            case 35:
            case 67:
            case 99:
                this.Offset += 5;
                return true;
            case 38:
            case 39:
            case 40:
            case 70:
            case 71:
            case 72:
            case 102:
            case 103:
            case 104:
                this.Offset += 7;
                return true;
            case 41:
            case 73:
            case 105:
                this.Offset += 3;
                return true;
            case 46:
            case 47:
            case 78:
            case 79:
            case 110:
            case 111:
                this.Offset += 3;
                return true;
            // These are the codes ReadEntry treats as external sheet references, and 7 matches the
            // width it consumes.
            case 57:
            case 89:
            case 121:
                this.Offset += 7;
                return true;
        }
        // Logs the unrecognised leading byte before giving up.
        FormulaLog.Warn(string.Concat((object)RecordTableEnumerator.GetString("", 5), (object)this.Buffer[this.Offset]));
        // Jumping to Limit makes HasMore false, so a loop driven by HasMore stops instead of
        // misreading later bytes.
        this.Offset = this.Limit;
        return false;
    }

    /// <summary>
    /// Consumes a sheet-referencing token and returns the sheet it names. For any other code it
    /// returns null and leaves Offset unchanged.
    /// </summary>
    public SheetReferenceToken ReadEntry(Workbook2 workbook)
    {
        byte code = this.Buffer[this.Offset];
        if (code == 57 || code == 89 || code == 121)
        {
            int bookIndex = BitConverter.ToUInt16(this.Buffer, this.Offset + 1);
            // The stored sheet number is one-based: a stored 2 selects index 1.
            int sheetIndex = BitConverter.ToUInt16(this.Buffer, this.Offset + 3) - 1;
            this.Offset += 7;
            WorkbookContext4 context = workbook.GetContext();
            // The book index is mapped through the reference map to a position in the external
            // link list.
            int linkIndex = context.GetReferenceMap().Lookup(bookIndex);
            ExternalLink link = null;
            if (context.GetExternalLinks() != null && linkIndex < context.GetExternalLinks().Count)
            {
                link = context.GetExternalLinks().Get(linkIndex);
                // A local link is discarded, so the lookup falls through to the workbook's own
                // sheets.
                if (link.IsLocal)
                {
                    link = null;
                }
            }
            if (link != null)
            {
                // For a non-local link, the sheet comes from that link's children instead of the
                // workbook's sheet list.
                SheetReference reference = (SheetReference)link.Children[sheetIndex];
                return new SheetReferenceToken(reference, bookIndex);
            }
            Cell sheet = context.GetSheets().GetByIndex(sheetIndex);
            return new SheetReferenceToken(sheet, bookIndex);
        }
        if (code == 35 || code == 67 || code == 99)
        {
            // Same one-based conversion as above, read from Offset+1. The token is 5 bytes wide.
            int index = BitConverter.ToUInt16(this.Buffer, this.Offset + 1) - 1;
            Cell localSheet = workbook.GetContext().GetSheets().GetByIndex(index);
            this.Offset += 5;
            // A book index of -1 marks a sheet taken directly from this workbook.
            return new SheetReferenceToken(localSheet, -1);
        }
        return null;
    }

    #endregion
    #region Private

    /// <summary>
    /// True for a fixed set of twelve leading codes. Reading it never moves Offset.
    /// </summary>
    public bool MatchesSpecifier
    {
        get
        {
            switch (this.Buffer[this.Offset])
            {
                case 36:
                case 44:
                case 58:
                case 60:
                case 68:
                case 76:
                case 90:
                case 92:
                case 100:
                case 108:
                case 122:
                case 124:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Also a fixed set of twelve codes, each one greater than a code in MatchesSpecifier.
    /// </summary>
    public bool MatchesToken
    {
        get
        {
            switch (this.Buffer[this.Offset])
            {
                case 37:
                case 45:
                case 59:
                case 61:
                case 69:
                case 77:
                case 91:
                case 93:
                case 101:
                case 109:
                case 123:
                case 125:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// True for exactly the codes ReadEntry resolves, so callers can use it as a guard before
    /// calling ReadEntry.
    /// </summary>
    public bool MatchesCode
    {
        get
        {
            switch (this.Buffer[this.Offset])
            {
                case 35:
                case 57:
                case 67:
                case 89:
                case 99:
                case 121:
                    return true;
                default:
                    return false;
            }
        }
    }

    #endregion
}

/*
 * Builds a four-line border whose lines all start from the same width text, turns the first line's
 * width into a fixed integer size, and copies another set into this one line by line. The
 * constructor chooses its setup from a BorderCode: each line gets a ColorKind2.Custom value, 1 for
 * Line2 and 4 for the other three.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BorderSet
	{
    internal BorderLine Line1;
    internal BorderLine Line2;
    internal BorderLine Line3;
    internal BorderLine Line4;

    internal int GetLineWidth(RecordBase record)
	{
        // Only Line1 decides the result: a parsed width of 0 gives 0, any value up to 1 (negatives
        // included) gives 9525, and anything larger, such as 3, gives 25400.
        int v1 = CodeMapper.ParseInvariantInt(Line1.Width);
		if (v1 == 0)
		{
			return 0;
		}
		if (v1 <= 1)
		{
			return 9525;
		}
		return 25400;
	}

	internal BorderSet(BorderCode code)
	{
		BorderCode v2 = code;
		int v3 = 13;
		// The listed codes share one setup; any other code reaches default, which differs only by
		// the Alpha item of 50000 added to Line1.
		switch (v2)
		{
		case BorderCode.Code85:
		case BorderCode.Code86:
		case BorderCode.Code87:
		case BorderCode.Code88:
		case BorderCode.Code32:
		case BorderCode.Code185:
		case BorderCode.Code186:
		case BorderCode.Code20:
		case BorderCode.Code19:
			this.Line1 = new BorderLine(RecordTableEnumerator.b("ЁՈըձծ০ࠦ", v3));
            this.Line1.Properties.gxm(ColorKind2.Custom, 4);
            this.Line3 = new BorderLine(RecordTableEnumerator.b("ЁՈըձծ০ࠦ", v3));
            this.Line3.Properties.gxm(ColorKind2.Custom, 4);
            this.Line4 = new BorderLine(RecordTableEnumerator.b("ЁՈըձծ০ࠦ", v3));
            this.Line4.Properties.gxm(ColorKind2.Custom, 4);
            this.Line2 = new BorderLine(RecordTableEnumerator.b("ЁՈըձծ০ࠦ", v3));
            this.Line2.Properties.gxm(ColorKind2.Custom, 1);
            break;
		default:
            this.Line1 = new BorderLine(RecordTableEnumerator.b("ЁՈըձծ০ࠦ", v3));
            this.Line1.Properties.gxm(ColorKind2.Custom, 4);
            this.Line1.Properties.gxv().actk(new ItemIndex(ColorKind.Alpha, 50000));
            this.Line3 = new BorderLine(RecordTableEnumerator.b("ЁՈըձծ০ࠦ", v3));
            this.Line3.Properties.gxm(ColorKind2.Custom, 4);
            this.Line4 = new BorderLine(RecordTableEnumerator.b("ЁՈըձծ০ࠦ", v3));
            this.Line4.Properties.gxm(ColorKind2.Custom, 4);
            this.Line2 = new BorderLine(RecordTableEnumerator.b("ЁՈըձծ০ࠦ", v3));
            this.Line2.Properties.gxm(ColorKind2.Custom, 1);
            break;
		}
	}

    /// <summary>
    /// Lines are copied in place, so both sets need all four lines assigned, as the constructor
    /// does; a null line in either set fails here.
    /// </summary>
    internal void CopyFrom(BorderSet source)
    {
        this.Line1.CopyFrom(source.Line1);
        this.Line2.CopyFrom(source.Line2);
        this.Line3.CopyFrom(source.Line3);
        this.Line4.CopyFrom(source.Line4);
    }
}

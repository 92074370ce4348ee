/*
 * Turns a code and byte range into a string through one of two helpers sharing the workbook, with
 * SetMode flagging both together.
 */
using System.Windows.Forms;

internal class ChannelEncoder
{
    private FormulaTextBuilder formulaTextBuilder;

    private FormulaDecoder2 formulaDecoder;

    private Workbook2 workbook;

    internal ChannelEncoder(Workbook2 workbook)
    {
        this.workbook              = workbook;
        this.formulaTextBuilder            = new FormulaTextBuilder(workbook);
        this.formulaDecoder            = new FormulaDecoder2(workbook);
    }

    internal void SetMode(bool enabled)
    {
        // Both helpers get the same value, so the mode holds whichever branch EncodeWithLength
        // takes.
        this.formulaTextBuilder.dispatchEnabled = enabled;
        this.formulaDecoder.mbx      = enabled;
    }

    internal string Encode(int code, byte[] data, int offset, int length, bool flag)
    {
        // Passes -1 as extra, its only difference from EncodeWithLength.
        return this.EncodeWithLength(code, -1, data, offset, length, flag);
    }

    internal string EncodeWithLength(int code, int extra, byte[] data, int offset, int length, bool flag)
    {
        // The workbook check is made on every call, not fixed at construction.
        if (this.workbook.tdi().afpr())
            return this.formulaDecoder.mcb(code, extra, data, offset, length, flag);
        return this.formulaTextBuilder.DecodeExpression(code, extra, data, offset, length, flag);
    }
}

/*
 * Decodes formula bytes into text collected in one StringBuilder that is kept across calls;
 * ReadString hands its arguments to ParseFormula with -1 as the second argument.
 */
using System;
using System.Linq;
using System.Text;

internal partial class FormulaStringDecoder
{
    internal bool IsEnabled = true;
    private System.Text.StringBuilder output;
    private SheetContext3 context;
    private int bufferOffset;
    private int bufferLength;

    internal FormulaStringDecoder(SheetContext3 context)
    {
        this.output = new System.Text.StringBuilder();
        this.context = context;
    }

    private void AppendNameReference(byte[] data, int offset)
    {
        // The stored 16-bit value is one-based, so a stored 1 becomes index 0; data must hold two
        // bytes at offset.
        int num = System.BitConverter.ToUInt16(data, offset) - 1;
        this.output.Append(this.context.tbx().qpo(num).aaeo());
    }

    internal string ReadString(int length, byte[] data, int offset, int count, bool flag)
    {
        return this.ParseFormula(length, -1, data, offset, count, flag);
    }
}

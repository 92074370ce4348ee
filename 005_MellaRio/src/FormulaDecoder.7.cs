/*
 * Appends decoded formula text to a shared builder, looking up names through the workbook given at
 * construction; ReadName forwards to DecodeFormula with -1 as the second argument.
 */
using System;
using System.Text;

internal partial class FormulaDecoder {
    private StringBuilder output;
    private Workbook2 externTable;
    private int position;
    private int length;
    internal bool IsEnabled = true;

    internal FormulaDecoder(Workbook2 workbook) {
        output = new StringBuilder();
        externTable = workbook;
    }

    private void AppendName(byte[] data, int offset) {
        // The stored 16-bit index is one-based, so a stored 1 becomes index 0.
        int nameIndex = BitConverter.ToUInt16(data, offset) - 1;
        output.Append(externTable.sre().qfo(nameIndex).zin());
    }

    /// <summary>
    /// Passes every argument through unchanged except the fixed -1.
    /// </summary>
    internal string ReadName(int sheetIndex, byte[] data, int offset, int count, bool isShared) {
        return DecodeFormula(sheetIndex, -1, data, offset, count, isShared);
    }
}

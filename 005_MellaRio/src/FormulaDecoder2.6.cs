using System;
using System.Text;
    internal partial class FormulaDecoder2
    {
        private StringBuilder formulaText;
        private SheetContext3 externSheets;
        private int offset;
        private int length;
        internal bool isEnabled = true;


        internal FormulaDecoder2(SheetContext3 workBook)
        {
            formulaText = new StringBuilder();
            externSheets = workBook;
        }
        private void AppendSymbol(byte[] arrayBytes, int position)
        {
            // The two bytes at position are read as an unsigned 16-bit value stored one-based, so
            // a stored 3 becomes index 2.
            int sstIndex = BitConverter.ToUInt16(arrayBytes, position) - 1;

            formulaText.Append(externSheets.tbi().qoz(sstIndex).aadz());
            return;
        }

        internal string Format(int length, byte[] arrayBytes, int position, int crcType, bool isPivotCache)
        {
           
            return DecompileFormula(length, -1, arrayBytes , position, crcType, isPivotCache);
        }
    }

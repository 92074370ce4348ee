/*
 * Turns a scientific format string into .NET custom format strings and writes a double with them.
 * Parsing tracks in ExponentPosition where the decimal point and the exponent mark fall. It
 * produces LongFormat and, when more than one position precedes the mark, also ShortFormat.
 * Writing picks one of the two by the value's magnitude and then adds ExponentSeparator.
 * FormatProvider and ExponentSeparator are set by the constructor and set again by Initialize.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ScientificNumberWriter : FormatSection {
    internal ScientificNumberWriter(FormatContext A_0, string A_1) : base(A_0, A_1) {
        this.ApplyFormatProvider(ConverterOptions.aeuy());
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2) {
        // -1 means neither '.' nor 'E' has been seen yet, and the per-character override relies on
        // starting from it.
        ExponentPosition = -1;
        StringBuilder sb = new StringBuilder(A_2 - A_1 + 1);
        this.jpu(A_0, A_1, A_2, sb);
        this.LongFormat = sb.ToString();
        if (ExponentPosition > 1) {
            if (jps.acls() <= -1) {
                // ShortFormat keeps the tail of LongFormat from the 'E' when jps.acls() is -1 or
                // less, otherwise from the '.', so the fractional part is kept too.
                ShortFormat = string.Concat(RecordTableEnumerator.b("", 4), LongFormat.Substring(LongFormat.IndexOf('E')));
            }
            else {
                ShortFormat = string.Concat(RecordTableEnumerator.b("", 4), LongFormat.Substring(LongFormat.IndexOf('.')));
            }
        }
    }

    protected override int __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2, System.Text.StringBuilder A_3) {
        char c = A_0[A_1];

        if (c == '.') {
            if (ExponentPosition == -1) {
                // A '.' seen before any 'E' is stored as -(builder length) - 2, which is always
                // below -1, so it cannot be confused with "unset" or with an E position; for
                // example, length 2 is stored as -4.
                ExponentPosition = -A_3.Length - 2;
            }
            return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
        }

        if (c == 'e' || c == 'E') {
            // A second exponent mark goes to the base handler as ordinary text.
            if (ExponentPosition >= 0) {
                return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
            }
            if (ExponentPosition == -1) {
                ExponentPosition = A_3.Length;
            }
            else {
                // Decodes the stored '.' position, so for "00.0E+0" the stored -4 becomes 2, the
                // builder length at the point.
                ExponentPosition = -ExponentPosition - 2;
            }
            A_3.Append('E');
            // Only the mark itself is consumed; a sign or digit after it is handled by the next
            // call.
            A_1++;
            return A_1;
        }

        return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
    }

    protected override double __n5feceb66ffc86f38d952786c(double A_0) {
        // Zero is returned as it is, without going through the rounder.
        if (A_0 == 0) return 0;
        return DoubleRounder.zsw(A_0, jps.aclr());
    }

    internal override void __n5feceb66ffc86f38d952786c(
                                CellWriter A_0,
                                double A_1,
                                ConversionResult A_2)
    {
        string B_1 = null;
        if (ExponentPosition > 1 && A_1 != 0) {
            // The cast truncates toward zero, so 1234 gives 3 and 0.05 gives -1; with
            // ExponentPosition 2, the first uses LongFormat and the second uses ShortFormat.
            Int32 B_2 = (int)System.Math.Log10(System.Math.Abs(A_1));
            if (System.Math.Abs(B_2) <= ExponentPosition) {
                B_1 = A_1.ToString(ShortFormat, FormatProvider);
            }
        }
        if (B_1 == null) {
            B_1 = A_1.ToString(LongFormat, FormatProvider);
        }

        // The separator is inserted only when jps.acls() is above -1 and the text lacks it: before
        // the 'E' when the format had one, otherwise at the end.
        if (jps.acls() > -1 && B_1.IndexOf(ExponentSeparator) < 0) {
            if (ExponentPosition > -1) {
                int indexE = B_1.IndexOf('E');
                B_1 = string.Concat(B_1.Substring(0, indexE), ExponentSeparator, B_1.Substring(indexE));
            }
            else {
                B_1 = string.Concat(B_1, ExponentSeparator);
            }
        }

        A_2.aeuh(ValueKind.Number, B_1);
    }

    private void ApplyFormatProvider(FormatVisitor A_0){
        FormatProvider = A_0.nxt();
        ExponentSeparator = A_0.nxy().ajfy();
    }

    public override void Initialize(FormatVisitor A_0){
        this.ApplyFormatProvider(A_0);
    }
}

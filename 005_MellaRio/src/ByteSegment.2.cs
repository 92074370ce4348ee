/// <summary>
/// Wraps a slice of a byte array, given by the array, a start offset and a length, as a formula
/// element that reports kind 11 and has no plain value. Reading and text output both require the
/// byte at the offset to be 24, and the byte after it selects the case. In case 7 the following
/// 16-bit value and byte are decoded. For text output, case 29 also reads a 32-bit index and passes
/// it to the context's owner. Equality compares lengths first and then the bytes.
/// </summary>
internal class ByteSegment : Element3 {
    public ByteSegment(byte[] A_0, int A_1, int A_2) {
        aeyc = A_0;
        aeyd = A_1;
        aeye = A_2;
    }

    public byte[] Data() {
        return aeyc;
    }

    public int Offset() {
        return aeyd;
    }

    public override NodeKind3 __n4e07408562bedb8b60ce05c1() {
        return (NodeKind3)11;
    }

    public override object Value() {
        return null;
    }

    public override byte __nef2d127de37b942baad06145() {
        return aeyc[aeyd];
    }

    public override CellValue6 ReadRecord(EvalContext A_0) {
        byte b2 = aeyc[aeyd];
        if (b2 != 24) {
            return null;
        }
        byte b = aeyc[aeyd + 1];
        if (b == 7) {
            // The stored 16-bit value is raised by one, so 0 becomes 1. The byte at offset+4 is
            // passed as both the second and the fourth range argument.
            int num = System.BitConverter.ToUInt16(aeyc, aeyd + 2) + 1;
            int num2 = aeyc[aeyd + 4] & 0xFF;
            return new SheetReferenceToken(new DocumentRange((CellAddress)null, num, num2, 65535, num2));
        }
        // Any selector other than 7 yields error value 6, not null.
        return new EmptyValue2((ErrorValue)6);
    }

    public override void AppendTo(System.Text.StringBuilder A_0, EvalContext A_1) {
        byte b2 = aeyc[aeyd];
        if (b2 != 24) {
            return;
        }
        byte b = aeyc[aeyd + 1];
        if (b == 7) {
            if (A_1 != null) {
                // Uses the raw 16-bit value without the +1 that ReadRecord adds. Only a string
                // cell value is appended; anything else falls through to "(undefined name)".
                Cell3 cell = A_1.gvm.lfm().afoi(System.BitConverter.ToUInt16(aeyc, aeyd + 2), aeyc[aeyd + 4] & 0xFF);
                if (cell != null) {
                    object obj = cell.GetValue();
                    if (obj is string) {
                        A_0.Append((string)obj);
                        return;
                    }
                }
            }
        } else if (b == 29 && A_1 != null && A_1.gvj == (CellFlag)7) {
            int num = System.BitConverter.ToInt32(aeyc, aeyd + 2);
            if (A_1.gvn is FormulaEntry) {
                ((FormulaEntry)A_1.gvn).AppendReference(A_0, num, A_1.gwj());
                return;
            }
            if (A_1.gvn is Workbook4) {
                ((Workbook4)A_1.gvn).alar(A_0, num);
                return;
            }
        }
        A_0.Append("(undefined name)");
    }

    public override bool IsSameValue(CellValue6 A_0) {
        if (A_0.__nc2356069e9d1e79ca9243781() == (NodeKind3)11) {
            ByteSegment other = (ByteSegment)A_0;
            if (aeye != other.aeye) {
                return false;
            }
            // The same array at the same offset short-cuts the byte loop. The loop assumes both
            // slices stay within their arrays.
            if (aeyc == other.aeyc && aeyd == other.aeyd) {
                return true;
            }
            for (int i = 0; i < aeye; i++) {
                if (aeyc[aeyd + i] != other.aeyc[other.aeyd + i]) {
                    return false;
                }
            }
            return true;
        }
        return false;
    }
}

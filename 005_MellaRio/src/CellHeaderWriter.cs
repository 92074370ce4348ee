/// <summary>
/// Fills the Payload of a kind-0 record with a row header, built either from raw numbers or from a
/// CellRow whose row number, style, height and state bits are packed at fixed byte offsets.
/// </summary>
internal class CellHeaderWriter : SerializableRecord {
    internal CellHeaderWriter() {
        Kind = 0;
    }
    internal void WriteHeader(int row, int height, int spanCount, int styleIndex) {
        Payload = new byte[21];
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), 0, (System.Array)Payload, 0, 4);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(15), 0, (System.Array)Payload, 4, 4);
        // Only the first two bytes of the height's four-byte representation are kept.
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(height), 0, (System.Array)Payload, 8, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(spanCount), 0, (System.Array)Payload, 13, 4);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(styleIndex), 0, (System.Array)Payload, 4, 4);
    }
    internal void WriteCellHeader(CellRow row, int firstColumn, int lastColumn, System.Collections.Hashtable styleIndexes) {
        Payload = new byte[25];
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(row.akcz), 0, (System.Array)Payload, 0, 4);
        // Unboxing to int throws if the style key has no entry in styleIndexes.
        int styleIndex = (int)styleIndexes[(object)row.akdr()];
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(styleIndex), 0, (System.Array)Payload, 4, 4);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(row.akdi()), 0, (System.Array)Payload, 8, 2);
        // Example flag byte: akdz() of 2 with akdt() true and akeb() false gives 2 | 8 | 32 = 42;
        // akdq() adds 64 and akdw() adds 16.
        byte flags = 0;
        if (row.akdz() > 0) {
            flags |= row.akdz();
        }
        if (row.akdt()) {
            flags |= 8;
        }
        if (row.akdq()) {
            flags |= 64;
        }
        if (!row.akeb()) {
            flags |= 32;
        }
        if (row.akdw()) {
            flags |= 16;
        }
        Payload[11] = flags;
        // A fixed count of 1 comes before the first and last column numbers.
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(1), 0, (System.Array)Payload, 13, 4);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(firstColumn), 0, (System.Array)Payload, 17, 4);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(lastColumn), 0, (System.Array)Payload, 21, 4);
    }
}

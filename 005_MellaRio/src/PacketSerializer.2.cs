/*
 * Serialize sets hqq and fills hqp for one cell: an optional four-byte column, then the four-byte
 * index looked up in indexes, then a one-byte flag from BoolValue.
 */
using System.Collections;

internal partial class PacketSerializer : PacketBase {
    internal PacketSerializer() {
    }
    internal void Serialize(bool withColumn, Cell3 cell, Hashtable indexes) {
        int offset = 0;
        if (withColumn) {
            hqq = 4;
            // Nine bytes are column 4, index 4 and flag 1; without the column, five.
            hqp = new byte[9];
            System.Array.Copy(System.BitConverter.GetBytes(cell.Column2()), 0, hqp, 0, 4);
            offset = 4;
        } else {
            hqq = 15;
            hqp = new byte[5];
        }
        // A key missing from indexes yields null, and the int cast throws.
        int index = (int)indexes[cell.ComputeIndex()];
        System.Array.Copy(System.BitConverter.GetBytes(index), 0, hqp, offset, 4);
        offset += 4;
        hqp[offset] = cell.BoolValue() ? (byte)1 : (byte)0;
    }
}

/// <summary>
/// Passes 449 and 8 to base members and fills an eight-byte body with fixed values.
/// </summary>
internal class DataRecord : BiffRecord {
    internal DataRecord(sprἌ owner) {
        ᜁ((short)449);
        ᜂ(8);
        epp = new byte[8];
        epp[0] = 193;
        epp[1] = 1;
        epp[4] = 34;
        epp[5] = 190;
        epp[6] = 1;
    }
}

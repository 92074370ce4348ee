    /// <summary>
    /// Builds a type 2137 record with data sized from DataSize (set to 12) and preset bytes; byte 4
    /// starts at 1 and UpdateFlagState can clear it.
    /// </summary>
    internal class FlagBuffer : RecordBase2 {


    internal FlagBuffer()
        {
            RecordType((short)2137);
            DataSize(12);
            RecordData = new byte[(int)DataSize()];
            RecordData[0] = 89;
            RecordData[1] = 8;
            RecordData[4] = 1;
        }
    internal void UpdateFlagState(bool A_0)
        {
            // Passing true leaves byte 4 untouched, so once cleared it is never set back to 1
            // here.
            if (!A_0)
            {
                RecordData[4] = 0;
            }
        }
    }

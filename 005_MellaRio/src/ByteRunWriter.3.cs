internal partial class ByteRunWriter {
    /// <summary>
    /// Surrounds a run in baza: commas go between its trailing recorded positions, the string from
    /// b is inserted at the run's start and also appended at the end; for runs[index] = 4, the last
    /// three positions are used.
    /// </summary>
    private void WriteRuns(byte[] runs, int index, System.Collections.ArrayList positions) {
        int separatorKey = 15;
        int runLength = runs[index] - 1;

        // Commas go at positions[Count-1], then positions[Count-2], giving runLength-1 commas.
        for (int offset = 1; offset < runLength; offset++) {
            int commaPosition = (int)positions[positions.Count - offset];
            baza.Insert(commaPosition, ',');
        }

        int startIndex = positions.Count - runLength;
        int insertPosition;
        // Reached only when runs[index] is 1 or less; the end of baza becomes a new position,
        // which the removal below keeps.
        if (startIndex >= positions.Count) {
            insertPosition = baza.Length;
            positions.Add((object)insertPosition);
        }
        else {
            insertPosition = (int)positions[startIndex];
        }

        baza.Insert(insertPosition, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));

        // Drops the positions this run consumed.
        if (runs[index] - 1 > 0) {
            positions.RemoveRange(positions.Count - runs[index] + 1, runs[index] - 1);
        }

        baza.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separatorKey));
    }
}

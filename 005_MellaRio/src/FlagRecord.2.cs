/// <summary>
/// Builds a two-byte record of type 4120 whose first byte SetCheckState sets from the stacking
/// kind: 1 for stacked kinds, 3 for 100% stacked kinds.
/// </summary>
internal class FlagRecord : PacketBase {
    internal FlagRecord() {
        this.fye((short)4120);
        this.fya(2);
        this.fxw = new byte[2];
    }

    internal void SetCheckState(RecordKind kind) {
        switch (kind) {
            case RecordKind.LineStacked:
            case RecordKind.LineMarkersStacked:
                this.fxw[0] = 1;
                return;
            case RecordKind.Line100PercentStacked:
            case RecordKind.LineMarkers100PercentStacked:
                this.fxw[0] = 3;
                return;
            // Plain LineMarkers and any unlisted kind leave the byte unchanged, which is 0 on a
            // fresh record.
            case RecordKind.LineMarkers:
                return;
        }
    }
}

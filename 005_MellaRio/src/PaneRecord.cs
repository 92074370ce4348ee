/// <summary>
/// Record of type 2135 whose 16-byte body exists only after SetPaneKind, which writes fixed bytes,
/// the pane kind at byte 4, and byte 14 as 3 when frozen, otherwise 1.
/// </summary>
internal class PaneRecord : PacketBase {
    internal PaneRecord() {
        this.fye((short)2135);
    }

    internal void SetPaneKind(bool frozen, PaneKind kind) {
        this.fya(16);
        this.fxw = new byte[16];
        this.fxw[0] = 87;
        this.fxw[1] = 8;
        this.fxw[4] = (byte)kind;
        this.fxw[12] = 89;
        this.fxw[13] = 64;
        if (frozen == true) {
            this.fxw[14] = 3;
        } else {
            this.fxw[14] = 1;
        }
    }
}

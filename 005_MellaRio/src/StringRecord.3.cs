/// <summary>
/// Packet 651 payload is 14 bytes plus two per character of the worksheet's display name; the tab
/// color goes in at offset 2 and the name from offset 10.
/// </summary>
internal class StringRecord : PacketBase {
    internal StringRecord() {
        this.hqq = 651;
    }

    internal void BuildPayload(WorksheetRecord A_0) {
        string text = A_0.GetDisplayNameOrDefault();
        int i = 14;

        if (text != null) {
            i += text.Length * 2;
        }

        this.hqp = new byte[i];
        this.hqr(this.hqp, 2, A_0.GetTabColor());
        int num = 10;
        ByteWriter.atyn(this.hqp, ref num, text);
    }
}

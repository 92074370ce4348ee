/// <summary>
/// Builds packet type 637, and its data buffer is filled only when WriteItemTable runs. The data is
/// a leading 1, then vbt() written by ByteWriter, then a run count. After that comes one pair of
/// 2-byte values per run: alhe() and the run's font index.
/// </summary>
internal class ItemTableSerializer : PacketBase {
    internal ItemTableSerializer() {
        hqq = 637;
    }
    internal void WriteItemTable(BindingHandler handler, WorkbookContext context) {
        int num;
        int num2;
        // With no run list, one entry is still counted, so the fallback branch has room to write
        // it.
        if (handler.vca() == null) {
            num = 1;
        }
        else {
            num = handler.vca().Count;
        }
        if (handler.vbt() != null) {
            // For example, a vbt() length of 3 and 2 runs gives 5+6+4+8 = 23 bytes.
            hqp = new byte[5 + handler.vbt().Length * 2 + 4 + num * 4];
        }
        else {
            hqp = new byte[5 + 4 + num * 4];
        }
        hqp[0] = 1;
        num2 = 1;
        // num2 is passed by ref, so afterwards it points past whatever atyn wrote.
        ByteWriter.atyn(hqp, ref num2, handler.vbt());
        System.Array.Copy(System.BitConverter.GetBytes(num), 0, hqp, num2, 4);
        num2 += 4;
        if (handler.vca() != null) {
            for (int num3 = 0x0; num3 < num; num3++) {
                RichTextRun obj = (RichTextRun)handler.vca()[num3];
                int value = obj.alhe();
                int index = obj.alhf().wuy();
                int value2 = FindFontIndex(index, context.aemy());
                // Only 2 of the 4 bytes from GetBytes are copied, which keeps the low 16 bits on
                // little-endian machines.
                System.Array.Copy(System.BitConverter.GetBytes(value), 0, hqp, num2, 2);
                num2 += 2;
                // A font that is not found gives -1 and is written as 0xFFFF.
                System.Array.Copy(System.BitConverter.GetBytes(value2), 0, hqp, num2, 2);
                num2 += 2;
            }
        }
        else {
            // With no runs, a single entry pairs 0 with the list index of vby().
            int num4 = handler.vby();
            System.Array.Copy(System.BitConverter.GetBytes(0x0), 0, hqp, num2, 2);
            num2 += 2;
            int value3 = FindFontIndex(num4, context.aemy());
            System.Array.Copy(System.BitConverter.GetBytes(value3), 0, hqp, num2, 2);
            num2 += 2;
        }
    }
    /// <summary>
    /// Does a linear search and returns the first index whose wuy() equals fontId, or -1.
    /// </summary>
    private int FindFontIndex(int fontId, RowCollection fonts) {
        for (int i = 0x0; i < fonts.stb().Count; i++) {
            FontInfo2 obj = (FontInfo2)fonts.stb()[i];
            if (fontId == obj.wuy()) {
                return i;
            }
        }
        return -1;
    }
}

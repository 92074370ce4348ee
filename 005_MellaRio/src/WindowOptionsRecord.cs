/// <summary>
/// Builds the 18-byte record of type 61 from a sheet context. Four 16-bit values from a
/// context-derived object fill bytes 0–7, byte 8 collects five flag bits, bytes 10–13 take two
/// context values, and bytes 16–17 take another value. The setter methods then change single fields
/// in place, so they must run after the constructor, which allocates the body.
/// </summary>
internal class WindowOptionsRecord : PacketBase {
    internal WindowOptionsRecord(SheetContext3 context) {
        this.fye((short)61);
        this.fya(18);
        this.fxw = new byte[18];
        CalendarContext parentStyle = context.tcn().afnp();
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)parentStyle.zsc()), 0, (System.Array)this.fxw, 0, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)parentStyle.zsf()), 0, (System.Array)this.fxw, 2, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)parentStyle.zqx()), 0, (System.Array)this.fxw, 4, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)parentStyle.zsk()), 0, (System.Array)this.fxw, 6, 2);
        // Bytes 16–17 get 88 and 2 here but are overwritten from zrd() below; byte 14 keeps 1.
        this.fxw[14] = 1;
        this.fxw[16] = 88;
        this.fxw[17] = 2;
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)context.tcz()), 0, (System.Array)this.fxw, 10, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)context.teb()), 0, (System.Array)this.fxw, 12, 2);
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)parentStyle.zrd()), 0, (System.Array)this.fxw, 16, 2);
        // Byte 8 uses bits 1, 2, 8, 16 and 32; SetHidden, SetRightToLeft and SetSplit later toggle
        // 8, 16 and 32.
        if (parentStyle.zqi()) {
            this.fxw[8] |= 1;
        }
        if (parentStyle.zru()) {
            this.fxw[8] |= 2;
        }
        if (parentStyle.zql()) {
            this.fxw[8] |= 8;
        }
        if (parentStyle.zqf()) {
            this.fxw[8] |= 16;
        }
        if (parentStyle.zqj()) {
            this.fxw[8] |= 32;
        }
    }

    /// <summary>
    /// Overwrites bytes 10–11, which the constructor filled from tcz().
    /// </summary>
    internal void SetFirstColumn(ushort column) {
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(column), 0, (System.Array)fxw, 10, 2);
    }

    internal void SetHidden(bool hidden) {
        if (hidden) {
            fxw[8] |= 8;
        } else {
            fxw[8] &= 247;
        }
    }

    internal void SetRightToLeft(bool rightToLeft) {
        if (rightToLeft) {
            fxw[8] |= 16;
        } else {
            fxw[8] &= 239;
        }
    }

    /// <summary>
    /// GetBytes(int) yields four bytes, but only the first two are copied into bytes 12–13,
    /// replacing the teb() value; on little-endian platforms 70000 is stored as 4464.
    /// </summary>
    internal void SetSplit(bool split, int value) {
        if (split == true) {
            fxw[8] |= 32;
        } else {
            fxw[8] &= 223;
        }
        System.Array.Copy((System.Array)System.BitConverter.GetBytes(value), 0, (System.Array)fxw, 12, 2);
    }
}

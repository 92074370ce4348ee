/// <summary>
/// Builds a two-byte record of type 153 holding value × 256 + offset, rounded to nearest, as an
/// unsigned 16-bit number; non-positive values leave both bytes zero.
/// </summary>
internal class FixedPointRecord : PacketBase {
    internal FixedPointRecord(double value, int offset) {
        this.fye((short)153);
        this.fya(2);
        this.fxw = new byte[2];
        if (value > 0) {
            ushort num = (ushort)System.Math.Floor(value * 256 + offset + 0.5);
            System.Array.Copy((System.Array)System.BitConverter.GetBytes(num), (System.Array)this.fxw, 2);
        }
    }
}

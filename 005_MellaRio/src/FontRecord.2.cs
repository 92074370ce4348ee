/// <summary>
/// Builds a 30-byte record of type 4126 with fixed defaults, then FillFromFormat overwrites bytes
/// from the cell data and its attribute bag. Bytes 0–2 come from three enum switches over the
/// major, minor and label values; bytes 3–6 and 26–27 hold the color, byte 28 the angle, and bytes
/// 24 and 25 are bit fields adjusted by masks. Later steps can overwrite earlier ones, so the order
/// of the blocks matters.
/// </summary>
internal class FontRecord : PacketBase {
    internal FontRecord(Connection connection) {
        this.fye((short)4126);
        this.fxv = connection;
        this.fya(30);
        this.fxw = new byte[30];
        this.fxw[0] = 1;
        this.fxw[2] = 1;
        this.fxw[3] = 1;
        // 35 sets bits 0, 1 and 5 of flag byte 24, which later masks clear selectively; 77 is the
        // low byte of the default color index in bytes 26–27.
        this.fxw[24] = 35;
        this.fxw[26] = 77;
    }

    /// <summary>
    /// An enum value not matched by a switch leaves the constructor default for that byte.
    /// </summary>
    internal void FillFromFormat(CellData data) {
        Alignment majorKind = data.tyd();
        switch (majorKind) {
            case Alignment.Cross:
                this.fxw[0] = 3;
                break;
            case Alignment.Inside:
                this.fxw[0] = 1;
                break;
            case Alignment.None:
                this.fxw[0] = 0;
                break;
            case Alignment.Outside:
                this.fxw[0] = 2;
                break;
        }
        Alignment minorKind = data.tye();
        switch (minorKind) {
            case Alignment.Cross:
                this.fxw[1] = 3;
                break;
            case Alignment.Inside:
                this.fxw[1] = 1;
                break;
            case Alignment.None:
                this.fxw[1] = 0;
                break;
            case Alignment.Outside:
                this.fxw[1] = 2;
                break;
        }
        LineStyle4 labelPosition = data.tyf();
        switch (labelPosition) {
            case LineStyle4.High:
                this.fxw[2] = 2;
                break;
            case LineStyle4.Low:
                this.fxw[2] = 1;
                break;
            case LineStyle4.NextToAxis:
                this.fxw[2] = 3;
                break;
            case LineStyle4.None:
                this.fxw[2] = 0;
                break;
        }
        AttributeBag attributes = data.typ();
        // A null attribute bag stops after bytes 0–2, keeping the default color, angle and flags.
        if (attributes == null) {
            return;
        }
        CellData3 color = attributes.akrl();
        // The color is written only for a non-negative index other than 32767 and 32759 and when
        // ColorUtil.afyy returns false for it; then the index goes to bytes 26–27, RGB to bytes
        // 4–6, byte 3 to 1, and bit 0 of byte 24 is cleared.
        if (color != null && color.xps() >= 0 && color.xps() != 32767 && color.xps() != 32759 && !ColorUtil.afyy(color.xqo())) {
            System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)color.xps()), 0, (System.Array)this.fxw, 26, 2);
            this.fxw[3] = 1;
            this.fxw[4] = color.xqo().R;
            this.fxw[5] = color.xqo().G;
            this.fxw[6] = color.xqo().B;
            this.fxw[24] &= 254;
        }
        // Angles from -90 to 90, or exactly 255, go to byte 28; negatives become 90 plus their
        // magnitude, so -45 gives 135 and -90 gives 180. Other values keep the default 0.
        if ((attributes.akrt() >= -90 && attributes.akrt() <= 90) || attributes.akrt() == 255) {
            if (attributes.akrt() >= 0) {
                this.fxw[28] = (byte)attributes.akrt();
            } else {
                this.fxw[28] = (byte)(90 - attributes.akrt());
            }
        }
        // Bits 2–3 of byte 24 encode the angle: 90 ORs in 8, 255 ORs in 4, -90 ORs in 12, and any
        // other value clears both bits. Bit 5 is cleared in every branch except angle 0 with
        // akru() true.
        int gradientAngle = attributes.akrt();
        if (gradientAngle > 0) {
            if (gradientAngle == 90) {
                this.fxw[24] |= 8;
                this.fxw[24] &= 223;
            } else if (gradientAngle == 255) {
                this.fxw[24] |= 4;
                this.fxw[24] &= 223;
            } else {
                this.fxw[24] &= 243;
                this.fxw[24] &= 223;
            }
        } else if (gradientAngle == -90) {
            this.fxw[24] |= 12;
            this.fxw[24] &= 223;
        } else if (gradientAngle == 0) {
            this.fxw[24] &= 243;
            if (!attributes.akru()) {
                this.fxw[24] &= 223;
            }
        } else {
            this.fxw[24] &= 243;
            this.fxw[24] &= 223;
        }
        // Reading order ORs bit 6 or bit 7 into byte 25; other values leave it as it is.
        ValueKind2 readingOrder = attributes.akry();
        switch (readingOrder) {
            case ValueKind2.LeftToRight:
                this.fxw[25] |= 64;
                break;
            case ValueKind2.RightToLeft:
                this.fxw[25] |= 128;
                break;
        }
        // Both modes clear bit 1 of byte 24 and set byte 3 to 2 or 1. This runs after the color
        // block, so it overrides the byte 3 set there.
        AttributeKind backgroundMode = attributes.akrp();
        switch (backgroundMode) {
            case AttributeKind.Opaque:
                this.fxw[24] &= 253;
                this.fxw[3] = 2;
                break;
            case AttributeKind.Transparent:
                this.fxw[24] &= 253;
                this.fxw[3] = 1;
                break;
        }
    }
}

/*
 * Builds a six-byte packet with code 4119 for a given address, holding the negated overlap in
 * bytes 0–1, the gap in bytes 2–3 and a flag byte at 4. After construction, ApplyFrameFlags fills
 * that flag byte from the chart kind and shadow setting.
 */
using System;
using PacketAddressing;

internal class AddressedPacket : PacketBase
{
    internal AddressedPacket(PacketAddress address, int overlap, int gap)
    {
        this.SetCode((short)4119);
        this.Address = address;
        this.SetLength(6);
        // Bytes 4 and 5 start at zero, and only byte 4 is set later.
        this.Data = new byte[6];
        // Overlap is stored negated in the machine's byte order, so an overlap of 20 is written as
        // -20.
        Array.Copy((Array)BitConverter.GetBytes((short)-overlap), 0, (Array)this.Data, 0, 2);
        Array.Copy((Array)BitConverter.GetBytes((short)gap), 0, (Array)this.Data, 2, 2);
    }

    internal void ApplyFrameFlags(TokenKind3 kind, bool hasShadow)
    {
        // Kinds not listed here leave byte 4 as it was.
        switch (kind)
        {
            case TokenKind3.BarClustered:
            case TokenKind3.Bar3DClustered:
            case TokenKind3.CylinderBarClustered:
            case TokenKind3.ConeBarClustered:
            case TokenKind3.PyramidBarClustered:
                this.Data[4] = 1;
                break;
            case TokenKind3.ColumnStacked:
            case TokenKind3.Column3DStacked:
            case TokenKind3.CylinderColumnStacked:
            case TokenKind3.ConeColumnStacked:
            case TokenKind3.PyramidColumnStacked:
                this.Data[4] = 2;
                break;
            case TokenKind3.BarStacked:
            case TokenKind3.Bar3DStacked:
            case TokenKind3.CylinderBarStacked:
            case TokenKind3.ConeBarStacked:
            case TokenKind3.PyramidBarStacked:
                this.Data[4] = 3;
                break;
            case TokenKind3.ColumnStacked100:
            case TokenKind3.Column3DStacked100:
            case TokenKind3.CylinderColumnStacked100:
            case TokenKind3.ConeColumnStacked100:
            case TokenKind3.PyramidColumnStacked100:
                this.Data[4] = 6;
                break;
            case TokenKind3.BarStacked100:
            case TokenKind3.Bar3DStacked100:
            case TokenKind3.CylinderBarStacked100:
            case TokenKind3.ConeBarStacked100:
            case TokenKind3.PyramidBarStacked100:
                this.Data[4] = 7;
                break;
        }
        // The shadow bit is ORed onto the kind value, so a stacked bar (3) with a shadow gives 11.
        if (hasShadow)
        {
            this.Data[4] |= 8;
        }
    }
}

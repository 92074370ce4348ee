/*
 * Builds a six-byte record body of negated overlap, gap and a flag byte; SetFlags fills that flag
 * byte afterwards, so it needs the array the constructor creates.
 */
using System;

internal class PacketHeader : PacketBase
{
	internal PacketHeader(BlockKind3 kind, int overlap, int gap)
	{
		fyz(4119);
		fyq = kind;
		fyv(6);
		fyr = new byte[6];
		// Overlap is stored negated, so 25 becomes -25 in bytes 0-1, in the platform's byte order.
		Array.Copy(BitConverter.GetBytes((short)(-overlap)), 0, fyr, 0, 2);
		Array.Copy(BitConverter.GetBytes((short)gap), 0, fyr, 2, 2);
	}

	internal void SetFlags(TokenKind5 chartType, bool hasShadow)
	{
		// Byte 4 is overwritten, not combined; unlisted chart types leave it as is.
		switch (chartType)
		{
		case TokenKind5.BarClustered:
		case TokenKind5.Bar3DClustered:
		case TokenKind5.CylinderBarClustered:
		case TokenKind5.ConeBarClustered:
		case TokenKind5.PyramidBarClustered:
			fyr[4] = 1;
			break;
		case TokenKind5.AreaStacked:
		case TokenKind5.LineMarkersStacked:
		case TokenKind5.CylinderStacked:
		case TokenKind5.ConeStacked:
		case TokenKind5.PyramidStacked:
			fyr[4] = 2;
			break;
		case TokenKind5.BarStacked:
		case TokenKind5.Bar3DStacked:
		case TokenKind5.CylinderBarStacked:
		case TokenKind5.ConeBarStacked:
		case TokenKind5.PyramidBarStacked:
			fyr[4] = 3;
			break;
		case TokenKind5.AreaStacked100:
		case TokenKind5.LineMarkersStacked100:
		case TokenKind5.CylinderStacked100:
		case TokenKind5.ConeStacked100:
		case TokenKind5.PyramidStacked100:
			fyr[4] = 6;
			break;
		case TokenKind5.BarStacked100:
		case TokenKind5.Bar3DStacked100:
		case TokenKind5.CylinderBarStacked100:
		case TokenKind5.ConeBarStacked100:
		case TokenKind5.PyramidBarStacked100:
			fyr[4] = 7;
			break;
		}
		if (hasShadow)
		{
			// Shadow adds bit 8, so stacked bars become 3 | 8 = 11.
			fyr[4] |= 8;
		}
	}
}

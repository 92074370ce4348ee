/*
 * Builds a six-byte chart record body with a negated overlap and a gap as 16-bit values, and
 * SetMode then fills flag byte 4 from the chart kind. The constructor must run first because it
 * allocates header.
 */
using System;

internal class ChannelHeader : BiffRecord3
{
	internal ChannelHeader(Session session, int overlap, int gap)
	{
		fwg(4119);
		owner = session;
		fwc(6);
		header = new byte[6];
		// Overlap is stored negated, so 25 is written as -25. Bytes 4 and 5 start at zero.
		Array.Copy(BitConverter.GetBytes((short)(-overlap)), 0, header, 0, 2);
		Array.Copy(BitConverter.GetBytes((short)gap), 0, header, 2, 2);
	}

	internal void SetMode(RecordKind2 kind, bool shadow)
	{
		// Byte 4 adds bit 1 for bar, 2 for stacked and 4 for 100 percent, so BarStacked gives 3.
		// Kinds not listed leave the byte as it was.
		switch (kind)
		{
		case RecordKind2.BarClustered:
		case RecordKind2.Bar3DClustered:
		case RecordKind2.ConeBarClustered:
		case RecordKind2.CylinderBarClustered:
		case RecordKind2.PyramidBarClustered:
			header[4] = 1;
			break;
		case RecordKind2.BarStacked:
		case RecordKind2.Bar3DStacked:
		case RecordKind2.ConeBarStacked:
		case RecordKind2.CylinderBarStacked:
		case RecordKind2.PyramidBarStacked:
			header[4] = 3;
			break;
		case RecordKind2.Bar100PercentStacked:
		case RecordKind2.Bar3D100PercentStacked:
		case RecordKind2.ConeBar100PercentStacked:
		case RecordKind2.CylinderBar100PercentStacked:
		case RecordKind2.PyramidBar100PercentStacked:
			header[4] = 7;
			break;
		case RecordKind2.ColumnStacked:
		case RecordKind2.Column3DStacked:
		case RecordKind2.ConeStacked:
		case RecordKind2.CylinderStacked:
		case RecordKind2.PyramidStacked:
			header[4] = 2;
			break;
		case RecordKind2.Column100PercentStacked:
		case RecordKind2.Column3D100PercentStacked:
		case RecordKind2.Cone100PercentStacked:
		case RecordKind2.Cylinder100PercentStacked:
		case RecordKind2.Pyramid100PercentStacked:
			header[4] = 6;
			break;
		}
		// Bit 8 is added without clearing the others, so BarStacked with shadow gives 11.
		if (shadow)
		{
			header[4] |= 8;
		}
	}
}

/*
 * Fills a four-byte payload: bytes 0–1 hold the context's flag word plus conditional bits, byte 2
 * encodes the frame type and byte 3 stays zero. The constructor and ReadHeader run the same steps,
 * and both write the low flag byte back to the context.
 */
using System;
using System.Text;

internal class PacketHeader : PacketBase
{
	internal long Sequence;

	internal PacketHeader(WorkbookContext2 context)
	{
		fye(4164);
		fya(4);
		fxw = new byte[4];
		int i = context.ron();
		if (!context.rph().rkm() || !context.rph().rkr())
		{
			// Adding 24 sets the bits for 8 and 16 when either rph() check fails.
			i |= 24;
		}
		if (context.rmn.Count > 1)
		{
			i |= 1;
		}
		// BitConverter uses the machine's byte order, and the ushort cast drops bits above 16.
		Array.Copy(BitConverter.GetBytes((ushort)i), 0, fxw, 0, 2);
		context.roj((byte)i);
		// Any other frame type leaves byte 2 at zero.
		switch (context.roo())
		{
		case FrameType.i248:
			fxw[2] = 1;
			break;
		case FrameType.i252:
			fxw[2] = 2;
			break;
		}
	}

	internal void ReadHeader(WorkbookContext2 context)
	{
		fxw = new byte[4];
		int flags = context.ron();
		if (!context.rph().rkm() || !context.rph().rkr())
		{
			flags |= 24;
		}
		if (context.rmn.Count > 1)
		{
			flags |= 1;
		}
		Array.Copy(BitConverter.GetBytes((ushort)flags), 0, fxw, 0, 2);
		context.roj((byte)flags);
		FrameType frameType = context.roo();
		switch (frameType)
		{
		case FrameType.i248:
			fxw[2] = 1;
			break;
		case FrameType.i252:
			fxw[2] = 2;
			break;
		}
	}
}
